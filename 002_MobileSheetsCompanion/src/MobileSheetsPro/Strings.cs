/*
 * Gathers string constants: preference keys and names, the ids of the main window's messages, two
 * regular expression patterns and font family names for the text utilities, and a dynamic object
 * whose method calls return the method's name. Each value is the string that is looked up or
 * stored, so the value, not the C# name, is what decides what is found. Renaming a constant only
 * touches its C# users; changing a value changes the lookup. Among the strings, only
 * Regular_NoSpace and the two patterns have values that differ from their names.
 */
namespace MobileSheetsPro;

/// <summary>
/// Preference keys and resource names of the library settings. Each value is spelled like its name.
/// </summary>
public static class Strings
{
    /// <summary>
    /// These two keys stand outside the prefs_ naming of the keys below. Like them, each value is
    /// the exact string handed to the lookup, so editing a value changes what is read, not just a
    /// label.
    /// </summary>
    public const string FORMAT_STRING = "FORMAT_STRING";
    public const string FORMAT_STRING_CAPTION_FILE_PAGES = "FORMAT_STRING_CAPTION_FILE_PAGES";
    public const string cs = "cs";
    /// <summary>
    /// From here to prefs_textAlignment_right the entries run in ordinal order, with uppercase
    /// before lowercase and letters before '_'. For instance, prefs_key_autoLoadNextSong sorts
    /// before prefs_key_automaticallyReloadLastPage because 'L' comes before 'm'.
    /// </summary>
    public const string prefs_customSetlistName_default = "prefs_customSetlistName_default";
    public const string prefs_default_midiChannel_omni = "prefs_default_midiChannel_omni";
    /// <summary>
    /// The four midiDeviceType entries share a prefix and differ only in their suffix; korgGenos is
    /// a value of its own, distinct from both korg and genos.
    /// </summary>
    public const string prefs_default_midiDeviceType_generic = "prefs_default_midiDeviceType_generic";
    public const string prefs_default_midiDeviceType_genos = "prefs_default_midiDeviceType_genos";
    public const string prefs_default_midiDeviceType_korg = "prefs_default_midiDeviceType_korg";
    public const string prefs_default_midiDeviceType_korgGenos = "prefs_default_midiDeviceType_korgGenos";
    public const string prefs_default_midiReceiveChannel = "prefs_default_midiReceiveChannel";
    /// <summary>
    /// prefs_default_rowColor is the bare prefix, and the four entries after it each extend it with
    /// one suffix.
    /// </summary>
    public const string prefs_default_rowColor = "prefs_default_rowColor";
    public const string prefs_default_rowColor_darkGray = "prefs_default_rowColor_darkGray";
    public const string prefs_default_rowColor_gray = "prefs_default_rowColor_gray";
    public const string prefs_default_rowColor_lightGray = "prefs_default_rowColor_lightGray";
    public const string prefs_default_rowColor_none = "prefs_default_rowColor_none";
    public const string prefs_default_songInfo_unknown = "prefs_default_songInfo_unknown";
    public const string prefs_default_songSortIgnoreWords = "prefs_default_songSortIgnoreWords";
    public const string prefs_default_song_scale = "prefs_default_song_scale";
    public const string prefs_initialPage_library = "prefs_initialPage_library";
    /// <summary>
    /// Every value here equals its constant's name, and names are unique within a class, so no two
    /// keys share a value.
    /// </summary>
    public const string prefs_key_associateAudioAutomatically = "prefs_key_associateAudioAutomatically";
    public const string prefs_key_autoLoadNextSong = "prefs_key_autoLoadNextSong";
    public const string prefs_key_automaticallyReloadLastPage = "prefs_key_automaticallyReloadLastPage";
    public const string prefs_key_automaticallySaveOnBack = "prefs_key_automaticallySaveOnBack";
    public const string prefs_key_calculateSetlistDurationUsingAudio = "prefs_key_calculateSetlistDurationUsingAudio";
    public const string prefs_key_capitalizeEachWord = "prefs_key_capitalizeEachWord";
    public const string prefs_key_clearFiltersAfterSongLoad = "prefs_key_clearFiltersAfterSongLoad";
    public const string prefs_key_createdAppDefaults = "prefs_key_createdAppDefaults";
    public const string prefs_key_customSetlistName = "prefs_key_customSetlistName";
    public const string prefs_key_displaySetlistDuration = "prefs_key_displaySetlistDuration";
    public const string prefs_key_displaySongCount = "prefs_key_displaySongCount";
    public const string prefs_key_displayTerminologyHelp = "prefs_key_displayTerminologyHelp";
    public const string prefs_key_extractPdfMetadata = "prefs_key_extractPdfMetadata";
    public const string prefs_key_firstTimeViewingLibrary = "prefs_key_firstTimeViewingLibrary";
    public const string prefs_key_groupAscending = "prefs_key_groupAscending";
    public const string prefs_key_groupEdit_multiSelect = "prefs_key_groupEdit_multiSelect";
    public const string prefs_key_groupSortingMethod = "prefs_key_groupSortingMethod";
    public const string prefs_key_importPdfBookmarks = "prefs_key_importPdfBookmarks";
    public const string prefs_key_initialPage = "prefs_key_initialPage";
    public const string prefs_key_joinImportedImages = "prefs_key_joinImportedImages";
    public const string prefs_key_leftHandAlphabetList = "prefs_key_leftHandAlphabetList";
    public const string prefs_key_loadEntireSetlist = "prefs_key_loadEntireSetlist";
    public const string prefs_key_mainTextSize = "prefs_key_mainTextSize";
    public const string prefs_key_midiControlChannel = "prefs_key_midiControlChannel";
    public const string prefs_key_midiDeviceType = "prefs_key_midiDeviceType";
    public const string prefs_key_midiDisableSupport = "prefs_key_midiDisableSupport";
    public const string prefs_key_midiIndexing = "prefs_key_midiIndexing";
    public const string prefs_key_midiInputDevices = "prefs_key_midiInputDevices";
    public const string prefs_key_midiOutputDevices = "prefs_key_midiOutputDevices";
    /// <summary>
    /// The trailing 2 is part of both name and value; the same key without it would be a different
    /// string and find a different entry.
    /// </summary>
    public const string prefs_key_midiPreventLooping2 = "prefs_key_midiPreventLooping2";
    public const string prefs_key_midiReceiveChannel = "prefs_key_midiReceiveChannel";
    public const string prefs_key_multipleMidiChannels = "prefs_key_multipleMidiChannels";
    public const string prefs_key_normalizeCharacters = "prefs_key_normalizeCharacters";
    /// <summary>
    /// Name and value carry the same spelling, so that exact spelling must be kept to reach
    /// anything stored under this key.
    /// </summary>
    public const string prefs_key_persistFiltersBetweedLoads = "prefs_key_persistFiltersBetweedLoads";
    public const string prefs_key_pitchWheelChannel = "prefs_key_pitchWheelChannel";
    public const string prefs_key_pitchWheelEnable = "prefs_key_pitchWheelEnable";
    public const string prefs_key_resetFiltersExitSetlistEdit = "prefs_key_resetFiltersExitSetlistEdit";
    public const string prefs_key_resetPageOrderOnFileChange = "prefs_key_resetPageOrderOnFileChange";
    public const string prefs_key_rowColor = "prefs_key_rowColor";
    public const string prefs_key_setSongsShowTitle = "prefs_key_setSongsShowTitle";
    public const string prefs_key_setSongsSongFormat = "prefs_key_setSongsSongFormat";
    public const string prefs_key_showFloatingToolbar = "prefs_key_showFloatingToolbar";
    public const string prefs_key_showHelp = "prefs_key_showHelp";
    public const string prefs_key_skipSingleSetlists = "prefs_key_skipSingleSetlists";
    public const string prefs_key_songCaptionFormat = "prefs_key_songCaptionFormat";
    public const string prefs_key_songCaptionFormatOff = "prefs_key_songCaptionFormatOff";
    public const string prefs_key_songSortAscendingEnable = "prefs_key_songSortAscendingEnable";
    public const string prefs_key_songSortIgnoreEnable = "prefs_key_songSortIgnoreEnable";
    public const string prefs_key_songSortIgnoreWords = "prefs_key_songSortIgnoreWords";
    public const string prefs_key_songSortingMethod = "prefs_key_songSortingMethod";
    public const string prefs_key_songTitleFormat = "prefs_key_songTitleFormat";
    public const string prefs_key_sortUsingFormattedTitle = "prefs_key_sortUsingFormattedTitle";
    public const string prefs_key_textAlignment = "prefs_key_textAlignment";
    public const string prefs_key_useAggressiveCropping = "prefs_key_useAggressiveCropping";
    public const string prefs_key_useAudioForFields = "prefs_key_useAudioForFields";
    public const string prefs_key_useLanguageSortingRules = "prefs_key_useLanguageSortingRules";
    public const string prefs_key_useLargeLetters = "prefs_key_useLargeLetters";
    public const string prefs_key_useNumberKeyboard = "prefs_key_useNumberKeyboard";
    public const string prefs_key_useTapForExtendedList = "prefs_key_useTapForExtendedList";
    /// <summary>
    /// The three textAlignment entries appear as center, left and right, which is ordinal order
    /// rather than screen order.
    /// </summary>
    public const string prefs_textAlignment_center = "prefs_textAlignment_center";
    public const string prefs_textAlignment_left = "prefs_textAlignment_left";
    public const string prefs_textAlignment_right = "prefs_textAlignment_right";

