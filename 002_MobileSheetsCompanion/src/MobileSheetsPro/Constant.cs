namespace MobileSheetsPro;

/// <summary>
/// Constants of the storage layer the importer names.
/// </summary>
public static class Constant
{
    // The preference document and keys of the save-as-new-song options.
    public const string IKEY_NEW_SONG_OPTIONS = "new_song_options";
    public const string PKEY_COPY_METADATA = "copy_metadata";
    public const string PKEY_COPY_ANNOTATIONS = "copy_annotations";
    public const string PKEY_LOAD_AFTER_CREATE = "load_after_create";
    public const string PKEY_EDIT_AFTER_CREATE = "edit_after_create";

    public static class StorageDirectory
    {
        public const string AndroidLocal = "AndroidLocal";
    }
}
