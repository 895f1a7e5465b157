/**
 * This class manages tabs within the main window.
 * Modified to have a movable order and visibility toggle.
 */

using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using MobileSheetsPro;
using System.Collections.Generic;

namespace MobileSheetsCompanion
{
    /// <summary>
    /// Keeps one TabInfo per library category, indexes 0 to 10, and shows the visible ones as
    /// TabItems after the first, fixed item of an Avalonia TabControl. The constructor pairs each
    /// TabInfo with the TabResources entry at the same index and loads saved order and visibility
    /// from a preference document. Initialize must then be called to supply the window and
    /// connection handler before PopulateTabControl builds the tabs. PopulateTabControl rebuilds
    /// the visible list and the control items, and RefreshTabs creates or reuses each tab's
    /// GroupControl. A tunnelling pointer handler reports tab presses back to the main window by
    /// category index.
    /// </summary>
    public class TabManager
    {
        /// <summary>
        /// Returns null for any index outside 0 to YEARS_INDEX, so callers must check the result
        /// instead of expecting an exception.
        /// </summary>
        public TabInfo GetTab(int index) {
            if (index < 0 || index > YEARS_INDEX) {
                return null;
            }
            return tabInfos[index];
        }
        
        /// <summary>
        /// Exposes the internal array itself, indexed by the category constants, so changes made
        /// through it affect this manager directly.
        /// </summary>
        public TabInfo[] Tabs {
            get { return tabInfos; }
        }

        /// <summary>
        /// Holds only the visible tabs, in the order built by PopulateTabControl.
        /// </summary>
        public List<TabInfo> DisplayList {
            get { return displayTabs; }
        }

        /// <summary>
        /// These indexes are positions in both tabInfos and TAB_RESOURCES, so the two arrays must
        /// keep this order.
        /// </summary>
        public const int SETLISTS_INDEX = 0;
        public const int COLLECTIONS_INDEX = 1;
        public const int ARTISTS_INDEX = 2;
        public const int ALBUMS_INDEX = 3;
        public const int GENRES_INDEX = 4;
        public const int COMPOSERS_INDEX = 5;
        public const int SRC_TYPES_INDEX = 6;
        public const int CUSTOM_GROUP_INDEX = 7;
        public const int KEYS_INDEX = 8;
        public const int SIGNATURES_INDEX = 9;
        public const int YEARS_INDEX = 10;
        private Avalonia.Controls.TabControl tabControl;
        private MainWindow mainWindow;
        private ConnectionHandler connectionHandler;
        /// <summary>
        /// Sized YEARS_INDEX + 1, giving eleven slots, one per category constant.
        /// </summary>
        private TabInfo[] tabInfos = new TabInfo[YEARS_INDEX + 1];
        private List<TabInfo> displayTabs = new List<TabInfo>();

        /// <summary>
        /// Entry i supplies the resources for tabInfos[i] because the constructor pairs them by
        /// position; reordering this array changes which category each index constant names.
        /// </summary>
        public TabResources[] TAB_RESOURCES = {
            new TabResources("Setlists", "SETLISTS_TOOLTIP",
                        SETLISTS_INDEX_KEY, MobileSheetsPro.StringLoader.Get("SETLISTS"), new SetlistDataManager(), false, true),
            new TabResources("Collections", "COLLECTIONS_TOOLTIP",
                        COLLECTIONS_INDEX_KEY, MobileSheetsPro.StringLoader.Get("COLLECTIONS"), new CollectionDataManager(), false, true),
            new TabResources("Artists", "ARTISTS_TOOLTIP",
                        ARTISTS_INDEX_KEY, MobileSheetsPro.StringLoader.Get("ARTISTS"), new ArtistDataManager(), false, true),
            new TabResources("Albums", "ALBUMS_TOOLTIP",
                        ALBUMS_INDEX_KEY, MobileSheetsPro.StringLoader.Get("ALBUMS"), new AlbumDataManager(), false, true),
            new TabResources("Genres", "GENRES_TOOLTIP",
                        GENRES_INDEX_KEY, MobileSheetsPro.StringLoader.Get("GENRES"), new GenreDataManager(), false, true),
            new TabResources("Composers", "COMPOSERS_TOOLTIP",
                        COMPOSERS_INDEX_KEY, MobileSheetsPro.StringLoader.Get("COMPOSERS"), new ComposerDataManager(), false, false),
            new TabResources("SrcTypes", "SRC_TYPES_TOOLTIP",
                        SRC_TYPES_INDEX_KEY, MobileSheetsPro.StringLoader.Get("SRC_TYPES"), new SourceTypeDataManager(), false, false),
            new TabResources(MobileSheetsPro.LibraryConfig.CustomGroupNameKey, "CUSTOM_GROUP_TOOLTIP",
                        CUSTOM_GROUP_INDEX_KEY, MobileSheetsPro.LibraryConfig.CustomGroupName, new CustomGroupDataManager(), false, false),
            new TabResources("Keys", "KEYS_TOOLTIP",
                        KEYS_INDEX_KEY, MobileSheetsPro.StringLoader.Get("KEYS"), new KeyDataManager(), false, false),
            new TabResources("Signatures", "SIGNATURES_TOOLTIP",
                        SIGNATURES_INDEX_KEY, MobileSheetsPro.StringLoader.Get("TIME_SIGNATURES"), new SignatureDataManager(), false, false),
            new TabResources("Years", "YEARS_TOOLTIP",
                        YEARS_INDEX_KEY, MobileSheetsPro.StringLoader.Get("YEARS"), new YearDataManager(), false, false)
        };

