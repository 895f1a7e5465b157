using System;
using System.Runtime.InteropServices;
using SkiaSharp;
using Svg;

namespace MobileSheetsPro;

/// <summary>
/// Small Skia helpers the renderers share: bitmaps from raw pixel bytes, text measuring and
/// drawing, and the size of a loaded SVG page.
/// </summary>
public static partial class SkiaExtensions
{
    /// <summary>
    /// Builds a bitmap from 32-bit pixels in the platform's colour order (as SKBitmap.Bytes gives).
    /// </summary>
    public static SKBitmap CreateBitmap(byte[] bytes, int width, int height, bool opaque)
    {
        var bitmap = new SKBitmap(width, height, opaque);
        Marshal.Copy(bytes, 0, bitmap.GetPixels(), Math.Min(bytes.Length, bitmap.ByteCount));
        bitmap.NotifyPixelsChanged();
        return bitmap;
    }

    /// <summary>
    /// The bounds of the text as drawn at the origin (top is negative, above the baseline).
    /// </summary>
    public static SKRect MeasureSize(this SKPaint paint, string text)
    {
        SKRect bounds = new SKRect();
        paint.MeasureText(text ?? "", ref bounds);
        return bounds;
    }

    // Android-style drawing calls with double coordinates; rectangles are left, top, right, bottom.
    public static void DrawText(this SKCanvas canvas, string text, double x, double y, SKPaint paint)
    {
        canvas.DrawText(text, (float)x, (float)y, paint);
    }

    public static void DrawLine(this SKCanvas canvas, double x0, double y0, double x1, double y1, SKPaint paint)
    {
        canvas.DrawLine((float)x0, (float)y0, (float)x1, (float)y1, paint);
    }

    public static void DrawRect(this SKCanvas canvas, double left, double top, double right, double bottom, SKPaint paint)
    {
        canvas.DrawRect(SKRect.Create((float)left, (float)top, (float)(right - left), (float)(bottom - top)), paint);
    }

    public static void DrawRoundRect(this SKCanvas canvas, double left, double top, double right, double bottom, double rx, double ry, SKPaint paint)
    {
        canvas.DrawRoundRect(new SKRect((float)left, (float)top, (float)right, (float)bottom), (float)rx, (float)ry, paint);
    }

    public static void DrawBitmap(this SKCanvas canvas, SKBitmap bitmap, double x, double y, SKPaint paint)
    {
        canvas.DrawBitmap(bitmap, (float)x, (float)y, paint);
    }

    public static void Scale(this SKCanvas canvas, double x, double y)
    {
        canvas.Scale((float)x, (float)y);
    }

    /// <summary>
    /// The page width the SVG declares, in pixels; -1 when it declares none.
    /// </summary>
    public static double GetDocumentWidth(this MsSvg svg)
    {
        SvgUnit w = svg.Document.Width;
        if (w == SvgUnit.None || w.IsEmpty || w.Type == SvgUnitType.Percentage)
            return svg.Picture != null ? svg.Picture.CullRect.Width : -1;
        return w.Value;
    }

    public static double GetDocumentHeight(this MsSvg svg)
    {
        SvgUnit h = svg.Document.Height;
        if (h == SvgUnit.None || h.IsEmpty || h.Type == SvgUnitType.Percentage)
            return svg.Picture != null ? svg.Picture.CullRect.Height : -1;
        return h.Value;
    }
}
