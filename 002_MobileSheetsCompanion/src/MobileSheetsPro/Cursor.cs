using Microsoft.Data.Sqlite;

namespace MobileSheetsPro;

/// <summary>
/// Rows of a query in the Android style: MoveToFirst runs the command, MoveToNext steps on, the
/// getters read a column of the current row. A cursor without a command has no rows. Disposing
/// closes the reader and the command.
/// </summary>
public class Cursor : IDisposable
{
    private readonly SqliteCommand _command;
    private SqliteDataReader _reader;

    public Cursor(SqliteCommand command)
    {
        _command = command;
    }

    public bool MoveToFirst()
    {
        if (_command == null)
            return false;
        // A failing query (no such table...) throws here, as Android's query does, for the
        // callers' catch blocks: ReadSongs failing is what makes PopulateLibraryObjects report false.
        _reader?.Dispose();
        _reader = _command.ExecuteReader();
        return _reader.Read();
    }

    public bool MoveToNext() => _reader != null && _reader.Read();

    public bool IsColumnNull(int column) => _reader.IsDBNull(column);

    public int GetInt(int column) => _reader.IsDBNull(column) ? 0 : _reader.GetInt32(column);

    public long GetLong(int column) => _reader.IsDBNull(column) ? 0 : _reader.GetInt64(column);

    public float GetFloat(int column) => _reader.IsDBNull(column) ? 0 : _reader.GetFloat(column);

    public double GetDouble(int column) => _reader.IsDBNull(column) ? 0 : _reader.GetDouble(column);

    public string GetString(int column) => _reader.IsDBNull(column) ? null : _reader.GetString(column);

    public byte[] GetBlob(int column) => _reader.IsDBNull(column) ? null : (byte[])_reader.GetValue(column);

    public void Close()
    {
        _reader?.Dispose();
        _reader = null;
        _command?.Dispose();
    }

    public void Dispose() => Close();
}
