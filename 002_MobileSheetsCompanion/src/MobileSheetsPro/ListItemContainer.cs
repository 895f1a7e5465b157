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

    /// <summary>Numbers the rows of the sections in order across all of them.</summary>
    public static void FixRelativeIndices(List<ListItemSection> sections)
    {
        int index = 0;
        foreach (var section in sections)
            foreach (var item in section.Items)
                item.RelativeIndex = index++;
    }

    /// <summary>
    /// Splits the rows, in their current order, into runs sharing one index letter: the first
    /// letter of the sortable value (or of the shown title), "#" for any other first character.
    /// The rows are not reordered; ascending records the direction they are in.
    /// </summary>
    public List<ListItemSection> CreateSections(bool ascending, bool useSortableTitles)
    {
        Ascending = ascending;
        var sections = new List<ListItemSection>();
        foreach (var item in Objects)
        {
            string text = useSortableTitles ? item.SortableValue : item.Title ?? "";
            string letter = text.Length > 0 && char.IsLetter(text[0]) ? char.ToUpper(text[0]).ToString() : "#";
            if (sections.Count == 0 || sections[^1].Title != letter)
                sections.Add(new ListItemSection { Title = letter });
            sections[^1].Items.Add(item);
            item.SectionName = letter;
        }
        return sections;
    }

    /// <summary>One index header per section, pointing at the section's first row.</summary>
    public static List<AlphabetHeader> ConvertSectionsToHeaders(List<ListItemSection> sections)
    {
        var headers = new List<AlphabetHeader>();
        foreach (var section in sections)
            headers.Add(new AlphabetHeader { Letters = section.Title, Item = section.Items[0] });
        return headers;
    }
}
