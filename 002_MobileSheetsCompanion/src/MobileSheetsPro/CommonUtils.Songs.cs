namespace MobileSheetsPro;

public static partial class CommonUtils
{
    /// <summary>The songs of the rows, in row order; rows holding something else are skipped.</summary>
    public static List<Song> GetSongList(List<ListItemObject> items)
    {
        return items.Select(i => i.Data).OfType<Song>().ToList();
    }
}
