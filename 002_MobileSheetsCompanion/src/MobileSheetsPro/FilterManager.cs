using MobileSheetsCompanion;

namespace MobileSheetsPro;

/// <summary>
/// Filters the library lists; it formats rows with the title and caption formatters and tells
/// its listener when the filtered list must be rebuilt.
/// </summary>
public class FilterManager
{
    /// <summary>A list that shows filtered items.</summary>
    public interface FilterListener
    {
        void FilterList(FilterManager manager);
    }

    private readonly SongFormatter _titleFormatter;
    private readonly SongFormatter _captionFormatter;

    public FilterListener Listener { get; set; }

    public FilterManager(SongFormatter titleFormatter, SongFormatter captionFormatter)
    {
        _titleFormatter = titleFormatter;
        _captionFormatter = captionFormatter;
    }

    /// <summary>The names of the filters the user saved, as the filter manager window lists them.</summary>
    public List<string> UserFilters { get; } = new List<string>();

    /// <summary>Forgets a saved filter by name.</summary>
    public Task DeleteUserFilter(string name)
    {
        UserFilters.Remove(name);
        return Task.CompletedTask;
    }

    /// <summary>The popup the filter bar's button opens; its text is the filter.</summary>
    public FilterPopup _popup;

    private FilterBar _filterBar;
    private MobileSheetsCompanion.MainWindow _owner;

    public string FilterText => _popup?.FilterBox.Text ?? "";

    /// <summary>Joins the manager to its bar: each change of the popup's text refilters the listener's list.</summary>
    public void Initialize(MobileSheetsCompanion.MainWindow owner, MobileSheetsCompanion.PrimaryWindow window, FilterBar filterBar)
    {
        _owner = owner;
        _filterBar = filterBar;
        // The popup is a control, so it is made here on the UI thread rather than with the manager.
        _popup = new FilterPopup();
        _popup.FilterBox.TextChanged += (_, _) => UpdateControls(true);
    }

    /// <summary>Shows the filter in the bar; with refresh the listener rebuilds its list.</summary>
    public void UpdateControls(bool refresh)
    {
        if (_filterBar != null)
            _filterBar.FilterText.Text = FilterText;
        if (refresh)
            Listener?.FilterList(this);
    }

    /// <summary>Runs the filter again for the state given (the main window's list after a song was added).</summary>
    public void Update(FilterState state) => UpdateControls(true);

    /// <summary>The data filters switched on (tags, duplicates, history, favourites).</summary>
    public bool TagFilter { get; private set; }
    public bool DuplicatesFilter { get; private set; }
    public bool HistoryFilter { get; private set; }
    public bool FavoritesFilter { get; private set; }

    /// <summary>Takes the data filters switched on and refilters the listener's list.</summary>
    public void UpdateDataFilters(bool tag, bool duplicates, bool history, bool favorites)
    {
        TagFilter = tag;
        DuplicatesFilter = duplicates;
        HistoryFilter = history;
        FavoritesFilter = favorites;
        UpdateControls(true);
    }

    /// <summary>Whether a shown title passes the filter (no filter lets everything through).</summary>
    public bool Matches(string title)
    {
        return FilterText.Length == 0 || (title ?? "").Contains(FilterText, StringComparison.CurrentCultureIgnoreCase);
    }

    public ListItemObject CreateObjectForSong(Song song, bool colored)
    {
        string title = _titleFormatter.FormatSong(song);
        string caption = _captionFormatter.FormatSong(song);
        bool hasAudio = song.AudioFiles.Count > 0;
        bool hasMultipleAudio = song.AudioFiles.Count > 1;
        return colored ? new ColoredListItemObject(title, caption, song, hasAudio, hasMultipleAudio)
            : new ListItemObject(title, caption, song, hasAudio, hasMultipleAudio);
    }

    /// <summary>
    /// One row per song, in the songs' order unless sort is set; applyFilter leaves out the songs the
    /// filter doesn't pass, and without keepDuplicates a song listed twice gets one row.
    /// </summary>
    public ListItemContainer FilterSongs(List<Song> songs, bool applyFilter, bool sort, bool ascending, bool colored, bool keepDuplicates)
    {
        var container = new ListItemContainer { Ascending = ascending };
        var seen = new HashSet<Song>();
        foreach (var song in songs)
        {
            if (!keepDuplicates && !seen.Add(song))
                continue;
            var item = CreateObjectForSong(song, colored);
            if (applyFilter && !Matches(item.Title))
                continue;
            container.AddData(item);
        }
        if (sort)
            container.SortData();
        container.FixRelativeIndices();
        return container;
    }

    /// <summary>The library's songs the filter passes, sorted, coloured where checkSongs marks them.</summary>
    public ListItemContainer FilterAndColorSongs(List<Song> songs, SparseBooleanArray checkSongs)
    {
        var container = FilterSongs(songs, true, true, true, true, false);
        foreach (ColoredListItemObject item in container.Objects)
            item.IsColored = checkSongs != null && checkSongs.Get(((Song)item.Data).Id);
        return container;
    }

    /// <summary>Sends the library changes waiting in the cache to the tablet through the owner's connection.</summary>
    public Task SendCachedCommands(TaskProgress progress)
    {
        return _owner?.ConnectionHandler?.SendCachedCommands(progress) ?? Task.CompletedTask;
    }

    /// <summary>Lets go of the listener.</summary>
    public void Cleanup()
    {
        Listener = null;
    }
}
