namespace MobileSheetsPro
{
    /// <summary>
    /// StringLoader keys of the backup-extraction messages. Each value is spelled like its name.
    /// </summary>
    public static class StrConstants
    {
        public const string ErrorFileExtraction = "ErrorFileExtraction";
        public const string ErrorFileExtractionDetails = "ErrorFileExtractionDetails";
        public const string ExtractionSuccessMsg = "ExtractionSuccessMsg";
        public const string ExtractionSuccessTitle = "ExtractionSuccessTitle";
    }
}
