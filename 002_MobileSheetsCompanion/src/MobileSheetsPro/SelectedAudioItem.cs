/*
 * Bindable description of a chosen audio item: its title, file, source and whether it is local.
 * Title, File and Source notify only when the value changes, and the first assignment always
 * notifies, even of null.
 */
namespace MobileSheetsPro
{
    public class SelectedAudioItem : BindableObject
    {
        private string mTitle;
        private string mFile;
        private string mSource;
        private bool mLocal;

        public string Title
        {
            get { return mTitle; }
            set
            {
                if(mTitle == null || !mTitle.Equals(value))
                {
                    mTitle = value;
                    onPropertyChanged("Title");
                }
            }
        }

        public string File
        {
            get { return mFile; }
            set
            {
                if(mFile == null || !mFile.Equals(value))
                {
                    mFile = value;
                    onPropertyChanged("File");
                }
            }
        }

        public string Source
        {
            get { return mSource; }
            set
            {
                if(mSource == null || !mSource.Equals(value))
                {
                    mSource = value;
                    onPropertyChanged("Source");
                }
            }
        }

        public bool Local
        {
            get { return mLocal;  }
            // Local raises no change notification, unlike the other three properties.
            set { mLocal = value; }
        }
    }
}
