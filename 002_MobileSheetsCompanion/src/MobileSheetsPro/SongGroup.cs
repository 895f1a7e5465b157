using System;
using System.Collections.Generic;

namespace MobileSheetsPro;

/// <summary>
/// Groups or categorizes a list of Songs by an attribute.
/// </summary>
public abstract partial class SongGroup : Sortable
{
    // The following constants refer to the database representation of each type of group except for custom groups.
    // The values are used in an enum, so don't change existing values. Any group types added must remain in this order.
    public const int GROUP_ID_SETLIST = 0;
    public const int GROUP_ID_COLLECTION = 1;
    public const int GROUP_ID_ARTIST = 2;
    public const int GROUP_ID_ALBUM = 3;
    public const int GROUP_ID_GENRE = 4;
    public const int GROUP_ID_KEY = 5;
    public const int GROUP_ID_SRC_TYPE = 6;
    public const int GROUP_ID_CUSTOM_GROUP = 7;
    public const int GROUP_ID_COMPOSER = 8;
    public const int GROUP_ID_SIGNATURE = 9;
    public const int GROUP_ID_YEAR = 10;

    public const int SORT_GROUP_MANUAL = 0;
    public const int SORT_GROUP_ALPHA = 1;
    public const int SORT_GROUP_SHUFFLE = 2;
    public const int SORT_GROUP_DATE_CREATED = 3;
    public const int SORT_GROUP_LAST_MODIFIED = 4;
    public const int SORT_GROUP_NUMERICALLY = 5;

    public abstract string GroupName { get; }
    public abstract int GroupId { get; }
    public abstract DbColumnList DbList { get; }

    /// <summary>
    /// Sets a value, usually from the database. The value will form the title of the list.
    /// Call this method when cloning or loading from a database. 
    /// </summary>
    /// <param name="value">The value to set, which will become part of the title.</param>
    public abstract void SetGroupValue(string value);

    /// <summary>
    /// Sets a value by eliminating words that will not help when sorting alphabetically.
    /// </summary>
    public abstract void GenerateSortableValue();
    /// <summary>
    /// Sets the sortable value manually
    /// </summary>
    /// <param name="value">The value of this group to sort by.</param>
    public abstract void SetSortableValue(string value);
    // Gets the value to sort by
    public abstract string GetSortableValue();
    // Gets the actual value of this group item used for saving. The sortable value may not be the original value.
    public abstract string GetNonSortableValue();
    public abstract void ClearSortableValue();

    public abstract SongGroup CloneGroup();

    public bool Deleted { get; set; } = false;

    /// <summary>
    /// -1 marks a group with no database id yet.
    /// </summary>
    protected int _id = -1;
    protected List<Song> _songs = new List<Song>();
    // The sort type. Can be Manual, Alpha, Shuffled, DateCreated, LastModified
    public int _sortBy = SORT_GROUP_ALPHA;
    // Whether to sort asc or desc.
    public bool _ascending = true;
    // The date and time created
    public long _creationDate = 0;
    // The last time modified.
    public long _lastModified = 0;

    public List<Song> _sortedList = null;
    public List<Song> _shuffledList = null;

    /// <summary>
    /// Empty constructor to use while parsing database.
    /// </summary>
    public SongGroup()
    {

    }

    /// <summary>
    /// Parameter constructor when saving a new SongGroup in the database.
    /// </summary>
    /// <param name="id">The current Id in the database of this SongGroup.</param>
    public SongGroup(int id)
    {
        _id = id;
    }

    public SongGroup(int id, Song song)
    {
        _id = id;
        _songs.Add(song);
    }

    /// <summary>
    /// Gets or sets the Id of this song group.
    /// </summary>
    public virtual int Id
    {
        get => _id;
        set => _id = value;
    }

    /// <summary>
    /// Gets or sets the list of songs.
    /// </summary>
    public List<Song> Songs
    {
        get => _songs;
        set => _songs = value;
    }


    public string Value
    {
        get
        {
            return GetSortableValue();
        }
    }

    public virtual void Clear()
    {
        Songs.Clear();
        // The cached lists may be null before their first build.
        SortedList?.Clear();
        ShuffledList?.Clear();
    }
    /// <summary>
    /// Adds a song or convert to a list of songs for multiples.
    /// </summary>
    /// <param name="song">The song to add to the list.</param>
    /// <returns></returns>
    public virtual bool AddSong(Song song)
    {
        if (song == null)
            return false;

        _songs.Add(song);
        // A new song is appended to an existing shuffle rather than reshuffled in; the sorted list
        // is left as is and does not include the song.
        _shuffledList?.Add(song);

        return true;
    }

    public virtual bool AddSong(Song song, int position)
    {
        // Positions past the end append instead of throwing.
        if (position >= _songs.Count)
            _songs.Add(song);
        else
            _songs.Insert(position, song);

        // The song goes at the end of the shuffle, not at position.
        _shuffledList?.Add(song);
        return true;
    }

