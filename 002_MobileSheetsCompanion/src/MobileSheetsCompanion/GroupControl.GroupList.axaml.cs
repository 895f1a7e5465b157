/*
 * Drives the group list of GroupControl. It finds the named controls, fills a ListBox from the
 * group list filtered by the search text, and mirrors the user's selection into per-name
 * DataPointFilter entries. Each selection, mode or reload change raises
 * FilterEvents.NotifyObservers(this), and observers then call ReceiveNotification to read the
 * current selected filters. Buttons create, rename or drop groups, write the groups to an HTML
 * page, import song-to-group mappings from a CSV, and export group contents as a CSV. A nested
 * helper builds a DataGridColumnHeader control theme whose brushes and styles are keyed by names
 * passed in.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Platform.Storage;
using Avalonia.Styling;
using Avalonia.Threading;
using MobileSheetsPro;
using static MobileSheetsPro.FilterManager;
using MobileSheetsPro.Models;
using MobileSheetsPro.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace MobileSheetsCompanion
{
    public partial class GroupControl : UserControl, FilterListener
    {
        /// <summary>
        /// Group list read once when the control is built; search filtering, deletion and the HTML
        /// export all work from it.
        /// </summary>
        private readonly List<CustomType> _allGroups = CustomTypeManager.GetGroupNames();
        /// <summary>
        /// Holds the select mode chosen in the combo box.
        /// </summary>
        private readonly FilterState _view = new();

        /// <summary>
        /// Keyed by lower-cased group name, so lookups from list items and from earlier selections
        /// ignore case; every LoadList call rebuilds it.
        /// </summary>
        private readonly SortedList<string, DataPointFilter<CustomType>> _groupTable = [];
        /// <summary>
        /// Filters that were selected at the last selection change, handed to observers in
        /// ReceiveNotification and used by LoadList to re-mark matching entries. It starts as an
        /// empty array, so the first notification passes an empty array rather than null.
        /// </summary>
        private DataPointFilter<CustomType>[] selectedGroups = Array.Empty<DataPointFilter<CustomType>>();
        /// <summary>
        /// Debounce counter for search input: each key press takes the next value, and only the
        /// handler holding the latest value reloads.
        /// </summary>
        private int _debounceId;

        private TextBox _searchBox;
        private ListBox _itemList;
        private ComboBox _cbSelectMode;
        private Button _btnCreate;
        private Button _btnRename;
        private Button _btnDelete;
        private Button _btnShowGroups;
        private Button _btnSetMapping;
        private Button _btnExportMapping;


        /// <summary>The group list's own initialisation, run by the constructor.</summary>
        private void InitializeGroupList()
        {
            // The ! operators assume the XAML defines each of these names; otherwise the handler
            // wiring below would throw a NullReferenceException.
            _searchBox = this.FindControl<TextBox>("SearchBox")!;
            _itemList = this.FindControl<ListBox>("ItemList")!;
            _cbSelectMode = this.FindControl<ComboBox>("cbSelectMode")!;
            _btnCreate = this.FindControl<Button>("btnCreate")!;
            _btnRename = this.FindControl<Button>("btnRename")!;
            _btnDelete = this.FindControl<Button>("btnDelete")!;
            _btnShowGroups = this.FindControl<Button>("btnShowGroups")!;
            _btnSetMapping = this.FindControl<Button>("btnSetMapping")!;
            _btnExportMapping = this.FindControl<Button>("btnExportMapping")!;

            // On load, observers are told first with the current, possibly empty, selection, and
            // then LoadList fills the list and notifies them again.
            Loaded += (_, __) =>
            {
                NotifyOthers();
                LoadList();
            };

            // The combo box lists every SelectMode value and starts on the mode held by _view; a
            // change casts the item back into _view and notifies observers so they re-read the
            // filters.
            _cbSelectMode.ItemsSource = Enum.GetValues<SelectMode>();
            _cbSelectMode.SelectedItem = _view.SelectMode;
            _cbSelectMode.SelectionChanged += (_, _) =>
            {
                _view.SelectMode = (SelectMode)_cbSelectMode.SelectedItem;
                FilterEvents.NotifyObservers(this);
            };

            _btnCreate.Click += async (_, __) => await OnCreateAsync();
            _btnRename.Click += async (_, __) => await OnRenameAsync();
            _btnDelete.Click += async (_, __) => await OnDeleteAsync();




            // Example: keys pressed at 0 ms and 100 ms take ids 1 and 2. The first posted handler
            // wakes at 250 ms, sees _debounceId is 2 and returns, and the second wakes at 350 ms
            // and reloads with the final text. Interlocked makes the increment atomic, and the
            // comparison reads the field after the delay.
            _searchBox.TextChanged += (s, e) =>
            {
                var myId = Interlocked.Increment(ref _debounceId);
                Dispatcher.UIThread.Post(async () =>
                {
                    await Task.Delay(250);
                    if (myId != _debounceId) return; // some newer key press happened
                        LoadList(_searchBox.Text);
                });
            };

            // Subscribed here and detached during LoadList, so clearing and refilling items does
            // not reset the stored selection.
            _itemList.SelectionChanged += OnItemSelectionChanged;

            // Writes the groups as HTML to Groups.html in the file service's cache directory and
            // saves group orders. It then opens the file in the external editor service if one is
            // registered; otherwise it shows the file's text in a message box.
            _btnShowGroups.Click += async (_, _) =>
            {
                var filesSvc = App.Current?.Services?.GetService(typeof(MobileSheetsPro.IFileService)) as MobileSheetsPro.IFileService;
                var htmlString = MobileSheetsPro.View_Models.FilterDashboardViewModel.ConvertGroupsToHtml(_allGroups);
                var filePath = Path.Combine(filesSvc.CacheDirectory, "Groups.html");
                // Called for its side effect; the returned library is discarded here, unlike in
                // the CSV export.
                CustomTypeManager.SaveGroupOrders();
                if (filesSvc is not null) await filesSvc.WriteStringToFileAsync(htmlString, filePath);
                var opener = App.Current?.Services?.GetService(typeof(MobileSheetsPro.Platforms.IExternalEditorService)) as MobileSheetsPro.Platforms.IExternalEditorService;
                if (opener is not null) await opener.OpenTextFile(filePath);
                else
                    await MessageBox.Show((App.Current?.Services?.GetService(typeof(MobileSheetsPro.IFileService)) as MobileSheetsPro.IFileService)?.ReadFileText(filePath));
            };

            _btnSetMapping.Click += async (_, _) => await SetMappingAsync();

            // Exports one CSV row per song per group: group name, title, artists, keys, tempos and
            // a section list name from GetRandomCustomSectionListName. Any exception in the
            // handler is caught and shown as an error message.
            _btnExportMapping.Click += async (_, _) =>
            {
                try
                {
                    // The saved library supplies which song ids belong to which list type id.
                    // Items whose type id is not a current group, and ids missing from the song
                    // library, are skipped.
                    var lib = CustomTypeManager.SaveGroupOrders();
                    var songs = MobileSheetsPro.Database.Tables.SongLibrary.GetSongs();
                    var groupsMap = CustomTypeManager.GetGroupNames().ToDictionary(g => g.Id);
                    var rows = new List<string>();

                    // The property pattern both null-checks lib and binds its Items.
                    if (lib is { Items: var items })
                    {
                        foreach (var item in items)
                        {
                            if (!groupsMap.TryGetValue(item.ListTypeId, out var group)) continue;
                            foreach (var id in item.SongIds)
                            {
                                if (!songs.TryGetValue(id, out var song)) continue;
                                // Null text fields become empty strings before escaping, so each
                                // row keeps six columns.
                                rows.Add($"{EscapeCsv(group.Name)},{EscapeCsv(song.Title ?? "")},{EscapeCsv(song.ArtistsStr ?? "")},{EscapeCsv(song.KeysStr ?? "")},{EscapeCsv(song.TemposStr ?? "")},{EscapeCsv(SectionListGeneratorExtensions.GetRandomCustomSectionListName())}");
                            }
                        }
                    }

                    // Nothing is written and no picker opens when no rows were found.
                    if (rows.Count == 0)
                    {
                        await MessageBox.Show("No songs found in groups.");
                        return;
                    }

                    // Without a TopLevel there is no storage provider, so the export stops without
                    // a message.
                    var tl = TopLevel.GetTopLevel(this);
                    if (tl is null) return;

                    var file = await tl.StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
                    {
                        Title = "Export Setlist Mapping CSV",
                        DefaultExtension = "csv",
                        SuggestedFileName = "SetlistMapping.csv",
                        FileTypeChoices = new[]
                        {
                            new FilePickerFileType("CSV file") { Patterns = new[] { "*.csv" }, MimeTypes = new[] { "text/csv" } }
                        }
                    });

                    if (file is not null)
                    {
                        // A header row followed by the rows joined with CRLF; there is no line
                        // break after the last row.
                        var csv = $"Setlist,Title,Artist,Song Key,Tempo,Section List\r\n{string.Join("\r\n", rows)}";
                        // Using declarations dispose in reverse order, so the writer is disposed
                        // first and flushes into the still-open stream before the stream is
                        // disposed.
                        await using var stream = await file.OpenWriteAsync();
                        using var writer = new StreamWriter(stream);
                        await writer.WriteAsync(csv);
                        await MessageBox.Show($"Exported {rows.Count} song(s) to:\n{file.Path.LocalPath}");
                    }
                }
                catch (Exception ex)
                {
                    await MessageBox.Show($"Error: {ex.Message}");
                }
            };
        }

        /// <summary>
        /// Rebuilds the selection from scratch. It clears every entry's flag, then sets the flag
        /// for each currently selected list item, matched by lower-cased name. Finally it snapshots
        /// the flagged filters into selectedGroups and notifies observers. Selected items without a
        /// table entry are ignored.
        /// </summary>
        private void OnItemSelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            foreach (var group in _groupTable.Values)
            {
                group.IsSelected = false;
            }

            foreach (CustomType group in _itemList.SelectedItems!)
            {
                _groupTable.TryGetValue(group.Name.ToLower(), out var dilter);
                if (dilter != null)
                {
                    dilter.IsSelected = true;
                }
            }
            selectedGroups = _groupTable.Values.Where(i => i.IsSelected).ToArray();
            FilterEvents.NotifyObservers(this);
        }

        /// <summary>
        /// Refills the list with groups whose name contains searchText, ignoring case under the
        /// current culture; null is treated as empty, which matches every group. Example: "rock"
        /// keeps both "Classic Rock" and "ROCKS".
        /// </summary>
        private void LoadList(string? searchText = "")
        {
            // Detached during the rebuild so that Items.Clear does not fire OnItemSelectionChanged
            // and wipe selectedGroups.
            _itemList.SelectionChanged -= OnItemSelectionChanged;
            _itemList.Items.Clear();
            _groupTable.Clear();
            var filter = searchText ?? "";
            var filtered = _allGroups.Where(name => name.Name.Contains(filter, StringComparison.CurrentCultureIgnoreCase)).ToArray();
            foreach (var group in filtered)
            {
                _itemList.Items.Add(group);
                // Indexer assignment means two groups whose names differ only by case share one
                // entry, with the later one winning, while both still appear in the list.
                _groupTable[group.Name.ToLower()] = new DataPointFilter<CustomType>(group);
            }
            // Previously selected filters re-mark their new entries by name, so flags survive a
            // search. selectedGroups itself is not reassigned here, and the ListBox's visual
            // selection is not restored.
            selectedGroups.AsParallel().ForAll(group =>
            {
                if (_groupTable.TryGetValue(group.Filter.Name.ToLower(), out var match))
                {
                    match.IsSelected = true;
                }
            });
            // Observers are notified while the selection handler is still detached.
            NotifyOthers();

            _itemList.SelectionChanged += OnItemSelectionChanged;
        }

        /// <summary>
        /// Observers call this in response to NotifyObservers; it assigns the current
        /// selectedGroups array to their Groups.
        /// </summary>
        public void ReceiveNotification(IFilterState filterState)
        {
            filterState.Groups = selectedGroups;
        }

        private void NotifyOthers() => FilterEvents.NotifyObservers(this);

        /// <summary>
        /// Requires a list selection before asking for a name. The new group is created by name,
        /// RefreshList is then given the selected group, and the list reloads from _allGroups.
        /// </summary>
        private async Task OnCreateAsync()
        {
            var selectedItem = _itemList.SelectedItem;
            if (selectedItem is null)
            {
                await MessageBox.Show("Selection Required", "Please select an item to create it!", MessageBox.MessageBoxButtons.Ok);
                return;
            }

            var name = await UiDialogs.InputText("Create Item", "Enter a name:");
            // Null, empty or whitespace input ends without changes.
            if (string.IsNullOrWhiteSpace(name)) return;
            CustomTypeManager.CreateGroup(name);
            CustomTypeManager.RefreshList((CustomType)selectedItem);
            LoadList();
            await MessageBox.Show("Success", "New setlist created successfully!");
        }

        /// <summary>
        /// Sets the selected CustomType's Name, persists it through UpdateGroup, refreshes it and
        /// reloads the list; blank input leaves the name unchanged.
        /// </summary>
        private async Task OnRenameAsync()
        {
            var selectedItem = _itemList.SelectedItem;
            if (selectedItem is null)
            {
                MessageBox.Show("Selection Required", "Please select an item to rename it!", MessageBox.MessageBoxButtons.Ok);
                return;
            }

            var selectedGroup = (CustomType)selectedItem;

            var name = await UiDialogs.InputText("Change Name", "Rename setlist:", defaultValue: selectedGroup.Name);
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            selectedGroup.Name = name;
            CustomTypeManager.UpdateGroup(selectedGroup);
            CustomTypeManager.RefreshList(selectedGroup);
            LoadList();
            await MessageBox.Show("Success", "Setlist renamed successfully!");
        }

        /// <summary>
        /// Removes the selected group from the _allGroups list, reloads the view and reports
        /// success.
        /// </summary>
        private async Task OnDeleteAsync()
        {
            var selectedItem = _itemList.SelectedItem;
            if (selectedItem is null)
            {
                MessageBox.Show("Selection Required", "Please select an item to delete it!", MessageBox.MessageBoxButtons.Ok);
                return;
            }

            _allGroups.Remove((CustomType)selectedItem);
            LoadList();
            await MessageBox.Show("Success", "Setlist deleted successfully!");
        }

        /// <summary>
        /// Picks a CSV, using the storage provider's open picker on desktop and
        /// AppFileHelper.PickFilesAsync elsewhere. It reads the file with CsvReaderService and
        /// merges its data points into groups. A cancelled picker or an empty path ends quietly,
        /// while unreadable or empty data shows a message.
        /// </summary>
        private async Task SetMappingAsync()
        {
            string file;

            if (RuntimeCapabilities.IsDesktop)
            {
                var tl = TopLevel.GetTopLevel(this);
                if (tl is null) return;

                var res = await tl.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
                {
                    Title = "Load Setlist Mapping CSV",
                    AllowMultiple = false,
                    FileTypeFilter = new[]
                    {
                        new FilePickerFileType("CSV file")
                        {
                            Patterns = new[] { "*.csv" },
                            MimeTypes = new[] { "text/csv" }
                        }
                    }
                });

                if (res is not { Count: > 0 })
                {
                    return;
                }

                file = res[0].TryGetLocalPath()!;
            }
            else
            {
                var files = await AppFileHelper.PickFilesAsync(this);
                if (files is not { Count: > 0 })
                {
                    return;
                }

                // When no local path is available, the URI's absolute path is used instead.
                file = files[0].TryGetLocalPath()! ?? files[0].Path.AbsolutePath;
            }

            if (string.IsNullOrWhiteSpace(file))
            {
                return;
            }

            var data = CsvReaderService.GetCsvData(file);
            if (data is null)
            {
                await MessageBox.Show("Csv Error", "Invalid File Data Seen");
                return;
            }

            if (!data.HasDataPoints)
            {
                await MessageBox.Show("Invalid Data", "No Songs Found In List.");
                return;
            }

            // added counts the section-list entries written, so the message reports rows with a
            // usable name key, not distinct songs.
            var added = AddSongsToGroups(data.GetDataPoints());
            if (added > 0)
            {
                await MessageBox.Show("Success", $"Added {added} song(s) across groups.");
            }
            else
            {
                await MessageBox.Show("Aww...", "Failed to add any songs.");
            }
        }

        /// <summary>
        /// Each key is a group name and its value holds the data points for that group. A group
        /// that does not exist is created from the first data point's song ListType, renamed to the
        /// key; a missing group with no points is skipped. Returns the number of section-list
        /// entries written.
        /// </summary>
        private int AddSongsToGroups(Dictionary<string, List<DataPoint>> dataPoints)
        {
            LibraryFile? listLib = null;
            var changed = false;
            var added = 0;

            foreach (var kvp in dataPoints)
            {
                if (!CustomTypeManager.GetGroup(kvp.Key, out var customType))
                {
                    if (kvp.Value.Count == 0)
                    {
                        continue;
                    }

                    // The first song's ListType object is renamed and registered, so that object
                    // itself is modified.
                    customType = kvp.Value.First().Song.ListType;
                    customType.Name = kvp.Key;
                    CustomTypeManager.CreateGroup(customType);
                }

                foreach (var datum in kvp.Value)
                {
                    var song = datum.Song;
                    // Songs with Id 0 are not added at this step, but they can still be added
                    // below once a section-list key is found.
                    if (song.Id != 0)
                    {
                        customType!.Songs.TryAdd(song.Title.ToLower(), song);
                    }

                    if (listLib is null)
                    {
                        listLib = CustomTypeManager.GetCustomLibrary(customType!.Name);
                    }

                    // Entries whose info yields no name key are skipped entirely, including the
                    // stream and song steps below.
                    var (key, t) = SongInfoParser.GetSongNameAndTimeValue(datum.Info);
                    if (string.IsNullOrWhiteSpace(key))
                    {
                        continue;
                    }

                    // Removing and then adding replaces an existing key, so the last row for a
                    // name wins. Example: two rows for the same key with times 30 then 45 leave
                    // 45.
                    if (customType.StoredSectionLists.ContainsKey(key))
                    {
                        customType.StoredSectionLists.Remove(key);
                    }

                    // A time value that is empty or not an integer is stored as 0.
                    customType.StoredSectionLists.Add(key, (datum.Info, int.TryParse(t, out int time) ? time : 0));
                    added++;

                    // A stream marks the group as changed and is stored under the song id,
                    // replacing any earlier stream for that id.
                    var stream = datum.Stream;
                    if (stream is not null)
                    {
                        changed = true;
                        customType.Streams[datum.Song.Id] = stream;
                    }

                    // changed is set only for a new song or a stream; section-list updates alone
                    // do not trigger the UI refresh below.
                    if (customType.Songs.ContainsKey(datum.Song.Title.ToLower()))
                    {
                        continue;
                    }

                    customType.Songs.Add(datum.Song.Title.ToLower(), datum.Song);
                    changed = true;
                }
            }

            if (!changed)
            {
                return added;
            }

            // Only the groups currently selected in the list are refreshed in the UI, not every
            // group that received data.
            var selectedItems = _itemList.SelectedItems;
            if (selectedItems is not null)
            {
                foreach (CustomType group in selectedItems)
                {
                    CustomTypeManager.RefreshUIList(group);
                }
            }

            return added;
        }

        /// <summary>
        /// Quotes a field containing a comma, double quote or LF and doubles the inner quotes.
        /// Example: say "hi", ok becomes "say ""hi"", ok". A field whose only special character is
        /// CR is left unquoted.
        /// </summary>
        private static string EscapeCsv(string field)
            => field.Contains(',') || field.Contains('"') || field.Contains('\n')
                ? "\"" + field.Replace("\"", "\"\"") + "\""
                : field;

        /// <summary>
        /// Resource keys, style class names and template part names that CreateColumnHeaderTheme
        /// looks up; all default to empty strings.
        /// </summary>
        private sealed class ColumnHeaderThemeKeys
        {
            public string ForegroundBrush { get; init; } = "";
            public string BackgroundBrush { get; init; } = "";
            public string SeparatorBrush { get; init; } = "";
            public string VisibleGridClass { get; init; } = "";
            public string VisibleGridName { get; init; } = "";
            public string FirstBackgroundClass { get; init; } = "";
            public string FirstBackgroundBrush { get; init; } = "";
            public string SecondBackgroundClass { get; init; } = "";
            public string SecondBackgroundBrush { get; init; } = "";
            public string BackgroundGridName { get; init; } = "";
            public string DimmedClass { get; init; } = "";
            public string FirstIconClass { get; init; } = "";
            public string FirstIconGeometry { get; init; } = "";
            public string SecondIconClass { get; init; } = "";
            public string SecondIconGeometry { get; init; } = "";
            public string IconPathName { get; init; } = "";
        }

        private static partial class ColumnHeaderResources
        {
            /// <summary>
            /// Fixed ARGB constants produce immutable brushes that do not follow resource changes,
            /// unlike CreateBrush.
            /// </summary>
            public static IBrush CreateWhiteBrush() => new ImmutableSolidColorBrush(0xFFFFFFFF);

            /// <summary>
            /// The brush's Color is bound to a dynamic resource, so it updates whenever that
            /// resource changes, for example on a theme switch.
            /// </summary>
            public static IBrush CreateBrush(string colorKey)
            {
                var brush = new SolidColorBrush();
                brush.Bind(SolidColorBrush.ColorProperty, new DynamicResourceExtension(colorKey));
                return brush;
            }

            public static IBrush CreateOverlayBrush() => new ImmutableSolidColorBrush(0x4450595E);

            public static IBrush CreateDarkBrush() => new ImmutableSolidColorBrush(0xFF3E3E3E);

            public static IBrush CreateAccentBrush() => new ImmutableSolidColorBrush(0xFF57D3FF);

            /// <summary>
            /// Base setters bind foreground, background and separator to dynamic resources and fix
            /// padding, font size and minimum height. Nested styles, each keyed by a class name,
            /// show a template grid, swap a background grid's brush, halve opacity, or show one of
            /// two icon geometries on a named Path.
            /// </summary>
            public static ControlTheme CreateColumnHeaderTheme(ColumnHeaderThemeKeys keys)
            {
                var theme = new ControlTheme(typeof(DataGridColumnHeader));
                theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension(keys.ForegroundBrush)));
                theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension(keys.BackgroundBrush)));
                theme.Setters.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                theme.Setters.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
                theme.Setters.Add(new Setter(DataGridColumnHeader.SeparatorBrushProperty, new DynamicResourceExtension(keys.SeparatorBrush)));
                theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 0, 0, 0)));
                theme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 12d));
                theme.Setters.Add(new Setter(Layoutable.MinHeightProperty, 32d));
                theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(BuildColumnHeaderTemplate)));

                var visibleGrid = new Style(x => x.Nesting().Class(keys.VisibleGridClass).Template().OfType<Grid>().Name(keys.VisibleGridName));
                visibleGrid.Setters.Add(new Setter(Visual.IsVisibleProperty, true));
                theme.Children.Add(visibleGrid);

                var firstBackground = new Style(x => x.Nesting().Class(keys.FirstBackgroundClass).Template().OfType<Grid>().Name(keys.BackgroundGridName));
                firstBackground.Setters.Add(new Setter(Panel.BackgroundProperty, new DynamicResourceExtension(keys.FirstBackgroundBrush)));
                theme.Children.Add(firstBackground);

                var secondBackground = new Style(x => x.Nesting().Class(keys.SecondBackgroundClass).Template().OfType<Grid>().Name(keys.BackgroundGridName));
                secondBackground.Setters.Add(new Setter(Panel.BackgroundProperty, new DynamicResourceExtension(keys.SecondBackgroundBrush)));
                theme.Children.Add(secondBackground);

                var dimmed = new Style(x => x.Nesting().Class(keys.DimmedClass));
                dimmed.Setters.Add(new Setter(Visual.OpacityProperty, 0.5));
                theme.Children.Add(dimmed);

                var firstIcon = new Style(x => x.Nesting().Class(keys.FirstIconClass).Template().OfType<Avalonia.Controls.Shapes.Path>().Name(keys.IconPathName));
                firstIcon.Setters.Add(new Setter(Visual.IsVisibleProperty, true));
                // Icon geometries are read from application resources once, when the theme is
                // built, so later resource changes do not reach them; with no current application
                // the setter value is null.
                firstIcon.Setters.Add(new Setter(Avalonia.Controls.Shapes.Path.DataProperty, Application.Current?.FindResource(keys.FirstIconGeometry)));
                theme.Children.Add(firstIcon);

                var secondIcon = new Style(x => x.Nesting().Class(keys.SecondIconClass).Template().OfType<Avalonia.Controls.Shapes.Path>().Name(keys.IconPathName));
                secondIcon.Setters.Add(new Setter(Visual.IsVisibleProperty, true));
                secondIcon.Setters.Add(new Setter(Avalonia.Controls.Shapes.Path.DataProperty, Application.Current?.FindResource(keys.SecondIconGeometry)));
                theme.Children.Add(secondIcon);

                return theme;
            }
        }
    }
}
