using System.Globalization;
using System.Text;
using Avalonia.Platform.Storage;

namespace MobileSheetsPro;

public static class CommonUtils
{
    public static bool CvTryParseInt(string value, out int result)
    {
        return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
    }

    /// <summary>
    /// Prepares text for sorting and matching: trimmed, and with accents removed when normalize is set.
    /// </summary>
    public static string FixString(string str, bool normalize)
    {
        str = str.Trim();
        if (!normalize)
            return str;
        var sb = new StringBuilder(str.Length);
        foreach (char c in SafeNormalize(str, NormalizationForm.FormD))
        {
            if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                sb.Append(c);
        }
        return SafeNormalize(sb.ToString(), NormalizationForm.FormC);
    }

    /// <summary>Normalizes, leaving text that holds invalid code points as it is.</summary>
    public static string SafeNormalize(string str, NormalizationForm form)
    {
        try
        {
            return str.Normalize(form);
        }
        catch (ArgumentException)
        {
            return str;
        }
    }

    /// <summary>The item's path on the local disk, or "" when it has none.</summary>
    public static string LocalPath(IStorageItem item)
    {
        return item?.TryGetLocalPath() ?? "";
    }

    public static string GetFileName(string path)
    {
        return Path.GetFileName(path);
    }
}
