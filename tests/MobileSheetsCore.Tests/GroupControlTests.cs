using Avalonia.Controls;
using System.Reflection;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using MobileSheetsCompanion;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using MobileSheetsPro.Utils;
using Xunit;

namespace MobileSheetsCore.Tests;

// Tests that put their own library in MobileSheetsCommonApp.Instance.Ldm run one at a time (Library collection).
// The set-list tab TabManager builds (a GroupControl initialised with the SetlistDataManager) on a
// library whose set-list tables the test creates (the real DDL is hidden) and whose songs it holds in memory.
[Collection("Library")]
public class GroupControlTests : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), "msgroupcontrol-" + Guid.NewGuid().ToString("N") + ".db");
    private readonly LibraryDataManager _ldm = new LibraryDataManager(0, null);
    private readonly LibraryDataManager? _previous = MobileSheetsCommonApp.Instance.Ldm;

    public GroupControlTests()
    {
        Assert.True(_ldm.GetDatabase().OpenOrCreateDatabase(_path, DatabaseManager.DB_VERSION));
        _ldm.GetDatabase().ExecSQL($"CREATE TABLE {SetlistTable.Table}({SetlistTable.Id} INTEGER PRIMARY KEY, {SetlistTable.Name} TEXT, {SetlistTable.LastPage} INTEGER, " +
            $"{SetlistTable.LastSong} INTEGER, {SetlistTable.SortBy} INTEGER, {SetlistTable.CreationDate} INTEGER, {SetlistTable.LastModified} INTEGER, {SetlistTable.Ascending} INTEGER)");
        _ldm.GetDatabase().ExecSQL($"CREATE TABLE {SetlistSongsTable.Table}({SetlistSongsTable.SetlistId} INTEGER, {SetlistSongsTable.SongId} INTEGER)");
        for (int i = 1; i <= 3; i++)
        {
            var song = new Song { Id = i, Title = "Song " + i, Duration = 60 * i, TableValuesInitialized = true };
            _ldm.Songs.Add(song);
            _ldm.SongMapping.Put(i, song);
        }
        MobileSheetsCommonApp.Instance.Ldm = _ldm;
    }

    public void Dispose()
    {
        MobileSheetsCommonApp.Instance.Ldm = _previous;
        _ldm.CloseDB();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        System.IO.File.Delete(_path);
    }

    private static GroupControl SetlistTab()
    {
        var window = MobileSheetsCommonApp.Instance.MainWindow ?? new PrimaryWindow();
        var tabs = new TabManager(new TabControl { Items = { new TabItem() } });
        tabs.Initialize(window.mainWindow, new ConnectionHandler(window.mainWindow));
        return tabs.GetTab(TabManager.SETLISTS_INDEX).Tab;
    }

    private static object? Call(GroupControl tab, string name, params object?[] args)
    {
        var result = typeof(GroupControl).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(tab, args);
        Dispatcher.UIThread.RunJobs();
        return result;
    }

    private static List<string> GroupRows(GroupControl tab)
    {
        return tab.FindControl<Avalonia.Controls.DataGrid>("groupList2")!.ItemsSource!.Cast<ListItemObject>().Select(o => o.Title).ToList();
    }

    private static List<ListItemObject> SongRows(GroupControl tab)
    {
        return tab.FindControl<Avalonia.Controls.DataGrid>("songList2")!.ItemsSource!.Cast<ListItemObject>().ToList();
    }

    private void Open(GroupControl tab, string name)
    {
        var rows = tab.FindControl<Avalonia.Controls.DataGrid>("groupList2")!.ItemsSource!.Cast<ListItemObject>().ToList();
        tab.FindControl<Avalonia.Controls.DataGrid>("groupList2")!.SelectedIndex = rows.FindIndex(r => r.Title == name);
        Call(tab, "GroupListBox_DoubleTapped");
    }

    // A new set list named in GroupNameDialog is stored and listed; a copy keeps the songs in
    // their order; delete removes it from the list.
    [AvaloniaFact]
    public async Task Groups_NewCopyDelete()
    {
        var tab = SetlistTab();
        Call(tab, "OnNameGroupClicked", "Gig", "setlist", new GroupNameDialog());
        Assert.Equal(new[] { "Gig" }, GroupRows(tab));

        var gig = _ldm.Setlists.Single();
        _ldm.AddSongToGroup(gig, _ldm.Songs[2]);
        _ldm.AddSongToGroup(gig, _ldm.Songs[0]);
        Call(tab, "OnCopyGroupClicked", "Gig copy", "setlist", new GroupNameDialog(), gig);
        var copy = _ldm.Setlists.Single(s => s.Name == "Gig copy");
        Assert.Equal(new[] { 3, 1 }, copy.Songs.Select(s => s.Id));
        Assert.Equal(new[] { "Gig", "Gig copy" }, GroupRows(tab).OrderBy(t => t));

        await (Task)Call(tab, "OnDeleteGroupClicked", gig)!;
        Assert.Equal(new[] { "Gig copy" }, GroupRows(tab));
    }

    // An opened set list gets songs added (one past the end is appended), removed (down to the
    // last one), and the total duration follows.
    [AvaloniaFact]
    public async Task SongsInGroup_AddInsertRemove()
    {
        var tab = SetlistTab();
        _ldm.AddSetlist("Gig");
        tab.RefreshList(false, true);
        Open(tab, "Gig");
        Assert.NotNull(tab.SelectedGroup);
        tab.SelectedGroup!.SortBy = SongGroup.SORT_GROUP_MANUAL;

        Assert.True(await tab.InsertSongInGroup(_ldm.Songs[0], -1, true, false));
        Assert.True(await tab.InsertSongInGroup(_ldm.Songs[1], 99, true, false));
        Assert.True(await tab.InsertSongInGroup(_ldm.Songs[2], 0, true, false));
        Assert.Equal(new[] { 3, 1, 2 }, tab.SelectedGroup!.Songs.Select(s => s.Id));
        Assert.Equal(new[] { "Song 3", "Song 1", "Song 2" }, SongRows(tab).Select(r => r.Title));
        Assert.Contains(TimeUtils.GetDurationAsString(360), tab.FindControl<Avalonia.Controls.TextBlock>("totalduration")!.Text);

        Assert.True(await tab.RemoveSongFromGroup(SongRows(tab)[1]));
        Assert.True(await tab.RemoveSongFromGroup(SongRows(tab)[1]));
        Assert.True(await tab.RemoveSongFromGroup(SongRows(tab)[0]));
        Assert.Empty(tab.SelectedGroup.Songs);
        Assert.Empty(SongRows(tab));
        Assert.Contains(TimeUtils.GetDurationAsString(0), tab.FindControl<Avalonia.Controls.TextBlock>("totalduration")!.Text);
    }

    // A song added to a set list sorted by number takes its row in that order.
    [AvaloniaFact]
    public async Task SongsInGroup_AddToGroupSortedByNumber()
    {
        var tab = SetlistTab();
        var gig = _ldm.AddSetlist("Gig");
        _ldm.AddSongToGroup(gig, _ldm.Songs[1]);
        _ldm.AddSongToGroup(gig, _ldm.Songs[2]);
        gig.SortBy = SongGroup.SORT_GROUP_NUMERICALLY;
        tab.RefreshList(false, true);
        Open(tab, "Gig");
        Assert.True(await tab.InsertSongInGroup(_ldm.Songs[0], -1, true, false));
        Assert.Equal(new[] { "Song 1", "Song 2", "Song 3" }, SongRows(tab).Select(r => r.Title));
    }

    // Reorder: a song dragged onto another row (or given a position) moves there, in the group
    // and in the rows' order numbers; a drop past the end goes to the last place.
    [AvaloniaFact]
    public void SongsInGroup_DragReorders()
    {
        var window = MobileSheetsCommonApp.Instance.MainWindow ?? new PrimaryWindow();
        var tab = OpenSetlistWithSongs(window);
        _ldm.AddSongToGroup(tab.SelectedGroup!, _ldm.Songs[2]);
        tab.RefreshList(false);
        var grid = tab.FindControl<DataGrid>("songList2")!;
        tab.OnItemMoved(grid, 0, 99);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(new[] { 2, 3, 1 }, tab.SelectedGroup!.Songs.Select(s => s.Id));
        Assert.Equal(new[] { "Song 2", "Song 3", "Song 1" }, SongRows(tab).Select(r => r.Title));
        Assert.Equal(new[] { 0, 1, 2 }, SongRows(tab).Select(r => r.RelativeIndex));
    }

    // Several library songs checked in multi-select and dropped on a row of a set list shown in
    // descending manual order go in before that row as one block, in the order they were checked.
    [AvaloniaFact]
    public void SongsInGroup_MultiDropInDescendingOrder()
    {
        var window = MobileSheetsCommonApp.Instance.MainWindow ?? new PrimaryWindow();
        var tab = OpenSetlistWithSongs(window);
        _ldm.AddSongToGroup(tab.SelectedGroup!, _ldm.Songs[2]);
        tab.SelectedGroup!.Ascending = false;
        tab.RefreshList(false);
        var selected = (List<ListItemObject>)typeof(GroupControl).GetField("_selectedSongs", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(tab)!;
        selected.Add(new ListItemObject("Song 1", "", _ldm.Songs[0], false, false));
        selected.Add(new ListItemObject("Song 3", "", _ldm.Songs[2], false, false));
        bool multiSelect = LibraryConfig.GroupMultiSelect;
        LibraryConfig.GroupMultiSelect = true;
        try
        {
            var row = new Border { DataContext = SongRows(tab)[1] };
            tab.HandlePointerReleased(tab, new Avalonia.Input.PointerReleasedEventArgs(row, new Avalonia.Input.Pointer(Avalonia.Input.Pointer.GetNextFreeId(), Avalonia.Input.PointerType.Mouse, true),
                window, default, 0, Avalonia.Input.PointerPointProperties.None, Avalonia.Input.KeyModifiers.None, Avalonia.Input.MouseButton.Left));
            Dispatcher.UIThread.RunJobs();
        }
        finally
        {
            LibraryConfig.GroupMultiSelect = multiSelect;
        }
        Assert.Equal(new[] { "Song 3", "Song 1", "Song 3", "Song 2", "Song 1" }, SongRows(tab).Select(r => r.Title));
    }

    // With a set list open, a library song selected before the list is refiltered is selected again after it.
    [AvaloniaFact]
    public async Task LibrarySelectionIsKeptWhenTheListIsRefiltered()
    {
        var window = MobileSheetsCommonApp.Instance.MainWindow ?? new PrimaryWindow();
        var tab = OpenSetlistWithSongs(window);
        var library = tab.FindControl<DataGrid>("allSongsList")!;
        library.SelectedItem = ((Avalonia.Collections.DataGridCollectionView)library.ItemsSource!).SourceCollection.Cast<ListItemObject>().First(o => o.Data == _ldm.Songs[2]);
        tab.UpdateControls(true);
        for (int i = 0; i < 10; i++)
        {
            await Task.Delay(20);
            Dispatcher.UIThread.RunJobs();
        }
        Assert.Same(_ldm.Songs[2], (library.SelectedItem as ListItemObject)?.Data);
    }

    private GroupControl OpenSetlistWithSongs(PrimaryWindow window)
    {
        var tab = SetlistTab();
        var gig = _ldm.AddSetlist("Gig");
        gig.SortBy = SongGroup.SORT_GROUP_MANUAL;
        _ldm.AddSongToGroup(gig, _ldm.Songs[0]);
        _ldm.AddSongToGroup(gig, _ldm.Songs[1]);
        tab.RefreshList(false, true);
        Open(tab, "Gig");
        return tab;
    }

    private static PrimaryWindow ShownWindow()
    {
        var window = MobileSheetsCommonApp.Instance.MainWindow ?? new PrimaryWindow();
        window.Show();
        return window;
    }

    private static void CloseOwned(PrimaryWindow window)
    {
        foreach (var owned in window.OwnedWindows.ToList())
            owned.Close();
        Dispatcher.UIThread.RunJobs();
    }

    // Notes on a set-list song open EditNotesDialog for it (the set list's notes table is
    // hidden, so reading them finds nothing and the dialog starts empty).
    [AvaloniaFact]
    public void SetlistSong_NotesOpenEditNotesDialog()
    {
        var window = ShownWindow();
        var tab = OpenSetlistWithSongs(window);
        var songs = tab.FindControl<DataGrid>("songList2")!;
        songs.SelectedItem = SongRows(tab)[1];
        Call(tab, "OpenAddNotesDialog", null, null);
        Assert.Single(window.OwnedWindows.OfType<EditNotesDialog>());
        CloseOwned(window);
    }

    // Edit opens the song editor for one selected song and the batch editor for several.
    [AvaloniaFact]
    public void SelectedSongs_EditOpensSongOrBatchEditor()
    {
        var window = ShownWindow();
        var tab = OpenSetlistWithSongs(window);
        var songs = tab.FindControl<DataGrid>("songList2")!;
        songs.SelectedItem = SongRows(tab)[0];
        Call(tab, "OpenEditDialog", null, null);
        Assert.Single(window.OwnedWindows.OfType<MobileSheetsCompanion.Editor.SongEditorDialog>());
        CloseOwned(window);

        songs.SelectAll();
        Call(tab, "OpenEditDialog", null, null);
        Assert.Single(window.OwnedWindows.OfType<BatchEditDialog>());
        CloseOwned(window);
    }

    // The group list's set-list mapping CSV: a row's song goes into its set list (an unknown one
    // is made; one already there stays once) with its section list counted, a section with no
    // time counting as 0; the export writes the
    // mapped songs into the library's set lists. A CSV without the Setlist column gives no data.
    [AvaloniaFact]
    public void GroupList_MappingCsvImportExport()
    {
        var gig = _ldm.AddSetlist("Gig");
        _ldm.AddSongToGroup(gig, _ldm.Songs[0]);
        var tab = SetlistTab();
        string csv = Path.Combine(Path.GetTempPath(), "msmapping-" + Guid.NewGuid().ToString("N") + ".csv");
        System.IO.File.WriteAllText(csv, "Setlist,Title,Artist,Song Key,Tempo,Section List\r\nGig,Song 1,,,,Outro\r\nGig,Song 2,,,,Intro:30\r\nTour,Song 3,,,,Outro:\r\n");
        Assert.Equal(3, Call(tab, "AddSongsToGroups", CsvReaderService.GetCsvData(csv)!.GetDataPoints()));
        tab.FindControl<Button>("btnExportMapping")!.RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(new[] { 1, 2 }, gig.Songs.Select(s => s.Id));
        Assert.Equal(new[] { 3 }, _ldm.Setlists.Single(s => s.Name == "Tour").Songs.Select(s => s.Id));

        System.IO.File.WriteAllText(csv, "Title,Section List\r\nSong 2,Intro\r\n");
        Assert.Null(CsvReaderService.GetCsvData(csv));
        System.IO.File.Delete(csv);
    }
}

