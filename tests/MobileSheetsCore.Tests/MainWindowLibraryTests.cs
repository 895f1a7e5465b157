using System.Reflection;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Microsoft.Data.Sqlite;
using MobileSheetsCompanion;
using MobileSheetsCompanion.Controls;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Editor;
using MobileSheetsPro;
using Xunit;

namespace MobileSheetsCore.Tests;

// The main window's database menu, update check, song books and song editor, run through MainWindow as
// PrimaryWindow builds it. The update tests change the feed the download host serves, so they run in the
// collection of the other tests that do.
[Collection("Library")]
public class MainWindowLibraryTests
{
    private static object? Call(MainWindow window, string name, params object?[] args) =>
        typeof(MainWindow).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(window, args);

    private static string MakeDatabase(string path, params (int Id, string Value)[] rows)
    {
        using var connection = new SqliteConnection($"Data Source={path};Pooling=False");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "CREATE TABLE t (id INTEGER PRIMARY KEY, v TEXT)";
        command.ExecuteNonQuery();
        foreach (var row in rows)
        {
            command.CommandText = "INSERT INTO t VALUES ($id, $v)";
            command.Parameters.Clear();
            command.Parameters.AddWithValue("$id", row.Id);
            command.Parameters.AddWithValue("$v", row.Value);
            command.ExecuteNonQuery();
        }
        return path;
    }

    private static List<string> Rows(string path)
    {
        using var connection = new SqliteConnection($"Data Source={path};Pooling=False");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT id || '=' || v FROM t ORDER BY id";
        using var reader = command.ExecuteReader();
        var rows = new List<string>();
        while (reader.Read())
            rows.Add(reader.GetString(0));
        return rows;
    }

    // The database menu's merge puts the source's rows into the destination (rows it holds are kept)
    // and the menu lists the library's database files afterwards; merging a file into itself does nothing.
    [AvaloniaFact]
    public async Task DatabaseMenu_MergesADatabaseFileAndListsTheFiles()
    {
        string folder = Path.GetDirectoryName(MobileSheetsPro.DatabaseManager.GetDatabasePath())!;
        Directory.CreateDirectory(folder);
        string tag = Guid.NewGuid().ToString("N")[..8];
        string source = MakeDatabase(Path.Combine(folder, $"mergesource{tag}.db"), (1, "a"), (2, "b"));
        string dest = MakeDatabase(Path.Combine(folder, $"mergedest{tag}.db"), (2, "kept"), (3, "c"));
        try
        {
            var window = new PrimaryWindow();
            window.Show();
            MainWindow main = window.mainWindow;

            await (Task)Call(main, "RenameResult", source, dest, 1, true, CaptchaImageDialog.ACTION_MERGE)!;
            Assert.Equal(new[] { "1=a", "2=kept", "3=c" }, Rows(dest));
            var menu = main.FindControl<DatabaseMenu>("dbMenu")!;
            Assert.Equal(Path.GetFileName(dest), menu.SelectedItem);

            await (Task)Call(main, "RenameResult", dest, dest, 1, true, CaptchaImageDialog.ACTION_MERGE)!;
            Assert.Equal(new[] { "1=a", "2=kept", "3=c" }, Rows(dest));
            window.Hide();
        }
        finally
        {
            System.IO.File.Delete(source);
            System.IO.File.Delete(dest);
        }
    }

