using System.Text;
using Utility;
using System;

namespace MobileSheetsPro {
    /// <summary>
    /// Holds every text-display setting as static state shared by the whole app, so a change made
    /// through HandleChanges is seen by every reader at once. The initializers below are the values
    /// in effect until preferences are first loaded.
    /// </summary>
    public class TextConfig {
        /**
        * Detect KEY by first chord in song
        */
        public const int DETECT_KEY_BY_FIRST_CHORD   = 0;

        // Chord markers read by Chord.ParseChord: a kept-tempo prefix, an optional chord in
        // parentheses and a bass-only chord; and the chorus tags the key scan folds together.
        public const string TEMPO_PRESERVE_MARK = "~";
        public const string OPTIONAL_CHORD_START = "(";
        public const string OPTIONAL_CHORD_END = ")";
        public const string BASE_CHORD = "/";
        public const string TAG_CHORUS = "Chorus";
        public const string TAG_CHORUS_BEGIN = "[Chorus]";
        public const string TAG_CHORUS_END = "[/Chorus]";
        /**
         * Detect KEY by last chord in song.
         */
        public const int DETECT_KEY_BY_LAST_CHORD = 1;
        /**
         * Detect KEY by all chord progression
         */
        public const int DETECT_KEY_BY_CHORD_PROGRESSION = 2;

        /// <summary>
        /// Several size settings use this as their default, both here and as the fallback when a
        /// preference key is missing, so changing it moves all of them together.
        /// </summary>
        public const int DEFAULT_TEXT_SIZE = 13;
        public const int DEFAULT_TITLE_SIZE = 20;

        // ENCODING
        public const int ENCODING_UTF8 = 0;
        /// <summary>
        /// These numbers are stored in preferences under "encoding" and returned by EncodingToEnum.
        /// Renumbering them would change the meaning of values already saved.
        /// </summary>
        public const int ENCODING_ASCII = 1;
        public const int ENCODING_ISO_8859_1 = 2;
        public const int ENCODING_UTF16BE = 3;
        public const int ENCODING_UTF16LE = 4;
        public const int ENCODING_WINDOWS_1251 = 5;
        public const int ENCODING_WINDOWS_1252 = 6; // i.e. "ANSI"
        public const int ENCODING_WINDOWS_1256 = 7;

        /// <summary>
        /// Source and display chord locales share these values. A preference string is mapped to
        /// one of them, and anything unrecognised becomes CHORD_LOCALE_DEFAULT.
        /// </summary>
        public const int CHORD_LOCALE_DEFAULT = 0;
        public const int CHORD_LOCALE_CZECH = 1;
        public const int CHORD_LOCALE_GERMAN = 2;
        public const int CHORD_LOCALE_SCANDINAVIAN = 3;

        /// <summary>
        /// ScaleBehavior takes these values. HandleChanges falls back to the literal 1, which must
        /// stay equal to SCALE_BEHAVIOR_FONT.
        /// </summary>
        public const int SCALE_BEHAVIOR_DISABLED = 0;
        public const int SCALE_BEHAVIOR_FONT = 1;
        public const int SCALE_BEHAVIOR_PAGE = 2;

        /// <summary>
        /// Wrap text
        /// </summary>
        public static bool WrapText { get; set; } = true;

        /// <summary>
        /// Use multiple columns
        /// </summary>
        public static bool UseMultipleColumns { get; set; } = true;

        /// <summary>
        /// Place chords above lyrics
        /// </summary>
        public static bool PlaceChordsAbove { get; set; } = true;

        /// <summary>
        /// Use fields (song info area)
        /// </summary>
        public static bool UseFieldsForSongs { get; set; } = true;

        /// <summary>
        /// Modulate key with capo down
        /// </summary>
        public static bool ModulateCapoDown { get; set; } = true;

        /// <summary>
        /// Use output directives
        /// </summary>
        public static bool UseOutputDirectives { get; set; } = false;

        /// <summary>
        /// Key detection mode.
        /// </summary>
        public static int KeyDetection { get; set; } = DETECT_KEY_BY_FIRST_CHORD;

        /// <summary>
        /// Auto size the font.
        /// </summary>
        public static bool AutoSizeFont { get; set; } = false;

        /// <summary>
        /// Maximum size of the auto font.
        /// </summary>
        public static int MaxAutoFontSize { get; set; } = 30;

        /// <summary>
        /// Encoding setup.
        /// </summary>
        public static int Encoding { get; set; } = 0;

        /// <summary>
        /// Default font.
        /// </summary>
        public static int FontFamily { get; set; } = 0;

        /// <summary>
        /// Size of the song title.
        /// </summary>
        public static int TitleSize { get; set; } = DEFAULT_TITLE_SIZE;

