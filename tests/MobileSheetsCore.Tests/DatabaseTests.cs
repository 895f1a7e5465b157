using MobileSheetsPro;
using Xunit;

namespace MobileSheetsCore.Tests;

// D2: the SQLiteDatabase wrapper on a table the test creates, and the command cache kept for the tablet.
public class DatabaseTests : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), "msdb-" + Guid.NewGuid().ToString("N") + ".db");
    private readonly SQLiteDatabase _db = new SQLiteDatabase();

    public DatabaseTests()
    {
        Assert.True(_db.OpenOrCreateDatabase(_path, 61));
        _db.ExecSQL("CREATE TABLE songs(_id INTEGER PRIMARY KEY, title TEXT, rating INTEGER)");
    }

    public void Dispose()
    {
        _db.Close();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        System.IO.File.Delete(_path);
    }

    private long Add(string title, int rating)
    {
        var values = new ContentValues();
        values.Put("title", title);
        values.Put("rating", rating);
        return _db.Insert("songs", null, values);
    }

    private List<string> Titles(string where = null, object[] args = null)
    {
        var titles = new List<string>();
        using var cursor = _db.Query("songs", new[] { "title", "rating" }, where, args, null, null, "title");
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
        Assert.Equal(new[] { "Alpha:5", "Blue:3" }, Titles());

        var values = new ContentValues();
        values.Put("rating", 4);
        Assert.Equal(1, _db.Update("songs", values, "_id=?", new object[] { id }));
        Assert.Equal(new[] { "Blue:4" }, Titles("rating=?", new object[] { 4 }));

        Assert.Equal(1, _db.Delete("songs", "_id=?", new object[] { id }));
        Assert.Equal(new[] { "Alpha:5" }, Titles());
    }

    [Fact]
    public void Transaction_CommitsOnlyWhenMarkedSuccessful()
    {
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
        _db.CacheCommands = true;
        long id = Add("Cached", 1);
        var values = new ContentValues();
        values.Put("rating", 2);
        _db.Update("songs", values, "_id=?", new object[] { id });
        _db.Update("songs", values, null, null);
        _db.Delete("songs", "_id=?", new object[] { id });
        _db.Delete("songs", null, null);

        var cmds = _db.CachedCommands;
        Assert.Equal(new[] { CachedSqlCommand.SqlType.Insert, CachedSqlCommand.SqlType.Update, CachedSqlCommand.SqlType.Update,
            CachedSqlCommand.SqlType.Delete, CachedSqlCommand.SqlType.Delete }, cmds.Select(c => c.CommandType));
        Assert.Equal(id, cmds[0].InsertedId);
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

// D1 (as far as it runs here): a new library file is created at DB_VERSION and the schema
// script runs; its statements are hidden, so the first one fails. OnCreate reports that
// failure to the listener as CreateFinished(false).
public class DatabaseCreateTests
{
    [Fact]
    public void NewDatabase_CreateStopsAtTheHiddenSchema()
    {
        string path = Path.Combine(Path.GetTempPath(), "mscreate-" + Guid.NewGuid().ToString("N") + ".db");
        var db = new SQLiteDatabase();
        try
        {
            Assert.True(db.OpenOrCreateDatabase(path, 61));
            Assert.Equal(61, db.GetVersion());
            var error = Assert.Throws<Microsoft.Data.Sqlite.SqliteException>(() => DatabaseCreator.Create(db));
            Assert.Contains("syntax error", error.Message);
            Assert.True(db.InTransaction);
            db.EndTransaction();
        }
        finally
        {
            db.Close();
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            System.IO.File.Delete(path);
        }
    }
}
