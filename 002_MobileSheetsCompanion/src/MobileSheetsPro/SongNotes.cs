/*
 * Keeps the notes text for one song together with how it is shown: whether it opens when the song
 * loads, how long it stays (0 waits for a tap, otherwise a number of seconds), its text size and
 * its alignment. Text size and alignment default to the DisplayConfig values in effect when the
 * object is built. Clone and Equals let callers copy notes and tell whether they were edited.
 */
namespace MobileSheetsPro
{
    public class SongNotes
    {
        public const int DISPLAY_TIME_TAP = 0;

        protected int _id = -1;
        protected int _songId = -1;
        protected string _notes;
        protected bool _showOnLoad = false;
        protected int _displayTime = DISPLAY_TIME_TAP; // 0 = Tap, > 0 = seconds
        protected int _textSize = DisplayConfig.SongNotesTextSize;
        protected int _textAlignment = DisplayConfig.SongNotesTextAlignment;

        public SongNotes()
        {
            _notes = "";
        }

        public SongNotes(int id, int songId, string notes, bool showOnLoad, int displayTime, int textSize, int textAlignment)
        {
            _id = id;
            _songId = songId;
            _notes = notes;
            _showOnLoad = showOnLoad;
            _displayTime = displayTime;
            _textSize = textSize;
            _textAlignment = textAlignment;

            // A null text is replaced with an empty string, which Equals relies on when it reads
            // Notes.Length.
            if(_notes == null)
            {
                _notes = "";
            }
        }

        public SongNotes Clone()
        {
            return new SongNotes(_id, _songId, _notes, _showOnLoad, _displayTime, _textSize, _textAlignment);
        }

        public bool Equals(SongNotes notes)
        {
            // Two notes with empty text count as equal whatever their other settings, and a null
            // argument equals notes whose text is empty; Id and SongId are never compared.
            if((notes == null || notes.Notes.Length == 0) && Notes.Length == 0)
            {
                return true;
            }
            return notes != null && _notes.Equals(notes.Notes) && 
                _showOnLoad == notes.ShowOnLoad &&
                _displayTime == notes.DisplayTime &&
                _textAlignment == notes.TextAlignment &&
                _textSize == notes.TextSize;
        }
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public int SongId
        {
            get
            {
                return _songId;
            }
            set
            {
                _songId = value;
            }
        }

        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = value;
            }
        }

        public bool ShowOnLoad
        {
            get
            {
                return _showOnLoad;
            }
            set
            {
                _showOnLoad = value;
            }
        }

        public int DisplayTime
        {
            get
            {
                return _displayTime;
            }
            set
            {
                _displayTime = value;
            }
        }
        public int TextSize
        {
            get
            {
                return _textSize;
            }
            set
            {
                _textSize = value;
            }
        }
        public int TextAlignment
        {
            get
            {
                return _textAlignment;
            }
            set
            {
                _textAlignment = value;
            }
        }
    }
}
