using System.Collections.Generic;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    public partial class MainWindow
    {
        /// <summary>The tablet's music library; null until the tablet has sent it.</summary>
        public List<MusicLibraryEntry>? MusicEntries { get; set; }

        /// <summary>Asks the tablet for its music library; it arrives in MusicEntries.</summary>
        public void InitializeMusicLibrary()
        {
            if (ConnectionHandler != null && ConnectionHandler.IsConnected)
            {
                _ = ConnectionHandler.RequestMusicLibrary();
            }
        }
    }
}
