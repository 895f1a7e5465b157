/*
 * Holds one file attached to a song, built on FilePath: its page order, size, modification time,
 * PDF load state, password, text display settings and fixed render size. The file has two
 * locations: the Android path recorded on the tablet, kept in _path, and a local copy in
 * _localPath, and Path reads the local one. Exists is true only once a tablet file's transfer has
 * finished and the local copy is on disk. The members at the end turn these values into file-list
 * labels: a type name, an icon, a size text and a date in the current culture.
 */
using System;

namespace MobileSheetsPro
{
    public class SongFile : FilePath
    {
        /// <summary>
        /// The file types as the display engine compares FileType.
        /// </summary>
        public static class SongType
        {
            public const int Text = FILE_TYPE_TEXT;
        }

        /// <summary>
        /// The most lines a text page holds (0: as many as fit).
        /// </summary>
        public int MaxLines { get; set; } = 0;

        /// <summary>
        /// The negative constants are load states that DocumentId holds in place of an ID; it
        /// starts at PDF_NOT_INITIALIZED, and ClearData resets it to that value.
        /// </summary>
        public const int PDF_INVALID_PASSWORD = -10;
        public const int PDF_AWAITING_PASSWORD = -4;
        public const int PDF_NOT_INITIALIZED = -3;
        public const int PDF_NO_SLOTS_AVAILABLE = -2;
        public const int PDF_FAILED_TO_LOAD = -1;
        public const int PDF_LOADED = 0;

        public int NumOfSourceFilePages { get; set; }
        public int Hash { get; set; }
        public int FixedWidth { get; set; } // For OpenSong Song Render and HTML
        /// <summary>
        /// HasPageSize needs both FixedWidth and FixedHeight above zero; when either is zero,
        /// text-based files fall back to UseTextScaling.
        /// </summary>
        public int FixedHeight { get; set; }
        public bool NeedsUpdates {  get; set; }
        /// <summary>The song the file belongs to, when known.</summary>
        public Song? Parent { get; set; }
        /// <summary>
        /// Chains to the full constructor with a file size and modification time of 0, so
        /// HasChanged is true for any nonzero date until LastModified is set.
        /// </summary>
        public SongFile(string path, int source, int fileType, string pages, int numSourceFilePages, int hash,
            int fixedWidth, int fixedHeight) :
            this(path, source, fileType, pages, 0, 0, numSourceFilePages, hash, fixedWidth, fixedHeight)
        {

        }

        /// <summary>The page order a file gets when the one given is not valid: its first page.</summary>
        public const string DEFAULT_LAYOUT = "1";

        protected int _id = -1;
        protected long _fileSize = 0;
        protected long _lastModified = 0;
        /// <summary>
        /// Stays PDF_NOT_INITIALIZED until a loader stores a result in DocumentId.
        /// </summary>
        protected int _documentId = PDF_NOT_INITIALIZED; // Pdf document ID
        protected CustomPageOrder _pageOrder = null;
        protected TextDisplaySettings _displaySettings = null;
        protected string _password = "";

        /// <summary>
        /// New files count as coming from the tablet, so Exists stays false until TransferComplete
        /// is set, even if the local file is already present.
        /// </summary>
        protected bool _fromTablet = true;
        protected bool _transferComplete = false;
        protected string _localPath = "";

        /// <summary>
        /// Leaves _pageOrder null, so GetPage, NumPages and SetPageOrder throw until a page order
        /// is assigned.
        /// </summary>
        protected SongFile()
        {

        }
        public SongFile(string path, int source, int fileType, string pages, long fileSize, long lastModified, 
            int numSourceFilePages, int hash, int fixedWidth, int fixedHeight) : base(path, source, fileType)
        {
            _fileSize = fileSize;
            // The pages string is handed to CustomPageOrder, which works out the page sequence
            // that GetPage and NumPages read.
            _pageOrder = new CustomPageOrder(pages);
            _lastModified = lastModified;
            NumOfSourceFilePages = numSourceFilePages;
            Hash = hash;
            FixedWidth = fixedWidth;
            FixedHeight = fixedHeight;
        }