    public bool AddAll(List<Song> songs)
    {
        if (songs == null)
            return false;

        if (songs.Count == 0)
            return true;

        int size = songs.Count;
        for (int i = 0; i < size; i++)
        {
            Song song = songs[i];
            _songs.Add(song);
        }
        _shuffledList?.AddRange(songs);

        return true;
    }

    public virtual bool RemoveSong(Song song)
    {
        // Removes only the first matching instance from each list.
        _shuffledList?.Remove(song);
        return _songs.Remove(song);
    }

    public virtual Song RemoveSong(int index)
    {
        if (index < 0 || index >= _songs.Count)
            return null;

        Song song = _songs[index];
        _songs.RemoveAt(index);
        _shuffledList?.Remove(song);
        return song;
    }

    public bool SwapSong(int from, int to)
    {
        // Rejects equal or out-of-range indexes and leaves the list unchanged.
        if (from == to || from < 0 || to < 0 || from >= _songs.Count || to >= _songs.Count)
            return false;

        Song song = _songs[from];
        if (song != null)
        {
            // After removal, later indexes shift down by one, so to then refers to the shortened
            // list.
            _songs.RemoveAt(from);

            if (to >= _songs.Count)
                _songs.Add(song);
            else
                _songs.Insert(to, song);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets or sets the type of sort to perform on this group. Can be one of the SortType types.
    /// </summary>
    public int SortBy
    {
        get => _sortBy;
        set => _sortBy = value;
    }

    /// <summary>
    /// Gets or sets whether to sort in a ascending or descending order.
    /// </summary>
    public bool Ascending
    {
        get => _ascending;
        set => _ascending = value;
    }

    /// <summary>
    /// Gets or sets the creation date of this songs group.
    /// </summary>
    public long CreationDate
    {
        get => _creationDate;
        set => _creationDate = value;
    }

    /// <summary>
    /// Gets or sets the last modified date of this song group.
    /// </summary>
    public long LastModified
    {
        get => _lastModified;
        set => _lastModified = value;
    }

    public void SetDateCreated()
    {
        // Creation and modification times start equal, in the milliseconds returned by TimeUtils.
        _creationDate = TimeUtils.GetCurrentTimeAsMillis();
        _lastModified = _creationDate;
    }

    /// <summary>
    /// Gets or sets the sorted list.
    /// </summary>
    public List<Song> SortedList
    {
        get => _sortedList;
        set => _sortedList = value;
    }

    /// <summary>
    /// Gets the shuffled list.
    /// </summary>
    public List<Song> ShuffledList
    {
        get => _shuffledList;
    }

    public List<Song> GetSongs()
    {
        // Shuffle order is built lazily on first request and then reused, so repeated calls return
        // the same order until Shuffle runs again.
        if (_sortBy == SORT_GROUP_SHUFFLE)
        {
            if (_shuffledList == null)
                Shuffle();

            return _shuffledList;
        }
        else if (_sortBy == SORT_GROUP_ALPHA || _sortBy == SORT_GROUP_DATE_CREATED || _sortBy == SORT_GROUP_LAST_MODIFIED || _sortBy == SORT_GROUP_NUMERICALLY)
        {
            // Sorted modes return the cached list as is; it stays null until CreateSortedList or
            // GetSongListCopy has run, so callers may get null here.
            return _sortedList;
        }
        else
        {
            return _songs;
        }
    }

    /// <summary>
    /// Gets the song list based on the sort attribute, taken from the master list.
    /// </summary>
    /// <returns></returns>
    public List<Song> GetSongListCopy(SongFormatter formatter)
    {
        if (_sortBy == SORT_GROUP_SHUFFLE)
        {
            // Ensures the shuffled list exists before the copy below reads it.
            GetSongs();
        }

        if (_sortedList == null)
        {
            if (_sortBy == SORT_GROUP_ALPHA)
            {
                SortAlpha(formatter);
            }
            else if (_sortBy == SORT_GROUP_DATE_CREATED)
            {
                SortDateCreated(formatter);
            }
            else if (_sortBy == SORT_GROUP_LAST_MODIFIED)
            {
                SortLastModified(formatter);
            }
            else if (_sortBy == SORT_GROUP_NUMERICALLY)
            {
                SortNumerically(formatter);
            }
        }

        // return a copy
        var songList = new List<Song>(GetSongs());

        // Only manual order is reversed here; the date and numeric sorts apply direction inside
        // their comparisons, so reversing them again would undo it.
        if (!_ascending && _sortBy == SORT_GROUP_MANUAL)
        {
            songList.Reverse();
        }

        return songList;
    }

    public void CreateSortedList(SongFormatter formatter)
    {
        if (_sortedList == null)
        {

            if (_sortBy == SORT_GROUP_ALPHA)
            {
                SortAlpha(formatter);
            }
            else if (_sortBy == SORT_GROUP_DATE_CREATED)
            {
                SortDateCreated(formatter);
            }
            else if (_sortBy == SORT_GROUP_LAST_MODIFIED)
            {
                SortLastModified(formatter);
            }
            else if (_sortBy == SORT_GROUP_NUMERICALLY)
            {
                SortNumerically(formatter);
            }
        }
    }

    /// <summary>
    /// Shuffles this list.
    /// </summary>
    public void Shuffle()
    {
        // Reuses the existing list object so outside references see the new order.
        if (_shuffledList == null)
            _shuffledList = new List<Song>();
        else
            _shuffledList.Clear();

        _shuffledList.AddRange(_songs);
        CommonUtils.Shuffle(_shuffledList);
    }

    private ListItemContainer SetupListItemContainer(SongFormatter formatter, bool genSortable)
    {
        ListItemContainer listItemContainer = new ListItemContainer();
        listItemContainer.Ascending = _ascending;

        int size = _songs.Count;
        bool titleOnly = formatter.IsTitleOnlyField;

        for (int relativeIdx = 0; relativeIdx < size; relativeIdx++)
        {
            Song song = _songs[relativeIdx];

            if (genSortable)
            {
                // Only numeric sorting asks songs to regenerate their sortable value before
                // formatting.
                song.GenerateSortableValue();
            }

            string converted = formatter.FormatSong(song);
            ListItemObject listItem
                = new ListItemObject(converted, converted, song, song.AudioFiles != null && song.AudioFiles.Count > 0,
                    song.AudioFiles != null && song.AudioFiles.Count > 1);

            listItem.RelativeIndex = relativeIdx;
            listItem.AbsoluteIndex = relativeIdx;
            listItem.Underline = (relativeIdx < size);

            // if we have formatted titles, we can sort based on the title OR
            // if we could not create a formatted title (likely because an error occured).
            // if the user selected the "Title" converter, use that as the title. No need
            // to sort based on the unformatted title.
            if ((titleOnly == false && LibraryConfig.UseFormattedTitlesForSorting) || song.CustomSortTitle.Length > 0)
            {
                if (song.CustomSortTitle.Length > 0)
                {
                    listItem.CustomTitle = song.CustomSortTitle;
                }

                listItem.SetUseSortableValue();
            }

            listItemContainer.AddData(listItem);
        }

        return listItemContainer;
    }

    public void SortAlpha(SongFormatter formatter)
    {
        var listItemContainer = SetupListItemContainer(formatter, false);
        // Direction here comes from the container's Ascending flag, which was set during setup.
        listItemContainer.SortData();

        int size = listItemContainer.Objects.Count;
        for (int relativeIdx = 0; relativeIdx < size; relativeIdx++)
        {
            ListItemObject listItem = listItemContainer.Objects[relativeIdx];
            listItem.RelativeIndex = relativeIdx;
            listItem.AbsoluteIndex = relativeIdx;
            listItem.Underline = (relativeIdx < size);
        }

        _sortedList = CommonUtils.GetSongList(listItemContainer.Objects);
    }

    public void SortNumerically(SongFormatter formatter)
    {
        var listItemContainer = SetupListItemContainer(formatter, true);

        // The ascending flag is passed into the comparison, so direction is applied during the
        // sort.
        listItemContainer.Objects.TimSort(new NumericComparison(0, true, _ascending));

        // relabel the position values
        int size = listItemContainer.Objects.Count;
        for (int relativeIdx = 0; relativeIdx < size; relativeIdx++)
        {
            ListItemObject listItem = listItemContainer.Objects[relativeIdx];
            listItem.RelativeIndex = relativeIdx;
            listItem.AbsoluteIndex = relativeIdx;
            listItem.Underline = (relativeIdx < size);
        }

        _sortedList = CommonUtils.GetSongList(listItemContainer.Objects);
    }

    protected void SortWithComparison(SongFormatter formatter, Comparison<ListItemObject> comparison,
        bool useCreationDate)
    {
        var listItemContainer = SetupListItemContainer(formatter, false);

        foreach (ListItemObject listItem in listItemContainer.Objects)
        {
            Sortable data = listItem.Data;
            if (data == null)
                continue;

            // Data is assumed to be a Song here; any other Sortable would make song null and fail
            // on the next call.
            Song song = data as Song;
            if (useCreationDate)
            {
                // Prefixes the formatted date onto the display title; ordering itself comes from
                // the comparison, not from this text.
                listItem.Title = song.GetFormattedDateCreated(ConversionModel.GetMidDateFormat()) + listItem.Title;
            }
            else
            {
                listItem.Title = song.GetFormattedLastModified(ConversionModel.GetMidDateFormat()) + listItem.Title;
            }
        }

        listItemContainer.Objects.TimSort(comparison);

        int size = listItemContainer.Objects.Count;
        for (int relativeIdx = 0; relativeIdx < size; relativeIdx++)
        {
            ListItemObject listItem = listItemContainer.Objects[relativeIdx];
            listItem.RelativeIndex = relativeIdx;
            listItem.AbsoluteIndex = relativeIdx;
            listItem.Underline = (relativeIdx < size);
        }

        _sortedList = CommonUtils.GetSongList(listItemContainer.Objects);
    }

    public void SortDateCreated(SongFormatter formatter)
    {
        SortWithComparison(formatter, (a, b) => DateCreatedComparison(a, b), true);
    }

    public void SortLastModified(SongFormatter formatter)
    {
        SortWithComparison(formatter, (a, b) => LastModifiedComparison(a, b), false);
    }

    private int DateCreatedComparison(ListItemObject lhs, ListItemObject rhs)
    {
        Sortable a = lhs.Data;
        Sortable b = rhs.Data;
        // Items without a song sort after those with one.
        if (a == null)
            return 1;

        if (b == null)
            return -1;

        Song songA = (Song)a;
        Song songB = (Song)b;
        int value = 0;
        // Equal timestamps return 0 so the stable TimSort keeps their existing order.
        if (songA.DateCreated == songB.DateCreated)
        {
            return 0;
        }
        else if (songA.DateCreated < songB.DateCreated)
        {
            value = -1;
        }
        else if (songA.DateCreated > songB.DateCreated)
        {
            value = 1;
        }

        int direction = _ascending ? 1 : -1;
        // Negating puts newer songs first when ascending; descending flips it back to oldest
        // first. For example, 200 against 100 gives value 1, returned as -1, so 200 sorts before
        // 100.
        return (-1 * value) * direction; // reverse order to get recently created first
    }

    private int LastModifiedComparison(ListItemObject lhs, ListItemObject rhs)
    {
        Sortable a = lhs.Data;
        Sortable b = rhs.Data;
        if (a == null)
            return 1;

        if (b == null)
            return -1;

        Song songA = (Song)a;
        Song songB = (Song)b;
        int value = 0;
        if (songA.LastModified == songB.LastModified)
        {
            return 0;
        }
        else if (songA.LastModified < songB.LastModified)
        {
            value = -1;
        }
        else if (songA.LastModified > songB.LastModified)
        {
            value = 1;
        }

        int direction = _ascending ? 1 : -1;
        // Same inversion as the creation-date comparison: newer songs first when ascending.
        return (-1 * value) * direction; // reverse order to get recently modified first
    }

    /// <summary>
    /// Whether the same song can exist in multiple instances in this group.
    /// </summary>
    public virtual bool AllowsDuplicateSongs
    {
        get => false;
    }

    public string GetFormattedCreationDate(string format)
    {
        return TimeUtils.GetFormattedString(format, _creationDate);
    }

    public string GetFormattedLastModified(string format)
    {
        return TimeUtils.GetFormattedString(format, _lastModified);
    }

    /// <summary>
    /// Gets the number of instances of the given song.
    /// </summary>
    /// <param name="song">The instance to find in the list</param>
    /// <param name="stopAfterOne">Whether to stop after finding two instances.</param>
    /// <returns>The number of times this occurs in this group.</returns>
    public int NumInstances(Song song, bool stopAfterOne)
    {
        int num = 0;
        foreach (Song existing in _songs)
        {
            // Compares references, so two equal but distinct Song objects count separately.
            if (existing == song)
            {
                num++;
            }

            // Stops once two matches are found, which is enough to tell whether a duplicate
            // exists; without stopAfterOne it counts every instance.
            if (num > 1 && stopAfterOne)
            {
                return num;
            }
        }

        return num;
    }

    /// <summary>
    /// Replaces this group's contents with copies of the other group's lists; a null list in the
    /// source leaves a null list here, so a stale cache is never kept.
    /// </summary>
    public void CopySongs(SongGroup group)
    {
        _songs.Clear();
        _songs.AddRange(group.Songs);

        if (group.SortedList == null)
        {
            _sortedList = null;
        }
        else
        {
            if (_sortedList == null)
            {
                _sortedList = new List<Song>();
            }

            _sortedList.Clear();
            _sortedList.AddRange(group.SortedList);
        }

        if (group.ShuffledList == null)
        {
            _shuffledList = null;
        }
        else
        {
            if (_shuffledList == null)
            {
                _shuffledList = new List<Song>();
            }

            _shuffledList.Clear();
            _shuffledList.AddRange(group.ShuffledList);
        }
    }

    public bool HasSongsNeedingInit
    {
        get
        {
            foreach (Song song in _songs)
            {
                if (!song.TableValuesInitialized)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
