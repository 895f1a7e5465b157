/*
 * Holds a Song and a SongFileRequester together in public fields, which the two-argument
 * constructor fills.
 */
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    public class ConnectionRequest
    {
        public Song song;
        public SongFileRequester owner;

        /// <summary>
        /// Leaves song and owner null until assigned.
        /// </summary>
        public ConnectionRequest()
        {

        }

        public ConnectionRequest(Song s, SongFileRequester o)
        {
            song = s;
            owner = o;
        }
    }
}
