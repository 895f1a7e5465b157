/*
 * Concrete annotations built from stored values. Six classes pass AnnotationType.SHAPE and a fixed
 * trailing value to DrawAnnotation's constructor, copy their coordinates with SetPoints, then
 * clear HasChanged. Each of those six overrides ForeColor to read and write the inherited
 * _lineColor field. Stamp and TextBox derive from Annotation directly with the STAMP and TEXT_BOX
 * codes and add their own fields.
 */
namespace MobileSheetsPro.Annotations;

// The shape annotations the database reader builds. Their DrawType is the stored shape type
// (0 line, 1 rectangle, 2 ellipse, 3 arrow, 4 crescendo, 5 decrescendo, 6 piano staff); shapes
// other than a line keep two corner points (x1, y1, x2, y2).

public class Line : DrawAnnotation
{
    /// <summary>
    /// Only Line takes a point count; every other shape copies exactly four values.
    /// </summary>
    public Line(int id, int baseId, int group, double[] points, int numPoints, int foreColor, double lineWidth,
        bool isHighlight, int penMode, int opacity, double zoomX, double zoomY, PageInfo info,
        double sourcePageWidth, double sourcePageHeight, int version)
        : base(id, baseId, group, AnnotationType.SHAPE, foreColor, lineWidth, isHighlight, penMode, opacity, zoomX, zoomY,
            info, sourcePageWidth, sourcePageHeight, version, 0)
    {
        SetPoints(points, numPoints);
        // This is cleared after all setup so that a newly built shape starts out unchanged.
        HasChanged = false;
    }

    /// <summary>
    /// ForeColor reads and writes _lineColor directly.
    /// </summary>
    public override int ForeColor { get => _lineColor; set => _lineColor = value; }
}

public class Rectangle : DrawAnnotation
{
    public Rectangle(int id, int baseId, int group, double[] points, int foreColor, int fillColor, double lineWidth,
        bool isHighlight, bool isDashed, int opacity, double zoomX, double zoomY, PageInfo info,
        double sourcePageWidth, double sourcePageHeight, int version)
        : base(id, baseId, group, AnnotationType.SHAPE, foreColor, lineWidth, isHighlight, isDashed ? PEN_MODE_DASH : PEN_MODE_NORMAL,
            opacity, zoomX, zoomY, info, sourcePageWidth, sourcePageHeight, version, 1)
    {
        FillColor = fillColor;
        // The four values are two corners. A shorter buffer is clamped by SetPoints.
        SetPoints(points, 4);
        HasChanged = false;
    }

    public override int ForeColor { get => _lineColor; set => _lineColor = value; }
}

public class Ellipse : DrawAnnotation
{
    public Ellipse(int id, int baseId, int group, double[] points, int foreColor, int fillColor, double lineWidth,
        int opacity, double zoomX, double zoomY, PageInfo info, double sourcePageWidth, double sourcePageHeight, int version)
        : base(id, baseId, group, AnnotationType.SHAPE, foreColor, lineWidth, false, PEN_MODE_NORMAL, opacity, zoomX, zoomY,
            info, sourcePageWidth, sourcePageHeight, version, 2)
    {
        FillColor = fillColor;
        SetPoints(points, 4);
        HasChanged = false;
    }

    public override int ForeColor { get => _lineColor; set => _lineColor = value; }
}

public class Arrow : DrawAnnotation
{
    public Arrow(int id, int baseId, int group, double[] points, int foreColor, double lineWidth, int opacity,
        double zoomX, double zoomY, PageInfo info, double sourcePageWidth, double sourcePageHeight, int version)
        : base(id, baseId, group, AnnotationType.SHAPE, foreColor, lineWidth, false, PEN_MODE_NORMAL, opacity, zoomX, zoomY,
            info, sourcePageWidth, sourcePageHeight, version, 3)
    {
        SetPoints(points, 4);
        HasChanged = false;
    }