        /// <summary>
        /// Size of the meta data.
        /// </summary>
        public static int MetaSize { get; set; } = DEFAULT_TEXT_SIZE;

        /// <summary>
        /// Size of lyrics and comments.
        /// </summary>
        public static int LyricsSize { get; set; } = DEFAULT_TEXT_SIZE;

        /// <summary>
        /// Size of inline chords
        /// </summary>
        public static int ChordsSize { get; set; } = DEFAULT_TEXT_SIZE;

        /// <summary>
        /// Size of normal tabulation.
        /// </summary>
        public static int TabSize { get; set; } = DEFAULT_TEXT_SIZE;

        /// <summary>
        /// Size of chorus tabulation.
        /// </summary>
        public static int ChorusSize { get; set; } = DEFAULT_TEXT_SIZE;

        /// <summary>
        /// Highlight color of chords.
        /// </summary>
        public static int ChordHighlight { get; set; } = Colors.WHITE;

        /// <summary>
        /// Color of the chords.
        /// </summary>
        public static int ChordColor { get; set; } = Colors.BLACK;
        /// <summary>
        /// Style of the chords.
        /// </summary>
        public static int ChordStyle { get; set; } = 0;

        /// <summary>
        /// Color of the grid.
        /// </summary>
        public static int GridLineColor { get; set; } = Colors.BLUE;

        /// <summary>
        /// Color of the grid chords.
        /// </summary>
        public static int GridChordColor { get; set; } = Colors.BLACK;

        /// <summary>
        /// Size of inline text within a chord chart.
        /// </summary>
        public static int GridTextSize { get; set; } = DEFAULT_TEXT_SIZE;

        /// <summary>
        /// Show the song title.
        /// </summary>
        public static bool ShowTitle { get; set; } = true;

        /// <summary>
        /// Show the meta data.
        /// </summary>
        public static bool ShowMeta { get; set; } = true;

        /// <summary>
        /// Show song chords.
        /// </summary>
        public static bool ShowChords { get; set; } = true;

        /// <summary>
        /// Show grids in song.
        /// </summary>
        public static bool ShowGrids { get; set; } = true;

        /// <summary>
        /// Show the lyrics inside grids.
        /// </summary>
        public static bool ShowLyrics { get; set; } = true;

        /// <summary>
        /// The spacing between rows in a chord chart.
        /// </summary>
        public static double LineSpacing { get; set; } = 1.2;

        /// <summary>
        /// The total number of chords displayed in a chord chart.
        /// </summary>
        public static int NumberOfChords { get; set; } = 6;

        /// <summary>
        /// Song structure new text settings start with (none).
        /// </summary>
        public static string DefaultStructure { get; set; } = "";

        /// <summary>
        /// Show chord charts at the end of the song.
        /// </summary>
        public static bool ShowChordCharts { get; set; } = true;

        /// <summary>
        /// Sets RTL sections
        /// </summary>
        public static bool Rtl { get; set; } = false;

        /// <summary>
        /// Enable capo setting per song
        /// </summary>
        public static bool EnableCapo { get; set; } = true;

        /// <summary>
        /// Strip chord brackets from display output.
        /// </summary>
        public static bool HideChordBrackets { get; set; } = false;

        /// <summary>
        /// The locale of of the chords given a song/chord sheet.
        /// </summary>
        public static int SourceChordLocale { get; set; } = 0;

        /// <summary>
        /// The locale of the chords displayed to the user.
        /// </summary>
        public static int DisplayChordLocale { get; set; } = 0;

        /// <summary>
        /// How text-scaling should be applied. Normally should be SCALE_BEHAVIOR_FONT, but
        /// SCALE_BEHAVIOR_PAGE can be set as and advanced option to allow users to re-scale font dynamically
        /// at different zoom levels without needing to make adjustments to font sizes.
        /// </summary>
        public static int ScaleBehavior { get; set; } = SCALE_BEHAVIOR_FONT;

        /// <summary>
        /// Allow chords to be recognized in lowercase.
        /// </summary>
        public static bool AllowLowercaseChords { get; set; } = false;

        /// <summary>
        /// Total page width.
        /// </summary>
        public static int FixedPageWidth { get; set; } = -1;

        /// <summary>
        /// Total height of the page.
        /// </summary>
        public static int FixedPageHeight { get; set; } = -1;

        /// <summary>
        /// Page left edge margin.
        /// </summary>
        public static double LeftMargin { get; set; } = 35.0;

        /// <summary>
        /// Page top edge margin.
        /// </summary>
        public static double TopMargin { get; set; } = 25.0;

        /// <summary>
        /// Page right edge margin.
        /// </summary>
        public static double RightMargin { get; set; } = 35.0;

