/*
 * Binds the composer tables to NamedSongGroup: the static column list names the composer table and
 * its song link table, a linked song gets AddComposer, and CompareTo orders groups by their
 * GetSortableValue results through LibraryConfig.Compare.
 */
namespace MobileSheetsPro;

/// <summary>
/// Library group for one composer.
/// </summary>
public class Composer : NamedSongGroup, IComparable<Composer>
{
    /// <summary>
    /// Static, so every composer returns this one column list from DbList.
    /// </summary>
    public static DbColumnList _dbList = new DbColumnList(ComposerTable.Table, ComposerTable.Name, ComposerTable.Id,
        ComposerSongsTable.Table, ComposerSongsTable.GroupId, ComposerSongsTable.SongId);

    public Composer(int id, string name) : base(id, name)
    {
    }

    /// <summary>
    /// For db loading
    /// </summary>
    public Composer(int id, string name, List<int> songIds, Dictionary<int, Song> songMapping) : base(id, name, songIds, songMapping)
    {
    }

    protected override void LinkSong(Song song) => song.AddComposer(this);

    protected override NamedSongGroup CreateEmpty() => new Composer(-1, "");

    public int CompareTo(Composer other) => LibraryConfig.Compare(GetSortableValue(), other.GetSortableValue());

    public override string GroupName => StringLoader.Get("label_composer").ToLower();

    public override DbColumnList DbList => _dbList;

    public override int GroupId => GROUP_ID_COMPOSER;
}
