namespace MobileSheetsPro;

/// <summary>The library list's filter state (the main window's and the group list's); so far whether a tags file came with an import.</summary>
public class FilterState
{
    public bool HasImportTagsFile { get; set; }
}
