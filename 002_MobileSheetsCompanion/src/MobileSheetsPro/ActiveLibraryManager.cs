namespace MobileSheetsPro;

/// <summary>Which library database file the program opens: one of the .db files beside the library database.</summary>
public static class ActiveLibraryManager
{
    /// <summary>Makes the database file at path the one the library loads from.</summary>
    public static Task SwitchLibrary(string path)
    {
        DatabaseManager.SetDatabaseFileName(Path.GetFileName(path));
        return Task.CompletedTask;
    }
}

public abstract partial class DatabaseManager
{
    public static void SetDatabaseFileName(string fileName)
    {
        _dbFileName = fileName;
    }
}
