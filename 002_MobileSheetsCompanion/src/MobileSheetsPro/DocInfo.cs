namespace Utility
{
    /// <summary>
    /// Names of the preference documents the dialogs keep their own settings in.
    /// </summary>
    public static class DocInfo
    {
        public const string GenerateSongListSettings = "GenerateSongListSettings";
    }
}
