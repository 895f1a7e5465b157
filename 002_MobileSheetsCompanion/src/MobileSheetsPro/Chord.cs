/*
 * Represents one chord symbol from song text. ParseChord reads a token such as "F#m7/C#" into a
 * root note, modifier bit flags, trailing unparsed text and an optional slash chord, and the
 * constructors rebuild the display text from those parts for the chosen note-name locale.
 * GetChordNote and ParseInfo share a read cursor: the root and its accidental are consumed first,
 * then ParseChord scans the characters that follow. Transform later moves the root by semitones
 * through INDEX_LOOKUP and back through SHARP_LOOKUP or FLAT_LOOKUP, remembering what it already
 * applied so that repeated calls apply only the change, and it recurses into the slash chord. The
 * static helpers step through keys, swap enharmonic spellings and find relative major and minor
 * chords.
 */
using System;
using System.Linq;

namespace MobileSheetsPro.Text
{
    /// <summary>
    /// Instances are mutable: Transform rewrites the root and the display text in place, so a chord
    /// object held in several places changes everywhere at once.
    /// </summary>
    public class Chord
    {
        // Root notes
        public const sbyte INVALID = -1;
        /// <summary>
        /// Each natural is followed by its sharp, and each natural after C is preceded by its flat,
        /// so GetChordNote can add 1 for a sharp and subtract 1 for a flat. There are 17 roots from
        /// 0 to 16; E# lands on F, Fb on E, Cb wraps to B, and B# gives 17, which no constant
        /// names.
        /// </summary>
        public const sbyte C = 0;
        public const sbyte C_SHARP = 1;
        public const sbyte D_FLAT = 2;
        public const sbyte D = 3;
        public const sbyte D_SHARP = 4;
        public const sbyte E_FLAT = 5;
        public const sbyte E = 6;
        public const sbyte F = 7;
        public const sbyte F_SHARP = 8;
        public const sbyte G_FLAT = 9;
        public const sbyte G = 10;
        public const sbyte G_SHARP = 11;
        public const sbyte A_FLAT = 12;
        public const sbyte A = 13;
        public const sbyte A_SHARP = 14;
        public const sbyte B_FLAT = 15;
        /// <summary>
        /// B is the highest valid root; Transform folds anything above it back down by subtracting
        /// 17.
        /// </summary>
        public const sbyte B = 16;

        // Modifiers
        public const int MOD_NONE = 0;
        /// <summary>
        /// Modifiers are single bits combined with |. ParseChord starts every chord at MAJOR, so a
        /// parsed minor chord carries MAJOR | MINOR (3).
        /// </summary>
        public const int MAJOR = 1;
        public const int MINOR = 2;
        public const int DIMINISHED = 4;
        public const int FLAT_FIFTH = 8;
        public const int DIMINISHED_SEVENTH = 16;
        public const int SHARP_FIFTH = 32;
        public const int NUMBER_CHORD = 64;
        public const int MAJOR_SEVENTH = 128;
        public const int DOMINANT_SEVENTH = 256;
        public const int MAJOR_NINTH = 512;
        public const int DOMINANT_NINTH = 1024;
        public const int FLAT_NINTH = 2048;
        public const int ADD_NINTH = 4096;
        public const int SHARP_NINTH = 8192;
        public const int MAJOR_ELEVENTH = 16384;
        public const int DOMINANT_ELEVENTH = 32768;
        public const int SHARP_ELEVENTH = 65536;
        public const int MAJOR_THIRTEENTH = 131072;
        public const int DOMINANT_THIRTEENTH = 262144;
        public const int SUSPENDED_SECOND = 524288;
        public const int SUSPENDED_FOURTH = 1048576;
        public const int POWER_CHORD = 2097152;
        /// <summary>
        /// Equals 2^22, one bit above POWER_CHORD; the constructor also uses it as the multiplier
        /// that packs the root into _chordint.
        /// </summary>
        public const int DIVISION = 4194304;



        /// <summary>
        /// Indexed by key constant and read by Transform to pick sharp or flat spelling when no
        /// direction is given. The first 17 entries follow the root constants. Transform adds 17 to
        /// the index for minor keys, and any index past the end falls back to flats.
        /// </summary>
        public static bool[] USES_SHARPS = new bool[] {
                    true,  // C
                    true, // C#
                    false, // Db
                    true,  // D
                    true, // D#
                    false, // Eb
                    true,  // E
                    false, // F
                    true, // F#
                    false, // Gb
                    true,  // G
                    true, // G#
                    false, // Ab
                    true,  // A
                    true, // A#
                    false, // Bb
                    true,  // B

                    false, // Cm
                    true, // C#m
                    false, // Dbm
                    false, // Dm
                    true, // D#m
                    false, // Ebm
                    true,  // Em
                    false, // Fm
                    true, // F#m
                    false, // Gbm
                    false, // Gm
                    true, // G#m
                    false, // Abm
                    false, // Am
                    true, // A#m
                    false, // Bbm
                    true  // Bm
            };
        /// <summary>
        /// Maps each root constant to its pitch class 0..11 with C at 0, so enharmonic pairs such
        /// as C# and Db share an index. Transform and the key-stepping helpers do their arithmetic
        /// in this space, and a root outside 0..16 would index past the end.
        /// </summary>
        public static sbyte[] INDEX_LOOKUP = new sbyte[] {
                    0,  // C
                    1, // C#
                    1, // Db
                    2, // D
                    3, // D#
                    3, // Eb
                    4,  // E
                    5, // F
                    6, // F#
                    6, // Gb
                    7, // G
                    8, // G#
                    8, // Ab
                    9, // A
                    10, // A#
                    10, // Bb
                    11  // B
            };
        /// <summary>
        /// Maps a pitch class 0..11 back to a root constant, this table spelling black keys with
        /// sharps and FLAT_LOOKUP with flats. Both must stay 12 long, because Transform wraps with
        /// SHARP_LOOKUP.Length for either table. Example: pitch class 1 gives C_SHARP (1) here and
        /// D_FLAT (2) in FLAT_LOOKUP.
        /// </summary>
        public static sbyte[] SHARP_LOOKUP = new sbyte[] {
                    0,  // C
                    1, // C#
                    3, // D
                    4, // D#
                    6,  // E
                    7, // F
                    8, // F#
                    10, // G
                    11, // G#
                    13, // A
                    14, // A#
                    16  // B
            };
        // [0, 2, 3, 5, 6, 7, 9, 10, 12, 13, 15, 16]
        public static sbyte[] FLAT_LOOKUP = new sbyte[] {
                    0,  // C
                    2, // Db
                    3, // D
                    5, // Eb
                    6,  // E
                    7, // F
                    9, // Gb
                    10, // G
                    12, // Ab
                    13, // A
                    15, // Bb
                    16  // B
            };

