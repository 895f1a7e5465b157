/*
 * Adapts a delegate to SongFileRequester, so OnFileTransferred passes each song and its index on
 * to the action supplied at construction.
 */
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    public class SongFileRequestListener : SongFileRequester
    {
        System.Action<MobileSheetsPro.Song, int> OnFileTransferredAction;

        public SongFileRequestListener(System.Action<MobileSheetsPro.Song, int> onFileTransferred)
        {
            OnFileTransferredAction = onFileTransferred;
        }

        public void OnFileTransferred(MobileSheetsPro.Song song, int index)
        {
            // A null action makes this call do nothing.
            OnFileTransferredAction?.Invoke(song, index);
        }
    }
}
