namespace MobileSheetsPro;

/// <summary>
/// Page numbering across the setlist: its songs' pages one after another, in the order GetSongs gives.
/// </summary>
public partial class Setlist
{
    private List<int> _firstPages = new List<int>();

    public int TotalPages { get; private set; }

    private List<Song> PlayOrder => GetSongs() ?? _songs;

    /// <summary>Counts the pages and notes the page each song starts on.</summary>
    public void CalculateTotalPages()
    {
        _firstPages = new List<int>();
        int total = 0;
        foreach (var song in PlayOrder)
        {
            _firstPages.Add(total);
            total += song.TotalPages;
        }
        TotalPages = total;
    }

    /// <summary>Gives every page its number in the whole setlist.</summary>
    public void CalculateAbsolutePageNumbers()
    {
        CalculateTotalPages();
        var songs = PlayOrder;
        for (int i = 0; i < songs.Count; i++)
        {
            for (int p = 0; p < songs[i].Pages.Count; p++)
                songs[i].Pages[p].AbsolutePage = _firstPages[i] + p;
        }
    }

    public int GetFirstPageForSong(int songIndex)
    {
        if (_firstPages.Count != PlayOrder.Count)
            CalculateTotalPages();
        return songIndex >= 0 && songIndex < _firstPages.Count ? _firstPages[songIndex] : 0;
    }

    /// <summary>A setlist page as the page within its song.</summary>
    public int GetRelativePage(int absolutePage)
    {
        if (_firstPages.Count != PlayOrder.Count)
            CalculateTotalPages();
        for (int i = _firstPages.Count - 1; i >= 0; i--)
        {
            if (absolutePage >= _firstPages[i])
                return absolutePage - _firstPages[i];
        }
        return absolutePage;
    }

    public Song GetSongFromIndex(int index)
    {
        var songs = PlayOrder;
        return index >= 0 && index < songs.Count ? songs[index] : null;
    }

    /// <summary>How many times the song at this index appears up to and including it.</summary>
    public int GetSongCountAtIndex(int index)
    {
        var songs = PlayOrder;
        if (index < 0 || index >= songs.Count) return 0;
        return songs.Take(index + 1).Count(s => s == songs[index]);
    }

    /// <summary>The index of the count-th appearance of the song, or -1.</summary>
    public int GetSongIndexAtCount(Song song, int count)
    {
        var songs = PlayOrder;
        for (int i = 0, seen = 0; i < songs.Count; i++)
        {
            if (songs[i] == song && ++seen == count)
                return i;
        }
        return -1;
    }
}