        /// <summary>
        /// Root note text followed by the chord type, e.g. "C#m7", without pre-text, extra text or
        /// split chord.
        /// </summary>
        private string _chordStr;
        /// <summary>
        /// Complete display string returned by FullText and ToString; the constructors build it and
        /// Transform rebuilds it.
        /// </summary>
        private string _fullText;
        private string _rootNoteStr;
        /// <summary>
        /// Trailing text that was not parsed as a modifier. The split-chord constructor appends "/"
        /// to it, so Transform can put the split chord's text directly after it.
        /// </summary>
        private string _extra;
        /// <summary>
        /// Everything after the root note in _chordStr, kept apart so Transform can put a new root
        /// in front of it unchanged.
        /// </summary>
        private string _chordType;
        /// <summary>
        /// A root constant, INVALID for a text-only entry, or 17 when the source read "B#".
        /// </summary>
        private sbyte _rootChord = INVALID;
        private int _modifiers = MOD_NONE;
        private Chord _splitChord = null;
        /// <summary>
        /// Source locale: any non-zero value lets the parser accept H as natural B, and 1 or 2 also
        /// make a bare uppercase B read as B flat.
        /// </summary>
        private int _srcLocale;
        /// <summary>
        /// Display locale: 0 writes natural B as B and B flat as Bb; any other value writes natural
        /// B as H, and 1 or 2 also write B flat as a plain B and spell minor as "Min".
        /// </summary>
        private int _dspLocale;
        /// <summary>
        /// Root and flags packed as modifiers + DIVISION * (root - 1); e.g. D (3) with MAJOR |
        /// MINOR (3) gives 3 + 4194304 * 2 = 8388611.
        /// </summary>
        private int _chordint = -1;
        private bool _optional = false;
        private bool _lowercase = false;
        private string _preText = "";
        /// <summary>
        /// Root as it was before the first Transform that got past the early checks; -1 until then.
        /// </summary>
        private sbyte _useChordNote = -1;
        /// <summary>
        /// Transposition (offset plus transpose) and capo already applied to _rootChord. Transform
        /// subtracts these from each new request so a call applies only the difference.
        /// </summary>
        private int _transOffsetApplied = 0;
        private int _capoApplied = 0;


        /// <summary>
        /// Regex bodies (without the brackets) matching a bracketed chord and a bracketed
        /// Nashville number, used to strip chords when measuring lyrics.
        /// </summary>
        public const string _chordRegexFilter = "[A-Ha-h][#b]?[^\\]\\[]*";
        public const string _nashvilleRegexFilter = "[#b]?[1-7][^\\]\\[]*";

        /// <summary>
        /// Hidden from debugger variable windows; the BaseChordOnly property shows the same value.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _baseChordOnly;

        /// <summary>
        /// Creates a chord from its root note, modifier flags and text, and builds its display text.
        /// </summary>
public Chord(sbyte rootChord, int modifiers, string chordStr, string preText, string extra, bool baseChordOnly, int sourceLocale, int displayLocale, bool optional, bool lowercase = false)
        {
            _srcLocale = sourceLocale;
            _dspLocale = displayLocale;
            _optional = optional;
            _lowercase = lowercase;
            _preText = preText;

            // make sure chordStr matches locale settings
            // Unicode flats and sharps become the b/# the parser reads.
            chordStr = chordStr.Replace("H", "B").Replace("♭", "b").Replace("♯", "#");
            // Lowercase h only becomes b when lowercase chords are enabled and this chord was read
            // in lowercase. For bools the non-short-circuit & used here gives the same result as
            // &&.
            if (TextConfig.AllowLowercaseChords & lowercase)
                chordStr = chordStr.Replace("h", "b");

            if (displayLocale != 0 || sourceLocale != 0)
            {
                // As above: unicode flats and sharps become the b/# the parser reads.
                chordStr = chordStr.Replace("♭", "b");
                if(TextConfig.AllowLowercaseChords & lowercase)
                    chordStr = chordStr.Replace("♯", "#");
            }

            _rootChord = rootChord;
            _modifiers = modifiers;
            _chordint = modifiers + (DIVISION * (rootChord - 1));
            _chordStr = chordStr;
            _extra = extra;
            BaseChordOnly = baseChordOnly;

            // determine root note substring and "modifier" substring
            _rootNoteStr = GetRootNoteStr(_rootChord, lowercase, true, displayLocale);
            // The locale-free root text sets how many characters of chordStr belong to the root:
            // "C#m7" with C_SHARP gives a root length of 2 and a type of "m7".
            int rootnotelen = _rootNoteStr.Length;
            if (_chordStr.Length > rootnotelen)
                _chordType = _chordStr.Substring(rootnotelen);
            else
            {
                // In source locales 1 and 2 a bare B means B flat, whose locale-free text "Bb" is
                // longer than the input. The type then starts after the single B, so "Bm" gives
                // "m" and "B" gives an empty type, while "Bb" itself fails the check and also
                // leaves the type empty.
                if ((sourceLocale == 1 || sourceLocale == 2)
                    && rootChord == B_FLAT && chordStr[0] == 'B' && (chordStr.Length == 1 || chordStr[1] != 'b'))
                    _chordType = _chordStr.Substring(1);
                else
                    _chordType = "";
            }

            // replace lowercase m with Min
            if((modifiers & MINOR) == MINOR && displayLocale == 1 && !_chordType.Contains("Min") && _chordType.Length > 0)
            {
                // Display locale 1 spells minor as "Min": "m7" becomes "Min7", and a lone "m"
                // reaches the Replace branch and becomes "Min". A type that already contains "Min"
                // is left alone.
                if (_chordType[0] == 'm' && _chordType.Length > 1 && _chordType[1] != 'i')
                    _chordType = "Min" + _chordType.Substring(1);
                else if (_chordType.Length > 2 && _chordType[1] == 'm' && _chordType[2] != 'i')
                    _chordType = _chordType[0] + "Min" + _chordType.Substring(2);
                else
                    _chordType = _chordType.Replace("m", "Min");
            }


            // Non-zero display locales then swap in the localized root, e.g. natural B becomes H,
            // and the chord text is rebuilt around the unchanged type.
            if (displayLocale != 0)
            {
                _rootNoteStr = GetRootNoteStr(_rootChord, _lowercase, false, displayLocale);
                _chordStr = _rootNoteStr + _chordType;
            }

            // The text is built from the inside out, so an optional base chord with pre-text reads
            // "[" + preText + "(" + chord + extra + "]". Only an opening parenthesis marks a base
            // chord, and pre-text is added only when it is not blank.
            if (BaseChordOnly)
                _fullText = "(" + _chordStr;
            else
                _fullText = _chordStr;

            if (!string.IsNullOrWhiteSpace(preText))
                _fullText = preText + _fullText;

            if (_extra != null)
                _fullText += _extra;

            if (_optional)
                _fullText = "[" + _fullText + "]";
        }