    // A rename moves the file to the new name, and the menu selects the new name; the main menu's
    // database export lists the folder's files in the menu again.
    [AvaloniaFact]
    public async Task DatabaseMenu_RenamesADatabaseFile()
    {
        string folder = Path.GetDirectoryName(MobileSheetsPro.DatabaseManager.GetDatabasePath())!;
        Directory.CreateDirectory(folder);
        string tag = Guid.NewGuid().ToString("N")[..8];
        string source = MakeDatabase(Path.Combine(folder, $"renameold{tag}.db"), (1, "a"));
        string dest = Path.Combine(folder, $"renamenew{tag}.db");
        string exportPath = CoreConfig.ExportPath;
        try
        {
            var window = new PrimaryWindow();
            window.Show();
            // the start lists the folder's files once it has loaded
            for (int i = 0; i < 10; i++)
            {
                await Task.Delay(20);
                Avalonia.Threading.Dispatcher.UIThread.RunJobs();
            }
            await (Task)Call(window.mainWindow, "RenameResult", source, dest, 1, true, CaptchaImageDialog.ACTION_RENAME)!;
            Assert.False(System.IO.File.Exists(source));
            Assert.Equal(new[] { "1=a" }, Rows(dest));
            var menu = window.mainWindow.FindControl<DatabaseMenu>("dbMenu")!;
            Assert.Equal(Path.GetFileName(dest), menu.SelectedItem);

            System.IO.File.Move(dest, source);
            CoreConfig.ExportPath = Directory.CreateTempSubdirectory().FullName;
            menu.SelectItem(Path.GetFileName(source));
            Assert.Null(menu.SelectedItem);
            window.mainWindow.MainMenuOptionSelected(PrimaryWindow.OPTION_EXPORT_DATABASE);
            for (int i = 0; i < 200 && menu.SelectedItem == null; i++)
            {
                await Task.Delay(20);
                Avalonia.Threading.Dispatcher.UIThread.RunJobs();
                menu.SelectItem(Path.GetFileName(source));
            }
            Assert.Equal(Path.GetFileName(source), menu.SelectedItem);
            window.Hide();
        }
        finally
        {
            CoreConfig.ExportPath = exportPath;
            System.IO.File.Delete(source);
            System.IO.File.Delete(dest);
        }
    }

    // The update check reads the feed UpdateDialog lists; a newest release above the running version is
    // offered with its notes, one not above it is not.
    [Fact]
    public async Task UpdateCheck_OffersOnlyANewerReleaseOfTheFeed()
    {
        string Feed(string note) => $"<?xml version=\"1.0\"?><updates><update note=\"{note}\"><DESCRIPTION><ENTRY>first</ENTRY><ENTRY>second</ENTRY></DESCRIPTION></update></updates>";
        HeadlessApp.ServeFeed(Feed("99.0.0"));
        try
        {
            AppUpdateResult? result = await UpdateManager.Instance.CheckForUpdateAsync();
            Assert.Equal("99.0.0", result!.Version);
            Assert.Equal("first\nsecond", result.ReleaseNotes);

            HeadlessApp.ServeFeed(Feed("0.0.1"));
            Assert.Null(await UpdateManager.Instance.CheckForUpdateAsync());
        }
        finally
        {
            HeadlessApp.ServeFeed(HeadlessApp.NoRelease);
        }
    }

    // The dialog a found release opens (OnUpdateAvailable) hands that release back on Install, for
    // UpdateManager to download and install.
    [AvaloniaFact]
    public async Task UpdateDialog_ForAFoundReleaseHandsItBackOnInstall()
    {
        var window = new PrimaryWindow();
        window.Show();
        var release = new ReleaseInfo { Version = "99.0.0", ReleaseNotes = "notes" };
        var dialog = new UpdateDialog(window, release, UpdateStatus.CurrentVersion);
        Task<UpdateDialogResult?> shown = dialog.ShowCustomDialog();
        dialog.FindControl<Button>("installButton")!.RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
        UpdateDialogResult? result = await shown;
        Assert.True(result!.ShouldInstall);
        Assert.Same(release, result.Release);
        window.Hide();
    }