        public TabManager(Avalonia.Controls.TabControl tabControl) {
            this.tabControl = tabControl;

            // Each TabInfo starts with display index -1 and hidden, and keeps these values if the
            // state document cannot be opened.
            for (int i = 0; i < tabInfos.Length; i++) {
                tabInfos[i] = new TabInfo(-1, false, TAB_RESOURCES[i]);
            }
            TAB_RESOURCES[CUSTOM_GROUP_INDEX].Label = LibraryConfig.CustomGroupName;
            // Saved order and visibility are loaded here, before Initialize, so the first
            // PopulateTabControl already uses them.
            ReadTabStates(tabInfos);
        }

        public void Initialize(MainWindow owner, ConnectionHandler handler) {
            mainWindow = owner;
            connectionHandler = handler;
            PopulateTabControl();
        }

        /// <summary>
        /// Missing keys fall back to the tab's array position for the display index and to its
        /// default visibility.
        /// </summary>
        public static void ReadTabStates(TabInfo[] tabs) {
            var tabsStates = new Utility.PreferenceDocument(TAB_STATES_DOCUMENT);
            if (tabsStates.Open(true)) {
                for (int i = 0; i < tabs.Length; i++) {
                    TabInfo curTabInfo = tabs[i];
                    curTabInfo.DisplayIndex = tabsStates.GetInt(curTabInfo.ResInfo.IndexKey, i);
                    curTabInfo.Visible = tabsStates.GetBoolean(
                        curTabInfo.ResInfo.VisibleKey, curTabInfo.ResInfo.VisibleByDefault);
                }
            }
        }

        /// <summary>
        /// Writes every tab, visible or not, and commits once after the loop; nothing is written if
        /// Open fails.
        /// </summary>
        public static void WriteTabStates(TabInfo[] tabs) {
            var tabsStates = new Utility.PreferenceDocument(TAB_STATES_DOCUMENT);
            if (tabsStates.Open(true)) {
                for (int i = 0; i < tabs.Length; i++) {
                    TabInfo curTabInfo = tabs[i];
                    tabsStates.PutValue(curTabInfo.ResInfo.IndexKey, curTabInfo.DisplayIndex);
                    tabsStates.PutValue(curTabInfo.ResInfo.VisibleKey, curTabInfo.Visible);
                }
                tabsStates.Commit();
            }
        }

        /// <summary>
        /// Can be called again after tab states change; it discards every control item but the
        /// first and re-adds the visible tabs.
        /// </summary>
        public void PopulateTabControl() {
            displayTabs.Clear();

                for (int i = 0; i < tabInfos.Length; i++) {
                    if (tabInfos[i].Visible) {
                        displayTabs.Add(tabInfos[i]);
                    }
                }

                // Sorting uses TabInfo's own comparison, which sets the left-to-right order of the
                // tabs.
                displayTabs.Sort();

                // Removal starts at index 1 so the first item stays in place. The handler is
                // detached first because RefreshTabs attaches it again on every re-add, which
                // would otherwise stack duplicate handlers on the same TabItem.
                while (tabControl.Items.Count > 1) {
                    (tabControl.Items[1] as TabItem).RemoveHandler(InputElement.PointerPressedEvent, OnTabPointerPressed);
                    tabControl.Items.RemoveAt(1);
                }

                (tabControl.Items[0] as TabItem).HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Stretch;

                ViewUtils.Reset();

                RefreshTabs();

        }

