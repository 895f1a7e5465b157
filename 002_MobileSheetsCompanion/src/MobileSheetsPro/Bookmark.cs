/*
 * Models a bookmark on a song page, holding its name, zero-based page, library flag, owning song,
 * ids and timestamps. Name, PageNum and PageNum1 raise PropertyChanged only when the stored value
 * actually changes, while the other setters assign silently. CompareTo orders bookmarks by page
 * alone.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MobileSheetsPro {
    /// <summary>
    /// Class for song bookmarks.
    /// </summary>
    public class Bookmark : SortableBase, INotifyPropertyChanged, IComparable<Bookmark> {

        int id = -1;
        string name;
        int pageNum = 0;
        bool showInLibrary = true;
        Song parentSong;
        int songId = -1;
        long creationDate = 0;
        long lastModified = 0;

        public Bookmark(int id, string name, int pageNum, int showInLibrary, Song parentSong) {
            this.id = id;
            this.name = name;
            this.pageNum = pageNum;
            // The database-style integer becomes a bool: any positive value is true, so 1 gives
            // true and 0 or -3 give false.
            this.showInLibrary = (showInLibrary > 0);
            this.parentSong = parentSong;
        }

        public int Id {
            get { return id; }
            set { id = value; }
        }

        public bool ShowInLibrary {
            get { return showInLibrary; }
            set { showInLibrary = value; }
        }

        public string Name {
            get { return name; }
            set { 
                if(name == value) { return; }
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        public int PageNum {
            get { return pageNum; }
            set { 
                if(pageNum == value) return;
                pageNum = value;
                NotifyPropertyChanged("PageNum");
            }
        }

        /// <summary>
        /// One-based view of the same field: pageNum 0 reads as 1, and setting 5 stores 4. It
        /// raises "PageNum1" rather than "PageNum", so listeners bound to PageNum are not told.
        /// </summary>
        public int PageNum1 {
            get { return pageNum + 1; }
            set {
                if (pageNum == value - 1) return;
                pageNum = value - 1;
                NotifyPropertyChanged("PageNum1");
            }
        }

        public int SongId {
            get { return songId; }
            set { songId = value; }
        }

        public Song ParentSong {
            get { return parentSong; }
            set { parentSong = value; }
        }

        public Bookmark Clone() {
            // The flag goes back to 1 or 0 for the constructor. songId, creationDate and
            // lastModified are not passed, so the clone has -1, 0 and 0; parentSong is shared by
            // reference.
            return new Bookmark(id, name, pageNum, showInLibrary ? 1 : 0, parentSong);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName) {
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from causing a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Order by page number
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(Bookmark other) {
            // Any bookmark ranks after null.
            if(other == null) { return 1; }

            if(pageNum == other.pageNum){
                return 0;
            } else if(pageNum > other.pageNum){
                return 1;
            }

            return -1;
        }

        public override string GetNonSortableValue() {
            return name;
        }

        public long CreationDate {
            get { return creationDate; }
            set { creationDate = value; }
        }

        public long LastModified {
            get { return lastModified; }
            set { lastModified = value; }
        }
    }
}
