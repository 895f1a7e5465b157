namespace MobileSheetsPro;

/// <summary>
/// The words, markers and messages CsvParser reads a song-list CSV with.
/// </summary>
public static class MiscConstants
{
    // header words the delimiter is found after (five characters, then the delimiter)
    public const string COLUMN_TITLE = "title";
    public const string COLUMN_NAME = "name";
    /// <summary>The byte-order mark a header line may start with.</summary>
    public const string BIND = "\uFEFF";
    /// <summary>The name of a column no field is read from.</summary>
    public const string IGNORE = "ignore";
    public const string NO_COLUMNS = "No columns found";
    public const string NO_TITLE = "No title column found";
    public const string NO_PAGES = "No pages column found";
    /// <summary>The page order of the file a song without pages gets.</summary>
    public const string FILE_FOR_CSV_TEMPLATE = "1";
    public const string DELIM_TITLE_FILE = "/";
    public const string DELIM_TITLE_SEP = "-";
}
