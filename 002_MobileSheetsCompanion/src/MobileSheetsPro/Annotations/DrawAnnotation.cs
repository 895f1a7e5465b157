/*
 * Base class for stroked annotations. It holds a line color, width and pen mode, plus an optional
 * SkiaSharp paint whose stroke cap and dash effect follow the pen mode. Dash lengths are rebuilt
 * from the paint's stroke width times DASH_FACTOR and the last render scale whenever the pen mode,
 * the width or the scale changes. Static helpers lay out an eight-handle selection box as 16
 * doubles, hit-test a touch against those handles to pick a resize type, and draw the box with its
 * handle circles.
 */
using MobileSheetsPro.Annotations;
using MobileSheetsCore.Models;
using MobileSheetsCore.Services;
using SkiaSharp;

namespace MobileSheetsPro.Annotations;

public abstract class DrawAnnotation : Annotation
{
    /// <summary>
    /// Dash length is stroke width × 4.7 × scale, and the gap is that length × GAP_FACTOR, so the
    /// gap is 1.7 × the stroke width. For example, width 2 at scale 1 gives a dash of 9.4 and a gap
    /// of 3.4.
    /// </summary>
    public const float DASH_FACTOR = 4.7f;
    public const float GAP_FACTOR = .36170214f;

    protected int _lineColor = Colors.BLACK;
    protected double _lineWidth = 0;
    protected SKPaint? _paint = null;
    protected int _penMode = PEN_MODE_NORMAL;
    /// <summary>
    /// The scale from the last render, used both for dash lengths and for GetScaledSize; it starts
    /// at 1.0 so unscaled sizes apply until SetLastScale is called.
    /// </summary>
    protected double _lastScale = 1.0;

    /// <summary>
    /// The type passed to the base becomes HIGHLIGHT whenever isHighlight is true. Setting PenMode
    /// here also updates any existing paint. HasChanged is then reset so that construction is not
    /// counted as an edit.
    /// </summary>
    public DrawAnnotation(int id, int baseId, int group, int type, int lineColor, double lineWidth, bool isHighlight, int penMode, int opacity, double zoomX, double zoomY, PageInfo info, double sourcePageWidth, double sourcePageHeight, int version, int drawType) : base (id, baseId, group, isHighlight ? Annotation.HIGHLIGHT : type, opacity, zoomX, zoomY, info, sourcePageWidth, sourcePageHeight, version)
    {
        this.DrawType = drawType;
        this._penMode = penMode;
        this.IsHighlight = isHighlight;

        this._lineColor = lineColor;
        this._lineWidth = lineWidth;
        this.PenMode = penMode;

        this.HasChanged = false;
    }

    /// <summary>
    /// The result is laid out as eight (x, y) points running clockwise from the top-left: top-left,
    /// top-middle, top-right, right-middle, bottom-right, bottom-middle, bottom-left and
    /// left-middle. The middle points take their coordinates from center.
    /// </summary>
    public static void CalculateFullSelectionBox(Annotation ann, NPointF center)
    {
        if (ann.SelectionBox == null)
        {
            ann.SelectionBox = new double[16];
        }

        // The box is pulled inward from the bounding box by BoundingBoxOffset plus half the
        // stroke. The code reads BoundingBox[0] and [2] as left and right x, and [1] and [5] as
        // top and bottom y.
        var sHalf = ann.LineWidth / 2;
        var boundingOffset = ann.BoundingBoxOffset + sHalf;
        double x1 = ann.BoundingBox[0] + boundingOffset;
        double x2 = ann.BoundingBox[2] - boundingOffset;
        double y1 = ann.BoundingBox[1] + boundingOffset;
        double y2 = ann.BoundingBox[5] - boundingOffset;

        // A box narrower than the handle radius is widened on both sides by the shortfall. For
        // example, x1=10, x2=14 and radius 8 give diff 4, so the result is 6 and 18.
        if (Math.Abs(x1 - x2) < ann.SelectionCircleRadius)
        {
            var diff = ann.SelectionCircleRadius - Math.Abs(x1 - x2);
            x1 -= diff;
            x2 += diff;
        }

        if (Math.Abs(y1 - y2) < ann.SelectionCircleRadius)
        {
            var diff = ann.SelectionCircleRadius - Math.Abs(y1 - y2);
            y1 -= diff;
            y2 += diff;
        }

        ann.SelectionBox[0] = x1;
        ann.SelectionBox[1] = y1;
        ann.SelectionBox[2] = center.X;
        ann.SelectionBox[3] = y1;
        ann.SelectionBox[4] = x2;
        ann.SelectionBox[5] = y1;
        ann.SelectionBox[6] = x2;
        ann.SelectionBox[7] = center.Y;
        ann.SelectionBox[8] = x2;
        ann.SelectionBox[9] = y2;
        ann.SelectionBox[10] = center.X;
        ann.SelectionBox[11] = y2;
        ann.SelectionBox[12] = x1;
        ann.SelectionBox[13] = y2;
        ann.SelectionBox[14] = x1;
        ann.SelectionBox[15] = center.Y;
    }