    // String ids of the main window's messages, read through StringLoader.Get.
    public const string ACCEPT = "ACCEPT";
    /// <summary>
    /// The message ids keep the same ordinal order: EXPORTING comes before EXPORT_STATUS_RENAMED,
    /// and SKIP before S_BATCH_PROCESSING, because letters sort before '_'.
    /// </summary>
    public const string ATTENTION = "ATTENTION";
    public const string CANCEL = "CANCEL";
    public const string CLONE = "CLONE";
    public const string CLOSE = "CLOSE";
    public const string COPYING = "COPYING";
    public const string CREATE_BOOK_COPY = "CREATE_BOOK_COPY";
    public const string CREATE_NEW = "CREATE_NEW";
    public const string ERROR = "ERROR";
    public const string EXPORT = "EXPORT";
    public const string EXPORTING = "EXPORTING";
    public const string EXPORT_STATUS_RENAMED = "EXPORT_STATUS_RENAMED";
    public const string IMPORTING = "IMPORTING";
    public const string MERGE = "MERGE";
    public const string NOTE = "NOTE";
    public const string NO_SELECTION_EDIT = "NO_SELECTION_EDIT";
    public const string OPEN = "OPEN";
    public const string PUBLISH_SONG_BOOK = "PUBLISH_SONG_BOOK";
    public const string RENAME = "RENAME";
    public const string RESTART = "RESTART";
    public const string RUN = "RUN";
    public const string RUN_OPERATION = "RUN_OPERATION";
    public const string SAVE_AS = "SAVE_AS";
    public const string SKIP = "SKIP";
    /// <summary>
    /// S_NETWORK_CHANGE_HINT and S_NETWORK_CHANGE are separate ids, as are S_IMPORT_NO_SONGS and
    /// S_IMPORT_SUMMARY; none is built from another at run time.
    /// </summary>
    public const string S_BATCH_PROCESSING = "S_BATCH_PROCESSING";
    public const string S_CONTINUE_TO_BACKGROUND = "S_CONTINUE_TO_BACKGROUND";
    public const string S_EDIT_MODE_PRECONDITION = "S_EDIT_MODE_PRECONDITION";
    public const string S_EXECUTE_FAVORITES_UNSAVED_ADD = "S_EXECUTE_FAVORITES_UNSAVED_ADD";
    public const string S_EXPORT_SUMMARY = "S_EXPORT_SUMMARY";
    public const string S_FAVORITES_ADD_COUNT = "S_FAVORITES_ADD_COUNT";
    public const string S_FILE_NO_LONGER_EXISTS = "S_FILE_NO_LONGER_EXISTS";
    public const string S_GATHERING_DATA = "S_GATHERING_DATA";
    public const string S_IMPORT_NO_SONGS = "S_IMPORT_NO_SONGS";
    public const string S_IMPORT_SUMMARY = "S_IMPORT_SUMMARY";
    public const string S_INIT_START = "S_INIT_START";
    public const string S_LIBRARY_CLONE_CONFIRM = "S_LIBRARY_CLONE_CONFIRM";
    public const string S_LIBRARY_MERGE_CONFIRM = "S_LIBRARY_MERGE_CONFIRM";
    public const string S_LIBRARY_RENAME_CONFIRM = "S_LIBRARY_RENAME_CONFIRM";
    public const string S_LOCAL_COPY_WARNING = "S_LOCAL_COPY_WARNING";
    public const string S_MISMATCHED_TAG_FORMAT = "S_MISMATCHED_TAG_FORMAT";
    public const string S_MODIFY_TAGS_CONFIRM = "S_MODIFY_TAGS_CONFIRM";
    public const string S_NETWORK_CHANGE = "S_NETWORK_CHANGE";
    public const string S_NETWORK_CHANGE_HINT = "S_NETWORK_CHANGE_HINT";
    public const string S_NO_INFO_PRESENT_PROMPT = "S_NO_INFO_PRESENT_PROMPT";
    public const string S_SONG_BOOK_DELETED = "S_SONG_BOOK_DELETED";
    public const string S_SONG_BOOK_ONLINE = "S_SONG_BOOK_ONLINE";
    public const string S_SWAP_FILE = "S_SWAP_FILE";
    public const string S_TAGS_FILE_FOUND = "S_TAGS_FILE_FOUND";
    public const string S_ZIP_SUMMARY = "S_ZIP_SUMMARY";
    public const string TRANSFERRING = "TRANSFERRING";
    public const string TRANSFER_FILTER = "TRANSFER_FILTER";
    public const string UNAUTHORIZED_DESTINATION_PATH = "UNAUTHORIZED_DESTINATION_PATH";
    public const string YES_EDIT_SONG_PROPERTIES = "YES_EDIT_SONG_PROPERTIES";
    public const string YES_PROMPT = "YES_PROMPT";