    private static T Field<T>(MainWindow window, string name) where T : class =>
        (T)typeof(MainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!.GetValue(window)!;

    private static void Click(Window dialog, string content) =>
        dialog.GetLogicalDescendants().OfType<Button>().First(b => (string?)b.Content == content)
            .RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));

    // A song book made in the editor is listed and renamed, exported to its book file, and the file
    // imported back as another book.
    [AvaloniaFact]
    public async Task SongBooks_CreateEditExportAndImport()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        CoreConfig.ExportPath = folder;
        var window = new PrimaryWindow();
        window.Show();
        MainWindow main = window.mainWindow;
        var books = main.FindControl<ComboBox>("songBookList")!;

        Call(main, "OnNewSongBookClick", null, null);
        var editor = Field<SongBookEditorDialog>(main, "songBookEditorDialog");
        editor.GetLogicalDescendants().OfType<TextBox>().First().Text = "Hymns";
        Click(editor, "OK");
        await Task.Delay(50);
        SongBook book = Assert.Single(books.Items.Cast<SongBook>());
        Assert.Equal("Hymns", book.Title);
        book.Songs.Add("Amazing Grace");

        books.SelectedItem = book;
        Call(main, "OnEditSongBookClick", null, null);
        editor = Field<SongBookEditorDialog>(main, "songBookEditorDialog");
        editor.GetLogicalDescendants().OfType<TextBox>().First().Text = "Old Hymns";
        Click(editor, "OK");

        Task export = (Task)Call(main, "StartSongBookExport", book)!;
        Click(Field<ExportSongBookDialog>(main, "exportSongBookDialog"), "Export");
        await export;
        Assert.True(await Field<Task<bool>>(main, "dialogTask"));
        string file = Path.Combine(folder, "Old Hymns.json");
        Assert.Contains("Amazing Grace", System.IO.File.ReadAllText(file));

        var import = new ImportSongBookDialog();
        import.Show(window);
        import.GetLogicalDescendants().OfType<TextBox>().First().Text = file;
        Click(import, "Import");
        Assert.Equal(new[] { "Old Hymns", "Old Hymns" }, Field<SongBookList>(main, "songBooks").Books.Select(b => b.Title));
        Assert.Equal(new[] { "Amazing Grace" }, Field<SongBookList>(main, "songBooks").Books[1].Songs);
        window.Hide();
        Directory.Delete(folder, true);
    }

    // The Library menu's publish keeps the selected book where the online source reads books (the stand-in
    // SongBookCloud's folder, served by the download host); the online source downloads it again, marked as
    // crowdsourced; a name the host doesn't serve adds nothing.
    [AvaloniaFact]
    public async Task SongBook_PublishedFromTheLibraryMenuIsDownloadedThroughTheOnlineSource()
    {
        Environment.SetEnvironmentVariable("MOBILESHEETS_SONGBOOK_FOLDER", HeadlessApp.DownloadFolder);
        string published = Path.Combine(HeadlessApp.DownloadFolder, "books", "Carols.json");
        try
        {
            var window = new PrimaryWindow();
            window.Show();
            MainWindow main = window.mainWindow;
            SongBook carols = Field<SongBookList>(main, "songBooks").Add(new SongBook { Title = "Carols", Songs = { "Silent Night" } });
            Call(main, "RefreshSongBooks");
            main.FindControl<ComboBox>("songBookList")!.SelectedItem = carols;
            main.MainMenuOptionSelected(PrimaryWindow.OPTION_EXPORT_BOOK_MSCLOUD);
            for (int i = 0; i < 100 && !System.IO.File.Exists(published); i++)
                await Task.Delay(20);
            foreach (var shown in window.OwnedWindows.ToList())
                shown.Close();
            Field<SongBookList>(main, "songBooks").Books.Clear();

            foreach (string name in new[] { "Carols", "Missing" })
            {
                new OnlineSourceManager(window).DownloadAndImportSongBook(window, main);
                Window ask = window.OwnedWindows.Last();
                ask.GetLogicalDescendants().OfType<TextBox>().First().Text = name;
                Click(ask, "Download");
                for (int i = 0; i < 100 && window.OwnedWindows.Count == 0; i++)
                    await Task.Delay(20);
                foreach (var shown in window.OwnedWindows.ToList())
                    shown.Close();
            }
            SongBook book = Assert.Single(Field<SongBookList>(main, "songBooks").Books);
            Assert.Equal("Carols", book.Title);
            Assert.True(book.IsCrowdsourced);
            Assert.Equal(new[] { "Silent Night" }, book.Songs);
            window.Hide();
        }
        finally
        {
            Environment.SetEnvironmentVariable("MOBILESHEETS_SONGBOOK_FOLDER", null);
            System.IO.File.Delete(published);
        }
    }

    // The song editor the main window opens: a new song from a file opens in the editor (kept in
    // songEditorDialog), and closing it clears that, so the next one can open.
    [AvaloniaFact]
    public void SongEditor_OpensANewSongFromAFileAndClearsOnClose()
    {
        string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Blue.txt");
        System.IO.File.WriteAllText(file, "Blue");
        var window = new PrimaryWindow();
        window.Show();
        MainWindow main = window.mainWindow;

        Task opened = main.OpenEditor(file);
        Assert.False(opened.IsFaulted, opened.Exception?.ToString());
        var editor = Field<SongEditorDialog>(main, "songEditorDialog");
        Assert.True(editor.IsVisible);
        editor.Close();
        Assert.Null(typeof(MainWindow).GetField("songEditorDialog", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(main));
        window.Hide();
    }
}

