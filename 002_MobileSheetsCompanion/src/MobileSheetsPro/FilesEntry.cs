/*
 * Observable row model for one song file, holding its name, path, page label, size, icons and
 * thumbnail for binding. Name and Path notify only when the value changes; setting FullFileSource
 * fills both from the file, using empty strings for null, and FilePath reads and writes Path.
 * Every other property notifies on each assignment, even of the same value.
 */
namespace MobileSheetsPro
{
    public class FilesEntry : BindableObject
    {
        private string mName;
        private string mPath;

        public string Name
        {
            get { return mName; }

            set
            {
                // Because of the null check the first assignment always notifies, even of null,
                // and assigning null later notifies too, since Equals(null) is false.
                if (mName == null || !mName.Equals(value))
                {
                    mName = value;
                    onPropertyChanged("Name");
                }
            }
        }

        public string Path
        {
            get { return mPath; }
            set
            {
                if (mPath == null || !mPath.Equals(value))
                {
                    mPath = value;
                    onPropertyChanged("Path");
                }
            }
        }
    
        public const string DOWNLOAD_ICON = "Download";

        private SongFile mFullFileSource;
        private string mPageLabel;
        private string mFileSize;
        private string mIcon;
        private string mSubIcon;
        private bool mHighlightFilename;
        private bool mIsSmallThumbnail;
        private bool mSubIconVisible;
        private Avalonia.Media.Imaging.Bitmap? mThumbnailSource;

        /// <summary>The song file the entry shows; its name and path fill Name and Path.</summary>
        public SongFile FullFileSource
        {
            get { return mFullFileSource; }
            set
            {
                mFullFileSource = value;
                // A null source clears Name and Path to "", each notifying only if it changed,
                // before FullFileSource itself notifies.
                Name = value?.Name ?? "";
                Path = value?.Path ?? "";
                onPropertyChanged("FullFileSource");
            }
        }

        public string FilePath
        {
            get { return Path; }
            set { Path = value; }
        }

        public string PageLabel { get { return mPageLabel; } set { mPageLabel = value; onPropertyChanged("PageLabel"); } }
        public string FileSize { get { return mFileSize; } set { mFileSize = value; onPropertyChanged("FileSize"); } }
        public string Icon { get { return mIcon; } set { mIcon = value; onPropertyChanged("Icon"); } }
        public string SubIcon { get { return mSubIcon; } set { mSubIcon = value; onPropertyChanged("SubIcon"); } }
        public bool HighlightFilename { get { return mHighlightFilename; } set { mHighlightFilename = value; onPropertyChanged("HighlightFilename"); } }
        public bool IsSmallThumbnail { get { return mIsSmallThumbnail; } set { mIsSmallThumbnail = value; onPropertyChanged("IsSmallThumbnail"); } }
        public bool SubIconVisible { get { return mSubIconVisible; } set { mSubIconVisible = value; onPropertyChanged("SubIconVisible"); } }
        public Avalonia.Media.Imaging.Bitmap? ThumbnailSource { get { return mThumbnailSource; } set { mThumbnailSource = value; onPropertyChanged("ThumbnailSource"); } }
}
}
