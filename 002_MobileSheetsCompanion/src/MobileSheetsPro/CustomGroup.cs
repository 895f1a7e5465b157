/*
 * Binds the custom-group tables to NamedSongGroup in the same shape as Composer: the static column
 * list names the custom table and its song link table, a linked song gets AddCustomGroup, and
 * CompareTo orders by GetSortableValue through LibraryConfig.Compare.
 */
namespace MobileSheetsPro;

/// <summary>
/// Library group for one user-defined group.
/// </summary>
public class CustomGroup : NamedSongGroup, IComparable<CustomGroup>
{
    /// <summary>
    /// Shared by all instances through DbList. The last three entries are the link table and its
    /// group-id and song-id columns.
    /// </summary>
    public static DbColumnList _dbList = new DbColumnList(CustomTable.Table, CustomTable.Name, CustomTable.Id,
        CustomSongsTable.Table, CustomSongsTable.GroupId, CustomSongsTable.SongId);

    public CustomGroup(int id, string name) : base(id, name)
    {
    }

    /// <summary>
    /// For db loading
    /// </summary>
    public CustomGroup(int id, string name, List<int> songIds, Dictionary<int, Song> songMapping) : base(id, name, songIds, songMapping)
    {
    }

    protected override void LinkSong(Song song) => song.AddCustomGroup(this);

    protected override NamedSongGroup CreateEmpty() => new CustomGroup(-1, "");

    public int CompareTo(CustomGroup other) => LibraryConfig.Compare(GetSortableValue(), other.GetSortableValue());

    public override string GroupName => StringLoader.Get("label_custom_group").ToLower();

    public override DbColumnList DbList => _dbList;

    public override int GroupId => GROUP_ID_CUSTOM_GROUP;
}
