using Ude;

namespace MobileSheetsPro;

/// <summary>
/// Looks up localized text; any failure gives an empty string instead of throwing.
/// </summary>
public static class StringLoader
{
    /// <summary>Whether the interface language is written right to left.</summary>
    public static bool supportsRtl => System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;

    /// <summary>
    /// Returns the string with the specified key.
    /// </summary>
    /// <param name="key">The key of the string</param>
    /// <returns>The localized string</returns>
    public static string Get(string key)
    {
        try
        {
            var str = MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString(key, MobileSheetsCompanion.Lang.Resources.Culture) ?? "";
            // A value of the form "@string/key" refers to another key; the 8-character prefix is
            // stripped and the lookup is repeated. A cycle of such references recurses without
            // limit.
            if (str.StartsWith("@string/"))
            {
                return Get(str.Substring(8));
            }
            return str;
        }
        catch (Exception)
        {
            return "";
        }
    }

    /// <summary>
    /// Stand-in for the hidden string table read by number: returns the token "StringLoader" + id
    /// (as the stubs/StringTables stand-ins do), never a text.
    /// </summary>
    public static string Get(int id) => "StringLoader" + id;

    /// <summary>
    /// Returns the string with the specified key.
    /// </summary>
    /// <param name="key">The key of the string</param>
    /// <param name="args"> string formatting args</param>
    /// <returns>The localized string</returns>
    public static string Get(string key, params object[] args)
    {
        try
        {
            string str;
            if (args != null && args.Length > 0)
            {
                // Formatting is applied before the reference check, so args are not applied to the
                // text of a referenced key.
                str = string.Format(MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString(key, MobileSheetsCompanion.Lang.Resources.Culture) ?? "", args);
            }
            else
            {
                str = MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString(key, MobileSheetsCompanion.Lang.Resources.Culture) ?? "";
            }

            if (str.StartsWith("@string/"))
            {
                str = Get(str.Substring(8));
            }
            return str;
        }
        catch (Exception)
        {
            return "";
        }
    }

    public static string AsResource(this string str)
    {
        return Get(str);
    }

    public static string AsResource(this string str, params object[] args)
    {
        return Get(str, args);
    }

    /// <summary>
    /// Arrays are stored as key_size plus key_0 … key_{size-1}; for example size "3" reads key_0,
    /// key_1 and key_2. A missing or unparsable size returns null.
    /// </summary>
    public static string[] GetArray(string key)
    {
        var arrayKey = key + "_";
        // The resources hold an array's length under key_count.
        var sizeKey = arrayKey + "count";

        var size = Get(sizeKey);
        if (string.IsNullOrEmpty(size))
        {
            return null;
        }

        if (!CommonUtils.CvTryParseInt(size, out var s))
        {
            return null;
        }

        var arr = new string[s];

        for (var i = 0; i < s; ++i)
        {
            arr[i] = Get(arrayKey + i);
        }

        return arr;
    }

    public static List<string> GetList(string key)
    {
        var arrayKey = key + "_";
        // The resources hold an array's length under key_count.
        var sizeKey = arrayKey + "count";

        var size = Get(sizeKey);
        if (string.IsNullOrEmpty(size))
        {
            return null;
        }

        if (!CommonUtils.CvTryParseInt(size, out var s))
        {
            return null;
        }

        var arr = new List<string>(s);

        for (var i = 0; i < s; ++i)
        {
            arr.Add(Get(arrayKey + i));
        }

        return arr;
    }

    public static string GetQuantity(string key, int quantity, params object[] args)
    {
        try
        {
            var keyQuantity = "";

            // Plus or minus one uses the "_Single" key and any other nonzero count uses "_Plural",
            // so GetQuantity("x", 5) reads "x_Plural".
            if (quantity == 1 || quantity == -1)
            {
                keyQuantity = "_Single";
            }
            else if (quantity > 1 || quantity < -1)
            {
                keyQuantity = "_Plural";
            }
            else if (quantity == 0)
            {
                //if zero then follow rule based on locale
                if (CoreConfig.Locale.TwoLetterISOLanguageName.Equals("en", StringComparison.OrdinalIgnoreCase) || CoreConfig.Locale.TwoLetterISOLanguageName.Equals("en", StringComparison.OrdinalIgnoreCase))
                { //if language uses corresponding rule for 0 with positive integers.
                    keyQuantity = "_Single";
                }
                else
                {
                    keyQuantity = "_Plural";
                }
            }

            string str;
            if (args != null && args.Length > 0)
            {
                str = string.Format(MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString(key + keyQuantity, MobileSheetsCompanion.Lang.Resources.Culture) ?? "", args);
            }
            else
            {
                str = MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString(key + keyQuantity, MobileSheetsCompanion.Lang.Resources.Culture) ?? "";
            }

            if (str.StartsWith("@string/"))
            {
                str = Get(str.Substring(8));
            }
            return str;
        }
        catch (Exception)
        {
            return "";
        }
    }
}
