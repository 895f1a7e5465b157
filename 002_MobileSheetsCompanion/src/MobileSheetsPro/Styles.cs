namespace MobileSheetsPro;

/// <summary>
/// Text constants of the text-document reader: line separators, the plain-text directives it
/// lifts into metadata, the dash and header pieces used to pad lyrics under chords, and the
/// charset names the encoding switch accepts.
/// </summary>
public static class Styles
{
    public const string SEP = "\n";
    // Windows line ends are folded into SEP before lines are split.
    public const string SEP_PAGE_BREAK = "\r\n";

    public const string TAG_ARTIST = "{artist:";
    public const string DIRECTIVE_ARTIST = "Artist:";
    public const string DIRECTIVE_TITLE = "Title:";
    public const string DIRECTIVE_KEY = "Key:";
    public const string ARTIST_SEP = ", ";

    public const string DASH_TEXT = "-";
    public const string HEADER_TEXT = " ";
    public const string HEADER_TEXT_COLON = ":";
    public const string HEADER_TEXT_COLON_SPACE = ": ";

    public const string EncodingUTF8 = "UTF-8";
    public const string EncodingASCII = "US-ASCII";
    public const string EncodingISO88591 = "ISO-8859-1";
    public const string EncodingGBK = "GBK";
    public const string EncodingBig5 = "Big5";
    public const string EncodingWindows1251 = "windows-1251";
    public const string EncodingWindows1252 = "windows-1252";
    public const string EncodingWindows1256 = "windows-1256";
}

public static class ChordProConstants
{
    // A ChordPro line starting with this is a comment and is not shown.
    public const string Comment = "#";
}
