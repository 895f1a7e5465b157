namespace MobileSheetsPro;

/// <summary>
/// An ordered list of songs to play, which may hold the same song more than once, with the
/// notes kept for its songs and the last place played. Page numbering is in Setlist.Pages.cs.
/// </summary>
public partial class Setlist : SongGroup, IComparable<Setlist>
{
    public static DbColumnList _dbList = new DbColumnList(SetlistTable.Table, SetlistTable.Name, SetlistTable.Id,
        SetlistSongsTable.Table, SetlistSongsTable.SetlistId, SetlistSongsTable.SongId);

    private string _name;
    private string _sortableValue = "";
    private string _sortableValue_cachedName = "";
    private bool _sortableValue_cachedIgnorePrefix = false;
    private bool _sortableValue_cachedNormalizeCharacters = false;

    public int LastPage { get; set; }
    public int LastSong { get; set; }

    /// <summary>Notes per song id; null until they are read from the database.</summary>
    public SparseArray<SetlistSongNotes> SongNotesMap { get; set; }

    public override string GroupName => StringLoader.Get("setlistType").ToLower();
    public override DbColumnList DbList => _dbList;
    public override int GroupId => GROUP_ID_SETLIST;
    public override bool AllowsDuplicateSongs => true;

    public string Name
    {
        get => _name;
        set => _name = value;
    }

    public Setlist(string name)
    {
        _name = name;
        GenerateSortableValue();
    }

    /// <summary>A setlist holding one song, as the display shows a single song.</summary>
    public Setlist(Song song, string name) : base(-1, song)
    {
        _name = name;
    }

    /// <summary>
    /// For db loading. Song ids with no loaded song are skipped; a song listed twice stays twice.
    /// </summary>
    public Setlist(int id, string name, List<int> songIds, Dictionary<int, Song> songMapping, int sortBy) : base(id)
    {
        _name = name;
        _sortBy = sortBy;
        foreach (var songId in songIds)
        {
            if (!songMapping.TryGetValue(songId, out var song))
                continue;
            _songs.Add(song);
            song.AddSetlist(this);
        }
        _songs.TrimExcess();
        GenerateSortableValue();
    }

    private Setlist(int id) : base(id)
    {
    }

    public Song GetSong(int songIndex)
    {
        if (songIndex < 0 || songIndex >= _songs.Count) return null;
        return _songs[songIndex];
    }

    public int CompareTo(Setlist another)
    {
        return LibraryConfig.Compare(_sortableValue, another._sortableValue);
    }

    public override string ToString() => _name;

    public override string GetSortableValue() => _sortableValue;

    public override void SetSortableValue(string value)
    {
        _sortableValue = value;
    }

    public override void GenerateSortableValue()
    {
        string name = GetNonSortableValue();
        if (!name.Equals(_sortableValue_cachedName)
            || _sortableValue_cachedIgnorePrefix != LibraryConfig.EnableSortIgnore
            || _sortableValue_cachedNormalizeCharacters != LibraryConfig.NormalizeCharacters)
        {
            _sortableValue = SortableBase.GetSortableValue(name);
            _sortableValue_cachedName = name;
            _sortableValue_cachedIgnorePrefix = LibraryConfig.EnableSortIgnore;
            _sortableValue_cachedNormalizeCharacters = LibraryConfig.NormalizeCharacters;
        }
    }

    public override string GetNonSortableValue() => _name ?? "";

    public override void SetGroupValue(string value)
    {
        _name = value;
    }

    public override void ClearSortableValue()
    {
        _sortableValue = "";
        _sortableValue_cachedName = "";
        _sortableValue_cachedIgnorePrefix = false;
        _sortableValue_cachedNormalizeCharacters = false;
    }

    public override SongGroup CloneGroup() => CloneSetlist();

    /// <summary>A copy sharing the same songs, with its own lists and notes map.</summary>
    public Setlist CloneSetlist()
    {
        var result = new Setlist(_id);
        result._name = _name;
        result.Songs.AddRange(_songs);
        result.SortBy = _sortBy;
        result.Ascending = _ascending;
        result.CreationDate = _creationDate;
        result.LastModified = _lastModified;
        result.LastPage = LastPage;
        result.LastSong = LastSong;
        if (SongNotesMap != null) result.SongNotesMap = new SparseArray<SetlistSongNotes>(SongNotesMap);
        if (_sortedList != null) result.SortedList = new List<Song>(_sortedList);
        if (_shuffledList != null) result._shuffledList = new List<Song>(_shuffledList);
        result._sortableValue = _sortableValue;
        result._sortableValue_cachedName = _sortableValue_cachedName;
        result._sortableValue_cachedIgnorePrefix = _sortableValue_cachedIgnorePrefix;
        result._sortableValue_cachedNormalizeCharacters = _sortableValue_cachedNormalizeCharacters;
        return result;
    }

    /// <summary>A copy whose songs are copies too, so they can be changed without touching the library.</summary>
    public Setlist CloneSetlistAndSongs()
    {
        var result = CloneSetlist();
        var copies = new Dictionary<Song, Song>();
        result.Songs = _songs.Select(s =>
        {
            if (!copies.TryGetValue(s, out var copy))
            {
                copy = new Song();
                copy.Clone(s, true);
                copies[s] = copy;
            }
            return copy;
        }).ToList();
        result._sortedList = null;
        result._shuffledList = null;
        return result;
    }

    /// <summary>Drops the details loaded for the songs and the notes, to be read again when needed.</summary>
    public void ClearData()
    {
        foreach (var song in _songs)
            song.ClearData();
        SongNotesMap = null;
    }
}
