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

    /// <summary>Lets go of the listener.</summary>
    public void Cleanup()
    {
        Listener = null;
    }
}
