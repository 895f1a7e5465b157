namespace MobileSheetsCompanion;

/// <summary>The main menu's options, handed to MainWindow.MainMenuOptionSelected (plain, distinct values).</summary>
public partial class PrimaryWindow
{
    public const int OPTION_EXPORT_FILES_SD = 0;
    public const int OPTION_EXPORT_AUDIO_SD = 1;
    public const int OPTION_EXPORT_FILES_DEVICE = 2;
    public const int OPTION_EXPORT_AUDIO_DEVICE = 3;
    public const int OPTION_EXPORT_ZIP = 4;
    public const int OPTION_EXPORT_DATABASE = 5;
    public const int OPTION_EXPORT_BOOK_MSCLOUD = 6;
    public const int OPTION_FAVORITES_ADD = 7;
    public const int OPTION_IMPORT_ONLINE_BOOK = 8;
    public const int OPTION_EXPORT_FILES_SELECTED = 9;
    public const int OPTION_DELETE_SONG_SELECTION = 10;
    public const int OPTION_MODIFY_DATA_SELECTION = 11;
    public const int OPTION_SONG_BOOK_ADD_SELECTED = 12;
    public const int OPTION_REMOVE_BOOK_SELECTION = 13;
    public const int OPTION_SELECT_ALL = 14;
    public const int OPTION_SELECT_NONE = 15;
    public const int OPTION_SORT_BY_CAPITALS = 16;
    public const int OPTION_SORT_BY_LOWERCASE = 17;
    public const int OPTION_SORT_BY_DIGITS = 18;
    public const int OPTION_SORT_BY_SYMBOLS = 19;
    public const int OPTION_CHECK_ALL = 20;
    public const int OPTION_CHECK_NONE = 21;
}
