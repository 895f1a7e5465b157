using System;
using Avalonia;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using SkiaSharp;

namespace MobileSheetsPro;

public static partial class SkiaExtensions
{
    /// <summary>
    /// Copies the bitmap's pixels into an Avalonia bitmap an Image control can show.
    /// </summary>
    public static WriteableBitmap ToAvaloniaImage(this SKBitmap bitmap)
    {
        var result = new WriteableBitmap(new PixelSize(bitmap.Width, bitmap.Height), new Vector(96, 96), PixelFormat.Bgra8888, AlphaFormat.Premul);
        using (var locked = result.Lock())
        {
            System.Runtime.InteropServices.Marshal.Copy(bitmap.Bytes, 0, locked.Address, Math.Min(bitmap.ByteCount, locked.RowBytes * bitmap.Height));
        }
        return result;
    }

    // Android RectF.set: left, top, right, bottom.
    public static void Set(ref this SKRect rect, float left, float top, float right, float bottom)
    {
        rect = new SKRect(left, top, right, bottom);
    }
}
