namespace MobileSheetsPro;

/// <summary>
/// Constants of the storage layer the importer names.
/// </summary>
public static class Constant
{
    public static class StorageDirectory
    {
        public const string AndroidLocal = "AndroidLocal";
    }
}