    /// <summary>
    /// Returns 2 + the index of the nearest handle, so the value runs from 2 to 9, or 0 when no
    /// handle is strictly within SelectionOffset. For example, a touch 3 units from the top-right
    /// handle (index 2) with an offset of 10 returns 4.
    /// </summary>
    public static int GetFullResizeType(Annotation ann, double x, double y, bool handleMiddleY)
    {
        var offset = ann.SelectionOffset;
        var s = ann.SelectionBox;
        var d = new double[]
        {
            LineMath.Distance(s[0], s[1], x, y),
            handleMiddleY ? LineMath.Distance(s[2], s[3], x, y) : float.MaxValue,
            LineMath.Distance(s[4], s[5], x, y),
            LineMath.Distance(s[6], s[7], x, y),
            LineMath.Distance(s[8], s[9], x, y),
            handleMiddleY ? LineMath.Distance(s[10], s[11], x, y) : float.MaxValue,
            LineMath.Distance(s[12], s[13], x, y),
            LineMath.Distance(s[14], s[15], x, y)
        };
        double min = float.MaxValue;
        int minIndex = 0;
        for (int i = 0; i < d.Length; i++)
        {
            if (d[i] < min && d[i] < offset)
            {
                min = d[i];
                minIndex = 2 + i;
            }
        }

        if (minIndex != 0)
        {
            // A point closer to the center than to the nearest handle is not a resize
            var inCircle = LineMath.Distance(ann.CenterPoint.X, ann.CenterPoint.Y, x, y);
            if (inCircle < min)
            {
                return 0;
            }
        }

        return minIndex;
    }

    public static void RenderSelectionLine(SKCanvas session, Annotation ann, SKPaint selectionBoxPaint, int index, int index2, double scaleX, double scaleY, double x1Off, double y1Off, double x2Off, double y2Off)
    {
        var s = ann.SelectionBox;
        // The offsets move each end separately after scaling. Callers pass ±radius so that a
        // segment stops at the edge of the handle circles instead of crossing them.
        SkiaExtensions.DrawLine(session, s[index]*scaleX + x1Off, s[index+1]*scaleY + y1Off, s[index2]*scaleX + x2Off, s[index2+1]*scaleY + y2Off, selectionBoxPaint);
    }

