namespace MobileSheetsPro;

/// <summary>
/// A run of library rows sharing one index letter, in list order; Title is the letter ("#" for
/// rows not starting with a letter).
/// </summary>
public class ListItemSection
{
    public string Title { get; set; }
    public List<ListItemObject> Items { get; } = new List<ListItemObject>();
}
