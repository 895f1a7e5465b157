using System.Net;
using System.Text;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using Xunit;

namespace MobileSheetsCore.Tests;

[Collection("DownloadHost")]
public class DialogTests
{
    // UpdateDialog fetches the update feed from MOBILESHEETS_DOWNLOAD_HOST on load and lists each
    // <update> as a Node whose DESCRIPTION/ENTRY lines become its SubNodes.
    [AvaloniaFact]
    public async Task UpdateDialog_ListsTheFeedServedOnTheDownloadHost()
    {
        var port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        port.Start();
        int p = ((IPEndPoint)port.LocalEndpoint).Port;
        port.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{p}/");
        listener.Start();
        string? path = null;
        _ = Task.Run(async () =>
        {
            var ctx = await listener.GetContextAsync();
            path = ctx.Request.Url!.AbsolutePath;
            var body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><updates><update note=\"2.0\"><DESCRIPTION><ENTRY>a</ENTRY><ENTRY>b</ENTRY></DESCRIPTION></update><update note=\"1.9\"/></updates>");
            await ctx.Response.OutputStream.WriteAsync(body);
            ctx.Response.Close();
        });
        var old = Environment.GetEnvironmentVariable("MOBILESHEETS_DOWNLOAD_HOST");
        Environment.SetEnvironmentVariable("MOBILESHEETS_DOWNLOAD_HOST", $"http://127.0.0.1:{p}");
        try
        {
            var dialog = new UpdateDialog();
            dialog.Show();
            var tree = dialog.FindControl<TreeView>("tree")!;
            for (int i = 0; i < 100 && tree.ItemsSource == null; i++)
            {
                await Task.Delay(50);
                Dispatcher.UIThread.RunJobs();
            }
            var nodes = Assert.IsAssignableFrom<IEnumerable<Node>>(tree.ItemsSource).ToList();
            Assert.Equal("/pro/update_mobilesheets.php", path);
            Assert.Equal(new[] { "2.0", "1.9" }, nodes.Select(n => n.Note));
            Assert.Equal(new[] { "a", "b" }, nodes[0].SubNodes.Select(n => n.Note));
            Assert.Null(nodes[1].SubNodes);
            dialog.Close();
        }
        finally
        {
            Environment.SetEnvironmentVariable("MOBILESHEETS_DOWNLOAD_HOST", old);
        }
    }
}