// Favourites, from the Library menu's option: once Run is confirmed the run reaches the library's favourites
// collection and stops there, at the collection's name (the favourites alias is a hidden language string,
// Lang/Resources.EnterServerIpToGenresLabel.Designer.cs:242): its start step moved the progress on, nothing
// is added and the run's error shows.
[Collection("Library")]
public class MainWindowFavoritesTests
{
    [AvaloniaFact]
    public async Task Favorites_FromTheLibraryMenuStopsAtTheHiddenFavoritesName()
    {
        var window = new PrimaryWindow();
        window.Show();
        MainWindow main = window.mainWindow;
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        typeof(MainWindow).GetField("favorites", flags)!.SetValue(main, new List<long> { 1, 2 });

        main.MainMenuOptionSelected(PrimaryWindow.OPTION_FAVORITES_ADD);
        for (int i = 0; i < 100 && !window.OwnedWindows.OfType<MessageBoxEx>().Any(); i++)
            await Task.Delay(20);
        window.OwnedWindows.OfType<MessageBoxEx>().First().PositiveButton.RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
        BatchOperationResult? Result() => (BatchOperationResult?)typeof(MainWindow).GetField("batchOperationResult", flags)!.GetValue(main);
        for (int i = 0; i < 100 && Result() == null; i++)
            await Task.Delay(20);

        Assert.Equal((0, 0), (Result()!.FavoriteAdded, Result()!.FavoriteSkipped));
        Assert.Equal(1, ((ProgressDialog)typeof(MainWindow).GetField("dialogProgress", flags)!.GetValue(main)!).Progress);
        foreach (var shown in window.OwnedWindows.ToList())
            shown.Close();
        window.Hide();
    }
}

