namespace MobileSheetsPro.Models;

/// <summary>
/// A set list as the group list of GroupControl (GroupControl.GroupList) holds it: its name, its songs by lower-cased
/// title, the section lists a mapping CSV stored for them (name → the row's info and its time) and
/// the streams that came with them (by song id).
/// </summary>
public class CustomType
{
    public int Id { get; set; } = -1;
    public string Name { get; set; } = "";
    public Dictionary<string, Song> Songs { get; } = new();
    public Dictionary<string, (string, int)> StoredSectionLists { get; } = new();
    public Dictionary<int, string> Streams { get; } = new();
}

/// <summary>One row of a set-list mapping CSV: the song (Song, its ListType the row's set list), the row's section-list info, and a stream if the row has one.</summary>
public class DataPoint
{
    public Song Song { get; set; } = new();
    public string Info { get; set; } = "";
    public string? Stream { get; set; }
}

/// <summary>An item of a filter list with whether the user selected it.</summary>
public class DataPointFilter<T>
{
    public DataPointFilter(T filter) => Filter = filter;

    public T Filter { get; }
    public bool IsSelected { get; set; }
}

/// <summary>How a filter combines the groups selected in a group list: songs in any of them, or in all of them.</summary>
public enum SelectMode { Any, All }

/// <summary>A filter state the group lists tell of their selection (FilterEvents).</summary>
public interface IFilterState
{
    DataPointFilter<CustomType>[] Groups { get; set; }
}

/// <summary>Set-list song orders as saved: one item per set list, its id and its songs' ids in order.</summary>
public class LibraryFile
{
    public List<(int ListTypeId, List<int> SongIds)> Items { get; } = new();
}
