/*
 * Holds the library and MIDI settings as static state that other code reads through static
 * properties. Each class's HandleChanges takes a PreferenceDocument, reads its keys with fallback
 * defaults, and then normalizes the results: the text size and MIDI channels are clamped, string
 * choices become integer constants, and delimited strings are split into lists. Because the state
 * is static, a HandleChanges call overwrites whatever setters stored earlier for the keys it
 * reads. Within that call, some derived values depend on settings read earlier in the same call.
 * Compare and AreEqual choose between a culture collator and ordinal case-insensitive comparison,
 * based on the loaded settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MobileSheetsPro
{
    //--------------------------------------------------------
    // Library Configuration
    public class LibraryConfig
    {
        /// <summary>Whether a MuPDF 5 library is carried in the program's resources (none is).</summary>
        public static bool StoreMuPDF5 { get; set; }

        /// <summary>Applies the saved preferences to every config.</summary>
        public static void ApplyLibraryPreferences(Avalonia.Controls.Window owner)
        {
            // Calls PreferenceChangeHandler.HandleChanges with no arguments, so the owner window
            // is not passed on to it.
            PreferenceChangeHandler.HandleChanges();
        }

        // Column names Genre's DbColumnList takes from here, spelled like their names.
        public const string KEY_NAV_BUTTONS = "KEY_NAV_BUTTONS", KEY_CREATION_DATE = "KEY_CREATION_DATE", KEY_LAST_MODIFIED = "KEY_LAST_MODIFIED";

        public const double CAPTION_FACTOR = 0.8125;
        public const int MaxSongsAllowed = 8;
        public const int MaxBookmarksAllowed = 2;
        public const int MaxFreeLinksAllowed = 2;
        public const int MaxLinksAllowed = 10;
        /// <summary>
        /// HandleChanges maps the stored row-color string to one of these four values; a string
        /// that matches none of them leaves the previous value in place.
        /// </summary>
        public const int ROW_COLOR_NONE = 0;
        public const int ROW_COLOR_LIGHT_GRAY = 1;
        public const int ROW_COLOR_GRAY = 2;
        public const int ROW_COLOR_DARK_GRAY = 3;

        /// <summary>
        /// Used as the starting text size. HandleChanges also falls back to it when the stored size
        /// parses to zero, a negative number or nothing at all.
        /// </summary>
        public const int DEFAULT_TEXT_SIZE = 18;

        /// <summary>
        /// HandleChanges reads the song sort method as a raw int with no range check, so any stored
        /// integer is kept as it is, not only the values listed here.
        /// </summary>
        public const int SORT_SONGS_ALPHA = 0;
        public const int SORT_SONGS_DATE_CREATED = 1;
        public const int SORT_SONGS_DATE_MODIFIED = 2;
        public const int SORT_SONGS_NUMERICALLY = 3;
        public const int SORT_SONGS_CUSTOM = 4;
        public const int SORT_SONGS_CUSTOM2 = 5;
        public const int SORT_SONGS_DIFFICULTY = 6;
        public const int SORT_SONGS_DURATION = 7;
        public const int SORT_SONGS_KEYWORDS = 8;
        public const int SORT_SONGS_RATING = 9;
        public const int SORT_SONGS_GRID = 10;

        /// <summary>
        /// The group sort values share 0 to 3 with the matching song sort values, and each slot of
        /// _groupSortingMethod defaults to SORT_GROUP_ALPHA.
        /// </summary>
        public const int SORT_GROUP_ALPHA = 0;
        public const int SORT_GROUP_DATE_CREATED = 1;
        public const int SORT_GROUP_DATE_MODIFIED = 2;
        public const int SORT_GROUP_NUMERICALLY = 3;
        /// <summary>
        /// This equals 11, the last valid index of the 12-slot _groupSortingMethod and
        /// _groupAscending arrays.
        /// </summary>
        public const int GROUP_SORT_BOOKMARK_INDEX = 11;

        /// <summary>
        /// HandleChanges maps the stored alignment string to one of these values; an unmatched
        /// string keeps the previous alignment.
        /// </summary>
        public const int TEXT_ALIGNMENT_LEFT = 0;
        public const int TEXT_ALIGNMENT_CENTER = 1;
        public const int TEXT_ALIGNMENT_RIGHT = 2;

        protected static bool _firstTimeViewingLibrary = true;
        /// <summary>
        /// Keyed by CoreConfig.DatabaseFile. HandleChanges writes only the entry for the current
        /// file, so entries for other files stay until they are replaced.
        /// </summary>
        protected static Dictionary<string, bool> _createdDatabaseDefaults = new Dictionary<string, bool>();
        protected static bool _showHelp = true;
        protected static string _initialPage = "";
        /// <summary>
        /// HandleChanges keeps this between 8 and 75. It compares the old and new values so it can
        /// flag a tab refresh.
        /// </summary>
        protected static double _textSize = DEFAULT_TEXT_SIZE;
        protected static bool _useLargeLetters = false;
        protected static int _alternateRowColor = ROW_COLOR_GRAY;
        protected static string _customGroupName = "";
        protected static string _songTitleFormat = "";
        protected static string _songCaptionFormat = "";
        protected static bool _setlistShareShowTitle = true;
        protected static string _setlistShareSongFormat = "";
        protected static bool _enableSortIgnore = true;
        /// <summary>
        /// HandleChanges clears this list and refills it in place. Each stored word is normalized
        /// and ends with one trailing space.
        /// </summary>
        protected static List<string> _sortIgnoreWords = new List<string>();
        protected static bool _useNumberKeyboard = false;
        protected static bool _useAggressiveCropping = false;
        protected static bool _automaticallyReloadLastPage = false;
        protected static bool _loadEntireSetlist = true;
        protected static bool _showSimpleSongTitles = false;
        protected static bool _showSongCount = false;
        protected static bool _showSetlistDuration = false;
        protected static int _songSortingMethod = SORT_SONGS_ALPHA;
        protected static bool _songSortAscending = true;
        protected static bool _useFormattedTitlesForSorting = true;
        protected static bool _clearFiltersAfterLoad = false;
        protected static bool _resetFiltersAfterExitGroupEditor = true;
        protected static bool _autoLoadNextSong = false;
        protected static int _textAlignment = TEXT_ALIGNMENT_LEFT;
        protected static bool _skipOneSongGroups = false;
        protected static bool _associateAudioAutomatically = false;
        protected static bool _useAudioForFields = false;
        protected static bool _importPdfBookmarks = false;
        protected static bool _leftHandAlphabetList = false;
        protected static bool _showFloatingToolbar = true;
        protected static bool _normalizeCharacters = true;

        /// <summary>
        /// Twelve slots, one per group sort setting. HandleChanges loads each slot from a key made
        /// of a prefix plus the slot index.
        /// </summary>
        protected static int[] _groupSortingMethod = new int[12];
        /// <summary>
        /// Sized from _groupSortingMethod, so it must stay declared after that array: static
        /// initializers run in text order, and reading .Length of a still-null array would fail
        /// type initialization.
        /// </summary>
        protected static bool[] _groupAscending = new bool[_groupSortingMethod.Length];
        protected static bool _persistFiltersBetweenLoads = true;
        protected static bool _useTapForExtendedList = false;
        protected static bool _joinImportedImages = true;
        protected static bool _calculateSetlistDurationUsingAudio = false;
        protected static bool _capitalizeEachWord = false;
        protected static int _customRowHeight = 20;
        protected static int _customListTextSize = 14;
        protected static bool _automaticallySaveOnBack = true;
        protected static bool _resetPageOrderOnFileChange = false;
        protected static bool _preferClassicalTerminology = false;
        protected static bool _showTerminology = false;
        protected static bool _extractPdfMetadata = false;
        /// <summary>
        /// Starts as NaN. HandleChanges does not read it, so it stays NaN until GridRowHeight is
        /// assigned; the same holds for _gridTextSize.
        /// </summary>
        protected static double _gridRowHeight = Double.NaN;
        protected static double _gridTextSize = Double.NaN;
        /// <summary>
        /// Stays null until the first HandleChanges loads the localized text. Later calls skip the
        /// load once a value is present.
        /// </summary>
        protected static string _unknown = null;
        protected static bool _useLanguageSortingRules = true;
        /// <summary>
        /// While null, Compare and AreEqual use ordinal case-insensitive comparison no matter what
        /// UseLanguageSortingRules says. In the shown code only the BackupCollator setter assigns
        /// it.
        /// </summary>
        protected static CompareInfo _backupCollator = null;
        protected static bool _groupMultiSelect = false;

        /// <summary>
        /// These setters change only the in-memory value; nothing here writes back to prefs.
        /// HandleChanges overwrites the ones it reads on its next call. PreferClassicalTerminology,
        /// CustomRowHeight, CustomListTextSize, GridRowHeight and GridTextSize are not read there.
        /// </summary>
        public static bool ResetFiltersAfterExitGroupEditor { get => _resetFiltersAfterExitGroupEditor; set => _resetFiltersAfterExitGroupEditor = value; }
        public static bool PersistFiltersBetweenLoads { get => _persistFiltersBetweenLoads; set => _persistFiltersBetweenLoads = value; }
        public static bool UseTapForExtendedList { get => _useTapForExtendedList; set => _useTapForExtendedList = value; }
        public static bool JoinImportedImages { get => _joinImportedImages; set => _joinImportedImages = value; }
        public static bool CalculateSetlistDurationUsingAudio { get => _calculateSetlistDurationUsingAudio; set => _calculateSetlistDurationUsingAudio = value; }
        public static bool CapitalizeEachWord { get => _capitalizeEachWord; set => _capitalizeEachWord = value; }
        public static bool ResetPageOrderOnFileChange { get => _resetPageOrderOnFileChange; set => _resetPageOrderOnFileChange = value; }
        public static bool AutomaticallySaveOnBack { get => _automaticallySaveOnBack; set => _automaticallySaveOnBack = value; }
        public static bool PreferClassicalTerminology { get => _preferClassicalTerminology; set => _preferClassicalTerminology = value; }
        public static bool ShowTerminology { get => _showTerminology; set => _showTerminology = value; }
        public static bool ExtractPdfMetadata { get => _extractPdfMetadata; set => _extractPdfMetadata = value; }
        public static int CustomRowHeight { get => _customRowHeight; set => _customRowHeight = value; }
        public static int CustomListTextSize { get => _customListTextSize; set => _customListTextSize = value; }
        public static double GridRowHeight { get => _gridRowHeight; set => _gridRowHeight = value; }
        public static double GridTextSize { get => _gridTextSize; set => _gridTextSize = value; }
        public static bool UseLanguageSortingRules { get => _useLanguageSortingRules; set => _useLanguageSortingRules = value; }
        public static bool GroupMultiSelect { get => _groupMultiSelect; set => _groupMultiSelect = value; }

        /// <summary>
        /// Loads every library setting from prefs in one pass, with the default given at each read.
        /// Steps after the plain reads rely on values set earlier in this call: the caption-format
        /// check, the sort-ignore split that uses NormalizeCharacters, and the text-size and
        /// row-color comparisons that flag a tab refresh.
        /// </summary>
        public static void HandleChanges(Utility.PreferenceDocument prefs)
        {
            // Set defaults, and then override and set from user preferences
            _automaticallyReloadLastPage = prefs.GetBoolean(Strings.prefs_key_automaticallyReloadLastPage, false);
            _firstTimeViewingLibrary = prefs.GetBoolean(Strings.prefs_key_firstTimeViewingLibrary, true);
            _showHelp = prefs.GetBoolean(Strings.prefs_key_showHelp, true);
            _showTerminology = prefs.GetBoolean(Strings.prefs_key_displayTerminologyHelp, true);
            _initialPage = prefs.GetString(Strings.prefs_key_initialPage, Strings.prefs_initialPage_library);
            _useLargeLetters = prefs.GetBoolean(Strings.prefs_key_useLargeLetters, false);
            _loadEntireSetlist = prefs.GetBoolean(Strings.prefs_key_loadEntireSetlist, true);
            _showSimpleSongTitles = prefs.GetBoolean(Strings.prefs_key_songCaptionFormatOff, false);
            _enableSortIgnore = prefs.GetBoolean(Strings.prefs_key_songSortIgnoreEnable, true);
            _songTitleFormat = prefs.GetString(Strings.prefs_key_songTitleFormat, Strings.FORMAT_STRING);
            _songCaptionFormat = prefs.GetString(Strings.prefs_key_songCaptionFormat, Strings.FORMAT_STRING_CAPTION_FILE_PAGES);
            _setlistShareShowTitle = prefs.GetBoolean(Strings.prefs_key_setSongsShowTitle, true);
            _setlistShareSongFormat = prefs.GetString(Strings.prefs_key_setSongsSongFormat, Strings.FORMAT_STRING);
            _useNumberKeyboard = prefs.GetBoolean(Strings.prefs_key_useNumberKeyboard, false);
            _customGroupName = prefs.GetString(Strings.prefs_key_customSetlistName, "");
            _showSongCount = prefs.GetBoolean(Strings.prefs_key_displaySongCount, false);
            _showSetlistDuration = prefs.GetBoolean(Strings.prefs_key_displaySetlistDuration, false);
            _useAggressiveCropping = prefs.GetBoolean(Strings.prefs_key_useAggressiveCropping, false);
            _songSortingMethod = prefs.GetInt(Strings.prefs_key_songSortingMethod, SORT_SONGS_ALPHA);
            _songSortAscending = prefs.GetBoolean(Strings.prefs_key_songSortAscendingEnable, true);
            _useFormattedTitlesForSorting = prefs.GetBoolean(Strings.prefs_key_sortUsingFormattedTitle, true);
            _clearFiltersAfterLoad = prefs.GetBoolean(Strings.prefs_key_clearFiltersAfterSongLoad, false);
            _resetFiltersAfterExitGroupEditor = prefs.GetBoolean(Strings.prefs_key_resetFiltersExitSetlistEdit, true);
            _autoLoadNextSong = prefs.GetBoolean(Strings.prefs_key_autoLoadNextSong, false);
            _skipOneSongGroups = prefs.GetBoolean(Strings.prefs_key_skipSingleSetlists, false);
            _associateAudioAutomatically = prefs.GetBoolean(Strings.prefs_key_associateAudioAutomatically, false);
            _useAudioForFields = prefs.GetBoolean(Strings.prefs_key_useAudioForFields, false);
            _importPdfBookmarks = prefs.GetBoolean(Strings.prefs_key_importPdfBookmarks, false);
            _leftHandAlphabetList = prefs.GetBoolean(Strings.prefs_key_leftHandAlphabetList, false);
            _normalizeCharacters = prefs.GetBoolean(Strings.prefs_key_normalizeCharacters, true);
            _showFloatingToolbar = prefs.GetBoolean(Strings.prefs_key_showFloatingToolbar, true);
            _useLanguageSortingRules = prefs.GetBoolean(Strings.prefs_key_useLanguageSortingRules, true);
            _persistFiltersBetweenLoads = prefs.GetBoolean(Strings.prefs_key_persistFiltersBetweedLoads, false);
            _useTapForExtendedList = prefs.GetBoolean(Strings.prefs_key_useTapForExtendedList, false);
            _joinImportedImages = prefs.GetBoolean(Strings.prefs_key_joinImportedImages, true);
            _calculateSetlistDurationUsingAudio = prefs.GetBoolean(Strings.prefs_key_calculateSetlistDurationUsingAudio, false);
            _capitalizeEachWord = prefs.GetBoolean(Strings.prefs_key_capitalizeEachWord, true);
            _automaticallySaveOnBack = prefs.GetBoolean(Strings.prefs_key_automaticallySaveOnBack, true);
            _resetPageOrderOnFileChange = prefs.GetBoolean(Strings.prefs_key_resetPageOrderOnFileChange, false);
            _extractPdfMetadata = prefs.GetBoolean(Strings.prefs_key_extractPdfMetadata, false);
            _groupMultiSelect = prefs.GetBoolean(Strings.prefs_key_groupEdit_multiSelect, false);

            // Records the stored created-defaults flag under the current database file. Any
            // earlier entry for that same file is replaced.
            var oldValue = prefs.GetBoolean(Strings.prefs_key_createdAppDefaults, false);
            LibraryConfig.CreatedDatabaseDefaults[CoreConfig.DatabaseFile] = oldValue;

            // Group sorting methods
            for (int i = 0; i < _groupSortingMethod.Length; i++)
            {
                // Keys are the prefix with the slot index appended, so slot 3 reads the prefix
                // followed by "3". Slots with no stored value get alpha order, ascending.
                _groupSortingMethod[i] = prefs.GetInt(Strings.prefs_key_groupSortingMethod + i, SORT_GROUP_ALPHA);
                _groupAscending[i] = prefs.GetBoolean(Strings.prefs_key_groupAscending + i, true);
            }

            // An empty caption format forces simple titles on, whatever the caption-format-off
            // preference returned above.
            if (_songCaptionFormat.Length == 0)
            {
                _showSimpleSongTitles = true;
            }

            // An empty custom group name, either stored or the fallback, is replaced by the
            // localized default.
            if (_customGroupName.Length == 0)
            {
                _customGroupName = StringLoader.Get(Strings.prefs_customSetlistName_default);
            }

            if (_unknown == null)
            {
                _unknown = StringLoader.Get(Strings.prefs_default_songInfo_unknown);
            }

            // Get Sort Ignore Words
            string sortWordsStr = prefs.GetString(Strings.prefs_key_songSortIgnoreWords, StringLoader.Get(Strings.prefs_default_songSortIgnoreWords));
            // The list is cleared before it is refilled, so repeated calls do not pile up words.
            _sortIgnoreWords.Clear();
            if (sortWordsStr.Length > 0)
            {
                var sortWordsSplit = sortWordsStr.SplitEx(',', ' ');
                for (int i = 0; i < sortWordsSplit.Length; i++)
                {
                    // NormalizeCharacters already holds this call's stored value, because it was
                    // read earlier in the method. Each word gets a trailing space added after
                    // FixString.
                    _sortIgnoreWords.Add(CommonUtils.FixString(sortWordsSplit[i], NormalizeCharacters) + " ");
                }
            }
            else
            {
                // An empty word string turns sort-ignore off, overriding the enable preference
                // read earlier.
                _enableSortIgnore = false;
            }

            // Set default text size
            var prevSize = _textSize;
            string textSize = prefs.GetString(Strings.prefs_key_mainTextSize, Strings.prefs_default_song_scale);
            try
            {
                // TryParse uses the current culture and writes 0 on failure. For example, "abc"
                // gives 0, and the next check sets 18.
                double.TryParse(textSize, out _textSize);
                // Zero or negative falls back to 18; positive values are clamped to 8..75. Traced
                // examples: "-3" becomes 18, "5" becomes 8, "100" becomes 75, and "20" stays 20.
                if (_textSize <= 0)
                {
                    _textSize = DEFAULT_TEXT_SIZE;
                }
                else
                {
                    if (_textSize < 8)
                    {
                        _textSize = 8;
                    }
                    else if (_textSize > 75)
                    {
                        _textSize = 75;
                    }
                }
            }
            catch (Exception)
            { }

            // An exact double comparison, so any change to the size, including one caused by
            // clamping, flags the tabs for a refresh.
            if (prevSize != _textSize)
            {
                CoreConfig.SetRefreshTabsRequired();
            }

            // Set default alternating row color
            var prevColor = _alternateRowColor;
            // Unlike the MIDI device type, a string that matches no known color keeps the previous
            // color, not a default.
            var rowColor = prefs.GetString(Strings.prefs_key_rowColor, Strings.prefs_default_rowColor);
            if (rowColor.Equals(Strings.prefs_default_rowColor_none))
            {
                _alternateRowColor = ROW_COLOR_NONE;
            }
            else if (rowColor.Equals(Strings.prefs_default_rowColor_lightGray))
            {
                _alternateRowColor = ROW_COLOR_LIGHT_GRAY;
            }
            else if (rowColor.Equals(Strings.prefs_default_rowColor_gray))
            {
                _alternateRowColor = ROW_COLOR_GRAY;
            }
            else if (rowColor.Equals(Strings.prefs_default_rowColor_darkGray))
            {
                _alternateRowColor = ROW_COLOR_DARK_GRAY;
            }
            // Flags a tab refresh only when the mapped color value actually changed from what it
            // was before this call.
            if (prevColor != _alternateRowColor)
            {
                CoreConfig.SetRefreshTabsRequired();
            }

            // Get Text Alignment mode
            string textAlignment = prefs.GetString(Strings.prefs_key_textAlignment, Strings.prefs_textAlignment_left);
            // As with row color, an alignment string that matches none of the three known values
            // keeps whatever alignment was set before.
            if (textAlignment.Equals(Strings.prefs_textAlignment_left))
            {
                _textAlignment = TEXT_ALIGNMENT_LEFT;
            }
            else if (textAlignment.Equals(Strings.prefs_textAlignment_center))
            {
                _textAlignment = TEXT_ALIGNMENT_CENTER;
            }
            else if (textAlignment.Equals(Strings.prefs_textAlignment_right))
            {
                _textAlignment = TEXT_ALIGNMENT_RIGHT;
            }
        }

        /// <summary>
        /// Uses the backup collator when language rules are on and a collator is set.
        /// CompareInfo.Compare with default options is culture-sensitive and case-sensitive.
        /// Otherwise it falls back to ordinal case-insensitive comparison, so "abc" and "ABC"
        /// compare equal.
        /// </summary>
        public static int Compare(string str1, string str2)
        {
            if (_useLanguageSortingRules && _backupCollator != null)
            {
                return _backupCollator?.Compare(str1, str2)
                    ?? string.Compare(str1, str2, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                return string.Compare(str1, str2, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Follows the same rule as Compare for choosing the collator or ordinal path. On the
        /// ordinal path str1 must not be null, because Equals is called on it.
        /// </summary>
        public static bool AreEqual(string str1, string str2)
        {
            if (_useLanguageSortingRules && _backupCollator != null)
            {
                return _backupCollator.AreEqual(str1, str2);
            }
            else
            {
                return str1.Equals(str2, StringComparison.OrdinalIgnoreCase);
            }
        }

        #region Getters and Setters
        public static bool FirstTimeViewingLibrary
        {
            get
            {
                return _firstTimeViewingLibrary;
            }
            set
            {
                _firstTimeViewingLibrary = value;
            }
        }

        /// <summary>
        /// The getter returns the live dictionary, so callers add to or change the shared map
        /// directly. Only subclasses can replace it.
        /// </summary>
        public static Dictionary<string, bool> CreatedDatabaseDefaults
        {
            get
            {
                return _createdDatabaseDefaults;
            }

            protected set
            {
                _createdDatabaseDefaults = value;
            }
        }

        public static bool ShowHelp
        {
            get
            {
                return _showHelp;
            }

            set
            {
                _showHelp = value;
            }
        }

        public static string InitialPage
        {
            get
            {
                return _initialPage;
            }

            set
            {
                _initialPage = value;
            }
        }

        /// <summary>
        /// The setter bypasses the 8 to 75 clamp and does not flag a tab refresh; only
        /// HandleChanges does both.
        /// </summary>
        public static double TextSize
        {
            get
            {
                return _textSize;
            }

            set
            {
                _textSize = value;
            }
        }

        public static bool UseLargeLetters
        {
            get
            {
                return _useLargeLetters;
            }

            set
            {
                _useLargeLetters = value;
            }
        }

        /// <summary>
        /// The setter stores any int and does not flag a tab refresh, unlike a color change made
        /// through HandleChanges.
        /// </summary>
        public static int AlternateRowColor
        {
            get
            {
                return _alternateRowColor;
            }

            set
            {
                _alternateRowColor = value;
            }
        }

        /// <summary>The CSV column name that fills the custom groups, beside "custom groups".</summary>
        public static string HideInSearchName => "Hide in search";

        /// <summary>
        /// This can be a string format as returned from Strings.cs.
        /// </summary>
        /// <summary>The custom group's tab is kept under the key its name is kept under.</summary>
        public static string CustomGroupNameKey => Strings.prefs_key_customSetlistName;

        public static string CustomGroupName
        {
            get
            {
                return _customGroupName;
            }

            set
            {
                _customGroupName = value;
            }
        }

        public static string SongTitleFormat
        {
            get
            {
                return _songTitleFormat;
            }

            set
            {
                _songTitleFormat = value;
            }
        }

        /// <summary>
        /// Setting an empty format here does not turn on ShowSimpleSongTitles; HandleChanges forces
        /// that only when the empty value comes through it.
        /// </summary>
        public static string SongCaptionFormat
        {
            get
            {
                return _songCaptionFormat;
            }

            set
            {
                _songCaptionFormat = value;
            }
        }

        /// <summary>
        /// Backs onto _setlistShareShowTitle; HandleChanges loads it from the set-songs show-title
        /// key.
        /// </summary>
        public static bool GroupShareShowTitle
        {
            get
            {
                return _setlistShareShowTitle;
            }

            set
            {
                _setlistShareShowTitle = value;
            }
        }

        public static string GroupShareSongFormat
        {
            get
            {
                return _setlistShareSongFormat;
            }

            set
            {
                _setlistShareSongFormat = value;
            }
        }

        /// <summary>
        /// HandleChanges forces this to false whenever the stored sort-ignore word string is empty.
        /// </summary>
        public static bool EnableSortIgnore
        {
            get
            {
                return _enableSortIgnore;
            }

            set
            {
                _enableSortIgnore = value;
            }
        }

        /// <summary>
        /// Assigning a new list replaces the shared one. HandleChanges then clears and refills
        /// whichever list is current at that time.
        /// </summary>
        public static List<string> SortIgnoreWords
        {
            get
            {
                return _sortIgnoreWords;
            }

            set
            {
                _sortIgnoreWords = value;
            }
        }

        public static bool UseNumberKeyboard
        {
            get
            {
                return _useNumberKeyboard;
            }

            set
            {
                _useNumberKeyboard = value;
            }
        }

        public static bool UseAggressiveCropping
        {
            get
            {
                return _useAggressiveCropping;
            }

            set
            {
                _useAggressiveCropping = value;
            }
        }

        public static bool AutomaticallyReloadLastPage 
        {
            get
            {
                return _automaticallyReloadLastPage;
            }

            set
            {
                _automaticallyReloadLastPage = value;
            }
        }

        public static bool LoadEntireSetlist 
        { 
            get
            {
                return _loadEntireSetlist;
            }

            set
            {
                _loadEntireSetlist = value;
            }
        }

        public static bool ShowSimpleSongTitles
        {
            get
            {
                return _showSimpleSongTitles;
            }

            set
            {
                _showSimpleSongTitles = value;
            }
        }

        public static bool ShowSongCount
        {
            get
            {
                return _showSongCount;
            }

            set
            {
                _showSongCount = value;
            }
        }

        public static bool ShowSetlistDuration
        {
            get
            {
                return _showSetlistDuration;
            }

            set
            {
                _showSetlistDuration = value;
            }
        }

        public static int SongSortingMethod
        {
            get
            {
                return _songSortingMethod;
            }

            set
            {
                _songSortingMethod = value;
            }
        }

        public static bool SongSortAscending
        {
            get
            {
                return _songSortAscending;
            }

            set
            {
                _songSortAscending = value;
            }
        }

        public static bool UseFormattedTitlesForSorting
        {
            get
            {
                return _useFormattedTitlesForSorting;
            }

            set
            {
                _useFormattedTitlesForSorting = value;
            }
        }

        public static bool ClearFiltersAfterLoad
        {
            get
            {
                return _clearFiltersAfterLoad;
            }

            set
            {
                _clearFiltersAfterLoad = value;
            }
        }

        public static bool AutoLoadNextSong
        {
            get
            {
                return _autoLoadNextSong;
            }

            set
            {
                _autoLoadNextSong = value;
            }
        }

        public static int TextAlignment
        {
            get
            {
                return _textAlignment;
            }

            set
            {
                _textAlignment = value;
            }
        }

        public static bool SkipOneSongGroups
        {
            get
            {
                return _skipOneSongGroups;
            }
            set
            {
                _skipOneSongGroups = value;
            }
        }

        public static bool AssociateAudioAutomatically
        {
            get
            {
                return _associateAudioAutomatically;
            }
            set
            {
                _associateAudioAutomatically = value;
            }
        }

        public static bool UseAudioForFields
        {
            get
            {
                return _useAudioForFields;
            }
            set
            {
                _useAudioForFields = value;
            }
        }

        public static bool ImportPdfBookmarks
        {
            get
            {
                return _importPdfBookmarks;
            }

            set
            {
                _importPdfBookmarks = value;
            }
        }

        public static bool LeftHandAlphabetList
        {
            get
            {
                return _leftHandAlphabetList;
            }

            set
            {
                _leftHandAlphabetList = value;
            }
        }

        public static bool ShowFloatingToolbar
        {
            get
            {
                return _showFloatingToolbar;
            }

            set
            {
                _showFloatingToolbar = value;
            }
        }

        /// <summary>
        /// HandleChanges reads this while splitting the sort-ignore words. A value set here lasts
        /// only until that call reloads it, just before the split.
        /// </summary>
        public static bool NormalizeCharacters
        {
            get
            {
                return _normalizeCharacters;
            }

            set
            {
                _normalizeCharacters = value;
            }
        }

        /// <summary>
        /// Setting null switches Compare and AreEqual to ordinal case-insensitive comparison.
        /// </summary>
        public static CompareInfo BackupCollator
        {
            get
            {
                return _backupCollator;
            }

            set
            {
                _backupCollator = value;
            }
        }

        /// <summary>
        /// Assigning any non-null value here stops HandleChanges from loading the localized unknown
        /// text.
        /// </summary>
        public static string Unknown 
        {
            get
            {
                return _unknown;
            }

            set
            {
                _unknown = value;
            }
        }

        /// <summary>
        /// Getter-only, but it returns the live array, so callers can change individual slots.
        /// HandleChanges overwrites all twelve slots on each call.
        /// </summary>
        public static int[] GroupSortingMethod
        {
            get
            {
                return _groupSortingMethod;
            }
        }

        public static bool[] GroupAscending
        {
            get
            {
                return _groupAscending;
            }
        }
        #endregion
    }

    //--------------------------------------------------------
    // MIDI Configuration
    public class MidiConfig
    {
        public const int MIDI_DEVICE_GENERIC = 0;
        public const int MIDI_DEVICE_KORG = 1;
        public const int MIDI_DEVICE_GENOS = 2;
        /// <summary>
        /// Combines the two flags with a bitwise OR: 1 | 2 = 3. AllowKorg and AllowGenos both
        /// accept this value.
        /// </summary>
        public const int MIDI_DEVICE_KORG_GENOS = MIDI_DEVICE_KORG | MIDI_DEVICE_GENOS;

        private static int _midiReceiveChannel = 0;
        private static int _midiSendChannel = 0;
        private static bool _supportMultipleMidiChannels = false;
        private static int _midiDeviceType = MIDI_DEVICE_GENERIC;
        /// <summary>
        /// A public field so HandleChanges can pass it as an out argument. 0x10 (16) is the value
        /// omni maps to, outside the 0-based channels 0 to 15.
        /// </summary>
        public static int PitchWheelChannel = 0x10;
        /// <summary>
        /// HandleChanges loads this from the MIDI indexing preference.
        /// </summary>
        public static bool UseOneBasedIndex = true;
        private static bool _disableMidi = false;
        private static bool _preventLooping = false;
        private static bool _pitchWheelEnabled = false;
        private static List<string> _defaultMidiInputIds = new List<string>();
        private static List<string> _defaultMidiOutputIds = new List<string>();

        public static bool DisableMidi { get => _disableMidi; set => _disableMidi = value; }
        public static bool PreventLooping { get => _preventLooping; set => _preventLooping = value; }
        public static bool PitchWheelEnabled { get => _pitchWheelEnabled; set => _pitchWheelEnabled = value; }
        public static List<string> DefaultMidiInputIds { get => _defaultMidiInputIds; set => _defaultMidiInputIds = value; }
        public static List<string> DefaultMidiOutputIds { get => _defaultMidiOutputIds; set => _defaultMidiOutputIds = value; }

        /// <summary>
        /// Converts the stored one-based channel strings into 0-based ints, with 16 meaning omni
        /// for the receive and pitch-wheel channels. It then loads the boolean options, maps the
        /// device type, and rebuilds the default input and output device-id lists.
        /// </summary>
        public static void HandleChanges(Utility.PreferenceDocument prefs)
        {
            // Get MIDI Receive Channel
            string channel = prefs.GetString(Strings.prefs_key_midiReceiveChannel, Strings.prefs_default_midiReceiveChannel);
            if (channel.Equals(Strings.prefs_default_midiChannel_omni))
            {
                // Omni is stored as 16, just past the 0-based channels 0 to 15.
                _midiReceiveChannel = 16;
            }
            else
            {
                // Stored channels are one-based, so "1" becomes 0 and "16" becomes 15. Text that
                // does not parse gives channel 0.
                if (CommonUtils.CvTryParseInt(channel, out _midiReceiveChannel))
                {
                    _midiReceiveChannel--;
                }
                else
                {
                    _midiReceiveChannel = 0;
                }
            }

            if (_midiReceiveChannel < 0)
            {
                _midiReceiveChannel = 0;
            }
            // Clamps to 0..16. A stored "20" parses to 19 and is clamped to 16.
            if (_midiReceiveChannel > 0x10)
            {
                _midiReceiveChannel = 0x10;
            }

            // Get MIDI Control Channel
            channel = prefs.GetString(Strings.prefs_key_midiControlChannel, (_midiReceiveChannel == 16 
                ? Strings.prefs_default_midiReceiveChannel : (_midiReceiveChannel + 1).ToString()));
            if (CommonUtils.CvTryParseInt(channel, out _midiSendChannel))
            {
                _midiSendChannel--;
            }
            else
            {
                _midiSendChannel = 0;
            }

            if (_midiSendChannel < 0)
            {
                _midiSendChannel = 0;
            }
            // The send channel has no omni value, so it is clamped to 0..15, not 0..16.
            if (_midiSendChannel > 0xF)
            {
                _midiSendChannel = 0xF;
            }

            // Get Pitch Wheel Channel
            string pitchChannel = prefs.GetString(Strings.prefs_key_pitchWheelChannel, Strings.prefs_default_midiChannel_omni);
            // Follows the same mapping as the receive channel: omni gives 16, "n" gives n-1,
            // unparsable text gives 0, and the result is clamped to 0..16. Without a stored value
            // the default is omni.
            if (pitchChannel.Equals(Strings.prefs_default_midiChannel_omni))
            {
                PitchWheelChannel = 16;
            }
            else
            {
                if (CommonUtils.CvTryParseInt(pitchChannel, out PitchWheelChannel))
                {
                    PitchWheelChannel--;
                }
                else
                {
                    PitchWheelChannel = 0;
                }
            }

            if (PitchWheelChannel < 0)
            {
                PitchWheelChannel = 0;
            }
            if (PitchWheelChannel > 0x10)
            {
                PitchWheelChannel = 0x10;
            }

            // Get additional settings
            _supportMultipleMidiChannels = prefs.GetBoolean(Strings.prefs_key_multipleMidiChannels, false);
            DisableMidi = prefs.GetBoolean(Strings.prefs_key_midiDisableSupport, false);
            PreventLooping = prefs.GetBoolean(Strings.prefs_key_midiPreventLooping2, true);
            PitchWheelEnabled = prefs.GetBoolean(Strings.prefs_key_pitchWheelEnable, false);
            UseOneBasedIndex = prefs.GetBoolean(Strings.prefs_key_midiIndexing, true);

            string deviceType = prefs.GetString(Strings.prefs_key_midiDeviceType, Strings.prefs_default_midiDeviceType_generic);
            // A string that matches no known type falls to generic, unlike LibraryConfig's row
            // color and alignment, which keep the previous value.
            if (deviceType.Equals(Strings.prefs_default_midiDeviceType_korg))
            {
                _midiDeviceType = MIDI_DEVICE_KORG;
            }
            else if (deviceType.Equals(Strings.prefs_default_midiDeviceType_genos))
            {
                _midiDeviceType = MIDI_DEVICE_GENOS;
            }
            else if (deviceType.Equals(Strings.prefs_default_midiDeviceType_korgGenos))
            {
                _midiDeviceType = MIDI_DEVICE_KORG_GENOS;
            }
            else
            {
                _midiDeviceType = MIDI_DEVICE_GENERIC;
            }

            // Clears the lists behind the properties, so repeated calls do not add duplicates. The
            // lists are cleared even when the stored strings are empty.
            DefaultMidiInputIds.Clear();
            DefaultMidiOutputIds.Clear();
            var inputStr = prefs.GetString(Strings.prefs_key_midiInputDevices, "");
            var outputStr = prefs.GetString(Strings.prefs_key_midiOutputDevices, "");

            // Grab default connected midi device Ids
            if (inputStr.Length > 0)
            {
                // Ids are separated by '|' and empty pieces are dropped, so "a||b|" yields "a" and
                // "b".
                var idsInput = inputStr.Split(new char[] { '|' },
                    StringSplitOptions.RemoveEmptyEntries);
                foreach (var inputId in idsInput)
                {
                    DefaultMidiInputIds.Add(inputId);
                }
            }

            if (outputStr.Length > 0)
            {
                var idsOutput = outputStr.Split(new char[] { '|' },
                   StringSplitOptions.RemoveEmptyEntries);
                foreach (var outputId in idsOutput)
                {
                    DefaultMidiOutputIds.Add(outputId);
                }
            }
        }

        #region Getters and Setters

        /// <summary>
        /// The setter does no clamping. HandleChanges produces 0..15, or 16 for omni.
        /// </summary>
        public static int MidiReceiveChannel
        {
            get
            {
                return _midiReceiveChannel;
            }

            set
            {
                _midiReceiveChannel = value;
            }
        }

        /// <summary>
        /// HandleChanges keeps this in 0..15; the setter accepts any int.
        /// </summary>
        public static int MidiSendChannel
        {
            get
            {
                return _midiSendChannel;
            }

            set
            {
                _midiSendChannel = value;
            }
        }

        public static bool SupportMultipleMidiChannels
        {
            get
            {
                return _supportMultipleMidiChannels;
            }

            set
            {
                _supportMultipleMidiChannels = value;
            }
        }

        /// <summary>
        /// Any int is accepted. AllowKorg and AllowGenos match only the exact values 1, 2 and 3, so
        /// other combinations enable neither.
        /// </summary>
        public static int MidiDeviceType
        {
            get
            {
                return _midiDeviceType;
            }

            set
            {
                _midiDeviceType = value;
            }
        }

        /// <summary>
        /// True for the Korg-only value 1 and the combined value 3.
        /// </summary>
        public static bool AllowKorg
        {
            get
            {
                return (_midiDeviceType == MIDI_DEVICE_KORG) ||
                    (_midiDeviceType == MIDI_DEVICE_KORG_GENOS);
            }
        }

        /// <summary>
        /// True for the Genos-only value 2 and the combined value 3.
        /// </summary>
        public static bool AllowGenos
        {
            get
            {
                return (_midiDeviceType == MIDI_DEVICE_GENOS) ||
                    (_midiDeviceType == MIDI_DEVICE_KORG_GENOS);
            }
        }

        #endregion
    }
}
