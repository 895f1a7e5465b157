/*
 * Represents one source-type label as a song group: it holds the songs linked to that label and
 * the id it is stored under. The list constructor resolves song ids through a lookup and links
 * each found song once, in both directions, by adding it to the group and registering the group on
 * the song. Comparison, display and sortable values all use the raw _type string, and the
 * sortable-value hooks do nothing. CloneGroup rebuilds a copy through the private id-only
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace MobileSheetsPro
{
    public class SourceType : SongGroup, IComparable<SourceType>
    {
        /// <summary>
        /// Both the Type property and SetGroupValue write this field; it drives display, comparison
        /// and the group's stored value.
        /// </summary>
        public string _type;

        /// <summary>
        /// Sets the id directly without the base id constructor; CloneGroup uses it and copies the
        /// remaining fields itself.
        /// </summary>
        private SourceType(int a)
        {
            _id = a;
        }

        /// <summary>
        /// Ids missing from songMapping are skipped, and repeats are added once. Example: songIds
        /// {4, 4, 9} with no entry for 9 adds song 4 a single time and calls AddSourceType on it
        /// once.
        /// </summary>
        public SourceType(int id, string type, List<int> songIds, Dictionary<int, Song> songMapping) : base(id)
        {
            _type = type;
            SparseBooleanArray _addedSongIds = new SparseBooleanArray();
            foreach (int songId in songIds)
            {
                Song song = null;
                if (songMapping.TryGetValue(songId, out song) && !_addedSongIds.ContainsKey(songId))
                {
                    _songs.Add(song);
                    song.AddSourceType(this);
                    _addedSongIds[songId] = true;
                }
            }
            GenerateSortableValue();
        }

        public SourceType(int id, string type) : base(id)
        {
            _type = type;
            GenerateSortableValue();
        }

        public SourceType(int id, string type, Song song) : base(id, song)
        {
            _type = type;
            GenerateSortableValue();
        }

        /// <summary>
        /// Orders by label text through LibraryConfig.Compare rather than by id.
        /// </summary>
        public int CompareTo(SourceType another)
        {
            return LibraryConfig.Compare(_type, another._type);
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public override String ToString()
        {
            return this._type;
        }

        public override string GetNonSortableValue()
        {
            return this._type;
        }

        public override string GetSortableValue()
        {
            return this._type;
        }

        /// <summary>
        /// Localized "source" string, lowercased with the configured locale.
        /// </summary>
        public override string GroupName
        {
            get { return StringLoader.Get(Constants.SOURCE).ToLower(CoreConfig.Locale); }
        }

        public override void SetGroupValue(string value)
        {
            _type = value;
        }

        /// <summary>
        /// Static and shared by every instance; it lists the columns stored for a source type.
        /// </summary>
        public static DbColumnList _dbList = new DbColumnList(Constants._ID,
                                                              Constants.TYPE,
                                                              Constants.SYNC_ID,
                                                              Constants.DELETED,
                                                              Constants.CREATION_DATE,
                                                              Constants.LAST_MODIFIED);
        public override DbColumnList DbList { get { return _dbList; } }

        public override int GroupId { get { return GROUP_ID_SRC_TYPE; } }

        public override void ClearSortableValue() { }
        public override void GenerateSortableValue() { }
        public override void SetSortableValue(string value) { }

        /// <summary>
        /// The copy holds the same Song objects, and the songs are not told about the clone because
        /// AddSourceType is not called. The sorted and shuffled lists are copied into new lists, so
        /// reordering them in the clone leaves the original's order unchanged.
        /// </summary>
        public override SongGroup CloneGroup()
        {
            SourceType source = new SourceType(this._id);
            source.Type = this.Type;
            source.Songs.AddRange(this._songs);
            source.SortBy = this._sortBy;
            source.Ascending = this._ascending;
            source.CreationDate = this._creationDate;
            source.LastModified = this._lastModified;

            if (_sortedList != null)
            {
                source.SortedList = new List<Song>(this._sortedList);
            }
            if (_shuffledList != null)
            {
                source._shuffledList = new List<Song>(this._shuffledList);
            }
            return source;
        }
    }

}