        public void RefreshTabs() {
            // Renumbers display indexes densely in list order: three visible tabs stored as 0, 4
            // and 9 become 0, 1 and 2, and these are the values WriteTabStates would save.
            int displayIndex = 0;
            foreach (var item in displayTabs) {
                item.DisplayIndex = displayIndex++;

                if (item.Visible == true) {
                    // Controls are built once and reused; later refreshes re-add the existing
                    // TabItem, hook its press handler again and reload its list.
                    if (item.Tab == null) {
                        // On first use a GroupControl is built, the configured row height is
                        // applied to its three lists, and the text size is applied only when it is
                        // positive.
                        TabItem newTabItem = new TabItem();
                        newTabItem.Header = item.DisplayName;
                        item.Tab = new GroupControl();

                        item.Tab.groupList2.RowHeight = LibraryConfig.GridRowHeight;
                        item.Tab.songList2.RowHeight = LibraryConfig.GridRowHeight;
                        item.Tab.allSongsList.RowHeight = LibraryConfig.GridRowHeight;

                        if (LibraryConfig.GridTextSize > 0) {
                            item.Tab.groupList2.FontSize = LibraryConfig.GridTextSize;
                            item.Tab.songList2.FontSize = LibraryConfig.GridTextSize;
                            item.Tab.allSongsList.FontSize = LibraryConfig.GridTextSize;
                        }

                        item.TabItem = newTabItem;
                        item.TabItem.FontSize = 16.0d;
                        tabControl.Items.Add(newTabItem);
                        newTabItem.Content = item.Tab;
                        // Initialize runs after the control is set as the TabItem content and
                        // receives the data manager of this tab's category.
                        item.Tab.Initialize(mainWindow, connectionHandler, item.ResInfo.DataManager);
                       // Tunnel routing lets this handler see a press before controls inside the
                       // tab handle it.
                       newTabItem.AddHandler(InputElement.PointerPressedEvent, OnTabPointerPressed, RoutingStrategies.Tunnel, false);
                    } else {
                        tabControl.Items.Add(item.TabItem);
                        item.TabItem.AddHandler(InputElement.PointerPressedEvent, OnTabPointerPressed, RoutingStrategies.Tunnel, false);
                        item.Tab.RefreshList(true, false);
                    }
                }
            }
        }

        private void OnTabPointerPressed(object sender, Avalonia.Input.PointerPressedEventArgs e) {
            // Compares the pressed item's position in the control with the selected position, so a
            // press on the current tab is treated as a reselect rather than a switch.
            if (tabControl.SelectedIndex == tabControl.Items.IndexOf(sender as TabItem)) {
                // already selected, repress or double tap
                MobileSheetsPro.MobileSheetsCommonApp.Instance.MainWindow.mainWindow.OnReselectTab((sender as TabItem).Content as GroupControl);
            }
            else {
                GroupControl gc = ((sender as TabItem).Content as GroupControl);
                // Searches tabInfos, not displayTabs, so the value passed on is the category
                // index: pressing the Albums tab while it is shown second still passes 3,
                // ALBUMS_INDEX.
                int index = -1;
                for (int i = 0; i < tabInfos.Length; i++) {
                    if (tabInfos[i].Tab == gc) {
                        index = i;
                        break;
                    }
                }
                // If no TabInfo owns the pressed control, index stays -1 and nothing is reported.
                if (index >= 0) {
                    MobileSheetsPro.MobileSheetsCommonApp.Instance.MainWindow.mainWindow.OnTabPressed(index);
                }
            }
        }

        /// <summary>
        /// Document to hold user's library tab indices and visibility
        /// </summary>
        private static string TAB_STATES_DOCUMENT = "TABS_STATES_READON";
        private static string TAB_STATES_READWRITE_DOCUMENT = "TABS_STATES";
        /// <summary>
        /// Keys under which each tab's display index is stored in the state document; visibility
        /// uses ResInfo.VisibleKey instead.
        /// </summary>
        private static string SETLISTS_INDEX_KEY = "SETLISTS_INDEX";
        private static string COLLECTIONS_INDEX_KEY = "COLLECTIONS_INDEX";
        private static string ARTISTS_INDEX_KEY = "ARTISTS_INDEX";
        private static string ALBUMS_INDEX_KEY = "ALBUMS_INDEX";
        private static string GENRES_INDEX_KEY = "GENRES_INDEX";
        private static string COMPOSERS_INDEX_KEY = "COMPOSERS_INDEX";
        private static string SRC_TYPES_INDEX_KEY = "SRC_TYPES_INDEX";
        private static string CUSTOM_GROUP_INDEX_KEY = "CUSTOM_GROUP_INDEX";
        private static string KEYS_INDEX_KEY = "KEYS_INDEX";
        private static string SIGNATURES_INDEX_KEY = "SIGNATURES_INDEX";
        private static string YEARS_INDEX_KEY = "YEARS_INDEX";
    }
}
