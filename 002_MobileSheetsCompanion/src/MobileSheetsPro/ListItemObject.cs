namespace MobileSheetsPro;

/// <summary>
/// One row of a library list: the item (song or group), the title shown for it and its place
/// in the list. Rows sort by the item's sortable value, or by the shown title once
/// SetUseSortableValue is called.
/// </summary>
public class ListItemObject : BindableObject, IComparable<ListItemObject>
{
    private string _ownSortableValue;

    public Sortable Data { get; set; }
    public string Title { get; set; }
    public string CustomTitle { get; set; } = "";
    private int _relativeIndex;
    private bool _selected;

    /// <summary>The row's place in its list, shown in a set list's order column.</summary>
    public int RelativeIndex { get => _relativeIndex; set { _relativeIndex = value; onPropertyChanged(nameof(RelativeIndex)); } }
    public int AbsoluteIndex { get; set; }
    /// <summary>Ticked in a multi-selection.</summary>
    public bool Selected { get => _selected; set { _selected = value; onPropertyChanged(nameof(Selected)); } }
    public bool Underline { get; set; }
    /// <summary>Whether the row shows its selection box (group multi-select).</summary>
    public bool ShowSelectionBox { get; set; }
    /// <summary>The index letter of the section the row is in (ListItemContainer.CreateSections).</summary>
    public string SectionName { get; set; } = "";

    public ListItemObject(string title, string caption, Sortable data, bool hasAudio, bool hasMultipleAudio)
    {
        Title = title;
        Data = data;
    }

    /// <summary>Sorts this row by its custom title, or else its shown title, instead of the item's own key.</summary>
    public void SetUseSortableValue()
    {
        _ownSortableValue = SortableBase.GetSortableValue(CustomTitle.Length > 0 ? CustomTitle : Title ?? "");
    }

    public string SortableValue => _ownSortableValue ?? Data?.GetSortableValue() ?? Title ?? "";

    public int CompareTo(ListItemObject other)
    {
        return LibraryConfig.Compare(SortableValue, other.SortableValue);
    }

    public override string ToString() => Title;

    // The library grid's columns bind these by the property names ViewUtils' column map gives them; a song
    // row shows its own fields, groups joined, other rows show their title.
    public string title => Title;
    public string artist => Join((Data as Song)?.Artists);
    public string composer => Join((Data as Song)?.Composers);
    public string genre => Join((Data as Song)?.Genres);
    public string year => Join((Data as Song)?.Years);
    public string key => Join((Data as Song)?.Keys);
    public string timeSig => Join((Data as Song)?.Signatures);
    public string group => Join((Data as Song)?.CustomGroups);

    private static string Join<T>(List<T>? groups) where T : SongGroup
    {
        return groups == null ? "" : string.Join(", ", groups);
    }
}
