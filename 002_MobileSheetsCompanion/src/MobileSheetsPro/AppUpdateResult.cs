namespace MobileSheetsPro;

/// <summary>
/// A newer release found by the update check: the feed's release title as its version, and its notes.
/// </summary>
public class AppUpdateResult
{
    public string Version { get; set; } = "";
    public string? DownloadUrl { get; set; }
    public string ReleaseNotes { get; set; } = "";
    public bool IsNightly { get; set; }
}

/// <summary>The release the update dialogs offer to install.</summary>
public class ReleaseInfo
{
    public string Version { get; set; } = "";
    public string? DownloadUrl { get; set; }
    public string ReleaseNotes { get; set; } = "";
    public bool IsNightly { get; set; }
}
