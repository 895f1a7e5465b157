using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Editor;
using MobileSheetsPro;
using Utility;

namespace MobileSheetsCompanion
{
    /// <summary>
    /// The fields, the constructor and the members the other partial files share (ConnectionHandler,
    /// libraryManager, TabListManager, PrimarySettings, libraryList).
    /// </summary>
    public partial class MainWindow : UserControl
    {
        public static string _curLanguage = "";

        /// <summary>The tablet protocol version the companion speaks; 5 is the first with downloadable files.</summary>
        public static int VERSION => TabletConfig.TabletVersion;
        public const int VERSION_5 = 5;

        private static int dataTransfers;

        public WeakReference<PrimaryWindow> ParentWindow { get; set; }

        public ConnectionHandler? ConnectionHandler { get; set; }

        /// <summary>The menus' check states (the menu binds to it).</summary>
        public MenuProperties PrimarySettings { get; } = new MenuProperties();

        public TabManager TabListManager { get; private set; }

        private MobileSheetsCommonApp libraryManager => MobileSheetsCommonApp.Instance;

        /// <summary>The library's filters (the app's one FilterManager).</summary>
        public FilterManager filterManager => libraryManager.FilterManager;

        // the load or import in progress: its dialog and its steps
        private ProgressDialog? progressDialog;
        private TaskProgress? taskProgress;

        // the library list's rows and the library tab's own header
        private readonly ObservableCollection<ListItemObject> libraryRows = new ObservableCollection<ListItemObject>();
        private readonly object libraryTabHeader;

        // import state: the importer, its stop flag, the song-archive import option, files done
        private FileImporter fileImporter;
        private bool importCanceled;
        private int archiveImportOption;
        private int importedFileCount;

        // true once the view is set up, so the USB check does not act while it is being set
        private bool viewReady;

        private bool closing;
        private bool closed;
        private int pendingSongOpen = -1;
        private bool _updatesEnabled;
        private bool _mPreferencesLoaded;
        private string? newestRelease;
        private IStorageFolder? lastFolder;
        private bool displayPrompts = true;
        private object _cloudBackupManager;
        private Action<string> _setProgressTextAction;
        private Action _advanceProgressAction;

        public MainWindow()
        {
            InitializeComponent();
            libraryTabHeader = libraryTab.Header;
            libraryList.ItemsSource = libraryRows;
            libraryList.ColumnHeaderTheme = CreateColumnHeaderTheme();
            TabListManager = new TabManager(tabControl);
            btnConnect.Click += (_, _) =>
            {
                if (ConnectionHandler != null && ConnectionHandler.IsConnected)
                {
                    onDisconnect(btnConnect, new RoutedEventArgs());
                }
                else
                {
                    // the first connect of a session makes the connection it goes through
                    ConnectionHandler ??= new ConnectionHandler(this);
                    AndroidConnect();
                }
            };
            btnSort.Click += (_, _) => ShowSortDialog();
            // the sort methods: the library grid's columns, in their order (as SortByDialog lists them)
            List<ViewUtils.ColumnData> sortColumns = new List<ViewUtils.ColumnData>(ViewUtils.ColumnMap.Values);
            sortColumns.Sort();
            sortCombo.ItemsSource = sortColumns.ConvertAll(column => column.Name);
            sortCombo.SelectionChanged += (_, _) =>
            {
                if (sortCombo.SelectedIndex >= 0 && sortCombo.SelectedIndex != LibraryConfig.SongSortingMethod)
                    OnSongSortSelected(sortCombo.SelectedIndex, LibraryConfig.SongSortAscending);
            };
            Loaded += async (_, _) =>
            {
                await LoadAllTabs();
                LoadPreferences();
            };
        }

        // DatabaseManager.ProgressListener: each step of opening the library moves the load's progress on
        public Task CreateStarted() => AdvanceLoadProgress();
        public Task CreateFinished(bool successful) => AdvanceLoadProgress();
        public Task UpgradeStarted() => AdvanceLoadProgress();
        public Task UpgradeFinished(bool successful) => AdvanceLoadProgress();
        public Task LoadingSongs() => AdvanceLoadProgress();

        /// <summary>The library is open: the load's progress finishes, which shows the library (UpdateProgress).</summary>
        public async Task LoadingFinished()
        {
            await Dispatcher.UIThread.InvokeAsync(() => taskProgress?.UpdateOwner());
        }

