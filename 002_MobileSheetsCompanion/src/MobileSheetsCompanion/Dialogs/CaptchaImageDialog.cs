using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs;

/// <summary>The library file actions the database menu asks for (the codes FilesTransfer reports back).</summary>
public static class CaptchaImageDialog
{
    public const int ACTION_RENAME = FilesTransfer.ACTION_RENAME_FILE;
    public const int ACTION_CLONE = FilesTransfer.ACTION_CLONE_FILE;
    public const int ACTION_MERGE = FilesTransfer.ACTION_MERGE_FILE;
}
