namespace MobileSheetsPro;

/// <summary>
/// The filter menu of the main window: its sections, addressed by a path whose first digits name the filter
/// kind ("2" tags, "3" artists, "4" genres, "5" time signatures, "7" key signatures, "11" languages), and the
/// kinds of its special sections.
/// </summary>
public class FilterMenu
{
    public static class FilterType
    {
        public const int SortOrder = 0;
        public const int OrderBestMatch = 1;
        public const int DurationInterval = 2;
        public const int ModifiedInterval = 3;
    }

    /// <summary>A song's values for the filter kind the path names (songs hold no language, so none for "11").</summary>
    public static IEnumerable<string> GetValues(Song song, string filterPath)
    {
        if (filterPath.StartsWith("11"))
            return Enumerable.Empty<string>();
        if (filterPath.StartsWith("2"))
            return song.Keywords.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (filterPath.StartsWith("3"))
            return song.Artists.Select(group => group.GroupName);
        if (filterPath.StartsWith("4"))
            return song.Genres.Select(group => group.GroupName);
        if (filterPath.StartsWith("5"))
            return song.Signatures.Select(group => group.GroupName);
        if (filterPath.StartsWith("7"))
            return song.Keys.Select(group => group.GroupName);
        return Enumerable.Empty<string>();
    }
}