        private async Task AdvanceLoadProgress()
        {
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                if (taskProgress == null)
                    return;
                taskProgress.Progress++;
                progressBar.Value = 100.0 * taskProgress.Progress / taskProgress.Max;
            });
        }

        // FileImporter.FileImportListener: the import's steps shown in its progress dialog, its stop flag (importCanceled)
        public void UpdateProgress(string fileName, int totalSum) => SetImportMessage(fileName);
        public void UpdateMsfProgress(string message) => SetImportMessage(message);
        public void OnCropping(string fileName, int totalSum) => SetImportMessage(fileName);
        public void Cancel() => importCanceled = true;
        public bool IsCanceled() => importCanceled;
        // the main window gives imported songs no groups of its own
        public GroupAddList GetGroupList() => null;

        /// <summary>Saves an imported song with the groups given for the import and those its file names.</summary>
        public Song AddSongToDatabase(Song song, TextDocument doc, GroupAddList list, GroupAddList pdfGroups)
        {
            GroupAddList addList = new GroupAddList();
            if (list != null)
                addList.Add(list);
            if (pdfGroups != null)
                addList.Add(pdfGroups);
            return libraryManager.Ldm.AddSong(addList.Albums, addList.Artists, addList.Genres, addList.SourceTypes, addList.Composers,
                addList.CustomGroups, song.Files, song.AudioFiles, song.Pages, addList.Keys, addList.Signatures, addList.Years,
                addList.Collections, song);
        }

        /// <summary>
        /// Imports the files picked or dropped: an importer for this view, then StartImport runs through them
        /// once the import's progress dialog is open (it closes the dialog and shows the results).
        /// </summary>
        private async Task Import(List<string> files)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow owner))
                return;
            fileImporter = new FileImporter(this, 0, false, LibraryConfig.ExtractPdfMetadata, ConnectionHandler, owner);
            importCanceled = false;
            importedFileCount = 0;
            progressDialog = new ProgressDialog("", StringLoader.Get("TEXT_IMPORTING_FILE"));
            progressDialog.Opened += (_, _) => StartImport(files);
            await progressDialog.ShowDialog(owner);
        }

        /// <summary>The import is done: what the importer reported shows, and the library list takes the new songs.</summary>
        private async Task ShowImportResults()
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow owner))
                return;
            if (fileImporter.StatusBuffer.Length > 0)
                await new ImportResultsDialog(fileImporter.StatusBuffer.ToString()).ShowDialog(owner);
            RefreshList();
        }

        // the drag-and-drop import (ImportFiles), handled while connected (FinishInit adds it, ResetViews removes it)
        private void OnImportDragEnter(object? sender, DragEventArgs e)
        {
            e.DragEffects = e.Data.Contains(DataFormats.Files) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private async void OnImportDrop(object? sender, DragEventArgs e)
        {
            var dropped = e.Data.GetFiles();
            if (dropped == null)
                return;
            List<string> files = new List<string>();
            foreach (var item in dropped)
                files.Add(CommonUtils.LocalPath(item));
            if (files.Count > 0)
                await ImportFiles(files);
        }

        private void SetImportMessage(string message)
        {
            Dispatcher.UIThread.Post(() =>
            {
                if (progressDialog != null)
                    progressDialog.Message = message;
            });
        }

        // SongFileRequester: a song's file has arrived from the tablet; the editor opens on the one asked for
        public void OnFileTransferred(Song song, int index) => OpenEditor(song, index);

        // FilterManager.FilterListener: the library list is rebuilt with the new filter
        public void FilterList(FilterManager manager) => RefreshList();

        /// <summary>PrimaryWindow's key presses; no shortcut is handled.</summary>
        public void OnKeyPressed(object? sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// PrimaryWindow's close request: CloseFunction saves the window state and disconnects. When it has
        /// started the shutdown of a live connection, that shutdown closes the window; otherwise the window closes now.
        /// </summary>
        public async Task<bool> OnClosing()
        {
            return !await CloseFunction();
        }

        /// <summary>After a live connection was dropped on close: the window exits.</summary>
        private void Shutdown()
        {
            Dispatcher.UIThread.Post(() =>
            {
                if (ParentWindow.TryGetTarget(out PrimaryWindow parent))
                    parent.CloseAndExit();
            });
        }

        // Data transfers with the tablet in progress (the song editor waits for them)
        public static bool IsDataTransferring => dataTransfers > 0;
        public static void StartDataTransfer() => Interlocked.Increment(ref dataTransfers);
        public static void FinishedDataTransfer(Window? owner) => Interlocked.Decrement(ref dataTransfers);
        public static bool IsDeviceSyncEnabled() => MobileSheetsCommonApp.Instance.MainWindow?.mainWindow?.ConnectionHandler?.IsConnected == true;
        public static Task<bool> IsAtSongLimit(Window parentWindow) => CheckForLargeLibraryIfDemoMode(parentWindow);

        /// <summary>The library is loaded: its dialog closes, the tabs and list show it and the connected commands are enabled.</summary>
        private async Task FinishInit()
        {
            if (progressDialog != null)
            {
                progressDialog.Close();
                progressDialog = null;
            }
            await LoadAllTabs();
            RefreshList();
            libraryTab.Header = libraryTabHeader;
            tabControl.IsEnabled = true;
            ImportFilesItem.IsEnabled = true;
            ImportMasterSetlistItem.IsEnabled = true;
            BatchImportItem.IsEnabled = true;
            BackupItem.IsEnabled = true;
            AddSongItem.IsEnabled = true;
            DeleteSongsItem.IsEnabled = true;
            BatchEditItem.IsEnabled = true;
            checkShowBatchResults.IsEnabled = true;
            progressBar.Value = 100;
            DragDrop.SetAllowDrop(this, true);
            AddHandler(DragDrop.DragEnterEvent, OnImportDragEnter);
            AddHandler(DragDrop.DropEvent, OnImportDrop);
        }

        private void EnableDisconnect()
        {
            btnConnect.Content = StringLoader.Get("DISCONNECT_BUTTON");
        }

        /// <summary>A step of a tablet transfer: its text shows in the open progress dialog.</summary>
        public void SetProgressText(string text)
        {
            Dispatcher.UIThread.Post(() =>
            {
                if (progressDialog != null)
                    progressDialog.Message = text;
            });
        }

        private void ResetProgress()
        {
            progressBar.Value = 0;
        }

        private void AdvanceProgress()
        {
            progressBar.Value = Math.Min(progressBar.Value + 1, progressBar.Maximum);
        }

        /// <summary>One tab per visible category, in the saved order (TabManager).</summary>
        private Task LoadAllTabs()
        {
            TabListManager.Initialize(this, ConnectionHandler);
            return Task.CompletedTask;
        }

        private Task DoDisplay() => LoadAllTabs();

        /// <summary>Fills the library list with the library's songs the filter lets through (songDataAdapter), in the chosen sort order.</summary>
        public void RefreshList(bool restorePosition = false)
        {
            object? selected = libraryList.SelectedItem;
            libraryRows.Clear();
            LibraryDataManager? ldm = libraryManager.Ldm;
            if (ldm == null)
                return;
            List<ListItemObject> items = new List<ListItemObject>();
            foreach (Song song in songDataAdapter.GetDisplayedData())
                items.Add(new ListItemObject(song.Title, "", song, song.AudioFiles.Count > 0, song.AudioFiles.Count > 1));
            items.Sort();
            if (!LibraryConfig.SongSortAscending)
                items.Reverse();
            foreach (ListItemObject item in items)
                libraryRows.Add(item);
            if (restorePosition && selected is ListItemObject old)
                libraryList.SelectedItem = items.Find(i => i.Data == old.Data);
        }

        /// <summary>After songs were edited: the library list and each tab's lists show the changes.</summary>
        public void RefreshEditors(Window? owner = null, int index = -1, bool restorePosition = false)
        {
            RefreshList(restorePosition);
            foreach (TabInfo tab in TabListManager.Tabs)
            {
                if (tab.Tab == null)
                    continue;
                if (tabControl.SelectedContent == tab.Tab)
                    tab.Tab.RefreshList(true);
                else
                    tab.Tab.NeedsRefresh = true;
            }
        }

        /// <summary>A group tab was chosen: a tab marked for refresh reloads its lists.</summary>
        public void OnTabPressed(int index)
        {
            TabInfo tab = TabListManager.GetTab(index);
            if (tab?.Tab != null && tab.Tab.NeedsRefresh)
            {
                tab.Tab.NeedsRefresh = false;
                tab.Tab.RefreshList(true);
            }
        }

        /// <summary>The tab on show was pressed again: its lists reload.</summary>
        public void OnReselectTab(GroupControl tab)
        {
            tab?.RefreshList(false, true);
        }

        private void OnSongSortSelected(int sortMethod, bool ascending)
        {
            LibraryConfig.SongSortingMethod = sortMethod;
            LibraryConfig.SongSortAscending = ascending;
            sortCombo.SelectedIndex = sortMethod;
            RefreshList(true);
        }

        private void OnSortDialogDone()
        {
            RefreshList(true);
        }

        /// <summary>The editor was closed: what it changed shows in the lists.</summary>
        private void onEditorClosed(SongEditorDialog editor)
        {
            if (editor.SomethingChanged || editor.CollectionsChanged)
                RefreshEditors();
        }

        /// <summary>Fetches the song's file from the tablet; OnFileTransferred then opens the editor on it.</summary>
        private async Task OpenSong(Song song, int fileIndex)
        {
            pendingSongOpen = fileIndex;
            await ConnectionHandler.TransferSong(song, this);
        }

        /// <summary>The temporary folder files fetched from the tablet are kept in while connected.</summary>
        private void DeleteTempDirectory(bool recursive)
        {
            string temp = Path.Combine(Path.GetTempPath(), "MobileSheetsCompanion");
            try
            {
                if (Directory.Exists(temp))
                    Directory.Delete(temp, recursive);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Reads the settings the menus show and the library list's text size and row height.</summary>
        private void ReadPreferences()
        {
            var preferences = new PreferenceDocument(Preferences.SETTINGS_FILE);
            if (preferences.Open())
            {
                _updatesEnabled = preferences.GetBoolean(Preferences.UPDATES_ENABLED, _updatesEnabled);
                CoreConfig.EnableAdvancedConnectionOptions = preferences.GetBoolean(Preferences.SHOW_ADVANCED, CoreConfig.EnableAdvancedConnectionOptions);
                CoreConfig.UseQuickImport = preferences.GetBoolean(Preferences.USE_QUICKIMPORT, CoreConfig.UseQuickImport);
                Settings._autoConnect = preferences.GetBoolean(Preferences.AUTO_CONNECT, Settings._autoConnect);
                DisplayConfig.ShowPreview = preferences.GetBoolean(Preferences.SHOW_PREVIEW, DisplayConfig.ShowPreview);
            }
            var listPreferences = new PreferenceDocument(PreferenceKey.PREFERENCES);
            if (listPreferences.Open())
            {
                LibraryConfig.CustomListTextSize = listPreferences.GetInt(PreferenceKey.LIBRARY_LIST_VIEW_TEXT_SIZE, LibraryConfig.CustomListTextSize);
                LibraryConfig.GridTextSize = listPreferences.GetInt(PreferenceKey.LIBRARY_GRID_TEXT_SIZE, double.IsNaN(LibraryConfig.GridTextSize) ? -1 : (int)LibraryConfig.GridTextSize);
                LibraryConfig.CustomRowHeight = listPreferences.GetInt(Setting.custom_rowheight, LibraryConfig.CustomRowHeight);
                double rowHeight = listPreferences.GetDouble(Setting.grid_rowheight, double.IsNaN(LibraryConfig.GridRowHeight) ? -1 : LibraryConfig.GridRowHeight);
                LibraryConfig.GridRowHeight = rowHeight < 0 ? double.NaN : rowHeight;
            }
            libraryList.FontSize = LibraryConfig.GridTextSize > 0 ? LibraryConfig.GridTextSize : 14;
            libraryList.RowHeight = LibraryConfig.GridRowHeight;

            PrimarySettings.AutoUpdatesChecked = _updatesEnabled;
            PrimarySettings.EnableAdvancedChecked = CoreConfig.EnableAdvancedConnectionOptions;
            PrimarySettings.QuickImportChecked = CoreConfig.UseQuickImport;
            PrimarySettings.AutoConnectChecked = Settings._autoConnect;
            PrimarySettings.ConnectUsbChecked = Settings._syncMode == Settings.ConnectionType.USB;
            UpdateLibraryTextChecks();
            UpdateRowHeightChecks();
            PrimarySettings.onPropertyChanged(null);
            viewReady = true;
        }

        /// <summary>
        /// Before the library is first loaded: a library whose database is gone but whose backup copy is there
        /// is loaded from that copy.
        /// </summary>
        private Task CheckForBackupDatabase(Window owner)
        {
            string path = DatabaseManager.GetDatabasePath();
            libraryManager.RestoreDatabase = !System.IO.File.Exists(path) && System.IO.File.Exists(path + "-Backup0");
            return Task.CompletedTask;
        }

        /// <summary>The set export's progress dialog was cancelled: prompts are shown again.</summary>
        private Task<bool> MakeSets(ProgressDialog dialog, IStorageFolder folder)
        {
            displayPrompts = true;
            return Task.FromResult(true);
        }

        /// <summary>
        /// The set export's run (SetList_Click starts it on its own thread). The format of a set file is in no
        /// file of the tree, so no file is written; prompts are shown again.
        /// </summary>
        private void RunSetTask()
        {
            displayPrompts = true;
        }

        /// <summary>
        /// RunOnLoad's check of the update feed (UpdateManager): 1 when its newest release is above this version, else 0.
        /// The view's load runs the check LoadPreferences gates (CheckForUpdates), so RunOnLoad has no caller.
        /// </summary>
        private async Task<int> CheckForNewVersion()
        {
            newestRelease = (await UpdateManager.Instance.CheckForUpdateAsync())?.Version;
            return newestRelease != null ? 1 : 0;
        }

        /// <summary>When the feed's newest release is newer, it is offered (OnUpdateAvailable: UpdateDialog, then the installer's download).</summary>
        private void DisplayNewVersionMessage()
        {
            if (newestRelease != null)
                OnUpdateAvailable(new ReleaseInfo { Version = newestRelease });
        }
    }
}
