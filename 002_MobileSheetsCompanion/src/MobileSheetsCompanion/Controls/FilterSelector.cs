using Avalonia.Controls;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Controls;

/// <summary>
/// The filter selector of the main view (filterSelector2): the values one filter kind takes among the filter's
/// songs (the kind is named by the filter menu's path, FilterMenu.GetValues); picking a value filters the library
/// list to the songs holding it (MainWindow.OnFilterFinish).
/// </summary>
public class FilterSelector : ListBox
{
    private SongDataAdapter? data;
    private MainWindow? window;
    private string filterPath = "";

    protected override Type StyleKeyOverride => typeof(ListBox);

    public bool HasProperSelection { get; set; }

    public FilterSelector()
    {
        SelectionChanged += (_, _) =>
        {
            if (SelectedItem is string value && data != null && window != null)
                window.OnFilterFinish(data.GetData().FindAll(song => FilterMenu.GetValues(song, filterPath).Contains(value)));
        };
    }

    /// <summary>Lists the values of the path's filter kind; false when the songs hold none.</summary>
    public bool Populate(SongDataAdapter data, FilterState state, IgnoredSongFilter ignored, MainWindow window, string filterPath, string filterTitle)
    {
        this.data = data;
        this.window = window;
        this.filterPath = filterPath;
        List<string> values = data.GetData().SelectMany(song => FilterMenu.GetValues(song, filterPath)).Distinct().ToList();
        values.Sort(StringComparer.CurrentCultureIgnoreCase);
        ItemsSource = values;
        return values.Count > 0;
    }

    /// <summary>The list shows the values alone, with no pitch part, so there is nothing to hide.</summary>
    public void HidePitch(bool keySignatures = false)
    {
    }
}
