/*
 * Tests drive the program's main window in Avalonia's headless mode. Each UI test builds a
 * PrimaryWindow through Start, pumps the dispatcher so the view's queued load work runs, clicks
 * menu items through Click and waits for dialogs through Owned. The constructor snapshots five
 * preference files in the app folder, and Dispose writes them back or deletes any that were
 * absent, so settings written by one test don't reach the next start. Tests that swap static app
 * state (the shared library manager, the sort direction, the served update feed) put it back in
 * finally blocks.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia;
using MobileSheetsCompanion;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using Utility;
using Xunit;

namespace MobileSheetsCore.Tests;

// The main window's menus and settings from the program's start: PrimaryWindow builds MainWindow, whose
// view loads (tabs, preferences, the update check); menus are clicked as a user would. The preference files
// the menus write are put back afterwards.
[Collection("Library")]
public class MainWindowMenusTests : IDisposable
{
    /// <summary>
    /// Keyed by full path; a null value records that the file did not exist before the test, so
    /// Dispose removes it rather than writing an empty file.
    /// </summary>
    private readonly Dictionary<string, string?> _saved = new();

    /// <summary>
    /// xUnit makes a new instance for each test, so this snapshot is taken before every test and
    /// restored by Dispose after it.
    /// </summary>
    public MainWindowMenusTests()
    {
        // TABS_STATES_READON: the document TabManager keeps the tab order in
        foreach (string name in new[] { Preferences.SETTINGS_FILE, PreferenceKey.PREFERENCES, CommonStrings.APP_STATE, "TABS_STATES_READON", "column_prefs.on" })
        {
            string file = Path.Combine(StorageConfig.AppDir, name);
            _saved[file] = System.IO.File.Exists(file) ? System.IO.File.ReadAllText(file) : null;
        }
    }

    public void Dispose()
    {
        foreach (var (file, text) in _saved)
        {
            // A file created during the test where none existed is deleted; every other file gets
            // its earlier text back.
            if (text == null)
                System.IO.File.Delete(file);
            else
                System.IO.File.WriteAllText(file, text);
        }
    }

    /// <summary>
    /// Show starts the view's load; five rounds of a 20 ms wait plus RunJobs, about 100 ms in all,
    /// let the work it queued on the dispatcher run before the test inspects the window.
    /// </summary>
    private static async Task<PrimaryWindow> Start()
    {
        var window = new PrimaryWindow();
        window.Show();
        for (int i = 0; i < 5; i++)
        {
            await Task.Delay(20);
            Dispatcher.UIThread.RunJobs();
        }
        return window;
    }

    /// <summary>
    /// Looks up the item by Name first and falls back to the first logical descendant whose Header
    /// equals the string; First throws if neither matches, which fails the test. Raising ClickEvent
    /// skips pointer input, and RunJobs then runs what the handlers posted.
    /// </summary>
    private static void Click(MainWindow view, string nameOrHeader)
    {
        MenuItem item = view.FindControl<MenuItem>(nameOrHeader)
            ?? view.GetLogicalDescendants().OfType<MenuItem>().First(m => nameOrHeader.Equals(m.Header));
        item.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// Polls up to 250 times at 20 ms, about five seconds, for a window of type T owned by owner;
    /// if none appears, First throws and the test fails.
    /// </summary>
    private static async Task<T> Owned<T>(Window owner) where T : Window
    {
        for (int i = 0; i < 250 && !owner.OwnedWindows.OfType<T>().Any(); i++)
        {
            await Task.Delay(20);
            Dispatcher.UIThread.RunJobs();
        }
        return owner.OwnedWindows.OfType<T>().First();
    }

    [AvaloniaFact]
    public async Task StartShowsTheLibraryTabItsGridAndOneTabPerShownCategory()
    {
        var window = await Start();
        var tabs = window.mainWindow.FindControl<TabControl>("tabControl")!;
        var library = window.mainWindow.FindControl<DataGrid>("libraryList")!;
        // The library tab is always first, and each display-list entry adds one more tab, so the
        // count is 1 + DisplayList.Count.
        Assert.Same(window.mainWindow.FindControl<TabItem>("libraryTab"), tabs.Items[0]);
        Assert.Equal(1 + window.mainWindow.TabListManager.DisplayList.Count, tabs.Items.Count);
        Assert.All(window.mainWindow.TabListManager.DisplayList, tab => Assert.IsType<GroupControl>(tab.TabItem.Content));
        Assert.Contains(library.Columns, column => ViewUtils.Columns.Exists(c => c.Name.Equals(column.Header)));
        // Tabs stay disabled right after start; other tests enable the control by hand before
        // using a tab.
        Assert.False(tabs.IsEnabled);
        window.Hide();
    }

    [AvaloniaFact]
    public void WithNoSavedWindowStateTheWindowStartsAtItsOwnSize()
    {
        // With the saved state gone the constructor alone sets 1000x700, so the window need not be
        // shown.
        System.IO.File.Delete(Path.Combine(StorageConfig.AppDir, CommonStrings.APP_STATE));
        var window = new PrimaryWindow();
        Assert.Equal(1000, window.Width);
        Assert.Equal(700, window.Height);
    }

    // With Check For Updates on, the view's load offers the feed's newer release once; with it off,
    // not at all.
    [AvaloniaFact]
    public async Task AboutWhatsNewAndTheLoadTimeCheckOfferingANewerReleaseOnlyWhenSwitchedOn()
    {
        // The feed offers version 99.0, which the test expects the check to treat as newer; the
        // finally block serves the feed with no release again so later starts see no offer.
        HeadlessApp.ServeFeed("<?xml version=\"1.0\"?><updates><update note=\"99.0\"><DESCRIPTION><ENTRY>n</ENTRY></DESCRIPTION></update></updates>");
        try
        {
            PreferenceDocument.CommitValue(Preferences.SETTINGS_FILE, Preferences.UPDATES_ENABLED, true);
            var window = await Start();
            // After the first dialog appears, about 500 ms more of pumping gives a second offer
            // time to show before Assert.Single counts them.
            await Owned<UpdateDialog>(window);
            for (int i = 0; i < 25; i++)
            {
                await Task.Delay(20);
                Dispatcher.UIThread.RunJobs();
            }
            Assert.Single(window.OwnedWindows.OfType<UpdateDialog>()).Close();
            Click(window.mainWindow, "About");
            (await Owned<AboutWindow>(window)).Close();
            Click(window.mainWindow, "What's New");
            var whatsNew = await Owned<WhatsNewDialog>(window);
            Assert.NotEmpty(whatsNew.FindControl<TreeView>("NotesTree")!.ItemsSource!.Cast<Node>());
            whatsNew.Close();
            window.Hide();

            // Second start with the switch off: the same 25 pumps give the load time to show a
            // dialog, and none may appear.
            PreferenceDocument.CommitValue(Preferences.SETTINGS_FILE, Preferences.UPDATES_ENABLED, false);
            window = await Start();
            for (int i = 0; i < 25; i++)
            {
                await Task.Delay(20);
                Dispatcher.UIThread.RunJobs();
            }
            Assert.Empty(window.OwnedWindows.OfType<UpdateDialog>());
            window.Hide();
        }
        finally
        {
            HeadlessApp.ServeFeed(HeadlessApp.NoRelease);
        }
    }

    // A tab moved in Settings > Tab Order... keeps its place at the next start, and a press on a tab
    // put back by the reorder still reaches the window; the dialog made without the window's tab
    // manager reads the same saved order.
    [AvaloniaFact]
    public async Task TabOrderIsKeptForTheNextStart()
    {
        var first = await Start();
        List<string> before = first.mainWindow.TabListManager.DisplayList.Select(tab => tab.DisplayName).ToList();
        Click(first.mainWindow, "Tab Order...");
        var dialog = await Owned<TabOrderDialog>(first);
        // Moves the left list's first entry to index 1, swapping the first two tabs; the OK click
        // then commits the order.
        dialog.OnItemMoved(dialog.FindControl<ListBox>("LeftListBox")!, 0, 1);
        dialog.FindControl<Button>("OkButton")!.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
        // The tab now second is flagged; a real pointer press on it must clear the flag, showing
        // the rebuilt TabItem still reaches the window's handlers.
        TabInfo pressed = first.mainWindow.TabListManager.DisplayList[1];
        pressed.Tab.NeedsRefresh = true;
        // The tab control is disabled at start, so it is enabled by hand; UpdateLayout gives the
        // tab a position to translate.
        first.mainWindow.FindControl<TabControl>("tabControl")!.IsEnabled = true;
        first.UpdateLayout();
        // A point 4,4 inside the tab item, translated into window coordinates as the headless
        // MouseDown and MouseUp take them.
        Avalonia.Point at = pressed.TabItem.TranslatePoint(new Avalonia.Point(4, 4), first)!.Value;
        first.MouseDown(at, Avalonia.Input.MouseButton.Left);
        first.MouseUp(at, Avalonia.Input.MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        Assert.False(pressed.Tab.NeedsRefresh);
        first.Hide();

        var second = await Start();
        List<string> after = second.mainWindow.TabListManager.DisplayList.Select(tab => tab.DisplayName).ToList();
        // For example, before A, B, C, D gives after B, A, C, D.
        Assert.Equal(new[] { before[1], before[0] }.Concat(before.Skip(2)), after);
        // With a null manager the dialog reads the saved order itself, and that must match the
        // running window's order.
        var withoutManager = new TabOrderDialog(null);
        Assert.Equal(after, withoutManager.FindControl<ListBox>("LeftListBox")!.ItemsSource!.Cast<TabEntry>().Select(entry => entry.Name));
        second.Hide();
    }

    // A library column dragged two places on moves there, the ones it passed step back, and the
    // order is kept for the next start.
    [AvaloniaFact]
    public async Task ColumnOrderDraggedInTheLibraryIsKeptForTheNextStart()
    {
        // Headers in on-screen order, sorted by DisplayIndex rather than by position in Columns; a
        // null header becomes an empty string.
        List<string> Headers(PrimaryWindow window) => window.mainWindow.FindControl<DataGrid>("libraryList")!.Columns
            .OrderBy(c => c.DisplayIndex).Select(c => c.Header?.ToString() ?? "").ToList();
        var first = await Start();
        var grid = first.mainWindow.FindControl<DataGrid>("libraryList")!;
        List<string> before = Headers(first);
        DataGridColumn dragged = grid.Columns.First(c => c.DisplayIndex == 0);
        var handlers = typeof(ViewUtils);
        // The grid's private static reorder handlers are called through reflection, with the
        // DisplayIndex change between the two calls standing in for the drag.
        handlers.GetMethod("DataGrid_ColumnReordering", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)!
            .Invoke(null, new object[] { grid, new DataGridColumnReorderingEventArgs(dragged) });
        // Moving from 0 to 2 makes the columns at 1 and 2 step back: A, B, C, D becomes B, C, A,
        // D, as the second start expects.
        dragged.DisplayIndex = 2;
        handlers.GetMethod("DataGrid_ColumnReordered", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)!
            .Invoke(null, new object[] { grid, new DataGridColumnEventArgs(dragged) });
        first.Hide();

        var second = await Start();
        Assert.Equal(new[] { before[1], before[2], before[0] }.Concat(before.Skip(3)), Headers(second));
        second.Hide();
    }

    [AvaloniaFact]
    public async Task SettingsAndRowHeightAreKeptForTheNextStart()
    {
        var first = await Start();
        // Check For Updates toggles, so the second start must show the opposite of the value read
        // here.
        bool updates = first.mainWindow.PrimarySettings.AutoUpdatesChecked;
        Click(first.mainWindow, "Check For Updates");
        // RH_20 is matched by the menu item's Name through FindControl, before any header
        // comparison.
        Click(first.mainWindow, "RH_20");
        Assert.Equal(20, first.mainWindow.FindControl<DataGrid>("libraryList")!.RowHeight);
        first.Hide();

        var second = await Start();
        Assert.Equal(!updates, second.mainWindow.PrimarySettings.AutoUpdatesChecked);
        Assert.Equal(20, second.mainWindow.FindControl<DataGrid>("libraryList")!.RowHeight);
        Assert.True(second.mainWindow.PrimarySettings.Rh20Checked);
        second.Hide();
    }

    [AvaloniaFact]
    public async Task CustomRowHeightIsTakenFromTheNumberDialogAndACancelChangesNothing()
    {
        var window = await Start();
        var grid = window.mainWindow.FindControl<DataGrid>("libraryList")!;
        double before = grid.RowHeight;
        // First round: Close(false) is the cancel result, and the row height must stay unchanged.
        Click(window.mainWindow, "RH_Custom");
        (await Owned<InputNumberDlg>(window)).Close(false);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(before, grid.RowHeight);

        Click(window.mainWindow, "RH_Custom");
        var dialog = await Owned<InputNumberDlg>(window);
        dialog.FindControl<TextBox>("txtValue")!.Text = "31";
        Dispatcher.UIThread.RunJobs();
        // The OK button is found by its localized content string.
        dialog.GetLogicalDescendants().OfType<Button>().First(b => b.Content is string s && s == MobileSheetsCompanion.Lang.Resources.okText)
            .RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        // About 200 ms of pumping lets the dialog's result reach the grid before the checks.
        for (int i = 0; i < 10; i++)
        {
            await Task.Delay(20);
            Dispatcher.UIThread.RunJobs();
        }
        Assert.Equal(31, grid.RowHeight);
        Assert.True(window.mainWindow.PrimarySettings.RhCustomChecked);
        window.Hide();
    }

    [AvaloniaFact]
    public async Task LibraryListShowsTheSongsInTheChosenOrder()
    {
        // The shared library manager and the sort direction are static app state; the finally
        // block restores both.
        var previous = MobileSheetsCommonApp.Instance.Ldm;
        bool ascending = LibraryConfig.SongSortAscending;
        var ldm = new LibraryDataManager(0, null);
        foreach (string title in new[] { "Banjo", "Aria", "Coda" })
        {
            // as the library's load does, each song gets its sort key
            var song = new Song { Title = title };
            song.GenerateSortableValue();
            ldm.Songs.Add(song);
        }
        MobileSheetsCommonApp.Instance.Ldm = ldm;
        try
        {
            var window = await Start();
            var grid = window.mainWindow.FindControl<DataGrid>("libraryList")!;
            // RefreshList rebuilds the grid items from the swapped-in manager; with the default
            // ascending sort the titles read Aria, Banjo, Coda.
            window.mainWindow.RefreshList();
            Assert.Equal(new[] { "Aria", "Banjo", "Coda" }, grid.ItemsSource!.Cast<ListItemObject>().Select(r => r.title));

            // Descending is set before the combo changes, so the re-sort the change triggers lists
            // Coda, Banjo, Aria.
            LibraryConfig.SongSortAscending = false;
            window.mainWindow.FindControl<ComboBox>("sortCombo")!.SelectedIndex = 1;
            Dispatcher.UIThread.RunJobs();
            // The combo's selected index is written through to LibraryConfig.SongSortingMethod.
            Assert.Equal(1, LibraryConfig.SongSortingMethod);
            Assert.Equal(new[] { "Coda", "Banjo", "Aria" }, grid.ItemsSource!.Cast<ListItemObject>().Select(r => r.title));
            window.Hide();
        }
        finally
        {
            LibraryConfig.SongSortAscending = ascending;
            MobileSheetsCommonApp.Instance.Ldm = previous;
        }
    }

    // With a library loaded and no song selected, Songs > Delete Songs does nothing;
    // Add to Collection/Setlist follow the tab control, enabled only while a library is loaded.
    [AvaloniaFact]
    public async Task SongCommandsWithNoSongSelectedLeaveTheProgramRunning()
    {
        var previous = MobileSheetsCommonApp.Instance.Ldm;
        // An empty manager stands for a loaded library that has no songs, so nothing can be
        // selected.
        MobileSheetsCommonApp.Instance.Ldm = new LibraryDataManager(0, null);
        try
        {
            var window = await Start();
            var view = window.mainWindow;
            var addToCollection = view.GetLogicalDescendants().OfType<MenuItem>().First(m => "Add to Collection...".Equals(m.Header));
            // Add to Collection follows the tab control's IsEnabled, which is false at start.
            Assert.False(addToCollection.IsEnabled);
            view.FindControl<TabControl>("tabControl")!.IsEnabled = true;
            Assert.True(addToCollection.IsEnabled);

            // With nothing selected, no confirmation dialog opens and the click returns without
            // throwing.
            Click(view, "DeleteSongsItem");
            Assert.Empty(window.OwnedWindows.OfType<ConfirmDeleteDialog>());
            window.Hide();
        }
        finally
        {
            MobileSheetsCommonApp.Instance.Ldm = previous;
        }
    }

    // A song opened from the tablet whose entries name one tablet file twice: once the first copy has arrived,
    // the other entry shares it; an entry of another file stays waiting for its own transfer.
    [Fact]
    public void EntriesOfOneTabletFileShareTheCopyThatArrived()
    {
        // A plain xUnit Fact: the song logic runs without a window or dispatcher.
        var song = new Song { Title = "Medley" };
        // Only the first entry has a local copy and a finished transfer; the second names the same
        // tablet path, the third a different one.
        song.Files.Add(new SongFile("/tablet/medley.pdf", 0, 1, "", 1, 0, 0, 0) { LocalPath = "/tmp/medley.pdf", TransferComplete = true });
        song.Files.Add(new SongFile("/tablet/medley.pdf", 0, 1, "", 1, 0, 0, 0));
        song.Files.Add(new SongFile("/tablet/coda.pdf", 0, 1, "", 1, 0, 0, 0));

        song.CheckForMultiFileFiles();

        // After CheckForMultiFileFiles, entry 1 shares entry 0's local path and completion, while
        // entry 2, another tablet file, stays incomplete.
        Assert.True(song.Files[1].TransferComplete);
        Assert.Equal("/tmp/medley.pdf", song.Files[1].LocalPath);
        Assert.False(song.Files[2].TransferComplete);
    }
}
