namespace MobileSheetsPro;

public static class FileUtils
{
    /// <summary>A folder of the given name in the user's home, used when no special folder is available.</summary>
    public static string GetAppFolder(string name)
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), name);
    }
}
