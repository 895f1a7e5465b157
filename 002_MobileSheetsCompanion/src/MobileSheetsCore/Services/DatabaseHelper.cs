namespace MobileSheetsCore.Services;

/// <summary>
/// Where the app keeps its data files (the library database, logs).
/// </summary>
public static class DatabaseHelper
{
    public static string GetAppDataPath() => MobileSheetsPro.StorageConfig.AppDir;
}
