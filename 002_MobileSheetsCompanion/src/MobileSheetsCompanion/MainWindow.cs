/*
 * Holds the window's drag-and-drop import, the song-book actions, the link between the tree's
 * checks and the selection set, and the main menu's option dispatcher. ProcessImportFilesAlt sorts
 * dropped paths into two groups: song files first, then set-list archives, folders and
 * unrecognised files. It then sends them to the import dialog, straight to a FileImporter, or into
 * a song editor. Selection lives in selectedList as song ids; tree events, SelectAll and
 * SelectBySort change it, and UpdateSongSelectionChecks copies it back to the tree and the library
 * list. MainMenuOptionSelected handles options that need no songs first and ignores the rest while
 * the tree is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using GroupBox.Avalonia.Controls;
using Material.Icons.Avalonia;
using MobileSheetsPro;
using static MobileSheetsPro.DatabaseManager;
using static MobileSheetsPro.FileConverter;
using static MobileSheetsPro.FilterManager;
using static MobileSheetsPro.TaskProgress;
using MobileSheetsCompanion.Controls;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Editor;
using SongBook = MobileSheetsPro.SongBook;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl, TaskManager, ProgressListener, FilterListener, FileImporter.FileImportListener, SongFileRequester
    {
        // Handler for drag and drop
        private async void ProcessImportFilesAlt(List<string> files)
        {
            // Every dialog below uses this owner; without the window nothing is imported.
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            try
            {
                // The first list gathers song-type files. A second list, added when first needed,
                // gathers set-list archives, folders and files of no recognised type.
                var importGroups = new List<List<string>>();
                importGroups.Add(new List<string>());
                // receivedSongFile is set only for files of no recognised type that are not
                // folders. receivedSetListFile and receivedFolder force the import dialog.
                bool receivedSongFile = false;
                bool receivedSetListFile = false;
                bool receivedFolder = false;
                bool swapApplyToAll = false;
                int swapActionToAll = -1;
                bool swapAutoCropToAll = false;

                foreach (string f in files)
                {
                    int fileType = FilePath.DetermineFileType(f);
                    
                    // Check if importing file would create a duplicate
                    List<Song> duplicates = libraryData.FindSongsUsingFile(CommonUtils.GetFileName(f));
                    // The duplicate check uses the file name alone, before the type is looked at.
                    if (duplicates.Count > 0)
                    {
                        // Ask user if they want to swap the file instead
                        if (!swapApplyToAll)
                        {
                            var dialog = new SwapOrCreateDialog(CommonUtils.GetFileName(f));
                            // Asked for each duplicate until the user ticks apply-to-all. After
                            // that, the stored action and auto-crop choice serve every later
                            // duplicate.
                            bool result = await dialog.ShowDialog<bool>(owner);

                            if (result)
                            {
                                swapAutoCropToAll = dialog.AutoCrop;
                                swapActionToAll = dialog.SelectedAction;
                                swapApplyToAll = dialog.ApplyToAll;
                            }
                            else
                            {
                                // Cancelling the question skips only this file; the rest are still
                                // processed.
                                continue;
                            }

                            dialog = null;
                        }
                    
                        // Swap file
                        if (swapActionToAll == SwapOrCreateDialog.ACTION_SWAP)
                        {
                            // With one duplicate song it is used directly. With several the user
                            // picks one, and cancelling skips the file.
                            int selectedDuplicateIndex = 0;
                            if (duplicates.Count > 1)
                            {
                                // Pick which file to swap
                                var selectDuplicateDialog = new Dialogs.SwapSelectFileDialog();
                                selectDuplicateDialog.Title = StringLoader.Get("S_SWAP_FILE");
                                selectDuplicateDialog.Populate(duplicates);
                            
                                bool result = await selectDuplicateDialog.ShowDialog<bool>(owner);
                            
                                if (result)
                                {
                                    selectedDuplicateIndex = selectDuplicateDialog.SelectedIndex;
                                }
                                else
                                {
                                    continue;
                                }

                                selectDuplicateDialog = null;
                            }

                            var swapFileManager = new SwapFileManager(owner, connection, libraryData);
                            swapFileManager.ShowFileConflict = false;
                            Song selectedSong = duplicates[selectedDuplicateIndex];

                            // The file to replace is the chosen song's file with the same name,
                            // compared case-insensitively. The index stays -1 when none matches.
                            int selectedFileIndex = -1;
                            for (int i = 0; i < selectedSong.Files.Count; i++)
                            {
                                if (selectedSong.Files[i].Name.Equals(CommonUtils.GetFileName(f), StringComparison.OrdinalIgnoreCase))
                                {
                                    selectedFileIndex = i;
                                    break;
                                }
                            }

                            // If selected file no longer exists, ask or skip by default
                            if (selectedFileIndex < 0)
                            {
                                var fileDoesntExistDialog = MessageBoxEx.Create(StringLoader.Get(Strings.ATTENTION), 
                                        StringLoader.Get(Strings.S_FILE_NO_LONGER_EXISTS, CommonUtils.GetFileName(f), selectedSong.Title))
                                    .SetPositiveButton(StringLoader.Get(Strings.CREATE_NEW), null)
                                    .SetNegativeButton(StringLoader.Get(Strings.SKIP), null);
                                await fileDoesntExistDialog.ShowDialog(owner);
                                
                                // Skip, or closing the box without an answer, moves on to the next
                                // file.
                                if (fileDoesntExistDialog.Result == MessageBoxEx.DialogResult.Negative || fileDoesntExistDialog.Result == MessageBoxEx.DialogResult.None)
                                {
                                    continue;
                                }
                                
                                fileDoesntExistDialog = null;
                            }
                            else
                            {
                                // The dropped file takes the place of the matching file, using the
                                // auto-crop choice from the swap question.
                                await swapFileManager.StartSwap(duplicates[selectedDuplicateIndex], selectedFileIndex, f, swapAutoCropToAll);
                            }
                            
                            swapFileManager = null;
                            selectedSong = null;

                            // After the swap branch the file is not grouped for import.
                            continue;
                        }
                        else if (swapActionToAll == SwapOrCreateDialog.ACTION_SKIP)
                        {
                            // Files the user chose to skip go no further. Any other action falls
                            // through and imports the file as new.
                            continue;
                        }
                    }

                    // Determine file type
                    if (fileType != FilePath.FILE_TYPE_INVALID)
                    {
                        // All song-type files join the first group. Any empty list added here is
                        // removed by the cleanup loop below.
                        if (fileType == FilePath.FILE_TYPE_SONG || fileType == FilePath.FILE_TYPE_PDF || fileType == FilePath.FILE_TYPE_IMAGE ||
                            fileType == FilePath.FILE_TYPE_NOMEDIA || fileType == FilePath.FILE_TYPE_UNKNOWN)
                        {
                            if (importGroups.Count > 1)
                            {
                                importGroups.Add(new List<string>());
                            }
                        
                            importGroups[0].Add(f);
                        }
                        else if (fileType == FilePath.FILE_TYPE_FREEHAND)
                        {
                            // A freehand file is converted, and all the files it yields join the
                            // first group.
                            var newSongFiles = FreehandFileUtils.ConvertFreehandFile(f);

                            if (importGroups.Count > 1)
                            {
                                importGroups.Add(new List<string>());
                            }
                        
                            importGroups[0].AddRange(newSongFiles);
                        }
                        else if (fileType == FilePath.FILE_TYPE_OPENSONG)
                        {
                            var newSongFile = FileUtils.ConvertOpenSong(f);

                            if (newSongFile != null)
                            {
                                if (importGroups.Count > 1)
                                {
                                    importGroups.Add(new List<string>());
                                }
                            
                                importGroups[0].Add(newSongFile);
                            }
                        }
                        else if (fileType == FilePath.FILE_TYPE_WORD)
                        {
                            // Word documents are converted to PDF first. A failed conversion
                            // (null) leaves the file out.
                            var convertedFile = await FileUtils.ConvertWordToPdf(owner, f);

                            if (convertedFile != null)
                            {
                                if (importGroups.Count > 1)
                                {
                                    importGroups.Add(new List<string>());
                                }
                            
                                importGroups[0].Add(convertedFile);
                            }
                        }
                        else if (fileType == FilePath.FILE_TYPE_MSZIP)
                        {
                            // Set-list archives go to the second group, which is created when
                            // first needed.
                            receivedSetListFile = true;

                            if (importGroups.Count < 2)
                            {
                                importGroups.Add(new List<string>());
                            }
                        
                            importGroups[1].Add(f);
                        }
                        else
                        {
                            importGroups[0].Add(f);
                        }
                    }
                    else
                    {
                        // A path of no recognised type is either a folder or some other file. Both
                        // go to the second group, but they set different flags.
                        if (Directory.Exists(f))
                        {
                            receivedFolder = true;
                        
                            if (importGroups.Count < 2)
                            {
                                importGroups.Add(new List<string>());
                            }
                        
                            importGroups[1].Add(f);
                        }
                        else
                        {
                            receivedSongFile = true;
                        
                            if (importGroups.Count < 2)
                            {
                                importGroups.Add(new List<string>());
                            }
                        
                            importGroups[1].Add(f);
                        }
                    }
                }

                // Remove empty lists
                for (int i = 0; i < importGroups.Count; i++)
                {
                    // RemoveAt(i--) checks the same index again, because the next list has moved
                    // into it.
                    if (importGroups[i].Count == 0)
                        importGroups.RemoveAt(i--);
                }

                // If any files cannot generate a song, run import dialog
                bool onlySongFiles = !receivedSetListFile && !receivedFolder;
                // Example: one PDF and one folder set receivedFolder, so the import dialog opens
                // with both. Two PDFs alone stay one group and open in a single song editor.
                if (receivedSetListFile || receivedFolder || (CoreConfig.UseQuickImport && importGroups.Count > 1))
                {
                    var importFiles = new List<string>();
                    foreach (var group in importGroups)
                        importFiles.AddRange(group);

                    var importDialog = new ImportDialog(importFiles, connection);
                    // With no set-list archive and no folder, the dialog's top components are
                    // hidden.
                    if (onlySongFiles)
                    {
                        importDialog.HideTopComponents();
                    }
                    bool result = await importDialog.ShowDialog<bool>(owner);

                    if (result)
                    {
                        var importer = new FileImporter(this, importDialog.TitleType, importDialog.AutoCrop, importDialog.ExtractPdfTitle, connection, owner);
                        // Duplicates are avoided only when the dialog's behaviour is
                        // DUPLICATE_BEHAVIOR_IGNORE.
                        importer.AvoidDuplicates = importDialog.DuplicateBehavior == ImportDialog.DUPLICATE_BEHAVIOR_IGNORE;
                        StartImport(importer, importDialog.Paths, importDialog.Groups);

                        importer = null;
                    }
                    else
                    {
                        RefreshEditors();
                    }
                    
                    importDialog = null;
                }
                else
                {
                    // Files of no recognised type are imported at once, titled from metadata, with
                    // no dialog.
                    if (receivedSongFile)
                    {
                        List<string> songFiles = new List<string>();
                        foreach (var importGroup in importGroups)
                            songFiles.AddRange(importGroup);
                        
                        var importer = new FileImporter(this, FileImporter.TITLE_METADATA, false, LibraryConfig.ExtractPdfMetadata, connection, owner);
                        StartImport(importer, songFiles, new GroupAddList());
                        
                        songFiles = null;
                        importer = null;
                    }
                    else
                    {
                        // Open first group in song editor
                        foreach (var importGroup in importGroups)
                        {
                            // By this point only the first group can remain, so a single editor
                            // opens with every song-type file dropped.
                            if (importGroup.Count > 0)
                            {
                                if (LibraryConfig.AssociateAudioAutomatically)
                                    OutputSongPathsToAudioDirectory(importGroup[0], importGroup);

                                var songEditor = new SongEditorDialog(SongEditorDialog.TYPE_NEW, importGroup, connection, this, OnNewSong);
                                songEditor.Closed += SongCloseHandler;
                                songEditor.Show(owner);

                                songEditor = null;
                            }
                        }
                    }
                }
                
                owner = null;
            }
            catch (Exception ex)
            {
                // Any exception from the import is shown in a dialog on the same owner.
                await CommonUtils.ShowDialog(owner, ex.ToString());
            }
        }

        /// <summary>
        /// Launches export folder chooser.
        /// </summary>
        public void ExportCustomFolderChosen(object? sender, EventArgs args)
        {
            // The folder chooser calls this once a folder is picked. It runs the export that
            // dialogFiles was set up for.
            ExportSelected();
        }

        // the song book shown in the song-book list, and the one its view shows
        private SongBook? selectedBookOverview => songBookList.SelectedItem as SongBook;
        /// <summary>
        /// Keeps the last book that OnSelectedBookOverviewUpdate saw; clearing the selection does
        /// not clear it.
        /// </summary>
        public SongBook? SelectedBookOverview { get; private set; }

        /// <summary>The selected songs are added to the song book selected in the song-book list.</summary>
        private void AddSelectedSongsToBook()
        {
            if (songBookList.SelectedItem is not SongBook book)
                return;
            foreach (var item in libraryList.SelectedItems)
            {
                // Books hold song titles, so a title already in the book is not added again. Two
                // selected songs with the same title add one entry.
                if (item is ListItemObject listItem && listItem.Data is Song song && !book.Songs.Contains(song.Title))
                    book.Songs.Add(song.Title);
            }
            RefreshSongBooks();
        }

        /// <summary>The song book selected in the song-book list is removed.</summary>
        private void ExecuteActionRemoveBooks()
        {
            if (songBookList.SelectedItem is SongBook book)
                songBooks.Books.Remove(book);
            RefreshSongBooks();
        }

        private void OnSelectedBookOverviewUpdate(object? sender, EventArgs e)
        {
            if (selectedBookOverview == null)
                return;

            SelectedBookOverview = selectedBookOverview;
        }

        // the menu's delete and modify-data options act on the selected songs as the Songs menu's delete and
        // batch edit do
        private void ExecuteActionDeletePlaylistSelection() => onDeleteSongs(this, new RoutedEventArgs());
        private void ExecuteActionModifyMetadataSelection() => onBatchEdit(this, new RoutedEventArgs());

        /// <summary>
        /// Updates indexes in the actual list when a selection state of an item changes.
        /// </summary>
        private void OnTreeDataSelectionChanged(SongDataModel item)
        {
            // A null item is ignored. A song updates the set directly, while a section resyncs
            // every check from the set.
            if (item != null)
            {
                if (item is SongItem)
                {
                    var songDataItem = (SongItem)item;
                    bool selected = songDataItem.IsSelected;

                    // selectedList holds song ids. The HashSet ignores a second add and a remove
                    // of an id it does not hold.
                    if (selected)
                        selectedList.Add(songDataItem.Song.Id);
                    else
                        selectedList.Remove(songDataItem.Song.Id);

                    SelectedCount = selectedList.Count;

                    // The song model's Selected flag is updated only when libraryData is set.
                    if (libraryData != null)
                    {
                        // The song model in the adapter gets the same flag, when the adapter has
                        // that song.
                        Song? song = songDataAdapter.Get(songDataItem.Song.Id);

                        if (song != null)
                            song.Selected = selected;
                    }
                }
                else
                {
                    // A section's change goes through UpdateSongSelectionChecks, which recomputes
                    // every song check, every section check and the library list's rows from
                    // selectedList.
                    UpdateSongSelectionChecks();
                }
            }
        }

        /// <summary>
        /// Selects or deselects all songs in the song data adapter
        /// and updates the tree data.
        /// </summary>
        /// <param name="selected">Whether to mark all as selected or not</param>
        public void SelectAll(bool selected)
        {
            try
            {
                // If the adapter throws UnsupportedOperationException, SelectedCount keeps its old
                // value, because the count is updated only after the select step returns.
                SelectDisplayedContent((l, b) => songDataAdapter.SelectAll(l, b, selected));
            }
            catch (UnsupportedOperationException) { }
        }

        /// <summary>
        /// Select or deselect ranges of songs beginning with a particular letter.
        /// The list will jump to the first song starting with that letter.
        /// </summary>
        /// <param name="index">The ASCII letter to sort by</param>
        /// <param name="selected">Whether to select or deselect the songs</param>
        public void SelectRange(int index, bool selected)
        {
            // i counts the songs in the sections before the match; t counts their header rows.
            int i = 0;
            var trees = songTreeDataList.ChildrenList;
            for (int t = 0; t < trees.Count; t++)
            {
                char c = trees[t].Key;
                // The section key, a character, is compared with index as a character code.
                // Example: sections A with 3 songs and B with 2, then C. For index 'C', t is 2 and
                // i is 5, so the list jumps to row 7: two headers and five songs in. Deselecting
                // jumps to the top, and with no matching section the list does not move.
                if (c == index)
                {
                    if (selected)
                        songList.JumpToPosition(t + i);
                    else
                        songList.JumpToPosition(0);
                    break;
                }
                
                // defaultScrollPosition gains one for each section passed.
                // OnScrollSongListToTopRequested jumps there when it is above -1.
                defaultScrollPosition++;
                i += trees[t].Children.Count;
            }
        }

        /// <summary>
        /// Select or deselect all checked groups of songs.
        /// </summary>
        /// <param name="selected">Whether to select or deselect the songs</param>
        private void SelectBySort(bool selected)
        {
            // Toggles and character lists pair up by index: capitals, lower case, digits, symbols.
            GroupBoxToggleButton[] toggleButtons = {toggleCapital, toggleLowercase, toggleDigits, toggleSymbols};
            List<char>[] toggleSortOrders = {alphabet, asciiLower, asciiDigits, asciiSymbols};

            for (int i = 0; i < toggleButtons.Length; i++)
            {
                var toggleButton = toggleButtons[i];
                if (toggleButton.IsChecked == true)
                {
                    List<char> sortType = toggleSortOrders[i];
                    // A list starting with '0' or '9' gives each character the span from its code
                    // to its code plus 10, so '0' covers codes 48 to 57. Every other character
                    // gets a span of one code.
                    if (sortType[0] == '0' || sortType[0] == '9')
                    {
                        foreach (var c in sortType)
                        {
                            if (selected)
                            {
                                songDataAdapter.AddRange(((byte) c), ((byte) c) + 10, selectedList);
                            }
                            else
                            {
                                songDataAdapter.RemoveRange(((byte) c), ((byte) c) + 10, selectedList);
                            }
                        }
                    }
                    else
                    {
                        foreach (var c in sortType)
                        {
                            if (selected)
                            {
                                songDataAdapter.AddRange(((byte) c), ((byte) c) + 1, selectedList);
                            }
                            else
                            {
                                songDataAdapter.RemoveRange(((byte) c), ((byte) c) + 1, selectedList);
                            }
                        }
                    }
                }
            }
        }

        // the main menu's items: each hands its option (its Tag) to MainMenuOptionSelected
        private void OnMainMenuOptionClick(object? sender, RoutedEventArgs e) => MainMenuOptionSelected((int)((MenuItem)sender!).Tag!);

        /// <summary>
        /// Callback for when an option in the menu is clicked.
        /// </summary>
        /// <param name="optionId">ID of the option menu item clicked</param>
        public void MainMenuOptionSelected(int optionId)
        {
            // Reset scroll position field
            defaultScrollPosition = -1;
            
            // Non-playlist song operations
            switch (optionId)
            {
                // The SD options only set up the transfer here. The chooser's callback,
                // ExportCustomFolderChosen, runs the export once a folder is picked.
                case PrimaryWindow.OPTION_EXPORT_FILES_SD:
                    dialogFiles = new FilesTransfer(FilesTransfer.ACTION_GENERAL_EXPORT, FilesTransfer.CAT_BOTH, CoreConfig.ExportStoragePath1, false, false, true, false, this);
                    ExportCustomFolderChooser filesChooser = new ExportCustomFolderChooser(this, dialogFiles, false);
                    filesChooser.PathSelectedCallback = ExportCustomFolderChosen;
                    filesChooser.CreateChooser(PrimaryWindow.OPTION_EXPORT_FILES_SD);
                    filesChooser.Show();
                    return;
                case PrimaryWindow.OPTION_EXPORT_AUDIO_SD:
                    dialogFiles = new FilesTransfer(FilesTransfer.ACTION_GENERAL_EXPORT, FilesTransfer.CAT_AUDIO, CoreConfig.ExportStoragePath2, false, false, true, false, this);
                    ExportCustomFolderChooser audioChooser = new ExportCustomFolderChooser(this, dialogFiles, true);
                    audioChooser.PathSelectedCallback = ExportCustomFolderChosen;
                    audioChooser.CreateChooser(PrimaryWindow.OPTION_EXPORT_AUDIO_SD);
                    audioChooser.Show();
                    return;
                // Device and zip exports start at once to their configured paths, with no chooser.
                case PrimaryWindow.OPTION_EXPORT_FILES_DEVICE:
                    dialogFiles = new FilesTransfer(FilesTransfer.ACTION_GENERAL_EXPORT, FilesTransfer.CAT_BOTH, CoreConfig.ExportPath, false, false, false, false, this);
                    ExportTaskAsync();
                    return;
                case PrimaryWindow.OPTION_EXPORT_AUDIO_DEVICE:
                    dialogFiles = new FilesTransfer(FilesTransfer.ACTION_GENERAL_EXPORT, FilesTransfer.CAT_AUDIO, CoreConfig.ExportPath, false, false, false, false, this);
                    ExportTaskAsync();
                    return;
                case PrimaryWindow.OPTION_EXPORT_ZIP:
                    dialogFiles = new FilesTransfer(FilesTransfer.ACTION_GENERAL_EXPORT, FilesTransfer.CAT_BOTH, CoreConfig.ExportZipPath, false, true, false, false, this);
                    ExportTaskAsync();
                    return;
                // The database export runs as a file task through ExecuteTask into the zip export
                // path.
                case PrimaryWindow.OPTION_EXPORT_DATABASE:
                    ExportDatabase(CoreConfig.ExportZipPath);
                    return;
                case PrimaryWindow.OPTION_EXPORT_BOOK_MSCLOUD:
                    // The dialog's task starts the publish without waiting for it and returns a
                    // completed task.
                    var exportProgress = new ProgressDialog(StringLoader.Get(Strings.PUBLISH_SONG_BOOK), StringLoader.Get(Strings.S_CONTINUE_TO_BACKGROUND), false, cancelToken =>
                    {
                        PublishSongBookTask(cancelToken);
                        return Task.CompletedTask;
                    });
                    // With dialogShowing set, the progress dialog opens non-modally. Otherwise it
                    // is shown modally on the owner but not awaited.
                    if (dialogShowing)
                        exportProgress.Show();
                    else if (ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                        exportProgress.ShowDialog(owner);
                    return;
                case PrimaryWindow.OPTION_FAVORITES_ADD:
                    ExecuteActionToggleFavorites();
                    return; 
                // Downloads an online book, passing the primary window as owner unless
                // dialogShowing is set.
                case PrimaryWindow.OPTION_IMPORT_ONLINE_BOOK:
                    var onlineSourceManager = new OnlineSourceManager(PrimaryWindow.GetInstance());
                    if (dialogShowing)
                        onlineSourceManager.DownloadAndImportSongBook(this);
                    else
                        onlineSourceManager.DownloadAndImportSongBook(PrimaryWindow.GetInstance(), this);
                    return;
            }

            // Check if list is populated
            if (songTreeDataList == null || songTreeDataList.ChildrenList.Count == 0)
            {
                // The options below act on listed songs, so they do nothing while the tree is
                // empty.
                return;
            }
            
            // Playlist song operations
            switch (optionId)
            {
                // Exports every displayed song, not only the selected ones, after a destination
                // folder is chosen.
                case PrimaryWindow.OPTION_EXPORT_FILES_SELECTED:
                    dialogFiles = new FilesTransfer(FilesTransfer.ACTION_TO_FOLDER, FilesTransfer.CAT_BOTH, "", false, false, false, false, this);
                    dialogFiles.Songs = songDataAdapter.GetDisplayedData();
                    dialogFiles.ExportSongs = true;
                    OpenDestinationForDialogWithFile(FilesTransfer.ACTION_TO_FOLDER);
                    return;
                case PrimaryWindow.OPTION_DELETE_SONG_SELECTION:
                    ExecuteActionDeletePlaylistSelection();
                    return;
                case PrimaryWindow.OPTION_MODIFY_DATA_SELECTION:
                    ExecuteActionModifyMetadataSelection();
                    return;
                case PrimaryWindow.OPTION_SONG_BOOK_ADD_SELECTED:
                    AddSelectedSongsToBook();
                    return;
                case PrimaryWindow.OPTION_REMOVE_BOOK_SELECTION:
                    ExecuteActionRemoveBooks();
                    return;
                // Select and deselect change selectedList; the checks in the tree and the list are
                // then resynced.
                case PrimaryWindow.OPTION_SELECT_ALL:
                    SelectAll(true);
                    UpdateSongSelectionChecks();
                    return;
                case PrimaryWindow.OPTION_SELECT_NONE:
                    SelectAll(false);
                    UpdateSongSelectionChecks();
                    return;
                // All four sort options run the same steps: songs of whichever classes are checked
                // join the selection. The selection is not cleared first.
                case PrimaryWindow.OPTION_SORT_BY_CAPITALS:
                    SelectBySort(true);
                    UpdateSongSelectionChecks();
                    return;
                case PrimaryWindow.OPTION_SORT_BY_LOWERCASE:
                    SelectBySort(true);
                    UpdateSongSelectionChecks();
                    return;
                case PrimaryWindow.OPTION_SORT_BY_DIGITS:
                    SelectBySort(true);
                    UpdateSongSelectionChecks();
                    return;
                case PrimaryWindow.OPTION_SORT_BY_SYMBOLS:
                    SelectBySort(true);
                    UpdateSongSelectionChecks();
                    return;
                // Checking every class clears the selection and reselects the songs of all four
                // classes. Unchecking them all leaves nothing selected.
                case PrimaryWindow.OPTION_CHECK_ALL:
                    toggleCapital.Check();
                    toggleDigits.Check();
                    toggleSymbols.Check();
                    toggleLowercase.Check();
                    UpdateSortSelectionCheck();
                    return;
                case PrimaryWindow.OPTION_CHECK_NONE:
                    toggleCapital.Uncheck();
                    toggleDigits.Uncheck();
                    toggleSymbols.Uncheck();
                    toggleLowercase.Uncheck();
                    UpdateSortSelectionCheck();
                    return;
            }
        }

        
    }
}
