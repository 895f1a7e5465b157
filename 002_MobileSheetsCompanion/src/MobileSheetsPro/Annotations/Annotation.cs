/*
 * Holds the stored annotation type codes and an abstract base for one mark on a page. The base
 * keeps ids, layer, zoom, source page size, opacity and its own copy of the coordinates as a flat
 * array of x,y doubles. SetPoints copies a prefix of a caller's buffer and rebuilds the
 * eight-value BoundingBox and CenterPoint. The hit tests, the move clamps and the distance checks
 * all read that box, so it has to be kept current after points change. Move shifts the points and
 * flags HasChanged, and Clone and CopyInto produce copies with their own point arrays. Rendering,
 * resizing, erasing and PDF write-back are overridable members whose bodies are empty or return
 * false here.
 */
using SkiaSharp;

namespace MobileSheetsPro.Annotations;

/// <summary>
/// Stored annotation types (the AnnotationType column).
/// </summary>
public static class AnnotationType
{
    public const int SCRIBBLE = 1;
    public const int LINE = 2;
    public const int STAMP = 3;
    public const int TEXT_BOX = 4;
    public const int ERASER = 5;
    public const int SHAPE = 6;
}

/// <summary>
/// One mark on a page: its ids, type, layer, zoom and source page the points were drawn at, the
/// points themselves, a bounding box and the selection handles around it.
/// </summary>
public abstract class Annotation : IEquatable<Annotation>
{
    /// <summary>
    /// These alias the type codes, so a Type of 2 compares equal to both AnnotationType.LINE and
    /// HIGHLIGHT.
    /// </summary>
    public const int HIGHLIGHT = AnnotationType.LINE;
    public const int STAMP = AnnotationType.STAMP;

    public const int PEN_MODE_INVISIBLE = 0;
    public const int PEN_MODE_NORMAL = 1;
    public const int PEN_MODE_HIGHLIGHT = 2;
    public const int PEN_MODE_DASH = 3;
    public const int PEN_MODE_DASH_ROUNDED = 4;

    public const int DRAW_TYPE_ORIGINAL = 0;
    public const int DRAW_TYPE_CURVE = 1;
    public const int DRAW_TYPE_BITMAP = 2;

    /// <summary>
    /// _opacity is on a 0-100 scale, as Alpha assumes. _numPoints counts doubles, not points, so a
    /// value of 4 means two x,y pairs.
    /// </summary>
    protected int _opacity;
    protected bool _nightMode = false;
    protected double[] _points = Array.Empty<double>();
    protected int _numPoints = 0;

    protected Annotation(int id, int baseId, int group, int type, int opacity, double zoomX, double zoomY,
        PageInfo info, double sourcePageWidth, double sourcePageHeight, int version)
    {
        Id = id;
        BaseId = baseId;
        Layer = group;
        Type = type;
        _opacity = opacity;
        ZoomX = zoomX;
        ZoomY = zoomY;
        PageInfo = info;
        SourcePageWidth = sourcePageWidth;
        SourcePageHeight = sourcePageHeight;
        Version = version;
    }

    /// <summary>
    /// Keeps the first numPoints values of points (the reader's shared buffer) as this annotation's own.
    /// </summary>
    protected void SetPoints(double[] points, int numPoints)
    {
        // Clamping to points.Length stops Array.Copy from throwing when the count is larger than
        // the buffer. The copy means the caller can refill its buffer without changing this
        // annotation.
        _numPoints = Math.Min(numPoints, points.Length);
        _points = new double[_numPoints];
        Array.Copy(points, _points, _numPoints);
        // The box is rebuilt after every new point set. If no usable pair exists, the previous box
        // is left as it was.
        UpdateBoundingBox();
    }

    public int Id { get; set; }
    public int BaseId { get; set; }
    public int Layer { get; set; }
    public int Type { get; protected set; }
    public int DrawType { get; set; }
    public int Version { get; set; }
    public double ZoomX { get; set; }
    public double ZoomY { get; set; }

