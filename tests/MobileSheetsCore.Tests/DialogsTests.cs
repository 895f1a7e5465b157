using System.Buffers.Binary;
using System.Reflection;
using System.Text;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using MobileSheetsCompanion;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.PageOrder;
using MobileSheetsPro;
using Xunit;

namespace MobileSheetsCore.Tests;

// The library's dialogs: the printable song list, the .msb backup unpacker (with its progress
// view), the saved-filter list and the page-order template picker.
public class DialogsTests
{
    private static void Click(Button button) => button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

    private static async Task<T> WaitFor<T>(Func<T?> probe) where T : class
    {
        for (int i = 0; i < 200; i++)
        {
            Dispatcher.UIThread.RunJobs();
            if (probe() is T found) return found;
            await Task.Delay(25);
        }
        throw new TimeoutException();
    }

    private static Song SongWithArtist(string title, string artist)
    {
        var song = new Song { Title = title };
        song.Artists.Add(new Artist(-1, artist));
        return song;
    }

    // GenerateSongSets opens the dialog on the library; each line is built from the checked
    // fields joined by the separator, in the chosen order and direction, and Copy puts the whole
    // list on the clipboard. With no field checked a line falls back to the title.
    [AvaloniaFact]
    public async Task GenerateSongList_BuildsTheLinesFromTheCheckedFieldsAndCopiesThem()
    {
        string prefs = Path.Combine(StorageConfig.AppDir, global::Utility.DocInfo.GenerateSongListSettings);
        System.IO.File.Delete(prefs);
        var ldm = new LibraryDataManager(0, null);
        ldm.Songs.Add(SongWithArtist("Beta", "Bee"));
        ldm.Songs.Add(SongWithArtist("Alpha", "Ant"));
        var dialog = new GenerateSongListDialog(ldm);
        dialog.Show();
        var output = dialog.FindControl<TextBox>("fSongListOutput")!;
        var nl = Environment.NewLine;
        Assert.Equal("Beta" + nl + "Alpha" + nl, output.Text);

        dialog.FindControl<TextBox>("fSeparatorInput")!.Text = " | ";
        Dispatcher.UIThread.RunJobs();
        dialog.FindControl<CheckBox>("cbTitle")!.IsChecked = true;
        dialog.FindControl<CheckBox>("cbArtist")!.IsChecked = true;
        Assert.Equal("Beta | Bee" + nl + "Alpha | Ant" + nl, output.Text);

        dialog.FindControl<ComboBox>("cbSortBy")!.SelectedIndex = 1;
        Assert.Equal("Alpha | Ant" + nl + "Beta | Bee" + nl, output.Text);
        dialog.FindControl<CheckBox>("cbDescending")!.IsChecked = true;
        Assert.Equal("Beta | Bee" + nl + "Alpha | Ant" + nl, output.Text);

        Click(dialog.GetVisualDescendants().OfType<Button>().First(b => Equals(b.Content, MobileSheetsCompanion.Lang.Resources.copy)));
        Assert.Equal(output.Text, await TopLevel.GetTopLevel(dialog)!.Clipboard!.GetTextAsync());
        dialog.Close();
        System.IO.File.Delete(prefs);
    }

    private static byte[] Int(int value) { var b = new byte[4]; BinaryPrimitives.WriteInt32BigEndian(b, value); return b; }
    private static byte[] Long(long value) { var b = new byte[8]; BinaryPrimitives.WriteInt64BigEndian(b, value); return b; }
    private static byte[] Str(string value)
    {
        var bytes = Encoding.UTF8.GetBytes(value);
        var b = new byte[2 + bytes.Length];
        BinaryPrimitives.WriteUInt16BigEndian(b, (ushort)bytes.Length);
        bytes.CopyTo(b, 2);
        return b;
    }

    // A backup of one song with one sheet file and one audio file: the index, then the entries.
    private static byte[] Backup(byte[] sheet, byte[] audio)
    {
        byte[] Index(long offset) => new[] { Int(BackupDialog.BACKUP_VERSION_6_CODE), Long(BackupDialog.MAGIC_KEY), Int(1),
            Str("Song A"), Int(1), Str("/storage/MobileSheets/a.pdf"), Int(1), Str("/storage/MobileSheets/a.mp3"), Long(offset), Int(0) }
            .SelectMany(b => b).ToArray();
        byte[] index = Index(0);
        return new[] { Index(index.Length), Long(sheet.Length), sheet, Long(audio.Length), audio }.SelectMany(b => b).ToArray();
    }

    // The onImport handler opens BackupExtractor on the chosen .msb; Extract All unpacks every song into
    // its own folder through ExtractProgress, which reports success when done.
    [AvaloniaFact]
    public async Task BackupExtractor_UnpacksEachSongsFilesIntoItsFolder()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string path = Path.Combine(dir, "library.msb");
        System.IO.File.WriteAllBytes(path, Backup(Encoding.UTF8.GetBytes("sheet"), Encoding.UTF8.GetBytes("tune")));
        var extractor = new BackupExtractor(path);
        extractor.Show();
        extractor.FindControl<CheckBox>("cbAudio")!.IsChecked = true;
        Click(extractor.FindControl<Button>("btnExtractAll")!);