    public static void RenderSelection(SKCanvas session, Annotation ann, SKPaint selectionBoxPaint, SKPaint selectionCirclePaint, bool handleMiddleY, bool drawMiddleX, double scaleX, double scaleY)
    {
        var radius = ann.SelectionCircleRadius;
        // When handleMiddleY is true, the top edge is split at its middle handle. Each piece is
        // shortened by radius at both x ends.
        if (handleMiddleY)
        {
            RenderSelectionLine(session, ann, selectionBoxPaint, 0, 2, scaleX, scaleY, radius, 0, -radius, 0);
            RenderSelectionLine(session, ann, selectionBoxPaint, 2, 4, scaleX, scaleY, radius, 0, -radius, 0);
        }
        else
        {
            RenderSelectionLine(session, ann, selectionBoxPaint, 0, 4, scaleX, scaleY, radius, 0, -radius, 0);
        }

        // When drawMiddleX is true, the right edge is split at its middle handle. The left edge
        // below is split the same way.
        if (drawMiddleX)
        {
            RenderSelectionLine(session, ann, selectionBoxPaint, 4, 6, scaleX, scaleY, 0, radius, 0, -radius);
            RenderSelectionLine(session, ann, selectionBoxPaint, 6, 8, scaleX, scaleY, 0, radius, 0, -radius);
        }
        else
        {
            RenderSelectionLine(session, ann, selectionBoxPaint, 4, 8, scaleX, scaleY, 0, radius, 0, -radius);
        }

        if (handleMiddleY)
        {
            RenderSelectionLine(session, ann, selectionBoxPaint, 8, 10, scaleX, scaleY, -radius, 0, radius, 0);
            RenderSelectionLine(session, ann, selectionBoxPaint, 10, 12, scaleX, scaleY, -radius, 0, radius, 0);
        }
        else
        {
            RenderSelectionLine(session, ann, selectionBoxPaint, 8, 12, scaleX, scaleY, -radius, 0, radius, 0);
        }

        if (drawMiddleX)
        {
            RenderSelectionLine(session, ann, selectionBoxPaint, 12, 14, scaleX, scaleY, 0, -radius, 0, radius);
            RenderSelectionLine(session, ann, selectionBoxPaint, 14, 0, scaleX, scaleY, 0, -radius, 0, radius);
        }
        else
        {
            RenderSelectionLine(session, ann, selectionBoxPaint, 12, 0, scaleX, scaleY, 0, -radius, 0, radius);
        }

        // Draw circles around all corners
        var s = ann.SelectionBox;
        // The middle x comes from the top-middle point and the middle y from the right-middle
        // point, which are center.X and center.Y.
        var middleX = s[2] * scaleX;
        var middleY = s[7] * scaleY;

        SkiaExtensions.DrawCircle(session, s[0]*scaleX, s[1]*scaleY, radius, selectionCirclePaint);

        if (handleMiddleY)
        {
            SkiaExtensions.DrawCircle(session, middleX, s[1]*scaleY, radius, selectionCirclePaint);
        }

        // The right corners use s[8] for x and the top corners use s[1] for y, so the corner
        // circles sit on the box's own rectangle.
        SkiaExtensions.DrawCircle(session, s[8]*scaleX, s[1]*scaleY, radius, selectionCirclePaint);

        if (drawMiddleX)
        {
            SkiaExtensions.DrawCircle(session, s[8]*scaleX, middleY, radius, selectionCirclePaint);
        }

        SkiaExtensions.DrawCircle(session, s[8]*scaleX, s[9]*scaleY, radius, selectionCirclePaint);

        if (handleMiddleY)
        {
            SkiaExtensions.DrawCircle(session, middleX, s[9]*scaleY, radius, selectionCirclePaint);
        }

        SkiaExtensions.DrawCircle(session, s[0]*scaleX, s[9]*scaleY, radius, selectionCirclePaint);

        if (drawMiddleX)
        {
            SkiaExtensions.DrawCircle(session, s[0]*scaleX, middleY, radius, selectionCirclePaint);
        }
    }

    /// <summary>
    /// Get the width of the line used to draw for this block object.
    /// </summary>
    public override double LineWidth
    {
        get {
            return _lineWidth;
        }
        set {
            // On highlight annotations, width changes are ignored unless Type is 1, or Type is 6
            // or HIGHLIGHT with DrawType 0.
            if(this.IsHighlight && !(this.Type == 1 || (this.Type == 6 && DrawType == 0) || (this.Type == HIGHLIGHT && DrawType == 0)))
            {
                return;
            }
            this._lineWidth = value;
            // The dash is rebuilt from the paint's current StrokeWidth, scaled by DASH_FACTOR and
            // _lastScale. HasChanged is then set even if the value is unchanged.
            if(_paint != null && (PenMode == PEN_MODE_DASH_ROUNDED || PenMode == PEN_MODE_DASH))
            {
                SetDashPathEffect(_paint, _paint.StrokeWidth * DASH_FACTOR*_lastScale);
            }
            this.HasChanged = true;
        }
    }

    public override int GetScaledSize(double scaleFactor) {
        // Math.Round uses banker's rounding, so 2.5 becomes 2. The result is clamped to at least
        // 1. For example, width 0.2 × scale 1 × factor 2 = 0.4, which rounds to 0 and becomes 1.
        return (int)Math.Max(Math.Round(this._lineWidth * _lastScale * scaleFactor), 1.0f);
    }

    public void SetLastScale(double scale)
    {
        // If CommonUtils.AreEqual reports the new scale equal to the current one at precision 4,
        // the call returns early and no dash effect is rebuilt.
        if (CommonUtils.AreEqual(scale, _lastScale, 4))
        {
            return;
        }

        _lastScale = scale;
        if (_penMode == PEN_MODE_DASH || _penMode == PEN_MODE_DASH_ROUNDED)
        {
            // The width based on LineWidth is only a fallback when there is no paint.
            // ChangePenModePaint returns at once for a null paint, so in that case nothing changes
            // apart from _lastScale.
            ChangePenModePaint(_penMode, _paint, _paint != null ? _paint.StrokeWidth * DASH_FACTOR * _lastScale : LineWidth * DASH_FACTOR * _lastScale);
        }
    }