    /// <summary>Sets the zoom the annotation's points are drawn at.</summary>
    public void SetZoom(double zoomX, double zoomY)
    {
        ZoomX = zoomX;
        ZoomY = zoomY;
    }
    public PageInfo PageInfo { get; set; }
    public double SourcePageWidth { get; set; }
    public double SourcePageHeight { get; set; }
    public bool HasChanged { get; set; }
    public bool IsSelected { get; set; }
    public bool IsEmbedded { get; set; }
    public int PageColorTone { get; set; }
    public bool IsMoving { get; set; }
    public bool IsResizing { get; set; }
    public bool DrawEraseHighlight { get; set; }
    public bool RequiresRecreation { get; set; }

    /// <summary>
    /// While a move is in progress: the box being moved, and the offset of the touch from the center.
    /// </summary>
    public NRectF MoveBox { get; set; }
    public double StartDeltaX { get; set; }
    public double StartDeltaY { get; set; }

    /// <summary>
    /// Corners clockwise from the top-left: x1,y1, x2,y1, x2,y2, x1,y2.
    /// </summary>
    public double[] BoundingBox { get; set; } = new double[8];
    public double[] SelectionBox { get; set; }
    public double BoundingBoxOffset { get; set; } = 0;
    public virtual double BoundingBoxMargin => BoundingBoxOffset;
    public double SelectionCircleRadius { get; set; } = 10;
    public double SelectionOffset { get; set; } = 20;
    public NPointF CenterPoint { get; } = new NPointF();

    public virtual int Opacity
    {
        get => _opacity;
        set
        {
            // Once HasChanged is true it stays true. Assigning the current value again neither
            // sets it nor clears it.
            HasChanged = HasChanged || _opacity != value;
            _opacity = value;
        }
    }

    /// <summary>
    /// The opacity (0-100) as a paint alpha (0-255).
    /// </summary>
    public int Alpha => (int)Math.Round(_opacity * 2.55005);

    public virtual double LineWidth { get; set; }
    public virtual int ForeColor { get; set; }
    public virtual int FillColor { get; set; }
    public virtual bool IsDashed => false;
    public virtual int PenMode { get; set; }
    public virtual int PointCount => _numPoints;

    /// <summary>
    /// The result is rounded and has a floor of one pixel. For example, LineWidth 0.2 at scale 2
    /// gives 0.4, which rounds to 0 and is raised to 1.
    /// </summary>
    public virtual int GetScaledSize(double scaleFactor) => (int)Math.Max(Math.Round(LineWidth * scaleFactor), 1.0);

    public virtual int GetColorAt(double x, double y) => ForeColor;

    public virtual int FillPointBuf(double[] buf)
    {
        // buf must hold at least PointCount doubles, or Array.Copy throws.
        Array.Copy(_points, buf, _numPoints);
        return _numPoints;
    }

    public virtual double[] GetPointBuf()
    {
        var buf = new double[_numPoints];
        FillPointBuf(buf);
        return buf;
    }

    public virtual void InitializeResources()
    {
    }

    /// <summary>
    /// Box around the points (read as x,y pairs, pen lifts skipped), padded by BoundingBoxMargin.
    /// </summary>
    public virtual void UpdateBoundingBox()
    {
        // The minimums start at MaxValue and the maximums at MinValue, so the first usable pair
        // sets all four.
        double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
        // The loop reads whole pairs only; a trailing odd value is ignored.
        for (int i = 0; i + 1 < _numPoints; i += 2)
        {
            // A pair whose x equals float.MaxValue is skipped as a whole, so its y never reaches
            // the box.
            if (_points[i] == float.MaxValue)
                continue;
            minX = Math.Min(minX, _points[i]);
            maxX = Math.Max(maxX, _points[i]);
            minY = Math.Min(minY, _points[i + 1]);
            maxY = Math.Max(maxY, _points[i + 1]);
        }
        // This is only true when every pair was skipped or there were none. The box then keeps its
        // old values, which are all zero on a new annotation.
        if (minX > maxX)
            return;
        // Worked example: points (10,20) and (30,5) with margin 2 give a box from (8,3) to
        // (32,22).
        SetBoundingBox(minX - BoundingBoxMargin, minY - BoundingBoxMargin, maxX + BoundingBoxMargin, maxY + BoundingBoxMargin);
    }

