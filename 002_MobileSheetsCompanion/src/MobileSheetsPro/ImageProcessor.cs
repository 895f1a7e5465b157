namespace MobileSheetsPro;

/// <summary>
/// Pixel work on raw 32-bit page bitmaps (4 bytes a pixel, alpha in byte 3).
/// </summary>
public static class ImageProcessor
{
    /// <summary>A pixel whose three colour bytes all exceed this counts as page background.</summary>
    public const int WHITE_ENOUGH = 224;

    /// <summary>
    /// Returns the smallest box holding every non-background pixel, widened by margin pixels on
    /// each side and clamped to the bitmap; Right and Bottom are the last pixel inside. A page with
    /// no content gives the whole page.
    /// </summary>
    public static NRect CalculateAutoCropBounds(byte[] pixels, int width, int height, int margin = 0)
    {
        int left = width, top = height, right = -1, bottom = -1;
        for (int y = 0; y < height; y++)
        {
            int row = y * width * 4;
            for (int x = 0; x < width; x++)
            {
                int idx = row + x * 4;
                if (pixels[idx] <= WHITE_ENOUGH || pixels[idx + 1] <= WHITE_ENOUGH || pixels[idx + 2] <= WHITE_ENOUGH)
                {
                    if (x < left) left = x;
                    if (x > right) right = x;
                    if (y < top) top = y;
                    bottom = y;
                }
            }
        }
        if (right < 0)
            return new NRect(0, 0, width - 1, height - 1);

        return new NRect(Math.Max(0, left - margin), Math.Max(0, top - margin),
                         Math.Min(width - 1, right + margin), Math.Min(height - 1, bottom + margin));
    }

    /// <summary>
    /// Tints the page background with the chosen page colour tone (DisplayConfig.PageColorTone).
    /// </summary>
    public static void AdjustColorTone(byte[] pixels, int width, int height)
    {
        int color;
        switch (DisplayConfig.PageColorTone)
        {
            case DisplayConfig.PAGE_COLOR_TONE_SEPIA: color = DisplayConfig.Sepia; break;
            case DisplayConfig.PAGE_COLOR_TONE_GRAY: color = DisplayConfig.Gray; break;
            case DisplayConfig.PAGE_COLOR_TONE_COOL: color = DisplayConfig.Cool; break;
            case DisplayConfig.PAGE_COLOR_TONE_CUSTOM: color = DisplayConfig.CustomColorTone; break;
            default: return;
        }
        BitmapData.Shade(pixels, width, height, color & 0xFFFFFF);
    }
}
