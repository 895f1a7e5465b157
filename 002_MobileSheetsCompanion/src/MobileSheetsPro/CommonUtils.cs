namespace MobileSheetsPro;

public static class CommonUtils
{
}
