namespace MobileSheetsPro;

/// <summary>The file type codes (FilePath.FILE_TYPE_*) under the names the swap code uses.</summary>
public static class FileType
{
    public const int Image = FilePath.FILE_TYPE_IMAGE;
    public const int Pdf = FilePath.FILE_TYPE_PDF;
    public const int Text = FilePath.FILE_TYPE_TEXT;
    public const int ChordPro = FilePath.FILE_TYPE_CHORD_PRO;
    public const int Word = FilePath.FILE_TYPE_WORD;
    public const int Tiff = FilePath.FILE_TYPE_TIFF;
    public const int OpenSong = FilePath.FILE_TYPE_OPENSONG;
}