        var progress = await WaitFor(() => extractor.OwnedWindows.OfType<ExtractProgress>().FirstOrDefault());
        var done = await WaitFor(() => progress.OwnedWindows.OfType<MessageBoxEx>().FirstOrDefault());
        Assert.Equal("sheet", System.IO.File.ReadAllText(Path.Combine(dir, "library", "Song A", "a.pdf")));
        Assert.Equal("tune", System.IO.File.ReadAllText(Path.Combine(dir, "library", "Song A", "a.mp3")));
        done.Close();
        await WaitFor(() => extractor.IsVisible ? null : extractor);
        Directory.Delete(dir, true);
    }

    // A file that is not a backup (or is cut short) is reported and nothing can be extracted.
    [AvaloniaFact]
    public async Task BackupExtractor_ReportsADamagedBackup()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string path = Path.Combine(dir, "broken.msb");
        System.IO.File.WriteAllBytes(path, Backup(Encoding.UTF8.GetBytes("sheet"), Encoding.UTF8.GetBytes("tune"))[..20]);
        var extractor = new BackupExtractor(path);
        extractor.Show();
        var error = await WaitFor(() => extractor.OwnedWindows.OfType<MessageBoxEx>().FirstOrDefault());
        Assert.False(extractor.FindControl<Button>("btnExtractAll")!.IsEnabled);
        error.Close();
        await WaitFor(() => extractor.IsVisible ? null : extractor);
        Assert.Equal(new[] { "broken.msb" }, Directory.GetFileSystemEntries(dir).Select(Path.GetFileName));
        Directory.Delete(dir, true);
    }

    // File > Restore From Cloud: the unpaid edition gets the message and no restore dialog; only a
    // paid one (set here by the test) opens RestoreDialog.
    [AvaloniaFact]
    public async Task RestoreFromCloud_OpensOnlyForThePaidEdition()
    {
        var window = MobileSheetsCommonApp.Instance.MainWindow ?? new PrimaryWindow();
        window.Show();
        var open = typeof(MainWindow).GetMethod("onRestoreCloudClick", BindingFlags.Instance | BindingFlags.NonPublic)!;
        bool paid = CoreConfig.IsPaid;
        try
        {
            CoreConfig.IsPaid = false;
            open.Invoke(window.mainWindow, new object?[] { null, null });
            var message = await WaitFor(() => window.OwnedWindows.OfType<MessageBoxEx>().FirstOrDefault());
            Assert.Equal("Restore From Cloud", message.Title);
            Assert.Empty(window.OwnedWindows.OfType<RestoreDialog>());
            message.Close();

            CoreConfig.IsPaid = true;
            open.Invoke(window.mainWindow, new object?[] { null, null });
            (await WaitFor(() => window.OwnedWindows.OfType<RestoreDialog>().FirstOrDefault())).Close();
        }
        finally
        {
            CoreConfig.IsPaid = paid;
        }
    }

    // The filter manager lists the saved filters and its delete button removes one from
    // the FilterManager as well as from the list.
    [AvaloniaFact]
    public void FilterManagerWindow_DeletesASavedFilter()
    {
        var manager = new FilterManager(new SongFormatter(), new SongFormatter());
        manager.UserFilters.AddRange(new[] { "Rock", "Jazz" });
        var window = new FilterManagerWindow(manager.UserFilters.ToList(), manager);
        window.Show();
        var list = window.FindControl<ListBox>("FilterListBox")!;
        Click(list.ContainerFromIndex(0)!.GetVisualDescendants().OfType<Button>().First());
        Assert.Equal(new[] { "Jazz" }, manager.UserFilters);
        Assert.Equal(new[] { "Jazz" }, list.Items.Cast<TextEntry>().Select(e => e.Text));
        window.Close();
    }

    // The template picker hands the chosen template (the first until another is picked)
    // and the page count to its caller on OK.
    [AvaloniaFact]
    public void TemplateSelectionDialog_ReturnsTheChosenTemplateAndPageCount()
    {
        (string template, int pages)? chosen = null;
        var dialog = new TemplateSelectionDialog((template, pages) => chosen = (template, pages));
        dialog.Show();
        var list = dialog.FindControl<ListBox>("TemplateList")!;
        list.SelectedIndex = 2;
        dialog.FindControl<UpDownTextBox>("UppDown")!.Value = 3;
        Click(dialog.FindControl<Button>("okButton")!);
        Assert.Equal(("j116985", 3), chosen);
        Assert.True(list.Items.Cast<TemplateItem>().Single(i => i.Selected) == list.Items[2]);
    }
}