    // Read by TextUtils: the pattern of escaped characters in a text line, of emoji, and the
    // names of the bundled font families.
    public const string EscapeAndPipeRegex = @"\\[tnr|\\]";
    /// <summary>
    /// The pattern above matches a backslash followed by t, n, r, '|' or a second backslash, so the
    /// text a\tb, written with a real backslash, holds one match. This pattern matches any UTF-16
    /// surrogate code unit. An emoji above U+FFFF, such as U+1F600, is two surrogates and gives two
    /// matches, while one inside the Basic Multilingual Plane has no surrogate and gives none.
    /// </summary>
    public const string EmojiRegex = @"\p{Cs}";
    /// <summary>
    /// The font family names are plain strings whose values equal their names, so the value must
    /// match the family name exactly.
    /// </summary>
    public const string PhonetsAlt = "PhonetsAlt";
    public const string Hindi = "Hindi";
    public const string Bengali = "Bengali";
    /// <summary>
    /// The value is "Regular", not the constant's name, so anything matching on the string sees
    /// "Regular".
    /// </summary>
    public const string Regular_NoSpace = "Regular";
    /// <summary>
    /// The six SourceHan entries are all distinct values; SourceHan_Korean_KR and SourceHan_Korean
    /// are two separate names.
    /// </summary>
    public const string SourceHan_Simplified = "SourceHan_Simplified";
    public const string SourceHan_Japanese = "SourceHan_Japanese";
    public const string SourceHan_Korean_KR = "SourceHan_Korean_KR";
    public const string SourceHan_Korean = "SourceHan_Korean";
    public const string SourceHan_TW = "SourceHan_TW";
    public const string SourceHan_Mixed = "SourceHan_Mixed";

    /// <summary>
    /// The display preference keys as getters (Strings.INSTANCE.getPLAY_..._KEY()); each returns
    /// the key spelled like its name without "get".
    /// </summary>
    public static readonly dynamic INSTANCE = new KeyGetters();

    /// <summary>
    /// Holds no state, so the one shared INSTANCE serves every caller.
    /// </summary>
    private sealed class KeyGetters : System.Dynamic.DynamicObject
    {
        /// <summary>
        /// Always reports success, so any method name invoked on INSTANCE resolves and its
        /// arguments are ignored. Only method calls are handled, so reading a property such as
        /// INSTANCE.Foo falls to DynamicObject's default and fails at run time.
        /// </summary>
        public override bool TryInvokeMember(System.Dynamic.InvokeMemberBinder binder, object?[]? args, out object? result)
        {
            // A call such as INSTANCE.getFOO_KEY() yields "FOO_KEY". A name that doesn't start
            // with lower-case "get", like GetFoo or foo, comes back unchanged, and a call named
            // just get yields an empty string.
            result = binder.Name.StartsWith("get") ? binder.Name.Substring(3) : binder.Name;
            return true;
        }
    }
}
