/*
 * Represents a named group of songs. DEFAULT_SIGNATURES and the database column list are static
 * tables shared by every instance. The list-based constructor resolves song ids through a mapping
 * and links each song back to this signature. Sorting, display and the group value all use the
 * name directly, so the sortable-value hooks have nothing to store. CloneGroup builds a copy
 * through the private id-only constructor.
 */
using System;
using System.Collections.Generic;

namespace MobileSheetsPro
{
    /// <summary>
    /// Ordering compares the names through LibraryConfig.Compare.
    /// </summary>
    public class Signature : SongGroup, IComparable<Signature>
    {
        //Default Signatures
        public static string[] DEFAULT_SIGNATURES = { StringLookup.a(11796), StringLookup.a(11792), StringLookup.a(11788), StringLookup.a(11784), StringLookup.a(11780), StringLookup.a(11776), StringLookup.a(11836), StringLookup.a(11832), StringLookup.a(11828), StringLookup.a(11824), StringLookup.a(11820) };

        //DB Columns
        public static DbColumnList _dbList = new DbColumnList(
            StringLookup.a(11815),
            StringLookup.a(11997),
            StringLookup.a(11992),
            StringLookup.a(11989),
            StringLookup.a(11974),
            StringLookup.a(12026)
            );

        /// <summary>
        /// The single value behind ToString, the sortable and non-sortable values, and
        /// SetGroupValue.
        /// </summary>
        protected string _name;

        //Used for mapping
        private Signature(int id)
        {
            // This constructor does not pass the id to a base constructor, so it assigns _id
            // itself. CloneGroup is its only caller in this class and fills in the remaining
            // fields.
            this._id = id;
        }

        /// <summary>
        /// Ids not found in songMapping are skipped, and repeated ids are added only once. Example:
        /// ids [4, 4, 9] with only 4 mapped give one song, and AddSignature runs once on it.
        /// </summary>
        public Signature(int id, string name, List<int> songIds, Dictionary<int, Song> songMapping) : base(id)
        {
            _name = name;

            //Find songs
            SparseBooleanArray dupeCheck = new SparseBooleanArray();
            foreach (int songId in songIds)
            {
                Song song = null;
                if (songMapping.TryGetValue(songId, out song) && !dupeCheck.ContainsKey(songId))
                {
                    _songs.Add(song);
                    song.AddSignature(this);
                    dupeCheck[songId] = true;
                }
            }
            // Shrinks the list's capacity to its final count once all songs are added.
            _songs.TrimExcess();
            GenerateSortableValue();
        }

        public Signature(int id, string name) : base(id)
        {
            _name = name;
            GenerateSortableValue();
        }

        public Signature(int id, string name, Song song) : base(id, song)
        { //When Initializing from just 1 song
            _name = name;
            GenerateSortableValue();
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int CompareTo(Signature another)
        {
            return LibraryConfig.Compare(_name, another._name);
        }

        public override string ToString()
        {
            return _name;
        }

        public override string GetNonSortableValue()
        {
            return _name;
        }

        public override string GetSortableValue()
        {
            return _name;
        }

        public override string GroupName
        {
            // The localized label is lowercased with CoreConfig.Locale, so the result follows the
            // configured locale rather than the system culture.
            get { return StringLoader.Get(StringLookup.a(11800)).ToLower(CoreConfig.Locale); }
        }

        public override void SetGroupValue(string value)
        {
            _name = value;
        }

        public override DbColumnList DbList
        {
            get
            {
                return _dbList;
            }
        }

        public override int GroupId
        {
            get
            {
                return GROUP_ID_SIGNATURE;
            }
        }

        public override void ClearSortableValue()
        {
            //don't need to do anything, sortable value is the name always.
        }

        public override void GenerateSortableValue()
        {
            //don't need to do anything, sortable value is the name always.
        }

        public override void SetSortableValue(string value)
        {
            //don't need to do anything, sortable value is the name always.
        }

        /// <summary>
        /// The clone holds the same Song objects, but those songs are not linked back to it through
        /// AddSignature. The sorted and shuffled lists are copied into new lists only when they
        /// exist, so later reordering of the clone leaves the original untouched.
        /// </summary>
        public override SongGroup CloneGroup()
        {
            Signature clone = new Signature(_id);

            clone.Name = this.Name;
            clone.Songs.AddRange(this._songs);
            clone.SortBy = _sortBy;
            clone.Ascending = _ascending;
            clone.CreationDate = _creationDate;
            clone.LastModified = _lastModified;

            if (_sortedList != null)
            {
                clone.SortedList = new List<Song>(_sortedList);
            }
            if (_shuffledList != null)
            {
                clone._shuffledList = new List<Song>(_shuffledList);
            }

            return clone;
        }
    }
}
