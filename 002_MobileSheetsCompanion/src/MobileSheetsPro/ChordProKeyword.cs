/*
 * Gives each ChordPro keyword an integer code from 0 to 45, and builds a static map from keyword
 * strings to those codes. Resolving a keyword string is a lookup in KeywordMap, and the resulting
 * code can then be compared with the named constants. Each instance pairs one keyword string with
 * a PangoLine command. The instance and the static map share no state.
 */
using System.Collections.Generic;

namespace MobileSheetsPro;

public class ChordProKeyword
{
    /// <summary>
    /// INVALID is the only code that no KeywordMap entry returns. Every other constant from 1 to 45
    /// appears as a map value at least once, so 0 never comes from a successful lookup.
    /// </summary>
    public const int INVALID = 0;

    public const int TITLE = 1;

    public const int SUBTITLE = 2;

    public const int ALBUM = 3;

    public const int ARTIST = 4;

    public const int KEY = 5;

    public const int CAPO = 6;

    public const int TEMPO = 7;

    public const int TIME_SIG = 8;

    public const int DURATION = 9;

    public const int STRUCTURE = 10;

    public const int COMMENT = 11;

    public const int START_OF_CHORUS = 12;

    public const int END_OF_CHORUS = 13;

    public const int START_OF_TAB = 14;

    public const int END_OF_TAB = 15;

    public const int CUSTOM_CHORD = 16;

    public const int COPYRIGHT = 17;

    public const int FOOTER = 18;

    public const int BOOK = 19;

    public const int TEXT_SIZE = 20;

    public const int TEXT_FONT = 21;

    public const int CHORD_SIZE = 22;

    public const int CHORD_FONT = 23;

    public const int HIGHLIGHT = 24;

    public const int REPEAT_CHORUS = 25;

    public const int PAGE_BREAK = 26;

    public const int TAB_SIZE = 27;

    public const int CHORUS_SIZE = 28;

    public const int COMMENT_BOX = 29;

    public const int COMPOSER = 30;

    public const int YEAR = 31;

    public const int LYRICIST = 32;

    public const int ARRANGER = 33;

    public const int META = 34;

    public const int TRANSPOSE = 35;

    public const int COLUMN_BREAK = 36;

    public const int COMMENT_BOX_OR_BREAK = 37;

    /// <summary>
    /// START_OF_PART and END_OF_PART each have four keys in KeywordMap, the most of any code.
    /// </summary>
    public const int START_OF_PART = 38;

    public const int END_OF_PART = 39;

    public const int START_OF_VERSE = 40;

    public const int END_OF_VERSE = 41;

    public const int START_OF_GRID = 42;

    public const int END_OF_GRID = 43;

    public const int START_OF_ABC = 44;

    public const int END_OF_ABC = 45;

    /// <summary>
    /// These fields back the Keyword and Command properties, which store and return values
    /// unchanged, with no checks.
    /// </summary>
    private string _keyword;

    private PangoLine _command;

    public string Keyword
    {
        get
        {
            return _keyword;
        }
        set
        {
            _keyword = value;
        }
    }

    public PangoLine Command
    {
        get
        {
            return _command;
        }
        set
        {
            _command = value;
        }
    }

    /// <summary>
    /// Leaves Keyword and Command null until a caller sets them.
    /// </summary>
    public ChordProKeyword()
    {
    }

    /// <summary>
    /// Assigns through the properties, so null arguments are stored as they are.
    /// </summary>
    public ChordProKeyword(string keyword, PangoLine command)
    {
        Keyword = keyword;
        Command = command;
    }

    /// <summary>
    /// The collection initializer calls Add for each pair, so two StringLookup.a calls that return
    /// equal strings would throw an ArgumentException while the type initializes. Callers would
    /// then see a TypeInitializationException. Reading the const fields does not build this map,
    /// because constants are compiled into the code that reads them; the map is built no later than
    /// the first access to KeywordMap. The default string comparer matches keys by exact,
    /// case-sensitive ordinal equality. Many keys share a code, such as the two entries for 1
    /// (TITLE), so a code cannot be mapped back to a single string. Codes 30 to 33 are listed
    /// between 4 and 5, which shows that the order of entries is independent of the code values.
    /// </summary>
    public static Dictionary<string, int> KeywordMap = new Dictionary<string, int>
    {
        { StringLookup.a(45699), 1 },
        { StringLookup.a(45757), 1 },
        { StringLookup.a(45755), 2 },
        { StringLookup.a(45746), 2 },
        { StringLookup.a(45743), 2 },
        { StringLookup.a(45740), 3 },
        { StringLookup.a(45734), 3 },
        { StringLookup.a(45732), 4 },
        { StringLookup.a(45917), 30 },
        { StringLookup.a(45908), 31 },
        { StringLookup.a(45901), 32 },
        { StringLookup.a(45892), 33 },
        { StringLookup.a(45947), 5 },
        { StringLookup.a(45943), 6 },
        { StringLookup.a(45938), 7 },
        { StringLookup.a(45932), 8 },
        { StringLookup.a(45927), 9 },
        { StringLookup.a(45854), 10 },
        { StringLookup.a(45844), 10 },
        { StringLookup.a(45839), 11 },
        { StringLookup.a(45831), 11 },
        { StringLookup.a(45829), 11 },
        { StringLookup.a(45878), 11 },
        { StringLookup.a(45875), 12 },
        { StringLookup.a(45859), 12 },
        { StringLookup.a(46047), 13 },
        { StringLookup.a(46033), 13 },
        { StringLookup.a(46029), 14 },
        { StringLookup.a(46016), 14 },
        { StringLookup.a(46076), 15 },
        { StringLookup.a(46065), 15 },
        { StringLookup.a(46061), 16 },
        { StringLookup.a(46054), 16 },
        { StringLookup.a(46048), 17 },
        { StringLookup.a(45974), 18 },
        { StringLookup.a(46003), 19 },
        { StringLookup.a(45998), 20 },
        { StringLookup.a(45989), 21 },
        { StringLookup.a(44124), 22 },
        { StringLookup.a(44114), 23 },
        { StringLookup.a(44104), 24 },
        { StringLookup.a(44151), 24 },
        { StringLookup.a(44921), 24 },
        { StringLookup.a(44918), 25 },
        { StringLookup.a(44911), 26 },
        { StringLookup.a(44902), 26 },
        { StringLookup.a(44899), 27 },
        { StringLookup.a(44827), 28 },
        { StringLookup.a(44815), 29 },
        { StringLookup.a(44803), 37 },
        { StringLookup.a(44800), 34 },
        { StringLookup.a(44859), 36 },
        { StringLookup.a(44846), 35 },
        { StringLookup.a(44836), 38 },
        { StringLookup.a(45014), 38 },
        { StringLookup.a(45010), 39 },
        { StringLookup.a(44998), 39 },
        { StringLookup.a(44994), 38 },
        { StringLookup.a(45042), 38 },
        { StringLookup.a(45038), 39 },
        { StringLookup.a(45024), 39 },
        { StringLookup.a(44956), 40 },
        { StringLookup.a(44941), 40 },
        { StringLookup.a(44937), 41 },
        { StringLookup.a(44988), 41 },
        { StringLookup.a(44984), 42 },
        { StringLookup.a(44970), 42 },
        { StringLookup.a(44966), 43 },
        { StringLookup.a(43098), 43 },
        { StringLookup.a(43094), 44 },
        { StringLookup.a(43081), 44 },
        { StringLookup.a(43077), 45 },
        { StringLookup.a(43130), 45 }
    };
}
