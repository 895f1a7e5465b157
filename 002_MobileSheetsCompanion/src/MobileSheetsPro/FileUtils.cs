namespace MobileSheetsPro;

public static class FileUtils
{
}
