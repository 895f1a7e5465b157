/*
 * Each getter opens a new PreferenceDocument on PREFS_DOCUMENT and reads the file again, so
 * nothing is cached and a value put here shows on the next get. Each put is a separate
 * read-modify-write of the whole file.
 */
using Utility;

namespace MobileSheetsPro;

/// <summary>
/// Single values of the app's general preference document, read and committed one at a time.
/// </summary>
public static class PrefsUtils
{
    public const string PREFS_DOCUMENT = "PREFS_DOCUMENT";
    public const string PREF_KEY_APP_UPDATE_COUNTER = "PREF_KEY_APP_UPDATE_COUNTER";
    public const string PREF_KEY_CHANGELOG_PROMPT = "PREF_KEY_CHANGELOG_PROMPT";
    public const string PREF_KEY_CHANGELOG_SHOWN = "PREF_KEY_CHANGELOG_SHOWN";
    public const string PREF_KEY_CHANGELOG_VERSION = "PREF_KEY_CHANGELOG_VERSION";
    public const string PREF_KEY_FAVORITES_TASK = "PREF_KEY_FAVORITES_TASK";
    public const string PREF_KEY_MUPDF_FORCE = "PREF_KEY_MUPDF_FORCE";

    /// <summary>
    /// Opening with create set means a missing or unreadable file gives an empty document, so the
    /// getters return their defaults instead of failing.
    /// </summary>
    private static PreferenceDocument Open()
    {
        var doc = new PreferenceDocument(PREFS_DOCUMENT);
        doc.Open(true);
        return doc;
    }

    public static bool GetBoolean(string key, bool defValue = false) => Open().GetBoolean(key, defValue);

    public static string GetString(string key, string defValue = "") => Open().GetString(key, defValue);

    public static int GetInt(string key, int defValue = 0) => Open().GetInt(key, defValue);

    public static void PutInt(string key, int value) => PreferenceDocument.CommitInt(PREFS_DOCUMENT, key, value);

    public static void PutString(string key, string value) => PreferenceDocument.CommitString(PREFS_DOCUMENT, key, value);
}