    protected void SetBoundingBox(double left, double top, double right, double bottom)
    {
        // Index 0,1 is the top-left corner and 4,5 the bottom-right; the hit tests and clamps read
        // only those indices and 2 and 5.
        var b = BoundingBox;
        b[0] = left; b[1] = top;
        b[2] = right; b[3] = top;
        b[4] = right; b[5] = bottom;
        b[6] = left; b[7] = bottom;
        CenterPoint.Set((left + right) / 2, (top + bottom) / 2);
    }

    /// <summary>
    /// In the base class this overload draws nothing.
    /// </summary>
    public virtual void Render(SKCanvas canvas, bool nightMode, bool renderHighlightBehind, BackBufferHolder holder,
        double canvasWidth, double canvasHeight, int croppedOffsetX, int croppedOffsetY)
    {
    }

    /// <summary>
    /// Draws the annotation, then its selection handles when selected.
    /// </summary>
    public virtual void Render(SKCanvas canvas, bool nightMode, SKPaint selectionBoxPaint, SKPaint selectionCirclePaint,
        bool drawSelectionBox, bool renderHighlightBehind, BackBufferHolder holder, double canvasWidth, double canvasHeight,
        int croppedOffsetX, int croppedOffsetY, SKPaint eraseHighlightPaint)
    {
        Render(canvas, nightMode, renderHighlightBehind, holder, canvasWidth, canvasHeight, croppedOffsetX, croppedOffsetY);
    }

    /// <summary>
    /// The page limits are not applied here. GetAllowedDx and GetAllowedDy are what turn a raw
    /// delta into one that keeps the box inside those limits.
    /// </summary>
    public virtual void Move(double x, double y, bool updateBoundingBox, double pageMinX, double pageMinY, double pageMaxX, double pageMaxY)
    {
        for (int i = 0; i + 1 < _numPoints; i += 2)
        {
            if (_points[i] == float.MaxValue)
                continue;
            _points[i] += x;
            _points[i + 1] += y;
        }
        // HasChanged is set even for a zero move.
        HasChanged = true;
        // If updateBoundingBox is false, the box still shows the old position until
        // UpdateBoundingBox runs. Any clamp or hit test made in between uses the stale box.
        if (updateBoundingBox)
            UpdateBoundingBox();
    }

    /// <summary>
    /// dx reduced so the bounding box stays between minX and maxX.
    /// </summary>
    protected double GetAllowedDx(double dx, double minX, double maxX)
    {
        // Example: box left 5, dx -10, minX 0 gives dx -5. When the box is wider than the range,
        // the right-edge check runs last and wins.
        if (BoundingBox[0] + dx < minX)
            dx = minX - BoundingBox[0];
        if (BoundingBox[2] + dx > maxX)
            dx = maxX - BoundingBox[2];
        return dx;
    }

    protected double GetAllowedDy(double dy, double minY, double maxY)
    {
        // The vertical version does the same using the top edge at index 1 and the bottom edge at
        // index 5.
        if (BoundingBox[1] + dy < minY)
            dy = minY - BoundingBox[1];
        if (BoundingBox[5] + dy > maxY)
            dy = maxY - BoundingBox[5];
        return dy;
    }

    /// <summary>
    /// The width of the source page that remains shown after croppedOffsetX is cut off.
    /// </summary>
    protected double GetCroppedWidth(int croppedOffsetX) => SourcePageWidth - croppedOffsetX;

    /// <summary>
    /// This is the height counterpart: the source page height minus the rows cut off by
    /// croppedOffsetY.
    /// </summary>
    protected double GetCroppedHeight(int croppedOffsetY) => SourcePageHeight - croppedOffsetY;

    public virtual void Resize(double x, double y, int type, bool updateBoundingBox)
    {
    }

    /// <summary>
    /// It is true when the box overlaps the rectangle at all, using the box's top-left and
    /// bottom-right corners.
    /// </summary>
    public virtual bool IsInsideSelectionBox(double left, double top, double right, double bottom) =>
        PolygonMath.RectsIntersect(new[] { BoundingBox[0], BoundingBox[1], BoundingBox[4], BoundingBox[5] }, new[] { left, top, right, bottom });

