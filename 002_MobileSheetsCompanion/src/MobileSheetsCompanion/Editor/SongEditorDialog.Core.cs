using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MobileSheetsCompanion.Editor
{
    /// <summary>
    /// The editor's state, constructors and the handlers its pieces wire up but no piece holds:
    /// a song is edited in a SongManager (songData), its files listed in fileEntries and its pages
    /// shown by a SongEditorDisplayEngine in the display panel. OK saves through the library
    /// manager (SongManager.CommitChanges); Cancel closes and leaves the song as it was.
    /// </summary>
    public partial class SongEditorDialog : Window, TrackSendListener, SongFileRequester
    {
        /// <summary>Edit a song (or, with isCopy, make a new song from it).</summary>
        public const int TYPE_EDIT = 0;
        /// <summary>A new song from files.</summary>
        public const int TYPE_NEW = 1;
        /// <summary>The requester the editor's file list asks MainWindow.RequestAddPath for a file with: a swap of one of its files.</summary>
        public const int EDITOR_REQUESTER = 1;

        private readonly int _type;
        private SongManager songData;
        private ObservableCollection<FilesEntry> fileEntries = new ObservableCollection<FilesEntry>();
        private ObservableCollection<FilesEntry>? filteredFileEntries;
        private SongEditorDisplayEngine? displayEngine;
        private List<Bitmap>? loadedBitmaps = new List<Bitmap>();
        private bool suppressEvents;
        private bool blockValueChanges;
        private bool filesTabInitialized;
        private bool ignorePdfNumbers;
        private bool previewRefreshPending;
        private bool pdfPreviewAvailable;
        internal bool _closing;

        public ConnectionHandler? Handler { get; }
        public MainWindow? WindowOwner { get; }
        public Action<Song>? OnNewSongAction { get; }
        public Action<SongEditorDialog>? OnEditedAction { get; }
        public GroupListManager GroupManager { get; }

        /// <summary>The crop choice of the editor's settings (editor_apply_crop_options) and
        /// whether pages are cropped automatically after editing.</summary>
        public int ApplyCrop { get; set; }
        public bool AutoCrop { get; set; }

        public bool SomethingChanged => songData.SomethingChanged;
        public bool CollectionsChanged => songData.CollectionsChanged;
        public Song Song => songData.Song;

        public SongEditorDialog()
        {
            InitializeComponent();
            GroupManager = new GroupListManager(_ => { }, () => songData.SomethingChanged = true, () => songData.CollectionsChanged = true, this);
            songData = new SongManager(this, null, false, new List<string>());
        }

        /// <summary>Edits a song (TYPE_EDIT) or starts a new one seeded from it (TYPE_NEW).</summary>
        public SongEditorDialog(int type, Song? song, ConnectionHandler? handler, MainWindow? owner, Action<Song>? onSaved)
            : this(type, song, type == TYPE_NEW && song != null, handler, owner, onSaved)
        {
        }

        /// <summary>A new song made of the files given.</summary>
        public SongEditorDialog(int type, List<string> files, ConnectionHandler? handler, MainWindow? owner, Action<Song>? onSaved)
            : this(type, null, false, files, handler, owner, onSaved, null)
        {
        }

        /// <summary>Edits a song shown in a song book (userBook; editFromBook when opened from the book).</summary>
        public SongEditorDialog(int type, Song? song, SongBook? userBook, ConnectionHandler? handler, MainWindow? owner, bool editFromBook, Action<Song>? onSaved)
            : this(type, song, handler, owner, onSaved)
        {
        }

        /// <summary>A new song made of the one file given.</summary>
        public SongEditorDialog(int type, string songSource, ConnectionHandler? handler, MainWindow? owner, Action<Song>? onSaved)
            : this(type, new List<string> { songSource }, handler, owner, onSaved)
        {
        }

        /// <summary>Edits the song, or with isCopy saves the edit as a new song.</summary>
        public SongEditorDialog(int type, Song? song, bool isCopy, ConnectionHandler? handler, MainWindow? owner, Action<Song>? onSaved)
            : this(type, song, isCopy, new List<string>(), handler, owner, onSaved, null)
        {
        }

        /// <summary>From a group's song list: onEdited hears the editor once it is saved.</summary>
        public SongEditorDialog(int type, Song? song, bool isCopy, System.Collections.IEnumerable? songList, MainWindow? owner, Action<SongEditorDialog>? onEdited)
            : this(type, song, isCopy, new List<string>(), owner?.ConnectionHandler, owner, null, onEdited)
        {
        }

        /// <summary>From a group's song list, sized for the screen width given.</summary>
        public SongEditorDialog(int type, Song? song, bool isCopy, double screenWidth, MainWindow? owner, Action<SongEditorDialog>? onEdited)
            : this(type, song, isCopy, new List<string>(), owner?.ConnectionHandler, owner, null, onEdited)
        {
            if (screenWidth > 0)
                Width = Math.Min(Width, screenWidth * 0.9);
        }

        private SongEditorDialog(int type, Song? song, bool isCopy, List<string> files, ConnectionHandler? handler, MainWindow? owner, Action<Song>? onSaved, Action<SongEditorDialog>? onEdited)
        {
            InitializeComponent();
            _type = type;
            Handler = handler;
            WindowOwner = owner;
            OnNewSongAction = onSaved;
            OnEditedAction = onEdited;
            GroupManager = new GroupListManager(_ => { }, () => songData.SomethingChanged = true, () => songData.CollectionsChanged = true, this);
            songData = new SongManager(this, song, isCopy, files);
            songData.Initialize();
            Title = song?.Title ?? "";
            okButton.Click += OnOkClicked;
            cancelButton.Click += (_, _) => CloseAndCleanup(false);
            settingsButton.Click += async (_, _) => await new SongEditorSettingsDialog(this).ShowDialog(this);
            fieldsButton.Click += async (_, _) =>
            {
                if (await new ConfigureFieldsDialog().ShowDialog<bool>(this))
                    GroupManager.RefreshFieldVisibilities();
            };
            saveAsNewButton.Click += HandleSaveAsNewClicked;
            Loaded += OnLoaded;
        }

        private async void OnLoaded(object? sender, RoutedEventArgs e)
        {
            Loaded -= OnLoaded;
            try
            {
                InitializeFieldsTab();
                await InitializeFilesTab();
                await InitializeDisplayFiles();
                filesList.ItemsSource = fileEntries;
                pageContainer.Click += HandleAcceptPageTextClicked;
                hideTextButton.Click += HandleClosePageTextClicked;
                cropTextIcon.Click += HandleCropTextClicked;
                cropTextPageIcon.Click += HandleCropTextPageClicked;
                thumbnailBox.PointerPressed += HandleThumbnailBoxClicked;
                filesTabInitialized = true;
                foreach (string path in songData.FilesToAdd ?? new List<string>())
                    await AddDroppedFile(path);
                await InitializePageView();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>Fills the fields tab from the song and the group boxes from its groups.</summary>
        private void InitializeFieldsTab()
        {
            TitleField.Text = songData.Song.Title;
            durationPreview.Text = songData.Song.GetDurationAsString();
            TagsField.Text = songData.Song.Keywords;
            TempoField.Text = CommonUtils.ToString(songData.Song.Tempos, ", ");
            GroupManager.InputBoxArtists = new MultiInputBox(GrpArtists, this);
            GroupManager.InputBoxComposers = new MultiInputBox(GrpComposers, this);
            GroupManager.InputBoxAlbums = new MultiInputBox(GrpAlbums, this);
            GroupManager.InputBoxGenres = new MultiInputBox(GrpGenres, this);
            GroupManager.InputBoxSourceTypes = new MultiInputBox(GrpSourceTypes, this);
            GroupManager.InputBoxKeys = new MultiInputBox(GrpKeys, this);
            GroupManager.InputBoxSignatures = new MultiInputBox(GrpSignatures, this);
            GroupManager.InputBoxCustomGroups = new MultiInputBox(GrpCustomGroups, this);
            GroupManager.InputBoxSetlists = new MultiInputBox(GrpSetlists, this);
            GroupManager.InputBoxCollections = new MultiInputBox(GrpCollections, this);
            GroupManager.InputBoxYears = new MultiInputBox(GrpYears, this);
            GroupManager.Artists = songData.Artists;
            GroupManager.Composers = songData.Composers;
            GroupManager.Albums = songData.Albums;
            GroupManager.Genres = songData.Genres;
            GroupManager.SourceTypes = songData.SourceTypes;
            GroupManager.Keys = songData.Keys;
            GroupManager.Signatures = songData.Signatures;
            GroupManager.CustomGroups = songData.CustomGroups;
            GroupManager.Setlists = songData.Setlists;
            GroupManager.Collections = songData.Collections;
            GroupManager.Years = songData.Years;
            GroupManager.SetupGroupViews();
            TitleField.TextChanged += (_, _) => { songData.Song.Title = TitleField.Text ?? ""; songData.SomethingChanged = true; };
            TagsField.TextChanged += (_, _) => { songData.Song.Keywords = TagsField.Text ?? ""; songData.SomethingChanged = true; };
        }

        private async void OnOkClicked(object? sender, RoutedEventArgs e)
        {
            try
            {
                songData.Song.Title = TitleField.Text ?? "";
                songData.Song.Keywords = TagsField.Text ?? "";
                songData.IsSaving = true;
                bool saved = await songData.CommitChanges();
                songData.IsSaving = false;
                if (saved)
                    CloseAndCleanup(true);
            }
            catch (Exception ex)
            {
                songData.IsSaving = false;
                ExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>Closes the editor; the result tells whether the song was saved.</summary>
        public void CloseAndCleanup(bool saved)
        {
            if (_closing)
                return;
            _closing = true;
            if (saved)
                OnEditedAction?.Invoke(this);
            CleanupFilesTab();
            CleanupBitmaps();
            GroupManager.Cleanup(true);
            songData.Cleanup();
            Close(saved);
        }

        public async Task ShowTitleError()
        {
            await CommonUtils.ShowDialog(this, StringLoader.Get("STR_ERR_TITLE_EMPTY"));
            TitleField.Focus();
        }

        /// <summary>The library's files have changed: the owner's list is refreshed.</summary>
        public Task OnChangesCommitted(List<string> inputFiles)
        {
            WindowOwner?.RefreshList(true);
            return Task.CompletedTask;
        }

        public void OnSongMetaChanged(Song song)
        {
            Title = song.Title;
        }

        public void OnAudioFileAdded(AudioFile audioFile)
        {
            songData.SomethingChanged = true;
        }

        public void SelectFirstAudioFile()
        {
        }

        /// <summary>An audio file's tags fill the title when the song has none.</summary>
        public void PopulateFieldsWithAudio(string inputFile)
        {
            if (string.IsNullOrEmpty(TitleField.Text))
                TitleField.Text = CommonUtils.ExtractSongName(inputFile, true);
        }

        /// <summary>The box offers every group of the library and shows the song's ones.</summary>
        public void RefreshInputBox<T>(MultiInputBox inputBox, List<T> allList, List<T> selectedList) where T : SongGroup
        {
            inputBox.SetItems(GroupListManager.CreateList(allList), GroupListManager.CreateList(selectedList));
        }

        private async void HandleImportedAudioFiles(List<string> files)
        {
            foreach (string path in files)
                await songData.AddAudioFile(path, GetOutputPath(path, true, false));
        }

        /// <summary>Where a file is stored in the library: the storage folder, in the song's own
        /// folder when subdirectories are made.</summary>
        public static string DetermineOutputPath(string input, bool isAudio, bool keepName, string songTitle)
        {
            string dir = StorageConfig.StorageDir + TabletConfig.PathDelimiter;
            if (StorageConfig.CreateSubdirectories && songTitle.Length > 0)
                dir += FileUtils.PrepareFilename(songTitle) + TabletConfig.PathDelimiter;
            return dir + System.IO.Path.GetFileName(input);
        }

        public string GetOutputPath(string input, bool isAudio, bool keepName)
        {
            return DetermineOutputPath(input, isAudio, keepName, songData.Song.Title);
        }

        public string GetOutputPath(string input, bool isAudio, bool keepName, string songTitle)
        {
            return DetermineOutputPath(input, isAudio, keepName, songTitle);
        }

        private async Task AddDroppedFile(string path)
        {
            await songData.AddFile(path, GetOutputPath(path, false, false));
            await ReloadPages();
        }

        private string CopyFileToMusicDirectory(string path)
        {
            string dest = System.IO.Path.Combine(StorageConfig.CacheDir, System.IO.Path.GetFileName(path));
            FileUtils.CreateDirectory(StorageConfig.CacheDir);
            System.IO.File.Copy(path, dest, true);
            return dest;
        }

        private void ApplyDurationAfterFocusLost()
        {
            Dispatcher.UIThread.Post(() => SetDurationText(null, null));
        }

        /// <summary>Builds the page view of the song being edited.</summary>
        private async Task InitializePageView()
        {
            if (displayEngine == null)
            {
                displayEngine = new SongEditorDisplayEngine(MobileSheetsCommonApp.Instance);
                await displayEngine.Initialize(true, display);
            }
            if (songData.Song.Files.Count == 0)
            {
                InitializeEmptyDirections();
                return;
            }
            songData.Song.RecalculateTotalPages();
            await displayEngine.OpenSong(songData.Song, 0);
            await UpdatePageControls();
            SelectSongFile(songData.Song.Files[0]);
            UpdatePreviewNavigation(false);
        }

        /// <summary>Reloads the pages after the song's files changed.</summary>
        private async Task ReloadPages()
        {
            if (displayEngine == null)
                return;
            await InitializeDisplayFiles();
            songData.Song.RecalculateTotalPages();
            if (songData.Song.Files.Count == 0)
            {
                InitializeEmptyDirections();
                return;
            }
            await displayEngine.OpenSong(songData.Song, 0);
            await UpdatePageControls();
            UpdatePreviewNavigation(false);
        }

        /// <summary>After a file is removed: the page controls follow what is left.</summary>
        private void UpdatePagesAfterFileRemoved()
        {
            if (songData.Song.Files.Count == 0)
                InitializeEmptyDirections();
        }

        /// <summary>The page slider and box follow the song's page count.</summary>
        private Task UpdatePageControls()
        {
            int total = Math.Max(1, songData.Song.TotalPages);
            blockValueChanges = true;
            slider.Maximum = total - 1;
            slider.IsEnabled = total > 1;
            numPagesBox.Maximum = total;
            numPagesBox.IsVisible = true;
            blockValueChanges = false;
            totalPages.Text = StringLoader.Get("STR_SONG_DIRECTION_TOTAL_PAGES") + total;
            return Task.CompletedTask;
        }

        private void UpdatePreviewNavigation(bool scrollToSelectedPage)
        {
            if (displayEngine == null)
                return;
            int page = displayEngine.CurrentPage;
            suppressEvents = true;
            blockValueChanges = true;
            slider.Value = page;
            numPagesBox.Value = page + 1;
            blockValueChanges = false;
            var file = songData.Song.GetFileForPage(page);
            if (file != null && scrollToSelectedPage)
            {
                int index = songData.Song.Files.IndexOf(file);
                if (index >= 0)
                    filesList.SelectedIndex = index;
            }
            suppressEvents = false;
            pdfPreviewAvailable = file != null && file.IsPdf;
            OnSettingsChanged();
        }

        private void SelectSongFile(SongFile file)
        {
            int index = songData.Song.Files.IndexOf(file);
            suppressEvents = true;
            filesList.SelectedIndex = index;
            suppressEvents = false;
            cropPdfButton.IsVisible = file.IsPdf;
            cropPdfPageButton.IsVisible = file.IsPdf;
            UpdateDirections(file);
        }

        private async Task ExecuteRemoveFile(SongFile file)
        {
            songData.SomethingChanged = true;
            await ReloadPages();
        }

        /// <summary>A file the editor copied into the cache is deleted once removed from the song.</summary>
        private void RemovePhysicalFile(string path)
        {
            if (path.StartsWith(StorageConfig.CacheDir) && System.IO.File.Exists(path))
                System.IO.File.Delete(path);
        }

        private Task<Bitmap?> GetThumbnailForList(SongFile file)
        {
            return Task.FromResult<Bitmap?>(null);
        }

        /// <summary>
        /// Rotates the page showing (mode 1) or every page of its file (mode 0) by the angle.
        /// </summary>
        private void RotatePageBy(int angle, int mode)
        {
            if (displayEngine == null)
                return;
            int current = displayEngine.CurrentPage;
            PageInfo? page = songData.Song.GetPageInfo(current);
            if (page == null)
                return;
            foreach (PageInfo info in songData.Song.Pages)
            {
                if (mode == 1 ? info == page : info.File == page.File)
                    info.Rotation = ((info.Rotation + angle) % 360 + 360) % 360;
            }
            _ = displayEngine.Refresh(false);
        }

        private async Task OnPdfCropped(SongFile file)
        {
            songData.SomethingChanged = true;
            if (displayEngine != null)
                await displayEngine.Refresh(false);
        }

        private void HandleMoveFileUpClicked(object? sender, RoutedEventArgs e) => MoveSelectedFile(-1);

        private void HandleMoveFileDownClicked(object? sender, RoutedEventArgs e) => MoveSelectedFile(1);

        /// <summary>Moves the selected file one place up or down in the song.</summary>
        private async void MoveSelectedFile(int step)
        {
            int index = filesList.SelectedIndex;
            int target = index + step;
            if (index < 0 || target < 0 || target >= songData.Song.Files.Count)
                return;
            SongFile file = songData.Song.Files[index];
            songData.Song.RemoveFile(index);
            songData.Song.AddFile(file, target, false);
            (songData.InputFiles[index], songData.InputFiles[target]) = (songData.InputFiles[target], songData.InputFiles[index]);
            (songData.OutputFiles[index], songData.OutputFiles[target]) = (songData.OutputFiles[target], songData.OutputFiles[index]);
            fileEntries.Move(index, target);
            songData.SomethingChanged = true;
            await ReloadPages();
            filesList.SelectedIndex = target;
        }

        /// <summary>The page order of the selected file is edited as text (pages and ranges).</summary>
        private void HandlePageRearrangeClicked(object? sender, RoutedEventArgs e)
        {
            if (filesList.SelectedIndex >= 0)
                ShowTextBoxEdit();
        }

        private async void HandleAcceptPageTextClicked(object? sender, RoutedEventArgs? e)
        {
            int index = filesList.SelectedIndex;
            string order = pageEntryBox.Text ?? "";
            HidePageTextEdit();
            if (index >= 0 && order.Length > 0)
                await ApplyPageOrder(songData.Song.Files[index], order, index, 0);
        }

        private async void HandleCropTextClicked(object? sender, RoutedEventArgs e)
        {
            var file = displayEngine != null ? songData.Song.GetFileForPage(displayEngine.CurrentPage) : null;
            if (file == null || !file.IsTextBased || !System.IO.File.Exists(file.LocalPath))
                return;
            // The text file is edited in place; the pages are laid out again from it.
            var dialog = new TextEditorDialog(System.IO.File.ReadAllText(file.LocalPath));
            if (await dialog.ShowDialog<bool>(this))
            {
                System.IO.File.WriteAllText(file.LocalPath, dialog.Text);
                songData.SomethingChanged = true;
                displayEngine?.RefreshTextDocuments(true);
                await ReloadPages();
            }
        }

        private void HandleCropTextPageClicked(object? sender, RoutedEventArgs e) => HandleCropTextClicked(sender, e);

        private async void HandlePlayAudioClicked(object? sender, RoutedEventArgs e)
        {
            var dialog = new SelectAudioDialog(songData.Song, Array.Empty<string>());
            if (await dialog.ShowDialog<bool>(this))
                songData.SomethingChanged = true;
        }

        /// <summary>
        /// Saves the song as edited so far as a new song under the name given, with or without its
        /// fields; the editor then edits the new song and OK adds it to the library.
        /// </summary>
        private async void HandleSaveAsNewClicked(object? sender, RoutedEventArgs e)
        {
            if (songData.Song.Files.Count == 0)
                return;
            var dialog = new SaveAsNewSongDialog(songData.Song, songData.Song.Files[0], new FileManager(MobileSheetsCommonApp.Instance), (song, name, file, copyMetadata, copyAnnotations, load, edit) =>
            {
                var copy = new Song();
                copy.Clone(song, true);
                copy.Title = name;
                if (!copyMetadata)
                {
                    copy.Keywords = "";
                    copy.Duration = 0;
                }
                var editor = new SongEditorDialog(TYPE_NEW, copy, true, Handler, WindowOwner, OnNewSongAction);
                editor.Show(Owner as Window ?? this);
            });
            dialog.InEditor = true;
            await dialog.ShowDialog<bool>(this);
        }

        private void HandlePlayVideoClicked(object? sender, RoutedEventArgs e)
        {
        }

        private void HandleDownloadFileClicked(object? sender, RoutedEventArgs e)
        {
        }

        private async Task ShowPdfPreview()
        {
            var file = displayEngine != null ? songData.Song.GetFileForPage(displayEngine.CurrentPage) : null;
            if (file != null && System.IO.File.Exists(file.LocalPath))
                await this.Launcher.LaunchFileInfoAsync(new System.IO.FileInfo(file.LocalPath));
        }

        private void ShowPreviewContextMenu()
        {
            var menu = new ContextMenu();
            var left = new MenuItem { Header = "⟲" };
            left.Click += HandleRotateLeftClicked;
            var right = new MenuItem { Header = "⟳" };
            right.Click += HandleRotateRightClicked;
            menu.Items.Add(left);
            menu.Items.Add(right);
            menu.Open(display);
        }

        /// <summary>A MIDI command made or changed in MidiCommandDialog is kept on the song.</summary>
        private void OnMidiCommandSaved(MidiCommand command, MidiCommand? oldCommand)
        {
            if (oldCommand != null)
                songData.Song.MidiCommands.Remove(oldCommand);
            songData.Song.MidiCommands.Add(command);
            songData.SomethingChanged = true;
        }

        /// <summary>The page size chosen for every file: width, height and the file it came from.</summary>
        private void ApplyPageSizeToAllFiles(int width, int height, int apply)
        {
            foreach (SongFile file in songData.Song.Files)
            {
                file.FixedWidth = width;
                file.FixedHeight = height;
            }
            songData.SomethingChanged = true;
        }

        /// <summary>The page size chosen for the first file.</summary>
        private class FirstFilePageSize
        {
            public SongEditorDialog dialog;
            public SongFile file;

            public void Apply(int width, int height)
            {
                file.FixedWidth = width;
                file.FixedHeight = height;
                dialog.songData.SomethingChanged = true;
            }
        }

        // After a page order change: the links, buttons and page settings that pointed at the
        // file's pages follow them to where they now are.
        private void RemapLinkPages(CustomPageOrder before, List<Link> links, SongFile file)
        {
            int start = songData.Song.GetStartingPage(file);
            foreach (Link link in links)
            {
                link.StartPage = MovePage(before, file, start, link.StartPage);
                link.EndPage = MovePage(before, file, start, link.EndPage);
            }
        }

        private void RemapSmartButtonPages(CustomPageOrder before, List<SmartButton> buttons, SongFile file)
        {
            int start = songData.Song.GetStartingPage(file);
            foreach (SmartButton button in buttons)
                button.Page = MovePage(before, file, start, button.Page);
        }

        private void RemapPageInfos(CustomPageOrder before, List<PageInfo> pages, SongFile file)
        {
            songData.Song.RecalculateTotalPages();
            int start = songData.Song.GetStartingPage(file);
            for (int i = 0; i < pages.Count; i++)
            {
                int moved = MovePage(before, file, start, start + i);
                PageInfo? now = songData.Song.GetPageInfo(moved);
                if (now != null && now.File == file)
                {
                    now.Rotation = pages[i].Rotation;
                    now.Bounds = pages[i].Bounds;
                }
            }
        }

        private void OnPagesAdded(CustomPageOrder before, List<PageInfo> pages, SongFile file)
        {
            songData.Song.RecalculateTotalPages();
        }

        /// <summary>The original song's file takes the new page order too.</summary>
        private void CopyPageOrderTo(SongFile file, Song original)
        {
            int index = songData.Song.Files.IndexOf(file);
            if (index >= 0 && index < original.Files.Count && original.Files[index].Path == file.Path)
                original.Files[index].SetPageOrder(file.PageOrder.ToString());
        }

        /// <summary>A song page of the file, by the source page it showed before the order changed.</summary>
        private static int MovePage(CustomPageOrder before, SongFile file, int start, int page)
        {
            int offset = page - start;
            if (offset < 0 || offset >= before.PageCount)
                return page;
            int source = before.GetPage(offset);
            for (int i = 0; i < file.NumPages; i++)
            {
                if (file.PageOrder.GetPage(i) == source)
                    return start + i;
            }
            return page;
        }

        public void OnTrackPaths(List<string> paths)
        {
        }

        /// <summary>
        /// Combine: CombineFilesDialog picks two or more of the song's files and FileCombiner merges them into one
        /// PDF, which the song then takes as a file of its own; a file that can't be combined is named.
        /// </summary>
        private async void combineFiles_Click(object? sender, RoutedEventArgs e)
        {
            Song song = songData.Song;
            List<int>? chosen = null;
            await new CombineFilesDialog(song, files => chosen = files).ShowDialog(this);
            if (chosen == null)
                return;
            var combiner = new FileCombiner(song, chosen, song.Files.Select(file => file.LocalPath).ToList(), false,
                async (done, _) =>
                {
                    done.EndCombine(true);
                    await AddDroppedFile(done.OutputPath);
                },
                async (_, file) => await CommonUtils.ShowDialog(this, StringLoader.Get("StrErrorCombineFile", file.Name)));
            await combiner.Start();
        }

        public void OnFileTransferred(Song song, int index)
        {
            previewRefreshPending = true;
            RefreshPreviewIfPending();
        }
    }
}
