namespace MobileSheetsPro
{
    /// <summary>
    /// Display preference document and keys for the default song-notes size and alignment. Each
    /// value is spelled like its name.
    /// </summary>
    public static class CommonConstants
    {
        public const string PREFERENCES_FILENAME_DISPLAY = "PREFERENCES_FILENAME_DISPLAY";
        public const string PREF_KEY_DISPLAY_SONG_NOTES_TEXT_SIZE = "PREF_KEY_DISPLAY_SONG_NOTES_TEXT_SIZE";
        public const string PREF_KEY_DISPLAY_SONG_NOTES_TEXT_ALIGNMENT = "PREF_KEY_DISPLAY_SONG_NOTES_TEXT_ALIGNMENT";
    }
}
