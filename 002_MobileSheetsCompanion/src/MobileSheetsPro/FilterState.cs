using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro.Models;
using MobileSheetsPro.Utils;

namespace MobileSheetsPro;

/// <summary>
/// The library list's filter state (the main window's and the group list's): whether a tags file came with an
/// import, the filters switched on (tags, duplicates, history, favourites, each saved with SaveFilterStates), the
/// duration and modified-date intervals and sort order picked in the filter menu, and the count of songs shown.
/// </summary>
public class FilterState : IFilterState
{
    private const string PREF_KEY_FILTER_TAG = "PREF_KEY_FILTER_TAG";
    private const string PREF_KEY_FILTER_DUPLICATES = "PREF_KEY_FILTER_DUPLICATES";
    private const string PREF_KEY_FILTER_HISTORY = "PREF_KEY_FILTER_HISTORY";
    private const string PREF_KEY_FILTER_FAVORITES = "PREF_KEY_FILTER_FAVORITES";

    public bool HasImportTagsFile { get; set; }

    /// <summary>1 while songs not yet saved to the library show in the list.</summary>
    public int LocalData { get; set; }

    public bool DisplayFavoriteSongs { get; set; }

    /// <summary>What the batch results panel shows: songs added to favourites, songs skipped, and the panel itself.</summary>
    public bool DisplayAddFavorites { get; set; }
    public bool DisplayFavoritesSkipped { get; set; }
    public bool DisplayBatchProcessingResults { get; set; }

    public bool Tag { get; set; }
    public bool Duplicates { get; set; }
    public bool History { get; set; }
    public bool Favorites { get; set; }

    /// <summary>The filter's own value; 0 or below when no filter data is held.</summary>
    public int FilterData { get; set; }

    public int SortOrderIndex { get; set; }

    /// <summary>The songs the list shows, which DisplayDBData counts.</summary>
    public SongDataAdapter? Data { get; set; }
    public int DisplaySongsCount { get; private set; }

    /// <summary>The duration interval picked (minutes: from the index up to the next), shown as min and max.</summary>
    public int DurationInterval { get; set; }
    public string MinDuration { get; private set; } = "";
    public string MaxDuration { get; private set; } = "";

    /// <summary>The modified-date interval picked (days ago: from the index up to the next), shown as min and max dates.</summary>
    public int DateModifiedInterval { get; set; }
    public string ModifiedMinDate { get; private set; } = "";
    public string ModifiedMaxDate { get; private set; } = "";

    public void FormatMinDuration() => MinDuration = TimeSpan.FromMinutes(DurationInterval).ToString(@"m\:ss");
    public void FormatMaxDuration() => MaxDuration = TimeSpan.FromMinutes(DurationInterval + 1).ToString(@"m\:ss");
    public void FormatModifiedMinDate() => ModifiedMinDate = DateTime.Today.AddDays(-(DateModifiedInterval + 1)).ToShortDateString();
    public void FormatModifiedMaxDate() => ModifiedMaxDate = DateTime.Today.AddDays(-DateModifiedInterval).ToShortDateString();

    /// <summary>The statistics follow the songs the list now shows.</summary>
    public void DisplayDBData()
    {
        DisplaySongsCount = Data?.Count ?? 0;
    }

    public void SaveFilterStates()
    {
        PrefsUtils.PutInt(PREF_KEY_FILTER_TAG, Tag ? 1 : 0);
        PrefsUtils.PutInt(PREF_KEY_FILTER_DUPLICATES, Duplicates ? 1 : 0);
        PrefsUtils.PutInt(PREF_KEY_FILTER_HISTORY, History ? 1 : 0);
        PrefsUtils.PutInt(PREF_KEY_FILTER_FAVORITES, Favorites ? 1 : 0);
    }

    /// <summary>Shown when the list has no song to show: asks whether the filter should run again.</summary>
    public MessageBoxEx GetDataDialog()
    {
        return MessageBoxEx.Create(StringLoader.Get(Strings.ATTENTION), StringLoader.Get(Strings.S_NO_INFO_PRESENT_PROMPT))
            .SetPositiveButton(StringLoader.Get(Strings.YES_PROMPT), null)
            .SetNegativeButton(StringLoader.Get(Strings.CANCEL), null);
    }

    /// <summary>Runs the manager's filter again for this state.</summary>
    public void Update(FilterManager manager) => manager.Update(this);

    /// <summary>The groups selected in a group list and how the filter combines them; a group list writes them (FilterEvents).</summary>
    public DataPointFilter<CustomType>[] Groups { get; set; } = Array.Empty<DataPointFilter<CustomType>>();
    public SelectMode SelectMode { get; set; }

    public FilterState() => FilterEvents.Observe(this);
}
