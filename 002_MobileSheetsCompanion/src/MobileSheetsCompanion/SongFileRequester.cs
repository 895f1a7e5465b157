using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    /// <summary>Whoever asked the tablet for a song's files; told as each file arrives.</summary>
    public interface SongFileRequester
    {
        void OnFileTransferred(Song song, int index);
    }
}
