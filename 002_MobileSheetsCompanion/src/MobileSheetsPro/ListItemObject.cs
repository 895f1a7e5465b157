namespace MobileSheetsPro;

/// <summary>
/// One row of a library list: the item (song or group), the title shown for it and its place
/// in the list. Rows sort by the item's sortable value, or by the shown title once
/// SetUseSortableValue is called.
/// </summary>
public class ListItemObject : IComparable<ListItemObject>
{
    private string _ownSortableValue;

    public Sortable Data { get; set; }
    public string Title { get; set; }
    public string CustomTitle { get; set; } = "";
    public int RelativeIndex { get; set; }
    public int AbsoluteIndex { get; set; }
    public bool Selected { get; set; }
    public bool Underline { get; set; }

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
}
