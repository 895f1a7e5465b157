namespace MobileSheetsPro;

/// <summary>
/// Metadata changes held by MobileSheetsCommonApp.MetadataDelta between the editor and the library.
/// </summary>
public class DocumentDeltaSettings
{
}
