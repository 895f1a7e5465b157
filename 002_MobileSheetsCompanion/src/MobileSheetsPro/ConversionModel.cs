namespace MobileSheetsPro;

/// <summary>
/// Date formats used where a date is put before a title in the lists.
/// </summary>
public static class ConversionModel
{
    /// <summary>A medium-length date with a separator after it, e.g. "Mar 5, 2024 - ".</summary>
    public static string GetMidDateFormat() => "MMM d, yyyy - ";
}
