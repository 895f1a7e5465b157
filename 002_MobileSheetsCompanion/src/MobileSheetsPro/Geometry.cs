/*
 * Plain mutable holders for points, sizes and rectangles in int and double forms; callers read and
 * write the public fields directly, and rectangles derive width, height and emptiness from their
 * four edges each time, so nothing is cached or checked.
 */
namespace MobileSheetsPro;

/// <summary>
/// Android-style mutable geometry (Point, PointF, Size, Rect, RectF). Classes, not structs, since
/// callers compare them with null and change them in place. RectF/RectD are NRectF.
/// </summary>
public class NPoint
{
    public int X;
    public int Y;

    public NPoint() { }
    public NPoint(int x, int y) { X = x; Y = y; }
}

public class NPointF
{
    public double X;
    public double Y;

    public NPointF() { }
    public NPointF(double x, double y) { X = x; Y = y; }
    /// <summary>
    /// Copies the coordinates, so later changes to either point leave the other alone.
    /// </summary>
    public NPointF(NPointF p) : this(p.X, p.Y) { }

    public void Set(double x, double y) { X = x; Y = y; }
    public void Offset(double dx, double dy) { X += dx; Y += dy; }
}

public class NSize
{
    public int Width;
    public int Height;

    public NSize() { }
    public NSize(int width, int height) { Width = width; Height = height; }
}

public class NRect
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    public NRect() { }
    public NRect(int left, int top, int right, int bottom) => Set(left, top, right, bottom);
    /// <summary>
    /// Copies r's edges; the new rectangle does not follow later changes to r.
    /// </summary>
    public NRect(NRect r) => Set(r);

    public int Width => Right - Left;
    public int Height => Bottom - Top;
    /// <summary>
    /// Zero or negative size counts as empty: Left 5, Right 5 gives Width 0 and IsEmpty true;
    /// inverted edges are kept as set, never swapped.
    /// </summary>
    public bool IsEmpty => Left >= Right || Top >= Bottom;

    public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    public void Set(NRect r) => Set(r.Left, r.Top, r.Right, r.Bottom);
    /// <summary>
    /// All edges zero, so IsEmpty becomes true.
    /// </summary>
    public void SetEmpty() => Set(0, 0, 0, 0);
}

public class NRectF
{
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;

    public NRectF() { }
    public NRectF(double left, double top, double right, double bottom) => Set(left, top, right, bottom);
    public NRectF(NRectF r) => Set(r);

    public double Width => Right - Left;
    public double Height => Bottom - Top;
    public bool IsEmpty => Left >= Right || Top >= Bottom;

    public void Set(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    public void Set(NRectF r) => Set(r.Left, r.Top, r.Right, r.Bottom);
    /// <summary>
    /// Moves both edges of each axis together, so Width and Height stay unchanged.
    /// </summary>
    public void Offset(double dx, double dy) => Set(Left + dx, Top + dy, Right + dx, Bottom + dy);
    public void SetEmpty() => Set(0, 0, 0, 0);
}
