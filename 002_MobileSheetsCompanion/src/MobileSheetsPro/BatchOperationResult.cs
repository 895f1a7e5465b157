namespace MobileSheetsPro;

/// <summary>What a batch run over the library did: for the favourites run, the songs added and the songs skipped
/// (each with its title and the favourites it was already in).</summary>
public class BatchOperationResult
{
    public int FavoriteAdded { get; set; }
    public int FavoriteSkipped { get; set; }
    public List<(Song, string, string)> FavoriteSongs { get; } = new List<(Song, string, string)>();

    /// <summary>Forgets the skipped songs once they are shown.</summary>
    public void ClearFavoriteData() => FavoriteSongs.Clear();
}

/// <summary>The songs a batch run left out, by song ID, as the ignored-songs filter shows them.</summary>
public class IgnoredSongFilter
{
    public Dictionary<int, (Song Song, string Title, string Reason)> Items { get; } = new Dictionary<int, (Song, string, string)>();

    public void InsertIgnoredSongFilterItems(IEnumerable<(int Id, Song Song, string Title, string Reason)> items)
    {
        foreach (var item in items)
            Items[item.Id] = (item.Song, item.Title, item.Reason);
    }

    // how many different values of each filter kind the left-out songs hold
    public int GetTagCount() => Count("2");
    public int GetArtistsCount() => Count("3");
    public int GetGenresCount() => Count("4");
    public int GetTimeSignaturesCount() => Count("5");
    public int GetKeySignaturesCount() => Count("7");
    public int GetLanguagesCount() => Count("11");

    private int Count(string filterPath) => Items.Values.SelectMany(item => FilterMenu.GetValues(item.Song, filterPath)).Distinct().Count();
}
