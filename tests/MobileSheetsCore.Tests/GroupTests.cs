using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using Xunit;

namespace MobileSheetsCore.Tests;

// Group helpers (GroupListManager's new-group button, LibraryUtils' deletes) on a LibraryDataManager
// whose custom-group table the test creates (the real DDL is hidden).
public class GroupTests : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), "msgroups-" + Guid.NewGuid().ToString("N") + ".db");
    private readonly LibraryDataManager _ldm = new LibraryDataManager(0, null);

    public GroupTests()
    {
        Assert.True(_ldm.GetDatabase().OpenOrCreateDatabase(_path, DatabaseManager.DB_VERSION));
        _ldm.GetDatabase().ExecSQL($"CREATE TABLE {CustomTable.Table}({CustomTable.Id} INTEGER PRIMARY KEY, {CustomTable.Name} TEXT, {CustomTable.SongId} INTEGER, " +
            $"{(global::j.a(51189))} INTEGER, {(global::j.a(51177))} INTEGER, {(global::j.a(51100))} INTEGER)");
    }

    public void Dispose()
    {
        _ldm.CloseDB();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        System.IO.File.Delete(_path);
    }

    private List<string> Names()
    {
        var names = new List<string>();
        using var cursor = _ldm.GetDatabase().Query(CustomTable.Table, new[] { CustomTable.Name }, null, null, null, null, CustomTable.Name);
        if (cursor.MoveToFirst())
            do names.Add(cursor.GetString(0)); while (cursor.MoveToNext());
        return names;
    }

    private static void Click(Button button)
    {
        button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
    }

    // New group from an input box's choice dialog: the name typed in GroupNameDialog becomes a stored
    // group, is entered in the box and the caller hears of it.
    [AvaloniaFact]
    public async Task NewButton_CreatesGroupAndEntersItInTheBox()
    {
        var box = new AutoCompleteMultiInputBox { Width = 300 };
        var window = new Window { Content = box };
        window.Show();
        var input = new MultiInputBox(box, window);
        input.SetItems(new List<string>(), new List<string>());
        int created = 0;
        input.NewButtonHandler = new NewGroupHandler<CustomGroup>(CustomGroup._dbList, SongGroup.GROUP_ID_CUSTOM_GROUP, _ldm, () => created++);
        var choices = new MultiChoiceDialog(new string[0], new bool[0], input, input, input);
        _ = choices.ShowDialog(window);

        var clicked = input.OnNewItemClicked(choices);
        var nameDialog = choices.OwnedWindows.OfType<GroupNameDialog>().Single();
        nameDialog.FindControl<TextBox>("groupName")!.Text = "Hymns";
        Click(nameDialog.FindControl<Button>("okButton")!);
        await clicked;

        Assert.Equal(new[] { "Hymns" }, Names());
        Assert.NotNull(_ldm.FindSongGroup(CustomGroup._dbList, "Hymns", SongGroup.GROUP_ID_CUSTOM_GROUP));
        Assert.Equal(new List<string> { "Hymns" }, input.GetValues());
        Assert.Equal(1, created);
    }

    // One failed delete rolls back the whole batch (the group deleted before it is kept) and an error
    // dialog is shown over the owner.
    [AvaloniaFact]
    public async Task DeleteSongGroups_FailureRollsBackAndReports()
    {
        var a = _ldm.AddNewGroup("A", SongGroup.GROUP_ID_CUSTOM_GROUP);
        var b = _ldm.AddNewGroup("B", SongGroup.GROUP_ID_CUSTOM_GROUP);
        var owner = new Window();
        owner.Show();

        var deleting = LibraryUtils.DeleteSongGroups(_ldm, new List<SongGroup> { a, b }, (m, g) => g == a && m.DeleteSongGroup(g), owner);
        Assert.False(_ldm.GetDatabase().InTransaction);
        Assert.Equal(new[] { "A", "B" }, Names());
        var error = owner.OwnedWindows.OfType<MessageBoxEx>().Single();
        error.Close();
        await deleting;
    }
}
