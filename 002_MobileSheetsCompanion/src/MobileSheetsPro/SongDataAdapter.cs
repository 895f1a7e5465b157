namespace MobileSheetsPro;

/// <summary>
/// The songs behind the main window's song list: its data (the library's songs, or a list given with SetData), the
/// filtered part the list displays once a filter has run, sorted by sort title, and the selection of songs by id.
/// </summary>
public class SongDataAdapter
{
    private Func<List<Song>> data;
    private List<Song>? filtered;

    public SongDataAdapter(Func<List<Song>> data)
    {
        this.data = data;
    }

    public List<Song> GetData() => data();

    public void SetData(List<Song> songs)
    {
        data = () => songs;
        filtered = null;
    }

    /// <summary>The filter's result: the list displays these songs from now on.</summary>
    public void SetDataFiltered(List<Song> songs)
    {
        filtered = songs;
    }

    public List<Song> GetDisplayedData() => filtered ?? GetData();

    public int Count => GetDisplayedData().Count;

    /// <summary>The displayed song with this id (a song's index in the list is its id), or null.</summary>
    public Song? Get(int id) => GetDisplayedData().Find(song => song.Id == id);

    public Song? FindFirst(Predicate<Song> match) => GetDisplayedData().Find(match);

    private List<Song> Sorted()
    {
        List<Song> songs = new List<Song>(GetDisplayedData());
        songs.Sort((a, b) => string.Compare(a.GetNonSortableValue(), b.GetNonSortableValue(), StringComparison.CurrentCultureIgnoreCase));
        return songs;
    }

    public IEnumerator<Song> GetSortedIterator() => Sorted().GetEnumerator();

    /// <summary>The displayed songs from the last in sort order to the first (the list inserts each at its top).</summary>
    public IEnumerator<Song> ReverseSortedIterator()
    {
        List<Song> songs = Sorted();
        songs.Reverse();
        return songs.GetEnumerator();
    }

    public IEnumerator<Song> ReverseSortedData() => ReverseSortedIterator();

    /// <summary>Marks the given songs selected or not and keeps their ids in the selection.</summary>
    public void SelectAll(ICollection<int> selection, List<Song> songs, bool selected)
    {
        foreach (Song song in songs)
            Select(song, selection, selected);
    }

    /// <summary>Selects the displayed songs whose sort title starts with a character code from 'from' up to 'to'.</summary>
    public void AddRange(int from, int to, ICollection<int> selection) => SelectRange(from, to, selection, true);

    public void RemoveRange(int from, int to, ICollection<int> selection) => SelectRange(from, to, selection, false);

    private void SelectRange(int from, int to, ICollection<int> selection, bool selected)
    {
        foreach (Song song in GetDisplayedData())
        {
            string title = song.GetNonSortableValue();
            if (title.Length > 0 && title[0] >= from && title[0] < to)
                Select(song, selection, selected);
        }
    }

    private static void Select(Song song, ICollection<int> selection, bool selected)
    {
        song.Selected = selected;
        if (!selected)
            selection.Remove(song.Id);
        else if (!selection.Contains(song.Id))
            selection.Add(song.Id);
    }
}