        /// <summary>
        /// Create a Chord with an associated split (slash) chord appended to its display text.
        /// </summary>
public Chord(sbyte rootChord, int modifiers, string chordStr, string preText, string extra, bool baseChordOnly, int sourceLocale, int displayLocale, Chord splitChord, bool optional, bool lowercase)
            : this(rootChord, modifiers, chordStr, preText, extra, baseChordOnly, sourceLocale, displayLocale, optional, lowercase)
        {
            // The base constructor has already built _fullText without the split chord; this block
            // appends "/" and the split chord's own full text, which already holds any brackets or
            // pre-text of its own.
            if (splitChord != null)
            {
                _splitChord = splitChord;

                // The slash is also stored in _extra, because Transform rebuilds the text as extra
                // followed by the split chord and would otherwise lose it.
                if (_extra != null)
                    _extra += "/";
                else
                    _extra = "/";

                // For optional chords the outer brackets are trimmed first, so the slash and split
                // chord land inside them, and the closing bracket is put back after the split
                // chord.
                if (_optional)
                {
                    if (!string.IsNullOrEmpty(_preText))
                        _fullText = CommonUtils.SubstringEx(_fullText, 0, _preText.Length) + CommonUtils.SubstringEx(_fullText, _preText.Length + 1, _fullText.Length - 1);
                    else
                        _fullText = CommonUtils.SubstringEx(_fullText, 0, _fullText.Length - 1);
                }
                _fullText = _fullText + "/" + splitChord._fullText;

                if (_optional)
                    _fullText += ']';

                // Only the optional form had its pre-text taken out above; it goes back before the
                // bracket.
                if (_optional && !string.IsNullOrEmpty(preText))
                    _fullText = preText + _fullText;
            }
        }

        public string FullText
        {
            get
            {
                return _fullText;
            }
        }

        /// <summary>
        /// The root note of this chord, represented by the defined sbyte constant (e.g., C, C_SHARP, D_FLAT, D, etc.).
        /// </summary>
        public sbyte RootNote 
        { 
            get { return _rootChord; }
        }


        /// <summary>
        /// True when the source token began with the base-chord mark; only the constructor sets it.
        /// </summary>
        public bool BaseChordOnly { get => _baseChordOnly;
            private set => _baseChordOnly = value;
        }

        /// <summary>
        /// Returns the display text for a root constant. Unknown values, including INVALID, give an
        /// empty string. With ignoreLocale set to true, the locale-independent form is always
        /// returned, and the constructor uses that form's length to split the chord type.
        /// </summary>
        // The plain note names the parser reads.
        public static string GetRootNoteStr(sbyte chord, bool lowercase, bool ignoreLocale, int dspLoc)
        {
            switch (chord)
            {
                case C:
                    return TextConfig.AllowLowercaseChords & lowercase ? "c" : "C";
                case C_SHARP:
                    return TextConfig.AllowLowercaseChords & lowercase ? "c#" : "C#";
                case D_FLAT:
                    return TextConfig.AllowLowercaseChords & lowercase ? "db" : "Db";
                case D:
                    return TextConfig.AllowLowercaseChords & lowercase ? "d" : "D";
                case D_SHARP:
                    return TextConfig.AllowLowercaseChords & lowercase ? "d#" : "D#";
                case E_FLAT:
                    return TextConfig.AllowLowercaseChords & lowercase ? "eb" : "Eb";
                case E:
                    return TextConfig.AllowLowercaseChords & lowercase ? "e" : "E";
                case F:
                    return TextConfig.AllowLowercaseChords & lowercase ? "f" : "F";
                case F_SHARP:
                    return TextConfig.AllowLowercaseChords & lowercase ? "f#" : "F#";
                case G_FLAT:
                    return TextConfig.AllowLowercaseChords & lowercase ? "gb" : "Gb";
                case G:
                    return TextConfig.AllowLowercaseChords & lowercase ? "g" : "G";
                case G_SHARP:
                    return TextConfig.AllowLowercaseChords & lowercase ? "g#" : "G#";
                case A_FLAT:
                    return TextConfig.AllowLowercaseChords & lowercase ? "ab" : "Ab";
                case A:
                    return TextConfig.AllowLowercaseChords & lowercase ? "a" : "A";
                case A_SHARP:
                    return TextConfig.AllowLowercaseChords & lowercase ? "a#" : "A#";
                case B_FLAT:
                    // Display locales 1 and 2 write B flat as a plain B, matching GetChordNote,
                    // which reads a bare uppercase B as B flat in source locales 1 and 2.
                    if (!ignoreLocale && (dspLoc == 1 || dspLoc == 2))
                        return TextConfig.AllowLowercaseChords & lowercase ? "b" : "B";
                    else
                        return TextConfig.AllowLowercaseChords & lowercase ? "bb" : "Bb";
                case B: 
                    // Any non-zero display locale writes natural B as H.
                    if(!ignoreLocale && dspLoc != 0)
                        return TextConfig.AllowLowercaseChords & lowercase ? "h" : "H";
                    else
                        return TextConfig.AllowLowercaseChords & lowercase ? "b" : "B";
                // INVALID and 17 (a parsed "B#") have no text.
                default: return "";
            }
        }

