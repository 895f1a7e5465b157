namespace MobileSheetsPro;

/// <summary>
/// A library group known by its name (key, composer, custom group): songs are linked both ways
/// when loaded, and the sort key is rebuilt only when the name or the sort settings change.
/// </summary>
public abstract class NamedSongGroup : SongGroup
{
    private string _name;
    private string _sortableValue = "";
    private string _cachedName = "";
    private bool _cachedIgnorePrefix = false;
    private bool _cachedNormalizeCharacters = false;

    protected NamedSongGroup(int id, string name) : base(id)
    {
        _name = name;
        GenerateSortableValue();
    }

    /// <summary>For db loading: adds each loaded song once and registers the group on it.</summary>
    protected NamedSongGroup(int id, string name, List<int> songIds, Dictionary<int, Song> songMapping) : this(id, name)
    {
        var added = new SparseBooleanArray();
        foreach (var songId in songIds)
        {
            if (!songMapping.TryGetValue(songId, out var song) || added.ContainsKey(songId))
                continue;
            _songs.Add(song);
            LinkSong(song);
            added[songId] = true;
        }
        _songs.TrimExcess();
    }

    /// <summary>Records this group on the song.</summary>
    protected abstract void LinkSong(Song song);

    protected abstract NamedSongGroup CreateEmpty();

    public string Name
    {
        get => _name;
        set => _name = value;
    }

    public override string ToString() => _name;

    public override void SetGroupValue(string value)
    {
        _name = value;
    }

    public override string GetSortableValue() => _sortableValue;

    public override void SetSortableValue(string value)
    {
        _sortableValue = value;
    }

    public override string GetNonSortableValue() => _name ?? "";

    public override void GenerateSortableValue()
    {
        string name = GetNonSortableValue();
        if (name.Equals(_cachedName) && _cachedIgnorePrefix == LibraryConfig.EnableSortIgnore
            && _cachedNormalizeCharacters == LibraryConfig.NormalizeCharacters)
            return;
        _sortableValue = SortableBase.GetSortableValue(name);
        _cachedName = name;
        _cachedIgnorePrefix = LibraryConfig.EnableSortIgnore;
        _cachedNormalizeCharacters = LibraryConfig.NormalizeCharacters;
    }

    public override void ClearSortableValue()
    {
        _sortableValue = "";
        _cachedName = "";
        _cachedIgnorePrefix = false;
        _cachedNormalizeCharacters = false;
    }

    /// <summary>A copy sharing the songs, with its own sorted and shuffled lists.</summary>
    public override SongGroup CloneGroup()
    {
        var result = CreateEmpty();
        result._name = _name;
        result.Id = _id;
        result.Songs.AddRange(_songs);
        result.SortBy = _sortBy;
        result.Ascending = _ascending;
        result.CreationDate = _creationDate;
        result.LastModified = _lastModified;
        if (_sortedList != null) result.SortedList = new List<Song>(_sortedList);
        if (_shuffledList != null) result._shuffledList = new List<Song>(_shuffledList);
        result._sortableValue = _sortableValue;
        result._cachedName = _cachedName;
        result._cachedIgnorePrefix = _cachedIgnorePrefix;
        result._cachedNormalizeCharacters = _cachedNormalizeCharacters;
        return result;
    }
}
