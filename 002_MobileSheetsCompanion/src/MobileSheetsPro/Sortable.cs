namespace MobileSheetsPro;

/// <summary>
/// An item of the library that sorts by a key built from its display text.
/// </summary>
public interface Sortable
{
    string GetSortableValue();
    void SetSortableValue(string value);
    void GenerateSortableValue();
    string GetNonSortableValue();
    void ClearSortableValue();
}
