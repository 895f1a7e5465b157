/*
 * Holds a freehand ink annotation as a list of point segments, each a flat x,y array with its own
 * stroke width, and turns them into SkiaSharp paths for drawing, hit-testing, erasing and
 * serialization. Points arrive in a flat buffer (a width flag, then a count, a size and
 * coordinates per segment), which the first constructor parses and validates, and they leave
 * through PointCount, GetPointBuf and FillPointBuf in the same layout. Each segment keeps Path in
 * page units and RenderPath scaled to the canvas. CheckIfUpdateNeeded rebuilds RenderPath whenever
 * the scale changes or _paintPathsCreated has been set by edits, moves or erasing, and Render then
 * strokes it. A pair of float.MaxValue coordinates splits a segment into separate sub-strokes, and
 * the drawing and hit-test loops below treat it as a break. Without variable width, the points
 * after each start point come in groups of three drawn as cubic Béziers; with it, consecutive
 * points are joined by quadratic curves through midpoints.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;

namespace MobileSheetsPro.Annotations
{
    /// <summary>
    /// Also IDisposable because each segment owns SKPath objects and the class owns _paint; Dispose
    /// releases both, and the finalizer calls it only while _paint is still set.
    /// </summary>
    public class FreeForm : DrawAnnotation, IDisposable
    {
        public const int SMOOTH_NONE = 0;
        public const int SMOOTH_MINOR = 1;
        public const int SMOOTH_MODERATE = 2;
        public const int SMOOTH_AGGRESSIVE = 3;

        /// <summary>
        /// One run of points sharing a stroke width. Points may be longer than NumPoints (see
        /// Resize), so code must read only the first NumPoints values. Path holds the geometry in
        /// page units; RenderPath is either a scaled clone of it or the very same object, which is
        /// why disposal compares the two before releasing RenderPath.
        /// </summary>
        public class PointSegment : IDisposable
        {
            /// <summary>
            /// Stroke width in page units; Render multiplies it by the horizontal scale when
            /// drawing.
            /// </summary>
            public double Size { get; set; }
            public double[] Points { get; set; }
            public SKPath Path { get; set; }
            public SKPath RenderPath { get; set; }
            public int NumPoints { get; set; } = 0;
            /// <summary>
            /// Refreshed by PointCount from ValidatePointArray; GetPointBuf and FillPointBuf write
            /// only segments where it is true.
            /// </summary>
            public bool IsValid { get; set; } = true;

            public PointSegment()
            {
            }

            /// <summary>
            /// Allocates an exact-size zeroed array and an empty Path; RenderPath stays null until
            /// CreatePaintPath or a render pass fills it.
            /// </summary>
            public PointSegment(double size, int numPoints)
            {
                Size = size;
                Points = new double[numPoints];
                NumPoints = numPoints;
                Path = new SKPath();
            }

            public PointSegment(PointSegment segment, bool setPath)
            {
                Size = segment.Size;
                NumPoints = segment.NumPoints;

                // Copies only the live prefix, so a source grown by Resize yields a copy whose
                // array length equals NumPoints.
                if (segment.Points.Length == segment.NumPoints)
                {
                    Points = (double[]) segment.Points.Clone();
                }
                else
                {
                    Points = new double[segment.NumPoints];
                    Array.Copy(segment.Points, 0, Points, 0, segment.NumPoints);
                }

                // With setPath false both paths stay null, and the caller must build them later,
                // for example through CreatePaintPath.
                if(setPath)
                {
                    try
                    {
                        // If cloning Path fails, the error is reported and both paths are left
                        // null without trying RenderPath.
                        Path = segment.Path?.Clone();
                    }
                    catch (Exception e)
                    {
                        ExceptionHandler.HandleException(e);
                        Path = null;
                        RenderPath = null;
                        return;
                    }

                    try
                    {
                        // Cloned separately even when the source RenderPath is the same object as
                        // its Path, so the copy then holds two distinct path objects; a failed
                        // clone just leaves RenderPath null.
                        RenderPath = segment.RenderPath?.Clone();
                    }
                    catch (Exception)
                    {
                        RenderPath = null;
                    }
                }
            }

            /// <summary>
            /// Replaces the point array with a zeroed one of the given length but leaves both paths
            /// untouched, so the caller must rebuild them after filling in points.
            /// </summary>
            public void Set(double size, int numPoints)
            {
                Size = size;
                Points = new double[numPoints];
                NumPoints = numPoints;
            }

            /// <summary>
            /// Releases native paths if the owner never called Dispose; ClearPaths nulls both
            /// references, so after an explicit Dispose this does nothing.
            /// </summary>
            ~PointSegment()
            {
                if (RenderPath != null || Path != null)
                {
                    Dispose();
                }
            }

            /// <summary>
            /// Only grows the array, keeping existing values and NumPoints; a smaller or equal size
            /// does nothing. Example: an array of length 8 resized to 12 gets 12 slots, the last
            /// four zero.
            /// </summary>
            public void Resize(int newSize)
            {
                if (newSize > Points.Length)
                {
                    double[] temp = new double[newSize];
                    Array.Copy(Points, 0, temp, 0, Points.Length);
                    Points = temp;
                }
            }

            public void Dispose()
            {
                ClearPaths();
            }

            /// <summary>
            /// Static, so across all segments only the first disposal failure is reported; later
            /// ones are swallowed.
            /// </summary>
            private static bool _firstCleanupException = true;
            public void ClearPaths()
            {
                // Skipped when RenderPath is the same object as Path, so that single object is
                // disposed once, by the Path step below.
                if (RenderPath != null && RenderPath != Path)
                {
                    try
                    {
                        RenderPath.Dispose();
                    }
                    catch (Exception e)
                    {
                        if (_firstCleanupException)
                        {
                            ExceptionHandler.HandleException(e);
                            _firstCleanupException = false;
                        }
                    }
                }

                try
                {
                    Path?.Dispose();
                }
                catch (Exception e)
                {
                    if (_firstCleanupException)
                    {
                        ExceptionHandler.HandleException(e);
                        _firstCleanupException = false;
                    }
                }

                // Both references are cleared even after a failed dispose, so the finalizer's
                // check then finds nothing left to release.
                Path = null;
                RenderPath = null;
            }
        }

        [System.Diagnostics.DebuggerBrowsable(
            System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<PointSegment> _points = new List<PointSegment>();
        /// <summary>
        /// Segments in drawing order. UpdatePath appends to the last entry, so the list must not be
        /// empty when UpdatePath runs.
        /// </summary>
        public List<PointSegment> Points
        {
            get { return _points; }
            set { _points = value; }
        }
        /// <summary>
        /// Scale factors used for the current RenderPath clones; CheckIfUpdateNeeded compares
        /// against them to decide whether to rebuild. Starting at 0 makes the first real scale
        /// differ.
        /// </summary>
        private double _lastScaleX = 0, _lastScaleY = 0;
        /// <summary>
        /// When true, the next CheckIfUpdateNeeded rebuilds every RenderPath even if the scale is
        /// unchanged. Resource setup, appends, moves, erasing and copying set it; the rebuild
        /// clears it.
        /// </summary>
        private bool _paintPathsCreated = true;

        [System.Diagnostics.DebuggerBrowsable(
            System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _variableWidth = false;
        /// <summary>
        /// Chooses the curve model for the whole annotation: true joins points with midpoint
        /// quadratics and hit-tests per point, false reads cubic triples. It is also written as the
        /// first value of the point buffer.
        /// </summary>
        public bool VariableWidth
        {
            get { return _variableWidth; }
            private set { _variableWidth = value; }
        }

        [System.Diagnostics.DebuggerBrowsable(
            System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _isClipped;
        [System.Diagnostics.DebuggerBrowsable(
            System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _lastClipWidth;
        [System.Diagnostics.DebuggerBrowsable(
            System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _lastClipHeight;

        public bool IsClipped
        {
            get { return _isClipped; }
            set { _isClipped = value; }
        }

        public double LastClipWidth
        {
            get { return _lastClipWidth; }
            set { _lastClipWidth = value; }
        }

        public double LastClipHeight
        {
            get { return _lastClipHeight; }
            set { _lastClipHeight = value; }
        }

        public double LastScaleX => _lastScaleX;
        public double LastScaleY => _lastScaleY;

        public FreeForm(int id, int baseId, int group, double[] points,
            int numPoints, int foreColor, double lineWidth, bool isHighlight,
            bool isDashed, int opacity, double zoomX, double zoomY,
            PageInfo info, double sourcePageWidth, double sourcePageHeight, 
            int version) : base(id, baseId, group, isHighlight ? 2 : 1, foreColor, lineWidth, false, 
                isDashed ? 3 : 1, opacity, zoomX, zoomY, info, sourcePageWidth, sourcePageHeight, version, 
                    isHighlight ? 2 : 0)
        {
            IsHighlight = isHighlight;
            // Flag value 1 selects variable width; a version 0 annotation with no source page
            // width is also treated as variable width whatever the flag says.
            VariableWidth = (points[0] == 1 || (version == 0 && sourcePageWidth == 0));
            // -1 means no size has been read yet. Without variable width only the first segment's
            // size is read and every later segment reuses it; with it, each segment's own size is
            // used.
            double currentSize = -1;
            // Index 0 held the flag, so segment headers start at 1: the count sits at index, the
            // size at index+1 and the coordinates from index+2.
            int index = 1;
            do
            {
                int currN = (int) points[index];
                // A count that reads as int.MaxValue ends parsing.
                if (currN >= int.MaxValue)
                    break;
                if (currentSize < 0 || VariableWidth)
                    currentSize = points[index+1];
                // Sizes above 300 are replaced by 3.
                if(currentSize > 300)
                {
                    currentSize = 3;
                }
                // Segments with no points, a non-positive size or a failed ValidatePointArray are
                // dropped, but index still advances past them below, so the next header stays
                // aligned. Example: buffer [0, 8, 2.5, eight coordinates] with numPoints 11 gives
                // one segment of 8 values, and index becomes 11, ending the loop.
                if (currN > 0 && currentSize > 0 && ValidatePointArray(points, index+2, currN))
                {
                    PointSegment pointSegment = new PointSegment(currentSize, currN);
                    Array.Copy(points, index+2, pointSegment.Points, 0, currN);
                    Points.Add(pointSegment);
                }
                index += currN + 2;
            } while (index < numPoints);

            // Builds each Path at page scale; RenderPath comes later from CheckIfUpdateNeeded, or
            // aliases Path when the source page size is zero.
            CreatePaintPath(false);
        }

        // Used for Copy
        public FreeForm(int id, int baseId, int group, List<PointSegment> segments,
            int foreColor, double lineWidth, bool isHighlight, bool isDashed,
            int opacity, double zoomX, double zoomY, PageInfo info, 
            double sourcePageWidth, double sourcePageHeight, 
            int version, bool setPaths, bool variableWidth) 
            : base(id, baseId, group, isHighlight ? 2 : 1, 
                  foreColor, lineWidth, false,
                isDashed ? 3 : 1, opacity, zoomX, zoomY, info, 
                    sourcePageWidth, sourcePageHeight, version, 
                    isHighlight ? 2 : 0)
        {
            IsHighlight = isHighlight;
            VariableWidth = variableWidth;
            // Each segment is deep-copied, so the new annotation never shares point arrays with
            // the source list.
            foreach (PointSegment segment in segments)
            {
                // With an unknown source page size the render path is the page path itself, so a
                // present Path is cloned and RenderPath is pointed at that clone instead of
                // copying the source's RenderPath.
                if (SourcePageWidth == 0 || SourcePageHeight == 0)
                {
                    if (segment.Path != null)
                    {
                        PointSegment clone = new PointSegment(segment, false);
                        clone.Path = segment.Path.Clone();
                        clone.RenderPath = clone.Path;
                        Points.Add(clone);
                    }
                    else
                    {
                        // Without a Path to clone, setPaths decides whether the copy gets cloned
                        // paths or none.
                        PointSegment clone = new PointSegment(segment, setPaths);
                        Points.Add(clone);
                    }
                }
                else
                {
                    PointSegment clone = new PointSegment(segment, setPaths);
                    Points.Add(clone);
                }
            }
            // When paths were not copied, they are built here from the points; with setPaths true
            // the cloned paths are kept as they are.
            if (!setPaths)
            {
                CreatePaintPath(false);
            }
        }

        /// <summary>
        /// Runs Dispose only while _paint exists, since Dispose nulls _paint; an already disposed
        /// object does nothing here.
        /// </summary>
        ~FreeForm()
        {
            if(_paint != null)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Creates the paint once, in the current night-mode color, and rebuilds page paths. On
        /// every call it also flags the render paths for a rebuild.
        /// </summary>
        public override void InitializeResources()
        {
            if (_paint == null)
            {
                // Resetting the tone to 0 makes CheckPageColorTone re-apply the current display
                // tone on the next render, unless that tone is 0.
                PageColorTone = 0;
                _paint = new SKPaint
                {
                    Color = _nightMode ?
                        Colors.SKColorFromInt(Annotation.InvertColor(_lineColor), Alpha) :
                        Colors.SKColorFromInt(_lineColor, Alpha),
                    StrokeWidth = (float)_lineWidth,
                    Style = SKPaintStyle.Stroke,
                    IsAntialias = true
                };

                // Dash intervals depend on stroke width, DASH_FACTOR and _lastScale, so they are
                // set after StrokeWidth is known.
                ChangePenModePaint(PenMode, _paint, _paint.StrokeWidth * DASH_FACTOR * _lastScale);
                CreatePaintPath(false);
            }
            // Set even when _paint already existed, so the next render rebuilds every RenderPath.
            _paintPathsCreated = true;
        }

        /// <summary>
        /// Rebuilds every segment's Path from its points, creating it if missing.
        /// </summary>
        private void CreatePaintPath(bool rewind)
        {
            foreach (PointSegment segment in Points)
            {
                // A separate RenderPath is stale once Path changes, so it is released; an aliased
                // one is left alone because it is the Path about to be refilled in place.
                if (segment.RenderPath != segment.Path)
                {
                    segment.RenderPath?.Dispose();
                    segment.RenderPath = null;
                }
                if(segment.Path == null)
                {
                    segment.Path = new SKPath();
                }
                // Built at scale 1; the canvas scale is applied later to a clone, never to Path.
                FreeForm.CreatePathFromPoints(segment, segment.Path, rewind, 
                    VariableWidth, 1, 1);
                // With no source page size there is no scaling step, so the page path is drawn
                // directly.
                if (SourcePageWidth == 0 || SourcePageHeight == 0)
                {
                    segment.RenderPath = segment.Path;
                }
            }
        }

        /// <summary>
        /// Fills path from a segment's points under the curve rule chosen by variableWidth. Used
        /// both here and by callers that rebuild a single segment.
        /// </summary>
        public static void CreatePathFromPoints(PointSegment segment,
            SKPath path,
            bool rewind,
            bool variableWidth, 
            double scaleX, double scaleY)
        {
            // Rewind and Reset both empty the path; Rewind keeps the allocated storage for reuse.
            if (rewind)
            {
                path.Rewind();
            }
            else
            {
                path.Reset();
            }
            bool moveTo = true;
            // Walks x,y pairs; the bound NumPoints - 1 keeps i + 1 in range when NumPoints is odd.
            for (int i = 0; i < segment.NumPoints - (1); i += 2)
            {
                double x1 = segment.Points[i];
                // A float.MaxValue x marks a break: the next real point starts a new subpath with
                // MoveTo.
                if(x1 == float.MaxValue)
                {
                    // In variable-width mode the curve drawn so far ends at the midpoint before
                    // the last point, so a LineTo to that last point completes the stroke before
                    // the break.
                    if (variableWidth && i >= 2 && segment.Points[i-2] != float.MaxValue)
                    {
                        path.LineTo(segment.Points[i - 2], segment.Points[i - 1]);
                    }
                    moveTo = true;
                    continue;
                }
                double y1 = segment.Points[i + 1];
                if (moveTo)
                {
                    moveTo = false;
                    path.MoveTo(x1, y1);
                }
                else
                {
                    // Non-variable mode: this point and the next two are a cubic's two control
                    // points and its end point, consumed together by advancing i by 4 here plus 2
                    // in the loop. Example with 8 values: MoveTo(p0) at i=0, then at i=2
                    // CubicTo(p1, p2, p3) leaves i at 6, and the step to 8 ends the loop. When no
                    // full triple is left, the remaining points add nothing.
                    if (!variableWidth && i + 5 < segment.NumPoints)
                    {
                        i += 2;
                        double wp1x = segment.Points[i];
                        double wp1y = segment.Points[i + 1];
                        i += 2;
                        path.CubicTo(x1, y1,
                                  wp1x, wp1y,
                                  segment.Points[i], segment.Points[i + 1]);
                    }
                    else if (variableWidth)
                    {
                        // Variable-width mode: the previous point is the control point and the
                        // midpoint between it and this point is the end, giving a smooth curve
                        // through midpoints. Example: points (0,0), (10,0), (10,10) give
                        // MoveTo(0,0), QuadTo((0,0),(5,0)), QuadTo((10,0),(10,5)).
                        path.QuadTo(segment.Points[i - 2], segment.Points[i - 1],
                                (x1 + segment.Points[i - 2]) / 2,
                                (y1 + segment.Points[i - 1]) / 2);
                    }
                }
            }
        }

        /// <summary>
        /// Same curve rules as CreatePathFromPoints, but it appends to the existing path from
        /// offset on without clearing it, so UpdatePath can add only new points. The point at
        /// offset always opens a new subpath with MoveTo, and the mode comes from the instance's
        /// VariableWidth.
        /// </summary>
        private void CreatePaintPath(PointSegment segment, SKPath path, int offset)
        {
            bool moveTo = true;
            for (int i = offset; i < segment.NumPoints - 1; i += 2)
            {
                double x1 = segment.Points[i];
                if (x1 == float.MaxValue)
                {
                    if (VariableWidth && i >= 2)
                        path.LineTo(segment.Points[i - 2], segment.Points[i - 1]);

                    moveTo = true;
                    continue;
                }
                double y1 = segment.Points[i + 1];
                if (moveTo)
                {
                    moveTo = false;
                    path.MoveTo(x1, y1);
                }
                else
                {
                    if(!VariableWidth && i + 5 < segment.NumPoints)
                    {
                        i += 2;
                        double wp1x = segment.Points[i];
                        double wp1y = segment.Points[i + 1];
                        i += 2;
                        path.CubicTo(x1, y1,
                                  wp1x, wp1y,
                                  segment.Points[i], segment.Points[i + 1]);
                    }
                    else if(VariableWidth)
                    {
                        path.QuadTo(segment.Points[i - 2], segment.Points[i - 1],
                            (x1 + segment.Points[i - 2]) / 2,
                            (y1 + segment.Points[i - 1]) / 2);
                    }
                }
            }
        }

        /// <summary>
        /// Adds newly drawn point segments to the stroke and extends the page paths to match.
        /// </summary>
        public void UpdatePath(List<PointSegment> points)
        {
            foreach (PointSegment segment in points)
            {
                // Each incoming segment is compared with the current last segment, which may be
                // one added in an earlier pass of this loop.
                PointSegment lastSegment = Points[Points.Count - 1];
                // Equal size means the new points continue the last segment; a different size
                // starts a new segment, since one segment has one stroke width.
                bool paths = (segment.Size == lastSegment.Size);
                PointSegment currSegment = lastSegment;
                int oldNumPoints = 0;
                if (!paths)
                {
                    currSegment = new PointSegment(segment.Size, segment.NumPoints);
                    Array.Copy(segment.Points, 0, currSegment.Points, 0, 
                        segment.NumPoints);
                    Points.Add(currSegment);
                }
                else
                {
                    oldNumPoints = lastSegment.NumPoints;
                    // The merged array is sized exactly to the old plus the new counts. Example: 8
                    // existing values plus 6 new gives 14, and drawing starts at offset 8.
                    double[] points2 = new double[segment.NumPoints + oldNumPoints];
                    Array.Copy(lastSegment.Points, 0, points2, 0, oldNumPoints);
                    Array.Copy(segment.Points, 0, points2, oldNumPoints, 
                        segment.NumPoints);
                    lastSegment.Points = points2;
                    lastSegment.NumPoints = lastSegment.Points.Length;
                }
                if (currSegment.Path == null)
                {
                    currSegment.Path = new SKPath();
                }
                // oldNumPoints is 0 for a new segment, so the whole segment is drawn; for a merge
                // only the appended tail is added onto the existing Path.
                CreatePaintPath(currSegment, currSegment.Path, oldNumPoints);
            }
            // Flags a render-path rebuild so the scaled copies pick up the new geometry.
            _paintPathsCreated = true;
            UpdateBoundingBox();
        }

        /// <summary>
        /// Recomputes the axis-aligned box around all real points, then the selection box and
        /// centre point from it.
        /// </summary>
        public override void UpdateBoundingBox()
        {
            if (BoundingBox == null)
            {
                BoundingBox = new double[8];
            }
            double tol = BoundingBoxMargin;
            // Starting values are the float extremes so the first real point replaces them; break
            // markers are skipped so they never widen the box.
            double minX = float.MaxValue;
            double maxX = -float.MaxValue;
            double minY = float.MaxValue;
            double maxY = -float.MaxValue;
            foreach(PointSegment segment in Points)
            {
                for(int i = 0; i < segment.NumPoints - 1; i+=2)
                {
                    if (segment.Points[i] == float.MaxValue)
                        continue;
                    if(segment.Points[i] < minX)
                    {
                        minX = segment.Points[i];
                    }
                    if (segment.Points[i] > maxX)
                    {
                        maxX = segment.Points[i];
                    }
                    if (segment.Points[i + 1] < minY)
                    {
                        minY = segment.Points[i+1];
                    }
                    if (segment.Points[i + 1] > maxY)
                    {
                        maxY = segment.Points[i+1];
                    }
                }
            }

            // BoundingBox holds four corners as x,y pairs in the order (minX,minY), (maxX,minY),
            // (maxX,maxY), (minX,maxY), each pushed out by BoundingBoxMargin. Example: points
            // spanning x 10..50 and y 20..40 with margin 3 give (7,17), (53,17), (53,43), (7,43).
            BoundingBox[0] = minX - tol;
            BoundingBox[1] = minY - tol;
            BoundingBox[2] = maxX + tol;
            BoundingBox[3] = BoundingBox[1];
            BoundingBox[4] = BoundingBox[2];
            BoundingBox[5] = maxY + tol;
            BoundingBox[6] = BoundingBox[0];
            BoundingBox[7] = BoundingBox[5];
            SelectionBox = BoundingBox;

            // The centre comes from the raw extremes, so the margin does not shift it.
            CenterPoint.X = (minX + maxX) / 2;
            CenterPoint.Y = (minY + maxY) / 2;
        }

        /// <summary>
        /// Half the line width is added because a stroke extends that far on each side of its
        /// centre line.
        /// </summary>
        public override double BoundingBoxMargin => BoundingBoxOffset + _lineWidth / 2;

        /// <summary>
        /// Switches the paint between the inverted and the plain line color.
        /// </summary>
        private void InvertForNightMode(bool invert)
        {
            int color;
            if (invert)
            {
                color = Annotation.InvertColor(_lineColor);
            }
            else
            {
                color = _lineColor;
            }

            if(_paint != null)
            {
                _paint.Color = Colors.SKColorFromInt(color, Alpha);
            }

            // Recorded even when _paint is null, so InitializeResources later picks the matching
            // color.
            _nightMode = invert;
        }

        protected void CheckPageColorTone(bool nightMode)
        {
            // Runs only outside night mode and only when the display tone differs from the one
            // last applied, so each tone change is handled once.
            if (!nightMode && PageColorTone != DisplayConfig.PageColorTone)
            {
                PageColorTone = DisplayConfig.PageColorTone;
                int newColor = _lineColor;
                if (DisplayConfig.PageColorTone == 1)
                {
                    newColor = DisplayConfig.Sepia;
                }
                else if (DisplayConfig.PageColorTone == 2)
                {
                    newColor = DisplayConfig.Gray;
                }
                else if (DisplayConfig.PageColorTone == 3)
                {
                    newColor = DisplayConfig.Cool;
                }
                else if (DisplayConfig.PageColorTone == 4)
                {
                    newColor = DisplayConfig.CustomColorTone;
                }
                // Only white strokes take on the tone color; other colors keep their paint,
                // although the new tone is still recorded above. Tone 0 or an unlisted value keeps
                // _lineColor.
                if (_lineColor == Colors.WHITE && _paint != null)
                {
                    _paint.Color = Colors.SKColorFromInt(newColor, Alpha);
                }
            }
        }

        /// <summary>
        /// Brings each RenderPath in line with the current canvas scale.
        /// </summary>
        protected void CheckIfUpdateNeeded(double canvasWidth, double canvasHeight,
            int croppedOffsetX, int croppedOffsetY)
        {
            // With no source page size, points are used at scale 1 and RenderPath already aliases
            // Path, so no rebuild happens.
            if (SourcePageWidth == 0 || SourcePageHeight == 0)
            {
                _lastScaleX = 1;
                _lastScaleY = 1;
                SetLastScale(_lastScaleX);
                return;
            }
            // The scale maps cropped page units to canvas pixels. Example: a canvas width of 1200
            // over a cropped width of 600 gives scaleX 2, so a segment of Size 1.5 is stroked 3
            // pixels wide.
            double scaleX = canvasWidth / GetCroppedWidth(croppedOffsetX);
            double scaleY = canvasHeight / GetCroppedHeight(croppedOffsetY);
            if (scaleX != _lastScaleX || scaleY != _lastScaleY ||
                _paintPathsCreated)
            {
                SKMatrix scaleMatrix = SKMatrix.CreateScale((float) scaleX,
                    (float)scaleY);
                foreach (PointSegment segment in Points)
                {
                    // Only a separate clone is disposed; an aliased RenderPath is the page path
                    // and must survive.
                    if(segment.RenderPath != null && segment.RenderPath != segment.Path)
                    {
                        segment.RenderPath.Dispose();
                    }
                    // A missing Path is rebuilt from the points before cloning, so a segment
                    // copied without paths still renders.
                    if (segment.Path == null)
                    {
                        segment.Path = new SKPath();
                        FreeForm.CreatePathFromPoints(segment, 
                            segment.Path, false, VariableWidth, 1, 1);
                    }
                    // Path stays in page units and only the clone is transformed, so repeated
                    // rescaling never compounds.
                    segment.RenderPath = segment.Path?.Clone();
                    segment.RenderPath?.Transform(scaleMatrix);
                }
                _lastScaleX = scaleX;
                _lastScaleY = scaleY;
                // Only the horizontal factor is passed on, matching Render, which scales stroke
                // width by _lastScaleX.
                SetLastScale(_lastScaleX);
                _paintPathsCreated = false;
            }
        }

        public override void Render(SKCanvas canvas, bool nightMode, bool renderHighlightBehind,
            BackBufferHolder holder, double canvasWidth, double canvasHeight,
            int croppedOffsetX, int croppedOffsetY)
        {
            // Creates the paint lazily on the first render.
            if (_paint == null)
            {
                InitializeResources();
            }

            // Order matters: render paths are refreshed before the color checks and the drawing
            // below use them.
            CheckIfUpdateNeeded(canvasWidth, canvasHeight, croppedOffsetX, croppedOffsetY);
            CheckPageColorTone(nightMode);

            // Night-mode inversion is applied only when the requested mode differs from the one
            // last applied.
            if (nightMode != _nightMode)
            {
                InvertForNightMode(nightMode);
            }

            // For a highlight drawn behind the page, a white highlight under a non-zero page tone
            // outside night mode is skipped entirely; otherwise the holder is marked as containing
            // drawing.
            if (IsHighlight && renderHighlightBehind && !IsMoving)
            {
                if (!DisplayConfig.NightMode && PageColorTone != 0
                    && _lineColor == Colors.WHITE)
                {
                    return;
                }
                holder.ContainsDrawing = true;
            }

            if (_paint == null)
                return;
            if (IsHighlight && renderHighlightBehind && !IsMoving)
            {
                // Multiply lets the page content show through the highlight; the paint is set back
                // to SrcOver after the loop so it is not left in this mode.
                _paint.BlendMode = SKBlendMode.Multiply;
            }

            foreach (PointSegment segment in Points)
            {
                // One paint serves all segments, so its width is reset per segment from that
                // segment's size.
                _paint.StrokeWidth = (float)(segment.Size * _lastScaleX);
                try
                {
                    // A draw error on one segment is swallowed so the remaining segments still
                    // draw.
                    if(segment.RenderPath != null)
                        canvas.DrawPath(segment.RenderPath, _paint);
                }
                catch (Exception)
                {
                    
                }
            }
            if (IsHighlight && renderHighlightBehind && !IsMoving)
            {
                _paint.BlendMode = SKBlendMode.SrcOver;
            }
        }

        /// <summary>
        /// Draws the stroke, then an erase or selection outline and the selection rectangle when
        /// they apply.
        /// </summary>
        public override void Render(SKCanvas canvas,
            bool nightMode,
            SKPaint selectionBoxPaint,
            SKPaint selectionCirclePaint,
            bool drawSelectionBox,
            bool renderHighlightBehind,
            BackBufferHolder holder,
            double canvasWidth, double canvasHeight,
            int croppedOffsetX, int croppedOffsetY, SKPaint eraseHighlightPaint)
        {
            Render(canvas,
                nightMode,
                renderHighlightBehind,
                holder,
                canvasWidth, canvasHeight,
                croppedOffsetX, croppedOffsetY);

            // The outline is drawn when an erase highlight is requested, or as a selection outline
            // when the annotation is selected and not being resized or moved.
            if (DrawEraseHighlight || (drawSelectionBox && IsSelected
                && !IsResizing && !IsMoving))
            {
                // The scale is 1 when there is no source page size, matching the unscaled render
                // paths.
                double scaleX = (SourcePageWidth == 0 || SourcePageHeight == 0) ? 1 :
                    _lastScaleX;
                eraseHighlightPaint.Style = SKPaintStyle.Stroke;
                double oldWidth = eraseHighlightPaint.StrokeWidth;
                // The outline width is the paint's own width plus the stroke's scaled width, so it
                // shows around the stroke. Highlights use the annotation LineWidth for every
                // segment; other strokes use each segment's size.
                eraseHighlightPaint.StrokeWidth = (float)(oldWidth +
                    LineWidth * scaleX);
                if (_paint != null)
                {
                    eraseHighlightPaint.StrokeCap = _paint.StrokeCap;
                }
                foreach (PointSegment segment in Points)
                {
                    if (!IsHighlight)
                    {
                        eraseHighlightPaint.StrokeWidth = (float)(oldWidth +
                            segment.Size * scaleX);
                        if(_paint != null)
                        {
                            _paint.StrokeWidth = (float)segment.Size;
                        }
                    }
                    try
                    {
                        if (segment.RenderPath != null)
                            canvas.DrawPath(segment.RenderPath, eraseHighlightPaint);
                    }
                    catch (Exception)
                    {

                    }
                }

                // The width is restored from the saved value, and the style is left as
                // StrokeAndFill.
                eraseHighlightPaint.StrokeWidth = (float)oldWidth;
                eraseHighlightPaint.Style = SKPaintStyle.StrokeAndFill;
            }


            if (drawSelectionBox && IsSelected && !IsResizing && !IsMoving)
            {
                double scaleX = (SourcePageWidth == 0 || SourcePageHeight == 0) ? 1 :
                    _lastScaleX;
                double scaleY = (SourcePageWidth == 0 || SourcePageHeight == 0) ? 1 :
                    _lastScaleY;
                // Indices 0,1 and 4,5 are the min and max corners written by UpdateBoundingBox,
                // scaled to canvas units.
                double minX = SelectionBox[0] * scaleX;
                double minY = SelectionBox[1] * scaleY;
                double maxX = SelectionBox[4] * scaleX;
                double maxY = SelectionBox[5] * scaleY;
                canvas.DrawRect(minX, minY, maxX, maxY,
                    selectionBoxPaint);
            }
        }

        /// <summary>
        /// Same outline and box drawing as the long Render overload, but without drawing the stroke
        /// and without a drawSelectionBox switch; it uses _lastScaleX and _lastScaleY as left by an
        /// earlier render.
        /// </summary>
        public void RenderSelection(SKCanvas canvas,
            SKPaint selectionBoxPaint, SKPaint eraseHighlightPaint)
        {
            if (DrawEraseHighlight || (IsSelected && !IsResizing && !IsMoving))
            {
                double scaleX = (SourcePageWidth == 0 || SourcePageHeight == 0) ? 1 :
                    _lastScaleX;
                eraseHighlightPaint.Style = SKPaintStyle.Stroke;
                double oldWidth = eraseHighlightPaint.StrokeWidth;
                eraseHighlightPaint.StrokeWidth = (float)(oldWidth +
                    LineWidth * scaleX);
                if (_paint != null)
                {
                    eraseHighlightPaint.StrokeCap = _paint.StrokeCap;
                }
                foreach (PointSegment segment in Points)
                {
                    if (!IsHighlight)
                    {
                        eraseHighlightPaint.StrokeWidth = (float)(oldWidth +
                            segment.Size * scaleX);
                        if (_paint != null)
                        {
                            _paint.StrokeWidth = (float)segment.Size;
                        }
                    }
                    try
                    {
                        if (segment.RenderPath != null)
                            canvas.DrawPath(segment.RenderPath, eraseHighlightPaint);
                    }
                    catch (Exception)
                    {

                    }
                }

                eraseHighlightPaint.StrokeWidth = (float)oldWidth;
                eraseHighlightPaint.Style = SKPaintStyle.StrokeAndFill;
            }


            if (IsSelected && !IsResizing && !IsMoving)
            {
                double scaleX = (SourcePageWidth == 0 || SourcePageHeight == 0) ? 1 :
                    _lastScaleX;
                double scaleY = (SourcePageWidth == 0 || SourcePageHeight == 0) ? 1 :
                    _lastScaleY;
                double minX = SelectionBox[0] * scaleX;
                double minY = SelectionBox[1] * scaleY;
                double maxX = SelectionBox[4] * scaleX;
                double maxY = SelectionBox[5] * scaleY;
                canvas.DrawRect(minX, minY, maxX, maxY,
                    selectionBoxPaint);
            }
        }

        /// <summary>
        /// Draws only the erase outline, and refreshes render paths first because it may run
        /// without a preceding Render at the current canvas size.
        /// </summary>
        public void RenderEraseHighlight(SKCanvas canvas, double canvasWidth, 
            double canvasHeight, int croppedOffsetX, int croppedOffsetY, 
            SKPaint eraseHighlightPaint)
        {
            if (DrawEraseHighlight)
            {
                CheckIfUpdateNeeded(canvasWidth, canvasHeight, 
                    croppedOffsetX, croppedOffsetY);
                double scaleX = (SourcePageWidth == 0 || SourcePageHeight == 0) ? 1 :
                    _lastScaleX;
                eraseHighlightPaint.Style = SKPaintStyle.Stroke;
                double oldWidth = eraseHighlightPaint.StrokeWidth;
                eraseHighlightPaint.StrokeWidth = (float)(oldWidth +
                    LineWidth * scaleX);
                if (_paint != null)
                {
                    eraseHighlightPaint.StrokeCap = _paint.StrokeCap;
                }
                foreach (PointSegment segment in Points)
                {
                    if (!IsHighlight)
                    {
                        eraseHighlightPaint.StrokeWidth = (float)(oldWidth +
                            segment.Size * scaleX);
                        if (_paint != null)
                        {
                            _paint.StrokeWidth = (float)segment.Size;
                        }
                    }
                    try
                    {
                        if (segment.RenderPath != null)
                            canvas.DrawPath(segment.RenderPath, eraseHighlightPaint);
                    }
                    catch (Exception)
                    {

                    }
                }

                eraseHighlightPaint.StrokeWidth = (float)oldWidth;
                eraseHighlightPaint.Style = SKPaintStyle.StrokeAndFill;
            }
        }

        public override void Resize(double x, double y, int type, bool updateBoundingBox)
        {
        }

        /// <summary>
        /// Moves the stroke so its centre tracks (x, y), keeping the result inside the given page
        /// bounds.
        /// </summary>
        public override void Move(double x, double y, bool updateBoundingBox,
            double pageMinX, double pageMinY, double pageMaxX, double pageMaxY)
        {
            // The wanted offset is the target minus the current centre plus the drag start offset;
            // GetAllowedDx and GetAllowedDy limit it using the page bounds passed in.
            double dx = GetAllowedDx(x - CenterPoint.X
                        + StartDeltaX, pageMinX, pageMaxX);
            double dy = GetAllowedDy(y - CenterPoint.Y
                        + StartDeltaY, pageMinY, pageMaxY);
            int count = Points.Count;
            for (int j = 0; j < count; j++)
            {
                PointSegment segment = Points[j];
                for (int i = 0; i < segment.NumPoints - 1; i += 2)
                {
                    // Break markers must stay exactly float.MaxValue, so they are not offset.
                    if (segment.Points[i] == float.MaxValue)
                        continue;
                    segment.Points[i] += dx;
                    segment.Points[i + 1] += dy;
                }
                // Path is shifted in place rather than rebuilt, so it must already exist;
                // RenderPath is rebuilt from it on the next render because of the flag below.
                segment.Path.Offset(dx, dy);
            }
            _paintPathsCreated = true;
            HasChanged = true;
            RequiresRecreation = true;
            CenterPoint.Offset(dx, dy);
            // MoveBox is offset on every call, so it must be set before moving; when the bounding
            // box is recomputed it is cleared and must be set again before the next move.
            MoveBox.Offset(dx, dy);
            if (updateBoundingBox)
            {
                UpdateBoundingBox();
                MoveBox = null;
            }
        }

        /// <summary>
        /// True as soon as any part of any segment falls in or crosses the rectangle.
        /// </summary>
        public override bool IsInsideSelectionBox(double left, double top, 
            double right, double bottom)
        {
            for (int count = 0; count < Points.Count; count++)
            {
                PointSegment currSegment = Points[count];
                int n = currSegment.NumPoints;
                // Variable width: any real point inside the rectangle selects the stroke.
                if (VariableWidth)
                {
                    for (int i = 0; i < n - 1; i += 2)
                    {
                        if (currSegment.Points[i] == float.MaxValue)
                            continue;
                        if (PolygonMath.PointIsInsideRect(
                            currSegment.Points[i], currSegment.Points[i + 1], 
                            left, top, right, bottom))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // Each cubic is approximated by three straight pieces: start to the midpoint
                    // of start and first control, that midpoint to the midpoint of second control
                    // and end, and on to the end. Example: start (0,0), controls (4,0) and (8,4),
                    // end (8,8) give pieces (0,0)-(2,0)-(8,6)-(8,8).
                    for (int i = 2; i < n - 5; i += 2)
                    {
                        // A break just before: moving one point on makes the move point after the
                        // break the next start.
                        if (currSegment.Points[i - 2] == float.MaxValue)
                            continue;
                        // A break right after the start: skipping ahead makes the point after the
                        // break the next start.
                        if (currSegment.Points[i] == float.MaxValue)
                        {
                            i += 2;
                            continue;
                        }

                        double x1 = currSegment.Points[i - 2];
                        double y1 = currSegment.Points[i - 1];
                        double x2 = (currSegment.Points[i] + x1) / 2;
                        double y2 = (currSegment.Points[i + 1] + y1) / 2;
                        double x3 = currSegment.Points[i + 4];
                        double y3 = currSegment.Points[i + 5];
                        double x4 = (currSegment.Points[i + 2] + x3) / 2;
                        double y4 = (currSegment.Points[i + 3] + y3) / 2;

                        if (LineMath.LineIntersectsRect(x1, y1, x2, y2, left, top,
                                right, bottom) ||
                            LineMath.LineIntersectsRect(x2, y2, x4, y4, left, top,
                                right, bottom) ||
                            LineMath.LineIntersectsRect(x4, y4, x3, y3, left, top, 
                                right, bottom))
                        {
                            return true;
                        }

                        // A piece lying wholly inside the rectangle touches no edge, so this
                        // endpoint test catches it.
                        if (PolygonMath.PointIsInsideRect(x1, y1,
                            left, top, right, bottom) &&
                            PolygonMath.PointIsInsideRect(x3, y3,
                                left, top, right, bottom))
                        {
                            return true;
                        }

                        // With the loop step this advances 6 values, so the next cubic starts at
                        // this one's end point.
                        i += 4;
                    }
                }
            }
            return false;
        }

        public override bool IsPointInside(double x, double y, double pointSizeX, 
            double pointSizeY)
        {
            // Returns false until resources exist.
            if (_paint == null)
                return false;
            // The tolerance is half of the stroke width plus the probe size, taking the larger
            // axis. Example: LineWidth 4 with a probe of 6 by 2 gives max(5, 3) = 5.
            double checkWidth = (LineWidth + pointSizeX) / 2;
            double checkHeight = (LineWidth + pointSizeY) / 2;
            double check = Math.Max(checkWidth, checkHeight);
            // Variable width tests the distance to each point only, not to the curves between
            // them.
            if (VariableWidth)
            {
                foreach (PointSegment segment in Points)
                {
                    if (segment.Points == null)
                        continue;
                    for(int i = 0; i < segment.NumPoints - 1; i+=2)
                    {
                        if (segment.Points[i] == float.MaxValue)
                            continue;

                        double distance = LineMath.Distance(
                            segment.Points[i], segment.Points[i + 1], x, y);
                        if (distance < check)
                            return true;
                    }
                }
            }
            else
            {
                if (Points == null)
                    return false;

                // The probe becomes a square of half-side check around (x, y), tested against the
                // same three-piece cubic approximation as IsInsideSelectionBox.
                double upper_left_x = x - check, 
                    upper_left_y = y - check,
                    lower_right_x = x + check, 
                    lower_right_y = y + check;

                for (int count = 0; count < Points.Count; count++)
                {
                    PointSegment currSegment = Points[count];
                    if (currSegment.Points == null)
                        continue;
                    int n = currSegment.NumPoints;
                    for (int i = 2; i < n - 5; i += 2)
                    {
                        if (currSegment.Points[i-2] == float.MaxValue)
                            continue;
                        if (currSegment.Points[i] == float.MaxValue)
                        {
                            i += 2;
                            continue;
                        }

                        double x1 = currSegment.Points[i - 2];
                        double y1 = currSegment.Points[i - 1];
                        double x2 = (currSegment.Points[i] + x1) / 2;
                        double y2 = (currSegment.Points[i + 1] + y1) / 2;
                        double x3 = currSegment.Points[i + 4];
                        double y3 = currSegment.Points[i + 5];
                        double x4 = (currSegment.Points[i + 2] + x3) / 2;
                        double y4 = (currSegment.Points[i + 3] + y3) / 2;

                        if (LineMath.LineIntersectsRect(x1, y1, x2, y2, 
                                upper_left_x, upper_left_y,
                            lower_right_x, lower_right_y) ||
                            LineMath.LineIntersectsRect(x2, y2, x4, y4, 
                                upper_left_x, upper_left_y,
                                lower_right_x, lower_right_y) ||
                            LineMath.LineIntersectsRect(x4, y4, x3, y3, 
                                upper_left_x, upper_left_y,
                                lower_right_x, lower_right_y))
                        {
                            return true;
                        }

                        if (PolygonMath.PointIsInsideRect(x1, y1,
                            upper_left_x, upper_left_y,
                            lower_right_x, lower_right_y) &&
                            PolygonMath.PointIsInsideRect(x3, y3,
                            upper_left_x, upper_left_y,
                            lower_right_x, lower_right_y))
                        {
                            return true;
                        }

                        i += 4;
                    }
                }
            }
            return false;
        }

        public override int GetResizeType(double x, double y)
        {
            return 0;
        }

        /// <summary>
        /// Returns the smallest distance from (x, y) to the straight pieces approximating the
        /// strokes, or float.MaxValue when there are none.
        /// </summary>
        public override double GetDistanceToPoint(double x, double y)
        {
            double smallest = float.MaxValue;
            foreach (PointSegment segment in Points)
            {
                if (VariableWidth)
                {
                    // Variable width measures against straight lines between consecutive points.
                    for (int i = 0; i < segment.NumPoints - 3; i += 2)
                    {
                        if (segment.Points[i] == float.MaxValue)
                            continue;
                        double distToLine = LineMath.DistanceFromPointToLine(
                            segment.Points[i], segment.Points[i + 1],
                            segment.Points[i + 2], segment.Points[i + 3], x, y);
                        if (distToLine < smallest)
                        {
                            smallest = distToLine;
                        }
                    }
                }
                else
                {
                    int n = segment.NumPoints;
                    // Cubics use the same three pieces as the hit tests.
                    for (int i = 2; i < n - 5; i += 2)
                    {
                        if (segment.Points[i - 2] == float.MaxValue)
                            continue;
                        if (segment.Points[i] == float.MaxValue)
                        {
                            i += 2;
                            continue;
                        }

                        double x2 = segment.Points[i - 2];
                        double y2 = segment.Points[i - 1];
                        double x3 = (segment.Points[i] + x2) / 2;
                        double y3 = (segment.Points[i + 1] + y2) / 2;
                        double x4 = segment.Points[i + 4];
                        double y4 = segment.Points[i + 5];
                        double x5 = (segment.Points[i + 2] + x4) / 2;
                        double y5 = (segment.Points[i + 3] + y4) / 2;

                        double distToLine = LineMath.DistanceFromPointToLine(x2, y2,
                            x3, y3, x, y);
                        if (distToLine < smallest)
                        {
                            smallest = distToLine;
                        }
                        distToLine = LineMath.DistanceFromPointToLine(x3, y3,
                            x5, y5, x, y);
                        if (distToLine < smallest)
                        {
                            smallest = distToLine;
                        }
                        distToLine = LineMath.DistanceFromPointToLine(x5, y5,
                            x4, y4, x, y);
                        if (distToLine < smallest)
                        {
                            smallest = distToLine;
                        }

                        i += 4;
                    }
                }
            }
            return smallest;
        }

        /// <summary>
        /// Removes the parts of the stroke touched by the eraser points, which arrive in canvas
        /// units and are divided by the scale to reach page units.
        /// </summary>
        public override bool Erase(int eraserMode, double size, double[] points, 
            int numPoints,
            double[] pointHolder, double scaleX, double scaleY, 
            ref bool wasModified)
        {
            // Embedded annotations are not edited point by point: the result is true if any eraser
            // point hits the stroke, and nothing is changed.
            if (IsEmbedded)
            {
                for (int i = 0; i < numPoints - 1; i += 2)
                {
                    if (IsPointInside(points[i] / scaleX, points[i + 1] 
                        / scaleY, size / scaleX, size / scaleY))
                    {
                        return true;
                    }
                }
                return false;
            }

            for (int j = 0; j < Points.Count; j++)
            {
                PointSegment segment = Points[j];
                int n = segment.NumPoints;
                // The holder needs at least n values for the copy; 1.5n + 1 leaves extra room, for
                // example 13 for n = 8. A reallocation stays local to this call, since the array
                // reference is passed by value.
                if (pointHolder == null)
                {
                    pointHolder = new double[(int)(n * 1.5f)+1];
                }
                else if(pointHolder.Length < (int)(n * 1.5f)+1)
                {
                    pointHolder = new double[(int)(n * 1.5f)+1];
                }
                int pointHolderCount = 0;
                int erasableCount = 0; // Detect repeated gaps
                bool hasChanged = false;
                // Eraser half-size in page units. Example: size 20 at scaleX 2 gives 5, so each
                // eraser point covers a box 10 units wide around its page position.
                double wpressure = size / 2 / scaleX;
                double hpressure = size / 2 / scaleY;
                Array.Copy(segment.Points, 0, pointHolder, 0, 
                    segment.NumPoints);
                // Variable width: every point inside any eraser box becomes a break marker.
                if (VariableWidth)
                {
                    for (int k = 0; k < numPoints - 1; k += 2)
                    {
                        for (int i = 0; i < n - 1; i += 2)
                        {
                            if (pointHolder[i] == float.MaxValue)
                                continue;

                            if (PolygonMath.PointIsInsideRect(
                                pointHolder[i], pointHolder[i + 1],
                                points[k] / scaleX - wpressure,
                                points[k + 1] / scaleY - hpressure,
                                points[k] / scaleX + wpressure,
                                points[k + 1] / scaleY + hpressure
                                ))
                            {
                                hasChanged = true;
                                pointHolder[i] = float.MaxValue;
                                pointHolder[i + 1] = float.MaxValue;
                            }
                        }
                    }
                }
                else
                {
                    // Cubic mode: a cubic whose three-piece approximation meets an eraser box, or
                    // whose start and end both lie inside it, loses its two control points, and
                    // also its start point when it is the segment's first cubic (i == 2).
                    for (int k = 0; k < numPoints - 1; k += 2)
                    {
                        for (int i = 2; i < n - 5; i += 2)
                        {
                            if (pointHolder[i - 2] == float.MaxValue)
                                continue;
                            if (pointHolder[i] == float.MaxValue)
                            {
                                i += 2;
                                continue;
                            }

                            double upper_left_x = points[k] / scaleX - wpressure;
                            double upper_left_y = points[k + 1] / scaleY - hpressure;
                            double lower_right_x = points[k] / scaleX + wpressure;
                            double lower_right_y = points[k + 1] / scaleY + hpressure;
                            double x1 = pointHolder[i - 2];
                            double y1 = pointHolder[i - 1];
                            double x2 = (pointHolder[i] + x1) / 2;
                            double y2 = (pointHolder[i + 1] + y1) / 2;
                            double x3 = pointHolder[i + 4];
                            double y3 = pointHolder[i + 5];
                            double x4 = (pointHolder[i + 2] + x3) / 2;
                            double y4 = (pointHolder[i + 3] + y3) / 2;

                            if (LineMath.LineIntersectsRect(x1, y1, x2, y2, 
                                    upper_left_x, upper_left_y,
                                lower_right_x, lower_right_y) ||
                                LineMath.LineIntersectsRect(x2, y2, x4, y4, 
                                    upper_left_x, upper_left_y,
                                    lower_right_x, lower_right_y) ||
                                LineMath.LineIntersectsRect(x4, y4, x3, y3, 
                                    upper_left_x, upper_left_y,
                                    lower_right_x, lower_right_y))
                            {
                                hasChanged = true;
                                pointHolder[i] = float.MaxValue;
                                pointHolder[i + 1] = float.MaxValue;
                                pointHolder[i + 2] = float.MaxValue;
                                pointHolder[i + 3] = float.MaxValue;
                                if (i + 2 >= n)
                                {
                                    pointHolder[i + 4] = float.MaxValue;
                                    pointHolder[i + 5] = float.MaxValue;
                                }
                                else if(i == 2)
                                {
                                    pointHolder[i - 2] = float.MaxValue;
                                    pointHolder[i - 1] = float.MaxValue;
                                }
                            }

                            if (PolygonMath.PointIsInsideRect(x1, y1,
                                upper_left_x, upper_left_y,
                                lower_right_x, lower_right_y) &&
                                PolygonMath.PointIsInsideRect(x3, y3,
                                upper_left_x, upper_left_y,
                                lower_right_x, lower_right_y))
                            {
                                hasChanged = true;
                                pointHolder[i] = float.MaxValue;
                                pointHolder[i + 1] = float.MaxValue;
                                pointHolder[i + 2] = float.MaxValue;
                                pointHolder[i + 3] = float.MaxValue;
                                if (i + 2 >= n)
                                {
                                    pointHolder[i + 4] = float.MaxValue;
                                    pointHolder[i + 5] = float.MaxValue;
                                }
                                else if (i == 2)
                                {
                                    pointHolder[i - 2] = float.MaxValue;
                                    pointHolder[i - 1] = float.MaxValue;
                                }
                            }

                            i += 4;
                        }
                    }
                }

                // Compaction: the marked copy is written back, then the surviving points are
                // packed into the holder. Runs of breaks collapse to one, a run of exactly one
                // point between breaks is dropped, and a leading break is omitted. Example: A, B,
                // break, C, break, D, E packs to A, B, break, D, E.
                if (hasChanged)
                {
                    Array.Copy(pointHolder, 0, segment.Points, 0, 
                        segment.NumPoints);
                    for (int i = 0; i < n - 1; i+=2)
                    {
                        if (segment.Points[i] == float.MaxValue)
                        {
                            if (erasableCount == 0)
                                continue;
                            if(erasableCount == 2)
                            {
                                pointHolderCount -= 2;
                                erasableCount = 0;
                            }
                            else
                            {
                                pointHolder[pointHolderCount++] =
                                    segment.Points[i];
                                pointHolder[pointHolderCount++] =
                                    segment.Points[i + 1];
                                erasableCount = 0;
                            }
                           
                            continue;
                        }
                        else
                        {
                            erasableCount += 2;
                            pointHolder[pointHolderCount++] =
                                segment.Points[i];
                            pointHolder[pointHolderCount++] =
                                segment.Points[i + 1];
                        }
                    }
                }
                
                // Everything erased: the segment is disposed and removed, and j steps back so the
                // loop visits the segment that slid into its place. Removing the last segment
                // returns true at once, before wasModified or the bounding box are updated.
                if (hasChanged && pointHolderCount == 0)
                {
                    Points[j].Dispose();
                    Points.RemoveAt(j);
                    j--;
                    if (Points.Count == 0)
                    {
                        return true;
                    }
                    _paintPathsCreated = true;
                    HasChanged = true;
                    wasModified = true;
                }
                else if(hasChanged)
                {
                    // Partial erase: the segment gets an exact-size copy of the packed points and
                    // its Path is rebuilt; RenderPath follows on the next render because of the
                    // flag.
                    HasChanged = true;
                    _paintPathsCreated = true;
                    wasModified = true;
                    segment.Points = new double[pointHolderCount];
                    Array.Copy(pointHolder, 0, segment.Points, 0, pointHolderCount);
                    segment.NumPoints = pointHolderCount;
                    if (segment.Path == null)
                    {
                        segment.Path = new SKPath();
                    }
                    FreeForm.CreatePathFromPoints(segment, segment.Path, 
                        false, VariableWidth, 1, 1);
                }
            }
            // Reached whenever the segment list did not become empty during this call.
            UpdateBoundingBox();
            return false;
        }

        /// <summary>
        /// Uses the copy constructor with setPaths true, so paths are cloned rather than rebuilt;
        /// the group slot receives Layer, and dashing follows from pen mode 3.
        /// </summary>
        public override Annotation Clone()
        {
            FreeForm obj = new FreeForm(Id, BaseId, Layer, Points,
                _lineColor, _lineWidth, IsHighlight, 
                (_penMode == 3), _opacity, ZoomX, ZoomY, PageInfo, 
                SourcePageWidth, SourcePageHeight,
                Version, true, VariableWidth);
            obj.SetLastScale(_lastScale);
            obj.CopyCommon(this);
            obj.IsSelected = false;
            // With _nightMode cleared, the clone's first Render in night mode sees a mismatch and
            // inverts its color.
            obj._nightMode = false;
            return obj;
        }

        /// <summary>
        /// Replaces the target's segments with deep copies that include cloned paths, disposing the
        /// old ones first so their native paths are released. Only FreeForm targets receive
        /// geometry; other types get just the common fields.
        /// </summary>
        public override void CopyInto(Annotation obj)
        {
            obj.CopyCommon(this);
            if (obj is FreeForm)
            {
                FreeForm freeForm = (FreeForm)obj;
                foreach (PointSegment segment in freeForm.Points)
                {
                    segment.Dispose();
                }
                freeForm.Points.Clear();
                foreach (PointSegment segment in Points)
                {
                    freeForm.Points.Add(new PointSegment(segment, 
                        true));
                }
                // Forces the target to rebuild its render paths on its next render.
                freeForm._paintPathsCreated = true;
                CopyDrawProperties(freeForm);
            }
        }

        /// <summary>
        /// Writes the same layout the first constructor reads: the width flag, then count, size and
        /// coordinates per segment. Only segments marked valid by the last PointCount read are
        /// written, and one that would overrun buf is skipped while later ones may still fit.
        /// Returns the number of values written; one valid segment of 8 values with size 2 gives
        /// [flag, 8, 2, eight values] and returns 11.
        /// </summary>
        public override int FillPointBuf(double[] buf)
        {
            buf[0] = VariableWidth ? 1 : 0;
            int counter = 1;
            foreach (PointSegment segment in Points)
            {
                if (segment.IsValid)
                {
                    if (counter + (2 + segment.NumPoints) <= buf.Length)
                    {
                        buf[counter++] = segment.NumPoints;
                        buf[counter++] = segment.Size;
                        Array.Copy(segment.Points, 0, buf, counter, 
                            segment.NumPoints);
                        counter += segment.NumPoints;
                    }
                }
            }
            return counter;
        }

        /// <summary>
        /// Checks that count values from offset form a drawable stroke under the current curve
        /// model.
        /// </summary>
        private bool ValidatePointArray(double[] points, int offset, int count)
        {
            // Fewer than 6 values, a null array or one shorter than 6 is rejected outright.
            if (count < 6 || points == null || points.Length < 6)
                return false;
            try
            {
                bool waitingForMove = true;
                for (int i = offset; i < offset + count - 1; i += 2)
                {
                    double x = points[i];
                    // Could be the end of the path, but still need to
                    // verify we don't have bad data at the end of the new
                    // array
                    if (x == float.MaxValue)
                    {
                        // A break is valid only as a full pair and only after a real point; a
                        // break at the start or right after another break fails.
                        if (waitingForMove || points[i + 1] != float.MaxValue)
                        {
                            return false;
                        }
                        waitingForMove = true;
                        continue;
                    }
                    double y = points[i + 1];
                    if (y == float.MaxValue)
                        return false;
                    // Check to see if we were going to exceed the page
                    // Version 0 used absolute values instead
                    if (Version > 0 && ((SourcePageWidth > 0 && x >= SourcePageWidth + 100) ||
                        (SourcePageHeight > 0 && y >= SourcePageHeight + 100)))
                    {
                        return false;
                    }
                    if (waitingForMove)
                    {
                        waitingForMove = false;
                        // Variable width needs at least one more real point after each start
                        // point.
                        if (VariableWidth && (i + 2 >= offset + count - 1 ||
                            points[i+2] == float.MaxValue))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Non-variable width: every point after the start must begin a complete
                        // triple with no break inside it, and the triple is skipped as a unit, as
                        // in CreatePathFromPoints. Example: 8 values (a start plus one triple)
                        // pass, while 6 values fail because the triple is cut short.
                        if (!VariableWidth)
                        {
                            if (i + 5 >= offset + count)
                                return false;
                            bool p0InvalidEndPoints = points[i + 2] == float.MaxValue ||
                                points[i + 3] == float.MaxValue ||
                                points[i + 4] == float.MaxValue;
                            if(p0InvalidEndPoints || points[i + 5] == float.MaxValue)
                            {
                                return false;
                            }
                            i += 4;
                        }
                        else
                        {
                            if (points[i - 2] == float.MaxValue || points[i - 1] == float.MaxValue)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Index errors from a truncated array become a failed check.
                return false;
            }
            return true;
        }

        public override double[] GetPointBuf()
        {
            // PointCount both sizes the buffer and refreshes IsValid, so it is read first and the
            // loop writes exactly the segments it counted.
            int size = PointCount;
            double[] buf = new double[size];
            buf[0] = VariableWidth ? 1 : 0;
            int counter = 1;

            foreach (PointSegment segment in Points)
            {
                if (segment.IsValid)
                {
                    buf[counter++] = segment.NumPoints;
                    buf[counter++] = segment.Size;
                    Array.Copy(segment.Points, 0, buf, counter, 
                        segment.NumPoints);
                    counter += segment.NumPoints;
                }
            }

            return buf;
        }

        /// <summary>
        /// 1 for the flag, plus the count and size headers and the coordinates of each segment that
        /// passes ValidatePointArray. Example: valid segments of 8 and 14 values give 1 + 10 + 16 =
        /// 27. Reading it updates every segment's IsValid.
        /// </summary>
        public override int PointCount
        {
            get
            {
                int ret = 1;
                foreach (PointSegment segment in Points)
                {
                    if (ValidatePointArray(segment.Points, 0, segment.NumPoints))
                    {
                        ret += segment.NumPoints + 2;
                        segment.IsValid = true;
                    }
                    else
                    {
                        segment.IsValid = false;
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Raw total of stored coordinate values over all segments, with no headers and no
        /// validation.
        /// </summary>
        public int SegmentPointCount
        {
            get
            {
                int ret = 0;
                foreach (PointSegment segment in Points)
                {
                    ret += segment.NumPoints;
                }
                return ret;
            }
        }

        public override int ForeColor
        {
            get
            {
                return _lineColor;
            }
            set
            {
                // Changing to or from white resets PageColorTone to 0 so the next render
                // re-applies the page tone. HasChanged is raised only when the value differs, and
                // the paint takes the inverted color in night mode or the plain one otherwise.
                if (_lineColor == Colors.WHITE || value == Colors.WHITE)
                {
                    PageColorTone = 0;
                }
                HasChanged |= !(value == _lineColor);
                _lineColor = value;
                if (_nightMode)
                {
                    InvertForNightMode(true);
                }
                else if (_paint != null)
                {
                    _paint.Color = Colors.SKColorFromInt(_lineColor, Alpha);
                }
            }
        }

        public override double LineWidth
        {
            get
            {
                return base.LineWidth;
            }
            set
            {
                // Ignored for highlights unless DrawType is 2. The difference from the old width
                // is added to every segment size, clamped to 0.001..100, so the differences
                // between segments survive. Example: a width change from 4 to 6 turns sizes 3 and
                // 5 into 5 and 7.
                if (!IsHighlight || DrawType == 2)
                {
                    double add = value - _lineWidth;
                    _lineWidth = value;
                    foreach (PointSegment segment in Points)
                    {
                        segment.Size += add;
                        if (segment.Size > 100)
                        {
                            segment.Size = 100;
                        }
                        else if (segment.Size < 0.001)
                        {
                            segment.Size = 0.001;
                        }
                    }
                    if (_paint != null)
                    {
                        _paint.StrokeWidth = (float) value;
                        // Pen mode 3 is the dashed mode (see IsDashed), whose intervals depend on
                        // the stroke width.
                        if (_penMode == 3) {
                            ChangePenModePaint(_penMode, _paint, _paint.StrokeWidth
                                * DASH_FACTOR * _lastScale);
                        }
                    }
                    HasChanged = true;
                }
            }
        }

        /// <summary>
        /// The stroke has a single color, so the position is not used.
        /// </summary>
        public override int GetColorAt(double x, double y)
        {
            return _lineColor;
        }

        public override int FillColor
        {
            get
            {
                return 0;
            }
            set
            {
                
            }
        }

        public override int Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                // The base stores the value first, so Alpha already reflects it when the paint is
                // updated.
                base.Opacity = value;
                if (_paint != null)
                {
                    _paint.SetAlpha(Alpha);
                }
            }
        }

        public override bool IsDashed
        {
            get
            {
                return PenMode == 3;
            }
        }

        public override int PenMode
        {
            get
            {
                return base.PenMode;
            }
            set
            {
                base.PenMode = value;
            }
        }

        public override bool Equals(Annotation other)
        {
            // Segments must match one for one, in order, by size, count and coordinates (compared
            // through CommonUtils.AreEqual); differing segment counts give false.
            if (base.Equals(other))
            {
                FreeForm otherFreeForm = (FreeForm)other;
                int count = Points.Count;
                if (count == otherFreeForm.Points.Count)
                {
                    for (int i = 0; i < count; i++)
                    {
                        PointSegment segment1 = Points[i];
                        PointSegment segment2 = otherFreeForm.Points[i];
                        if (segment1.Size != segment2.Size ||
                            segment1.NumPoints != segment2.NumPoints ||
                            !CommonUtils.AreEqual(segment1.Points, segment2.Points, 4))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        public override void WriteChangesToPdfAnnotation()
        {
        }

        #region IDisposable implementation
        /// <summary>
        /// Releases every segment's paths and the paint. Nulling _paint stops the finalizer from
        /// calling Dispose again, and a later Render would create a new paint and rebuild the
        /// paths.
        /// </summary>
        public void Dispose()
        {
            foreach (PointSegment segment in Points)
            {
                segment.Dispose();
            }
            _paint?.Dispose();
            _paint = null;
        }

        public override void Cleanup()
        {
            Dispose();
        }
    #endregion
    }
}
