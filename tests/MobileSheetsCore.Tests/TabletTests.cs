using System.Net;
using System.Net.Sockets;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using MobileSheetsCompanion;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using Tablet;
using Xunit;
using File = System.IO.File;

namespace MobileSheetsCore.Tests;

// The tablet connection (ConnectionHandler over SocketConnector) against the stand-in tablet
// (stubs/Tablet) on loopback, from the main view the program builds: each job of the connection,
// then its fault paths. The tablet's folder is made in a temp folder by each test. The connection
// reads the tablet's settings into the app's shared configuration, so these run on their own and put
// back what they change.
[CollectionDefinition(nameof(TabletTests), DisableParallelization = true)]
public class TabletCollection { }

[Collection(nameof(TabletTests))]
public class TabletTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "tablet-test-" + Guid.NewGuid().ToString("N"));
    private readonly TabletServer tablet;
    private PrimaryWindow? primary;
    private readonly string storageDir = StorageConfig.StorageDir;
    private readonly List<string> sortIgnoreWords = LibraryConfig.SortIgnoreWords.ToList();

    private readonly int sendPort = Settings._sendPort;
    private readonly int broadcastPort = Settings._broadcastPort;

    /// <summary>
    /// The tablet listens on a free port, which the settings name as the tablet's port, and the
    /// companion listens for discovery on another, so runs side by side don't meet.
    /// </summary>
    public TabletTests()
    {
        Directory.CreateDirectory(folder);
        using (var tcp = new TcpListener(IPAddress.Loopback, 0))
        using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
        {
            tcp.Start();
            Settings._sendPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
            Settings._broadcastPort = ((IPEndPoint)udp.Client.LocalEndPoint!).Port;
        }
        tablet = new TabletServer(folder);
        tablet.Start(Settings._sendPort);
        Settings._syncMode = Settings.ConnectionType.Wifi;
    }

    public void Dispose()
    {
        try
        {
            primary?.mainWindow.ConnectionHandler?.Connector.CloseBroadcast();
            primary?.mainWindow.ConnectionHandler?.Disconnect().Wait(3000);
        }
        catch (Exception)
        {
        }
        tablet.Dispose();
        Settings._syncMode = Settings.ConnectionType.Wifi;
        Settings._sendPort = sendPort;
        Settings._broadcastPort = broadcastPort;
        StorageConfig.StorageDir = storageDir;
        LibraryConfig.SortIgnoreWords.Clear();
        LibraryConfig.SortIgnoreWords.AddRange(sortIgnoreWords);
        try
        {
            Directory.Delete(folder, true);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>The main view as the program starts it, once its start-up has read the preferences.</summary>
    private async Task<ConnectionHandler> Handler()
    {
        primary = new PrimaryWindow();
        primary.Show();
        var started = typeof(MainWindow).GetField("_mPreferencesLoaded", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!;
        Assert.True(await WaitFor(() => (bool)started.GetValue(primary.mainWindow)!));
        primary.mainWindow.InitializeTabletConnection();
        return primary.mainWindow.ConnectionHandler!;
    }

    /// <summary>Lets the UI thread run until the condition holds; closes message boxes the connection shows.</summary>
    private async Task<bool> WaitFor(Func<bool> condition, int milliseconds = 8000)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (!condition())
        {
            if (DateTime.Now > end)
                return false;
            await Task.Delay(25);
        }
        return true;
    }

    private List<Window> OpenDialogs() => primary!.OwnedWindows.Where(w => w.IsVisible).ToList();

    private bool shown;

    /// <summary>Whether a dialog of the type has shown by now; closes what is open so the connection goes on.</summary>
    private bool Shown<T>() where T : Window
    {
        List<Window> open = OpenDialogs();
        shown |= open.OfType<T>().Any();
        open.ForEach(w => w.Close());
        return shown;
    }

    private async Task<ConnectionHandler> Connected()
    {
        ConnectionHandler handler = await Handler();
        handler.ConnectTo(new IPEndPoint(IPAddress.Loopback, Settings._sendPort), Settings._sendPort);
        Assert.True(await WaitFor(() => handler.IsConnected && tablet.Received.Contains(Commands.REQUEST_TABLET_VERSION)));
        // the connect sequence (settings, connected) has arrived once the heartbeat runs
        Assert.True(await WaitFor(() => tablet.HeartbeatsReceived > 0));
        return handler;
    }

    private string TabletFile(string name, string text)
    {
        string path = Path.Combine(tablet.FilesFolder, name);
        File.WriteAllText(path, text);
        return path;
    }

    // Over Wi-Fi: handshake, version, settings and heartbeat; the desktop's disconnect reaches the tablet.
    [AvaloniaFact]
    public async Task Connect_ReadsVersionAndSettings_AndDisconnectReachesTheTablet()
    {
        ConnectionHandler handler = await Connected();
        Assert.Equal(TabletServer.Version, SocketConnector._ver);
        Assert.True(await WaitFor(() => StorageConfig.StorageDir == tablet.FilesFolder));
        Assert.Contains("the", LibraryConfig.SortIgnoreWords);
        Assert.False(CoreConfig.IsPaid);

        await handler.Disconnect();
        Assert.False(handler.IsConnected);
        Assert.True(await WaitFor(() => tablet.Received.Contains(Commands.DISCONNECT)));
    }

    // From the tablet's side: its disconnect resets the connection.
    [AvaloniaFact]
    public async Task TabletDisconnect_EndsTheConnection()
    {
        ConnectionHandler handler = await Connected();
        tablet.Disconnect();
        Assert.True(await WaitFor(() => !handler.IsConnected));
    }

    // Manual IP: the address entered in ManualConnectDialog connects on the Wi-Fi port.
    [AvaloniaFact]
    public async Task ManualAddress_ConnectsToTheTabletThere()
    {
        ConnectionHandler handler = await Handler();
        primary!.mainWindow.SetCloudAddress("127.0.0.1");
        Assert.Equal(IPAddress.Loopback, Settings._manualTabletIP.Address);
        Assert.True(await WaitFor(() => handler.IsConnected && tablet.Received.Contains(Commands.REQUEST_TABLET_VERSION)));
    }

    // Over USB: the bridge program (stubs/adb) forwards the port, the connector dials loopback
    // and its monitor keeps asking for the version.
    [AvaloniaFact]
    public async Task Usb_RunsTheBridgeAndConnectsOnLoopback()
    {
        tablet.Start(Commands.USB_PORT);
        SocketConnector.AdbProgram = Path.Combine(AppContext.BaseDirectory, "adb");
        Settings._syncMode = Settings.ConnectionType.USB;
        ConnectionHandler handler = await Handler();
        await handler.Connector.StartWifiBroadcast();
        Assert.True(await WaitFor(() => handler.IsConnected && tablet.Received.Count(c => c == Commands.REQUEST_TABLET_VERSION) >= 2));
    }

    // Over USB, fault: the bridge program can't run, so after its message the USB help shows and nothing
    // connects.
    [AvaloniaFact]
    public async Task Usb_BridgeMissing_ShowsTheUsbHelp()
    {
        SocketConnector.AdbProgram = Path.Combine(folder, "no-adb");
        Settings._syncMode = Settings.ConnectionType.USB;
        ConnectionHandler handler = await Handler();
        _ = handler.Connector.StartWifiBroadcast();
        Assert.True(await WaitFor(() => Shown<MobileSheetsCompanion.Dialogs.UsbHelpDialog>()));
        Assert.False(handler.IsConnected);
    }

    // The main view starts listening; the tablet's discovery datagram puts it in the list of
    // tablets asking to connect.
    [AvaloniaFact]
    public async Task Discovery_ListsTheTabletAskingToConnect()
    {
        Settings._autoConnect = false;
        await Handler();
        _ = tablet.BroadcastLoop(Settings._broadcastPort, Settings._sendPort);
        Assert.True(await WaitFor(() => OpenDialogs().OfType<TabletConnection>().Any()));
        var rows = (IEnumerable<TabletConnectionRequest>)OpenDialogs().OfType<TabletConnection>().Single().FindControl<DataGrid>("TabletGrid")!.ItemsSource!;
        TabletConnectionRequest row = Assert.Single(rows);
        Assert.Equal("Stand-in tablet", row.Name);
        Assert.Equal(Settings._sendPort, row.IP.Port);
        Assert.False(row.IsPaid);
    }

    // The library database arrives, is saved with its .bak beside it.
    [AvaloniaFact]
    public async Task LibrarySync_SavesTheTabletsDatabaseAndItsBackup()
    {
        string path = DatabaseManager.GetDatabasePath();
        byte[]? saved = File.Exists(path) ? File.ReadAllBytes(path) : null;
        try
        {
            byte[] database = Enumerable.Range(0, 70000).Select(i => (byte)(i % 251)).ToArray();
            File.WriteAllBytes(Path.Combine(folder, "library.db"), database);
            await Connected();
            Assert.True(await WaitFor(() => File.Exists(path + ".bak") && new FileInfo(path + ".bak").Length == database.Length));
            Assert.Equal(database, File.ReadAllBytes(path));
        }
        finally
        {
            if (saved != null)
                File.WriteAllBytes(path, saved);
            else
                File.Delete(path);
            File.Delete(path + ".bak");
        }
    }

    // The SQL commands cached while offline reach the tablet in order.
    [AvaloniaFact]
    public async Task CachedCommands_ReachTheTabletInOrder()
    {
        ConnectionHandler handler = await Connected();
        var app = MobileSheetsCommonApp.Instance;
        LibraryDataManager? previous = app.Ldm;
        var ldm = new LibraryDataManager(0, null);
        try
        {
            await ldm.OpenOrCreateDatabase(Path.Combine(folder, "desktop.db"));
            SQLiteDatabase db = ldm.GetDatabase();
            db.ExecSQL("CREATE TABLE songs (_id INTEGER PRIMARY KEY, title TEXT, rating INTEGER)");
            db.CacheCommands = true;
            var values = new ContentValues();
            values.Put("title", "Cached");
            values.Put("rating", 1);
            long id = db.Insert("songs", null, values);
            var rating = new ContentValues();
            rating.Put("rating", 4);
            db.Update("songs", rating, "_id=?", new object[] { id });
            db.Delete("songs", "_id=?", new object[] { id });
            app.Ldm = ldm;

            await handler.SendCachedCommands(new TaskProgress("", 1, primary!.mainWindow, true));
            string log = Path.Combine(folder, "sql-commands.log");
            Assert.True(await WaitFor(() => File.Exists(log) && File.ReadAllLines(log).Length == 3));
            Assert.Equal(new[]
            {
                $"INSERT\tsongs\ttitle=Cached\trating=1\tid={id}",
                $"UPDATE\tsongs\trating=4\tWHERE _id=?\t{id}",
                $"DELETE\tsongs\tWHERE _id=?\t{id}"
            }, File.ReadAllLines(log));
            Assert.True(await WaitFor(() => db.CachedCommands.Count == 0));
        }
        finally
        {
            app.Ldm = previous;
            ldm.CloseDB();
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        }
    }

    private class Requester : SongFileRequester
    {
        public readonly List<int> Transferred = new();
        public void OnFileTransferred(Song song, int index) => Transferred.Add(index);
    }

    // Send, fetch, update and delete a song's files; the tablet's folder changes with them.
    [AvaloniaFact]
    public async Task SongFiles_SendFetchUpdateAndDelete()
    {
        ConnectionHandler handler = await Connected();
        string local = Path.Combine(folder, "local.cho");
        File.WriteAllText(local, "{title: Sent}");
        string tabletPath = Path.Combine(tablet.FilesFolder, "sent.cho");
        var file = new SongFile(tabletPath, 0, 2, "", 1, 0, 0, 0) { LocalPath = local, IsFromTablet = false };
        var song = new Song { Id = 7, Title = "Sent" };
        song.Files.Add(file);

        handler.SendSong(song, new List<string>());
        Assert.True(await WaitFor(() => file.IsFromTablet && File.Exists(tabletPath) && File.ReadAllText(tabletPath) == "{title: Sent}"));

        File.WriteAllText(Path.Combine(folder, "songs.txt"), $"7\t{tabletPath}\n");
        var requester = new Requester();
        await handler.TransferSong(song, requester);
        Assert.True(await WaitFor(() => requester.Transferred.Count == 1));
        Assert.Equal("{title: Sent}", File.ReadAllText(file.LocalPath));
        Assert.NotEqual(local, file.LocalPath);

        File.WriteAllText(local, "{title: Updated}");
        await handler.SendSongUpdate(local, tabletPath, new List<Song> { song });
        Assert.True(await WaitFor(() => File.ReadAllText(tabletPath) == "{title: Updated}"));

        await handler.DeleteFiles(new List<string> { tabletPath });
        Assert.True(await WaitFor(() => !File.Exists(tabletPath)));
    }

    // The checks a swap, rename or edit asks the tablet about a file.
    [AvaloniaFact]
    public async Task FileChecks_ExistsHashAndPageCountComeBackFromTheTablet()
    {
        ConnectionHandler handler = await Connected();
        string taken = TabletFile("taken.txt", "words");
        File.WriteAllText(Path.Combine(folder, "songs.txt"), $"1\t{taken}\n2\t{taken}\n");
        bool? exists = null, missing = null;
        List<bool>? both = null;
        int hash = 0, pages = -1;
        Assert.True(handler.CheckIfFileExists(taken, e => exists = e));
        Assert.True(handler.CheckIfFileExists(taken + ".new", e => missing = e));
        handler.CheckIfFilesExists(new List<string> { taken + ".new", taken }, e => { both = e; return Task.CompletedTask; });
        handler.GetHashForFile(taken, -980477317, h => { hash = h; return Task.CompletedTask; });
        handler.GetPageCountForFile(taken, "", p => { pages = p; return Task.CompletedTask; });
        Assert.True(await WaitFor(() => exists != null && missing != null && both != null && hash != 0 && pages >= 0));
        Assert.Equal(new[] { false, true }, both);
        Assert.True(exists);
        Assert.False(missing);
        Assert.Equal(FileUtils.Hash(taken), hash);
        Assert.Equal(1, pages);
        Assert.Equal(2, await handler.GetSongFileCount(taken));
    }

    // Rename: the dialog asks the tablet whether the new name is taken before it allows it.
    [AvaloniaFact]
    public async Task RenameFileDialog_RefusesANameTheTabletAlreadyHas()
    {
        ConnectionHandler handler = await Connected();
        string original = TabletFile("song.txt", "a");
        TabletFile("other.txt", "b");
        var dialog = new RenameFileDialog("Rename", original, handler);
        dialog.Show(primary!);
        TextBox input = dialog.FindControl<TextBox>("inputName")!;
        Button ok = dialog.FindControl<Button>("okButton")!;
        Button replace = dialog.FindControl<Button>("replaceButton")!;
        input.Text = "other.txt";
        Assert.True(await WaitFor(() => replace.IsEnabled && !ok.IsEnabled));
        input.Text = "free.txt";
        Assert.True(await WaitFor(() => ok.IsEnabled && !replace.IsEnabled));
    }

    private class TrackListener : TrackSendListener
    {
        public List<string>? Paths;
        public void OnTrackPaths(List<string> paths) => Paths = paths;
    }

    // Sent tracks are stored on the tablet and their paths come back to the caller; a send that
    // stops at a missing track leaves nothing behind for the next one.
    [AvaloniaFact]
    public async Task Tracks_AreStoredAndTheirPathsComeBack()
    {
        ConnectionHandler handler = await Connected();
        string track = Path.Combine(folder, "take1.mp3");
        File.WriteAllBytes(track, new byte[] { 1, 2, 3, 4 });
        var song = new Song { Id = 3, Title = "With audio" };
        song.AudioFiles.Add(new AudioFile(1, "take1", track, 0, 4, 0, 0, 0, 0, 1.0, "", 0, 1.0, 0) { LocalPath = track, IsFromTablet = false });
        var listener = new TrackListener();
        var missing = new Song { Id = 4, Title = "Moved audio" };
        missing.AudioFiles.Add(song.AudioFiles[0]);
        missing.AudioFiles.Add(new AudioFile(2, "take2", Path.Combine(folder, "gone.mp3"), 0, 4, 0, 0, 0, 0, 1.0, "", 0, 1.0, 0) { LocalPath = Path.Combine(folder, "gone.mp3"), IsFromTablet = false });
        Assert.False(await handler.SendTracks(missing, missing.Id, 0, "", listener));
        Assert.True(await handler.SendTracks(song, song.Id, 0, "", listener));
        Assert.True(await WaitFor(() => listener.Paths != null));
        string stored = Assert.Single(listener.Paths!);
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(stored));
        Assert.StartsWith(Path.Combine(folder, "audio"), stored);
    }

    private async Task<BackupDialog> Backup(ConnectionHandler handler, string target)
    {
        var dialog = new BackupDialog(handler, primary!);
        handler.BackupDialog = dialog;
        dialog.Show(primary!);
        dialog.FindControl<TextBox>("txtFilePath")!.Text = target;
        Assert.True(await WaitFor(() => dialog.IsLoaded));
        return dialog;
    }

    // The backup streams into the .msb file with progress, and the dialog closes when it is done.
    [AvaloniaFact]
    public async Task Backup_WritesTheTabletsBackupWithProgress()
    {
        ConnectionHandler handler = await Connected();
        string one = TabletFile("one.txt", new string('x', 200000));
        File.WriteAllText(Path.Combine(folder, "songs.txt"), $"1\t{one}\n");
        string target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".msb");
        try
        {
            BackupDialog dialog = await Backup(handler, target);
            ProgressBar progress = dialog.FindControl<ProgressBar>("progressBar")!;
            dialog.btnStart_Click(null, new Avalonia.Interactivity.RoutedEventArgs());
            Assert.True(await WaitFor(() => dialog.OwnedWindows.Any(w => w.IsVisible)));
            Assert.True(await WaitFor(() => progress.Value == 100));
            byte[] written = File.ReadAllBytes(target);
            Assert.True(written.Length > 200000);
            var extractor = new BackupExtractor(target);
            Assert.Equal(new[] { "one" }, extractor.FindControl<ListBox>("songList")!.ItemsSource!.Cast<string>());
        }
        finally
        {
            File.Delete(target);
        }
    }

    // Failure: the tablet reports the backup failed; the partial file is removed and the message shows.
    [AvaloniaFact]
    public async Task Backup_FailureRemovesThePartialFileAndShowsTheMessage()
    {
        ConnectionHandler handler = await Connected();
        File.CreateSymbolicLink(Path.Combine(folder, "broken"), Path.Combine(folder, "nowhere"));
        File.WriteAllText(Path.Combine(folder, "songs.txt"), $"1\t{Path.Combine(folder, "broken")}\n");
        string target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".msb");
        BackupDialog dialog = await Backup(handler, target);
        dialog.btnStart_Click(null, new Avalonia.Interactivity.RoutedEventArgs());
        Assert.True(await WaitFor(() => dialog.OwnedWindows.Any(w => w.IsVisible)));
        Assert.False(File.Exists(target));
        // Dismissing the message closes the dialog: no backup is left running to cancel.
        dialog.OwnedWindows.First(w => w.IsVisible).Close();
        Assert.True(await WaitFor(() => !dialog.IsVisible));
    }

    // The music library lists the tablet's music folder.
    [AvaloniaFact]
    public async Task MusicLibrary_ListsTheTabletsMusic()
    {
        await Connected();
        Directory.CreateDirectory(Path.Combine(folder, "music", "Album"));
        File.WriteAllBytes(Path.Combine(folder, "music", "Album", "Song One.mp3"), new byte[] { 0 });
        primary!.mainWindow.InitializeMusicLibrary();
        Assert.True(await WaitFor(() => primary.mainWindow.MusicEntries != null));
        MusicLibraryEntry entry = Assert.Single(primary.mainWindow.MusicEntries!);
        Assert.Equal("Song One", entry.Title);
        Assert.Equal("Album", entry.Album);
    }

    // Fault: nothing listens at the address; after its attempts the connector gives up with a message.
    [AvaloniaFact]
    public async Task ConnectionRefused_GivesUpWithAMessage()
    {
        ConnectionHandler handler = await Handler();
        int port;
        using (var probe = new TcpListener(IPAddress.Loopback, 0))
        {
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
        }
        handler.ConnectTo(new IPEndPoint(IPAddress.Loopback, port), port);
        Assert.True(await WaitFor(() => Shown<MessageBoxEx>() && !handler.Connecting));
        Assert.False(handler.IsConnected);
    }

    // Fault: a tablet whose edition is not one the companion accepts is refused.
    [AvaloniaFact]
    public async Task WrongEdition_IsRefused()
    {
        tablet.Edition = "j999999";
        ConnectionHandler handler = await Handler();
        handler.ConnectTo(new IPEndPoint(IPAddress.Loopback, Settings._sendPort), Settings._sendPort);
        Assert.True(await WaitFor(() => Shown<MessageBoxEx>() && !handler.IsConnected && tablet.Received.Contains(Commands.DISCONNECT)));
    }

    // Fault: the tablet goes away in the middle of sending a song's files (its second file never
    // comes: it is a pipe nothing writes to).
    [AvaloniaFact]
    public async Task TabletGoneMidTransfer_EndsTheConnection()
    {
        ConnectionHandler handler = await Connected();
        string first = TabletFile("first.txt", "one");
        string second = Path.Combine(tablet.FilesFolder, "second.txt");
        System.Diagnostics.Process.Start("mkfifo", second).WaitForExit();
        File.WriteAllText(Path.Combine(folder, "songs.txt"), $"9\t{first}\t{second}\n");
        var song = new Song { Id = 9, Title = "Two files" };
        song.Files.Add(new SongFile(first, 0, 2, "", 1, 0, 0, 0));
        song.Files.Add(new SongFile(second, 0, 2, "", 1, 0, 0, 0));
        var requester = new Requester();
        await handler.TransferSong(song, requester);
        Assert.True(await WaitFor(() => requester.Transferred.Count == 1));
        tablet.Dispose();
        Assert.True(await WaitFor(() => { OpenDialogs().ForEach(w => w.Close()); return !handler.IsConnected; }, 20000));
        Assert.Single(requester.Transferred);
        File.WriteAllText(second, "");
    }
}
