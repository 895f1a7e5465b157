namespace MobileSheetsPro
{
    /// <summary>
    /// Raises Name and Path changes only when the value really differs.
    /// </summary>
    public class FilesEntry : BindableObject
    {
        private string mName;
        private string mPath;

        public string Name
        {
            get { return mName; }

            set
            {
                // The null check makes the first assignment always notify, even when the value is
                // null.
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
    }
}