        /// <summary>
        /// Reads the root note from info._chars[0], advances info._pos past the letter and at most
        /// one accidental, and returns a root constant or INVALID. It always looks at the first
        /// character, so the ParseInfo must start at position 0. Lowercase letters count only when
        /// TextConfig.AllowLowercaseChords is on, and then info._lowercase is set. ParseChord
        /// relies on info._pos afterwards to know where the chord type begins.
        /// </summary>
        public static sbyte GetChordNote(ParseInfo info, int sourceLocale)
        {
            // An empty string yields INVALID and leaves the position at 0.
            if (info._chars.Length == 0)
            {
                return INVALID;
            }
            sbyte chord;
            char chAt = info._chars[0];
            switch (chAt)
            {
                case 'A': chord = A;
                    break;
                case 'a':
                    if (TextConfig.AllowLowercaseChords)
                    {
                        chord = A;
                        info._lowercase = true;
                    }
                    else{
                        return INVALID;
                    }
                    break;
                case 'B': chord = B;
                    break;
                case 'b':
                    if (TextConfig.AllowLowercaseChords)
                    {
                        chord = B;
                        info._lowercase = true;
                    }
                    else{
                        return INVALID;
                    }
                    break;
                case 'C': chord = C;
                    break;
                case 'c':
                    if (TextConfig.AllowLowercaseChords)
                    {
                        chord = C;
                        info._lowercase = true;
                    }
                    else{
                        return INVALID;
                    }
                    break;
                case 'D': chord = D;
                    break;
                case 'd':
                    if (TextConfig.AllowLowercaseChords)
                    {
                        chord = D;
                        info._lowercase = true;
                    }
                    else{
                        return INVALID;
                    }
                    break;
                case 'E': chord = E;
                    break;
                case 'e':
                    if (TextConfig.AllowLowercaseChords)
                    {
                        chord = E;
                        info._lowercase = true;
                    }
                    else{
                        return INVALID;
                    }
                    break;
                case 'F': chord = F;
                    break;
                case 'f':
                    if (TextConfig.AllowLowercaseChords)
                    {
                        chord = F;
                        info._lowercase = true;
                    }
                    else{
                        return INVALID;
                    }
                    break;
                case 'G': chord = G;
                    break;
                case 'g':
                    if (TextConfig.AllowLowercaseChords)
                    {
                        chord = G;
                        info._lowercase = true;
                    }
                    else{
                        return INVALID;
                    }
                    break;
                // H is natural B only in a non-zero source locale; locale 0 rejects it, in either
                // case.
                case 'H': if (sourceLocale != 0)
                        chord = B;
                    else
                        return INVALID;
                    break;
                case 'h':
                    if(TextConfig.AllowLowercaseChords)
                    {
                        if (sourceLocale != 0)
                        {
                            chord = B;
                            info._lowercase = true;
                        }
                        else
                            return INVALID;
                    }
                    else{
                        return INVALID;
                    }
                    break;
                default: return INVALID;
            }

            info._pos++;
            // A lone letter: in source locales 1 and 2 an uppercase B by itself names B flat.
            if (info._pos >= info._chars.Length)
            {
                if ((sourceLocale == 1 || sourceLocale == 2) && chord == B && chAt == 'B')
                    chord = B_FLAT;
                return chord;
            }
            char next = info._chars[info._pos];
            // A sharp is the constant right after each natural, so C (0) becomes C_SHARP (1). E
            // (6) gives 7, which is F, and B (16) gives 17, a value outside the named roots.
            if (next == '#')
            {
                chord++;
                info._pos++;
            }
            else if (next == 'b')
            {
                // A flat is the constant right before each natural, e.g. E (6) gives E_FLAT (5)
                // and F (7) gives E (6). C has no constant below it, so Cb is set to B directly.
                if (chord == C)
                    chord = B;
                else
                    chord--;
                info._pos++;
            }
            // Only an unaltered uppercase B is reinterpreted: "Bb" is already B_FLAT, "B#" is 17,
            // and "H" keeps natural B because chAt is not 'B'.
            if ((sourceLocale == 1 || sourceLocale == 2) && chord == B && chAt == 'B')
                chord = B_FLAT;
            return chord;
        }

