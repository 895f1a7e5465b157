namespace MobileSheetsCompanion.Core.Managers
{
    /// <summary>
    /// The application name WhatsNewDialog opens its preference document under.
    /// </summary>
    public static class MobileSheetsConfig
    {
        public const string AppName = "MobileSheetsCompanion";
    }
}
