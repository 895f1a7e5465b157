namespace MobileSheetsPro;

/// <summary>
/// Shared names (group columns, resources). Each value is spelled like its name.
/// </summary>
public static class Constants
{
    public const string CREATION_DATE = "CREATION_DATE";
    public const string DELETED = "DELETED";
    public const string LAST_MODIFIED = "LAST_MODIFIED";
    public const string SONG_LIST_POSITION_KEY = "SONG_LIST_POSITION_KEY";
    public const string SOURCE = "SOURCE";
    public const string SYNC_ID = "SYNC_ID";
    public const string TYPE = "TYPE";
    public const string UNKNOWN_FILE_IMAGE_STR = "UNKNOWN_FILE_IMAGE_STR";
    public const string _ID = "_ID";
}
