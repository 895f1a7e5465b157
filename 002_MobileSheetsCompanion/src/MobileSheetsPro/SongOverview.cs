namespace MobileSheetsPro;

/// <summary>The song the main window shows in detail; the editor points it at the saved song.</summary>
public class SongOverview
{
    public Song? Song { get; set; }
}
