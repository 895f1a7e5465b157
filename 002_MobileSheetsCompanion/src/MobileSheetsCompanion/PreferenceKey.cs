namespace MobileSheetsCompanion
{
    /// <summary>
    /// The library list's preference document and keys (text size, row height) the settings menus write and
    /// the main view reads at start. Each value is spelled like its name.
    /// </summary>
    public static class PreferenceKey
    {
        public const string PREFERENCES = "PREFERENCES";
        public const string LIBRARY_LIST_VIEW_TEXT_SIZE = "LIBRARY_LIST_VIEW_TEXT_SIZE";
        public const string LIBRARY_GRID_TEXT_SIZE = "LIBRARY_GRID_TEXT_SIZE";
    }

    /// <summary>The row-height keys in the PreferenceKey.PREFERENCES document.</summary>
    public static class Setting
    {
        public const string custom_rowheight = "custom_rowheight";
        public const string grid_rowheight = "grid_rowheight";
    }

    /// <summary>The texts of the custom row-height prompt (resource keys).</summary>
    public static class Prompts
    {
        public const string custom_rowheight = "custom_rowheight";
        public const string custom_rowheight_prompt = "custom_rowheight_prompt";
    }
}
