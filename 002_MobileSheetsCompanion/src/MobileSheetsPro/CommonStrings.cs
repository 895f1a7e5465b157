namespace MobileSheetsPro;

/// <summary>
/// Names of the app's preference documents and keys (language, window state). Each value is spelled like its name.
/// </summary>
public static class CommonStrings
{
    public const string APP_PREFS = "APP_PREFS";
    public const string APP_STATE = "APP_STATE";
    public const string PREF_APP_LANGUAGE = "PREF_APP_LANGUAGE";
    public const string PREF_WINDOW_HEIGHT = "PREF_WINDOW_HEIGHT";
    public const string PREF_WINDOW_MAXIMIZED = "PREF_WINDOW_MAXIMIZED";
    public const string PREF_WINDOW_POS_X = "PREF_WINDOW_POS_X";
    public const string PREF_WINDOW_POS_Y = "PREF_WINDOW_POS_Y";
    public const string PREF_WINDOW_WIDTH = "PREF_WINDOW_WIDTH";
}
