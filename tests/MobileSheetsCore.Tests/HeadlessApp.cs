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
    public static AppBuilder BuildAvaloniaApp()
    {
        ServeEmptyUpdateFeed();
        return AppBuilder.Configure<MobileSheetsCompanion.App>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
    }

    /// <summary>The feed the session's download host serves (a test may list a release in it).</summary>
    public static string FeedHost = "";
    public static string UpdateFeed = "<?xml version=\"1.0\"?><updates/>";

    // Every main view checks the update feed when it loads (MainWindow.RunOnLoad); for the session the
    // download host is a local one whose feed lists no release, so no check fails or offers an update.
    private static void ServeEmptyUpdateFeed()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new System.Net.HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                byte[] body = System.Text.Encoding.UTF8.GetBytes(UpdateFeed);
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });
        FeedHost = $"http://127.0.0.1:{port}";
        Environment.SetEnvironmentVariable("MOBILESHEETS_DOWNLOAD_HOST", FeedHost);
    }
}