    public override int ForeColor { get => _lineColor; set => _lineColor = value; }
}

public class Crescendo : DrawAnnotation
{
    public Crescendo(int id, int baseId, int group, double[] points, int foreColor, double lineWidth, double zoomX,
        double zoomY, PageInfo info, double sourcePageWidth, double sourcePageHeight, int version, bool decrescendo)
        : base(id, baseId, group, AnnotationType.SHAPE, foreColor, lineWidth, false, PEN_MODE_NORMAL, 100, zoomX, zoomY,
            info, sourcePageWidth, sourcePageHeight, version, decrescendo ? 5 : 4)
    {
        SetPoints(points, 4);
        HasChanged = false;
    }

    public override int ForeColor { get => _lineColor; set => _lineColor = value; }
}

public class PianoStaff : DrawAnnotation
{
    public PianoStaff(int id, int baseId, int group, double[] points, double zoomX, double zoomY, PageInfo info,
        double sourcePageWidth, double sourcePageHeight, int version)
        : base(id, baseId, group, AnnotationType.SHAPE, Colors.BLACK, 1, false, PEN_MODE_NORMAL, 100, zoomX, zoomY,
            info, sourcePageWidth, sourcePageHeight, version, 6)
    {
        SetPoints(points, 4);
        HasChanged = false;
    }

    public override int ForeColor { get => _lineColor; set => _lineColor = value; }
}

/// <summary>
/// An image, SVG or music-font symbol placed on the page.
/// </summary>
public class Stamp : Annotation
{
    public Stamp(int id, int baseId, int group, double[] points, StampImage image, int opacity, int color,
        double zoomX, double zoomY, PageInfo info, double sourcePageWidth, double sourcePageHeight, int version)
        : base(id, baseId, group, AnnotationType.STAMP, opacity, zoomX, zoomY, info, sourcePageWidth, sourcePageHeight, version)
    {
        Image = image;
        // ForeColor is set before SetPoints; HasChanged is not reset here.
        ForeColor = color;
        SetPoints(points, 4);
    }

    public StampImage Image { get; set; }

    /// <summary>
    /// This is false when there is no image.
    /// </summary>
    public bool AwaitingUpdatedImage => Image != null && Image.AwaitingUpdatedImage;
}

/// <summary>
/// A box of text with its font, colors, border and alignment.
/// </summary>
public class TextBox : Annotation
{
    public TextBox(int id, int baseId, int group, double[] points, int textColor, int fillColor, int borderColor,
        double borderWidth, int fontFamily, double fontSize, int fontStyle, string text, int textAlign, bool hasBorder,
        int opacity, bool isAutosizing, double zoomX, double zoomY, double lineSpacing, PageInfo info,
        double sourcePageWidth, double sourcePageHeight, int version)
        : base(id, baseId, group, AnnotationType.TEXT_BOX, opacity, zoomX, zoomY, info, sourcePageWidth, sourcePageHeight, version)
    {
        TextColor = textColor;
        FillColor = fillColor;
        BorderColor = borderColor;
        BorderWidth = borderWidth;
        FontFamily = fontFamily;
        FontSize = fontSize;
        FontStyle = fontStyle;
        Text = text;
        TextAlign = textAlign;
        HasBorder = hasBorder;
        IsAutosizing = isAutosizing;
        LineSpacing = lineSpacing;
        // Points are copied last, after every text property has been assigned.
        SetPoints(points, 4);
    }

    public int TextColor { get; set; }
    public int BorderColor { get; set; }
    public double BorderWidth { get; set; }
    public int FontFamily { get; set; }
    public double FontSize { get; set; }
    public int FontStyle { get; set; }
    public string Text { get; set; }
    public int TextAlign { get; set; }
    public bool HasBorder { get; set; }
    public bool IsAutosizing { get; set; }
    public double LineSpacing { get; set; }
}
