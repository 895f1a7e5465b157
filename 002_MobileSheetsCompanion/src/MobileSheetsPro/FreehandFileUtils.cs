namespace MobileSheetsPro;

/// <summary>
/// Freehand files (drawings made on the tablet) as page images. The freehand format is not in
/// this program, so no file converts and the editor reports the file as not added.
/// </summary>
public static class FreehandFileUtils
{
    public static List<string>? ConvertFreehandFile(string path) => null;
}