    public bool IsHighlight { get; protected set; }

    public SKPaint? Paint {
        get{
            return this._paint;
        }
    }

    public virtual int PenMode
    {
        get
        {
            return this._penMode;
        }
        set
        {
            // HasChanged only ever turns on here. Setting the same mode again does not clear an
            // earlier change.
            this.HasChanged = this.HasChanged || value != this._penMode;
            this._penMode = value;

            if (_paint != null)
            {
                ChangePenModePaint(value, _paint, _paint.StrokeWidth * DASH_FACTOR * _lastScale);
            }
        }
    }

    /// <summary>
    /// Pen modes that match none of the branches leave the paint unchanged. The old path effect is
    /// disposed before it is replaced, because it is a native Skia object.
    /// </summary>
    public static void ChangePenModePaint(int penMode, SKPaint paint, double strokeWidth)
    {
        if (paint == null)
        {
            return;
        }

        if(penMode == DrawAnnotation.PEN_MODE_INVISIBLE)
        {
            paint.StrokeCap = SKStrokeCap.Butt;
            paint.PathEffect?.Dispose();
            paint.PathEffect = null;
        }
        else if(penMode == DrawAnnotation.PEN_MODE_HIGHLIGHT)
        {
            paint.StrokeCap = SKStrokeCap.Square;
            paint.PathEffect?.Dispose();
            paint.PathEffect = null;
        }
        else if(penMode == DrawAnnotation.PEN_MODE_NORMAL)
        {
            paint.StrokeCap = SKStrokeCap.Round;
            paint.PathEffect?.Dispose();
            paint.PathEffect = null;
        }
        else if(penMode == DrawAnnotation.PEN_MODE_DASH)
        {
            paint.StrokeCap = SKStrokeCap.Butt;
            SetDashPathEffect(paint, strokeWidth);
        }
        else if (penMode == DrawAnnotation.PEN_MODE_DASH_ROUNDED)
        {
            paint.StrokeCap = SKStrokeCap.Round;
            SetDashPathEffect(paint, strokeWidth);
        }
    }

    public static void SetDashPathEffect(SKPaint paint, double strokeWidth)
    {
        paint.PathEffect?.Dispose();
        // The intervals are [dash on, gap off] with phase 0, so every stroke starts with a full
        // dash.
        paint.PathEffect = SKPathEffect.CreateDash(new float[] { (float)strokeWidth, (float)(strokeWidth*GAP_FACTOR) }, 0f);
    }

    /// <summary>
    /// Set the properties of a newly created draw annotation from the given ann object.
    /// Sets line width, pen type, etc.
    /// </summary>
    /// <param name="ann"></param>
    protected void CopyDrawProperties(DrawAnnotation ann)
    {
        // The copy runs from this object into ann, despite the summary. Fields are written
        // directly, so ann's setters, HasChanged and dash rebuild do not run. IsSelected is always
        // cleared.
        ann._lineColor = this._lineColor;
        ann._lineWidth = this._lineWidth;
        ann.IsHighlight = this.IsHighlight;
        ann.IsSelected = false;
        ann._penMode = this._penMode;
        // ann's previous paint is disposed and replaced with a clone, so the two annotations never
        // share one paint.
        ann._paint?.Dispose();
        ann._paint = this._paint?.Clone();
    }

    /// <summary>
    /// Normalize the given rectangle to ensure it has right > left and bottom > top.
    /// </summary>
    /// <param name="rect"></param>
    public static void NormalizeRect(NRectF rect)
    {
        // For example, Left 50 and Right 10 become Left 10 and Right 50. Top and Bottom are
        // ordered in the same way.
        var left = Math.Min(rect.Left, rect.Right);
        var top = Math.Min(rect.Top, rect.Bottom);
        var right = Math.Max(rect.Left, rect.Right);
        var bottom = Math.Max(rect.Top, rect.Bottom);
        rect.Left = left;
        rect.Top = top;
        rect.Right = right;
        rect.Bottom = bottom;
    }

    public override bool Equals(Annotation? other)
    {
        if(!base.Equals(other)){
            return false;
        }

        var other2 = (DrawAnnotation)other;
        // Line width is compared exactly, with no tolerance, so widths that differ by rounding
        // count as unequal.
        return _lineColor == other2._lineColor && _lineWidth == other2.LineWidth && IsHighlight == other2.IsHighlight && _penMode == other2.PenMode;
    }
}