        public SongFile(SongFile file)
        {
            // Path returns the source's local path, so this first sets _path to that; the next
            // line then overwrites _path with the source's Android path, and _localPath is copied
            // further down.
            _path = file.Path;
            AndroidPath = file.AndroidPath;
            _source = file.Source;
            _type = file.FileType;
            _fileSize = file._fileSize;
            // Builds a separate CustomPageOrder object from the source's, so a later SetPageOrder
            // on this copy calls a different object than the source's.
            _pageOrder = new CustomPageOrder(file._pageOrder);
            _lastModified = file._lastModified;
            _password = file.Password;
            _id = file.Id;
            // When the source has no settings, the copy keeps null, and ApplyTextDisplaySettings
            // creates them on first use.
            if(file._displaySettings != null)
            {
                // Rendered documents (HTML and OpenSong) will have their own settings
                _displaySettings = file._displaySettings.Clone();
            }
            _documentId = file.DocumentId;
            _localPath = file._localPath;
            _fromTablet = file._fromTablet;
            _transferComplete = file._transferComplete;
            NeedsUpdates = file.NeedsUpdates;

            NumOfSourceFilePages = file.NumOfSourceFilePages;
            Hash = file.Hash;
            FixedWidth = file.FixedWidth;
            FixedHeight = file.FixedHeight;
        }

        /// <summary>
        /// NumPages, GetPage and SetPageOrder dereference _pageOrder, so they throw after this
        /// call.
        /// </summary>
        public void ClearData()
        {
            _documentId = PDF_NOT_INITIALIZED;
            _pageOrder = null;
            _displaySettings = null;
        }

        public void SetFileType(int fileType)
        {
            _type = fileType;
        }

        /// <summary>
        /// Passes the index straight to the page order, so what the index means and how
        /// out-of-range values are handled is up to CustomPageOrder.
        /// </summary>
        public int GetPage(int index)
        {
            return _pageOrder.GetPage(index);
        }

        public int NumPages
        {
            get
            {
                return _pageOrder.PageCount;
            }
        }

        public CustomPageOrder PageOrder
        {
            get
            {
                return _pageOrder;
            }
        }
        public void SetPageOrder(string pageOrder)
        {
            _pageOrder.SetPageOrder(pageOrder);
        }
        public long FileSize
        {
            get
            {
                return _fileSize;
            }
            set
            {
                _fileSize = value;
            }
        }

        /// <summary>
        /// Any difference counts as a change, whether the new date is earlier or later.
        /// </summary>
        public bool HasChanged(long modifiedDate)
        {
            return _lastModified != modifiedDate;
        }

        public long LastModified
        {
            get
            {
                return _lastModified;
            }
            set
            {
                _lastModified = value;
            }
        }

        public int DocumentId
        {
            get
            {
                return _documentId;
            }
            set
            {
                _documentId = value;
            }
        }

        /// <summary>
        /// True for a text-based file that has no fixed page size, for example FixedWidth 800 with
        /// FixedHeight 0.
        /// </summary>
        public bool UseTextScaling
        {
            get => IsTextBased && !HasPageSize;
        }

