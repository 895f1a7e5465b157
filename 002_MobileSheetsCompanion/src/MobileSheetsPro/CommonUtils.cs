using System.Globalization;
using System.Text;

namespace MobileSheetsPro;

public static class CommonUtils
{
    /// <summary>
    /// Java-style substring from begin up to (not including) end, clamped to the string.
    /// </summary>
    public static string SubstringEx(string str, int begin, int end)
    {
        if (str == null)
            return null;
        begin = Math.Max(0, Math.Min(begin, str.Length));
        end = Math.Max(begin, Math.Min(end, str.Length));
        return str.Substring(begin, end - begin);
    }

    public static string Substring(StringBuilder sb, int begin, int end) => sb.ToString(begin, end - begin);

    public static void Delete(StringBuilder sb, int begin, int end) => sb.Remove(begin, end - begin);

    public static bool AreEqual(double a, double b) => Math.Abs(a - b) < 1e-6;

    /// <summary>
    /// Equal when the two values match to the given number of decimal places.
    /// </summary>
    public static bool AreEqual(double a, double b, int places) => Math.Abs(a - b) < Math.Pow(10, -places);

    public static int Limit(int value, int min, int max) => Math.Max(min, Math.Min(max, value));

    public static int SafeParseInt(string str, int defaultValue) =>
        int.TryParse(str?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;

    public static float SafeParseFloat(string str, float defaultValue) =>
        float.TryParse(str?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;

    public static double SafeParseDouble(string str, double defaultValue) =>
        double.TryParse(str?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : defaultValue;

    public static string GetFileName(string path) => Path.GetFileName(path);

    /// <summary>
    /// The file extension without its dot, or "" when there is none.
    /// </summary>
    public static string GetExtension(string path) => Path.GetExtension(path ?? "").TrimStart('.');

    public static bool CvTryParseInt(string str, out int value) =>
        int.TryParse(str?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);

    /// <summary>
    /// An unsigned colour literal as the signed int the colour helpers take.
    /// </summary>
    public static int ui(uint value) => unchecked((int)value);
}