    /// <summary>
    /// The box is widened by the point size on each side. For example, box 10..20 with pointSizeX 5
    /// accepts x from 5 to 25.
    /// </summary>
    public virtual bool IsPointInside(double x, double y, double pointSizeX, double pointSizeY) =>
        PolygonMath.PointIsInsideRect(x, y, BoundingBox[0] - pointSizeX, BoundingBox[1] - pointSizeY, BoundingBox[4] + pointSizeX, BoundingBox[5] + pointSizeY);

    public virtual int GetResizeType(double x, double y) => DrawAnnotation.GetFullResizeType(this, x, y, true);

    /// <summary>
    /// The distance is measured to the box center, not to the nearest edge or point.
    /// </summary>
    public virtual double GetDistanceToPoint(double x, double y) => LineMath.Distance(CenterPoint.X, CenterPoint.Y, x, y);

    /// <summary>
    /// The base returns false and leaves wasModified untouched.
    /// </summary>
    public virtual bool Erase(int eraserMode, double size, double[] points, int numPoints, double[] pointHolder,
        double scaleX, double scaleY, ref bool wasModified) => false;

    /// <summary>
    /// A copy with its own points and boxes, not selected.
    /// </summary>
    public virtual Annotation Clone()
    {
        // MemberwiseClone would share the arrays, so points and BoundingBox are cloned, and the
        // copy starts with no selection box.
        var copy = (Annotation)MemberwiseClone();
        copy._points = (double[])_points.Clone();
        copy.BoundingBox = (double[])BoundingBox.Clone();
        copy.SelectionBox = null;
        copy.IsSelected = false;
        return copy;
    }

    public virtual void CopyInto(Annotation obj)
    {
        // The common fields, box included, are taken first, and then the point array and its
        // count.
        obj.CopyCommon(this);
        obj._points = (double[])_points.Clone();
        obj._numPoints = _numPoints;
    }

    /// <summary>
    /// Takes the ids, layer, zoom, source page, opacity and bounds of other.
    /// </summary>
    public void CopyCommon(Annotation other)
    {
        Id = other.Id;
        BaseId = other.BaseId;
        Layer = other.Layer;
        Type = other.Type;
        DrawType = other.DrawType;
        Version = other.Version;
        ZoomX = other.ZoomX;
        ZoomY = other.ZoomY;
        PageInfo = other.PageInfo;
        SourcePageWidth = other.SourcePageWidth;
        SourcePageHeight = other.SourcePageHeight;
        _opacity = other._opacity;
        IsEmbedded = other.IsEmbedded;
        // The box array is cloned so later edits to either object don't reach the other.
        BoundingBox = (double[])other.BoundingBox.Clone();
        BoundingBoxOffset = other.BoundingBoxOffset;
        CenterPoint.Set(other.CenterPoint.X, other.CenterPoint.Y);
    }

    public virtual void WriteChangesToPdfAnnotation()
    {
    }

    public virtual void Cleanup()
    {
    }

    public virtual bool Equals(Annotation? other)
    {
        // Ids are not compared, and exact runtime types must match, so a Line never equals a
        // Rectangle with the same points. Only the used prefix of each point array is compared.
        return other != null && other.GetType() == GetType() && Type == other.Type && Layer == other.Layer &&
               _opacity == other._opacity && ZoomX == other.ZoomX && ZoomY == other.ZoomY &&
               SourcePageWidth == other.SourcePageWidth && SourcePageHeight == other.SourcePageHeight &&
               _points.AsSpan(0, _numPoints).SequenceEqual(other._points.AsSpan(0, other._numPoints));
    }

    public override bool Equals(object? obj) => Equals(obj as Annotation);

    public override int GetHashCode() => HashCode.Combine(Type, Layer, BaseId);

    /// <summary>
    /// The color with its red, green and blue inverted (night mode), alpha kept.
    /// </summary>
    public static int InvertColor(int color) => (int)((uint)color & 0xFF000000) | (~color & 0x00FFFFFF);
}
