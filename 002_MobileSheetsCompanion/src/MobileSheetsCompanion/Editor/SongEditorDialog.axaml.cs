/*
 * Drives the song editor's duration field, its files tab, drag-and-drop import, the background
 * page transfer and the page, crop and rotation controls, all working on the shared songData,
 * displayEngine and file-list collections. Duration editing opens in EditDuration, commits in
 * SetDurationText and closes in HideProgressBox, which also unsubscribes the handlers that
 * EditDuration added. InitializeFilesTab wires the files-tab controls and drag-drop, and
 * CleanupFilesTab later unwires most of them and empties the list and the display engine.
 * TransferThread waits on a background thread for other transfers and for filesTabInitialized,
 * then fills the engine's data cache and builds the page view on the UI thread. Edits mark
 * songData.SomethingChanged, and file additions or updates rebuild FilesEntry rows and rebind
 * filesList.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Platform;
using Avalonia.Platform.Storage;
using MobileSheetsPro;
using File = System.IO.File;
using Key = Avalonia.Input.Key;

namespace MobileSheetsCompanion.Editor
{
    public partial class SongEditorDialog : Window, TrackSendListener, SongFileRequester
    {
        /// <summary>
        /// Acts only while the duration box is shown, so a focus loss after Enter has already
        /// closed it does nothing. ApplyDurationAfterFocusLost then runs on a newly started
        /// background thread rather than inside this event.
        /// </summary>
        private void OnDurationBoxLostFocus(object? sender, RoutedEventArgs e)
        {
            if(editDurationBox.IsVisible) {
                new Thread(ApplyDurationAfterFocusLost).Start();
            }
        }

        private void OnDurationBoxKeyDown(object? sender, KeyEventArgs e)
        {
            // Enter commits through SetDurationText; both arguments are null because that method
            // reads neither of them.
            if(e.Key == Key.Enter) {
                SetDurationText(null, null);
            }
        }

        /// <summary>
        /// Opens the duration editor by swapping the read-only preview for the text box and seeding
        /// it with the preview's current text. The KeyDown and LostFocus handlers added here are
        /// removed only by HideProgressBox, so each opening should be closed through it before
        /// opening again.
        /// </summary>
        private void EditDuration()
        {
            editDurationBox.IsVisible = true;
            durationPreview.IsVisible = false;
            editDurationBox.Focus();
            durationEditContainer.IsVisible = true;
            durationPreviewContainer.IsVisible = true;
            editDurationBox.Text = durationPreview.Text;
            editDurationBox.KeyDown += OnDurationBoxKeyDown;
            editDurationBox.LostFocus += OnDurationBoxLostFocus;
            editDurationBox.SelectionStart = editDurationBox.Text.Length; // Move cursor to end
            // SelectAll runs after the caret is placed, so whatever is typed first replaces the
            // whole old value.
            editDurationBox.SelectAll();
        }

        /// <summary>
        /// Parses the box text with TimeUtils.ConvertDurationToSeconds and stores the seconds on
        /// the song. The preview is then rebuilt from the song, so it shows the song's own
        /// formatted form of the value rather than the raw input. If parsing or storing throws,
        /// Duration and SomethingChanged stay untouched and a toast is shown for 3000 ms. In every
        /// case the editor is closed afterwards.
        /// </summary>
        private void SetDurationText(object? sender, RoutedEventArgs e)
        {
            try {
                if(editDurationBox.IsVisible) {
                    songData.Song.Duration = TimeUtils.ConvertDurationToSeconds(editDurationBox.Text);
                    durationPreview.Text = songData.Song.GetDurationAsString();
                    songData.SomethingChanged = true;
                }
            }
            catch(Exception) {
                CommonUtils.ShowToast(this, StringLoader.Get("STR_ERR_INV_VALUE"), 3000, HorizontalAlignment.Center);   
            }
            // Closing also resets the preview text from the song, so an invalid entry leaves the
            // previous duration on display.
            HideProgressBox();
        }

        private void OnDurationPreviewLostFocus(object? sender, RoutedEventArgs e)
        {
            HideProgressBox();
        }

        /// <summary>
        /// Closes the duration editor and restores the preview. The visibility check makes a second
        /// call a no-op, so the handlers are unsubscribed only once per opening and the containers
        /// are not toggled twice.
        /// </summary>
        private void HideProgressBox()
        {
            if(editDurationBox.IsVisible) {
                editDurationBox.KeyDown -= OnDurationBoxKeyDown;
                editDurationBox.LostFocus -= OnDurationBoxLostFocus;
                editDurationBox.IsVisible = false;
                durationPreview.IsVisible = true;
                durationEditContainer.IsVisible = false;
                durationPreviewContainer.IsVisible = false;
                durationPreview.Text = songData.Song.GetDurationAsString();
            }
        }

        /// <summary>
        /// Exposes the current engine; this is null once CleanupBitmaps has run.
        /// </summary>
        public DisplayEngine DisplayEngine
        {
            get
            {
                return displayEngine;
            }
        }

        /// <summary>
        /// Opens the duration editor only when focus arrived through Tab navigation; focus gained
        /// in any other way does nothing here.
        /// </summary>
        private void OnDurationEditBoxMouseClick(object? sender, GotFocusEventArgs e)
        {
            if(e.NavigationMethod == NavigationMethod.Tab) {
                EditDuration();
            }
        }

        protected async Task InitializeFilesTab()
        {            
            // CleanupFilesTab removes the page-count, move, crop, rotate, rearrange, download and
            // list-selection subscriptions added here. Calling this twice without a cleanup in
            // between would run each of those handlers twice per event.
            numPagesBox.ValueChanged += OnNumPagesBoxValueChanged;  
            moveUpButton.Click += HandleMoveFileUpClicked;
            moveDownButton.Click += HandleMoveFileDownClicked;    
            cropPdfButton.Click += HandleCropAllClicked;
            cropPdfPageButton.Click += HandleCropPageClicked;
            rotateCounterClockwiseButton.Click += HandleRotateLeftClicked;
            rotateClockwiseButton.Click += HandleRotateRightClicked;
            rotateCounterClockwiseAllButton.Click += HandleRotateAllLeftClicked;
            rotateClockwiseAllButton.Click += HandleRotateAllRightClicked;
            mediaPlayVideoButton.Click += HandlePlayVideoClicked;
            mediaPlayAudioButton.Click += HandlePlayAudioClicked;
            rearrangePagesButton.Click += HandlePageRearrangeClicked;
            downloadFromSourceButton.Click += HandleDownloadFileClicked;

            filesList.SelectionChanged += OnListFiles_SelChanged;                      
            // Tunnel routing delivers pointer presses to this handler on the way down, before the
            // display's child elements see them.
            display.AddHandler(InputElement.PointerPressedEvent, OnMouseLeftButtonDown, RoutingStrategies.Tunnel);
            // Files dropped on the editor are added to the song.
            DragDrop.SetAllowDrop(this, true);
            // The lambdas drop the bool results of the drag handlers; only the DragEffects they
            // set and the work they start take effect.
            AddHandler(DragDrop.DragOverEvent, (_, e) => HandleFileDragOver(e));
            AddHandler(DragDrop.DropEvent, (_, e) => HandleFileDragDrop(e));
        }

        /// <summary>
        /// Accepts a drag as soon as any item resolves to a local path whose type DetermineFileType
        /// recognises, meaning anything other than -1. Items without a local path are skipped. For
        /// example, dragging a PDF together with an unrecognised file still shows the Link effect,
        /// because the PDF matches.
        /// </summary>
        private bool HandleFileDragOver(DragEventArgs e)
        {
            if (e.Data.Contains(DataFormats.Files) && e.Data.GetFiles() is { } items)
            {
                bool anyMatch = false;
                foreach (IStorageItem item in items)
                {
                    string path = CommonUtils.LocalPath(item);
                    if(path != null) {
                        int type = FilePath.DetermineFileType(path);
                        if(type != -1) {
                            anyMatch = true;
                            break;
                        }
                    }                                                    
                }             
                e.DragEffects = anyMatch ? DragDropEffects.Link : DragDropEffects.None;    
                return anyMatch;                            
            }

            e.DragEffects = DragDropEffects.None;
            return false;
        }

        /// <summary>
        /// Splits dropped items into audio files and the listed document and image types; every
        /// other type is ignored. It returns true as soon as the worker thread starts, before any
        /// copy has finished. Any exception during classification is swallowed and the result is
        /// false.
        /// </summary>
        private bool HandleFileDragDrop(DragEventArgs e)
        {
            if (e.Data.GetFiles() is { } items)
            {
                try {   
                    List<string> filesToImport = new List<string>();
                    List<string> audioFilesToImport = new List<string>();
                    foreach (IStorageItem item in items)
                    {
                        string path = CommonUtils.LocalPath(item);
                        int fileType = FilePath.DetermineFileType(path);
                        if(fileType == FilePath.FILE_TYPE_AUDIO) {
                           audioFilesToImport.Add(path); 
                        }
                        else if(fileType == FilePath.FILE_TYPE_CHORD_PRO || fileType == FilePath.FILE_TYPE_FREEHAND || fileType == FilePath.FILE_TYPE_IMAGE || fileType == FilePath.FILE_TYPE_OPENSONG || fileType == FilePath.FILE_TYPE_PDF || fileType == FilePath.FILE_TYPE_ABC || fileType == FilePath.FILE_TYPE_WORD || fileType == FilePath.FILE_TYPE_TEXT) {
                            filesToImport.Add(path);                            
                        }                                                                
                    }            
                    if(filesToImport.Count > 0 || audioFilesToImport.Count > 0) {
                        // Copies run one after another on this worker thread. A file is added to
                        // the song, on the UI thread, only when its copied destination exists
                        // afterwards.
                        new Thread(() => {
                            foreach(string path in filesToImport) {
                                string dest = CopyFileToMusicDirectory(path);
                                if(File.Exists(dest)) {
                                    CommonUtils.StartOnUIThread(() => {
                                        _ = AddDroppedFile(dest);
                                    });                                  
                                }
                            }   
                            // All audio files are handed over together in one UI-thread call,
                            // after every document copy has been attempted.
                            if(audioFilesToImport.Count > 0) {
                                CommonUtils.StartOnUIThread(() => {
                                    HandleImportedAudioFiles(audioFilesToImport);
                                });                                                                 
                            }                         
                        }).Start();
                        return true;
                    }                     
                }
                catch (Exception) {                   
                }               
            }

            return false;
        }

        /// <summary>
        /// Maps the 1-based page number in the box to the 0-based slider position, and is ignored
        /// while blockValueChanges is set or the value is null. For example, with TotalPages 10,
        /// entering 12 resets the box to 10 and the slider to 9, while entering 3 sets the slider
        /// to 2.
        /// </summary>
        private void OnNumPagesBoxValueChanged(object? sender, NumericUpDownValueChangedEventArgs e)
        {
            if(blockValueChanges || e.NewValue == null) {
                return;
            }
            var newValue = e.NewValue;
            if(newValue > songData.Song.TotalPages) {
                numPagesBox.Value = songData.Song.TotalPages;
                slider.Value = songData.Song.TotalPages - 1;
            }
            else {
                slider.Value = (int)(newValue.Value - 1);
            }
        }

        /// <summary>
        /// The worker thread polls every 50 ms until no other transfer is running, then every 100
        /// ms until the files tab is initialised. Only then does it claim the transfer with
        /// StartDataTransfer.
        /// </summary>
        public async void TransferThread()
        {
            new Thread(async () =>
            {                
                while (MainWindow.IsDataTransferring)
                {
                    Thread.Sleep(50);
                }
                while (!filesTabInitialized)
                {
                    Thread.Sleep(100);
                }

                MainWindow.StartDataTransfer();
                try {
                    // The data cache is created lazily on first use, and the transfer always
                    // writes into the engine's cache.
                    if(displayEngine.DataCache == null) {
                        Thread.Sleep(50);
                        displayEngine.DataCache = new PageViewDataCache(displayEngine);
                    }

                    songData.Song.TransferData(displayEngine.DataCache);
                    await CommonUtils.StartOnUIThread(InitializePageView);
                } catch(Exception) {
                    
                }
                // Placed after the try block, so the transfer is reported finished even when the
                // transfer or the page-view setup threw.
                MainWindow.FinishedDataTransfer(this);
            }).Start();
        }

        /// <summary>
        /// The new thumbnail is read from songData.Song.ThumbnailImage after the dialog closes, not
        /// from the dialog itself. Cancelling leaves everything unchanged. The value "text" shows
        /// the bundled square icon; any other value loads the song's PNG thumbnail from disk. If
        /// that load throws, the previous ThumbnailImage is restored and SomethingChanged is not
        /// set.
        /// </summary>
        private async void HandleThumbnailBoxClicked(object? sender, PointerPressedEventArgs e)
        {
            var oldThumb = songData.Song.ThumbnailImage;            
            SelectThumbnailDialog dialog = new SelectThumbnailDialog(songData.Song.Id);
            await dialog.ShowDialog<bool>(this);
            if(dialog.Cancelled) {
                return;
            }
            try {
                var newThumb = songData.Song.ThumbnailImage;
                if(newThumb == "text") {
                    thumbnailBox.Source = new Avalonia.Media.Imaging.Bitmap(AssetLoader.Open(new Uri("avares://MobileSheets/Assets/icon-square.png")));
                }
                else {
                    thumbnailBox.Source = await CommonUtils.LoadUnscaledBitmapFromFile(MobileSheetsPro.FilePath.GetThumbnailPath(songData.Song.Id, FilePath.TYPE_PNG));
                }                
                songData.SomethingChanged = true;
            }
            catch(Exception) {
                songData.Song.ThumbnailImage = oldThumb;
            }            
        }

        private void OnKeyPressed(object? sender, KeyEventArgs e)
        {
            // Enter commits the page-order text the same way as the accept click does.
            if(e.Key == Key.Enter) {
                HandleAcceptPageTextClicked(null, null);
            }
        }


        /// <summary>
        /// Swaps the page-order label for an editable box seeded with the label's text. The KeyDown
        /// subscription made here is removed in HidePageTextEdit.
        /// </summary>
        private void ShowTextBoxEdit()
        {
            pageText.IsVisible = false;   
            pageEntryBox.Text = pageText.Text;         
            pageEntryBox.IsVisible = true;         
            pageEntryBox.Focus(NavigationMethod.Tab);
            hideTextButton.IsVisible = true;
            pageContainer.IsVisible = true;
            pageEntryBox.SelectionStart = pageEntryBox.Text.Length; // Move cursor to end
            pageEntryBox.KeyDown += OnKeyPressed;
        }

        private void HandleClosePageTextClicked(object? sender, RoutedEventArgs e)
        {
            HidePageTextEdit();
        }

        /// <summary>
        /// The pageContainer visibility check makes repeated calls harmless and unsubscribes
        /// OnKeyPressed only once. The label is rebuilt from the selected file's stored PageOrder,
        /// not from the typed text, so an uncommitted edit is discarded. This relies on filesList
        /// indexes lining up with Song.Files indexes; with no selection the label is emptied.
        /// </summary>
        private void HidePageTextEdit()
        {
            if(pageContainer.IsVisible) {       
                pageEntryBox.KeyDown -= OnKeyPressed;                 
                pageEntryBox.IsVisible = false;                                   
                pageText.IsVisible = true;
                pageContainer.IsVisible = false;
                hideTextButton.IsVisible = false;
                if(filesList.SelectedIndex >= 0) {
                    SongFile entry = songData.Song.Files[filesList.SelectedIndex];
                    pageText.Text = entry.PageOrder.ToString();                    
                }
                else {
                    pageText.Text = "";
                }
            }
        }

        /// <summary>
        /// Releases the display engine and the loaded bitmaps and sets both fields to null.
        /// Afterwards DisplayEngine returns null and OnSettingsChanged returns early.
        /// </summary>
        private void CleanupBitmaps()
        {
            pageText.RemoveHandler(InputElement.TappedEvent, new Action<object, PointerPressedEventArgs>(HandleThumbnailBoxClicked));
            displayEngine?.Cleanup();            
            displayEngine = null;
            loadedBitmaps?.Clear();
            loadedBitmaps = null; 
        }

        /// <summary>
        /// Reverses the files-tab subscriptions and detaches each entry's property-changed
        /// listeners before emptying the list. It then stops and clears the display engine. Each
        /// engine call is skipped when the engine, or its cache or adapter, is null, for example
        /// after CleanupBitmaps.
        /// </summary>
        public void CleanupFilesTab()
        {
            numPagesBox.ValueChanged -= OnNumPagesBoxValueChanged;         
            moveUpButton.Click -= HandleMoveFileUpClicked;
            moveDownButton.Click -= HandleMoveFileDownClicked;    

            filesList.SelectionChanged -= OnListFiles_SelChanged;                      
                     
            cropPdfButton.Click -= HandleCropAllClicked;
            cropPdfPageButton.Click -= HandleCropPageClicked;
            rotateCounterClockwiseButton.Click -= HandleRotateLeftClicked;
            rotateClockwiseButton.Click -= HandleRotateRightClicked;
            rotateCounterClockwiseAllButton.Click -= HandleRotateAllLeftClicked;
            rotateClockwiseAllButton.Click -= HandleRotateAllRightClicked;

            rearrangePagesButton.Click -= HandlePageRearrangeClicked;
            downloadFromSourceButton.Click -= HandleDownloadFileClicked;
            cropTextIcon.Click -= HandleCropTextClicked;
            cropTextPageIcon.Click -= HandleCropTextPageClicked;

            pageContainer.Click -= HandleAcceptPageTextClicked;
            hideTextButton.Click -= HandleClosePageTextClicked;

            foreach (var entry in fileEntries) {
                entry.ClearPropertyChanged();
            }
            fileEntries.Clear();                                  

            this.displayEngine?.Stop();
            this.displayEngine?.ClearDocuments();
            this.displayEngine?.ClearDisplay();
            this.displayEngine?.DataCache?.OnNewSetlist();
            this.displayEngine?.Adapter?.Purge();
        }

        /// <summary>
        /// For the file at index, empties the crop bounds of every cropped page belonging to that
        /// file when the file is croppable. An index outside Song.Files does nothing.
        /// </summary>
        public void LookForChanges(int index)
        {
            if(index >= 0 && index < songData.Song.Files.Count) {
                MobileSheetsPro.SongFile file = songData.Song.Files[index];
                foreach(PageInfo info in songData.Song.Pages) {
                    if(info.File == file && info.File.IsCroppable && info.IsCropped) {
                        info.Bounds.SetEmpty();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the download and text-crop buttons from the file under the engine's current page.
        /// Nothing changes while there is no song or no engine. With no file on that page, the
        /// visibility matches the state set by InitializeEmptyDirections.
        /// </summary>
        public void OnSettingsChanged()
        {
            if(songData == null || songData.Song == null) {                
                return;
            }
            if(this.displayEngine == null) {
                return;
            }
            var file = songData.Song.GetFileForPage(this.displayEngine.CurrentPage);
            if(file != null) {
                downloadFromSourceButton.IsVisible = file.IsCroppable;
                cropTextIcon.IsVisible = file.IsTextBased;
                cropTextPageIcon.IsVisible = file.IsTextBased;
            }
            else {
                downloadFromSourceButton.IsVisible = false;
                cropTextIcon.IsVisible = true;
                cropTextPageIcon.IsVisible = false;
            }
        }

        /// <summary>
        /// Runs on the thread pool and first deletes any existing display PNG for this file's id,
        /// then copies the file's thumbnail into its place when one exists. Otherwise it renders a
        /// thumbnail from the first file of the song, not from the given file, and writes only to
        /// the thumbnail path. Any exception is swallowed.
        /// </summary>
        private async Task CopyThumbnailForDisplayPage(SongFile file)
        {
            try {
                await Task.Run(async () => {
                    var dest = FilePath.GetDisplayPath(file.Id, FilePath.TYPE_PNG);
                    if(File.Exists(dest)) {
                        File.Delete(dest);
                    }
                    var thumbnailFileName = FilePath.GetThumbnailPath(file.Id, FilePath.TYPE_PNG);
                    if(File.Exists(thumbnailFileName)) {
                        File.Copy(thumbnailFileName, dest);
                        return;
                    }
                    //generate one now
                    using var bmp = await CommonUtils.LoadUnscaledBitmapFromFile(FilePath.GetImageOrFirstPagePath(songData.Song.Id, songData.Song.Files[0].GetFilenameAsType(FilePath.TYPE_PDF), FilePath.TYPE_PDF));
                    if(bmp != null) {
                        ImageUtils.CreateThumbnailAsync(bmp).SaveAsync(thumbnailFileName);
                    }
                });
            }
            catch(Exception) {
                
            }
        }

        /// <summary>
        /// Works only for a selected PDF. It opens the crop editor at the first page the file
        /// occupies in the song, with a one-song Setlist built around the song. OnPdfCropped runs
        /// only when the dialog reports that a crop was applied; exceptions are swallowed.
        /// </summary>
        private async void HandleCropAllClicked(object? sender, RoutedEventArgs e)
        {
            try {
                if(filesList.SelectedIndex != -1) {
                    var file = songData.Song.Files[filesList.SelectedIndex];
                    if(file.IsPdf) { 
                        CropEditorDialog cropDialog = new CropEditorDialog(null, new Setlist(songData.Song, songData.Song.Title), songData.Song, songData.Song.GetStartingPage(file));
                        Window window = this;
                        if(window != null) {
                            await cropDialog.ShowDialog(window);                            
                            if(cropDialog.CropApplied) {
                                await OnPdfCropped(file);
                            }
                        }
                    }
                }
            } catch(Exception) {
                
            }
        }

        /// <summary>
        /// Like the crop-all handler, but the editor opens at the engine's current page. For
        /// example, if the file starts at song page 4 and page 6 is showing, the editor opens at 6.
        /// </summary>
        private async void HandleCropPageClicked(object? sender, RoutedEventArgs e)
        {            
            try {
                if(filesList.SelectedIndex != -1) {
                    var file = songData.Song.Files[filesList.SelectedIndex];
                    if(file.IsPdf) { 
                        var currentpage = displayEngine.CurrentPage;
                        var index = file.GetPage(currentpage - songData.Song.GetStartingPage(file));                        
                        CropEditorDialog cropDialog = new CropEditorDialog(null, new Setlist(songData.Song, songData.Song.Title), songData.Song, currentpage);
                        Window window = this;
                        if(window != null) {
                            await cropDialog.ShowDialog(window);
                            if(cropDialog.CropApplied) {                                
                                await OnPdfCropped(file);
                            }
                        }
                    }
                }
            } catch(Exception) {
                
            }
        }

        /// <summary>
        /// The sign of the first argument gives the direction, -90 for left and 90 for right. The
        /// single-page buttons pass 1 as the second argument and the all-pages buttons pass 0.
        /// SomethingChanged is set only when RotatePageBy does not throw, and errors go to
        /// ExceptionHandler instead of being swallowed.
        /// </summary>
        private void HandleRotateLeftClicked(object? sender, RoutedEventArgs e)
        {
            try {
                RotatePageBy(-90, 1);
                songData.SomethingChanged = true;            
            } catch(Exception except) {
                ExceptionHandler.HandleException(except);
            }
        }

        private void HandleRotateRightClicked(object? sender, RoutedEventArgs e)
        {
            try {
                RotatePageBy(90, 1);
                songData.SomethingChanged = true;            
            } catch(Exception except) {
                ExceptionHandler.HandleException(except);
            }
        }

        private void HandleRotateAllLeftClicked(object? sender, RoutedEventArgs e)
        {
            try {
                RotatePageBy(-90, 0);
                songData.SomethingChanged = true;            
            } catch(Exception except) {
                ExceptionHandler.HandleException(except);
            }
        }

        private void HandleRotateAllRightClicked(object? sender, RoutedEventArgs e)
        {
            try {
                RotatePageBy(90, 0);
                songData.SomethingChanged = true;            
            } catch(Exception except) {
                ExceptionHandler.HandleException(except);
            }
        }


        //OTHER CALLBACKS

        public async Task OnFileRemoved(MobileSheetsPro.SongFile file)
        {            
            // The toast appears before removal. RemovePhysicalFile receives file.Path only after
            // ExecuteRemoveFile has completed.
            CommonUtils.ShowToast(this, StringLoader.Get("STR_FILE_REMOVED"), 3000, HorizontalAlignment.Center);
            await ExecuteRemoveFile(file);      
            RemovePhysicalFile(file.Path);                   
        }

        /// <summary>
        /// Builds list entries incrementally from index fileEntries.Count, so files that already
        /// have an entry are skipped. For example, with 3 entries and 5 files, only files 3 and 4
        /// get new entries. This assumes the existing entries match the first files in order.
        /// Thumbnails are awaited one file at a time.
        /// </summary>
        private async Task InitializeDisplayFiles()
        {
            totalSizeBox.Text = CommonUtils.CreateContentSummaryString(songData.Song);
            fileEntries ??= new();
            var startIndex = fileEntries.Count;
            for(var i = startIndex; i < songData.Song.Files.Count; i++) {
                var file = songData.Song.Files[i];                
                // The download sub-icon appears only when VERSION is above VERSION_5 and the file
                // is downloadable but not yet downloaded.
                var fileEntry = new FilesEntry() {
                    FullFileSource = file,
                    PageLabel = file.GetTypeNameForUI(),                                        
                    FileSize = file.GetFormattedSize(),
                    HighlightFilename = file.Name == songData.Song.File.Name,
                    Icon = file.Icon,
                    IsSmallThumbnail = file.HasSmallThumbnail,
                    SubIcon = MainWindow.VERSION > MainWindow.VERSION_5 && file.IsDownloadable && !file.IsDownloaded ? FilesEntry.DOWNLOAD_ICON : "",
                    SubIconVisible = MainWindow.VERSION > MainWindow.VERSION_5 && file.IsDownloadable && !file.IsDownloaded
                };
                fileEntry.ThumbnailSource = await GetThumbnailForList(file);
                fileEntries.Add(fileEntry); 
            }        
            sendTrackButton.IsEnabled = MainWindow.IsDeviceSyncEnabled();  
        }

        /// <summary>
        /// Refreshes one file's row in the full list at entryIndex and, when a filtered list
        /// exists, the row at fileIndex in that list. Both rows receive the same values.
        /// </summary>
        private async Task UpdateDisplayFileAt(SongFile file, string path, int fileIndex, int entryIndex)
        {
            totalSizeBox.Text = CommonUtils.CreateContentSummaryString(songData.Song);
            fileEntries[entryIndex].IsSmallThumbnail = file.HasSmallThumbnail;
            fileEntries[entryIndex].Icon = file.Icon;
            fileEntries[entryIndex].PageLabel = file.GetTypeNameForUI();
            fileEntries[entryIndex].FilePath = path;
            fileEntries[entryIndex].FileSize = file.GetFormattedSize();            
            fileEntries[entryIndex].HighlightFilename = file.Name == songData.Song.File.Name;
            fileEntries[entryIndex].FullFileSource = file;
            fileEntries[entryIndex].ThumbnailSource = await GetThumbnailForList(file);
            fileEntries[entryIndex].SubIcon = MainWindow.VERSION > MainWindow.VERSION_5 && file.IsDownloadable && !file.IsDownloaded ? FilesEntry.DOWNLOAD_ICON : "";
            fileEntries[entryIndex].SubIconVisible = MainWindow.VERSION > MainWindow.VERSION_5 && file.IsDownloadable && !file.IsDownloaded;
            // Setting ItemsSource to null before reassigning the same collection makes the list
            // rebind and redraw the changed row.
            filesList.ItemsSource = null;
            filesList.ItemsSource = fileEntries;
            if(filteredFileEntries != null) {
                filteredFileEntries[fileIndex].IsSmallThumbnail = file.HasSmallThumbnail;
                filteredFileEntries[fileIndex].Icon = file.Icon;
                filteredFileEntries[fileIndex].PageLabel = file.GetTypeNameForUI();
                filteredFileEntries[fileIndex].FilePath = path;
                filteredFileEntries[fileIndex].FileSize = file.GetFormattedSize();                
                filteredFileEntries[fileIndex].HighlightFilename = file.Name == songData.Song.File.Name;
                filteredFileEntries[fileIndex].FullFileSource = file;
                filteredFileEntries[fileIndex].ThumbnailSource = await GetThumbnailForList(file);
                filteredFileEntries[fileIndex].SubIcon = MainWindow.VERSION > MainWindow.VERSION_5 && file.IsDownloadable && !file.IsDownloaded ? FilesEntry.DOWNLOAD_ICON : "";
                filteredFileEntries[fileIndex].SubIconVisible = MainWindow.VERSION > MainWindow.VERSION_5 && file.IsDownloadable && !file.IsDownloaded;
            }            
        }
        

        /// <summary>
        /// With addFileEntry false, only the size summary is refreshed and the list rebound.
        /// Otherwise FilesAdded is set, and the new entry goes to the filtered list when one exists
        /// and the hide-filter box is checked. In every other case it goes to the full list, which
        /// is created first if it is null.
        /// </summary>
        public async Task OnFileAdded(MobileSheetsPro.SongFile file, bool addFileEntry)
        {            
            totalSizeBox.Text = CommonUtils.CreateContentSummaryString(songData.Song);
            if(addFileEntry) {
                songData.FilesAdded = true;
                var filesEntry = new FilesEntry() {
                    FullFileSource = file,
                    PageLabel = file.GetTypeNameForUI(),                    
                    FileSize = file.GetFormattedSize(),                 
                    HighlightFilename = file.Name == songData.Song.File.Name,
                    IsSmallThumbnail = file.HasSmallThumbnail,      
                    Icon = file.Icon,    
                    SubIcon = MainWindow.VERSION > MainWindow.VERSION_5 && file.IsDownloadable && !file.IsDownloaded ? FilesEntry.DOWNLOAD_ICON : "",
                    SubIconVisible = MainWindow.VERSION > MainWindow.VERSION_5 && file.IsDownloadable && !file.IsDownloaded     
                };   
                if(filteredFileEntries != null && hideFilterCheckbox.IsChecked == true) {           
                    filteredFileEntries.Add(filesEntry);
                }       
                else {
                    if(fileEntries == null) {
                        fileEntries = new ObservableCollection<FilesEntry>();
                    }
                    fileEntries.Add(filesEntry);
                }                                        
            }
            filesList.ItemsSource = null;            
            filesList.ItemsSource = fileEntries;
        }

        /// <summary>
        /// For a non-text file, shows the page order (PDFs only), the page count and the engine's
        /// total pages, and enables the four rotation buttons; null or text-based files clear these
        /// fields and disable them. ignorePdfNumbers follows whether the file is a PDF.
        /// HidePageTextEdit may rewrite pageText from the list selection, so the final block sets
        /// it again. As a result, the label ends up enabled with PageOrder only for a PDF.
        /// </summary>
        private void UpdateDirections(MobileSheetsPro.SongFile? file)
        {
            if(file != null && !file.IsTextBased) {
                if(file.IsPdf) {
                    pageText.Text = file.PageOrder.ToString();
                }
                else {
                    pageText.Text = "";
                }
                numPagesLabel.Text = file.IsTextBased ? "" : file.NumPages.ToString();
                totalPages.Text = StringLoader.Get("STR_SONG_DIRECTION_TOTAL_PAGES") + displayEngine.TotalPages.ToString();                   
                ignorePdfNumbers = file.IsPdf;              
                rotateCounterClockwiseButton.IsEnabled = true;
                rotateClockwiseButton.IsEnabled = true;  
                rotateCounterClockwiseAllButton.IsEnabled = true;
                rotateClockwiseAllButton.IsEnabled = true;                       
            }
            else {
                pageText.Text = "";                 
                ignorePdfNumbers = false;
                rotateCounterClockwiseButton.IsEnabled = false;
                rotateClockwiseButton.IsEnabled = false;
                rotateCounterClockwiseAllButton.IsEnabled = false;
                rotateClockwiseAllButton.IsEnabled = false;
                numPagesLabel.Text = "";
            }
            HidePageTextEdit();
            if(file != null && file.IsPdf) { //only show page controls if pdf
                pageText.Text = file.PageOrder.ToString();
                pageText.IsEnabled = true;
            }
            else { //hide it otherwise
                pageText.Text = "";
                pageText.IsEnabled = false;
            }
        }

        /// <summary>
        /// Sets the controls for a song with nothing to page through: the page box is hidden, and
        /// the slider is set to 0, disabled and given a maximum of 0. Crop and download buttons are
        /// hidden while the text-crop icon stays visible, matching OnSettingsChanged when no file
        /// is found.
        /// </summary>
        private void InitializeEmptyDirections()
        {
            numPagesLabel.Text = StringLoader.Get("STR_PAGE_NOT_AVAILABLE");
            numPagesBox.IsVisible = false;
            slider.Value = 0;
            totalPages.Text = "";
            slider.IsEnabled = false;
            slider.Maximum = 0;
            pageText.Text = "";
            rotateCounterClockwiseButton.IsEnabled = false;
            rotateClockwiseButton.IsEnabled = false;
            rotateCounterClockwiseAllButton.IsEnabled = false;
            rotateClockwiseAllButton.IsEnabled = false;
            cropPdfButton.IsVisible = false;
            cropPdfPageButton.IsVisible = false;
            downloadFromSourceButton.IsVisible = false;
            cropTextIcon.IsVisible = true;
            cropTextPageIcon.IsVisible = false;
        }
    }
}
