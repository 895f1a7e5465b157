namespace MobileSheetsCompanion;

/// <summary>
/// Family B's main menu on the window: the ids of the pages the main view's pieces ask for (the book details, the
/// file editor, the reparse file selector, the filter selector for each filter kind), and MainMenuSelected, which
/// passes an id to the main view's menu (MainWindow.MainMenuOptionSelected).
/// </summary>
public partial class PrimaryWindow
{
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
