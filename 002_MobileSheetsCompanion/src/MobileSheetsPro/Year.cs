using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileSheetsPro
{
    public class Year : SongGroup, IComparable<Year>
    {
        /// <summary>
        /// Year name.
        /// </summary>
        public string _name;

        /// <summary>
        /// Constructor used for cloning.
        /// </summary>
        /// <param name="a">Year ID</param>
        /// <see cref="CloneGroup"/>
        private Year(int a)
        {
            // Sets _id directly instead of going through base(id). CloneGroup then copies the
            // name, songs and sort settings.
            _id = a;
        }

        /// <summary>
        /// Constructor used for creating a Year from the database. 
        /// Also adds songs given the songIds and songMapping.
        /// </summary>
        /// <param name="id">Year ID in database</param>
        /// <param name="name">Name of Year</param>
        /// <param name="songIds">Year song IDs</param>
        /// <param name="songMapping">List of all songs in database</param>
        public Year(int id, string name, List<int> songIds, SparseArray<Song> songMapping) : base(id)
        {
            _name = name;

            var added = new SparseBooleanArray();
            // Duplicate song IDs are added only once, and IDs missing from songMapping are skipped
            // without error.
            foreach (int songId in songIds)
            {
                Song song = null;
                if (songMapping.TryGetValue(songId, out song)
                    && !added.ContainsKey(songId))
                {
                    _songs.Add(song);
                    // Links the song back to this year so the relation is kept from both sides.
                    song.AddYear(this);
                    added[songId] = true;
                }
            }

            // This does nothing for Year; the sortable value is always the name.
            GenerateSortableValue();
        }

        /// <summary>
        /// Constructor used for creating new Year.
        /// </summary>
        /// <param name="id">Year ID in database</param>
        /// <param name="name">Name of Year</param>
        public Year(int id, string name) : base(id)
        {
            _name = name;
            GenerateSortableValue();
        }

        /// <summary>
        /// Name of Year.
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// Comparison used for sorting in alphabetical order by name.
        /// </summary>
        /// <param name="another"></param>
        /// <returns></returns>
        public int CompareTo(Year another)
        {
            // Order depends only on the name, so years are compared as text, not as numbers.
            return LibraryConfig.Compare(_name, another.Name);
        }

        #region Overrides
        /// <summary>
        /// Name of the group type. (Year)
        /// </summary>
        public override string GroupName { get => StringLoader.Get(StringLookup.Decode(64504)).ToLower(CoreConfig.Locale); }

        /// <summary>
        /// Sets the Year name.
        /// </summary>
        /// <param name="value"></param>
        public override void SetGroupValue(string value)
        {
            _name = value;
        }

        /// <summary>
        /// Year does not support sortable value, so name is returned.
        /// </summary>
        /// <returns>Year name</returns>
        public override string GetSortableValue()
        {
            return _name;
        }

        /// <summary>
        /// Year does not support sortable value, so name is returned.
        /// </summary>
        /// <returns>Year name</returns>
        public override string GetNonSortableValue()
        {
            return _name;
        }

        /// <summary>
        /// Year name.
        /// </summary>
        /// <returns>Year name</returns>
        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Database columns used by Year.
        /// </summary>
        public static DbColumnList _dbList = new DbColumnList(StringLookup.Decode(64499),
            StringLookup.Decode(64493),
            StringLookup.Decode(64488),
            StringLookup.Decode(64485),
            StringLookup.Decode(64410),
            StringLookup.Decode(64403));
        /// <summary>
        /// Every Year returns this same static column list.
        /// </summary>
        public override DbColumnList DbList { get { return _dbList; } }
        public override int GroupId { get => GROUP_ID_YEAR; }

        /// <summary>
        /// Year is not sortable.
        /// </summary>
        public override void ClearSortableValue()
        {
        }
        /// <summary>
        /// Year is not sortable.
        /// </summary>
        public override void GenerateSortableValue()
        {
        }
        /// <summary>
        /// Year is not sortable.
        /// </summary>
        public override void SetSortableValue(string value)
        {
        }
        #endregion

        /// <summary>
        /// Makes a copy of this year and returns it. Used for thread safety,
        /// where thread operates on a copy instead of the real object to 
        /// prevent modification outside of specified settings. Avoids
        /// locking inside methods and potentially creating larger locking bottlenecks.
        /// </summary>
        /// <returns>A clone copy of this year.</returns>
        /// <see cref="Year(int)"/>
        public override SongGroup CloneGroup()
        {
            var clone = new Year(_id);
            clone.Name = Name;
            // The clone shares the same Song objects but does not call AddYear, so the songs still
            // point only to the original year.
            clone.Songs.AddRange(_songs);

            // Keep overridden sorts in clone for library.
            clone.SortBy = _sortBy;
            clone.Ascending = _ascending;
            clone.CreationDate = _creationDate;
            clone.LastModified = _lastModified;

            // A null list means no sorted order exists, so the clone also keeps null.
            if (_sortedList != null)
            {
                // A new list lets the clone be reordered without changing the original's order.
                // The songs inside are still shared.
                clone.SortedList = new List<Song>(_sortedList);
            }

            if (_shuffledList != null)
            {
                // This is copied the same way as the sorted list, so shuffling the clone does not
                // touch the original.
                clone._shuffledList = new List<Song>(_shuffledList);
            }

            return clone;
        }
    }
}
