namespace MobileSheetsPro;

/// <summary>
/// Library group for one musical key.
/// </summary>
public class Key : NamedSongGroup, IComparable<Key>
{
    public static DbColumnList _dbList = new DbColumnList(KeyTable.Table, KeyTable.Name, KeyTable.Id,
        KeySongsTable.Table, KeySongsTable.GroupId, KeySongsTable.SongId);

    /// <summary>The keys a new library starts with: every root the musical key names, major then minor.</summary>
    public static string[] DEFAULT_KEYS => Enumerable.Range(0, 34).Select(k => new Text.Key(k).ToString())
        .Where(s => s.Length > 0).Distinct().ToArray();

    public Key(int id, string name) : base(id, name)
    {
    }

    /// <summary>
    /// For db loading
    /// </summary>
    public Key(int id, string name, List<int> songIds, Dictionary<int, Song> songMapping) : base(id, name, songIds, songMapping)
    {
    }

    protected override void LinkSong(Song song) => song.AddKey(this);

    protected override NamedSongGroup CreateEmpty() => new Key(-1, "");

    public int CompareTo(Key other) => LibraryConfig.Compare(GetSortableValue(), other.GetSortableValue());

    public override string GroupName => StringLoader.Get("label_key").ToLower();

    public override DbColumnList DbList => _dbList;

    public override int GroupId => GROUP_ID_KEY;
}
