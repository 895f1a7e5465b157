/*
 * Holds one album: a title plus the songs it groups, with a cached sort key derived from the
 * title. Loading resolves stored song ids through a map to Song objects, drops unknown and
 * repeated ids, and registers the album on each song it keeps. The sort key is rebuilt only when
 * the title or the two LibraryConfig flags it depends on have changed. CloneGroup copies all of
 * this state by hand through a private constructor.
 */
namespace MobileSheetsPro;

public class Album : SongGroup, System.IComparable<Album>
{
    private string _title;

    public static DbColumnList _dbList = new(ColId, ColTitle, ColSongs,
        ColSortType, ColCreateDate, ColModifyId);

    /// <summary>
    /// The cached sort key plus the title and the two LibraryConfig flags it was built from.
    /// GenerateSortableValue compares against these to decide whether it can skip rebuilding.
    /// </summary>
    protected string _sort_cache = "";
    protected string _sort_previousName = "";
    protected bool _sort_previousSortIgnore = false;
    protected bool _sort_previousNormalizeCharacters = false;

    /// <summary>
    /// Used only by CloneGroup. It sets _id itself instead of passing it to base(id), and leaves
    /// the title and songs for the caller to fill.
    /// </summary>
    private Album(int id)
    {
        _id = id;
    }

    /// <summary>
    /// For DB loading
    /// </summary>
    /// <param name="id"></param>
    /// <param name="title"></param>
    /// <param name="songList"></param>
    public Album(int id, string title, List<int> songList, Dictionary<int, Song> songMapping) : base(id)
    {
        _title = title;

        SparseBooleanArray processed = new();

        // For songList [4, 7, 4, 9] where songMapping holds 4 and 7, _songs ends up as [4, 7]. The
        // second 4 is skipped as already processed and 9 is skipped as unmapped. A failure on one
        // id moves on to the next.
        foreach (var songId in songList)
        {
            try
            {
                if (!songMapping.TryGetValue(songId, out var song) || processed.ContainsKey(songId))
                    continue;

                _songs.Add(song);
                // Gives the Song a back-reference to this album, so both sides list each other.
                song.AddAlbum(this);
                processed[songId] = true;
            }
            catch (Exception)
            {
            }
        }

        _songs.TrimExcess();
        GenerateSortableValue();
    }

    /// <summary>
    /// For first creation
    /// </summary>
    /// <param name="id"></param>
    /// <param name="title"></param>
    public Album(int id, string title) : base(id)
    {
        _title = title;
        GenerateSortableValue();
    }

    /// <summary>
    /// Builds the song ids, each followed by SEPARATOR_OUTER, then removes the final character of
    /// the result.
    /// </summary>
    public string SongsAsString
    {
        get
        {
            var songs = "";
            foreach (var song in _songs)
            {
                songs += song.Id + SEPARATOR_OUTER;
            }

            if (songs.Length > 1)
            {
                songs = songs.Remove(songs.Length - 1);
            }
            return songs;
        }
    }
    
    public string Title
    {
        get => _title;
        set => _title = value;
    }

    /// <summary>
    /// Orders albums by their raw titles through LibraryConfig.Compare, not by the cached sort key.
    /// </summary>
    public int CompareTo(Album other)
    {
        return LibraryConfig.Compare(_title, other.Title);
    }

    public override string ToString()
    {
        return _title;
    }

    public override string GroupName => StringLoader.Get("label_album").ToLower();

    public override void SetGroupValue(string value)
    {
        _title = value;
    }
    
    public override string GetSortableValue()
    {
        return _sort_cache;
    }

    public override void SetSortableValue(string value)
    {
        _sort_cache = value;
    }

    public override void GenerateSortableValue()
    {
        var nonSortable = GetNonSortableValue();
        // The cache stays valid only while the title, EnableSortIgnore and NormalizeCharacters all
        // match the values recorded at the last rebuild.
        if (nonSortable.Equals(_sort_previousName) &&
            _sort_previousSortIgnore == LibraryConfig.EnableSortIgnore &&
            _sort_previousNormalizeCharacters == LibraryConfig.NormalizeCharacters) 
            return;
        _sort_cache = SortableBase.GetSortableValue(nonSortable);
        _sort_previousName = nonSortable;
        _sort_previousSortIgnore = LibraryConfig.EnableSortIgnore;
        _sort_previousNormalizeCharacters = LibraryConfig.NormalizeCharacters;
    }

    public override string GetNonSortableValue()
    {
        return _title;
    }

    public override DbColumnList DbList => _dbList;

    public override int GroupId => GROUP_ID_ALBUM;
    
    public override void ClearSortableValue()
    {
        _sort_cache = "";
        _sort_previousName = "";
        _sort_previousSortIgnore = false;
        _sort_previousNormalizeCharacters = false;
    }
    
    public override SongGroup CloneGroup()
    {
        // The song list is copied but the Song objects are shared, and AddAlbum is not called for
        // the clone. Sorted and shuffled lists get new list instances, and the sort cache state is
        // copied so the clone need not rebuild its key.
        var i = new Album(_id);
        i.Title = _title;
        i.Songs.AddRange(_songs);
        i.SortBy = _sortBy;
        i.Ascending = _ascending;
        i.CreationDate = _creationDate;
        i.LastModified = _lastModified;
        if (_sortedList != null) i.SortedList = new List<Song>(_sortedList);
        if (_shuffledList != null) i._shuffledList = new List<Song>(_shuffledList);
        i._sort_cache = _sort_cache;
        i._sort_previousName = _sort_previousName;
        i._sort_previousSortIgnore = _sort_previousSortIgnore;
        i._sort_previousNormalizeCharacters = _sort_previousNormalizeCharacters;
        return i;
    }
}
