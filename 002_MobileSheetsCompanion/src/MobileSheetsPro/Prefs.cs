/*
 * String constants for preference documents and keys covering storage, import, locale, scroll,
 * volume and pedal-connection settings. Values are stored under these exact strings, so changing
 * one leaves earlier stored values unreachable under the new key. Only the strings are defined
 * here: callers choose the document each key goes into and the type stored under it.
 */
namespace MobileSheetsPro;

/// <summary>
/// Preference document names and keys of the storage, scroll and pedal settings. Each value is spelled like its name.
/// </summary>
public static class Prefs
{
    public const string AUTO_CONNECT_AIR_TURN = "AUTO_CONNECT_AIR_TURN";
    public const string COPIED_DB = "COPIED_DB";
    public const string CREATE_SUBDIRS = "CREATE_SUBDIRS";
    public const string CUT_SONG_CHANGE = "CUT_SONG_CHANGE";
    public const string DEBOUNCE = "DEBOUNCE";
    public const string DELETE_ORIGINALS = "DELETE_ORIGINALS";
    public const string LAST_SELECTED_AIR_TURN = "LAST_SELECTED_AIR_TURN";
    public const string LOCALE = "LOCALE";
    public const string LOCALE_DOC = "LOCALE_DOC";
    /// <summary>
    /// This is a different string from PrefsUtils.PREFS_DOCUMENT, so as PreferenceDocument names
    /// they refer to two separate files.
    /// </summary>
    public const string PREFS_FILE = "PREFS_FILE";
    public const string SCROLL_BEHAVIOR = "SCROLL_BEHAVIOR";
    public const string SCROLL_BY = "SCROLL_BY";
    public const string SCROLL_DURATION = "SCROLL_DURATION";
    public const string SCROLL_ON_LOAD = "SCROLL_ON_LOAD";
    public const string SCROLL_PAGE_PERCENT = "SCROLL_PAGE_PERCENT";
    public const string SCROLL_PAUSE_DURATION = "SCROLL_PAUSE_DURATION";
    public const string SCROLL_SPEED = "SCROLL_SPEED";
    public const string SCROLL_TIME_BEFORE = "SCROLL_TIME_BEFORE";
    public const string SHEETS_CLASSICAL_TERMINOLOGY = "SHEETS_CLASSICAL_TERMINOLOGY";
    public const string SUPPORT_DRIVE_IMPORT = "SUPPORT_DRIVE_IMPORT";
    public const string SUPPORT_DROPBOX_IMPORT = "SUPPORT_DROPBOX_IMPORT";
    public const string SUPPORT_ONEDRIVE_IMPORT = "SUPPORT_ONEDRIVE_IMPORT";
    public const string VOLUME_AMOUNT = "VOLUME_AMOUNT";
    public const string VOLUME_DURATION = "VOLUME_DURATION";
    public const string VOLUME_SPEED = "VOLUME_SPEED";
}
