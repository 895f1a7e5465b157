namespace MobileSheetsPro;

/// <summary>The library list's filter state (the main window's and the group list's); so far whether a tags file came with an import.</summary>
public class FilterState
{
    public bool HasImportTagsFile { get; set; }

    /// <summary>1 while songs not yet saved to the library show in the list.</summary>
    public int LocalData { get; set; }

    public bool DisplayFavoriteSongs { get; set; }

    /// <summary>What the batch results panel shows: songs added to favourites, songs skipped, and the panel itself.</summary>
    public bool DisplayAddFavorites { get; set; }
    public bool DisplayFavoritesSkipped { get; set; }
    public bool DisplayBatchProcessingResults { get; set; }
}
