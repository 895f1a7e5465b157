/*
 * Static geometry helpers for hit-testing annotations: a ray-casting point-in-polygon test over
 * flat x,y arrays, inclusive point-in-rectangle checks, axis-aligned rectangle overlap tests and a
 * circle-versus-rectangle test. The methods share no state, and none calls another. Top is treated
 * as the smaller y value, so y grows downward.
 */
using Avalonia;
using Avalonia.Media;
using System;

namespace MobileSheetsPro.Annotations
{
    public class PolygonMath
    {
        /// <summary>
        /// Vertices alternate x,y. Integer division means a trailing odd element is ignored.
        /// </summary>
        public static bool PointInPolygon(double[] vertices, double testx, double testy)
        {
            // get number of sides
            int sides = (vertices.Length / 2);


            // The flag flips at each edge that a rightward horizontal ray from the test point
            // crosses, so an odd crossing count leaves it true (inside).
            bool c = false;
            // j trails i, so the first edge pairs the last vertex with the first and closes the
            // polygon.
            for (int i = 0, j = sides - 1; i < sides; j = i++)
            {
                // Because the crossing test first requires yi and yj on opposite sides of testy,
                // they differ whenever the division runs, so horizontal edges never divide by
                // zero.
                double yi = vertices[(2 * i) + 1];
                double yj = vertices[(2 * j) + 1];

                double cxi = vertices[2 * i];
                double cxj = vertices[2 * j];

                // collision test
                if (((yi > testy) != (yj > testy)) && (testx < (cxj - cxi) * (testy - yi) / (yj - yi) + cxi))
                    c = !c;
            }

            return c;
        }
        
        /// <summary>
        /// Bounds are inclusive. Swapped corners (x1 &gt; x2) make every point test false.
        /// </summary>
        public static bool PointIsInsideRect(double x, double y, double rectx1, double recty1, double rectx2, double recty2)
        {
            return x >= rectx1 && x <= rectx2 && y >= recty1 && y <= recty2;
        }
        
        public static bool PointIsInsideRect(double x, double y, NRectF rect)
        {
            return x >= rect.Left && x <= rect.Right && y >= rect.Top && y <= rect.Bottom;
        }

        /// <summary>
        /// Strict comparisons mean rectangles that only touch on an edge still count as
        /// intersecting. Arrays of mismatched or other lengths return false.
        /// </summary>
        public static bool RectsIntersect(double[] rect1, double[] rect2)
        {
            // rect1 and rect2 are both 4 or 8 in length
            // 4: left, top, right, bottom
            // 8: top-left(0,1), top-right(2,3), bottom-right(4,5), bottom-left(6,7)

            if (rect1.Length == 4 && rect2.Length == 4)
            {
                if (rect1[2] < rect2[0])
                    return false;

                if (rect1[0] > rect2[2])
                    return false;

                if (rect1[3] < rect2[1])
                    return false;

                if (rect1[1] > rect2[3])
                    return false;
            }
            else if (rect1.Length == 8 && rect2.Length == 8)
            {
                // Only top-left x,y, top-right x (index 2) and bottom-right y (index 5) are read,
                // so each quad is tested as an axis-aligned box.
                if (rect1[2] < rect2[0])
                    return false;

                if (rect1[0] > rect2[2])
                    return false;

                if (rect1[5] < rect2[1])
                    return false;

                if (rect1[1] > rect2[5])
                    return false;
            }
            else
            {
                return false;
            }

            return true;
        }

        public static bool RectsIntersect(
            double left1, double top1, double right1, double bottom1,
            double left2, double top2, double right2, double bottom2)
        {
            if (right1 < left2) return false;   // rect1 is left of rect2
            if (left1 > right2) return false;   // rect1 is right of rect2
            if (bottom1 < top2) return false;   // rect1 is above rect2
            if (top1 > bottom2) return false;   // rect1 is below rect2
            return true;
        }

        public static bool RectIntersectsCircle(
            double cx, double cy, double radius,
            double left, double top,
            double right, double bottom
        )
        {
            double rectCenterX = (left + right) / 2.0;
            double rectCenterY = (top + bottom) / 2.0;

            double dx = Math.Abs(cx - rectCenterX);
            double dy = Math.Abs(cy - rectCenterY);

            // These hold the full width and height. Each comparison below halves them.
            double halfWidth = right - left;
            double halfHeight = bottom - top;

            if (dx > (halfWidth / 2.0 + radius)) return false;
            if (dy > (halfHeight / 2.0 + radius)) return false;

            // The center lies within the half-extent on one axis and passed the bounds check
            // above, so the circle overlaps an edge. Example: rect 0..10, circle (5,13) r 4 gives
            // dx 0 ≤ 5, true.
            if (dx <= (halfWidth / 2.0)) return true;
            if (dy <= (halfHeight / 2.0)) return true;

            // Only corner regions remain, so the squared distance to the corner is compared with
            // r². Example: rect 0..10, circle (13,13) r 5 gives 3² + 3² = 18 ≤ 25, true.
            double cornerDist = Math.Pow(dx - halfWidth / 2.0, 2) +
                                Math.Pow(dy - halfHeight / 2.0, 2);

            return (cornerDist <= Math.Pow(radius, 2));
        }
    }
}
