using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using MobileSheetsCompanion;
using MobileSheetsCompanion.Editor;
using MobileSheetsPro;
using Xunit;
using File = System.IO.File;

namespace MobileSheetsCore.Tests;

// Importing files (FileImporter as MainWindow and BatchImportDialog run it) and editing a song
// (SongEditorDialog as MainWindow and GroupControl open it), on files the tests make.
[Collection("Library")]
public class ImportTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "msimport-" + Guid.NewGuid().ToString("N"));
    private readonly LibraryDataManager _ldm = new LibraryDataManager(0, null);
    private readonly LibraryDataManager? _previous = MobileSheetsCommonApp.Instance.Ldm;

    // A library whose set-list tables the test creates (the real DDL is hidden).
    public ImportTests()
    {
        Directory.CreateDirectory(_dir);
        Assert.True(_ldm.GetDatabase().OpenOrCreateDatabase(Path.Combine(_dir, "library.db"), DatabaseManager.DB_VERSION));
        _ldm.GetDatabase().ExecSQL($"CREATE TABLE {SetlistTable.Table}({SetlistTable.Id} INTEGER PRIMARY KEY, {SetlistTable.Name} TEXT, {SetlistTable.LastPage} INTEGER, " +
            $"{SetlistTable.LastSong} INTEGER, {SetlistTable.SortBy} INTEGER, {SetlistTable.CreationDate} INTEGER, {SetlistTable.LastModified} INTEGER, {SetlistTable.Ascending} INTEGER)");
        _ldm.GetDatabase().ExecSQL($"CREATE TABLE {SetlistSongsTable.Table}({SetlistSongsTable.SetlistId} INTEGER, {SetlistSongsTable.SongId} INTEGER)");
        MobileSheetsCommonApp.Instance.Ldm = _ldm;
    }

    public void Dispose()
    {
        MobileSheetsCommonApp.Instance.Ldm = _previous;
        _ldm.CloseDB();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(_dir, true);
    }

    private string Make(string name, string text)
    {
        string path = Path.Combine(_dir, name);
        File.WriteAllText(path, text);
        return path;
    }

    private static FileImporter Importer(List<string> progress, Func<bool> isCanceled)
    {
        var listener = new FileImportListenerImpl((name, _) => progress.Add(name), null, null, (song, _, _, _) => song, null, isCanceled, () => new GroupAddList());
        return new FileImporter(listener, 0, false, false, null!, null!);
    }

    // Every file given is taken in turn; the type of each is told by its extension, and the
    // extension table is hidden (FilePath.cs:33), so each file is reported as not imported, like
    // the missing one, and no song is made.
    [Fact]
    public async Task Import_reports_each_file_it_cannot_type_and_a_missing_file()
    {
        var progress = new List<string>();
        var importer = Importer(progress, () => false);
        var paths = new List<string>
        {
            Make("Two Pages.pdf", "%PDF-1.4"), Make("Picture.png", "png"), Make("Song.cho", "{title: Song}\n[C]Words"),
            Make("Tune.abc", "X:1\nT:Tune\nK:C\nCDEF|"), Path.Combine(_dir, "missing.pdf"),
        };

        bool anySong = await importer.GenerateTask(paths, new GroupAddList());

        Assert.False(anySong);
        Assert.Equal(new[] { "Two Pages.pdf", "Picture.png", "Song.cho", "Tune.abc", "missing.pdf" }, progress);
        Assert.Equal(5, importer.FileCount);
        Assert.Equal(5, importer.ErrorCount);
        Assert.Empty(importer.Songs);
        Assert.Contains(StringLoader.Get("STR_ANDROID_IMPORT_ERROR_MESSAGE_WITH_REASON", "missing.pdf"), importer.StatusBuffer.ToString());
    }

    // Cancelling stops the import before the next file.
    [Fact]
    public async Task Cancel_mid_import_stops_before_the_next_file()
    {
        var progress = new List<string>();
        var importer = Importer(progress, () => progress.Count > 0);

        await importer.GenerateTask(new List<string> { Make("a.pdf", "1"), Make("b.pdf", "2"), Make("c.pdf", "3") }, new GroupAddList());

        Assert.Equal(new[] { "a.pdf" }, progress);
        Assert.Equal(1, importer.FileCount);
    }

    private Song TextSong()
    {
        string path = Make("Words.txt", "Line one\nLine two");
        var file = new SongFile(path, 1, FilePath.FILE_TYPE_TEXT, "1", new FileInfo(path).Length, 0, 1, FileUtils.Hash(path), -1, -1);
        file.LocalPath = path;
        var song = new Song { Id = 7, Title = "Words", Duration = 95, Keywords = "slow" };
        song.AddFile(file, true);
        return song;
    }

    private static void Click(Button button)
    {
        button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
    }

    // The editor opens on a library song with its fields and its files; its settings' Apply
    // stores the capitalise-each-word setting under its own key; Cancel leaves the song as it was.
    [AvaloniaFact]
    public void Editor_shows_the_song_and_cancel_leaves_it_unchanged()
    {
        Song song = TextSong();
        var editor = new SongEditorDialog(SongEditorDialog.TYPE_EDIT, song, false, (ConnectionHandler?)null, null, null);
        editor.Show();
        Dispatcher.UIThread.RunJobs();

        Assert.Equal("Words", editor.FindControl<TextBox>("TitleField")!.Text);
        Assert.Equal("slow", editor.FindControl<TextBox>("TagsField")!.Text);
        Assert.Equal(song.GetDurationAsString(), editor.FindControl<TextBlock>("durationPreview")!.Text);
        var files = editor.FindControl<ListBox>("filesList")!;
        Assert.Equal(new[] { "Words.txt" }, files.ItemsSource!.Cast<FilesEntry>().Select(e => e.Name));

        global::Utility.PreferenceDocument.CommitBool("library_general", Strings.prefs_key_capitalizeEachWord, !LibraryConfig.CapitalizeEachWord);
        Click(editor.FindControl<Button>("settingsButton")!);
        Click(editor.OwnedWindows.OfType<SongEditorSettingsDialog>().Single().FindControl<Button>("okButn")!);
        var general = new global::Utility.PreferenceDocument("library_general");
        Assert.True(general.Open(false));
        Assert.Equal(LibraryConfig.CapitalizeEachWord, general.GetBoolean(Strings.prefs_key_capitalizeEachWord));

        editor.FindControl<TextBox>("TitleField")!.Text = "Changed";
        Assert.True(editor.SomethingChanged);
        Click(editor.FindControl<Button>("cancelButton")!);

        Assert.False(editor.IsVisible);
        Assert.Equal("Words", song.Title);
    }

    // OK with an empty title is refused: the fields tab is shown and the editor stays open.
    [AvaloniaFact]
    public void Editor_ok_with_no_title_keeps_the_editor_open()
    {
        var editor = new SongEditorDialog(SongEditorDialog.TYPE_EDIT, TextSong(), false, (ConnectionHandler?)null, null, null);
        editor.Show();
        Dispatcher.UIThread.RunJobs();
        editor.FindControl<TabItem>("FilesTab")!.IsSelected = true;
        editor.FindControl<TextBox>("TitleField")!.Text = "";

        Click(editor.FindControl<Button>("okButton")!);

        Assert.True(editor.IsVisible);
        Assert.True(editor.FindControl<TabItem>("FieldsTab")!.IsSelected);
        foreach (var window in ((Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime?)Avalonia.Application.Current!.ApplicationLifetime)?.Windows.ToList() ?? new List<Window>())
            if (window != editor) window.Close();
        editor.Close();
    }

    // Batch edit from the library list on the songs selected there: the field ticked and
    // typed, and a duration typed inline, are written to each song (the test creates the song
    // table the hidden DDL holds).
    [AvaloniaFact]
    public async Task Batch_edit_writes_the_ticked_field_to_each_selected_song()
    {
        _ldm.GetDatabase().ExecSQL($"CREATE TABLE {SongTable.Table}(_id INTEGER PRIMARY KEY, {SongTable.Title}, {SongTable.CustomSortTitle}, {SongTable.Difficulty}, " +
            $"{SongTable.Keywords}, {SongTable.CustomText1}, {SongTable.CustomText2}, {SongTable.VerticalScrollZoom}, {SongTable.OrientationLock}, {SongTable.Sharpen}, " +
            $"{SongTable.SharpenLevel}, {SongTable.Duration}, {SongTable.Rating}, {SongTable.AutoStartAudio}, {SongTable.SongId}, {SongTable.LastModified})");
        var songs = new[] { new Song { Id = 1, Title = "Alpha", Keywords = "old" }, new Song { Id = 2, Title = "Beta" } };
        foreach (Song song in songs)
        {
            song.TableValuesInitialized = true;
            song.GenerateSortableValue();
            _ldm.Songs.Add(song);
            _ldm.SongMapping.Put(song.Id, song);
            var row = new ContentValues();
            row.Put("_id", song.Id);
            _ldm.GetDatabase().Insert(SongTable.Table, null, row);
        }
        var window = new PrimaryWindow();
        window.Show();
        await Until(() => window.mainWindow.ConnectionHandler);
        window.mainWindow.RefreshList();
        var grid = window.mainWindow.FindControl<DataGrid>("libraryList")!;
        foreach (var row in grid.ItemsSource!)
            grid.SelectedItems.Add(row);
        typeof(MainWindow).GetMethod("onBatchEdit", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.Invoke(window.mainWindow, new object?[] { null, null });
        var dialog = await Until(() => window.OwnedWindows.OfType<MobileSheetsCompanion.Dialogs.BatchEditDialog>().FirstOrDefault(d => d.IsLoaded));
        dialog.FindControl<CheckBox>("ToggleKeywords")!.IsChecked = true;
        dialog.FindControl<TextBox>("TxtKeywords")!.Text = "batch";
        // A duration typed in the inline editor (opened by a right click) and taken with its OK.
        typeof(MobileSheetsCompanion.Dialogs.BatchEditDialog).GetMethod("EditDurationOn", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.Invoke(dialog, null);
        dialog.FindControl<TextBox>("DEdit")!.Text = "3:25";
        Click(dialog.FindControl<Button>("ButtonOk")!);

        Click(dialog.FindControl<Button>("OkBtn")!);
        await Until(() => dialog.IsVisible ? null : dialog);

        Assert.Equal(new[] { "batch", "batch" }, songs.Select(s => s.Keywords));
        Assert.Equal(new[] { 205, 205 }, songs.Select(s => s.Duration));
        foreach (var owned in window.OwnedWindows.ToList())
            owned.Close();
        window.Hide();
    }

    private static async Task<T> Until<T>(Func<T?> found) where T : class
    {
        for (int i = 0; i < 250 && found() == null; i++)
        {
            await Task.Delay(20);
            Dispatcher.UIThread.RunJobs();
        }
        return found()!;
    }

    // A swap puts the new file in place of the song's file: its size, hash and page order follow.
    [Fact]
    public async Task Swapping_a_file_takes_the_new_files_size_hash_and_pages()
    {
        Song song = TextSong();
        SongFile file = song.Files[0];
        string replacement = Make("New.txt", "A longer text than before\nwith more lines");

        Assert.True(await StorageUtils.SwapFileForSong(null, song, _ldm, file, 3, replacement, "/tablet/New.txt", false));

        Assert.Equal(replacement, file.LocalPath);
        Assert.Equal("/tablet/New.txt", file.AndroidPath);
        Assert.Equal(new FileInfo(replacement).Length, file.FileSize);
        Assert.Equal(FileUtils.Hash(replacement), file.Hash);
        Assert.Equal(3, file.NumPages);
        Assert.Equal(3, song.Pages.Count);
        Assert.False(await StorageUtils.SwapFileForSong(null, song, _ldm, file, 1, Path.Combine(_dir, "gone.txt"), "/x", false));
    }

    // A song's MIDI command is stored and read back among the commands listened for, each
    // value in its own field.
    [Fact]
    public void A_stored_midi_command_is_read_back_with_its_values()
    {
        _ldm.GetDatabase().ExecSQL($"CREATE TABLE {MidiCommandTable.Table}({MidiCommandTable.Id} INTEGER PRIMARY KEY, {MidiCommandTable.SongId} INTEGER, " +
            $"{MidiCommandTable.CommandType} INTEGER, {MidiCommandTable.MSB} INTEGER, {MidiCommandTable.LSB} INTEGER, {MidiCommandTable.ChangeMode} INTEGER, " +
            $"{MidiCommandTable.Channel} INTEGER, {MidiCommandTable.String} INTEGER, {MidiCommandTable.Contents} INTEGER, {MidiCommandTable.KorgFilter} INTEGER, " +
            $"{MidiCommandTable.CustomField} INTEGER, {MidiCommandTable.LoadOnRecv} INTEGER, {MidiCommandTable.InputPort} TEXT, {MidiCommandTable.Label} TEXT)");
        var song = new Song { Id = 7, Title = "Words" };
        _ldm.SongMapping.Put(song.Id, song);
        var stored = new MidiCommand("Patch", -1, MidiCommand.COMMAND_TYPE_PATCH_SELECT, 1, 2, 3, 4, 5, 6, false, true, true, false, true, "In", "");

        Assert.True(_ldm.AddMidiCommand(stored, song));
        _ldm.ListenCommands[0].Clear();
        _ldm.ReadMidiListenCommands();

        MidiCommand read = Assert.Single(_ldm.ListenCommands[0]);
        Assert.Equal((stored.Id, "Patch", 1, 2, 3, 4, 5, 6, true, false, "In"),
            (read.Id, read.Label, read.Cable, read.Channel, read.MSB, read.LSB, read.Value, read.CustomField, read.SendMsb, read.SendLsb, read.InputPort));
        Assert.Same(song, _ldm.MidiMap[read]);
    }

    // The editor's Combine opens CombineFilesDialog on the song's files; the two checked there are merged
    // by FileCombiner into one PDF of their pages, which the song then takes as a file; a file's type is told by
    // its extension (hidden, FilePath.cs:33), so the editor's add reports it and the song keeps its two files.
    [AvaloniaFact]
    public async Task Editor_combine_merges_the_checked_files_into_one_pdf()
    {
        Song song = TextSong();
        string second = Make("More.txt", "Line three");
        song.AddFile(new SongFile(second, 1, FilePath.FILE_TYPE_TEXT, "1", 10, 0, 1, 0, -1, -1) { LocalPath = second }, false);
        var window = new PrimaryWindow();
        window.Show();
        var editor = new SongEditorDialog(SongEditorDialog.TYPE_EDIT, song, false, (ConnectionHandler?)null, window.mainWindow, null);
        editor.Show(window);
        Dispatcher.UIThread.RunJobs();

        Click(Avalonia.LogicalTree.LogicalExtensions.GetLogicalDescendants(editor).OfType<Button>().First(b => "Combine".Equals(b.Content)));
        var picker = await Until(() => editor.OwnedWindows.OfType<MobileSheetsCompanion.Dialogs.CombineFilesDialog>().FirstOrDefault());
        var checks = picker.GetVisualDescendants().OfType<CheckBox>().ToList();
        var buttons = picker.GetVisualDescendants().OfType<Button>().ToList();
        Click(buttons.First(b => StringLoader.Get("StrDeselectAll").Equals(b.Content)));
        Assert.All(checks, check => Assert.False(check.IsChecked));
        Click(buttons.First(b => StringLoader.Get("StrSelectAll").Equals(b.Content)));
        Assert.All(checks, check => Assert.True(check.IsChecked));
        Click(picker.FindControl<Button>("okButton")!);
        string? combined = null;
        for (int i = 0; i < 600 && combined == null; i++)
        {
            await Task.Delay(25);
            Dispatcher.UIThread.RunJobs();
            combined = Directory.GetFiles(StorageConfig.CacheDir, "Words.pdf", SearchOption.AllDirectories).FirstOrDefault();
        }

        Assert.Equal(2, PdfSharp.Pdf.IO.PdfReader.Open(combined!, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount);
        Assert.Equal(2, song.Files.Count);
        editor.Close();
        window.Hide();
        System.IO.File.Delete(combined!);
    }
}
