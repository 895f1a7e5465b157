namespace MobileSheetsPro;

/// <summary>
/// An insert, update or delete recorded by SQLiteDatabase while CacheCommands is on, to be
/// replayed on the tablet.
/// </summary>
public class CachedSqlCommand
{
    /// <summary>Sent as an int, so the order stays.</summary>
    public enum SqlType
    {
        Insert,
        Update,
        Delete
    }

    public SqlType CommandType { get; }
    public string Table { get; set; }
    public List<string> Keys { get; } = new List<string>();
    public List<object> Values { get; } = new List<object>();
    public string Where { get; set; }
    public List<object> WhereArgs { get; } = new List<object>();
    public long InsertedId { get; set; } = -1;

    public CachedSqlCommand(SqlType type)
    {
        CommandType = type;
    }
}
