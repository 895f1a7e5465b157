/*
 * Plane geometry for the hit tests: straight-line distance, point-to-segment distance found by
 * projecting onto the segment, and a segment-rectangle test built from endpoint containment plus
 * crossings of the four edges.
 */
namespace MobileSheetsPro.Annotations;

/// <summary>
/// Distances and segment tests the annotation hit tests use.
/// </summary>
public static class LineMath
{
    public static double Distance(double x1, double y1, double x2, double y2)
    {
        var dx = x2 - x1;
        var dy = y2 - y1;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// Distance from (x, y) to the segment (x1, y1)-(x2, y2).
    /// </summary>
    public static double DistanceFromPointToLine(double x1, double y1, double x2, double y2, double x, double y)
    {
        var dx = x2 - x1;
        var dy = y2 - y1;
        var len = dx * dx + dy * dy;
        // t is the projection clamped to 0..1, so the nearest point stays on the segment. A
        // zero-length segment measures to (x1,y1). Example: segment (0,0)-(10,0) and point (15,3)
        // give t 1.5, clamped to 1, and a distance of about 5.83.
        var t = len == 0 ? 0 : Math.Clamp(((x - x1) * dx + (y - y1) * dy) / len, 0, 1);
        return Distance(x1 + t * dx, y1 + t * dy, x, y);
    }

    public static bool LineIntersectsRect(double x1, double y1, double x2, double y2, double left, double top, double right, double bottom)
    {
        // This catches a segment lying wholly inside the rectangle, which crosses no edge.
        if (PolygonMath.PointIsInsideRect(x1, y1, left, top, right, bottom) || PolygonMath.PointIsInsideRect(x2, y2, left, top, right, bottom))
            return true;
        return LinesIntersect(x1, y1, x2, y2, left, top, right, top) || LinesIntersect(x1, y1, x2, y2, right, top, right, bottom) ||
               LinesIntersect(x1, y1, x2, y2, right, bottom, left, bottom) || LinesIntersect(x1, y1, x2, y2, left, bottom, left, top);
    }

    private static bool LinesIntersect(double ax, double ay, double bx, double by, double cx, double cy, double dx, double dy)
    {
        double Cross(double px, double py, double qx, double qy, double rx, double ry) => (qx - px) * (ry - py) - (qy - py) * (rx - px);
        var d1 = Cross(cx, cy, dx, dy, ax, ay);
        var d2 = Cross(cx, cy, dx, dy, bx, by);
        var d3 = Cross(ax, ay, bx, by, cx, cy);
        var d4 = Cross(ax, ay, bx, by, dx, dy);
        // Each segment's endpoints must lie on opposite sides of the other segment. A zero
        // product, as when an endpoint touches, counts as a crossing.
        return d1 * d2 <= 0 && d3 * d4 <= 0;
    }
}
