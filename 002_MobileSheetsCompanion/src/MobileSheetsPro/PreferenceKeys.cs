namespace Utility
{
    /// <summary>The names of the preference documents (see PreferenceDocument).</summary>
    public static class PreferenceKeys
    {
        public const string BatchDocument = "BatchDocument";
    }
}