        /// <summary>
        /// Page bottom edge margin.
        /// </summary>
        public static double BottomMargin { get; set; } = 50.0;

        /// <summary>
        /// Column gap size.
        /// </summary>
        public static double ColumnMargin { get; set; } = 40.0;

        /// <summary>
        /// Whether to display encoding menu.
        /// </summary>
        public static bool EnableEncodingSwitch { get; set; }

        /// <summary>
        /// Update cached variables when preferences change.
        /// </summary>
        /// <param name="prefs">Preference document to pull information from.</param>
        public static void HandleChanges(PreferenceDocument prefs) {
            // Every fallback here repeats the matching property initializer, so a missing key
            // gives the same value as a fresh start. Keep the two in step when changing a default.
            WrapText = prefs.GetBoolean("Wrap_Text", true);
            UseMultipleColumns = prefs.GetBoolean("Multicolumns", true);
            PlaceChordsAbove = prefs.GetBoolean("Chords_Above", true);
            UseFieldsForSongs = prefs.GetBoolean("fields", true);
            ModulateCapoDown = prefs.GetBoolean("Capo_Modulate", true);
            UseOutputDirectives = prefs.GetBoolean("use_output_directives", false);
            AutoSizeFont = prefs.GetBoolean("auto_font", false);
            MaxAutoFontSize = 30;
            int maxAutoFontSize = 30;
            // The stored value is a string, so it goes through a parse rather than GetInt; one that
            // does not parse keeps 30.
            if (CommonUtils.CvTryParseInt(prefs.GetString("autofont_max_size", "30"), out maxAutoFontSize))
                MaxAutoFontSize = maxAutoFontSize;
            // Only negative results are replaced. Zero is kept as a valid maximum, while -5
            // becomes 30.
            if (MaxAutoFontSize < 0) {
                MaxAutoFontSize = 30;
            }
            // A value of -1 means no fixed page size, and it is also the value used when the key
            // is missing.
            FixedPageWidth = prefs.GetInt("fixed_page_width", -1);
            FixedPageHeight = prefs.GetInt("fixed_page_height", -1);
            ScaleBehavior = prefs.GetInt("scale_behavior", 1);
            AllowLowercaseChords = prefs.GetBoolean("allow_lowercase_chords", false);

            // GetFloat returns a float that is widened to double. The margin defaults are exact in
            // float, so 35.0f becomes exactly 35.0.
            LeftMargin = prefs.GetFloat("left_margin", 35.0f);
            TopMargin = prefs.GetFloat("top_margin", 25.0f);
            RightMargin = prefs.GetFloat("right_margin", 35.0f);
            BottomMargin = prefs.GetFloat("bottom_margin", 50.0f);
            ColumnMargin = prefs.GetFloat("column_margin", 40.0f);

            HideChordBrackets = prefs.GetBoolean("hide_chord_brackets", false);

            string detectKeyBy = prefs.GetString("detect_key_by", "progression");
            if (detectKeyBy.Equals("first")) {
                KeyDetection = DETECT_KEY_BY_FIRST_CHORD;
            }
            else if (detectKeyBy.Equals("last")) {
                KeyDetection = DETECT_KEY_BY_LAST_CHORD;
            }
            else {
                KeyDetection = DETECT_KEY_BY_CHORD_PROGRESSION;
            }

            // The match is exact and case-sensitive, so "German" does not select
            // CHORD_LOCALE_GERMAN and falls through to the default.
            string chordLocale = prefs.GetString("source_chord_locale", "default");
            switch (chordLocale) {
                case "default":
                    SourceChordLocale = TextConfig.CHORD_LOCALE_DEFAULT;
                    break;
                case "czech":
                    SourceChordLocale = TextConfig.CHORD_LOCALE_CZECH;
                    break;
                case "german":
                    SourceChordLocale = TextConfig.CHORD_LOCALE_GERMAN;
                    break;
                case "scandinavian":
                    SourceChordLocale = TextConfig.CHORD_LOCALE_SCANDINAVIAN;
                    break;
                // An unknown or misspelt locale name quietly falls back to the default notation
                // instead of failing.
                default:
                    SourceChordLocale = TextConfig.CHORD_LOCALE_DEFAULT;
                    break;
            }

            // This reuses the local variable but is mapped separately, so the source and display
            // locales can differ. Chords can then be read in one notation and shown in another.
            chordLocale = prefs.GetString("display_chord_locale", "default");
            switch (chordLocale) {
                case "default":
                    DisplayChordLocale = TextConfig.CHORD_LOCALE_DEFAULT;
                    break;
                case "czech":
                    DisplayChordLocale = TextConfig.CHORD_LOCALE_CZECH;
                    break;
                case "german":
                    DisplayChordLocale = TextConfig.CHORD_LOCALE_GERMAN;
                    break;
                case "scandinavian":
                    DisplayChordLocale = TextConfig.CHORD_LOCALE_SCANDINAVIAN;
                    break;
                default:
                    DisplayChordLocale = TextConfig.CHORD_LOCALE_DEFAULT;
                    break;
            }

            // The menu switch and the chosen encoding are read independently, so Encoding keeps
            // its stored value even when the menu is hidden.
            EnableEncodingSwitch = prefs.GetBoolean("encoding_switch", false);
            // This is stored as one of the ENCODING_ constants, not as a name. Use EncodingToEnum
            // to turn a name into this value.
            Encoding = prefs.GetInt("encoding", ENCODING_UTF8);
            Rtl = prefs.GetBoolean("rtl", false);


            // This is a font index, not a family name, and 0 is the default entry.
            FontFamily = prefs.GetInt("font", 0);

            TitleSize = prefs.GetInt("title_size", DEFAULT_TITLE_SIZE);
            MetaSize = prefs.GetInt("author_size", DEFAULT_TEXT_SIZE);
            LyricsSize = prefs.GetInt("lyrics_size", DEFAULT_TEXT_SIZE);
            ChordsSize = prefs.GetInt("chords_size", DEFAULT_TEXT_SIZE);
            // This must come after LyricsSize is read, because a missing tabulation size inherits
            // the freshly loaded lyrics size. For example, with lyrics_size 16 and no
            // tabulations_size, TabSize becomes 16.
            TabSize = prefs.GetInt("tabulations_size", LyricsSize);
            ChorusSize = prefs.GetInt("chorus_size", ChorusSize);

            // Colours are stored as plain ints in the same format as the Colors constants used for
            // the defaults.
            ChordHighlight = prefs.GetInt("chord_highlight", Colors.WHITE);
            ChordColor = prefs.GetInt("chord_color", Colors.BLACK);
            ChordStyle = prefs.GetInt("chord_style", 0);
            GridLineColor = prefs.GetInt("grid_line_color", Colors.BLUE);
            GridChordColor = prefs.GetInt("grid_chord_color", Colors.BLACK);
            GridTextSize = prefs.GetInt("grid_text_size", DEFAULT_TEXT_SIZE);

            ShowTitle = prefs.GetBoolean("show_title", true);
            ShowMeta = prefs.GetBoolean("show_author", true);
            ShowChords = prefs.GetBoolean("show_chords", true);
            ShowGrids = prefs.GetBoolean("show_grids", true);
            ShowLyrics = prefs.GetBoolean("show_lyrics", true);

            // The float is widened to double, so the 1.2f default arrives as about 1.2000000477,
            // not exactly 1.2. Avoid exact equality checks against 1.2.
            LineSpacing = prefs.GetFloat("chord_chart_line_spacing", 1.2f);
            NumberOfChords = prefs.GetInt("chord_chart_number_chords", 6);
            ShowChordCharts = prefs.GetBoolean("chord_charts", true);
            EnableCapo = prefs.GetBoolean("capo", true);
        }

