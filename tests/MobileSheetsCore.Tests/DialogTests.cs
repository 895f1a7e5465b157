/*
 * Opens UpdateDialog headlessly after HeadlessApp is told to serve a custom feed, pumps dispatcher
 * jobs until the tree has items, then checks the nodes. The finally block restores the no-release
 * feed for later tests.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using Xunit;

namespace MobileSheetsCore.Tests;

/// <summary>
/// The Library collection keeps this test from running alongside others that share the served feed.
/// </summary>
[Collection("Library")]
public class DialogTests
{
    // UpdateDialog fetches the update feed (pro/update_mobilesheets.php) from MOBILESHEETS_DOWNLOAD_HOST on load
    // and lists each <update> as a Node whose DESCRIPTION/ENTRY lines become its SubNodes.
    [AvaloniaFact]
    public async Task UpdateDialog_ListsTheFeedServedOnTheDownloadHost()
    {
        HeadlessApp.ServeFeed("<?xml version=\"1.0\"?><updates><update note=\"2.0\"><DESCRIPTION><ENTRY>a</ENTRY><ENTRY>b</ENTRY></DESCRIPTION></update><update note=\"1.9\"/></updates>");
        try
        {
            var dialog = new UpdateDialog();
            dialog.Show();
            var tree = dialog.FindControl<TreeView>("tree")!;
            // At most 100 rounds of 50 ms; RunJobs applies queued UI work such as setting the
            // tree's items.
            for (int i = 0; i < 100 && tree.ItemsSource == null; i++)
            {
                await Task.Delay(50);
                Dispatcher.UIThread.RunJobs();
            }
            var nodes = Assert.IsAssignableFrom<IEnumerable<Node>>(tree.ItemsSource).ToList();
            Assert.Equal(new[] { "2.0", "1.9" }, nodes.Select(n => n.Note));
            Assert.Equal(new[] { "a", "b" }, nodes[0].SubNodes.Select(n => n.Note));
            // An update without DESCRIPTION gets null SubNodes, not an empty list.
            Assert.Null(nodes[1].SubNodes);
            dialog.Close();
        }
        finally
        {
            HeadlessApp.ServeFeed(HeadlessApp.NoRelease);
        }
    }
}
