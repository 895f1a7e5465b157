using System.Globalization;
using System.Text;
using Avalonia.Platform.Storage;
using Avalonia.Controls;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsPro;

public static class CommonUtils
{
    /// <summary>
    /// Shows a modal message box over window with an OK button and waits until it is closed.
    /// </summary>
    public static async Task ShowDialog(Window window, string title, string message)
    {
        var messageBox = MessageBoxEx.Create(title, message);
        messageBox.SetPositiveButton(StringLoader.Get("okText"), null);
        messageBox.HideNegativeButton();
        await messageBox.ShowDialog(window);
    }

    public static void HideMinimizeAndMaximizeButtons(Window window)
    {
        window.CanMinimize = false;
        window.CanMaximize = false;
    }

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
