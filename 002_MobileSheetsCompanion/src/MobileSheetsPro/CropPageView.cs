/*
 * Shows a page with an adjustable crop rectangle, or a centred message panel when the page's file
 * cannot be cropped. SetPageData picks the mode. In crop mode, RefreshBounds turns the page's
 * stored crop bounds into scaled-bitmap and view coordinates, InitCropBox builds the eight edge
 * strokes and adds the handles, and ArrangeOverride places the handles on the rectangle's corners
 * and edge midpoints. A drag runs press, move and release in that order: the press picks which
 * edges move, each move clamps the edges, writes them back into the page info and redraws, and the
 * release passes the edited page info to Listener.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Interactivity;
using Avalonia;

namespace MobileSheetsPro
{
    /// <summary>
    /// Extended PageView that lets the page be cropped with drag handles, or shows a message when the page cannot be cropped.
    /// </summary>
    public class CropPageView : PageView
    {
        /// <summary>
        /// Handle codes kept in mPointer. OnPointerPressed maps mPointers indices 0 to 7 onto them
        /// clockwise from the top left, so index 3 gets RIGHT_MID (5) and index 7 gets LEFT_MID
        /// (4). POINTER_PAGE means no handle is being dragged.
        /// </summary>
        private const int POINTER_TOP_LEFT = 1;
        private const int POINTER_MID_TOP = 2;
        private const int POINTER_TOP_RIGHT = 3;
        private const int POINTER_RIGHT_MID = 5;
        private const int POINTER_BOT_RIGHT = 8;
        private const int POINTER_BOT_MID = 7;
        private const int POINTER_BOT_LEFT = 6;
        private const int POINTER_LEFT_MID = 4;
        private const int POINTER_PAGE = 0;
        /// <summary>
        /// The non-public RaiseInvalidated of PathGeometry, found by reflection. It is invoked
        /// after figure points are changed in place so the crop box redraws. If the lookup finds
        /// nothing the field stays null and the ?.Invoke calls do nothing.
        /// </summary>
        private System.Reflection.MethodInfo INVALIDATE_FIGURE;

        CropListener _listener;
        public CropListener Listener
        {
            get => _listener;
            set => _listener = value;
        }

        /// <summary>
        /// The page info being edited during a drag. It is fetched on the first move, changed in
        /// place on every move, and reset to null on release.
        /// </summary>
        private PageInfo mCropping;
        /// <summary>
        /// Handle diameter in view units. mHalf must stay at half this value, because every handle
        /// and stroke gap is centred on a crop point by subtracting or adding mHalf.
        /// </summary>
        private int mHandleSize = 26;
        private double mHalf = 13;
        private int mPointer = POINTER_PAGE;
        private bool mCroppable = false;

        /// <summary>
        /// Crop rectangle in scaled-bitmap pixels, which are view units times
        /// DisplayConfig.Density. Drag clamping is done in this space.
        /// </summary>
        private NRectF mScaledCrop = new NRectF();
        /// <summary>
        /// The same rectangle in view units, rounded to whole numbers. Drawing, the shade and
        /// handle placement all read it.
        /// </summary>
        private NRectF mViewCrop = new NRectF();

        /// <summary>
        /// True while a handle drag is in progress. OnPointerMoved ignores moves once
        /// OnPointerReleased clears it.
        /// </summary>
        private bool mDrag = true;

        private Avalonia.Controls.Shapes.Ellipse[] mPointers = new Avalonia.Controls.Shapes.Ellipse[8];
        private Avalonia.Controls.Border mProcessingImage = new Avalonia.Controls.Border();
        private Avalonia.Controls.TextBlock mProcessingTextView = new Avalonia.Controls.TextBlock();

        /// <summary>
        /// mCropBox draws the eight edge strokes held in mCropGeom, and mCropClip fills the shaded
        /// area around the crop window.
        /// </summary>
        private Avalonia.Controls.Shapes.Path mCropBox = new Avalonia.Controls.Shapes.Path();
        private Avalonia.Media.PathGeometry mCropGeom = new Avalonia.Media.PathGeometry();
        private Avalonia.Controls.Shapes.Path mCropClip = new Avalonia.Controls.Shapes.Path();

        public CropPageView(DisplayEngine displayEngine, NPoint parentSize)
            : base(displayEngine, parentSize)
        {
            InitPointers();
            mProcessingTextView.Text = StringLoader.Get("STR_MARK_DATA");
            mProcessingTextView.Foreground = (Avalonia.Media.IBrush?)new Avalonia.Media.SolidColorBrush(0xddffffffu);
            mProcessingTextView.FontSize = 18;
            mProcessingTextView.TextAlignment = Avalonia.Media.TextAlignment.Center;
            mProcessingTextView.VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center;

            mProcessingImage.Background = (Avalonia.Media.IBrush?)new Avalonia.Media.SolidColorBrush(Colors.ColorFromInt(CommonUtils.ToInt32Unchecked(0xff444444u)), 1);
            mProcessingImage.Padding = new Avalonia.Thickness(25);
            mProcessingImage.Child = mProcessingTextView;

            INVALIDATE_FIGURE = ((object)mCropGeom).GetType().GetMethod("RaiseInvalidated", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            mCropBox.Data = mCropGeom;
            mCropBox.Stroke = (Avalonia.Media.IBrush?)new Avalonia.Media.SolidColorBrush(Color.FromArgb(255, 20, 20, 20), 1);
            mCropBox.StrokeThickness = 2;
            mCropClip.Fill = new Avalonia.Media.SolidColorBrush(Color.FromArgb(128, 0, 0, 0));
        }

        /// <summary>
        /// Builds the shade as one closed figure. It traces the whole view, runs from the origin to
        /// the crop's top-left, then traces the crop rectangle. The connecting line is travelled
        /// once in each direction, so the filled region is the view with the crop window cut out.
        /// </summary>
        private Avalonia.Media.StreamGeometry CreateCropGeometry()
        {
            var geometry = new Avalonia.Media.StreamGeometry();
            using (var ctx = geometry.Open())
            {
                ctx.BeginFigure(new Avalonia.Point(0, 0), true);
                ctx.LineTo(new Avalonia.Point(Bounds.Width, 0));
                ctx.LineTo(new Avalonia.Point(Bounds.Width, Bounds.Height));
                ctx.LineTo(new Avalonia.Point(0, Bounds.Height));
                ctx.LineTo(new Avalonia.Point(0, 0));
                ctx.LineTo(new Avalonia.Point(mViewCrop.Left, mViewCrop.Top));
                ctx.LineTo(new Avalonia.Point(mViewCrop.Right, mViewCrop.Top));
                ctx.LineTo(new Avalonia.Point(mViewCrop.Right, mViewCrop.Bottom));
                ctx.LineTo(new Avalonia.Point(mViewCrop.Left, mViewCrop.Bottom));
                ctx.LineTo(new Avalonia.Point(mViewCrop.Left, mViewCrop.Top));
                ctx.EndFigure(true);
            }
            return geometry;
        }

        /// <summary>
        /// Creates the eight handles once. Every handle shares the same three pointer handlers,
        /// which tell the handles apart by comparing sender with the mPointers entries. Tag holds
        /// the array index.
        /// </summary>
        private void InitPointers()
        {
            for (var i = 0; i < mPointers.Length; i++)
            {
                var pointer = new Avalonia.Controls.Shapes.Ellipse();
                mPointers[i] = pointer;
                pointer.Width = mHandleSize;
                pointer.Height = mHandleSize;
                pointer.Stroke = (Avalonia.Media.IBrush?)Avalonia.Media.Brushes.Blue;
                pointer.StrokeThickness = 2;
                pointer.Fill = (Avalonia.Media.IBrush?)Avalonia.Media.Brushes.WhiteSmoke;
                pointer.PointerPressed += OnPointerPressed;
                pointer.PointerMoved += OnPointerMoved;
                pointer.PointerReleased += OnPointerReleased;
                pointer.Tag = i;
            }
        }

        /// <summary>
        /// Removes the message panel, edge strokes, handles and shade, so a reused view starts
        /// without any of them. SetPageData adds back whichever overlay the new page needs.
        /// </summary>
        protected override void Reinit()
        {
            base.Reinit();
            Children.Remove(mProcessingImage);
            Children.Remove(mCropBox);
            for (var i = 0; i < mPointers.Length; i++)
            {
                Children.Remove(mPointers[i]);
            }
            try
            {
                Children.Remove(mCropClip);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Chooses crop or message mode from whether the page's file is croppable. In crop mode the
        /// overlays are rebuilt in a fixed order: clear the old figures, compute the rectangles,
        /// build the shade, add strokes and handles, then force a redraw.
        /// </summary>
        public override void SetPageData(PageViewData data)
        {
            base.SetPageData(data);
            if (data != null)
            {
                if (data.Song != null)
                {
                    var info = data.Song.GetPageInfo(data.RelativePage);
                    mCroppable = info?.File != null && info.File.IsCroppable;
                    if (info?.Bounds != null)
                    {
                        // A zero right or bottom edge is treated as unset and becomes the last
                        // pixel of the raw document. For example, a 1000x1400 document gets Right
                        // 999 and Bottom 1399.
                        if (info.Bounds.Right == 0)
                        {
                            info.Bounds.Right = (int)data.RawDocSize.X - 1;
                        }
                        if (info.Bounds.Bottom == 0)
                        {
                            info.Bounds.Bottom = (int)data.RawDocSize.Y - 1;
                        }
                    }

                    if (!mCroppable)
                    {
                        Children.Add(mProcessingImage);
                    }
                    else
                    {
                        // The figures are cleared first, because InitCropBox appends eight new
                        // ones and UpdateCropBox only runs when there are at least eight.
                        mCropGeom.Figures.Clear();
                        RefreshBounds(false);
                        try
                        {
                            // The shade is built only once the view has a size. Otherwise it is
                            // left alone until the next UpdateCropBox.
                            if (Bounds.Width > 0 && Bounds.Height > 0)
                            {
                                mCropClip.Data = CreateCropGeometry();
                            }
                        }
                        catch (Exception)
                        {
                        }

                        InitCropBox();
                        INVALIDATE_FIGURE?.Invoke(mCropGeom, Array.Empty<object>());
                    }
                }
            }
        }

        /// <summary>
        /// Widens the clip by half a handle on every side, so handles centred on the page edge are
        /// not cut off. For example, an 800-wide view clips from -13 to 813.
        /// </summary>
        protected override void RefreshClip(double viewWidth, double viewHeight)
        {
            Clip = new Avalonia.Media.RectangleGeometry()
            {
                Rect = new Avalonia.Rect(-mHalf, -mHalf, viewWidth + mHandleSize, viewHeight + mHandleSize)
            };
        }

        /// <summary>
        /// Computes mScaledCrop from the page's crop bounds times the source scale, then derives
        /// the rounded view rectangle. If there is no song, the previous mScaledCrop values are
        /// kept and only clamped and rescaled.
        /// </summary>
        public void RefreshBounds(bool updateFigures = true)
        {
            var data = _pageData;
            if (data.Song != null)
            {
                var info = data.Song.GetPageInfo(data.RelativePage);
                // An uncropped page, or a crop covering the whole page, gets the full scaled
                // bitmap as its crop rectangle.
                if (!info.IsCropped || info.IsCropFullPage((int)data.RawDocSize.X, (int)data.RawDocSize.Y))
                {
                    mScaledCrop.Left = 0;
                    mScaledCrop.Top = 0;
                    mScaledCrop.Right = data.ScaledSize.X;
                    mScaledCrop.Bottom = data.ScaledSize.Y;
                }
                else
                {
                    mScaledCrop.Left = data.SourceScaleX * info.Bounds.Left;
                    mScaledCrop.Right = data.SourceScaleX * info.Bounds.Right;
                    mScaledCrop.Top = data.SourceScaleY * info.Bounds.Top;
                    mScaledCrop.Bottom = data.SourceScaleY * info.Bounds.Bottom;
                }
            }

            // A right or bottom edge of zero falls back to the full scaled size, and any edge past
            // the bitmap is clamped to it.
            if (data.ScaledSize != null)
            {
                if (mScaledCrop.Right == 0)
                {
                    mScaledCrop.Right = data.ScaledSize.X;
                }
                else if (mScaledCrop.Right > data.ScaledSize.X)
                {
                    mScaledCrop.Right = data.ScaledSize.X;
                }

                if (mScaledCrop.Bottom == 0)
                {
                    mScaledCrop.Bottom = data.ScaledSize.Y;
                }
                else if (mScaledCrop.Bottom > data.ScaledSize.Y)
                {
                    mScaledCrop.Bottom = data.ScaledSize.Y;
                }
            }

            // Converts to view units by dividing by density and rounding half up. For example, a
            // scaled Right of 801 at density 2 gives 400.5 + 0.5, truncated to 401.
            mViewCrop.Left = (int)(mScaledCrop.Left / DisplayConfig.Density + 0.5);
            mViewCrop.Top = (int)(mScaledCrop.Top / DisplayConfig.Density + 0.5);
            mViewCrop.Right = (int)(mScaledCrop.Right / DisplayConfig.Density + 0.5);
            mViewCrop.Bottom = (int)(mScaledCrop.Bottom / DisplayConfig.Density + 0.5);

            if (updateFigures)
            {
                UpdateCropBox();
            }
        }

        /// <summary>
        /// Adds eight one-segment figures, two per edge, with a gap of mHalf on each side of every
        /// handle point so the strokes stop at the handle circles. For example, with Left 0 and
        /// Right 200 (midX 100), the top strokes run from 13 to 87 and from 113 to 187.
        /// UpdateCropBox depends on this figure order.
        /// </summary>
        private void InitCropBox()
        {
            var top = mViewCrop.Top - mHalf;
            var midX = mViewCrop.Width / 2;
            var midY = mViewCrop.Height / 2;

            var figure = new Avalonia.Media.PathFigure { StartPoint = new Avalonia.Point(mViewCrop.Left + mHalf, top + mHalf) };
            figure.Segments.Add(new Avalonia.Media.LineSegment { Point = new Avalonia.Point(mViewCrop.Left + midX - mHalf, top + mHalf) });
            mCropGeom.Figures.Add(figure);

            // TO TOP RIGHT
            figure = new Avalonia.Media.PathFigure { StartPoint = new Avalonia.Point(mViewCrop.Left + midX + mHalf, top + mHalf) };
            figure.Segments.Add(new Avalonia.Media.LineSegment { Point = new Avalonia.Point(mViewCrop.Right - mHalf, top + mHalf) });
            mCropGeom.Figures.Add(figure);

            // TO RIGHT
            figure = new Avalonia.Media.PathFigure { StartPoint = new Avalonia.Point(mViewCrop.Right, mViewCrop.Top + mHalf) };
            figure.Segments.Add(new Avalonia.Media.LineSegment { Point = new Avalonia.Point(mViewCrop.Right, mViewCrop.Top + midY - mHalf) });
            mCropGeom.Figures.Add(figure);

            figure = new Avalonia.Media.PathFigure { StartPoint = new Avalonia.Point(mViewCrop.Right, mViewCrop.Top + midY + mHalf) };
            figure.Segments.Add(new Avalonia.Media.LineSegment { Point = new Avalonia.Point(mViewCrop.Right, mViewCrop.Bottom - mHalf) });
            mCropGeom.Figures.Add(figure);

            // TO BOT RIGHT
            figure = new Avalonia.Media.PathFigure { StartPoint = new Avalonia.Point(mViewCrop.Right - mHalf, mViewCrop.Bottom) };
            figure.Segments.Add(new Avalonia.Media.LineSegment { Point = new Avalonia.Point(mViewCrop.Left + midX + mHalf, mViewCrop.Bottom) });
            mCropGeom.Figures.Add(figure);

            // TO BOT
            figure = new Avalonia.Media.PathFigure { StartPoint = new Avalonia.Point(mViewCrop.Left + midX - mHalf, mViewCrop.Bottom) };
            figure.Segments.Add(new Avalonia.Media.LineSegment { Point = new Avalonia.Point(mViewCrop.Left + mHalf, mViewCrop.Bottom) });
            mCropGeom.Figures.Add(figure);

            // TO BOT LEFT
            figure = new Avalonia.Media.PathFigure { StartPoint = new Avalonia.Point(mViewCrop.Left, mViewCrop.Bottom - mHalf) };
            figure.Segments.Add(new Avalonia.Media.LineSegment { Point = new Avalonia.Point(mViewCrop.Left, mViewCrop.Top + midY + mHalf) });
            mCropGeom.Figures.Add(figure);

            // TO LEFT
            figure = new Avalonia.Media.PathFigure { StartPoint = new Avalonia.Point(mViewCrop.Left, mViewCrop.Top + midY - mHalf) };
            figure.Segments.Add(new Avalonia.Media.LineSegment { Point = new Avalonia.Point(mViewCrop.Left, mViewCrop.Top + mHalf) });
            mCropGeom.Figures.Add(figure);

            // Moves the stroke path into this panel if another panel holds it, because a control
            // can have only one parent.
            if (mCropBox.Parent != null)
            {
                if (!(mCropBox.Parent == this))
                {
                    (mCropBox.Parent as Panel)?.Children.Remove(mCropBox);
                    this.Children.Add(mCropBox);
                }
            }
            else
            {
                Children.Add(mCropBox);
            }

            // The shade is added after the strokes and before the handles, so the handles are
            // drawn above it.
            Children.Add(mCropClip);
            for (var i = 0; i < mPointers.Length; i++)
            {
                var pointer = mPointers[i];
                if (pointer.Parent != null)
                {
                    (pointer.Parent as Panel)?.Children.Remove(pointer);
                }

                Children.Add(pointer);
            }
        }

        /// <summary>
        /// Moves the existing eight figures to the current mViewCrop using the same formulas as
        /// InitCropBox, then replaces the shade with a newly built path.
        /// </summary>
        private void UpdateCropBox()
        {
            var top = mViewCrop.Top - mHalf;
            var midX = mViewCrop.Width / 2;
            var midY = mViewCrop.Height / 2;

            // Skipped until InitCropBox has added all eight figures, because the indexed access
            // below needs every one of them.
            if (mCropGeom != null && !(mCropGeom.Figures.Count < 8))
            {
                mCropGeom.Figures[0].StartPoint = new Avalonia.Point(mViewCrop.Left + mHalf, top + mHalf);
                ((Avalonia.Media.LineSegment)mCropGeom.Figures[0].Segments[0]).Point = new Avalonia.Point(mViewCrop.Left + midX - mHalf, top + mHalf);

                mCropGeom.Figures[1].StartPoint = new Avalonia.Point(mViewCrop.Left + midX + mHalf, top + mHalf);
                ((Avalonia.Media.LineSegment)mCropGeom.Figures[1].Segments[0]).Point = new Avalonia.Point(mViewCrop.Right - mHalf, top + mHalf);

                mCropGeom.Figures[2].StartPoint = new Avalonia.Point(mViewCrop.Right, mViewCrop.Top + mHalf);
                ((Avalonia.Media.LineSegment)mCropGeom.Figures[2].Segments[0]).Point = new Avalonia.Point(mViewCrop.Right, mViewCrop.Top + midY - mHalf);

                mCropGeom.Figures[3].StartPoint = new Avalonia.Point(mViewCrop.Right, mViewCrop.Top + midY + mHalf);
                ((Avalonia.Media.LineSegment)mCropGeom.Figures[3].Segments[0]).Point = new Avalonia.Point(mViewCrop.Right, mViewCrop.Bottom - mHalf);

                mCropGeom.Figures[4].StartPoint = new Avalonia.Point(mViewCrop.Right - mHalf, mViewCrop.Bottom);
                ((Avalonia.Media.LineSegment)mCropGeom.Figures[4].Segments[0]).Point = new Avalonia.Point(mViewCrop.Left + midX + mHalf, mViewCrop.Bottom);

                mCropGeom.Figures[5].StartPoint = new Avalonia.Point(mViewCrop.Left + midX - mHalf, mViewCrop.Bottom);
                ((Avalonia.Media.LineSegment)mCropGeom.Figures[5].Segments[0]).Point = new Avalonia.Point(mViewCrop.Left + mHalf, mViewCrop.Bottom);

                mCropGeom.Figures[6].StartPoint = new Avalonia.Point(mViewCrop.Left, mViewCrop.Bottom - mHalf);
                ((Avalonia.Media.LineSegment)mCropGeom.Figures[6].Segments[0]).Point = new Avalonia.Point(mViewCrop.Left, mViewCrop.Top + midY + mHalf);

                mCropGeom.Figures[7].StartPoint = new Avalonia.Point(mViewCrop.Left, mViewCrop.Top + midY - mHalf);
                ((Avalonia.Media.LineSegment)mCropGeom.Figures[7].Segments[0]).Point = new Avalonia.Point(mViewCrop.Left, mViewCrop.Top + mHalf);
                INVALIDATE_FIGURE?.Invoke(mCropGeom, Array.Empty<object>());
            }

            // The shade is recreated and inserted at child index 3 rather than appended, so it
            // stays below the handles. Any exception while doing this is swallowed, so the drag
            // carries on.
            try
            {
                Children.Remove(mCropClip);
                mCropClip = new Avalonia.Controls.Shapes.Path();
                mCropClip.Fill = (Avalonia.Media.IBrush?)new Avalonia.Media.SolidColorBrush(Color.FromArgb(128, 0, 0, 0));
                Children.Insert(3, mCropClip);
                mCropClip.Data = CreateCropGeometry();
            }
            catch (Exception)
            {
            }
        }

        private void pointer_OnAttachedToWindow(object sender, RoutedEventArgs e)
        {
            mDrag = false;
            mPointer = POINTER_PAGE;
            mCropping = null;
        }

        /// <summary>
        /// Records which handle was pressed, using mPointers index order: 0 top-left, 1 top-middle,
        /// 2 top-right, 3 right-middle, 4 bottom-right, 5 bottom-middle, 6 bottom-left, 7
        /// left-middle. A non-croppable page or an unknown sender leaves POINTER_PAGE, so later
        /// moves do nothing.
        /// </summary>
        private void OnPointerPressed(object sender, PointerPressedEventArgs e)
        {
            if (!mCroppable)
            {
                mPointer = POINTER_PAGE;
            }
            else
            {
                mDrag = true;
                if (_pageData.Song != null)
                {
                    if (sender == mPointers[0])
                    {
                        mPointer = POINTER_TOP_LEFT;
                    }
                    else if (sender == mPointers[1])
                    {
                        mPointer = POINTER_MID_TOP;
                    }
                    else if (sender == mPointers[2])
                    {
                        mPointer = POINTER_TOP_RIGHT;
                    }
                    else if (sender == mPointers[3])
                    {
                        mPointer = POINTER_RIGHT_MID;
                    }
                    else if (sender == mPointers[4])
                    {
                        mPointer = POINTER_BOT_RIGHT;
                    }
                    else if (sender == mPointers[5])
                    {
                        mPointer = POINTER_BOT_MID;
                    }
                    else if (sender == mPointers[6])
                    {
                        mPointer = POINTER_BOT_LEFT;
                    }
                    else if (sender == mPointers[7])
                    {
                        mPointer = POINTER_LEFT_MID;
                    }
                    else
                    {
                        mPointer = POINTER_PAGE;
                        mDrag = false;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the edges tied to the pressed handle to the pointer position. It writes the new
        /// edges into the page bounds (source pixels), mScaledCrop and mViewCrop, then redraws.
        /// Corner handles pass two of the four edge branches.
        /// </summary>
        private void OnPointerMoved(object sender, PointerEventArgs e)
        {
            if (mPointer != POINTER_PAGE && _pageData.Song != null && mCroppable && mDrag)
            {
                var pointerpt = e.GetCurrentPoint(this);
                // Pointer position relative to this view, scaled by density into scaled-bitmap
                // pixels to match mScaledCrop.
                double x = pointerpt.Position.X * DisplayConfig.Density;
                double y = pointerpt.Position.Y * DisplayConfig.Density;
                // The first move of a drag fetches the page info. If it has no bounds yet, they
                // are set to the full raw document.
                if (mCropping == null)
                {
                    mCropping = _pageData.Song.GetPageInfo(_pageData.RelativePage);
                    if (mCropping != null && mCropping.Bounds == null)
                    {
                        mCropping.Bounds = new NRect();
                        mCropping.Bounds.Right = (int)_pageData.RawDocSize.X - 1;
                        mCropping.Bounds.Bottom = (int)_pageData.RawDocSize.Y - 1;
                    }
                }

                var info = mCropping;
                var data = _pageData;
                if (info == null || info.Bounds == null)
                {
                    return;
                }

                // The crop must stay at least three handles wide and tall (78 scaled pixels), so
                // opposite handles never overlap.
                double minSize = 3 * mHandleSize;
                // The left edge is clamped between 0 and Right minus minSize. For example, with
                // Right 500 a drag to x 450 gives 422, and a SourceScaleX of 0.5 stores
                // Bounds.Left as 844.
                if (mPointer == POINTER_TOP_LEFT || mPointer == POINTER_LEFT_MID || mPointer == POINTER_BOT_LEFT)
                {
                    if (x < 0)
                    {
                        x = 0;
                    }
                    else if (x > mScaledCrop.Right - minSize)
                    {
                        x = mScaledCrop.Right - minSize;
                    }

                    info.Bounds.Left = (int)(x / data.SourceScaleX + 0.5);
                    mScaledCrop.Left = x;
                    mViewCrop.Left = x / DisplayConfig.Density;
                }

                if (mPointer == POINTER_TOP_LEFT || mPointer == POINTER_MID_TOP || mPointer == POINTER_TOP_RIGHT)
                {
                    if (y < 0)
                    {
                        y = 0;
                    }
                    else if (y > mScaledCrop.Bottom - minSize)
                    {
                        y = mScaledCrop.Bottom - minSize;
                    }

                    info.Bounds.Top = (int)(y / data.SourceScaleY + 0.5);
                    mScaledCrop.Top = y;
                    mViewCrop.Top = y / DisplayConfig.Density;
                }

                // The right edge is clamped between Left plus minSize and the scaled bitmap width.
                if (mPointer == POINTER_TOP_RIGHT || mPointer == POINTER_RIGHT_MID || mPointer == POINTER_BOT_RIGHT)
                {
                    if (x < mScaledCrop.Left + minSize)
                    {
                        x = mScaledCrop.Left + minSize;
                    }
                    else if (x > data.ScaledSize.X)
                    {
                        x = data.ScaledSize.X;
                    }

                    info.Bounds.Right = (int)(x / data.SourceScaleX + 0.5);
                    mScaledCrop.Right = x;
                    mViewCrop.Right = x / DisplayConfig.Density;
                }

                // The bottom edge is clamped between Top plus minSize and the scaled bitmap
                // height.
                if (mPointer == POINTER_BOT_LEFT || mPointer == POINTER_BOT_MID || mPointer == POINTER_BOT_RIGHT)
                {
                    if (y < mScaledCrop.Top + minSize)
                    {
                        y = mScaledCrop.Top + minSize;
                    }
                    else if (y > data.ScaledSize.Y)
                    {
                        y = data.ScaledSize.Y;
                    }

                    info.Bounds.Bottom = (int)(y / data.SourceScaleY + 0.5);
                    mScaledCrop.Bottom = y;
                    mViewCrop.Bottom = y / DisplayConfig.Density;
                }

                // Rounds the view rectangle to whole units, as RefreshBounds does. The scaled
                // values and page bounds stay unrounded in their own spaces.
                mViewCrop.Left = (int)(mViewCrop.Left + 0.5);
                mViewCrop.Top = (int)(mViewCrop.Top + 0.5);
                mViewCrop.Right = (int)(mViewCrop.Right + 0.5);
                mViewCrop.Bottom = (int)(mViewCrop.Bottom + 0.5);
                UpdateCropBox();
                InvalidateArrange();
            }
        }

        /// <summary>
        /// Ends the drag. The listener is told only if a handle was pressed and at least one move
        /// fetched the page info. The drag state is then reset for the next press.
        /// </summary>
        private void OnPointerReleased(object sender, PointerReleasedEventArgs e)
        {
            mDrag = false;
            if (Listener != null)
            {
                if (mPointer != POINTER_PAGE)
                {
                    if (mCropping != null)
                    {
                        Listener.OnPageCropped(this, mCropping);
                    }
                }
            }

            mPointer = POINTER_PAGE;
            mCropping = null;
        }

        /// <summary>
        /// Measures only the overlays of the current mode: strokes and handles when croppable,
        /// otherwise the message panel.
        /// </summary>
        protected override Avalonia.Size MeasureOverride(Avalonia.Size availableSize)
        {
            var s = base.MeasureOverride(availableSize);
            if (mCroppable)
            {
                (mCropBox as Avalonia.Layout.Layoutable)?.Measure(availableSize);
                for (var i = 0; i < mPointers.Length; i++)
                {
                    mPointers[i].Measure(availableSize);
                }
            }
            else
            {
                mProcessingImage.Measure(availableSize);
            }

            return s;
        }

        /// <summary>
        /// The strokes get the full view area, since their figures already use view coordinates.
        /// Each handle is a handle-sized square centred on a crop corner or edge midpoint.
        /// </summary>
        protected override Avalonia.Size ArrangeOverride(Avalonia.Size finalSize)
        {
            var s = base.ArrangeOverride(finalSize);

            if (mCroppable)
            {
                var cropRect = new Avalonia.Rect(0, 0, finalSize.Width, finalSize.Height);
                (mCropBox as Avalonia.Layout.Layoutable)?.Arrange(cropRect);
                double left = mViewCrop.Left - mHalf;
                double right = mViewCrop.Right - mHalf;
                double top = mViewCrop.Top - mHalf;
                double bottom = mViewCrop.Bottom - mHalf;
                double inX = mViewCrop.Width / 2;
                double inY = mViewCrop.Height / 2;
                mPointers[0].Arrange(new Avalonia.Rect(left, top, mHandleSize, mHandleSize));

                mPointers[1].Arrange(new Avalonia.Rect(mViewCrop.Left + inX - mHalf, top, mHandleSize, mHandleSize));

                mPointers[2].Arrange(new Avalonia.Rect(right, top, mHandleSize, mHandleSize));

                mPointers[3].Arrange(new Avalonia.Rect(right, mViewCrop.Top + inY - mHalf, mHandleSize, mHandleSize));

                mPointers[4].Arrange(new Avalonia.Rect(right, bottom, mHandleSize, mHandleSize));

                mPointers[5].Arrange(new Avalonia.Rect(mViewCrop.Left + inX - mHalf, bottom, mHandleSize, mHandleSize));

                mPointers[6].Arrange(new Avalonia.Rect(left, bottom, mHandleSize, mHandleSize));

                mPointers[7].Arrange(new Avalonia.Rect(left, mViewCrop.Top + inY - mHalf, mHandleSize, mHandleSize));
            }
            else
            {
                // Centres the message panel. For example, a 400-wide view with a 200-wide panel
                // places it at x 100.
                mProcessingImage.Arrange(new Avalonia.Rect((finalSize.Width - mProcessingImage.DesiredSize.Width) / 2,
                    (finalSize.Height - mProcessingImage.DesiredSize.Height) / 2,
                    mProcessingImage.DesiredSize.Width, mProcessingImage.DesiredSize.Height));
            }

            return s;
        }

        /// <summary>
        /// Overridden to false, so this view's crop is not applied to annotations.
        /// </summary>
        public override bool UseCroppingForAnnotations => false;
    }
}
