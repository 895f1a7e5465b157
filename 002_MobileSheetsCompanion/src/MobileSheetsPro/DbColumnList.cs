namespace MobileSheetsPro;

/// <summary>
/// Stores db column names used to query groups.
/// </summary>
public class DbColumnList
{
    public string GROUP_TABLE;
    public string GROUP_VALUE;
    public string GROUP_ID;
    public string GROUP_SONGS_TABLE;
    public string GROUP_SONGS_GROUP_ID;
    public string GROUP_SONGS_SONG_ID;
    /// <summary>The group table's sort column, which LibraryDataManager.UpdateGroupSort writes.</summary>
    public string SORT_BY = "SortBy";

    /// <summary>
    /// Arguments follow field order: group table, value and id columns, then the group-songs table
    /// with its group and song id columns.
    /// </summary>
    public DbColumnList(string table, string value, string id, string songsTable, string songsGroupId, string songsId) {
        GROUP_TABLE = table;
        GROUP_VALUE = value;
        GROUP_ID = id;
        GROUP_SONGS_TABLE = songsTable;
        GROUP_SONGS_GROUP_ID = songsGroupId;
        GROUP_SONGS_SONG_ID = songsId;
    }
}
