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

    /// <summary>Lets go of the listener.</summary>
    public void Cleanup()
    {
        Listener = null;
    }
}