        public bool HasPageSize
        {
            get => FixedWidth > 0 && FixedHeight > 0;
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        public TextDisplaySettings TextDisplaySettings
        {
            get
            {
                return _displaySettings;
            }
            set
            {
                _displaySettings = value;
            }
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

        /// <summary>
        /// Creates the settings on first use, then copies the shared values from the given settings
        /// into this file's own object instead of storing the given object itself.
        /// </summary>
        public void ApplyTextDisplaySettings(TextDisplaySettings settings, bool includeRtl)
        {
            if (_displaySettings == null)
            {
                _displaySettings = new TextDisplaySettings(-1);
            }
            _displaySettings.SetSharedSettings(settings, includeRtl);
        }

        /// <summary>
        /// Only PDF and image files can be cropped; TIFF, text and audio files cannot.
        /// </summary>
        public bool IsCroppable
        {
            get
            {
                return _type == FilePath.FILE_TYPE_PDF || _type == FilePath.FILE_TYPE_IMAGE;
            }
        }

        public bool IsFromTablet
        {
            get
            {
                return _fromTablet;
            }
            set
            {
                _fromTablet = value;
            }
        }
        public string LocalPath
        {
            get
            {
                return _localPath;
            }
            set
            {
                _localPath = value;
            }
        }

        public bool TransferComplete
        {
            get
            {
                return _transferComplete;
            }
            set
            {
                _transferComplete = value;
            }
        }

        /// <summary>
        /// The getter reads the local copy's path, while the setter writes _path, the same field
        /// AndroidPath uses; a value set here is not what Path returns afterwards.
        /// </summary>
        public override string Path
        {
            get
            {
                return _localPath;
            }
            set
            {
                _path = value;
            }
        }

        public string AndroidPath
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }
        /// <summary>
        /// A tablet file whose transfer has not finished is reported as missing; otherwise the
        /// local path is checked on disk.
        /// </summary>
        public bool Exists
        {
            get
            {
                if ((IsFromTablet && !TransferComplete) ||  !System.IO.File.Exists(_localPath))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// LastModified is read as milliseconds since this UTC epoch.
        /// </summary>
        private static readonly DateTime _gregorianEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public string LastModifiedStr
        {
            get
            {

                System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // For example, 86,400,000 ms becomes 1970-01-02 00:00 UTC, which ToLocalTime then
                // shifts to the machine's time zone.
                DateTime dateTime = _gregorianEpoch.AddTicks(_lastModified * TimeSpan.TicksPerMillisecond);
                dateTime = dateTime.ToLocalTime();

                // Builds the format from the current culture's short date and short time patterns
                // joined by one space.
                return dateTime.ToString(culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.ShortTimePattern);
            }
        }
    
        /// <summary>The file is on the tablet and can be fetched; done once its transfer completed.</summary>
        public bool IsDownloadable => IsFromTablet;
        /// <summary>
        /// Mirrors TransferComplete, so a file that is not from the tablet still reads false until
        /// the flag is set.
        /// </summary>
        public bool IsDownloaded => TransferComplete;

        /// <summary>Text files list without a page thumbnail.</summary>
        public bool HasSmallThumbnail => IsTextBased;

        /// <summary>The Material icon kind the file list shows for the file's type.</summary>
        public string Icon => IsPdf ? "FilePdfBox" : IsImage || FileType == FILE_TYPE_TIFF ? "FileImage" : IsTextBased ? "FileDocument" : FileType == FILE_TYPE_AUDIO ? "FileMusic" : "File";

        /// <summary>The file's type as the file list names it.</summary>
        public string GetTypeNameForUI()
        {
            // Audio and any other unlisted type get an empty name; the image, text and blank names
            // come from StringLoader, while the rest are fixed.
            switch (FileType)
            {
                case FILE_TYPE_PDF: return "PDF";
                case FILE_TYPE_IMAGE: return StringLoader.Get("image");
                case FILE_TYPE_TIFF: return "TIFF";
                case FILE_TYPE_TEXT: return StringLoader.Get("text");
                case FILE_TYPE_CHORD_PRO: return "ChordPro";
                case FILE_TYPE_ABC: return "ABC";
                case FILE_TYPE_BLANK: return StringLoader.Get("blank_page");
                default: return "";
            }
        }

        /// <summary>The file's size in bytes, KB or MB.</summary>
        public string GetFormattedSize()
        {
            // Uses 1024-based units and at most one decimal in the current culture's format: 1023
            // gives "1023 B", 1536 gives "1.5 KB", 1,572,864 gives "1.5 MB".
            if (_fileSize < 1024)
                return _fileSize + " B";
            if (_fileSize < 1024 * 1024)
                return (_fileSize / 1024.0).ToString("0.#") + " KB";
            return (_fileSize / (1024.0 * 1024.0)).ToString("0.#") + " MB";
        }

        /// <summary>The file's name with the extension of the type given.</summary>
        public string GetFilenameAsType(string type)
        {
            // ChangeExtension accepts the extension with or without a leading dot, and a null type
            // removes the extension.
            return System.IO.Path.ChangeExtension(Name, type);
        }
}
}
