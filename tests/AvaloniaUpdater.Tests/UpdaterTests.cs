/*
 * Runs the updater's main window and install dialog headlessly against a local HTTP file server
 * that each test starts on a free loopback port, serving a temporary folder. The constructor
 * writes the feed, starts the server and sets the environment variables before any window exists,
 * and Dispose stops the listener. Until polls a condition, and Install drives the install button
 * through to the message box that both install tests end on.
 */
using System.Net;
using System.Net.Sockets;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using AvaloniaUpdater;
using MobileSheetsCompanion.Dialogs;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(AvaloniaUpdater.Tests.TestApp))]

namespace AvaloniaUpdater.Tests;

/// <summary>
/// The assembly attribute names this class, so every AvaloniaFact runs App on the headless platform
/// without a display.
/// </summary>
public class TestApp
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}

/// <summary>The updater's jobs against the UpdateServer stand-in on 127.0.0.1, pointed at by MOBILESHEETS_DOWNLOAD_HOST.</summary>
public class UpdaterTests : IDisposable
{
    /// <summary>
    /// Two releases, newest first, and only the first has notes, so the feed test can check both
    /// order and per-release note counts.
    /// </summary>
    private const string Feed = """
        <?xml version="1.0" encoding="utf-8"?>
        <updates>
          <update note="Version 2.1"><DESCRIPTION><ENTRY>Faster sync</ENTRY><ENTRY>New icons</ENTRY></DESCRIPTION></update>
          <update note="Version 2.0"><DESCRIPTION><ENTRY>First release</ENTRY></DESCRIPTION></update>
        </updates>
        """;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty served folder
    /// and config folder.
    /// </summary>
    private readonly string _served = Directory.CreateTempSubdirectory().FullName;
    private readonly string _config = Directory.CreateTempSubdirectory().FullName;
    private readonly HttpListener _server;

    public UpdaterTests()
    {
        Directory.CreateDirectory(Path.Combine(_served, "pro"));
        // The server maps the request path onto this folder, so the feed is answered at
        // /pro/update_mobilesheets.php.
        File.WriteAllText(Path.Combine(_served, "pro", "update_mobilesheets.php"), Feed);
        // Binding port 0 makes the OS choose a free port; the probe is stopped so HttpListener can
        // take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server = UpdateServer.Program.Start(_served, port);
        Environment.SetEnvironmentVariable("MOBILESHEETS_DOWNLOAD_HOST", $"http://127.0.0.1:{port}");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _config); // the dialog's data folder lands under it
    }

    /// <summary>
    /// Stopping the listener ends the accept loop in Start, whose while condition checks
    /// IsListening.
    /// </summary>
    public void Dispose() => _server.Stop();

    private static async Task Until(Func<bool> condition)
    {
        // Polls at most 200 times, 50 ms apart (about 10 s), then asserts once more so a timeout
        // fails the test instead of passing silently.
        for (var i = 0; i < 200 && !condition(); i++) await Task.Delay(50);
        Assert.True(condition());
    }

    [AvaloniaFact]
    public async Task Feed_ShowsEachReleaseWithItsNotes()
    {
        var window = new MainWindow();
        window.Show();
        // Two releases appear only once the served feed has been fetched and parsed, one per
        // update element.
        await Until(() => window.Releases.Count == 2);

        var tree = window.FindControl<TreeView>("tree")!;
        var first = (TreeViewItem)tree.ContainerFromIndex(0)!;
        Assert.Equal("Version 2.1", window.Releases[0].Title);
        Assert.Equal(new[] { "Faster sync", "New icons" }, window.Releases[0].Notes);
        // The first release's tree item is expanded, and its two children are the two ENTRY notes.
        Assert.True(first.IsExpanded);
        Assert.Equal(2, first.ItemCount);
    }

    /// <summary>
    /// Clicks install, waits for the download dialog owned by the window, then for the message box
    /// owned by that dialog, and returns both.
    /// </summary>
    private static async Task<(InstallerDownloadDialog, MessageBoxEx)> Install()
    {
        var window = new MainWindow();
        window.Show();
        window.FindControl<Button>("installButton")!.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        await Until(() => window.OwnedWindows.Count == 1);
        var dialog = (InstallerDownloadDialog)window.OwnedWindows[0];
        await Until(() => dialog.OwnedWindows.Count == 1);
        return (dialog, (MessageBoxEx)dialog.OwnedWindows[0]);
    }

    [AvaloniaFact]
    public async Task Install_DownloadsWithProgressIntoDataFolder_ThenShowsItCannotRunIt()
    {
        // Random content means the byte comparison below proves that this exact file was
        // downloaded and saved.
        var installer = new byte[20000];
        Random.Shared.NextBytes(installer);
        File.WriteAllBytes(Path.Combine(_served, "MobileSheetsCompanion.exe"), installer);

        var (dialog, message) = await Install();

        Assert.Equal("100%", dialog.FindControl<TextBlock>("progressText")!.Text);
        Assert.Equal(100, dialog.FindControl<ProgressBar>("progressBar")!.Value);
        // The download lands under XDG_CONFIG_HOME, which the constructor pointed at this test's
        // config folder.
        var saved = Path.Combine(_config, "MobileSheetsProCompanion", "MobileSheetsCompanion.exe");
        Assert.Equal(installer, File.ReadAllBytes(saved));
        // A downloaded file without execute permission can't be started here: the code's own message shows.
        Assert.Equal("Invalid Mobile Sheets Directory", message.Title);
        Assert.StartsWith("Unable to run Mobile Sheets installer", message.Message);
        // Confirming the message closes the download dialog as well, which Until waits for.
        message.PositiveButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        await Until(() => !dialog.IsVisible);
    }

    [AvaloniaFact]
    public async Task Install_WhenTheHostCannotBeReached_ShowsItCannotRunIt()
    {
        // With the server stopped nothing is downloaded, so progress stays at 0% and the same
        // message appears.
        _server.Stop();
        var (dialog, message) = await Install();

        Assert.Equal("0%", dialog.FindControl<TextBlock>("progressText")!.Text);
        Assert.Equal("Invalid Mobile Sheets Directory", message.Title);
    }
}
