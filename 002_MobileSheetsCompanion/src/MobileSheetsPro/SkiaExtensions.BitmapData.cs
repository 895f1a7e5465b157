using SkiaSharp;

namespace MobileSheetsPro;

// The SkiaExtensions helper over BitmapData, built with BitmapData.
public static partial class SkiaExtensions
{
    /// <summary>
    /// A bitmap of the pixel data's size holding its pixels.
    /// </summary>
    public static SKBitmap CreateFromBytes(this BitmapData data)
    {
        return CreateBitmap(data.RawData, data.Width, data.Height, false);
    }
}
