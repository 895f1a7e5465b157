/*
 * Shared spacing, dash and box-line strings, each paired with its single char value.
 */
namespace MobileSheets.Services.Navigation;

public class TextConstants
{
    public const string SPACE = " ";
    public const string THIN_SPACE = "\u2009";
    public const string HAIR_SPACE = "\u200A"; // Extremely thin space
    public const string DASH = "-";
    public const string BOX_LINE = "─";
    /// <summary>
    /// Each char field takes index 0 of its one-character string, so it always equals that
    /// constant.
    /// </summary>
    public static char SPACE_CHAR = SPACE[0];
    public static char THIN_SPACE_CHAR = THIN_SPACE[0];
    public static char DASH_CHAR = DASH[0];
    public static char BOX_LINE_CHAR = BOX_LINE[0];
}
