namespace MobileSheetsPro
{
    /// <summary>
    /// Name of the general preference document UpdateDialog reads its language from.
    /// </summary>
    public static class PreferenceMGR
    {
        public const string GENERAL_PREFERENCES = "GENERAL_PREFERENCES";
    }
}
