/*
 * Exercises the SQLiteDatabase wrapper on a throwaway file, then the app's own library load. In
 * the first class the constructor opens a new file at version 61 and creates a songs table, and
 * Dispose closes it and deletes the file, so each test starts empty. Add and Titles wrap insert
 * and query. The second class loads the real library path through a recording listener and deletes
 * the file only if the test made it.
 */
using Avalonia.Headless.XUnit;
using MobileSheetsPro;
using Xunit;

namespace MobileSheetsCore.Tests;

// The SQLiteDatabase wrapper on a table the test creates, and the command cache kept for the tablet.
public class DatabaseTests : IDisposable
{
    /// <summary>
    /// A GUID in the name keeps concurrently running tests from sharing a file.
    /// </summary>
    private readonly string _path = Path.Combine(Path.GetTempPath(), "msdb-" + Guid.NewGuid().ToString("N") + ".db");
    private readonly SQLiteDatabase _db = new SQLiteDatabase();

    public DatabaseTests()
    {
        // The version passed here is what GetVersion reads back in the first test.
        Assert.True(_db.OpenOrCreateDatabase(_path, 61));
        _db.ExecSQL("CREATE TABLE songs(_id INTEGER PRIMARY KEY, title TEXT, rating INTEGER)");
    }

    public void Dispose()
    {
        _db.Close();
        // Pooled connections can keep the file open, so the delete could fail without clearing the
        // pools first.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        System.IO.File.Delete(_path);
    }

    private long Add(string title, int rating)
    {
        var values = new ContentValues();
        values.Put("title", title);
        values.Put("rating", rating);
        // Insert returns the new row's id, which the tests then use as the _id argument for update
        // and delete.
        return _db.Insert("songs", null, values);
    }

    /// <summary>
    /// Rows come back ordered by title as "title:rating"; a null where returns every row.
    /// </summary>
    private List<string> Titles(string where = null, object[] args = null)
    {
        var titles = new List<string>();
        using var cursor = _db.Query("songs", new[] { "title", "rating" }, where, args, null, null, "title");
        // MoveToFirst is false when no row matches, so an empty table gives an empty list.
        if (cursor.MoveToFirst())
        {
            do titles.Add(cursor.GetString(0) + ":" + cursor.GetInt(1)); while (cursor.MoveToNext());
        }
        return titles;
    }

    [Fact]
    public void QueryInsertUpdateDelete()
    {
        Assert.Equal(61, _db.GetVersion());
        long id = Add("Blue", 3);
        Add("Alpha", 5);
        // Alpha comes first although it was inserted second, because Titles orders by title.
        Assert.Equal(new[] { "Alpha:5", "Blue:3" }, Titles());

        var values = new ContentValues();
        values.Put("rating", 4);
        // Update and Delete return the number of affected rows, which is 1 here because _id
        // matches one row.
        Assert.Equal(1, _db.Update("songs", values, "_id=?", new object[] { id }));
        Assert.Equal(new[] { "Blue:4" }, Titles("rating=?", new object[] { 4 }));

        Assert.Equal(1, _db.Delete("songs", "_id=?", new object[] { id }));
        Assert.Equal(new[] { "Alpha:5" }, Titles());
    }

    [Fact]
    public void Transaction_CommitsOnlyWhenMarkedSuccessful()
    {
        // Ending a transaction without SetTransactionSuccessful rolls it back, so "Dropped" never
        // reaches the table.
        _db.BeginTransaction();
        Add("Dropped", 1);
        _db.EndTransaction();
        _db.BeginTransaction();
        Add("Kept", 2);
        _db.SetTransactionSuccessful();
        _db.EndTransaction();
        Assert.Equal(new[] { "Kept:2" }, Titles());
    }

