/*
 * Lets the song editor pick a file to add to a song or to swap into one. CheckSwapFileProcedure
 * shows the file picker and classifies the pick. RequestAddPath then either hands it to a
 * SwapFileManager or resolves it to a stored path with FilePath.PathFromTagRelative, and reports
 * the result to the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;
using SongFilesListEditor = MobileSheetsCompanion.Editor.SongEditorDialog;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        /// <summary>What the file request's picker gave: the path chosen (null when cancelled) and what it is.</summary>
        private class SwapProcedureResult
        {
            public string? Path;
            public bool IsDirectory;
            public bool IsAudio;
            public bool SwapMusicFile;
            /// <summary>
            /// Null when the picker was cancelled. Otherwise, whether a file of that name already
            /// exists in the target storage folder.
            /// </summary>
            public bool? ConflictAvoidance;
        }

        /// <summary>
        /// Asks for the file to add to a song, or to swap in (swapFile): audio picked for a swap goes in a music
        /// slot; a name a file in the folder it goes to already has is a conflict to avoid.
        /// </summary>
        private async Task<SwapProcedureResult> CheckSwapFileProcedure(Window owner, bool swapFile)
        {
            var result = new SwapProcedureResult();
            var files = await owner.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                AllowMultiple = false,
                FileTypeFilter = new List<FilePickerFileType> { FileUtils.AllSupportedTypes, FileUtils.AllSupportedAudioTypes, FilePickerFileTypes.All }
            });
            // Cancelled: Path stays null and every flag false.
            if (files.Count == 0)
                return result;
            result.Path = CommonUtils.LocalPath(files[0]);
            result.IsDirectory = Directory.Exists(result.Path);
            result.IsAudio = FilePath.DetermineFileType(result.Path) == FilePath.FILE_TYPE_AUDIO;
            result.SwapMusicFile = swapFile && result.IsAudio;
            // Folders and audio belong to the audio storage folder and everything else to the song
            // storage folder. For example, a picked song.mp3 is checked as SongAudioStoragePath +
            // "song.mp3".
            string storagePath = result.IsDirectory || result.IsAudio ? CoreConfig.SongAudioStoragePath : CoreConfig.SongStoragePath;
            result.ConflictAvoidance = System.IO.File.Exists(storagePath + CommonUtils.GetFileName(result.Path));
            return result;
        }

        public async Task RequestAddPath(Song song, int sectionIndex, Action<string?> pathSelectedCallback, int requester )
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // Only a request from the song editor counts as a swap.
            bool swapFile = requester == SongFilesListEditor.EDITOR_REQUESTER;
            var swapProcedureResult = await CheckSwapFileProcedure(owner, swapFile);
            
            string songStoragePath = swapProcedureResult.IsDirectory || swapProcedureResult.IsAudio ? CoreConfig.SongAudioStoragePath : CoreConfig.SongStoragePath;
            // In the add branch swapFile is false, so SwapMusicFile is false and isAudio equals
            // IsAudio.
            bool isAudio = swapProcedureResult.IsAudio && !swapProcedureResult.SwapMusicFile;
            bool isSong = !swapProcedureResult.IsDirectory;
            // A cancelled pick counts as no conflict.
            bool conflictAvoidance = swapProcedureResult.ConflictAvoidance ?? false;

            if (swapFile)
            {
                var swapFileManager = new SwapFileManager(owner, connection, libraryData);
                swapFileManager.ShowFileConflict = conflictAvoidance;
                swapFileManager.OnCompleteCallback = pathSelectedCallback;
                await swapFileManager.StartSwap(song, sectionIndex, swapProcedureResult.Path, false);
            }
            else
            {
                // The callback gets the resolved path, or null when none was returned.
                string? newPath = await FilePath.PathFromTagRelative(owner, swapProcedureResult.Path, songStoragePath, isSong, isAudio, conflictAvoidance);
                if (newPath != null)
                    pathSelectedCallback(newPath);
                else
                    pathSelectedCallback(null);
            }
        }
    }
}