        /// <summary>
        /// Parses one chord token into a Chord. It returns null for an empty token, for
        /// unrecognized text when allowExtraText is false, or when building the fallback chord
        /// throws. With allowExtraText, the text from the first unrecognized sequence onward is
        /// kept as the chord's extra text instead. Prefix marks are removed in this order: tempo
        /// mark, optional brackets, base-chord mark.
        /// </summary>
        public static Chord ParseChord(string chord, bool allowExtraText, int srcLoc, int dspLoc)
        {
            // check for pre text
            string preText = null;
            // The tempo mark is removed only when something follows it. It is kept as pre-text so
            // the display shows it again, and the first character is what gets removed.
            if (chord.StartsWith(TextConfig.TEMPO_PRESERVE_MARK) && chord.Length > 1)
            {
                preText = TextConfig.TEMPO_PRESERVE_MARK;
                chord = chord.Substring(1);
            }

            int chordLen = chord.Length;
            if (chordLen == 0)
                return null;

            // check for optional chord
            bool optional = false;
            // Both the start and the end mark must be present before the token counts as optional
            // and its inner text is parsed.
            if (chord.StartsWith(TextConfig.OPTIONAL_CHORD_START) && chord.EndsWith(TextConfig.OPTIONAL_CHORD_END))
            {
                optional = true;
                chord = CommonUtils.SubstringEx(chord, 1, chord.Length - 1);
                chordLen = chord.Length;
            }

            // check for base chord
            bool baseChordOnly = false;
            // The base-chord mark needs at least one character after it; a token that is only the
            // mark is parsed as it stands.
            if(chord.StartsWith(TextConfig.BASE_CHORD) && chordLen > 1)
            {
                chord = chord.Substring(1);
                chordLen = chord.Length;
                baseChordOnly = true;
            }

            // ParseInfo carries the read position back from GetChordNote; after the call info._pos
            // points just past the root and accidental.
            ParseInfo info = new ParseInfo(chord, 0, false);
            sbyte rootChord = GetChordNote(info, srcLoc);
            bool lowercase = info._lowercase;
            // Every chord starts as MAJOR, so a minor chord ends with MAJOR | MINOR (3), the same
            // value GetMinorEquivalent uses.
            int mods = MAJOR;
            if (rootChord == INVALID)
            {
                // With allowExtraText, text that doesn't start with a note still becomes a Chord,
                // with root INVALID and the whole text as extra; Transform returns early for it. A
                // leading '*' is dropped first.
                if (allowExtraText)
                {
                    if (chord.Length > 0 && chord[0] == '*')
                        chord = chord.Substring(1);
                    return new Chord(rootChord, 1, "", preText, chord, baseChordOnly, srcLoc, dspLoc, optional, lowercase);
                }
                else return null;
            }

            // Nothing after the root: e.g. "F#" returns here with MAJOR only.
            if (info._pos >= chordLen)
            {
                return new Chord(rootChord, 1, chord, preText, null, baseChordOnly, srcLoc, dspLoc, optional, lowercase);
            }

            Chord splitChord = null;
            // The last slash with text after it splits off a bass chord, parsed recursively with
            // the same settings: "Am7/G" gives split chord G and leaves "Am7" for the loop. If
            // that part cannot be parsed, the slash stays in the text and the loop below meets it
            // as an unknown character.
            int lastIndex = chord.LastIndexOf('/');
            if (lastIndex >= 0 && (lastIndex + 1) < chordLen)
            {
                splitChord = ParseChord(chord.Substring(lastIndex + 1), allowExtraText, srcLoc, dspLoc);
                // With allowExtraText the recursion returns a text-only chord even for a tail that
                // isn't a note, so the split is taken in that case too.
                if(splitChord != null)
                {
                    chord = chord.Substring(0, lastIndex);
                    chordLen = chord.Length;
                }
            }

            // Scans the characters after the root one at a time; each case sets flag bits and may
            // skip the characters it consumed. At the first sequence it does not know, the chord
            // is cut there: the text before becomes the chord string and the rest becomes extra
            // text, or null is returned when allowExtraText is false.
            int i = info._pos;
            while (i < chordLen)
            {
                char ch = chord[i++];
                try { 
                    switch (ch)
                    {
                        // A final m, or "min", is minor; "maj" with an optional 7, 9, 11 or 13
                        // adds a major extension. Any other character after m still counts as
                        // minor and is scanned on the next pass, so "Cm7" sets MINOR and then
                        // DOMINANT_SEVENTH.
                        case 'm':
                            if (i >= chordLen || (chord[i] == 'i' && (i + 1) < chordLen && chord[i + 1] == 'n'))
                            { // m, mi, min
                                mods |= MINOR;
                                if (i < chordLen)
                                    i += 2;
                            } else if(srcLoc == 1 && chord[i] == 'i') {
                                // mi

                                mods |= MINOR;
                                i += 2;
                            }
                            else if (chord[i] == 'a' && (i + 1) < chordLen && chord[i + 1] == 'j')
                            {
                                // After "maj", the characters that follow pick the extension;
                                // anything else after "maj" is left for the next pass.
                                i += 2;
                                if (i < chordLen)
                                {
                                    if (chord[i] == '7')
                                    {
                                        mods |= MAJOR_SEVENTH;
                                        i++;
                                    }
                                    else if (chord[i] == '9')
                                    {
                                        mods |= MAJOR_NINTH;
                                        i++;
                                    }
                                    else if (chord[i] == '1' && (i + 1) < chordLen && chord[i + 1] == '1')
                                    {
                                        mods |= MAJOR_ELEVENTH;
                                        i += 2;
                                    }
                                    else if (chord[i] == '1' && (i + 1) < chordLen && chord[i + 1] == '3')
                                    {
                                        mods |= MAJOR_THIRTEENTH;
                                        i += 2;
                                    }
                                }
                                else
                                {
                                    // A "maj" that ends the token after a minor is kept as extra
                                    // text, cut at i - 3 where its m sits: "Cmmaj" returns chord
                                    // "Cm" with extra "maj". A plain "Cmaj" falls through and
                                    // keeps only MAJOR.
                                    if ((mods & MINOR) == MINOR)
                                        return new Chord(rootChord, mods, chord.Substring(0, i - 3), preText, chord.Substring(i - 3), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                }
                            }
                            else
                            { // minor
                                mods |= MINOR;
                            }
                            break;
                        // M adds nothing beyond MAJOR and is accepted only as the last character.
                        // With text after it, the token is cut before the M, so "CM7" gives chord
                        // "C" with extra "M7".
                        case 'M':
                            if (i < chordLen)
                            {
                                if (allowExtraText)
                                    return new Chord(rootChord, mods, chord.Substring(0, i - 1), preText, chord.Substring(i - 1), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                else return null;
                            }
                            break;
                        // A zero is read as the diminished sign.
                        case '0':
                            mods |= DIMINISHED;
                            break;
                        // A 5 marks a power chord and must end the token; otherwise the 5 stays in
                        // the chord string and the rest becomes extra text, e.g. "C5add" gives
                        // "C5" plus "add".
                        case '5':
                            mods |= POWER_CHORD;
                            if (i < chordLen)
                            {
                                if (allowExtraText)
                                    return new Chord(rootChord, mods, chord.Substring(0, i), preText, chord.Substring(i), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                else return null;
                            }
                            break;
                        // These digits only record that a number is present, not which one it is.
                        case '2':
                        case '3':
                        case '4':
                        case '6':
                            mods |= NUMBER_CHORD;
                            break;
                        case '7':
                            mods |= DOMINANT_SEVENTH;
                            break;
                        case '9':
                            mods |= DOMINANT_NINTH;
                            break;
                        // A 1 must start 11 or 13; any other 1 cuts the chord just before it.
                        case '1':
                            if (i < chordLen && chord[i] == '1')
                            {
                                mods |= DOMINANT_ELEVENTH;
                                i++;
                            }
                            else if (i < chordLen && chord[i] == '3')
                            {
                                mods |= DOMINANT_THIRTEENTH;
                                i++;
                            }
                            else
                            {
                                if (allowExtraText)
                                    return new Chord(rootChord, mods, chord.Substring(0, i - 1), preText, chord.Substring(i - 1), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                else return null;
                            }
                            break;
                        // A 'b' after the root marks an alteration: b5 and b9 set their flags, and
                        // b2, b3, b4 and b6 count as a number. Before any other character the b
                        // stays in the chord string and the cut falls after it, while a b that
                        // ends the token is cut before the b.
                        case 'b':
                            if (i < chordLen)
                            {
                                if (chord[i] == '5')
                                {
                                    mods |= FLAT_FIFTH;
                                    i++;
                                }
                                else if (chord[i] == '9')
                                {
                                    mods |= FLAT_NINTH;
                                    i++;
                                }
                                else if (chord[i] == '2' || chord[i] == '3' || chord[i] == '4' || chord[i] == '6')
                                {
                                    mods |= NUMBER_CHORD;
                                    i++;
                                }
                                else
                                {  // make sure it's one of the above 'types'

                                    if (allowExtraText)
                                        return new Chord(rootChord, mods, chord.Substring(0, i), preText, chord.Substring(i), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                    else return null;
                                }
                            }
                            else
                            {
                                if (allowExtraText)
                                    return new Chord(rootChord, mods, chord.Substring(0, i - 1), preText, chord.Substring(i - 1), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                else return null;
                            }
                            break;
                        // A '#' works the same way as 'b' and also accepts #11.
                        case '#':
                            if (i < chordLen)
                            {
                                if (chord[i] == '5')
                                {
                                    mods |= SHARP_FIFTH;
                                    i++;
                                }
                                else if (chord[i] == '9')
                                {
                                    mods |= SHARP_NINTH;
                                    i++;
                                }
                                else if (chord[i] == '2' || chord[i] == '3' || chord[i] == '4' || chord[i] == '6')
                                {
                                    mods |= NUMBER_CHORD;
                                    i++;
                                }
                                else if (i + 1 < chordLen && chord[i] == '1' && chord[i + 1] == '1')
                                {
                                    mods |= SHARP_ELEVENTH;
                                    i += 2;
                                }
                                else
                                {  // make sure it's one of the above 'types'
                                    if (allowExtraText)
                                        return new Chord(rootChord, mods, chord.Substring(0, i), preText, chord.Substring(i), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                    else return null;
                                }
                            }
                            else
                            {
                                if (allowExtraText)
                                    return new Chord(rootChord, mods, chord.Substring(0, i - 1), preText, chord.Substring(i - 1), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                else return null;
                            }
                            break;
                        // sus2 and sus4 set their flags, and a bare "sus" at the end means sus4.
                        // "sus" followed by another character is cut before the s (i - 3), and an
                        // s not followed by "us" is cut before the s.
                        case 's':
                            if (i + 1 < chordLen)
                            {
                                if (chord[i] == 'u' && chord[i + 1] == 's')
                                {
                                    i += 2;
                                    if (i < chordLen)
                                    {
                                        if (chord[i] == '2')
                                        {
                                            mods |= SUSPENDED_SECOND;
                                            i++;
                                        }
                                        else if (chord[i] == '4')
                                        {
                                            mods |= SUSPENDED_FOURTH;
                                            i++;
                                        }
                                        else
                                        {
                                            if (allowExtraText)
                                                return new Chord(rootChord, mods, chord.Substring(0, i - 3), preText, chord.Substring(i - 3), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                            else return null;
                                        }
                                    }
                                    else
                                        mods |= SUSPENDED_FOURTH;
                                }
                                else
                                {  // make sure it's one of the above 'types'

                                    if (allowExtraText)
                                        return new Chord(rootChord, mods, chord.Substring(0, i - 1), preText, chord.Substring(i - 1), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                    else return null;
                                }
                            }
                            else
                            {  // make sure it's one of the above 'types'

                                if (allowExtraText)
                                    return new Chord(rootChord, mods, chord.Substring(0, i - 1), preText, chord.Substring(i - 1), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                else return null;
                            }
                            break;
                        // '+' is read the same way as "aug".
                        case '+':
                            mods |= SHARP_FIFTH;
                            break;
                        // "aug" sets SHARP_FIFTH and "add9" sets ADD_NINTH; "add" without a 9 is
                        // cut before the a. When a is followed by two other characters, neither
                        // branch matches and scanning goes on from the next character; only an a
                        // with fewer than two characters after it is cut at once.
                        case 'a':
                            if (i + 1 < chordLen)
                            {
                                if (chord[i] == 'u' && chord[i + 1] == 'g')
                                {
                                    mods |= SHARP_FIFTH;
                                    i += 2;
                                }
                                else if (chord[i] == 'd' && chord[i + 1] == 'd')
                                {
                                    i += 2;
                                    if (i < chordLen && chord[i] == '9')
                                    {
                                        mods |= ADD_NINTH;
                                        i++;
                                    }
                                    else
                                    {

                                        if (allowExtraText)
                                            return new Chord(rootChord, mods, chord.Substring(0, i - 3), preText, chord.Substring(i - 3), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                        else return null;
                                    }
                                }
                            }
                            else
                            {  // make sure it's one of the above 'types'

                                if (allowExtraText)
                                    return new Chord(rootChord, mods, chord.Substring(0, i - 1), preText, chord.Substring(i - 1), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                else return null;
                            }
                            break;
                        // "dim7" sets DIMINISHED_SEVENTH alone, and "dim" sets DIMINISHED; any
                        // other d is cut before it.
                        case 'd':
                            if (i + 1 < chordLen)
                            {
                                if (chord[i] == 'i' && chord[i + 1] == 'm')
                                {
                                    i += 2;
                                    if (i < chordLen && chord[i] == '7')
                                    {
                                        i++;
                                        mods |= DIMINISHED_SEVENTH;
                                    }
                                    else
                                    {
                                        mods |= DIMINISHED;
                                    }
                                }
                                else
                                {  // make sure it's one of the above 'types'

                                    if (allowExtraText)
                                        return new Chord(rootChord, mods, chord.Substring(0, i - 1), preText, chord.Substring(i - 1), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                    else return null;
                                }
                            }
                            else
                            {  // make sure it's one of the above 'types'

                                if (allowExtraText)
                                    return new Chord(rootChord, mods, chord.Substring(0, i - 1), preText, chord.Substring(i - 1), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                else return null;
                            }
                            break;
                        // A letter o and the degree sign are also read as diminished.
                        case 'o':
                        case '°':
                            mods |= DIMINISHED;
                            break;
                        // "-5" is a flat fifth; a '-' followed by anything else, or ending the
                        // token, is cut before the '-'.
                        case '-':
                            if (i < chordLen && chord[i] == '5')
                            {
                                i++;
                                mods |= FLAT_FIFTH;
                            }
                            else
                            {
                                if (allowExtraText)
                                    return new Chord(rootChord, mods, chord.Substring(0, i - 1), preText, chord.Substring(i - 1), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                                else return null;
                            }
                            break;
                        // Parentheses and commas are skipped, so "C7(b9)" sets the same flags as
                        // "C7b9" while keeping its own text.
                        case '(':
                        case ')':
                        case ',':
                            break;
                        default:
                            if (allowExtraText)
                                return new Chord(rootChord, mods, chord.Substring(0, i - 1), preText, chord.Substring(i - 1), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                            else return null;
                    }
                    }
                catch (Exception)
                {
                    // Any exception from a step above, such as an index or substring out of range,
                    // falls back to cutting the chord before the current character; if that throws
                    // too, the token is rejected with null.
                    try { 
                        if (allowExtraText)
                            return new Chord(rootChord, mods, chord.Substring(0, i - 1), preText, chord.Substring(i - 1), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
                        else return null;
                        } catch (Exception)
                        {
                            return null;
                        }
                }
            }
            // The loop ends only once i has reached chordLen, so the extra text passed here is
            // null, and chord no longer holds any split-off slash part.
            return new Chord(rootChord, mods, chord, preText, i >= chordLen ? null : chord.Substring(i), baseChordOnly, srcLoc, dspLoc, splitChord, optional, lowercase);
        }


        /// <summary>
        /// Apply transposition and capo adjustments to this chord, updating its root note and display text.
        /// </summary>
        /// <remarks>
        /// Only the difference to the previously applied transposition and capo is applied. Sharps or flats are chosen
        /// by useSharp when it is not 0, by the direction of transposeOffset when it is not 0, and otherwise by the key
        /// signature of transposeKey. A split chord is transformed as well.
        /// </remarks>
        public void Transform(int transposeOffset, int transpose, int capo, int transposeKey, bool isMinor, int useSharp)
        {
            // Plain-text entries and calls with nothing to apply or undo leave the chord as it is.
            if (_rootChord == -1 || (transposeOffset == 0 && transposeKey == -1) ||
                (transposeOffset == 0 && transpose == 0 && capo == 0 && useSharp == 0 && _transOffsetApplied == 0 && _capoApplied == 0))
                return;

            // A root of 17, produced by reading "B#", folds back to C (0) here.
            while (_rootChord > B)
                _rootChord -= 17;

            // Any other negative root also leaves the chord unchanged.
            if (_rootChord < 0)
                return;

            // The first root seen is recorded once and not overwritten by later calls.
            if (_useChordNote == -1)
                _useChordNote = _rootChord;
            // Only the change since the last call is applied: once a transpose of 2 has been
            // applied, a call with transpose 3 moves the root by 3 - 2 = 1 semitone.
            int trans = transpose + transposeOffset - _transOffsetApplied;
            int lookup = INDEX_LOOKUP[_rootChord];
            lookup += trans;
            // Capo is also applied as a difference; with ModulateCapoDown a larger capo lowers the
            // chord, otherwise it raises it.
            if (TextConfig.ModulateCapoDown)
                trans = _capoApplied - capo;
            else
                trans = capo - _capoApplied;
            lookup += trans;
            // Wraps the index into 0..11: C (0) moved down 1 gives -1, then 11, which is B, and B
            // (11) moved up 2 gives 13, then 1. A result of exactly 0 is first raised to 12 and
            // brought back to 0 by the next loop.
            while (lookup <= 0)
                lookup += SHARP_LOOKUP.Length;
            while (lookup >= SHARP_LOOKUP.Length)
                lookup -= SHARP_LOOKUP.Length;
            // The minor entries of USES_SHARPS start after the 17 majors, at 17.
            int useChordSigLookup = transposeKey + (isMinor ? 17 : 0);
            // An upward offset spells with sharps and a downward one with flats. With no offset,
            // useSharp 1 means sharps and any other non-zero value flats; useSharp 0 reads the key
            // table, so key A_FLAT (12) in minor looks up index 29, Abm, which is false, so flats.
            // Negative keys and indexes past the table also give flats.
            bool useSharps = transposeOffset > 0;
            if (transposeOffset == 0)
            {
                if (useSharp == 0)
                {
                    if (transposeKey < 0)
                        useSharps = false;
                    else if (useChordSigLookup >= USES_SHARPS.Length)
                        useSharps = false;
                    else
                        useSharps = USES_SHARPS[useChordSigLookup];
                }
                else
                {
                    useSharps = useSharp == 1;
                }
            }
            if (useSharps)
                _rootChord = SHARP_LOOKUP[lookup];
            else
                _rootChord = FLAT_LOOKUP[lookup];
            // The slash chord is transformed with the same arguments before this chord's text is
            // rebuilt, so the text appended below is already the new one. It keeps its own applied
            // amounts, so it too applies only the difference.
            if (_splitChord != null)
                _splitChord.Transform(transposeOffset, transpose, capo, transposeKey, isMinor, useSharp);
            // The text is rebuilt from root, type, extra and split chord; for split chords _extra
            // already ends with the "/".
            _rootNoteStr = GetRootNoteStr(_rootChord, _lowercase, false, _dspLocale);
            _chordStr = _rootNoteStr + _chordType;
            if (BaseChordOnly)
                _fullText = "(" + _chordStr;
            else
                _fullText = _chordStr;
            if (_extra != null)
                _fullText += _extra;
            if (_splitChord != null)
                _fullText += _splitChord._fullText;

            if (_optional)
                _fullText = "[" + _fullText + "]";

            // Recorded so the next call subtracts them; the sum matches the transpose +
            // transposeOffset term used above.
            _transOffsetApplied = transposeOffset + transpose;
            _capoApplied = capo;
        }

        public override string ToString()
        {
            return _fullText;
        }

        public bool IsMinor
        {
            get
            {
                return ((_modifiers & MINOR) == MINOR);
            }
        }

        /// <summary>
        /// "dim7" sets only DIMINISHED_SEVENTH, so this returns false for such chords.
        /// </summary>
        public bool IsDiminished()
        {
            return ((_modifiers & DIMINISHED) == DIMINISHED);
        }

        /// <summary>
        /// True only for the five sharp root constants; naturals, flats and any other int give
        /// false.
        /// </summary>
        public static bool IsSharp(int key)
        {
            switch(key)
            {
                case C_SHARP:
                    return true;
                case D_SHARP:
                    return true;
                case F_SHARP:
                    return true;
                case G_SHARP:
                    return true;
                case A_SHARP:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True only for the five flat root constants; naturals, sharps and any other int give
        /// false.
        /// </summary>
        public static bool IsFlat(int key)
        {
            switch (key)
            {
                case D_FLAT:
                    return true;
                case E_FLAT:
                    return true;
                case G_FLAT:
                    return true;
                case A_FLAT:
                    return true;
                case B_FLAT:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the relative minor of a major key, three semitones below it, as a chord with
        /// MAJOR | MINOR and no extra or pre-text. INVALID and any key without a case, including
        /// D_SHARP, G_SHARP and A_SHARP, give null. The constructor cuts each string after the
        /// locale-free root length, so "Esm" under E_FLAT, whose root text "Eb" is two characters
        /// long, still gets the type "m".
        /// </summary>
        public static Chord GetMinorEquivalent(int key, int srcLoc, int dspLoc, bool lowercase)
        {
            // Display locale 1 gets the short "m" spellings, which its constructor then turns into
            // "Min"; other locales get the "min" spellings.
            bool useMin = dspLoc == 1;
            bool useLowercase = lowercase;
            switch (key)
            {
                case A_FLAT:
                    return new Chord(F, MAJOR | MINOR, useMin ? "Fm" : "Fmin", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case A:
                    return new Chord(F_SHARP, MAJOR | MINOR, useMin ? "F#m" : "F#min", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case B_FLAT:
                    return new Chord(G, MAJOR | MINOR, useMin ? "Gm" : "Gmin", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case B:
                    return new Chord(G_SHARP, MAJOR | MINOR, useMin ? "G#m" : "G#min", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case C:
                    return new Chord(A, MAJOR | MINOR, useMin ? "Am" : "Amin", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case C_SHARP:
                    return new Chord(A_SHARP, MAJOR | MINOR, useMin ? "A#m" : "A#min", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case D_FLAT:
                    return new Chord(B_FLAT, MAJOR | MINOR, useMin ? "Bm" : "Bbmin", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case D:
                    return new Chord(B, MAJOR | MINOR, useMin ? "Hm" : "Bmin", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case E_FLAT:
                    return new Chord(C, MAJOR | MINOR, useMin ? "Cm" : "Cmin", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case E:
                    return new Chord(C_SHARP, MAJOR | MINOR, useMin ? "C#m" : "C#min", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case F:
                    return new Chord(D, MAJOR | MINOR, useMin ? "Dm" : "Dmin", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case F_SHARP:
                    return new Chord(D_SHARP, MAJOR | MINOR, useMin ? "D#m" : "D#min", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case G_FLAT:
                    return new Chord(E_FLAT, MAJOR | MINOR, useMin ? "Esm" : "Ebmin", null, "", false, srcLoc, dspLoc, false, useLowercase);
                case G:
                    return new Chord(E, MAJOR | MINOR, useMin ? "Em" : "Emin", null, "", false, srcLoc, dspLoc, false, useLowercase);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the relative major, three semitones above a minor chord's root, as a new plain
        /// major chord. It keeps the locales, the optional flag and lowercase, but no other
        /// modifiers, pre-text or extra text. A chord that isn't minor, or whose root has no case
        /// here, is returned itself.
        /// </summary>
        public Chord GetMajorEquivalent()
        {
            if (!IsMinor)
                return this;
            // Non-zero display locales name natural B as H, and locales 1 and 2 name B flat as B.
            // The chord strings below follow that, and the constructor maps H back to B before
            // splitting the text.
            bool useEngSharp = _dspLocale != 0;
            bool isFlat = _dspLocale == 1 || _dspLocale == 2;
            bool useLowercase = _lowercase;
            switch (_rootChord)
            {
                case A:
                    return new Chord(C, MAJOR, "C", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case A_SHARP:
                    return new Chord(C_SHARP, MAJOR, "C#", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case B_FLAT:
                    return new Chord(D_FLAT, MAJOR, "Db", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case B:
                    return new Chord(D, MAJOR, "D", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case C:
                    return new Chord(E_FLAT, MAJOR, "Eb", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case C_SHARP:
                    return new Chord(E, MAJOR, "E", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case D:
                    return new Chord(F, MAJOR, "F", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case D_SHARP:
                    return new Chord(F_SHARP, MAJOR, "F#", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case E_FLAT:
                    return new Chord(G_FLAT, MAJOR, "Gb", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case E:
                    return new Chord(G, MAJOR, "G", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case F:
                    return new Chord(A_FLAT, MAJOR, "Ab", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case F_SHARP:
                    return new Chord(A, MAJOR, "A", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case G:
                    return new Chord(B_FLAT, MAJOR, isFlat ? "B" : "Bb", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
                case G_SHARP:
                    return new Chord(B, MAJOR, useEngSharp ? "H" : "B", null, "", false, _srcLocale, _dspLocale, _optional, useLowercase);
            }

            return this;
        }

        /// <summary>
        /// Swaps a black-key root for its enharmonic twin, e.g. C_SHARP (1) to D_FLAT (2) and back;
        /// naturals and unknown values are returned unchanged.
        /// </summary>
        public static int SwitchKeyAccidental(int key)
        {
            switch (key)
            {
                case C_SHARP:
                    key = D_FLAT;
                    break;
                case D_FLAT:
                    key = C_SHARP;
                    break;
                case D_SHARP:
                    key = E_FLAT;
                    break;
                case E_FLAT:
                    key = D_SHARP;
                    break;
                case F_SHARP:
                    key = G_FLAT;
                    break;
                case G_FLAT:
                    key = F_SHARP;
                    break;
                case G_SHARP:
                    key = A_FLAT;
                    break;
                case A_FLAT:
                    key = G_SHARP;
                    break;
                case A_SHARP:
                    key = B_FLAT;
                    break;
                case B_FLAT:
                    key = A_SHARP;
                    break;
            }
            return key;
        }

        /// <summary>
        /// Steps one semitone down through INDEX_LOOKUP and respells the result with sharps or
        /// flats; -1 is passed through. From C, index 0 - 1 = -1 wraps to B, and from D (index 2)
        /// with flats, index 1 gives D_FLAT.
        /// </summary>
        public static int GetPreviousKey(int key, bool useSharps)
        {
            if (key == -1)
                return key;

            int index = INDEX_LOOKUP[key];
            index -= 1;
            if (index < 0)
                key = B;
            else if (useSharps)
                key = SHARP_LOOKUP[index];
            else
                key = FLAT_LOOKUP[index];
            return key;
        }

        /// <summary>
        /// Steps one semitone up the same way: from B (index 11) the index 12 wraps to C, and from
        /// E (index 4) with sharps, index 5 gives F.
        /// </summary>
        public static int GetNextKey(int key, bool useSharps)
        {
            if (key == -1)
                return key;

            int index = INDEX_LOOKUP[key];
            index += 1;
            if (index >= SHARP_LOOKUP.Length)
                key = C;
            else if (useSharps)
                key = SHARP_LOOKUP[index];
            else
                key = FLAT_LOOKUP[index];
            return key;
        }

        /// <summary>
        /// Mutable cursor shared by reference between ParseChord and GetChordNote: _chars is the
        /// token, _pos the next unread index, and _lowercase reports whether the root was written
        /// in lowercase.
        /// </summary>
        public class ParseInfo
        {
            public int _pos;
            public string _chars;
            public bool _lowercase;

            public ParseInfo(string chars, int pos, bool lowercase)
            {
                _chars = chars;
                _pos = pos;
                _lowercase = lowercase;
            }
        }
    }
}
