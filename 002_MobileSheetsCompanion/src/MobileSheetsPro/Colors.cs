using Avalonia.Media;
using SkiaSharp;

namespace MobileSheetsPro;

/// <summary>
/// Android-style colours: one int holding ARGB (0xAARRGGBB), with helpers to turn them into Skia
/// and Avalonia colours and back.
/// </summary>
public static class Colors
{
    public const int BLACK = unchecked((int)0xFF000000);
    public const int WHITE = unchecked((int)0xFFFFFFFF);
    public const int RED = unchecked((int)0xFFFF0000);
    public const int BLUE = unchecked((int)0xFF0000FF);
    public const int YELLOW = unchecked((int)0xFFFFFF00);
    public const int TRANSPARENT = 0;
    public const int BLUE500 = unchecked((int)0xFF2196F3);
    public const int TintColor = BLUE500;

    // Avalonia's named colours, for the files of this namespace that mean those.
    public static Color Gray => Avalonia.Media.Colors.Gray;
    public static Color Green => Avalonia.Media.Colors.Green;

    public static SKColor SKColorFromInt(int color) => new SKColor(unchecked((uint)color));

    public static SKColor SKColorFromInt(int color, int alpha) => SKColorFromInt(SetAlpha(alpha, color));

    public static SKColor SKColorFromArgb(int a, int r, int g, int b) => new SKColor((byte)r, (byte)g, (byte)b, (byte)a);

    public static int SetAlpha(int alpha, int color) => (color & 0x00FFFFFF) | ((alpha & 0xFF) << 24);

    public static int IntFromColor(SKColor color) => unchecked((int)(uint)color);

    public static int IntFromColor(Color color) => unchecked((int)color.ToUInt32());

    public static Color ColorFromInt(int color) => Color.FromUInt32(unchecked((uint)color));

    public static Color ColorFromInt(uint color) => Color.FromUInt32(color);

    public static SolidColorBrush BrushFromInt(int color) => new SolidColorBrush(ColorFromInt(color));

    public static SolidColorBrush BrushFromInt(uint color) => new SolidColorBrush(ColorFromInt(color));

    /// <summary>
    /// Inverts the red, green and blue parts and keeps the alpha.
    /// </summary>
    public static int InvertColor(int color) => color ^ 0x00FFFFFF;

    /// <summary>
    /// Parses "#RGB", "#RRGGBB", "#AARRGGBB" or a colour name; an unknown value gives BLACK.
    /// </summary>
    public static int ParseColor(string value)
    {
        if (value != null && Color.TryParse(value.Trim(), out Color c))
            return IntFromColor(c);
        return BLACK;
    }
}
