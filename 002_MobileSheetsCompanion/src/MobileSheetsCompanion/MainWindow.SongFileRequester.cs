using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        public async Task RequestAddPath(Song song, int sectionIndex, Action<string?> pathSelectedCallback, int requester )
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // Only requests from the files list editor swap a file. Every other requester resolves
            // a new path instead.
            bool swapFile = requester == SongFilesListEditor.EDITOR_REQUESTER;
            var swapProcedureResult = await CheckSwapFileProcedure(owner, swapFile);
            
            // Folders and audio both go to audio storage. Everything else goes to song storage.
            string songStoragePath = swapProcedureResult.IsDirectory || swapProcedureResult.IsAudio ? CoreConfig.SongAudioStoragePath : CoreConfig.SongStoragePath;
            // Audio that is being swapped into a music slot is handled as a song file, not as
            // audio.
            bool isAudio = swapProcedureResult.IsAudio && !swapProcedureResult.SwapMusicFile;
            bool isSong = !swapProcedureResult.IsDirectory;
            // A null answer counts as no conflict avoidance.
            bool conflictAvoidance = swapProcedureResult.ConflictAvoidance ?? false;

            if (swapFile)
            {
                var swapFileManager = new SwapFileManager(owner, bjp, bjn);
                swapFileManager.ShowFileConflict = conflictAvoidance;
                // The swap manager reports the resulting path through this callback.
                swapFileManager.OnCompleteCallback = pathSelectedCallback;
                await swapFileManager.StartSwap(song, sectionIndex, swapProcedureResult.Path, false);
            }
            else
            {
                string? newPath = await FilePath.PathFromTagRelative(owner, swapProcedureResult.Path, songStoragePath, isSong, isAudio, conflictAvoidance);
                // The callback is always invoked, with null when no path was resolved.
                if (newPath != null)
                    pathSelectedCallback(newPath);
                else
                    pathSelectedCallback(null);
            }
        }
    }
}
