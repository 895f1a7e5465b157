namespace MobileSheetsPro;

/// <summary>
/// A list row that can be shown coloured (IsColored); dropping one on a group list inserts it
/// rather than moving it.
/// </summary>
public class ColoredListItemObject : ListItemObject
{
    public bool IsColored { get; set; }

    public ColoredListItemObject(string title, string caption, Sortable data, bool hasAudio, bool hasMultipleAudio)
        : base(title, caption, data, hasAudio, hasMultipleAudio)
    {
    }
}
