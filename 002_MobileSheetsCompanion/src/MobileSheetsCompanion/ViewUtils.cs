/*
 * Keeps one shared, ordered set of song-list column definitions, applies it to every DataGrid
 * registered through SetupDataGrid, and also builds standard message boxes. InitializeColumnMap
 * must run first to build ColumnMap. The first SetupDataGrid then loads saved order and visibility
 * from the preference file into those same ColumnData objects and sorts them into Columns.
 * RefreshList rebuilds a grid's text columns from Columns and tags each column with weak
 * references back to its grid and ColumnData. The reorder and width handlers use those tags to
 * update the shared ColumnData, save preferences and rebuild the other registered grids, so all
 * grids show the same column order and visibility.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using MobileSheetsCompanion.Core;
using MobileSheetsCompanion.Core.UI;
using MobileSheetsPro;
using MsBox.Avalonia;
using MsBox.Avalonia.Base;
using MsBox.Avalonia.Dto;
using MsBox.Avalonia.Enums;
using MsBox.Avalonia.ViewModels;

namespace MobileSheetsCompanion
{
    public class ViewUtils
    {
        /// <summary>
        /// Preference file read by ReadColumns and written by UpdatePreferenceFile; each column is
        /// stored under its ColumnMap key plus "_index" and "_show".
        /// </summary>
        static readonly string prefsFile = "column_prefs.on";

        /// <summary>
        /// ReadColumns puts the instances from ColumnMap into Columns, so ColumnMap and Columns
        /// hold the same objects and an edit made through one is seen through the other.
        /// </summary>
        public class ColumnData : IComparable<ColumnData>, IComparable
        {
            public string Name { get; set; }
            /// <summary>
            /// Sort key for Columns and so the order in which RefreshList adds columns; hidden
            /// columns also hold Index values, so it is not a position inside a grid.
            /// </summary>
            public int Index { get; set; }
            /// <summary>
            /// Applied when the grid was registered with useLargeSize true; SmallWidth applies
            /// otherwise, and resize tracking writes back into whichever one is active.
            /// </summary>
            public double LargeWidth { get; set; }
            public double SmallWidth { get; set; }
            /// <summary>
            /// Binding path on the row items; RefreshList treats "group" and "empty_col" specially.
            /// </summary>
            public string Property { get; set; }
            public TextAlignment Alignment { get; set; }
            public bool Visible { get; set; }

            public ColumnData(string name, int index, double largeWidth, double smallWidth, string prop, 
                TextAlignment alignment, bool visible)
            {
                this.Name = name;
                this.Index = index;
                this.LargeWidth = largeWidth;
                this.SmallWidth = smallWidth;
                this.Property = prop;
                this.Alignment = alignment;
                this.Visible = visible;
            }

            /// <summary>
            /// Orders by Index ascending; a null other makes this instance rank first, so nulls end
            /// up last. Two columns with the same Index compare equal, and List.Sort does not fix
            /// their relative order.
            /// </summary>
            public int CompareTo(ColumnData other)
            {
                if (other == null)
                {
                    return -1;
                }
                else
                {
                    if (this.Index < other.Index)
                    {
                        return -1;
                    }
                    else if (this.Index > other.Index)
                    {
                        return 1;
                    }
                    return 0;
                }
            }

            public override string ToString()
            {
                return Name;
            }

            /// <summary>
            /// Any value that is not a ColumnData, null included, makes this instance rank first.
            /// </summary>
            public int CompareTo(object? obj)
            {
                if (obj is ColumnData other)
                {
                    return CompareTo(other);
                }
                return -1;
            }
        }


        /// <summary>
        /// Every grid passed to SetupDataGrid; RefreshLists, the reorder sync and OnConfigRead
        /// iterate it, and Reset prunes it down to MainDataGrid.
        /// </summary>
        private static List<DataGrid> gridsToRefresh = new List<DataGrid>();
        /// <summary>
        /// Column definitions sorted by Index; empty until the first SetupDataGrid after
        /// InitializeColumnMap calls ReadColumns.
        /// </summary>
        public static List<ColumnData> Columns = new List<ColumnData>();
        /// <summary>
        /// Width mode per grid; RefreshList reads it with the indexer, so a grid must be entered
        /// here before it is refreshed.
        /// </summary>
        public static Dictionary<DataGrid, bool> UseLargeSizeMap = new Dictionary<DataGrid, bool>();
        public static DataGrid MainDataGrid = null;
        /// <summary>
        /// The template column kept in each grid across rebuilds; it is cached on the grid's first
        /// RefreshList and InitializeColumnMap does not clear it.
        /// </summary>
        private static Dictionary<DataGrid, DataGridColumn> columnExclusion = new Dictionary<DataGrid, DataGridColumn>();
        
        
        /// <summary>
        /// Needs ColumnMap from InitializeColumnMap. When the custom group name differs, the name
        /// is copied into the group ColumnData and written to the header at position group.Index in
        /// every registered grid. An exception for one grid, such as an out-of-range position, is
        /// swallowed so the remaining grids are still updated.
        /// </summary>
        public static void OnConfigRead()
        {
            if(ColumnMap.TryGetValue("group", out ColumnData group)) {
                if (!group.Name.Equals(LibraryConfig.CustomGroupName))
                {
                    //update group name
                    group.Name = LibraryConfig.CustomGroupName;

                    if (group.Visible)
                    {
                        foreach (DataGrid dataGrid in gridsToRefresh)
                        {
                            try
                            {
                                dataGrid.Columns[group.Index].Header = group.Name;
                            }
                            catch (Exception)
                            {
                                // ignore
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Clears Columns so that the next SetupDataGrid reloads the preference file, and drops all
        /// per-grid registrations except columnExclusion.
        /// </summary>
        public static void InitializeColumnMap()
        {
            Columns.Clear();
            gridsToRefresh.Clear();
            UseLargeSizeMap.Clear();
            MainDataGrid = null;
            trackReorderMap.Clear();
            trackColumnResizeMap.Clear();
            addPaddingMap.Clear();


            // Each entry gives header label, default Index, large width, small width, binding
            // property, alignment and default visibility. For example, "hasVideo" is centered at
            // 130 or 75 and shown by default. Saved preferences override only Index and Visible.
            ColumnMap = new Dictionary<string, ColumnData>()
            {
                {"title", new ColumnData(StringLoader.Get("STR_DLG_OPEN_TITLE"), 0, 350, 280, "title", Avalonia.Media.TextAlignment.Left, true)},

                {"artist", new ColumnData(StringLoader.Get("STR_DLG_OPEN_ARTIST"), 1, 210, 150, "artist", Avalonia.Media.TextAlignment.Left, true) },

                {"composer", new ColumnData(StringLoader.Get("STR_DLG_OPEN_COMPOSER"), 2, 210, 150, "composer", Avalonia.Media.TextAlignment.Left, true) },

                {"lyricist", new ColumnData(StringLoader.Get("STR_DLG_OPEN_LYRICIST"), 3, 200, 120, "lyricist", Avalonia.Media.TextAlignment.Left, true) },

                {"radioGroup", new ColumnData(StringLoader.Get("STR_OPTION_RADIO"), 4, 200, 150, "radioGroup", Avalonia.Media.TextAlignment.Left, true) },

                {"pdfPath", new ColumnData(StringLoader.Get("EXT_PDF"), 5, 160, 140, "pdfPath", Avalonia.Media.TextAlignment.Left, true) },

                {"genre", new ColumnData(StringLoader.Get("STR_CMD_GENRE"), 6, 200, 150, "genre", Avalonia.Media.TextAlignment.Left, true) },

                {"group", new ColumnData(LibraryConfig.CustomGroupName, 7, 200, 150, "group", Avalonia.Media.TextAlignment.Left, true) },

                {"midiFile", new ColumnData(StringLoader.Get("STR_MIDI"), 8, 200, 150, "midiFile", Avalonia.Media.TextAlignment.Left, true) },

                {"musicXMLPath", new ColumnData(StringLoader.Get("STR_MUSICXML"), 9, 200, 150, "musicXMLPath", Avalonia.Media.TextAlignment.Left, false) },

                {"abcPath", new ColumnData(StringLoader.Get("STR_ABC"), 10, 200, 150, "abcPath", Avalonia.Media.TextAlignment.Left, false) },

                {"hasVideo", new ColumnData(StringLoader.Get("STR_HAS_VIDEO"), 11, 130, 75, "hasVideo", Avalonia.Media.TextAlignment.Center, true) },

                {"measureCount", new ColumnData(StringLoader.Get("STR_DLG_OPEN_MEASURES"), 12, 200, 150, "measureCount", Avalonia.Media.TextAlignment.Center, true) },

                {"wordsPath", new ColumnData(StringLoader.Get("STR_DOCUMENT_TEXT"), 13, 200, 150, "wordsPath", Avalonia.Media.TextAlignment.Center, false) },

                {"song_file", new ColumnData(StringLoader.Get("STR_SONG_FILE"), 14, 150, 150, "song_file", Avalonia.Media.TextAlignment.Center, true) },

                {"songbook", new ColumnData(StringLoader.Get("STR_CMD_SONGBOOK"), 15, 200, 150, "songbook", Avalonia.Media.TextAlignment.Center, true) },

                {"syncPoint", new ColumnData(StringLoader.Get("STR_SYNC_POINT_SEC").Replace("_S", "").Replace("_M", ""), 16, 200, 150, "syncPoint", Avalonia.Media.TextAlignment.Center, true) },

                {"docTitle", new ColumnData(StringLoader.Get("STR_DOC_TITLE"), 17, 200, 200, "docTitle", Avalonia.Media.TextAlignment.Left, false) },

                {"docCopyright", new ColumnData(StringLoader.Get("STR_DOC_COPYRIGHT"), 18, 200, 200, "docCopyright", Avalonia.Media.TextAlignment.Left, false) },

                {"minTempo", new ColumnData(StringLoader.Get("STR_MIN_TEMPO_RANGE").Replace("_S", "").Replace("_M", ""), 19, 200, 200, "minTempo", Avalonia.Media.TextAlignment.Left, false) },

                {"year", new ColumnData(StringLoader.Get("STR_YEAR"), 20, 200, 200, "year", Avalonia.Media.TextAlignment.Left, false) },

                {"key", new ColumnData(StringLoader.Get("STR_KEY"), 21, 200, 200, "key", Avalonia.Media.TextAlignment.Left, false) },

                {"keySig", new ColumnData(StringLoader.Get("STR_KEY_SIG"), 22, 125, 75, "keySig", Avalonia.Media.TextAlignment.Center, false) },

                {"timeSig", new ColumnData(StringLoader.Get("STR_TIME_SIG"), 22, 105, 75, "timeSig", Avalonia.Media.TextAlignment.Center, false) },

            };
        }

        static Dictionary<DataGrid, bool> trackColumnResizeMap = new Dictionary<DataGrid, bool>();
        static Dictionary<DataGrid, bool> addPaddingMap = new Dictionary<DataGrid, bool>();
        static Dictionary<DataGrid, bool> trackReorderMap = new Dictionary<DataGrid, bool>();
        /// <summary>
        /// Reads the visibility of the "song_file" entry; the Dictionary indexer throws if
        /// ColumnMap lacks that key.
        /// </summary>
        public static bool IsMidiNumberShown()
        {
            return ColumnMap["song_file"].Visible;
        }

        /// <summary>
        /// DisplayIndex of the column being dragged, recorded before the move; it is static and so
        /// shared by all grids.
        /// </summary>
        static int currentIndex;

        /// <summary>
        /// Unregisters every grid except MainDataGrid and keeps only MainDataGrid's width mode. The
        /// loop runs backwards so RemoveAt does not shift entries that are still to be visited.
        /// </summary>
        public static void Reset()
        {
            for(int i = gridsToRefresh.Count - 1; i >= 0; i--)
            {
                if(gridsToRefresh[i] != MainDataGrid)
                {
                    gridsToRefresh[i].ColumnReordering -= DataGrid_ColumnReordering;
                    gridsToRefresh[i].ColumnReordered -= DataGrid_ColumnReordered;

                    gridsToRefresh.RemoveAt(i);
                }
            }
            bool useLargeSize = false;
            if (MainDataGrid != null) {
                // Leaves useLargeSize false when the main grid was never registered.
                UseLargeSizeMap.TryGetValue(MainDataGrid, out useLargeSize);
                UseLargeSizeMap.Clear();
                UseLargeSizeMap[MainDataGrid] = useLargeSize;
            }            
        }

        /// <summary>
        /// The order of steps matters: the width and padding maps must be filled before
        /// RefreshList, which reads UseLargeSizeMap for this grid.
        /// </summary>
        public static void SetupDataGrid(DataGrid dataGrid, bool useLargeSize, bool trackReorder, bool trackColumnResize,
            bool addPadding = true)
        {
            //init
            gridsToRefresh.Add(dataGrid);
            UseLargeSizeMap[dataGrid] = useLargeSize;
            addPaddingMap[dataGrid] = addPadding;
            // Preferences are loaded only once; later grids reuse the list already in Columns.
            if (Columns.Count == 0)
            {
                ReadColumns();
            }

            // track resize
            trackColumnResizeMap[dataGrid] = trackColumnResize;
            RefreshList(dataGrid, trackColumnResize, addPadding);

            trackReorderMap[dataGrid] = trackReorder;
            if (trackReorder)
            {
                dataGrid.ColumnReordering += DataGrid_ColumnReordering;
                dataGrid.ColumnReordered += DataGrid_ColumnReordered;
            }

            //thumbnail column
            if (dataGrid.Name.Equals("SongList"))
            {
                string headerName = StringLoader.Get("STR_SONG_INFO");
                foreach(var column in dataGrid.Columns)
                {
                    if (column.Header.Equals(headerName))
                    {
                        column.Width = new DataGridLength(360);
                        break;
                    }
                }
            }
        }

        private static void DataGrid_ColumnReordering(object? sender, DataGridColumnReorderingEventArgs e)
        {
            // The grid moves the column after this event, so this is the start position.
            currentIndex = e.Column.DisplayIndex;
        }

        /// <summary>
        /// Makes the shared order follow the grid the user just reordered, saves it, then rebuilds
        /// every other registered grid to match.
        /// </summary>
        private static void DataGrid_ColumnReordered(object? sender, DataGridColumnEventArgs e)
        {
            DataGrid grid = sender as DataGrid;

            int originIndex = currentIndex;
            int destIndex = e.Column.DisplayIndex;

            // The Index values held by the displayed columns are handed out again in the grid's
            // new display order, so hidden columns keep their own Index values.
            List<ColumnData> displayed = new List<ColumnData>();
            // Only columns tagged by RefreshList whose ColumnData is still alive are counted, so
            // an untagged kept column is skipped.
            foreach (DataGridColumn column in grid.Columns.OrderBy(c => c.DisplayIndex))
            {
                if (column.Tag is DataHolder holder && holder.Data != null && holder.Data.TryGetTarget(out ColumnData data))
                {
                    displayed.Add(data);
                }
            }

            // Example: title 0, artist 1 and genre 6 are displayed and genre is dragged to the
            // front. Slots are [0, 1, 6], so genre gets 0, title 1 and artist 6. Hidden entries
            // such as composer 2 keep their own Index.
            List<int> slots = displayed.Select(d => d.Index).OrderBy(i => i).ToList();
            for (int i = 0; i < displayed.Count; i++)
            {
                displayed[i].Index = slots[i];
            }
            // The displayed list holds the same instances as Columns, so sorting here applies the
            // new order.
            Columns.Sort();

            //write the preference file
            UpdatePreferenceFile();

            //refresh the other grids
            foreach(DataGrid dataGrid in gridsToRefresh)
            {
                //do not process the grid that fired this event
                if (dataGrid == grid)
                {
                    continue;
                }

                // Rebuilds each other grid with the resize and padding flags stored for it.
                RefreshList(dataGrid, trackColumnResizeMap.Get(dataGrid), addPaddingMap.Get(dataGrid, true));
            }
        }



        /// <summary>
        /// Rebuilds every registered grid from Columns, for example after visibility flags change.
        /// </summary>
        public static void RefreshLists()
        {
            foreach(DataGrid dataGrid in gridsToRefresh)
            {
                RefreshList(dataGrid, trackColumnResizeMap.Get(dataGrid), addPaddingMap.Get(dataGrid, true));
            }
        }

        /// <summary>
        /// Overrides only Index and Visible from the preference file; names and widths keep their
        /// defaults. If the file cannot be opened, the defaults are used unchanged.
        /// </summary>
        protected static void ReadColumns()
        {
            Columns.Clear();

            Utility.PreferenceDocument prefDoc = new Utility.PreferenceDocument(prefsFile);
            if (prefDoc.Open(true))
            {
                foreach(KeyValuePair<string, ColumnData> entry in ColumnMap)
                {
                    entry.Value.Index = prefDoc.GetInt(entry.Key + "_index", entry.Value.Index);
                    entry.Value.Visible = prefDoc.GetBoolean(entry.Key + "_show", entry.Value.Visible);

                    Columns.Add(entry.Value);
                }
            }
            else
            {
                foreach(KeyValuePair<string, ColumnData> entry in ColumnMap)
                {
                    Columns.Add(entry.Value);
                }
            }

            Columns.Sort();
        }

        /// <summary>
        /// Removes every column except the cached kept column, then adds one column per visible
        /// entry of Columns in Index order. Each new column gets a width for the grid's mode, the
        /// padded cell theme and a DataHolder tag.
        /// </summary>
        public static void RefreshList(DataGrid dataGrid, bool trackColumnResize, bool addPadding)
        {
            DataGridColumn columnToKeep = null;
            // A kept column is found only on the grid's first refresh, when the grid holds exactly
            // one column headed "_MORE" and it is a template column. After that the cache is used,
            // so a later header change does not matter.
            if(!columnExclusion.TryGetValue(dataGrid, out columnToKeep) && dataGrid.Columns.Count == 1 &&
                dataGrid.Columns[0].Header.ToString().Equals("_MORE"))
            {
                var col = dataGrid.Columns[0];
                if(col is DataGridTemplateColumn)
                {
                    columnToKeep = col as DataGridTemplateColumn;
                    columnExclusion[dataGrid] = columnToKeep;
                }
            }

            // Unsubscribes first, so that removed columns stop reporting and the kept column is
            // not subscribed twice when the loop below re-subscribes it.
            if (trackColumnResize)
            {
                foreach (var column in dataGrid.Columns)
                {
                    ((INotifyPropertyChanged)column).PropertyChanged -= Column_PropertyChanged;
                }
            }

            for (int i = 0; i < dataGrid.Columns.Count; i++)
            {
                if (dataGrid.Columns[i] == columnToKeep)
                {
                    continue;
                }

                dataGrid.Columns.RemoveAt(i);
                // After RemoveAt, the element that moves into slot i must be checked on the next
                // pass.
                i--;
            }

            // Create and add DataGridTextColumn instances based on the preference
            Application.Current.TryGetResource("PaddedHeaderCellTheme", MobileSheetsCommonApp.Instance.MainWindow.ActualThemeVariant, out object cellTheme);
            int insertIndex = 0;
            foreach (var columnPref in Columns)
            {
                var columnPref2 = columnPref;
                if(!columnPref2.Visible) {
                    continue;
                }
                DataGridColumn column;
                
                // An "empty_col" entry reuses the kept column instead of creating one and only
                // relabels it.
                if(columnPref.Property.Equals("empty_col"))
                {
                    column = columnToKeep as DataGridColumn;
                    column.Header = columnPref.Name;
                } else
                {
                    column = new AlignableTextColumn(columnPref.Alignment)
                    {
                        Binding = new Avalonia.Data.Binding(columnPref.Property, Avalonia.Data.BindingMode.OneWay),
                    };
                    // The group header is read from LibraryConfig, so a renamed group shows its
                    // current name.
                    if (columnPref.Property.Equals("group"))
                    {
                        column.Header = LibraryConfig.CustomGroupName;
                    } else
                    {
                        column.Header = columnPref.Name;
                    }
                }


                if(columnPref.Alignment == TextAlignment.Center)
                {
                    // The empty-path binding shows the header string itself; the 12 px right
                    // padding and centering apply only to centered columns.
                    column.HeaderTemplate = new FuncDataTemplate<string>((_, _) =>
                        new TextBlock()
                        {
                            Padding = new Thickness(0, 0, 12, 0),
                            TextAlignment = TextAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                            FontSize = 12,
                            Theme = cellTheme as ControlTheme,
                            [!TextBlock.TextProperty] = new Avalonia.Data.Binding("", Avalonia.Data.BindingMode.Default),
                    });
                }

                column.CellTheme = cellTheme as ControlTheme;

                if (column != columnToKeep)
                {
                    // While insertIndex is 0, each new column goes just before the trailing kept
                    // column: [_MORE] becomes [title, _MORE], then [title, artist, _MORE]. Once
                    // the kept column's own entry is reached, insertIndex 1 makes later columns
                    // append after it.
                    dataGrid.Columns.Insert(dataGrid.Columns.Count - 1 + insertIndex, column);
                }
                else
                {
                    insertIndex = 1;
                }

                column.Width = new DataGridLength(UseLargeSizeMap[dataGrid] ? columnPref.LargeWidth : columnPref.SmallWidth);

                // Weak references let the tag point at its grid and definition without keeping
                // either alive.
                column.Tag = new DataHolder()
                {
                    Grid = new WeakReference<DataGrid>(dataGrid),
                    Data = new WeakReference<ColumnData>(columnPref2),
                };

                if (trackColumnResize)
                {
                    ((INotifyPropertyChanged)column).PropertyChanged += Column_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Column tag linking a column to its grid and ColumnData; the handlers skip the column
        /// when either target has been collected.
        /// </summary>
        public class DataHolder
        {
            public WeakReference<DataGrid>? Grid;
            public WeakReference<ColumnData>? Data;
            public DataHolder()
            {
            }
        }

        /// <summary>
        /// One debounce timer shared by all columns and grids.
        /// </summary>
        static Timer? widthTimer = null;

        /// <summary>
        /// On an ActualWidth change, stores the new width into LargeWidth or SmallWidth, depending
        /// on the grid's mode, then restarts the save delay.
        /// </summary>
        private static void Column_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            DataGridColumn column = sender as DataGridColumn;
            DataHolder holder = column.Tag as DataHolder;
            ColumnData columnData;

            if (holder == null || !holder.Grid.TryGetTarget(out DataGrid dataGrid) || holder.Data == null || !holder.Data.TryGetTarget(out columnData))
            {
                return;
            }

            if(e.PropertyName == "ActualWidth")
            {
                //read the new width and write the preference file
                if (UseLargeSizeMap.Get(dataGrid))
                {
                    columnData.LargeWidth = column.ActualWidth;
                } else
                {
                    columnData.SmallWidth = column.ActualWidth;
                }

                // Each change pushes the due time back to 250 ms. A drag that raises widths every
                // 100 ms therefore saves once, 250 ms after the last change; the callback runs on
                // a thread-pool thread.
                if(widthTimer == null)
                {
                    widthTimer = new Timer(UpdatePreferenceTimer,
                                      null,
                                      250,
                                      Timeout.Infinite);
                } else
                {
                    widthTimer.Change(250, Timeout.Infinite);
                }
            }
        }

        private static void UpdatePreferenceTimer(object? state)
        {
            UpdatePreferenceFile();
        }

        /// <summary>
        /// Writes Index and Visible for every ColumnMap entry, for example "title_index" and
        /// "title_show", then commits. If the file cannot be opened, nothing is written.
        /// </summary>
        public static void UpdatePreferenceFile()
        {
            Utility.PreferenceDocument prefDoc = new Utility.PreferenceDocument(prefsFile);
            if (prefDoc.Open(true))
            {
                foreach (KeyValuePair<string, ColumnData> entry in ColumnMap)
                {
                    prefDoc.PutValue(entry.Key + "_index", entry.Value.Index);
                    prefDoc.PutValue(entry.Key + "_show", entry.Value.Visible);
                }

                prefDoc.Commit();
            }
        }

        /// <summary>
        /// Wraps the MsBox standard view model in the project's MyMsBox, with the standard view as
        /// its content.
        /// </summary>
        public static IMsBox<ButtonResult> GetMessageBoxStandard(string title, string text, ButtonEnum @enum = ButtonEnum.Ok, MsBox.Avalonia.Enums.Icon icon = MsBox.Avalonia.Enums.Icon.None, WindowStartupLocation windowStartupLocation = WindowStartupLocation.CenterScreen)
        {
            var @params = new MessageBoxStandardParams
            {
                ContentTitle = title,
                ContentMessage = text,
                ButtonDefinitions = @enum,
                Icon = icon,
                WindowStartupLocation = windowStartupLocation
            };

            var vm = new MsBoxStandardViewModel(@params);
            // An empty title gives a border-only window, and the view is also told that there is
            // no title.
            if (title.Length == 0)
            {
                vm.SystemDecorations = SystemDecorations.BorderOnly;
            }

            return new MyMsBox<MsBoxMsView, MsBoxStandardViewModel, ButtonResult>(new MsBoxMsView(title.Length > 0) { DataContext = vm }, vm);
        }

        /// <summary>
        /// Null until InitializeColumnMap runs; OnConfigRead, ReadColumns and UpdatePreferenceFile
        /// all depend on it.
        /// </summary>
        public static Dictionary<string, ColumnData> ColumnMap;
    }
}
