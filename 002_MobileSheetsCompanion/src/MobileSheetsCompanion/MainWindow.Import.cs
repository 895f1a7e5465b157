/*
 * Turns a list of dropped or chosen paths into imports. Each path is first checked against songs
 * that already use a file of that name, where the user may swap it in, skip it or go on. It is
 * then sorted by type into groups, each group meant to become one song. The groups go to the
 * import dialog, straight to a FileImporter through StartImport, or each to its own song editor.
 * StartImport sets fileImportDialogShowing, which lets OnImportTaskFinished add the report's
 * counts to the running totals and show the summary once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Editor;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        // the import's and export's report, the songs and skipped files counted over the imports, whether the
        // import's progress dialog is open, the quick import's mode
        private readonly DialogStatus dialogStatus = new DialogStatus();
        private int totalSongsImported;
        private int totalFilesSkipped;
        private bool fileImportDialogShowing;
        private int quickImportMode;

        // archives dropped with the files: a zip goes to the import dialog, a set-list archive (the master
        // set-list backup the menu's set-list import takes) is imported at once
        private const string file_ext_zip = "zip";
        private const string file_ext_msczip = CoreConfig.MssExtension;

        /// <summary>
        /// Entry point for file imports.
        /// </summary>
        private async Task ImportFiles(List<string> files)
        {
            // Without the owner window nothing is imported.
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // Each inner list is meant to become one song. The first list starts empty and stays
            // until a file needs a fresh group; empty lists are removed after the loop.
            var importGroups = new List<List<string>>();
            var currentGroup = new List<string>();
            importGroups.Add(currentGroup);
            // containsSongFile marks a plain zip and forces the import-dialog path.
            // containsSetListFile marks a set-list archive. showFileImporterDialog records that
            // the current group is a run of other-type files.
            bool containsSongFile = false;
            bool containsSetListFile = false;
            bool showFileImporterDialog = false;
            // The swap question's answers. swapActionToAll stays -1 until the first answer, and
            // once apply-to-all is ticked the answers are reused for every later duplicate.
            bool swapApplyToAll = false;
            int swapActionToAll = -1;
            bool swapAutoCropToAll = false;

            foreach (string f in files)
            {
                // Check if importing file would create a duplicate
                List<Song> duplicates = libraryData.FindSongsUsingFile(CommonUtils.GetFileName(f));
                // A file counts as a duplicate when a song already uses a file of the same name.
                if (duplicates.Count > 0)
                {
                    // Ask user if they want to swap the file instead
                    if (!swapApplyToAll)
                    {
                        // Asked for each duplicate until apply-to-all is ticked.
                        var dialog = new SwapOrCreateDialog(CommonUtils.GetFileName(f));
                        bool result = await dialog.ShowDialog<bool>(owner);

                        if (result)
                        {
                            swapAutoCropToAll = dialog.AutoCrop;
                            swapActionToAll = dialog.SelectedAction;
                            swapApplyToAll = dialog.ApplyToAll;
                        }
                        else
                        {
                            // Cancelling the swap question ends the whole import, including files
                            // not yet handled.
                            return;
                        }

                        dialog = null;
                    }
                    
                    // Swap file
                    if (swapActionToAll == 1)
                    {
                        // Action 1 swaps the file in. When several songs use the name the user
                        // picks one, and cancelling that choice also ends the whole import.
                        int selectedDuplicateIndex = 0;
                        if (duplicates.Count > 1)
                        {
                            // Pick which file to swap
                            var selectDuplicateDialog = new Dialogs.SwapSelectFileDialog();
                            selectDuplicateDialog.Title = StringLoader.Get(Strings.S_SWAP_FILE);
                            selectDuplicateDialog.Populate(duplicates);

                            bool result = await selectDuplicateDialog.ShowDialog<bool>(owner);

                            if (result)
                            {
                                selectedDuplicateIndex = selectDuplicateDialog.SelectedIndex;
                            }
                            else
                            {
                                return;
                            }

                            selectDuplicateDialog = null;
                        }

                        var swapFileManager = new SwapFileManager(owner, connection, libraryData);
                        swapFileManager.ShowFileConflict = false;
                        Song selectedSong = duplicates[selectedDuplicateIndex];

                        // Finds the chosen song's file with the same name, compared
                        // case-insensitively. The index stays -1 if none matches.
                        int selectedFileIndex = -1;
                        for (int i = 0; i < selectedSong.Files.Count; i++)
                        {
                            if (selectedSong.Files[i].Name.Equals(CommonUtils.GetFileName(f), StringComparison.OrdinalIgnoreCase))
                            {
                                selectedFileIndex = i;
                                break;
                            }
                        }

                        // If selected file no longer exists, ask to create a new song or skip
                        if (selectedFileIndex < 0)
                        {
                            // The file is gone from the song. Skip, or closing the box, moves on
                            // to the next file; Create New falls through and imports the file as a
                            // new song.
                            var fileDoesntExistDialog = MessageBoxEx.Create(StringLoader.Get(Strings.ATTENTION),
                                StringLoader.Get(Strings.S_FILE_NO_LONGER_EXISTS, CommonUtils.GetFileName(f), selectedSong.Title))
                                .SetPositiveButton(StringLoader.Get(Strings.CREATE_NEW), null)
                                .SetNegativeButton(StringLoader.Get(Strings.SKIP), null);
                            await fileDoesntExistDialog.ShowDialog(owner);

                            if (fileDoesntExistDialog.Result == MessageBoxEx.DialogResult.Negative || fileDoesntExistDialog.Result == MessageBoxEx.DialogResult.None)
                            {
                                continue;
                            }

                            fileDoesntExistDialog = null;
                        }
                        else
                        {
                            // A swapped file is finished and is not imported again.
                            await swapFileManager.StartSwap(duplicates[selectedDuplicateIndex], selectedFileIndex, f, swapAutoCropToAll);
                            continue;
                        }

                        swapFileManager = null;
                        selectedSong = null;
                    }
                    else if (swapActionToAll == 2)
                    {
                        // Action 2 skips the file. Any other action imports it as a new song.
                        continue;
                    }
                }

                // Determine file type
                int fileType = FilePath.DetermineFileType(f);
                // Invalid and audio types go to the else branch, which uses only zips, set-list
                // archives and folders.
                if (fileType != FilePath.FILE_TYPE_INVALID && fileType != FilePath.FILE_TYPE_AUDIO)
                {
                    // Each PDF, text, ChordPro or ABC file starts its own group and ends any run
                    // of other-type files.
                    if (fileType == FilePath.FILE_TYPE_PDF || fileType == FilePath.FILE_TYPE_TEXT || fileType == FilePath.FILE_TYPE_CHORD_PRO || fileType == FilePath.FILE_TYPE_ABC)
                    {
                        if (currentGroup.Count > 0)
                        {
                            currentGroup = new List<string>();
                            importGroups.Add(currentGroup);
                        }
                        
                        currentGroup.Add(f);
                        showFileImporterDialog = false;
                    }
                    else if (fileType == FilePath.FILE_TYPE_FREEHAND)
                    {
                        // A freehand file is converted, and all the files it yields form one new
                        // group.
                        var newSongFiles = FreehandFileUtils.ConvertFreehandFile(f);

                        if (currentGroup.Count > 0)
                        {
                            currentGroup = new List<string>();
                            importGroups.Add(currentGroup);
                        }
                        
                        currentGroup.AddRange(newSongFiles);
                        showFileImporterDialog = false;
                    }
                    else if (fileType == FilePath.FILE_TYPE_OPENSONG)
                    {
                        // An OpenSong file whose conversion returns null is left out.
                        var newSongFile = FileUtils.ConvertOpenSong(f);

                        if (newSongFile != null)
                        {
                            if (currentGroup.Count > 0)
                            {
                                currentGroup = new List<string>();
                                importGroups.Add(currentGroup);
                            }
                        
                            currentGroup.Add(newSongFile);
                            showFileImporterDialog = false;
                        }
                    }
                    else if (fileType == FilePath.FILE_TYPE_WORD)
                    {
                        // Word documents are converted to PDF on the owner window. A failed
                        // conversion (null) leaves the file out.
                        var convertedFile = await FileUtils.ConvertWordToPdf(owner, f);

                        if (convertedFile != null)
                        {
                            if (currentGroup.Count > 0)
                            {
                                currentGroup = new List<string>();
                                importGroups.Add(currentGroup);
                            }
                        
                            currentGroup.Add(convertedFile);
                            showFileImporterDialog = false;
                        }
                    }
                    else
                    {
                        // Other recognised types are gathered in runs: a run's first file opens a
                        // new group and later ones join it. So [a.pdf, b.png, c.png, d.pdf] gives
                        // [a.pdf], [b.png, c.png], [d.pdf]. When the first file is of this kind,
                        // the initial empty list stays behind and is removed later.
                        if (!showFileImporterDialog)
                        {
                            currentGroup = new List<string>();
                            importGroups.Add(currentGroup);
                        }
                        
                        currentGroup.Add(f);
                        showFileImporterDialog = true;
                    }
                }
                else
                {
                    string extension = CommonUtils.GetExtension(f);
                    // A zip and a set-list archive each get a group of their own.
                    if (extension.Equals(file_ext_zip, StringComparison.OrdinalIgnoreCase))
                    {
                        containsSongFile = true;

                        if (currentGroup.Count > 0)
                        {
                            currentGroup = new List<string>();
                            importGroups.Add(currentGroup);
                        }
                        
                        currentGroup.Add(f);
                    }
                    else if (extension.Equals(file_ext_msczip, StringComparison.OrdinalIgnoreCase))
                    {
                        containsSetListFile = true;

                        if (currentGroup.Count > 0)
                        {
                            currentGroup = new List<string>();
                            importGroups.Add(currentGroup);
                        }
                        
                        currentGroup.Add(f);
                    }
                    else if (Directory.Exists(f))
                    {
                        // Batch import multiple songs from directory
                        await ShowBatchImport(f);
                        // A folder hands over to the batch import and ends this method, so files
                        // after it in the list are not processed.
                        return;
                    }

                    // Any file that reaches this branch ends a run of other-type files, even one
                    // that was not added.
                    showFileImporterDialog = false;
                }
            }

            // Remove empty lists
            for (int i = 0; i < importGroups.Count; i++)
            {
                // RemoveAt(i--) checks the same index again, because the next list has moved into
                // it.
                if (importGroups[i].Count == 0)
                    importGroups.RemoveAt(i--);
            }

            // If any files cannot generate a song, run import dialog
            if (containsSongFile || (CoreConfig.UseQuickImport && importGroups.Count > 1))
            {
                // All groups are flattened into one list for the dialog or the importer.
                var importFiles = new List<string>();
                foreach (var group in importGroups)
                    importFiles.AddRange(group);

                // canSkipDialog decides below whether the import dialog is shown. Any non-archive
                // file sets it, and so does a zip that FileImporter.IsSetlistFile rejects. Only a
                // non-archive file sets onlySongFiles.
                bool canSkipDialog = false;
                bool onlySongFiles = false;
                foreach (var f in importFiles)
                {
                    string extension = CommonUtils.GetExtension(f);
                    bool isZipFile = extension.Equals(file_ext_zip, StringComparison.OrdinalIgnoreCase);
                    bool isMszipFile = extension.Equals(file_ext_msczip, StringComparison.OrdinalIgnoreCase);
                    if (!isZipFile && !isMszipFile)
                    {
                        canSkipDialog = true;
                        onlySongFiles = true;
                        break;
                    }
                    else
                    {
                        // A set-list archive never sets it. A plain zip sets it unless
                        // IsSetlistFile accepts the zip.
                        if (!isMszipFile && !FileImporter.IsSetlistFile(f))
                        {
                            canSkipDialog = true;
                        }
                    }
                }

                // Example: a plain zip that is not a set-list file plus a set-list archive shows
                // the dialog with its top components hidden. Zips that are all set-list files are
                // imported at once.
                if (canSkipDialog)
                {
                    var importDialog = new ImportDialog(importFiles, connection);
                    if (!onlySongFiles)
                    {
                        importDialog.HideTopComponents();
                    }
                    bool result = await importDialog.ShowDialog<bool>(owner);

                    if (result)
                    {
                        var importer = new FileImporter(this, importDialog.TitleType, importDialog.AutoCrop, importDialog.ExtractPdfTitle, connection, owner);
                        // Duplicates are avoided only when the dialog's DuplicateBehavior is 1.
                        importer.AvoidDuplicates = importDialog.DuplicateBehavior == 1;
                        StartImport(importer, importDialog.Paths, importDialog.Groups);

                        importer = null;
                    }
                    else
                    {
                        // A cancelled dialog only refreshes the editors.
                        RefreshEditors();
                    }
                    
                    importDialog = null;
                }
                else
                {
                    // Only zip files, import immediately
                    var importer = new FileImporter(this, 0, false, LibraryConfig.ExtractPdfMetadata, connection, owner);
                    // Imported at once with default settings and no groups.
                    StartImport(importer, importFiles,  new GroupAddList());
                    
                    importer = null;
                }

                importFiles = null;
            }
            else if (containsSetListFile)
            {
                List<string> songFiles = new List<string>();
                foreach (var importGroup in importGroups)
                    songFiles.AddRange(importGroup);
                
                // A set-list archive with no plain zip, and no quick-import split, imports every
                // gathered file at once with default settings.
                var importer = new FileImporter(this, 0, false, LibraryConfig.ExtractPdfMetadata, connection, owner);
                StartImport(importer, songFiles, new GroupAddList());
                
                songFiles = null;
                importer = null;
            }
            else
            {
                // Open each group in song editor
                foreach (var importGroup in importGroups)
                {
                    // Each remaining group opens in its own non-modal song editor, which reports a
                    // saved song through OnNewSong.
                    if (importGroup.Count > 0)
                    {
                        if (LibraryConfig.AssociateAudioAutomatically)
                            OutputSongPathsToAudioDirectory(importGroup[0], importGroup);

                        var songEditor = new SongEditorDialog(1, importGroup, connection, this, OnNewSong);
                        songEditor.Closed += SongCloseHandler;
                        songEditor.Show(owner);

                        songEditor = null;
                    }
                }
            }
            
            owner = null;
        }

        public async Task LoadBatchImportDialog(string path)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // The directory's batch import runs as the progress dialog's task.
            dialogProgress = new ProgressDialog(StringLoader.Get(Strings.IMPORTING), StringLoader.Get(Strings.S_CONTINUE_TO_BACKGROUND), true,
                _ => FileImporter.BatchImportDirectory(path, connection, this));
            await dialogProgress.ShowDialog(owner);
        }

        /// <summary>
        /// Audio for the song an editor is about to make of these paths (songPath, the first, and the rest): the
        /// editor opened next on them associates it, SongManager.AddFile running ImportMatchingAudio on each path
        /// it takes in (the audio in its folder whose name begins the file's), so nothing is left to do here.
        /// </summary>
        private void OutputSongPathsToAudioDirectory(string songPath, List<string> songPaths)
        {
        }

        /// <summary>
        /// Audio for the songs an import made (songCount so far): the importer associates it as it makes each
        /// song (FileImporter's AddSongFilesToSong, the audio of the same name beside its files), so nothing is
        /// left to do here.
        /// </summary>
        private void AssociateImportedAudioFiles(int songCount)
        {
        }

        private async void OnBatchImportFinished()
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // The summary shows unless the import's dialog is still flagged and no song got
            // through. For example, 10 imported with 2 errors reads 8 of 10, while 0 of 0 with the
            // flag set shows the no-songs message instead.
            if (!fileImportDialogShowing || totalSongsImported - dialogStatus.ErrorCount > 0)
            {
                // A blank line separates the summary from earlier report entries.
                if (dialogStatus.StatusBuffer.Length > 0)
                    dialogStatus.StatusBuffer.Append("\n\n");

                dialogStatus.StatusBuffer.Append(StringLoader.Get(Strings.S_IMPORT_SUMMARY, totalSongsImported - dialogStatus.ErrorCount, totalSongsImported));

                var resultsDialog = new ImportResultsDialog(dialogStatus.StatusBuffer.ToString());
                await resultsDialog.ShowDialog(owner);

                RefreshList();
                resultsDialog = null;
            }
            else
            {
                await CommonUtils.ShowDialog(owner, StringLoader.Get(Strings.S_IMPORT_NO_SONGS));
            }

            // On either path the report is cleared and the flag reset, so the next import starts a
            // fresh report.
            dialogStatus.ClearRenderer();
            RefreshEditors();
            fileImportDialogShowing = false;
        }

        private async Task ContinueQuickImport(Song song, int importMode)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            try
            {
                quickImportMode = importMode;
                // The song is transferred first and awaited. The tag import then runs in a
                // progress dialog.
                await connection.TransferSong(song, this);

                dialogProgress = new ProgressDialog(StringLoader.Get(Strings.IMPORTING), StringLoader.Get(Strings.S_CONTINUE_TO_BACKGROUND), true, _ =>
                {
                    try
                    {
                        // The destination is the song storage folder plus the song's first file
                        // name. A song with no files throws here and lands in the catch below.
                        var destinationPath = CoreConfig.SongStoragePath + song.Files[0].Name;
                        // A path that FilePath.IsPathInDirectory does not place inside the storage
                        // folder is refused before any tags are imported.
                        if (!FilePath.IsPathInDirectory(destinationPath, CoreConfig.SongStoragePath))
                        {
                            throw new UnauthorizedAccessException(StringLoader.Get(Strings.UNAUTHORIZED_DESTINATION_PATH));
                        }
                        return ImportFilesDialog.BatchImportTags(song, destinationPath, connection, this);
                    }
                    catch (Exception ex)
                    {
                        // The error is posted to the UI thread without waiting, and the task
                        // reports false.
                        Dispatcher.UIThread.InvokeAsync(async () =>
                        {
                            await CommonUtils.ShowDialog(owner, ex.ToString());
                        });
                        return Task.FromResult(false);
                    }
                });
                await dialogProgress.ShowDialog(owner);
            }
            catch (Exception ex)
            {
                await CommonUtils.ShowDialog(owner, ex.ToString());
            }
        }

        public async void OnImportTaskFinished(FileImporter importer, bool success)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // Running totals across imports: each finish adds this report's entry and skip counts.
            totalSongsImported += dialogStatus.StatusEntryCount;
            totalFilesSkipped += dialogStatus.SkipCount;
            
            if (LibraryConfig.AssociateAudioAutomatically)
                AssociateImportedAudioFiles(totalSongsImported);

            // Only an import started by StartImport reports here. The flag is cleared first, so
            // one import reports only once.
            if (fileImportDialogShowing)
            {
                fileImportDialogShowing = false;
                await Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                        return;

                    if (dialogStatus != null && dialogStatus.StatusBuffer.Length > 0)
                    {
                        // The summary line is added only when some songs got through. For example,
                        // 5 imported with 1 skipped reads 4 of 5.
                        if (totalSongsImported - totalFilesSkipped > 0)
                        {
                            if (dialogStatus.StatusBuffer.Length > 0)
                                dialogStatus.StatusBuffer.Append("\n\n");

                            dialogStatus.StatusBuffer.Append(StringLoader.Get(Strings.S_IMPORT_SUMMARY, totalSongsImported - totalFilesSkipped, totalSongsImported));
                        }

                        if (dialogStatus.StatusBuffer.Length > 0)
                        {
                            var resultsDialog = new ImportResultsDialog(dialogStatus.StatusBuffer.ToString());
                            await resultsDialog.ShowDialog(owner);
                            RefreshList();
                            resultsDialog = null;
                        }
                    }
                    else if (!success)
                    {
                        // With no report and a failed import, the no-songs message is shown
                        // instead.
                        await CommonUtils.ShowDialog(owner, StringLoader.Get(Strings.S_IMPORT_NO_SONGS));
                    }

                    dialogStatus.ClearRenderer();
                    RefreshEditors();
                });
            }
        }

        public void StartImport(FileImporter importer, List<string> paths, GroupAddList groups)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // The importer's task for these paths and groups runs inside the progress dialog.
            dialogProgress = new ProgressDialog(StringLoader.Get(Strings.IMPORTING), StringLoader.Get(Strings.S_CONTINUE_TO_BACKGROUND), true, 
                _ => importer.GenerateTask(paths, groups));
            fileImportDialogShowing = true;
            // Not awaited: the method returns while the dialog is still open. The flag set above
            // lets OnImportTaskFinished report this import.
            dialogProgress.ShowDialog(owner);
        }
    }
}
