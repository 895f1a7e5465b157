using SkiaSharp;

namespace MobileSheetsPro;

/// <summary>
/// The Skia calls the annotations make with double coordinates, a paint's alpha, a copy of a path
/// and an SVG's page size.
/// </summary>
public static partial class SkiaExtensions
{
    public static void DrawCircle(this SKCanvas canvas, double cx, double cy, double radius, SKPaint paint) =>
        canvas.DrawCircle((float)cx, (float)cy, (float)radius, paint);

    /// <summary>
    /// Sets the paint's alpha (0-255), keeping its color.
    /// </summary>
    public static void SetAlpha(this SKPaint paint, int alpha) => paint.Color = paint.Color.WithAlpha((byte)Math.Clamp(alpha, 0, 255));

    public static SKPath Clone(this SKPath path) => new SKPath(path);

    public static void MoveTo(this SKPath path, double x, double y) => path.MoveTo((float)x, (float)y);

    public static void LineTo(this SKPath path, double x, double y) => path.LineTo((float)x, (float)y);

    public static void QuadTo(this SKPath path, double x0, double y0, double x1, double y1) =>
        path.QuadTo((float)x0, (float)y0, (float)x1, (float)y1);

    public static void CubicTo(this SKPath path, double x0, double y0, double x1, double y1, double x2, double y2) =>
        path.CubicTo((float)x0, (float)y0, (float)x1, (float)y1, (float)x2, (float)y2);

    public static void Offset(this SKPath path, double dx, double dy) => path.Offset((float)dx, (float)dy);

    /// <summary>
    /// The SVG's declared page size (X width, Y height).
    /// </summary>
    public static NPointF GetDocumentSize(MsSvg svg) => new NPointF(svg.GetDocumentWidth(), svg.GetDocumentHeight());
}
