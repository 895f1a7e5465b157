namespace MobileSheetsPro;

/// <summary>
/// The rows of a library list, sorted in the direction Ascending gives.
/// </summary>
public class ListItemContainer
{
    public List<ListItemObject> Objects { get; } = new List<ListItemObject>();

    public bool Ascending { get; set; } = true;

    public void AddData(ListItemObject item)
    {
        Objects.Add(item);
    }

    /// <summary>Stable sort by the rows' sortable values; descending reverses the comparison.</summary>
    public void SortData()
    {
        if (Ascending)
            Objects.TimSort();
        else
            Objects.TimSort((a, b) => b.CompareTo(a));
    }

    /// <summary>Numbers the rows in their current order.</summary>
    public void FixRelativeIndices()
    {
        for (int i = 0; i < Objects.Count; i++)
            Objects[i].RelativeIndex = i;
    }
}