        /// <summary>
        /// Convert a string encoding to enum
        /// </summary>
        /// <param name="encoding">Encoding as a string</param>
        /// <returns>The matching encoding ENUM value</returns>
        public static int EncodingToEnum(string encoding) {
            // The comparison is ordinal and case-sensitive, so "utf-8" or "Windows-1252" match
            // nothing and end at the UTF-8 fallback. A null argument throws
            // NullReferenceException, because Equals is called on the argument itself.
            if (encoding.Equals("UTF-8")) {
                return TextConfig.ENCODING_UTF8;
            } else if (encoding.Equals("ISO-8859-1")) {
                return TextConfig.ENCODING_ISO_8859_1;
            } else if (encoding.Equals("UTF-16BE")) {
                return TextConfig.ENCODING_UTF16BE;
            } else if (encoding.Equals("UTF-16LE")) {
                return TextConfig.ENCODING_UTF16LE;
            } else if (encoding.Equals("windows-1251")) {
                return TextConfig.ENCODING_WINDOWS_1251;
            } else if(encoding.Equals("windows-1252")) {
                return TextConfig.ENCODING_WINDOWS_1252;
            } else if (encoding.Equals("windows-1256")) {
                return TextConfig.ENCODING_WINDOWS_1256;
            } else if(encoding.Equals("US-ASCII")) {
                return TextConfig.ENCODING_ASCII;
            }
            // Any unrecognised name maps to UTF-8, so callers cannot tell an unknown encoding from
            // a real UTF-8 request.
            return TextConfig.ENCODING_UTF8;
        }
    }
}