// The song-list CSV the group CSV import reads through: the header gives the delimiter and columns,
// each row a song; a header without a title column is refused with its message.
public class CsvParserTests
{
    [Fact]
    public void ReadLines_SongsFromRows_HeaderWithoutTitleRefused()
    {
        string pdf = Path.Combine(Path.GetTempPath(), "mscsv-" + Guid.NewGuid().ToString("N") + ".pdf");
        var doc = new PdfSharp.Pdf.PdfDocument();
        doc.AddPage();
        doc.AddPage();
        doc.Save(pdf);
        var parser = new CsvParser("list.csv", pdf);
        Assert.True(parser.InitializeColumns("\uFEFFTitle;Artists;Pages"));
        var songs = new List<Song>();
        parser.ReadLines(new StringReader("Blue/Green;Ann;1-2\n;Bob;3\n"), songs);
        var song = Assert.Single(songs);
        Assert.Equal("Blue-Green", song.Title);
        Assert.Equal("Ann", song.ArtistsStr);
        Assert.Single(song.Files);
        System.IO.File.Delete(pdf);

        var refused = new CsvParser("list.csv", "");
        Assert.False(refused.InitializeColumns("Artists;Pages"));
        Assert.Equal(MiscConstants.NO_TITLE, refused.GetErrorMsg());
    }
}
