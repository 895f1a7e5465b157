/*
 * Represents one genre as a group of songs identified by its type text, which serves as both the
 * sortable and the display value because the sortable hooks do nothing. The list-based constructor
 * resolves song ids through a mapping, adds each song once and links the song back to this genre.
 * Genres order by LibraryConfig.Compare on their type, and CloneGroup builds a copy through the
 * id-only constructor.
 */
#nullable enable
using System;
using System.Collections.Generic;

namespace MobileSheetsPro
{
    public class Genre : SongGroup, IComparable<Genre>
    {
        public string _type;

        /// <summary>
        /// Used only by CloneGroup, which then sets every other field itself.
        /// </summary>
        private Genre(int id)
        {
            _id = id;
        }

        public Genre(int id, string type) : base(id)
        {
            _type = type;
            GenerateSortableValue();
        }

        public Genre(int id, string type, Song song) : base(id, song)
        {
            _type = type;
            GenerateSortableValue();
        }

        public Genre(int id, string type, List<int> songIds, Dictionary<int, Song> songMapping) : base(id)
        {
            _type = type;

            // load all songs for genre
            SparseBooleanArray addedIds = new SparseBooleanArray();
            foreach (int songId in songIds)
            {
                Song? song = null;
                if (songMapping.TryGetValue(songId, out song))
                {
                    if (!addedIds.ContainsKey(songId))
                    {
                        _songs.Add(song);
                        // Registers this genre on the song so that the link runs both ways.
                        song.AddGenre(this);
                        addedIds[songId] = true;
                    }
                }
            }
            GenerateSortableValue();
        }

        public int CompareTo(Genre another)
        {
            // Ordering rests on the type text alone; the id plays no part.
            return LibraryConfig.Compare(_type, another.Type);
        }

        public override string GroupName
        {
            get
            {
                // The localized genre label is lowercased on every read.
                return StringLoader.Get("STR_GENRE").ToLower();
            }
        }

        public override void SetGroupValue(string value)
        {
            // Assigns the type directly; no sortable value needs regenerating because the type
            // itself is what gets sorted.
            _type = value;
        }

        public override string GetSortableValue()
        {
            return _type;
        }

        public override string GetNonSortableValue()
        {
            return _type;
        }

        /// <summary>
        /// Static, so every genre shares one column list.
        /// </summary>
        public static DbColumnList _dbList = new DbColumnList("type", "songIds", "songs",
            LibraryConfig.KEY_NAV_BUTTONS, LibraryConfig.KEY_CREATION_DATE, LibraryConfig.KEY_LAST_MODIFIED);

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
                return GROUP_ID_GENRE;
            }
        }

        public override string ToString()
        {
            return _type;
        }

        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public override void ClearSortableValue()
        {
            // Nothing to do, because we are already non sortable
        }

        public override void GenerateSortableValue()
        {
            // Nothing to do, because we are already non sortable
        }

        public override void SetSortableValue(string value)
        {
            // Nothing to do, because we are already non sortable
        }

        public override SongGroup CloneGroup()
        {
            Genre genre = new Genre(_id);
            genre.Type = _type;
            // The clone gets its own list holding the same song objects, and those songs are not
            // given the clone as a genre.
            genre.Songs.AddRange(_songs);
            genre.SortBy = _sortBy;
            genre.Ascending = _ascending;
            genre.CreationDate = _creationDate;
            genre.LastModified = _lastModified;
            // Sorted and shuffled lists are copied only when present, so the clone's lists are
            // independent of this genre's lists.
            if (_sortedList != null)
            {
                genre.SortedList = new List<Song>(_sortedList);
            }
            if (_shuffledList != null)
            {
                genre._shuffledList = new List<Song>(_shuffledList);
            }
            return genre;
        }
    }
}
