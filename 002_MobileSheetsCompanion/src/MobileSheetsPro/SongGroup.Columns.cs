namespace MobileSheetsPro;

/// <summary>
/// Column names the album and artist groups list in their DbColumnList (each spelled like its
/// name; the id column shares "_id"), and the separator their song id lists use.
/// </summary>
public abstract partial class SongGroup
{
    public const string SEPARATOR_OUTER = ",";

    protected const string ColId = "_id";
    protected const string ColTitle = "ColTitle";
    protected const string ColArtistName = "ColArtistName";
    protected const string ColSongs = "ColSongs";
    protected const string ColSortType = "ColSortType";
    protected const string ColCreateDate = "ColCreateDate";
    protected const string ColModifyDate = "ColModifyDate";
    protected const string ColModifyId = "ColModifyId";
}