// The filter, the song tree and the selection by letter class on the main window's song list, over songs
// held in memory (the library loads empty, its schema being hidden), through MainWindow as PrimaryWindow
// builds it.
[Collection("Library")]
public class MainWindowSongListTests
{
    private static T Field<T>(MainWindow main, string name) =>
        (T)typeof(MainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(main)!;

    private static List<string> Rows(MainWindow main) =>
        main.FindControl<DataGrid>("libraryList")!.ItemsSource!.Cast<ListItemObject>().Select(row => row.title).ToList();

    private static Song Add(LibraryDataManager ldm, int id, string title)
    {
        var song = new Song { Id = id, Title = title };
        // as the library's load does, each song gets its sort key
        song.GenerateSortableValue();
        ldm.Songs.Add(song);
        return song;
    }

    // The filter's result is what the library list shows and the tree is built from (a section per letter, the
    // letter bar beside it); a tree item opens the editor; the ignored-songs box shows the songs a batch left
    // out; a song's file opens in the reparse selector.
    [AvaloniaFact]
    public async Task FilterAndTreeActOnTheLibraryList()
    {
        var previous = MobileSheetsCommonApp.Instance.Ldm;
        var ldm = new LibraryDataManager(0, null);
        Song banjo = Add(ldm, 1, "Banjo"), bolero = Add(ldm, 2, "Bolero"), coda = Add(ldm, 3, "Coda"), aria = Add(ldm, 4, "Aria");
        MobileSheetsCommonApp.Instance.Ldm = ldm;
        try
        {
            var window = new PrimaryWindow();
            window.Show();
            MainWindow main = window.mainWindow;

            main.OnFilterFinish(new List<Song> { coda, banjo, bolero });
            Assert.Equal(new[] { "Banjo", "Bolero", "Coda" }, Rows(main));
            main.OnSongProcessingCompleted();
            var sections = Field<SongTreeDataList>(main, "songTreeDataList").ChildrenList;
            Assert.Equal(new[] { 'B', 'C' }, sections.Select(section => section.Key));
            Assert.Equal(new[] { 'B', 'C' }, main.FindControl<SongAlphabetList>("alphabetList")!.ItemsSource!.Cast<char>());

            main.OpenSongEditor(sections[0].Children[1]);
            Assert.Equal("Bolero", Field<SongEditorDialog>(main, "songEditorDialog").Song.Title);
            Field<SongEditorDialog>(main, "songEditorDialog").Close();

            Field<IgnoredSongFilter>(main, "ignoredSongFilter").InsertIgnoredSongFilterItems(new[] { (4, aria, "Aria", "") });
            main.ViewIgnoredSongs();
            Assert.Equal(new[] { "Aria" }, Rows(main));
            Assert.True(main.FindControl<CheckBox>("checkShowIgnored")!.IsChecked);

            var file = new SongFile("/songs/coda.pdf", 0, FilePath.FILE_TYPE_PDF, "1", 1, 0, -1, -1) { Parent = coda };
            coda.Files.Add(file);
            typeof(MainWindow).GetField("selectedFile", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(main, file);
            main.ReparseFile();
            await Task.Delay(50);
            var selector = main.FindControl<EditFileSelect>("reparseEditFileSelect")!;
            Assert.True(selector.HasProperSelection);
            Assert.Equal("coda.pdf", selector.SelectedItem);
            window.Hide();
        }
        finally
        {
            MobileSheetsCommonApp.Instance.Ldm = previous;
        }
    }

    // The selection from the Library menu: by the letter classes the toggles check (capitals, then digits
    // too), then none; checking every class selects every song. The library list's selected rows follow.
    [AvaloniaFact]
    public void SelectsByTheCheckedLetterClasses()
    {
        var previous = MobileSheetsCommonApp.Instance.Ldm;
        var ldm = new LibraryDataManager(0, null);
        foreach (var (id, title) in new[] { (1, "Alpha"), (2, "beta"), (3, "7 Years"), (4, "#1 Hit"), (5, "Bravo") })
            Add(ldm, id, title);
        MobileSheetsCommonApp.Instance.Ldm = ldm;
        try
        {
            var window = new PrimaryWindow();
            window.Show();
            MainWindow main = window.mainWindow;
            main.OnFilterFinish(ldm.Songs);
            main.OnSongProcessingCompleted();
            var grid = main.FindControl<DataGrid>("libraryList")!;
            List<string> Selected() => grid.SelectedItems.Cast<ListItemObject>().Select(row => row.title).OrderBy(t => t, StringComparer.Ordinal).ToList();

            main.FindControl<GroupBox.Avalonia.Controls.GroupBoxToggleButton>("toggleCapital")!.IsChecked = true;
            main.MainMenuOptionSelected(PrimaryWindow.OPTION_SORT_BY_CAPITALS);
            Assert.Equal(new[] { "Alpha", "Bravo" }, Selected());
            main.FindControl<GroupBox.Avalonia.Controls.GroupBoxToggleButton>("toggleDigits")!.IsChecked = true;
            main.MainMenuOptionSelected(PrimaryWindow.OPTION_SORT_BY_CAPITALS);
            Assert.Equal(new[] { "7 Years", "Alpha", "Bravo" }, Selected());
            main.MainMenuOptionSelected(PrimaryWindow.OPTION_SELECT_NONE);
            Assert.Empty(Selected());
            main.MainMenuOptionSelected(PrimaryWindow.OPTION_CHECK_ALL);
            Assert.Equal(5, Selected().Count);
            Assert.Equal(5, main.SelectedCount);
            window.Hide();
        }
        finally
        {
            MobileSheetsCommonApp.Instance.Ldm = previous;
        }
    }
}

// Export and drag-and-drop import, on songs held in the app's library (Ldm) as the program's list shows them.
// The start's own message box is among the window's owned windows; the tests look at what comes after it.
[Collection("Library")]
public class MainWindowExportImportTests
{
    private static async Task Pump(Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++)
        {
            await Task.Delay(20);
            Avalonia.Threading.Dispatcher.UIThread.RunJobs();
        }
    }

    private static List<string?> Toasts(Window window) =>
        window.OwnedWindows.OfType<ToastWindow>().Select(t => t.FindControl<TextBlock>("MessageText")!.Text).ToList();

    // The main menu's export copies the listed songs' files into the export folder (only the selected
    // one's when a song is selected in the list), an entry each in the
    // export's report (its summary text, S_EXPORT_SUMMARY, has no resource, so the report stays blank and its
    // dialog doesn't show), and its toast tells of the success; to a folder that can't be written nothing is copied
    // and the toast tells of the failure.
    [AvaloniaFact]
    public async Task MainMenu_ExportsTheSongsFilesToTheExportFolder()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string source = Path.Combine(dir, "Blue.pdf");
        System.IO.File.WriteAllText(source, "pdf");
        var song = new Song { Title = "Blue" };
        song.Files.Add(new SongFile("/tablet/Blue.pdf", 0, 1, "", 1, 0, 0, 0) { LocalPath = source });
        var ldm = new LibraryDataManager(0, null);
        ldm.Songs.Add(song);
        string green = Path.Combine(dir, "Green.pdf");
        System.IO.File.WriteAllText(green, "pdf");
        var other = new Song { Title = "Green" };
        other.Files.Add(new SongFile("/tablet/Green.pdf", 0, 1, "", 1, 0, 0, 0) { LocalPath = green });
        ldm.Songs.Add(other);
        var previous = MobileSheetsCommonApp.Instance.Ldm;
        string exportPath = CoreConfig.ExportPath;
        MobileSheetsCommonApp.Instance.Ldm = ldm;
        try
        {
            var window = new PrimaryWindow();
            window.Show();
            var status = (DialogStatus)typeof(MainWindow).GetField("dialogStatus", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(window.mainWindow)!;
            window.mainWindow.RefreshList();
            var grid = window.mainWindow.FindControl<DataGrid>("libraryList")!;
            grid.SelectedItems.Add(grid.ItemsSource!.Cast<ListItemObject>().Single(row => row.Data == song));
            CoreConfig.ExportPath = Path.Combine(dir, "out");
            window.mainWindow.MainMenuOptionSelected(PrimaryWindow.OPTION_EXPORT_FILES_DEVICE);
            await Pump(() => Toasts(window).Contains(StringLoader.Get("export_success")));
            Assert.Equal(new[] { "Blue.pdf" }, Directory.GetFiles(Path.Combine(dir, "out")).Select(Path.GetFileName));
            Assert.Equal(1, status.StatusEntryCount);

            CoreConfig.ExportPath = Path.Combine(source, "out");
            window.mainWindow.MainMenuOptionSelected(PrimaryWindow.OPTION_EXPORT_FILES_DEVICE);
            await Pump(() => Toasts(window).Contains(StringLoader.Get("export_failed")));
            Assert.Contains(StringLoader.Get("export_failed"), Toasts(window));
            Assert.Equal(1, status.StatusEntryCount);
            window.Hide();
        }
        finally
        {
            CoreConfig.ExportPath = exportPath;
            MobileSheetsCommonApp.Instance.Ldm = previous;
            Directory.Delete(dir, true);
        }
    }

    // a dropped file as the desktop's drop hands it over (Avalonia's own file item)
    private static Avalonia.Platform.Storage.IStorageItem DroppedFile(string path) =>
        (Avalonia.Platform.Storage.IStorageItem)Activator.CreateInstance(
            typeof(Avalonia.Platform.Storage.IStorageFile).Assembly.GetType("Avalonia.Platform.Storage.FileIO.BclStorageFile")!,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { new FileInfo(path) }, null)!;

    // A file dropped on the main view whose name a library song's file has makes SwapOrCreateDialog ask about
    // it; a new song goes on to the file's type, which the hidden extension table doesn't give (FilePath.cs:33), so
    // no editor or import dialog opens.
    [AvaloniaFact]
    public async Task Drop_AFileASongUses_AsksToSwapOrCreate()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string dropped = Path.Combine(dir, "Blue.pdf");
        System.IO.File.WriteAllText(dropped, "pdf");
        var ldm = new LibraryDataManager(0, null);
        Assert.True(ldm.GetDatabase().OpenOrCreateDatabase(Path.Combine(dir, "library.db"), DatabaseManager.DB_VERSION));
        ldm.GetDatabase().ExecSQL($"CREATE TABLE {SongTable.Table}({SongTable.Id} INTEGER PRIMARY KEY)");
        ldm.GetDatabase().ExecSQL($"CREATE TABLE {SongFileTable.Table}({SongFileTable.SongId} INTEGER, {SongFileTable.Name} TEXT, {SongFileTable.FileName} TEXT)");
        var row = new ContentValues();
        row.Put(SongTable.Id, 1);
        ldm.GetDatabase().Insert(SongTable.Table, null, row);
        row = new ContentValues();
        row.Put(SongFileTable.SongId, 1);
        row.Put(SongFileTable.Name, "/tablet/Blue.pdf");
        row.Put(SongFileTable.FileName, "/tablet/Blue.pdf");
        ldm.GetDatabase().Insert(SongFileTable.Table, null, row);
        var song = new Song { Id = 1, Title = "Blue", TableValuesInitialized = true };
        ldm.Songs.Add(song);
        ldm.SongMapping.Put(1, song);
        var previous = MobileSheetsCommonApp.Instance.Ldm;
        MobileSheetsCommonApp.Instance.Ldm = ldm;
        try
        {
            var window = new PrimaryWindow();
            window.Show();
            await Pump(() => false);
            var before = window.OwnedWindows.ToList();
            var data = new Avalonia.Input.DataObject();
            data.Set(Avalonia.Input.DataFormats.Files, new[] { DroppedFile(dropped) });
            var drop = new Avalonia.Input.DragEventArgs(Avalonia.Input.DragDrop.DropEvent, data, window.mainWindow, new Avalonia.Point(), Avalonia.Input.KeyModifiers.None);
            typeof(MainWindow).GetMethod("OnImportDrop", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(window.mainWindow, new object?[] { null, drop });

            await Pump(() => window.OwnedWindows.Except(before).Any());
            var ask = Assert.IsType<SwapOrCreateDialog>(Assert.Single(window.OwnedWindows.Except(before)));
            ask.GetLogicalDescendants().OfType<Button>().First(b => b.IsDefault).RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
            Assert.Equal(SwapOrCreateDialog.ACTION_CREATE, ask.SelectedAction);
            await Pump(() => false);
            Assert.Empty(window.OwnedWindows.Except(before));
            window.Hide();
        }
        finally
        {
            MobileSheetsCommonApp.Instance.Ldm = previous;
            ldm.CloseDB();
            Directory.Delete(dir, true);
        }
    }
}
