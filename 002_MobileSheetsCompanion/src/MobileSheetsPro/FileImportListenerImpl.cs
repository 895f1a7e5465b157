/*
 * Adapts a set of delegates to the FileImporter's FileImportListener interface, so callers can
 * supply progress, cropping, song-adding, cancel and group-list behaviour as lambdas instead of a
 * subclass. Each interface method forwards its arguments to the matching delegate stored by the
 * constructor.
 */
using static MobileSheetsCompanion.FileImporter;
using System;

namespace MobileSheetsPro
{
    public class FileImportListenerImpl : FileImportListener
    {
        private Action<String, int> updateFunc;
        private Action<String> updateMsfFunc;
        private Action<String, int> onCroppingFunc;
        private Func<Song, TextDocument, GroupAddList, GroupAddList, Song> addSongFunc;
        private Action cancelFunc;
        private Func<bool> isCanceledFunc;
        private Func<GroupAddList> getGroupFunc;

        /// <summary>
        /// Any delegate may be null; the matching call then does nothing or returns a default.
        /// </summary>
        public FileImportListenerImpl(
            Action<String, int> updateFunc, 
            Action<String> updateMsfFunc, 
            Action<String, int> onCroppingFunc,
            Func<Song, TextDocument, GroupAddList, GroupAddList, Song> addSongFunc, 
            Action cancelFunc, 
            Func<bool> isCanceledFunc, 
            Func<GroupAddList> getGroupFunc)
        {
            this.updateFunc = updateFunc;
            this.updateMsfFunc = updateMsfFunc;
            this.onCroppingFunc = onCroppingFunc;
            this.addSongFunc = addSongFunc;
            this.cancelFunc = cancelFunc;
            this.isCanceledFunc = isCanceledFunc;
            this.getGroupFunc = getGroupFunc;
        }

        public void UpdateProgress(string fileName, int totalSum) => updateFunc?.Invoke(fileName, totalSum);

        public void UpdateMsfProgress(string message) => updateMsfFunc?.Invoke(message);

        public void OnCropping(string fileName, int totalSum) => onCroppingFunc?.Invoke(fileName, totalSum);

        /// <summary>
        /// With a null addSongFunc this returns null rather than the song passed in.
        /// </summary>
        public Song AddSongToDatabase(Song song, TextDocument doc, GroupAddList groupList, GroupAddList pdfGroups) => addSongFunc?.Invoke(song, doc, groupList, pdfGroups);

        public void Cancel() => cancelFunc?.Invoke();

        /// <summary>
        /// A missing cancel check reads as not canceled.
        /// </summary>
        public bool IsCanceled() => isCanceledFunc != null ? isCanceledFunc.Invoke() : false;

        /// <summary>
        /// Returns null when no group provider was given.
        /// </summary>
        public GroupAddList GetGroupList() => getGroupFunc?.Invoke();
    }
}
