/*
 * Replaces one file of a song with a file the user picks, then pushes the result to the connected
 * device. The one-argument StartSwap asks which file to replace, and the four-argument overload
 * opens a picker or takes a given path. OnFileSelected converts or rejects the pick,
 * CheckSwapFileOutputPath builds the destination and settles name clashes, and HandleFileConflict
 * performs the swap and reports through OnCompleteCallback. Dialog callbacks write the shared
 * fields _swapFileIndex, _autoCrop and _generateNewId, which later steps read. Most device checks
 * run in ConnectionHandler callbacks, so the public methods return before the swap itself
 * finishes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MobileSheetsCompanion
{
    public class SwapFileManager
    {
        /// <summary>
        /// Held weakly so this manager does not keep the window alive; the owner property yields
        /// null once the window has been collected.
        /// </summary>
        private System.WeakReference<Window> _ownerWeakRef;
        private Window owner
        {
            get
            {
                Window? win = null;
                _ownerWeakRef.TryGetTarget(out win);
                return win;
            }
        }

        private ConnectionHandler _conHandler;
        private LibraryDataManager _ldm;
        /// <summary>
        /// Stays -1 until a file is chosen; ExploreForFileAsync sets it to 0 and the selection
        /// dialog may change it through OnFileIndexSelected.
        /// </summary>
        private int _swapFileIndex = -1;
        private bool _autoCrop = false;
        /// <summary>
        /// Set only by the one-argument StartSwap; while true, OnFileSelected asks for confirmation
        /// through SwapFileDialog before accepting an unconverted or Pdf/Tiff pick.
        /// </summary>
        private bool _hasSwapped = false;
        /// <summary>
        /// Starts true and is changed only by OnNewIdSelected; after a successful swap it decides
        /// whether the old device file may be deleted.
        /// </summary>
        private bool _generateNewId = true;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _showFileConflict = true;
        /// <summary>
        /// When false, CheckSwapFileOutputPath skips the device existence and hash check and swaps
        /// straight into the built path.
        /// </summary>
        public bool ShowFileConflict
        {
            get { return _showFileConflict; }
            set { _showFileConflict = value; }
        }

        /// <summary>Told the path the swapped-in file took, or null when the swap did not happen.</summary>
        public Action<string?>? OnCompleteCallback { get; set; }

        public SwapFileManager(Window owner, ConnectionHandler handler, LibraryDataManager ldm) 
        {
            _ownerWeakRef = new System.WeakReference<Window>(owner);
            _conHandler = handler;
            _ldm = ldm;
        }

        /// <summary>
        /// Interactive entry point: if the song has files and the user does not cancel, it passes
        /// null as the new file so the overload opens the file picker.
        /// </summary>
        public async Task StartSwap(Song song)
        {
            if (await ExploreForFileAsync(song))
            {
                _hasSwapped = true;
                await StartSwap(song, _swapFileIndex, null, _autoCrop);
            }
        }

        /// <summary>
        /// swapFileIndex must be a valid index into song.Files. A non-null newFile skips the picker
        /// but still goes through the same conversions and checks.
        /// </summary>
        public async Task StartSwap(Song song, int swapFileIndex, string? newFile, bool autoCrop)
        {
            if (!song.TableValuesInitialized)
                _ldm.InitializeSong(song, false);

            _autoCrop = autoCrop;
            _swapFileIndex = swapFileIndex;

            SongFile file = song.Files[_swapFileIndex];

            //load file in explorer
            if (newFile == null)
            {
                newFile = await OpenFileAndSwap(song, file);
            }
            else
            {
                //run any conversions that need to happen on the file
                newFile = await OnFileSelected(song, file, newFile);
            }

            // A null result means the pick was cancelled or rejected, and the callback is told the
            // swap did not happen.
            if (newFile != null)
                CheckSwapFileOutputPath(song, file, newFile);
            else
                OnCompleteCallback?.Invoke(null);
        }
        
        /// <summary>
        /// Returns false when the song has no files or the user cancels the selection dialog. For
        /// example, with three files where the user picks the second, OnFileIndexSelected leaves
        /// _swapFileIndex at 1.
        /// </summary>
        private async Task<bool> ExploreForFileAsync(Song song)
        {
            // Song table values must be loaded before Files is read.
            if (!song.TableValuesInitialized)
                _ldm.InitializeSong(song, false);

            if (song.Files.Count == 0)
            {
                await CommonUtils.ShowDialog(owner, "Song contains no files.", "Error");
                return false;
            }

            // A song with a single file needs no dialog, so index 0 is used directly.
            _swapFileIndex = 0;
            if (song.Files.Count > 1)
            {
                SwapSelectFileDialog dialog = new SwapSelectFileDialog(song, OnFileIndexSelected);
                bool result = await dialog.ShowDialog<bool>(owner);
                if (!result)
                    return false;
                else
                    dialog = null;
            }

            //if no conflict, continue to open an explorer for file
            return true;
        }
        /// <summary>
        /// Only the first picked file is used; an empty or null result gives null, which StartSwap
        /// reports as no swap.
        /// </summary>
        private async Task<string> OpenFileAndSwap(Song song, SongFile file)
        {
            var storageProvider = ((TopLevel)owner).StorageProvider;
            var files = await storageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = StringLoader.Get("STR_DLG_SELECT_FILE_TO_SWAP"),
                AllowMultiple = false,
                FileTypeFilter = new List<FilePickerFileType>()
                {
                    FileUtils.AllSupportedTypes,
                    FilePickerFileTypes.Pdf,
                    FilePickerFileTypes.ImageAll,
                    FilePickerFileTypes.TextPlain,
                    FileUtils.ChordProType,
                    FileUtils.WordType,
                    FileUtils.FreehandType,
                    FileUtils.TiffType,
                    FilePickerFileTypes.All
                }
            });

            if (files is not null && files.Count >= 1)
            {
                //run any conversions that need to happen on the file
                return await OnFileSelected(song, file, CommonUtils.LocalPath(files[0]));
            }

            return null;
        }

        /// <summary>
        /// Preform any necessary actions before starting the file swap
        /// </summary>
        /// <param name="path"></param>
        /// <returns> New file path if applicable.</returns>
        protected async Task<string?> OnFileSelected(Song song, SongFile file, string path)
        {
            // Each conversion replaces the path and type only when it returns a path; if it fails,
            // the original file continues with its original type.
            int fileType = FilePath.DetermineFileType(path);

            //convert to tiff
            if (fileType == FileType.Image)
            {
                string? newPath = FileUtils.ConvertToTiff(path);
                if (newPath != null)
                {
                    path = newPath;
                    fileType = FileType.Tiff;
                }
            }
            else if (fileType == FileType.Word)
            {
                string? newPath = await FileUtils.ConvertWordToPdf(owner, path);
                if (newPath != null)
                {
                    path = newPath;
                    fileType = FileType.Pdf; 
                }
            }

            //check if we should generate a new song ID or use the orginal one for locally storing this swapped file
            //this really only applies to swapping in a new file type.
            if (song.Files.Count > 1 && (fileType == FileType.Text || fileType == FileType.ChordPro))
            {
                // Plain text and ChordPro picks are refused when the song holds more than one
                // file, each with its own message, and null stops the swap.
                if (fileType == FileType.Text)
                {
                    await CommonUtils.ShowDialog(owner, StringLoader.Get("STR_SWAP_NO_NEW_ID_ERROR"));
                    return null;
                }
                else
                {
                    await CommonUtils.ShowDialog(owner, StringLoader.Get("STR_SWAP_NO_NEW_ID_ERROR_2"));
                    return null;
                }
            }
            else if (fileType == FileType.OpenSong)
            {
                // The converted OpenSong file is fed back through this method, so its new type
                // gets the same conversions and multi-file checks.
                string? newPath = FileUtils.ConvertOpenSong(path);
                if (newPath == null)
                {
                    await CommonUtils.ShowDialog(owner, "Error parsing OpenSong File: " + path + ". Please submit this song on the MobileSheets forums.");
                    return null;
                }
                else
                {
                    return await OnFileSelected(song, file, newPath);
                }
            }
            else
            {
                // Reached by every type not handled above, including converted results: photo.jpg
                // becomes a TIFF in the first branch and then lands here as FileType.Tiff.
                string fileName = CommonUtils.GetFileName(path);
                if (_hasSwapped)
                {
                    // Auto-crop is cleared first, so only the choice made in SwapFileDialog,
                    // delivered through OnNewIdSelected, can turn it back on.
                    _autoCrop = false;
                    SwapFileDialog dialog = new SwapFileDialog(file.Name, fileName, OnNewIdSelected);
                    bool result = await dialog.ShowDialog<bool>(owner);
                    if (result)
                    {
                        return path;
                    }
                    else
                        dialog = null;
                }
                else
                    return path; 
            }

            // Reached only when the user declines SwapFileDialog.
            return null;
        }

        /// <summary>
        /// The destination is StorageDir, a delimiter, the song title and a delimiter when
        /// CreateSubdirectories is on, then the new file's name. For example, with "/sheets", title
        /// "Song", file "a.pdf" and a "/" delimiter, this gives "/sheets/Song/a.pdf".
        /// </summary>
        protected void CheckSwapFileOutputPath(Song song, SongFile file, string newFile)
        {
            //create file path as it would be if the file is just in the tablet directory
            StringBuilder sb = new StringBuilder(StorageConfig.StorageDir.Length + 32);
            sb.Append(StorageConfig.StorageDir);
            sb.Append(TabletConfig.PathDelimiter);
            bool hasSubDir = true;
            // When subdirectories are created, the flag is cleared and the device existence check
            // below is skipped in favour of a direct swap.
            if (StorageConfig.CreateSubdirectories)
            {
                sb.Append(song.Title);
                sb.Append(TabletConfig.PathDelimiter);
                hasSubDir = false;
            }
            string fileName = CommonUtils.GetFileName(newFile);
            sb.Append(fileName);
            string filePath = sb.ToString();

            //if files is just in tablet dir, check if file name conflict
            if (hasSubDir == false)
                HandleFileConflict(song, file, newFile, filePath);
            else
            {
                if (ShowFileConflict)
                {
                    // The device answers asynchronously, so this method returns before the swap or
                    // any prompt happens.
                    _conHandler.CheckIfFileExists(filePath, (fileExists) =>
                    {
                        if (fileExists)
                        {
                            //first check the hash to see if this file is really the one we're swapping with
                            int localHash = FileUtils.Hash(newFile);

                            _conHandler.GetHashForFile(filePath, -980477317, async (int filehash) =>
                            {
                                //the files are an actual match, so just swap in the existing
                                if (localHash == filehash)
                                {
                                    HandleFileConflict(song, file, newFile, filePath);
                                    return;
                                }

                                // Same name but different content leaves three choices: overwrite
                                // into the same path, rename to a new path, or cancel, which
                                // passes no action, so neither the swap nor OnCompleteCallback
                                // runs.
                                MessageBoxEx message = new MessageBoxEx();
                                message.Title = StringLoader.Get("STR_CONFIRM_DLG_TITLE", CommonUtils.GetFileName(filePath));
                                message.Message = StringLoader.Get("STR_SAME_NAME_DIFF_HASH_CONFIRM");
                                message.SetPositiveButton("STR_OVERWRITE", () =>
                                {
                                    HandleFileConflict(song, file, newFile, filePath);
                                    return Task.CompletedTask;
                                });
                                message.SetNeutralButton("STR_RENAME", async () =>
                                {
                                    // The rename dialog is given the connection handler; its
                                    // NewPath becomes the destination only when it closes with OK.
                                    RenameFileDialog renameDialog = new RenameFileDialog(StringLoader.Get("STR_RENAME_FILE_TITLE"), filePath, _conHandler);
                                    await renameDialog.ShowDialog(owner);
                                    if (renameDialog.Result == RenameFileDialog.RenameDialogResult.OK)
                                        HandleFileConflict(song, file, newFile, renameDialog.NewPath);
                                });
                                message.SetNegativeButton("STR_CANCEL", null);
                                await message.ShowDialog(owner);
                            });
                        }
                        else
                            HandleFileConflict(song, file, newFile, filePath);
                    });
                }
                else
                    HandleFileConflict(song, file, newFile, filePath);
            }
        }

        /// <summary>
        /// Performs the actual swap: it first asks the device for the page count of the file being
        /// replaced, using its device path and password, then hands everything to
        /// StorageUtils.SwapFileForSong with the current auto-crop choice.
        /// </summary>
        private void HandleFileConflict(Song song, SongFile file, string newFile, string dstPath)
        {
            _conHandler.GetPageCountForFile(file.AndroidPath, file.Password, async (pageCount) =>
            {
                bool result = await StorageUtils.SwapFileForSong(owner, song, _ldm, file, pageCount, newFile, dstPath, _autoCrop);
                // On success the old device file is deleted only when a new ID was kept and no
                // other song file still points at that path.
                if (result)
                {
                    //do not delete the file if there are other SongFiles in this one
                    if (_generateNewId && _ldm.GetSongFileCount(file.AndroidPath) == 0)
                    {
                        //delete file to disable list views of this file
                        Thread.Sleep(250);
                        await _conHandler.DeleteFiles(new List<string>() { file.AndroidPath });
                    }

                    //resend song to be sure thumbnails are regenerated
                    //cannot wait for response since it runs on ConnectionHandler thread
                    Thread.Sleep(250);
                    // The empty list is passed along with the song; completion is reported with
                    // the destination path right after sending, without waiting for the device.
                    _conHandler.SendSong(song, new List<string>());
                    OnCompleteCallback?.Invoke(dstPath);
                }
                else
                {
                    // A failed swap shows an error and reports null, so callers always learn the
                    // outcome once the page count arrives.
                    await CommonUtils.ShowDialog(owner, StringLoader.Get("STR_ERROR_NO_FILE_OPEN_TEXT"));
                    OnCompleteCallback?.Invoke(null);
                }
            });
        }

        /// <summary>
        /// Called by SwapSelectFileDialog; the chosen index is read when the four-argument
        /// StartSwap runs.
        /// </summary>
        private void OnFileIndexSelected(int index)
        {
            _swapFileIndex = index;
        }
        /// <summary>
        /// Called by SwapFileDialog; both values are read later, in HandleFileConflict.
        /// </summary>
        private void OnNewIdSelected(bool autoCrop, bool generateNewId)
        {
            _autoCrop = autoCrop;
            _generateNewId = generateNewId;
        }
    }
}
