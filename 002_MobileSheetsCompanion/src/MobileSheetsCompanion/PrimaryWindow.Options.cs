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

    // The main menu on the window: the ids of the pages the main view's pieces ask for (the book details, the
    // file editor, the reparse file selector, the filter selector for each filter kind), and MainMenuSelected, which
    // passes an id to the main view's menu (MainWindow.MainMenuOptionSelected).
    public const int MENU_BOOK_DETAILS = 100;
    public const int MENU_ONLINE_BOOK_DETAILS = 101;

    public readonly int MENU_EDIT_FILES = 102;
    public readonly int FILE_SELECTOR_REPARSE_ID = 103;
    public readonly int FILTER_SELECTOR_TAGS_ID = 104;
    public readonly int FILTER_SELECTOR_ARTISTS_ID = 105;
    public readonly int FILTER_SELECTOR_GENRES_ID = 106;
    public readonly int FILTER_SELECTOR_TIME_SIGS_ID = 107;
    public readonly int FILTER_SELECTOR_KEY_SIG_ID = 108;
    public readonly int FILTER_SELECTOR_LANGUAGE_ID = 109;

    public void MainMenuSelected(int id) => mainWindow.MainMenuOptionSelected(id);
}
