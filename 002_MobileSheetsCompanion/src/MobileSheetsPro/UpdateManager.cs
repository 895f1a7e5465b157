using System.Net.Http;
using System.Reflection;
using System.Xml;
using Avalonia.Controls;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsPro;

/// <summary>The version of the running program, compared with the releases of the update feed.</summary>
public static class UpdateStatus
{
    public static string CurrentVersion =>
        CoreConfig.Version.Length > 0 ? CoreConfig.Version : Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "0.0.0";
}

/// <summary>
/// Checks the update feed (the one UpdateDialog lists) for a release newer than the running program, and
/// installs a release through InstallerDownloadDialog.
/// </summary>
public class UpdateManager
{
    public static UpdateManager Instance { get; } = new UpdateManager();

    /// <summary>
    /// Reads the feed and returns its newest release when its title is a version above the current one;
    /// null when there is none or the feed can't be read.
    /// </summary>
    public async Task<AppUpdateResult?> CheckForUpdateAsync()
    {
        try
        {
            using var httpClient = new HttpClient();
            var doc = new XmlDocument();
            doc.LoadXml(await httpClient.GetStringAsync(UpdateDialog.FeedUrl("")));
            XmlNode? newest = doc.DocumentElement?.SelectSingleNode("update");
            string? note = newest?.Attributes?["note"]?.Value;
            if (note == null || !Version.TryParse(note, out Version? available) ||
                !Version.TryParse(UpdateStatus.CurrentVersion, out Version? current) || available <= current)
                return null;

            var notes = new List<string>();
            foreach (XmlNode entry in newest!.SelectNodes("DESCRIPTION/ENTRY")!)
                notes.Add(entry.InnerText);
            return new AppUpdateResult { Version = note, ReleaseNotes = string.Join("\n", notes) };
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex);
            return null;
        }
    }

    /// <summary>Downloads the installer with progress and runs it (InstallerDownloadDialog).</summary>
    public async Task DownloadAndInstallUpdateAsync(ReleaseInfo release, Action<long, long> progress, Window owner, bool silent, bool createBackup)
    {
        await new InstallerDownloadDialog().ShowDialog(owner);
    }
}

/// <summary>What the nightly-release offer returns: install or not, the release, and whether to back up first.</summary>
public class NightlyReleaseResult
{
    public bool ShouldInstall { get; set; }
    public ReleaseInfo? Release { get; set; }
    public bool ShouldCreateBackup { get; set; }
}

/// <summary>
/// Offers a nightly release: the update feed's releases in UpdateDialog, whose Install hands the release back.
/// </summary>
public class NightlyReleaseDialog
{
    private readonly UpdateDialog _dialog;
    private readonly bool _createBackup;

    public NightlyReleaseDialog(Window owner, string currentVersion, bool createBackup)
    {
        _dialog = new UpdateDialog(owner, new ReleaseInfo { IsNightly = true }, currentVersion);
        _createBackup = createBackup;
    }

    public async Task<NightlyReleaseResult?> ShowCustomDialog()
    {
        UpdateDialogResult? result = await _dialog.ShowCustomDialog();
        return result == null ? null : new NightlyReleaseResult { ShouldInstall = result.ShouldInstall, Release = result.Release, ShouldCreateBackup = _createBackup };
    }
}
