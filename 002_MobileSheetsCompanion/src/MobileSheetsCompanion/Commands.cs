namespace MobileSheetsCompanion
{
    /// <summary>
    /// The tablet protocol's constants, the one place both ends take them from. Every int on the
    /// wire is big-endian, as the heartbeat writes it, and a string is a big-endian 2-byte length
    /// followed by its UTF-8 bytes.
    /// </summary>
    public static class Commands
    {
        // desktop -> tablet
        public const int REQUEST_TABLET_VERSION = 2;
        public const int HEARTBEAT_EVENT = 3;
        public const int DISCONNECT = 5;
        public const int TRANSFER_SONG_FILES = 6;
        public const int REQUEST_SONG = 7;
        public const int STOP_REQUEST = 9;
        public const int SQL_COMMANDS = 10;
        public const int DELETE_SONG_FILES = 11;
        public const int DELETE_ALL_SONG_FILES = 12;
        public const int UPDATE_SONG = 13;
        public const int STAMP_FILE = 14;
        public const int REQUEST_MUSIC_LIBRARY = 16;
        public const int SEND_TRACKS_EVENT = 18;
        public const int REQUEST_PC_VERSION = 21;
        public const int START_BACKUP = 22;
        public const int CANCEL_BACKUP = 24;
        public const int CANCEL_REQUEST = 25;
        public const int REQUEST_ADDITIONAL_INFO = 29;
        public const int FILE_EXISTS_REQUEST = 33;
        public const int STORAGE_LOCATION_REQUEST = 35;
        public const int FILES_EXIST_REQUEST = 37;
        public const int FILE_HASH_REQUEST = 40;
        public const int FILE_PAGE_COUNT_REQUEST = 43;
        public const int GET_FILE_COUNT = 47;

        // tablet -> desktop
        public const int CONNECTED = 1;
        public const int DATABASE = 4;
        public const int SONG_FILE = 8;
        public const int SETTINGS = 15;
        public const int MUSIC_LIBRARY = 17;
        public const int TRACK_PATHS = 19;
        public const int TABLET_VERSION = 20;
        public const int BACKUP_TRANSFER = 23;
        public const int BACKUP_FAILED = 26;
        public const int TRANSFER_ERRORS = 28;
        public const int ADDITIONAL_INFO = 30;
        public const int FILE_EXISTS = 34;
        public const int STORAGE_LOCATION = 36;
        public const int FILES_EXIST = 38;
        public const int RESTORE_FINISHED = 39;
        public const int FILE_HASH = 41;
        public const int RESTORE_FAILED = 42;
        public const int FILE_PAGE_COUNT = 44;
        public const int FILE_COUNT = 48;
        public const int IS_FULL_VERSION = 50;
        public const int HANDSHAKE = 12345678;

        // the parts of a BACKUP_TRANSFER frame
        public const int BACKUP_NEW_FILE = 0;
        public const int BACKUP_DATA = 1;
        public const int BACKUP_PERCENT = 2;
        public const int BACKUP_DONE = 3;

        /// <summary>Sent inside a song file's data in place of the rest of it once a cancel is taken.</summary>
        public const int CANCEL_ACKNOWLEDGED = 0x7FFFABCD;

        /// <summary>The port the Android debug bridge forwards to the tablet over USB.</summary>
        public const int USB_PORT = 16570;
    }
}