    [Fact]
    public void CachedCommands_RecordInsertUpdateDelete_WithAndWithoutWhere()
    {
        // Once caching is on, each insert, update and delete is recorded in order, with its
        // arguments.
        _db.CacheCommands = true;
        long id = Add("Cached", 1);
        var values = new ContentValues();
        values.Put("rating", 2);
        _db.Update("songs", values, "_id=?", new object[] { id });
        // A null where updates every row; the cached command keeps an empty where and an empty
        // argument list.
        _db.Update("songs", values, null, null);
        _db.Delete("songs", "_id=?", new object[] { id });
        // Deleting with a null where empties the table, which the last assertion checks.
        _db.Delete("songs", null, null);

        var cmds = _db.CachedCommands;
        Assert.Equal(new[] { CachedSqlCommand.SqlType.Insert, CachedSqlCommand.SqlType.Update, CachedSqlCommand.SqlType.Update,
            CachedSqlCommand.SqlType.Delete, CachedSqlCommand.SqlType.Delete }, cmds.Select(c => c.CommandType));
        Assert.Equal(id, cmds[0].InsertedId);
        // Values are kept in Put order: title first, then rating.
        Assert.Equal(new object[] { "Cached", 1 }, cmds[0].Values);
        Assert.Equal(new[] { "rating" }, cmds[1].Keys);
        Assert.Equal("_id=?", cmds[1].Where);
        Assert.Equal(new object[] { id }, cmds[1].WhereArgs);
        Assert.True(string.IsNullOrEmpty(cmds[2].Where));
        Assert.Empty(cmds[2].WhereArgs);
        Assert.Equal(new object[] { id }, cmds[3].WhereArgs);
        Assert.Empty(cmds[4].WhereArgs);
        Assert.Empty(Titles());
    }
}

// Opening the library as MobileSheetsCommonApp.LoadDatabase does. The new file is created at
// DB_VERSION and OnCreate runs the schema script, whose statements are hidden (DatabaseCreator.cs:24),
// so the listener hears CreateStarted and then the code's own failure report, CreateFinished(false);
// populating then finds no song table and reports false (LoadDatabase's "library_load_failed" message).
[Collection("Library")]
public class DatabaseOpenTests
{
    /// <summary>
    /// Logs each callback as a string so the test can compare the whole sequence; Finished
    /// completes on LoadingFinished, and a second LoadingFinished would throw because SetResult
    /// accepts only one result.
    /// </summary>
    private class RecordingListener : DatabaseManager.ProgressListener
    {
        public readonly List<string> Calls = new();
        public Task CreateStarted() { Calls.Add("CreateStarted"); return Task.CompletedTask; }
        public Task CreateFinished(bool successful) { Calls.Add("CreateFinished:" + successful); return Task.CompletedTask; }
        public Task UpgradeStarted() { Calls.Add("UpgradeStarted"); return Task.CompletedTask; }
        public Task UpgradeFinished(bool successful) { Calls.Add("UpgradeFinished:" + successful); return Task.CompletedTask; }
        public Task LoadingSongs() { Calls.Add("LoadingSongs"); return Task.CompletedTask; }
        public readonly TaskCompletionSource Finished = new();
        public Task LoadingFinished() { Calls.Add("LoadingFinished"); Finished.SetResult(); return Task.CompletedTask; }
    }

    // Opening the library as the program starts it: LoadDatabase returns at once and the listener hears
    // LoadingFinished on a pool thread. The DDL is hidden, so creation reports failure.
    [AvaloniaFact]
    public async Task LoadDatabase_ListenerHearsTheCreateFailureThenLoadingFinished()
    {
        string path = DatabaseManager.GetDatabasePath();
        // Recorded so that the finally block deletes the library file only when this test created
        // it.
        bool existed = System.IO.File.Exists(path);
        var listener = new RecordingListener();
        var app = MobileSheetsCommonApp.Instance;
        try
        {
            await app.LoadDatabase(listener);
            // The 30 s limit makes a load that never finishes fail the test instead of hanging it.
            await listener.Finished.Task.WaitAsync(TimeSpan.FromSeconds(30));
            Assert.Equal(new[] { "CreateStarted", "CreateFinished:False", "LoadingSongs", "LoadingFinished" }, listener.Calls);
            Assert.Equal(DatabaseManager.DB_VERSION, app.Ldm.GetDatabase().GetVersion());
            Assert.False(app.Ldm.GetDatabase().InTransaction);
            Assert.NotNull(app.FilterManager);
        }
        finally
        {
            // Ldm may still be null if loading failed before it was set, hence the
            // null-conditional call.
            app.Ldm?.CloseDB();
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            if (!existed)
                System.IO.File.Delete(path);
        }
    }
}
