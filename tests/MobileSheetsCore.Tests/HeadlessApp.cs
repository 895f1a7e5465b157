using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Headless;

[assembly: AvaloniaTestApplication(typeof(MobileSheetsCore.Tests.HeadlessApp))]
// One application for the whole session. Per-test isolation disposes a FontManager at the end of
// every test; text laid out later through a disposed manager (work a test left behind, a manager found
// from an earlier scope) fails with KeyNotFoundException 'fonts:SystemFonts'. With one application no
// manager is disposed while the tests run.
[assembly: AvaloniaTestIsolation(AvaloniaTestIsolationLevel.PerAssembly)]

namespace MobileSheetsCore.Tests;

// The headless test application: the project's own App (its themes and shared resources), drawn with Skia.
public static class HeadlessApp
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<MobileSheetsCompanion.App>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });

    public const string NoRelease = "<?xml version=\"1.0\"?><updates/>";

    /// <summary>
    /// The folder the session's download host serves: stubs/UpdateServer on 127.0.0.1, which MOBILESHEETS_DOWNLOAD_HOST
    /// points at before any test runs. Its update feed lists no release unless a test serves another (ServeFeed).
    /// </summary>
    public static readonly string DownloadFolder = Directory.CreateTempSubdirectory().FullName;

    [ModuleInitializer]
    internal static void StartDownloadHost()
    {
        ServeFeed(NoRelease);
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        UpdateServer.Program.Start(DownloadFolder, port);
        Environment.SetEnvironmentVariable("MOBILESHEETS_DOWNLOAD_HOST", $"http://127.0.0.1:{port}");
    }

    public static void ServeFeed(string feed)
    {
        Directory.CreateDirectory(Path.Combine(DownloadFolder, "pro"));
        System.IO.File.WriteAllText(Path.Combine(DownloadFolder, "pro", "update_mobilesheets.php"), feed);
    }
}
