/*
 * Shows one page bitmap with its annotations and, while no bitmap is available, a progress ring or
 * a message text. ShowLoadingPage resets the view and adds the ring. SetPageData then copies the
 * page data, builds or reuses an ImageHolder and either draws at once or defers drawing until
 * ArrangeOverride knows a nonzero size. MeasureOverride and ArrangeOverride turn the scaled page
 * size, zoom and density into layout sizes, image scales, offsets and half-page clips. Annotations
 * are painted on an overlay canvas above the image. During a scale gesture, OnScaleStart removes
 * that overlay and bakes annotations into a bitmap copy, and OnScaleEnd rebuilds the overlay.
 */
using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Styling;
using Avalonia.Threading;
using SkiaSharp;

namespace MobileSheetsPro
{
    /// <summary>
    /// Child order matters: the image canvas is inserted at index 0 and the overlay canvas at index
    /// 1, so annotations paint above the page, while the progress ring and message text are
    /// appended after both.
    /// </summary>
    public class PageView : Panel, BackBufferHolder
    {
        /// <summary>
        /// Multiplies the scaled page size in MeasureOverride. SetPageData sets it to 1 with
        /// high-quality zoom, otherwise to the incoming FutureZoom.
        /// </summary>
        public double Zoom { get; set; } = 1;
        /// <summary>
        /// Fraction of the view height where a half clip starts or ends; 0.5 splits the page in the
        /// middle. The clip methods ignore values of 0 or less and cap larger values at 1.
        /// </summary>
        public double ClipPosition { get; protected set; } = 0.5;
        /// <summary>
        /// Size offered by the last measure (or by the constructor), with the height increased by
        /// the engine's top and bottom render margins.
        /// </summary>
        public double ParentWidth { get; protected set; } = 0;
        public double ParentHeight { get; protected set; } = 0;
        /// <summary>
        /// Desired size times DisplayConfig.Density, so these are in device pixels while
        /// DesiredWidth/DesiredHeight are in layout units.
        /// </summary>
        public double ScaledWidth { get; private set; }
        public double ScaledHeight { get; private set; }

        /// <summary>
        /// Set to true on reset and on new data, and cleared only at the end of the public
        /// RenderHighlights after highlights are drawn.
        /// </summary>
        public bool NeedsHighlightRedraw { get; set; } = true;
        public bool ContainsDrawing { get; set; } = false;
        public bool AnnotationsRendered { get; set; } = false;
        public bool OtherRendered { get; set; } = false;
        /// <summary>
        /// Set once SetPageData has run, on success or on the error path; the background stamp wait
        /// loop keeps polling only while this stays true.
        /// </summary>
        public bool IsFullyInitialized { get; private set; } = false;


        /// <summary>
        /// Created lazily by InitImage on the first successful SetPageData and set to null by
        /// Cleanup, so most members check it for null.
        /// </summary>
        public ImageHolder Entire { get; private set; }
        public DisplayEngine DisplayEngine
        {
            get
            {
                return _displayEngine;
            }
        }

        public double DesiredWidth { get; private set; }
        public double DesiredHeight { get; private set; }


        private MobileSheetsCommonApp _app = MobileSheetsCommonApp.Instance;
        /// <summary>
        /// Grey shown behind the view until a page is loaded; SetPageData sets Background to null
        /// on success and Reinit restores this brush.
        /// </summary>
        private static SolidColorBrush DefaultBackground = new SolidColorBrush(Avalonia.Media.Color.FromArgb(255, 128, 128, 128), 1);
        protected PageViewData _pageData = new PageViewData();
        private TextBlock _failedText = null;
        private string _errorMessage = null;
        protected DisplayEngine _displayEngine;
        protected bool _drawLinkPoints = true;
        protected bool _drawAnnotations = true;
        private ProgressRing _progressRing;
        /// <summary>
        /// Overlay canvas for annotations. It is null between OnScaleStart and OnScaleEnd, which is
        /// why every use goes through a null check.
        /// </summary>
        private BackgroundSKCanvas HightlightCanvas;

        /// <summary>
        /// Holds the last arranged rectangle, which ArrangeOverride compares against the new size;
        /// LayoutChildCenter also writes the centred child's rectangle here.
        /// </summary>
        private Rect _layoutRect = new Rect(), _imageRect = new Rect();
        /// <summary>
        /// Set when rendering a stamp loaded its image synchronously; starts a background wait that
        /// asks for a redraw once all stamp images are ready.
        /// </summary>
        private bool _stampLoadPending = false;
        /// <summary>
        /// Set when SetPageData runs before a nonzero desired size exists; ArrangeOverride then
        /// calls DrawToBitmap once and clears it.
        /// </summary>
        private bool _pendingDraw = false;

        /// <summary>
        /// Fill used for the strip drawn along the bottom of the page in list mode.
        /// </summary>
        private SKPaint _stripPaint = new SKPaint();
        /// <summary>
        /// True between OnScaleStart and OnScaleEnd; while set, the overlay paint does not restore
        /// the saved bitmap.
        /// </summary>
        private bool _isScaling = false;
        /// <summary>
        /// The image source in place before OnScaleStart swapped in a copy with annotations baked
        /// in. It is restored by the next OnScaleStart, by OnScaleEnd when the overlay is hidden,
        /// or by the first overlay paint after scaling.
        /// </summary>
        private WriteableBitmap _savedBitmap = null;
        /// <summary>
        /// Computed by RefreshFlags from the page's annotation layers; they drive overlay
        /// visibility and whether highlights are drawn.
        /// </summary>
        private bool _hasAnnotations = false;
        private bool _hasHighlights = false;
        /// <summary>
        /// Set by Cleanup; the render methods that check it draw nothing afterwards.
        /// </summary>
        private bool _isCleanedUp = false;
        /// <summary>
        /// Clip in view coordinates, computed by RefreshClip and applied both to the child canvases
        /// and inside the paint methods.
        /// </summary>
        private SKRect _clipRect = new SKRect();

        #region ctor
        /// <summary>
        /// Only the field initializers run here, so the display engine and the overlay canvas stay
        /// unset.
        /// </summary>
        public PageView() : base()
        {
        }

        #region constructors
        /// <summary>
        /// Resets every field to its default, stores the engine and the parent size, and creates
        /// the overlay canvas. The overlay is not added to Children here; InitImage inserts it.
        /// </summary>
        public PageView(DisplayEngine displayEngine, NPoint parentSize) : base()
        {
            _app = MobileSheetsCommonApp.Instance;
            _pageData = new PageViewData();
            _failedText = null;
            Zoom = 1;
            _errorMessage = null;
            _drawLinkPoints = true;
            _drawAnnotations = true;
            ClipPosition = 0.5;
            ParentWidth = 0;
            ParentHeight = 0;
            _layoutRect = new Rect();
            _imageRect = new Rect();
            _stampLoadPending = false;
            NeedsHighlightRedraw = true;
            _pendingDraw = false;
            _stripPaint = new SKPaint();
            _isScaling = false;
            _hasAnnotations = false;
            _hasHighlights = false;
            _isCleanedUp = false;
            IsCentered = false;
            IsOffset = false;
            IsBottomHalfClipped = false;
            IsTopHalfClipped = false;
            _clipRect = new SKRect();
            _displayEngine = displayEngine;
            Background = DefaultBackground; 
            HorizontalAlignment = HorizontalAlignment.Center;
            ParentWidth = parentSize.X;
            ParentHeight = parentSize.Y;
            // The margin sum is truncated to an int before it is added. For example, margins of
            // 20.6 and 10 add 30, not 30.6, whereas MeasureOverride later adds the untruncated
            // sum.
            ParentHeight += (int)(_displayEngine.TopRenderMargin + _displayEngine.BottomRenderMargin);
            _stripPaint.Color = Colors.SKColorFromInt(CommonUtils.ToInt32Unchecked(2152681295));
            _stripPaint.Style = SKPaintStyle.Fill;
            HightlightCanvas = new BackgroundSKCanvas();
            HightlightCanvas.IsHitTestVisible = false;
            // This handler is removed again in Cleanup and in OnScaleStart, and a new canvas is
            // subscribed in OnScaleEnd.
            HightlightCanvas.PaintSurface += OnPaintHighlightImage;

        }

        /// <summary>
        /// Returns the view to an unloaded state so it can be reused for another page. It drops the
        /// bitmap and disposes the combined bitmap, but keeps the ImageHolder and its child canvas
        /// so the next SetPageData can reuse them. The progress ring and message text are left in
        /// place; Free removes them.
        /// </summary>
        protected virtual void Reinit()
        {
            AnnotationsRendered = false;
            OtherRendered = false;
            Zoom = 1;
            _pageData.Reset();
            IsFullyInitialized = false;
            IsCentered = false;
            _stampLoadPending = false;
            _errorMessage = null;
            IsBottomHalfClipped = false;
            IsTopHalfClipped = false;
            IsOffset = false;

            _hasAnnotations = false;
            _hasHighlights = false;
            Top = 0;
            Left = 0;

            _pendingDraw = false;

            if (Entire != null)
            {
                Entire.SetImageBitmap(null, false);
                Entire.ImageCanvas.Source = null;
                // Dispose before clearing the reference so the combined bitmap's native memory is
                // released immediately rather than left to the finalizer.
                Entire.CombinedBitmap?.Dispose();
                Entire.CombinedBitmap = null;
            }
            NeedsHighlightRedraw = true;

            Background = DefaultBackground; 
        }

        /// <summary>
        /// Final teardown: after it the display engine is null, so the view cannot render again.
        /// </summary>
        public virtual void Cleanup()
        {
            // The flag is set first so that render methods that check it return early while
            // teardown proceeds.
            _isCleanedUp = true;
            if (_pageData != null)
            {
                _pageData.Annotations = null;
            }
         
            if (HightlightCanvas != null)
            {
                HightlightCanvas.PaintSurface -= OnPaintHighlightImage;
                this.Children.Remove(HightlightCanvas);
            }
            // Free calls Reinit, which uses Entire, so it has to run before Entire is cleaned up
            // and set to null.
            Free();
            Entire?.Cleanup();

            Entire = null;

            _hasAnnotations = false;
            _hasHighlights = false;
            _stripPaint?.Dispose();
            _stripPaint = null;
            this._displayEngine = null;
            _app = null;
            this.Children.Clear();
        }

        /// <summary>
        /// Resets the view through Reinit, turns annotation drawing back on and removes the message
        /// text and progress ring, leaving an empty view ready for ShowLoadingPage or SetPageData.
        /// </summary>
        public void Free()
        {
            Reinit();
            this._drawAnnotations = true;
            if (_failedText != null)
            {
                this.Children.Remove(_failedText);
                _failedText = null;
            }

            if (_progressRing != null)
            {
                Children.Remove(_progressRing);
                _progressRing = null;
            }
        }


        public void ClearImage()
        {
            Entire?.SetImageBitmap(null, true);
            HightlightCanvas?.Invalidate();
        }
 
        /// <summary>
        /// The page's file could be opened again (e.g. with its password): any error shown is
        /// dropped and the page waits for its bitmap again.
        /// </summary>
        public void LoadPage(string password, Song song, double width, double height)
        {
            // The stored error is cleared first because ShowErrorPage prefers a stored message
            // over the generic one.
            _errorMessage = null;
            if (_failedText != null)
            {
                Children.Remove(_failedText);
                _failedText = null;
            }
            // Reuses the page numbers and zoom already held in _pageData, so the view goes back to
            // loading the same page.
            ShowLoadingPage(_pageData.RelativePage, _pageData.AbsolutePage, _pageData.Zoom);
        }

        /// <summary>
        /// Reinit also resets the page data; the page identity and zoom are then written back so
        /// the later SetPageData and error messages refer to the right page.
        /// </summary>
        public void ShowLoadingPage(int relativePage, int absolutePage, double zoom)
        {
            Reinit();
            _pageData.Reset();
            _pageData.Zoom = zoom;
            _pageData.RelativePage = relativePage;
            _pageData.AbsolutePage = absolutePage;
            AddProgressBar();

            // While the engine reports file modifications, an "updating" text is shown, and
            // ArrangeOverride places it below the ring. An existing text is kept as it is.
            if (_displayEngine != null && _displayEngine.FileModificationsDetected)
            {
                if (_failedText == null)
                {
                    InitializeFailedText(StringLoader.Get("FILE_UPDATES_UPDATING"));
                    this.Children.Add(_failedText);
                }
            }
        }

        /// <summary>
        /// Adds the ring only once; later calls do nothing while a ring exists. MeasureOverride
        /// sizes it and ArrangeOverride centres it.
        /// </summary>
        protected void AddProgressBar()
        {
            if (_progressRing == null)
            {
                ProgressRing pr = new ProgressRing();
                pr.Foreground = new SolidColorBrush(0xFF1976D2);
                pr.Width = 45;
                pr.Height = 45;
                Children.Add(pr);
                _progressRing = pr;
            }
        }

        public void ShowErrorPage(String errorMessage, Song song, double width, double height)
        {
            // stop if an error has already been shown for this view.
            if (_failedText != null || !DisplayConfig.ShowPreview) return;

            // A page-sized ScaledSize lets MeasureOverride size the error view like a real page.
            // For example, width 800 at density 2 gives 1600, which at zoom 1 measures back to
            // 800.
            _pageData.ScaledSize = new NPointF(width * DisplayConfig.Density, height * DisplayConfig.Density);

            // Message precedence is: the passed message, then any stored message, then a generic
            // text with the 1-based page number and the song's file path (empty without a song).
            if (errorMessage != null)
            {
                _errorMessage = errorMessage;
            }
            else if (_errorMessage == null)
            {
                // error message not passed in, so default to generic page load error
                _errorMessage = StringLoader.Get("PAGE_LOADING_ERROR", _pageData.RelativePage + 1,
                  song == null ? "" : song.GetFilePath(_pageData.RelativePage));
            }

            if (_failedText == null)
            {
                InitializeFailedText(_errorMessage);
                this.Children.Add(_failedText);
            }

            // The ring is removed so only the message remains, and InvalidateArrange makes
            // ArrangeOverride centre the new text.
            if (_progressRing != null)
            {
                this.Children.Remove(_progressRing);
                _progressRing = null;
            }

            InvalidateArrange();
        }
        #endregion constructors

        public PageViewData PageData
        {
            get
            {
                return _pageData;
            }
        }

        /// <summary>
        /// Replaces the ImageHolder and re-inserts both canvases, the image at index 0 and the
        /// overlay at index 1. The overlay is visible only when the page has annotations, the
        /// engine is showing them and they are not being edited.
        /// </summary>
        private void InitImage(double desiredWidth, double desiredHeight)
        {
            if (Entire != null)
            {
                Entire?.Cleanup();
                Children.Remove(Entire.ImageCanvas);
            }
            if (HightlightCanvas != null)
            {
                Children.Remove(HightlightCanvas);
            }
            Entire = new ImageHolder(this);
            Entire.SetParentSize(ParentWidth, ParentHeight);
            Children.Insert(0, Entire.ImageCanvas);
            if (HightlightCanvas != null)
            {
                HightlightCanvas.IsVisible = _hasAnnotations && _displayEngine.IsShowingAnnotations;
                Children.Insert(1, HightlightCanvas);
            }
            Entire.SetImageBitmap(_pageData.Bitmap, false);
            if (_displayEngine.IsEditingAnnotations && HightlightCanvas != null)
            {
                HightlightCanvas.IsVisible = false;
            }
        }

        /// <summary>
        /// Any bitmap saved during a scale gesture is dropped before new data is copied in.
        /// </summary>
        public virtual void SetPageData(PageViewData data)
        {
            _savedBitmap = null;
            Zoom = DisplayConfig.HighQualityZoomEnabled ? 1 : data.FutureZoom;
            _pageData.SetData(data);

            // Without a scaled size, a song or a bitmap the page cannot be drawn, so the view is
            // marked initialized and an error sized to the adapter bounds is shown.
            if (_pageData.ScaledSize == null || _pageData.Song == null ||
              !_pageData.HasBitmap)
            {
                IsFullyInitialized = true;
                ShowErrorPage(null, _pageData.Song, _displayEngine.Adapter.Bounds.Width,
                  _displayEngine.Adapter.Bounds.Height);
            }
            else
            {
                // Flags are refreshed before InitImage because InitImage uses _hasAnnotations to
                // set the overlay's visibility.
                RefreshFlags();
                NeedsHighlightRedraw = true;

                if (Entire == null)
                {
                    InitImage(data.Bitmap.Width, data.Bitmap.Height);
                }
                else
                {
                    Entire.SetImageBitmap(_pageData.Bitmap, false);
                }

                if (_progressRing != null)
                {
                    Children.Remove(_progressRing);
                    _progressRing = null;
                }

                if (_failedText != null)
                {
                    Children.Remove(_failedText);
                    _failedText = null;
                }

                // Clearing the grey background keeps it from showing around or behind the page
                // once a bitmap is in place.
                Background = null;
                IsFullyInitialized =
                  true; // Must be set before invalidating or new note page color will be wrong, causing flickering
                // DesiredWidth and DesiredHeight stay 0 until the first measure, so drawing is
                // left to ArrangeOverride.
                if (DesiredWidth == 0 || DesiredHeight == 0)
                {
                    _pendingDraw = true;
                }


                if (!_pendingDraw)
                {
                    Entire.DrawToBitmap();
                }

                InvalidateArrange();
                HightlightCanvas?.Invalidate();
            }
        }

        /// <summary>
        /// With DrawHighlightBehind, annotations of Type 2 set _hasHighlights and all others set
        /// _hasAnnotations, and the scan stops once both are found. Without it, any non-empty layer
        /// sets only _hasAnnotations. Layer visibility is not considered in either case.
        /// </summary>
        private void RefreshFlags()
        {
            _hasAnnotations = false;
            _hasHighlights = false;
            if (_pageData.Annotations != null)
            {
                if (DisplayConfig.DrawHighlightBehind)
                {
                    foreach (var layer in _pageData.Annotations.Layers)
                    {
                        foreach (var annot in layer.Annotations)
                        {
                            if (annot.Type == 2)
                            {
                                _hasHighlights = true;
                            }
                            else
                            {
                                _hasAnnotations = true;
                            }

                            if (_hasHighlights && _hasAnnotations)
                            {
                                return;
                            }
                        }
                    }
                }
                else
                {
                    foreach (var layer in _pageData.Annotations.Layers)
                    {
                        if (layer.Count > 0)
                        {
                            _hasAnnotations = true;
                            break;
                        }
                    }
                }
            }
        }
        #endregion ctor

        /// <summary>
        /// Desired size is the scaled page size divided by density and multiplied by Zoom, or the
        /// parent size when no scaled size is known. For example, ScaledSize.X 1200 at density 1.5
        /// and zoom 1 gives 800.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            ParentWidth = availableSize.Width;
            ParentHeight = availableSize.Height;
            // _displayEngine is used here without a null check, unlike the checks further down.
            ParentHeight += _displayEngine.TopRenderMargin + _displayEngine.BottomRenderMargin;

            double desiredWidth;
            if (_pageData.ScaledSize != null && _pageData.ScaledSize.X != 0)
            {
                desiredWidth = (_pageData.ScaledSize.X * Zoom / DisplayConfig.Density);
            }
            else
            {
                desiredWidth = ParentWidth;
            }

            double desiredHeight;
            if (_pageData.ScaledSize != null && _pageData.ScaledSize.Y != 0)
            {
                desiredHeight = (_pageData.ScaledSize.Y * Zoom / DisplayConfig.Density);
            }
            else
            {
                desiredHeight = ParentHeight;
            }

            // In non-list layouts a page slightly taller than the area inside the margins is
            // shrunk so it ends at the bottom margin. With available height 900, top margin 40 and
            // bottom margin 60, ParentHeight is 1000. A desired height of 950 is between 900 and
            // 1000, so borderRoom is 60 - (1000 - 40 - 950) = 50 and the height becomes 900.
            if (_displayEngine != null && _displayEngine.AdapterType != DisplayEngine.Type.List)
            {
                // Page size is scaled to match the original aspect ratio of the image, since we no longer
                // have minimum page margins. However, it is supposed to shrink to fit within the acceptable
                // viewing area with minimal distortion. This could create a small black gap at the bottom, so
                // shrink it a little bit so it doesn't overlap the border.
                double topMargin = _displayEngine.TopRenderMargin;
                double bottomMargin = _displayEngine.BottomRenderMargin;
                if (desiredHeight > ParentHeight - topMargin - bottomMargin && desiredHeight <= ParentHeight)
                {
                    double borderRoom = (bottomMargin - (ParentHeight - topMargin - desiredHeight));
                    if (borderRoom > 0)
                        desiredHeight -= borderRoom;
                }
            }

            // After rounding up, negative sizes or sizes beyond float range are replaced by 0,
            // which later makes SetPageData defer drawing.
            desiredWidth = Math.Ceiling(desiredWidth);
            desiredHeight = Math.Ceiling(desiredHeight);
            if (desiredWidth < 0 || desiredWidth > Single.MaxValue)
            {
                desiredWidth = 0;
            }

            if (desiredHeight < 0 || desiredHeight > Single.MaxValue)
            {
                desiredHeight = 0;
            }

            var size = new Size(desiredWidth, desiredHeight);
            // Both canvases get the page size. The ring gets a square of half the smaller parent
            // dimension, and the message text gets the whole available size.
            Entire?.ImageCanvas?.Measure(size);
            HightlightCanvas?.Measure(size);
            var centerDim = Math.Min(ParentWidth, ParentHeight) / 2;
            if (_failedText != null)
            {
                _failedText.Measure(availableSize);
            }

            if (_progressRing != null)
            {
                _progressRing?.Measure(new Size(centerDim, centerDim));
            }

            // These are stored for later: SetPageData's deferred-draw check, the clip methods and
            // the public RenderHighlights all read them.
            DesiredWidth = desiredWidth;
            DesiredHeight = desiredHeight;
            ScaledWidth = DisplayConfig.Density * desiredWidth;
            ScaledHeight = DisplayConfig.Density * desiredHeight;
            // Always return full size. Children will be set to full size the ScaleView will do scaling.
            return size;
        }

        /// <summary>
        /// The text theme is looked up for the main window's current theme variant; if the resource
        /// is missing, Theme is set to null and the explicit font and colour still apply. Callers
        /// add the text to Children themselves.
        /// </summary>
        protected void InitializeFailedText(String msg)
        {
            Application.Current.TryGetResource("PageViewErrorTextBlock", MobileSheetsCommonApp.Instance.MainWindow.ActualThemeVariant, out var theme);
            _failedText = new TextBlock();
            _failedText.FontSize = 14;
                    _failedText.Theme = theme as ControlTheme;
            _failedText.TextWrapping = TextWrapping.Wrap;
            _failedText.HorizontalAlignment = HorizontalAlignment.Center;
            _failedText.VerticalAlignment = VerticalAlignment.Center;
            _failedText.Foreground = new SolidColorBrush(Avalonia.Media.Colors.LightGray, 1);
            _failedText.Text = msg;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double width = finalSize.Width;
            double height = finalSize.Height;

            // The clip is refreshed with the final size before the child canvases are arranged, so
            // the clip bounds match this pass.
            RefreshClip(width, height);

            double lastW = _layoutRect.Width;
            double lastH = _layoutRect.Height;
            _layoutRect = new Rect(0, 0, width, height);
            if (Entire != null)
            {
                var dirtyScale = false;
                // Scales compare the arranged size in device pixels with the scaled page size.
                // Values below 1.01 are truncated to three decimals, so 1.0009 becomes exactly
                // 1.0.
                if (PageData.ScaledSize != null)
                {
                    // Protect against rounding errors, when its basically 1, just set it to
                    // 1
                    var tScale = (width * (DisplayConfig.Density)) /
                                 (double) PageData.ScaledSize.X;
                    var hScale = (height * (DisplayConfig.Density)) /
                                 (double) PageData.ScaledSize.Y;

                    if (tScale < 1.01) tScale = (int) (tScale * 1000) / 1000.0;
                    if (hScale < 1.01) hScale = (int) (hScale * 1000) / 1000.0;
                    // With adapter margins and a vertical scale other than 1, a view that reaches
                    // the parent height with its margins gets a corrected horizontal scale. At
                    // density 1, height 810 over ScaledSize.Y 900 gives hScale 0.9. With tScale
                    // 0.9, 100 of margins and ParentHeight 900, the adjusted height is 910, the
                    // ratio is 0.9 / (910/900) ≈ 0.890, and SetScale receives about 0.801 and 0.9.
                    if (_displayEngine != null && _displayEngine.TotalAdapterMargins > 0 && !CommonUtils.AreEqual(hScale, 1, 3))
                    {
                        // If title bar is on, the available space is reduced, so it will scale larger
                        // in an attempt to make the first page fit perfectly in the layout.
                        // This results in larger than necessary images.
                        // Compansate for that to standardize the render size, regardless of title/nav bar settings.
                        if ((height + _displayEngine.TotalAdapterMargins) >= ParentHeight)
                        {
                            double adjustedHeight = height;
                            // With the title bar always shown, only the bottom render margin is
                            // added back; otherwise all adapter margins are.
                            if (DisplayConfig.AlwaysShowTitleBar)
                                adjustedHeight += _displayEngine.BottomRenderMargin;
                            else
                                adjustedHeight += _displayEngine.TotalAdapterMargins;
                            double ratio = tScale / ((double)adjustedHeight / (double)PageData.ScaledSize.Y);
                            dirtyScale = Entire.SetScale(hScale * ratio, hScale);
                        }
                        else
                        {
                            dirtyScale = Entire.SetScale(tScale, hScale);
                        }
                    }
                    else
                    {
                        dirtyScale = Entire.SetScale(tScale, hScale);
                    }
                        
                }
                else
                {
                    dirtyScale = Entire.SetScale(1, 1);
                }

                // A change in the arranged size beyond six digits also counts as dirty, so the
                // overlay repaints after a resize even when the scale is unchanged.
                dirtyScale |= (!CommonUtils.AreEqual(_layoutRect.Width, lastW, 6) || !CommonUtils.AreEqual(_layoutRect.Height, lastH, 6));

                // The offset is computed after the scale is set. It is divided by density to place
                // the image canvas in layout units, while the overlay always covers the whole
                // view.
                Entire.CalculateOffset();
                _imageRect = new Rect(_layoutRect.X + Entire.OffsetX / DisplayConfig.Density, _layoutRect.Y, Entire.DesiredWidth, Entire.DesiredHeight);
                Entire.ImageCanvas?.Arrange(_imageRect);
                HightlightCanvas?.Arrange(_layoutRect);

                // View's size was not available in MeasureOverride, so this needs to be drawn once
                // it is available in ArrangeOverride
                if (_pendingDraw && DesiredWidth > 0 && DesiredHeight > 0)
                {
                    Entire.DrawToBitmap();
                    _pendingDraw = false;
                }

                // Shows the overlay when there are annotations to show, hides it when there are
                // none or annotations are turned off, and otherwise repaints it only after a scale
                // or size change or when annotations have not been rendered yet.
                if (HightlightCanvas != null)
                {
                    if (!HightlightCanvas.IsVisible && _hasAnnotations && _displayEngine.IsShowingAnnotations)
                    {
                        HightlightCanvas.IsVisible = true;
                        HightlightCanvas?.Invalidate();
                    }
                    else if (HightlightCanvas.IsVisible && (!_hasAnnotations || !_displayEngine.IsShowingAnnotations))
                    {
                        HightlightCanvas.IsVisible = false;
                        HightlightCanvas?.Invalidate();
                    }
                    else if (dirtyScale || !AnnotationsRendered)
                    {
                        HightlightCanvas?.Invalidate();
                    }
                }
            }

            if (_progressRing != null)
            {
                LayoutChildCenter(_progressRing, width, height);
            }

            // While file modifications are detected and no text exists, a "missing" text is added.
            // The text is removed again once no modifications remain and no error is stored, so
            // the "updating" text disappears by itself while real errors stay.
            if (_failedText != null || (_displayEngine != null && _displayEngine.FileModificationsDetected))
            {
                if (_failedText == null)
                {
                    InitializeFailedText(StringLoader.Get("FILE_UPDATES_MISSING"));
                    this.Children.Add(_failedText);
                }

                if (!_displayEngine.FileModificationsDetected && _errorMessage == null)
                {
                    Children.Remove(_failedText);
                    _failedText = null;
                }
                else
                {
                    if (_progressRing != null)
                    {
                        // With a ring present, the text is centred 15 units plus the ring's height
                        // lower, so the two do not overlap.
                        LayoutChildCenterWithOffset(_failedText, width, height,
                          _progressRing.DesiredSize.Height + 15);
                    }
                    else
                    {
                        LayoutChildCenter(_failedText, width, height);
                    }
                }
            }

            return finalSize;
        }

        public void OnLinkBeingAdded()
        {
        }

        /// <summary>
        /// Returns true when any link starts or ends on the given page or any smart button sits on
        /// it. Otherwise it asks the engine about this view's AbsolutePage, not about the page
        /// argument.
        /// </summary>
        protected bool ContainsLinksOrSmartButtons(Song song, int page)
        {
            foreach (Link lk in song.Links)
            {
                if (lk.StartPage == page || lk.EndPage == page)
                {
                    return true;
                }
            }

            foreach (SmartButton sb in song.SmartButtons)
            {
                if (sb.Page == page)
                {
                    return true;
                }
            }

            return _displayEngine.IsAddingLinkOrButton(AbsolutePage);
        }

        /// <summary>
        /// Centres the child on its desired size. When half the page is clipped it moves a quarter
        /// of the height toward the visible part; with h 800 and the top half clipped, the centre
        /// is at 200, the middle of the 0 to 400 region. The result overwrites _layoutRect.
        /// </summary>
        protected void LayoutChildCenter(Control element, double w, double h)
        {
            double childw = element.DesiredSize.Width;
            double childh = element.DesiredSize.Height;
            double offset = 0;
            if (IsTopHalfClipped)
            {
                offset = -h / 4.0;
            }
            else if (IsBottomHalfClipped)
            {
                offset = h / 4.0;
            }

            _layoutRect = new Rect((w - childw) / 2.0, (h - childh) / 2.0 + offset, childw, childh);
            element.Arrange(_layoutRect);
        }

        /// <summary>
        /// Same placement as LayoutChildCenter, plus a fixed downward offset used to put the
        /// message text below the ring.
        /// </summary>
        protected void LayoutChildCenterWithOffset(Control element, double w, double h, double yOffset)
        {
            double childw = element.DesiredSize.Width;
            double childh = element.DesiredSize.Height;
            double offset = 0;
            if (IsTopHalfClipped)
            {
                offset = -h / 4.0;
            }
            else if (IsBottomHalfClipped)
            {
                offset = h / 4.0;
            }

            _layoutRect = new Rect((w - childw) / 2.0, (h - childh) / 2.0 + yOffset + offset, childw, childh);
            element.Arrange(_layoutRect);
        }
        
        /// <summary>
        /// Both page-number properties return 0 when there is no page data.
        /// </summary>
        public int RelativePage
        {
            get
            {
                if (_pageData == null)
                {
                    return 0;
                }

                return _pageData.RelativePage;
            }
        }

        public int AbsolutePage
        {
            get
            {
                if (_pageData == null)
                {
                    return 0;
                }

                return _pageData.AbsolutePage;
            }
        }

        /// <summary>
        /// Without an ImageHolder these report an identity scale, zero offset and the view's own
        /// width, so transforms built from them do nothing.
        /// </summary>
        public double ImageScaleX => Entire?.ScaleX ?? 1.0;
        public double ImageScaleY => Entire?.ScaleY ?? 1.0;
        public double ImageOffsetX => Entire?.OffsetX ?? 0;
        public double ImageWidth => Entire?.ImageWidth ?? Bounds.Width;

        public bool CopyImage(SKCanvas canvas, SKRect src, SKRect dst, SKPaint paint)
        {
            // Returns false when there is no ImageHolder; otherwise it returns the holder's
            // result.
            return Entire?.CopyImage(canvas, src, dst, paint) == true;
        }

        /// <summary>
        /// With high-quality zoom the page data zoom changes immediately. Otherwise the value is
        /// stored as FutureZoom, and SetPageData sets Zoom from the FutureZoom of the data it
        /// receives.
        /// </summary>
        public void SetPageDataZoom(double zoom)
        {
            Zoom = zoom;
            if (_pageData != null)
            {
                if (DisplayConfig.HighQualityZoomEnabled)
                {
                    _pageData.Zoom = zoom;
                }
                else
                {
                    _pageData.FutureZoom = zoom;
                }
            }
        }

        public bool IsCentered { get; set; } = false;

        public bool IsOffset { get; set; } = false;

        /// <summary>
        /// Considered opaque only when neither half of the page is clipped away.
        /// </summary>
        public bool IsOpaque
        {
            get
            {
                return !IsBottomHalfClipped && !IsTopHalfClipped;
            }
        }

        /// <summary>
        /// Returns the first link in list order whose rectangle contains the point. Left and top
        /// edges count as inside, right and bottom edges do not. The point has to be in the same
        /// coordinate space as the link rectangles.
        /// </summary>
        public PdfLink HitPdfLink(double x, double y)
        {
            if (_pageData.PdfLinks != null)
            {
                foreach (PdfLink link in _pageData.PdfLinks)
                {
                    if (link.Rect.Left <= x && x < link.Rect.Right && link.Rect.Top <= y && y < link.Rect.Bottom)
                    {
                        return link;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The clip boundary sits at height times ClipPosition. For example, with height 1000,
        /// ClipPosition 0.3 and the bottom half clipped, the visible band is 300 to 1000; with the
        /// top half clipped it is 0 to 300. New geometry is assigned only when the bounds differ
        /// from the current clip, and both clips are removed once neither half is clipped.
        /// </summary>
        protected virtual void RefreshClip(double viewWidth, double viewHeight)
        {
            if (IsBottomHalfClipped)
            {
                var clip = viewHeight * ClipPosition;
                _clipRect.Set(0, (float) clip, (float) viewWidth, (float) viewHeight);
            }
            else if (IsTopHalfClipped)
            {
                var clip = viewHeight * ClipPosition;
                _clipRect.Set(0, 0, (float) viewWidth, (float) clip);
            }

            if ((IsBottomHalfClipped || IsTopHalfClipped) && Entire != null &&
                  (Entire.ImageCanvas.Clip == null ||
                   Entire.ImageCanvas.Clip.Bounds.Left != _clipRect.Left ||
                   Entire.ImageCanvas.Clip.Bounds.Top != _clipRect.Top ||
                   Entire.ImageCanvas.Clip.Bounds.Width != _clipRect.Width ||
                   Entire.ImageCanvas.Clip.Bounds.Height != _clipRect.Height))
            {
                Entire.ImageCanvas.Clip = new RectangleGeometry()
                {
                    Rect = new Avalonia.Rect(_clipRect.Left, _clipRect.Top, _clipRect.Width, _clipRect.Height),
                };

                if (HightlightCanvas != null)
                {
                    HightlightCanvas.Clip = new RectangleGeometry()
                    {
                        Rect = new Avalonia.Rect(_clipRect.Left, _clipRect.Top, _clipRect.Width, _clipRect.Height),
                    };
                }
            }
            else
            {
                if (!IsBottomHalfClipped && !IsTopHalfClipped && Entire != null && Entire.ImageCanvas.Clip != null)
                {
                    Entire.ImageCanvas.Clip = null;
                    if (HightlightCanvas != null)
                    {
                        HightlightCanvas.Clip = null;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the flag changes, when switching over from a bottom clip, or when a new
        /// positive position differs. Positions of 0 or less keep the current one. Enabling one
        /// half clears the other, and the clip is rebuilt from the last measured size rather than
        /// the arranged size.
        /// </summary>
        public void ClipTopHalf(bool clip, double clipPosition)
        {
            if (IsTopHalfClipped != clip || (clip && IsBottomHalfClipped) ||
                (clipPosition > 0 && ClipPosition != clipPosition))
            {
                IsTopHalfClipped = clip;
                if (clipPosition > 0)
                {
                    if (clipPosition > 1)
                    {
                        clipPosition = 1;
                    }

                    ClipPosition = clipPosition;
                }

                if (clip)
                {
                    IsBottomHalfClipped = false;
                }

                RefreshClip(DesiredWidth, DesiredHeight);
                HightlightCanvas?.Invalidate();
            }
        }

        /// <summary>
        /// Mirror of ClipTopHalf for the bottom half, with the same change test, clamping and
        /// mutual exclusion.
        /// </summary>
        public void ClipBottomHalf(bool clip, double clipPosition)
        {
            if (IsBottomHalfClipped != clip || (clip && IsTopHalfClipped) ||
                (clipPosition > 0 && ClipPosition != clipPosition))
            {
                IsBottomHalfClipped = clip;
                if (clipPosition > 0)
                {
                    if (clipPosition > 1)
                    {
                        clipPosition = 1;
                    }

                    ClipPosition = clipPosition;
                }

                if (clip)
                {
                    IsTopHalfClipped = false;
                }

                RefreshClip(DesiredWidth, DesiredHeight);
                HightlightCanvas?.Invalidate();
            }
        }

        /// <summary>
        /// Draws the data onto the passed in context/paint for highlights
        /// </summary>
        private void OnPaintHighlightImage(SKCanvas canvas)
        {
            // During an adapter scale the overlay is only cleared, so annotations drawn at the old
            // scale do not show over the moving page.
            if (_displayEngine.Adapter.ScaleInProgress)
            {
                canvas.Clear();
                canvas.Flush();
            }
            else
            {
                canvas.Clear();
                RenderHighlights(canvas, true);
                canvas.Flush();
                // The bitmap saved in OnScaleStart is restored only after the overlay has painted
                // the annotations again, so the page never shows a frame without them.
                if (!_isScaling && _savedBitmap != null && !DisplayConfig.HighQualityZoomEnabled)
                {
                    Entire.ImageCanvas.Source = _savedBitmap;
                    _savedBitmap = null;
                }
            }
        }

        /// <summary>
        /// Draws the contents of this view onto the passed in context.
        /// </summary>
        private void OnPaintCanvasTablets(SKCanvas canvas)
        {
            // Clears the canvas and, outside a scale gesture, paints the page through PaintCanvas
            // with the image scale and offset applied.
            canvas.Clear();
            if (_displayEngine.Adapter.ScaleInProgress)
            {
                canvas.Flush();
            }
            else
            {
                PaintCanvas(canvas, true);
                canvas.Flush();
            }
        }

        /// <summary>
        /// Each Save here has a matching Restore: one for the optional half clip and one around the
        /// engine's page drawing. In scaleCorrectly mode the scaled-bounds translation is
        /// multiplied by the image scale and shifted by the image offset. Otherwise the translation
        /// is applied unscaled and the canvas is scaled by the inverse image scale.
        /// </summary>
        private void PaintCanvas(SKCanvas canvas, bool scaleCorrectly)
        {
            if (IsBottomHalfClipped || IsTopHalfClipped)
            {
                canvas.Save();

                canvas.ClipRect(_clipRect, SKClipOperation.Intersect);
            }

            if (_pageData.Song != null && !_displayEngine.IsEditingAnnotations)
            {
                OtherRendered = true;
                canvas.Save();
                if (scaleCorrectly)
                {
                    canvas.Translate((float) (-PageData.ScaledBounds.Left * ImageScaleX + ImageOffsetX),
                      (float) (-PageData.ScaledBounds.Top * ImageScaleY));
                }
                else
                {
                    canvas.Translate((float) (-PageData.ScaledBounds.Left), (float) (-PageData.ScaledBounds.Top));
                    canvas.Scale(1 / ImageScaleX, 1 / ImageScaleY);
                }

                _displayEngine.OnDrawPage(canvas, this, _pageData);

                canvas.Restore();

                // In list mode with gaps kept and BkColor 1, a strip 3 density-independent units
                // tall is drawn over the bottom edge of the view.
                if (_displayEngine != null && !DisplayConfig.RemoveGaps && _displayEngine.AdapterType == DisplayEngine.Type.List && DisplayConfig.BkColor == 1)
                {
                    float STRIP_HEIGHT = 3 * (float) DisplayConfig.Density;
                    {
                        // Draw a strip along the bottom of the current view. This is needed to overwrite the shadow in
                        // the ListView
                        canvas.DrawRect(
                          0, (float) Bounds.Height - STRIP_HEIGHT,
                          (float) Bounds.Width, (float) Bounds.Height, _stripPaint);
                    }
                }
            }

            if (IsBottomHalfClipped || IsTopHalfClipped)
            {
                canvas.Restore();
            }
        }

        /// <summary>
        /// Despite the name, this renders all annotations through RenderAnnotations, which skips
        /// highlights drawn in the dedicated layer. The transform is the image offset, then the
        /// image scale (skipped when both factors are within three digits of 1), then the negative
        /// scaled bounds, and finally division by density before the annotations draw.
        /// </summary>
        private void RenderHighlights(SKCanvas canvas, bool scaleCorrectly)
        {
            if (_isCleanedUp)
            {
            }
            else
            {
                if (IsBottomHalfClipped || IsTopHalfClipped)
                {
                    canvas.Save();

                    canvas.ClipRect(_clipRect, SKClipOperation.Intersect);
                }

                if (_pageData.Song != null && !_displayEngine.IsEditingAnnotations)
                {
                    canvas.Save();
                    if (scaleCorrectly)
                    {
                        canvas.Translate(
                          (float) ImageOffsetX,
                          0);
                        if (!CommonUtils.AreEqual(ImageScaleX, 1, 3) || !CommonUtils.AreEqual(ImageScaleY, 1, 3))
                        {
                            canvas.Scale((float) ImageScaleX, (float) ImageScaleY);
                        }
                    }

                    canvas.Translate((float) (-_pageData.ScaledBounds.Left), (float) (-_pageData.ScaledBounds.Top));

                    if (this._drawAnnotations && _displayEngine.IsShowingAnnotations)
                    {
                        canvas.Scale(1 / DisplayConfig.Density, 1 / DisplayConfig.Density);
                        RenderAnnotations(canvas);
                        AnnotationsRendered = true;
                    }

                    canvas.Restore();
                }

                if (IsBottomHalfClipped || IsTopHalfClipped)
                {
                    canvas.Restore();
                }
            }
        }

        public void OnScaleStart()
        {
            if (_displayEngine.IsEditingAnnotations)
            {
                return;
            }

            // A bitmap left over from an earlier gesture is put back first so the reference saved
            // below always holds the real page image.
            if (_savedBitmap != null)
            {
                Entire.ImageCanvas.Source = _savedBitmap;
                _savedBitmap = null;
            }

            // The overlay is removed during scaling, and the annotations are baked into the image
            // copy instead.
            if (HightlightCanvas != null)
            {
                HightlightCanvas.PaintSurface -= OnPaintHighlightImage;
                Children.Remove(HightlightCanvas);
                HightlightCanvas = null;
            }

            _isScaling = true;
            // Works only when a combined bitmap exists. Annotations are rendered into a copy
            // without the offset and scale transform, the current source is saved, and the copy is
            // shown in its place.
            if (Entire?.CombinedBitmap != null)
            {
                using (var bitmap = Entire.GetCopy())
                {
                    using (var backCanvas = new SkiaSharp.SKCanvas(bitmap))
                    {
                        RenderHighlights(backCanvas, false);
                    }

                    _savedBitmap = Entire.ImageCanvas.Source as WriteableBitmap;
            

                    Entire.ImageCanvas.Source = bitmap.ToAvaloniaImage();
                }
            }
        }

        public void OnScaleEnd()
        {
            // Returns unless OnScaleStart actually began scaling, so unmatched calls do nothing.
            if (_displayEngine.IsEditingAnnotations || !_isScaling)
            {
                return;
            }
            
            _isScaling = false;
           
            // A new overlay is created and inserted at index 1, with the same visibility rule as
            // InitImage.
            HightlightCanvas = new BackgroundSKCanvas();
            HightlightCanvas.IsHitTestVisible = false;
            HightlightCanvas.IsVisible = _hasAnnotations && _displayEngine.IsShowingAnnotations;
            HightlightCanvas.PaintSurface += OnPaintHighlightImage;
            Children.Insert(1, HightlightCanvas);
            // A hidden overlay never paints, so it would never restore the saved bitmap; the
            // restore happens here instead.
            if (!HightlightCanvas.IsVisible)
            {
                if (Entire?.ImageCanvas != null)
                {
                    Entire.ImageCanvas.Source = _savedBitmap;
                }

                _savedBitmap = null;
            }
        }

        /// <summary>
        /// When false, the crop offsets of cropped pages are not applied to annotations.
        /// </summary>
        public virtual bool UseCroppingForAnnotations => true;


        // This must not have any references to display layer (View, Drawable, etc)
        protected void RenderAnnotations(SKCanvas canvas)
        {
            // Returns without drawing after cleanup, without an engine or ImageHolder, or when
            // there are no annotations.
            if (_displayEngine == null || Entire == null || _isCleanedUp || canvas == null)
            {
                return;
            }

            var annotations = _pageData.Annotations;
            if (annotations == null)
            {
                return;
            }

            double lastScaleX = 0;
            double lastScaleY = 0;
            double x;
            double y;
          
            {
                bool drawHighlightInDedicatedLayer = DisplayConfig.DrawHighlightBehind;
                int currentCropLeft = 0;
                int currentCropTop = 0;
                PageInfo currentPageInfo = _pageData?.Song?.GetPageInfo(_pageData.RelativePage);
                var song = _pageData.Song;
                if (song != null)
                {
                    // Crop offsets are the total width and height trimmed from the page. With raw
                    // width 600, bounds Left 50 and Right 570, the offset is 50 + 600 - 570 = 80,
                    // giving rawDocWidth 520. Exceptions while reading the page info are
                    // swallowed, which leaves both offsets at 0.
                    try
                    {
                        if (currentPageInfo != null)
                        {
                            bool canCrop = currentPageInfo.File.IsCroppable && currentPageInfo.IsCropped && UseCroppingForAnnotations;
                            if (canCrop)
                            {
                                var croppedPageBounds = currentPageInfo.Bounds;
                                currentCropLeft = croppedPageBounds != null
                                  ? (int) (croppedPageBounds.Left + (_pageData?.RawDocSize?.X ?? 0) -
                                           croppedPageBounds.Right)
                                  : 0;
                                currentCropTop = croppedPageBounds != null
                                  ? (int) (croppedPageBounds.Top + (_pageData?.RawDocSize?.Y ?? 0) -
                                           croppedPageBounds.Bottom)
                                  : 0;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }

                double rawDocWidth = (_pageData?.RawDocSize?.X ?? 0) - currentCropLeft;
                double rawDocHeight = (_pageData?.RawDocSize?.Y ?? 0) - currentCropTop;

                bool scaleAdjusted = false;
                // Skips hidden layers, null or embedded annotations, and highlights that are drawn
                // in their own layer unless they are being moved.
                foreach (var layer in annotations.Layers)
                {
                    if (!layer.IsVisible)
                    {
                        continue;
                    }

                    for (int i = 0; i < layer.Count; i++)
                    {
                        var annot = layer[i];
                        if (annot == null || annot.IsEmbedded)
                            continue;

                        if (drawHighlightInDedicatedLayer && annot.Type == MobileSheetsPro.Annotations.Annotation.HIGHLIGHT &&
                            !annot.IsMoving)
                        {
                            continue;
                        }

                        double embeddedImageScaleX = annot.ZoomX;
                        double embeddedImageScaleY = annot.ZoomY;
                        // Only Version 0 annotations with a positive zoom get an extra scale of
                        // SourceScale divided by their zoom; for example, 2 / 1.5 ≈ 1.333. A value
                        // of 0 means no extra scale.
                        x = embeddedImageScaleX > 0 && annot.Version == 0 ? _pageData.SourceScaleX / embeddedImageScaleX : 0;
                        y = embeddedImageScaleY > 0 && annot.Version == 0 ? _pageData.SourceScaleY / embeddedImageScaleY : 0;

                        // The canvas is saved and rescaled only when the factor changes between
                        // consecutive annotations, and the previous scale is restored first, so at
                        // most one extra save is open at a time.
                        if (x != lastScaleX || y != lastScaleY)
                        {
                            if (scaleAdjusted)
                            {
                                canvas.Restore();
                                scaleAdjusted = false;
                            }

                            lastScaleX = x;
                            lastScaleY = y;

                            if (x != 0 && y != 0)
                            {
                                canvas.Save();
                                canvas.Scale((float) x, (float) y);
                                scaleAdjusted = true;
                            }
                        }

                        // For Version 2 and above the document size is truncated to whole pixels.
                        // For example, 520.5 × 1.5 = 780.75 becomes 780, while older versions keep
                        // 780.75.
                        double docWidth = annot.Version > 1
                          ? (int) (rawDocWidth *
                                   _pageData.SourceScaleX)
                          : rawDocWidth *
                            _pageData.SourceScaleX;
                        double docHeight = annot.Version > 1
                          ? (int) (rawDocHeight *
                                   _pageData.SourceScaleY)
                          : rawDocHeight *
                            _pageData.SourceScaleY;

                        // Files that use text scaling take the size from the annotation's own
                        // source page instead of the cropped document size.
                        if (currentPageInfo?.File != null && currentPageInfo.File.UseTextScaling)
                        {
                            docWidth = annot.SourcePageWidth * PageData.SourceScaleX;
                            docHeight = annot.SourcePageHeight * PageData.SourceScaleY;
                        }

                        // A rise in the static counter during Render shows that a stamp image was
                        // loaded synchronously.
                        int before = MobileSheetsPro.Annotations.BitmapHolder
                          .sImmediateLoadCounter;
                        
                        // Render bitmap/annotations on canvas
                        annot.Render(canvas, DisplayConfig.NightMode, false, this, docWidth,
                          docHeight, currentCropLeft, currentCropTop);
                        
                        if (!_stampLoadPending && MobileSheetsPro.Annotations.BitmapHolder.sImmediateLoadCounter > before)
                        {
                            // The Stamp render loaded a file immediately (during render()) instead of using a loader that should keep the
                            // UI thread free. If a stamp image was loaded, request a redraw from Main UI thread.
                            _stampLoadPending = true;
                        }
                    }
                }

                // Closes any scale save left open by the last annotation so the caller's
                // Save/Restore nesting stays balanced.
                if (scaleAdjusted)
                {
                    canvas.Restore();
                    scaleAdjusted = false;
                }

                // The background task waits 50 ms, then polls visible layers for a stamp still
                // awaiting its image, waiting 50 ms between rounds. Once none are waiting it posts
                // MeasureAndInvalidate of the overlay to the UI thread. The loop ends when the
                // view is no longer fully initialized, and exceptions are swallowed.
                if (_stampLoadPending)
                {
                    // Wait a short while to check for a stamp image loader to be finished so the screen refreshes. 
                    // Otherwise a scroll/scale/mode/etc change is required to trigger a redraw making the results look "broken"
                    // from the user's perspective.
                    Task.Run(async () =>
                    {
                        try
                        {
                            await Task.Delay(50);
                            do
                            {
                                AnnotationLayer stampLayer = null;
                                foreach (var layer in annotations.Layers)
                                {
                                    if (!layer.IsVisible)
                                    {
                                        continue;
                                    }

                                    MobileSheetsPro.Annotations.Annotation annotation = null;
                                    for (int i = 0; i < layer.Count; i++)
                                    {
                                        annotation = layer[i];
                                        if (annotation.Type == MobileSheetsPro.Annotations.Annotation.STAMP)
                                        {
                                            var stamp = (MobileSheetsPro.Annotations.Stamp) annotation;
                                            if (stamp.AwaitingUpdatedImage)
                                            {
                                                // One stamp is not loaded yet, so wait
                                                stampLayer = layer;
                                                break;
                                            }
                                        }
                                    }

                                    if (stampLayer != null)
                                    {
                                        break;
                                    }
                                }

                                if (stampLayer != null)
                                {
                                    // This will continue to run until all stamp images are loaded. To reduce the
                                    // amount of screen refreshes as the stamps are rendered, wait a little bit
                                    // in case it finishes before allowing the last stamp to hold up the loop to
                                    // request a redraw.
                                    await Task.Delay(50);
                                    continue;
                                }
                                else
                                {
                                    _ = Dispatcher.UIThread.InvokeAsync(() => HightlightCanvas?.MeasureAndInvalidate());
                                    break;
                                }
                            } while (IsFullyInitialized);
                        }
                        catch (Exception ex)
                        {
                        }
                    });
                    // The flag is cleared as soon as the task starts, so a later render that loads
                    // another stamp can start a new wait.
                    _stampLoadPending = false;
                }
            }
        }

        /// <summary>
        /// Draws only highlight annotations, for the dedicated layer behind the page. It requires
        /// DrawHighlightBehind, annotation drawing turned on, no cleanup, annotations shown, and
        /// either annotation editing or highlights on the page. Unlike RenderAnnotations it applies
        /// only the scaled-bounds translation, with no image offset, image scale or density step.
        /// </summary>
        public void RenderHighlights(SKCanvas canvas)
        {
            if (!DisplayConfig.DrawHighlightBehind || !_drawAnnotations || _isCleanedUp ||
                !_displayEngine.IsShowingAnnotations ||
                (!_displayEngine.IsEditingAnnotations && !_hasHighlights))
            {
                return;
            }

            // Target size in device pixels. For example, DesiredWidth 800 at density 2 with no
            // bounds or offset gives 1600. A zero size means layout has not happened yet, so
            // drawing is marked pending.
            int w = (int) (DesiredWidth * DisplayConfig.Density
                           + _pageData.ScaledBounds.Left - ImageOffsetX / Zoom);
            int h = (int) (DesiredHeight * DisplayConfig.Density
                           + _pageData.ScaledBounds.Top);
            if (w == 0 || h == 0)
            {
                _pendingDraw = true;
                return;
            }

            var drawHighlightInDedicatedLayer = DisplayConfig.DrawHighlightBehind;

            double lastScaleX = 0;
            double lastScaleY = 0;
            double x;
            double y;

            if (!drawHighlightInDedicatedLayer)
            {
                return;
            }

            {
                var annotations = _pageData.Annotations;
                ContainsDrawing = false;
                if (annotations != null)
                {
                    canvas.Save();
                    canvas.Translate(
                      (float) (-_pageData.ScaledBounds.Left),
                      (float) (-_pageData.ScaledBounds.Top));

                    lastScaleX = 0;
                    lastScaleY = 0;

                    int currentCropLeft = 0;
                    int currentCropTop = 0;
                    PageInfo currentPageInfo = _pageData.Song.GetPageInfo(_pageData.RelativePage);
                    try
                    {
                        if (currentPageInfo != null)
                        {
                            bool canCrop = currentPageInfo.File.IsCroppable && currentPageInfo.IsCropped && UseCroppingForAnnotations;
                            if (canCrop)
                            {
                                var croppedPageBounds = currentPageInfo.Bounds;
                                currentCropLeft = croppedPageBounds != null
                                  ? (int) (croppedPageBounds.Left + _pageData.RawDocSize.X -
                                           croppedPageBounds.Right)
                                  : 0;
                                currentCropTop = croppedPageBounds != null
                                  ? (int) (croppedPageBounds.Top + _pageData.RawDocSize.Y -
                                           croppedPageBounds.Bottom)
                                  : 0;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                    }

                    double rawDocWidth = _pageData.RawDocSize.X - currentCropLeft;
                    double rawDocHeight = _pageData.RawDocSize.Y - currentCropTop;

                    var scaleAdjusted = false;
                    foreach (var layer in annotations.Layers)
                    {
                        if (!layer.IsVisible)
                        {
                            continue;
                        }

                        for (int i = 0; i < layer.Count; i++)
                        {
                            var annot = layer[i];
                            // Only highlights are drawn here, and moving highlights are skipped
                            // because RenderAnnotations draws those with the other annotations.
                            if (annot.IsEmbedded || annot.Type != MobileSheetsPro.Annotations.Annotation.HIGHLIGHT || annot.IsMoving)
                            {
                                continue;
                            }

                            double embeddedImageScaleX = annot.ZoomX;
                            double embeddedImageScaleY = annot.ZoomY;
                            // The same per-annotation scale and document size rules as
                            // RenderAnnotations apply, so highlights line up with the other
                            // annotations.
                            x = embeddedImageScaleX > 0 && annot.Version == 0 ? _pageData.SourceScaleX / embeddedImageScaleX : 0;
                            y = embeddedImageScaleY > 0 && annot.Version == 0 ? _pageData.SourceScaleY / embeddedImageScaleY : 0;

                            if (x != lastScaleX || y != lastScaleY)
                            {
                                if (scaleAdjusted)
                                {
                                    canvas.Restore();
                                    scaleAdjusted = false;
                                }

                                lastScaleX = x;
                                lastScaleY = y;

                                if (x != 0 && y != 0)
                                {
                                    canvas.Save();
                                    SkiaExtensions.Scale(canvas, x, y);
                                    scaleAdjusted = true;
                                }
                            }

                            double docWidth = annot.Version > 1
                              ? (int) (rawDocWidth *
                                       _pageData.SourceScaleX)
                              : rawDocWidth *
                                _pageData.SourceScaleX;
                            double docHeight = annot.Version > 1
                              ? (int) (rawDocHeight *
                                       _pageData.SourceScaleY)
                              : rawDocHeight *
                                _pageData.SourceScaleY;

                            if (currentPageInfo.File.UseTextScaling)
                            {
                                docWidth = annot.SourcePageWidth * PageData.SourceScaleX;
                                docHeight = annot.SourcePageHeight * PageData.SourceScaleY;
                            }

                            // Night mode is passed as false, and the second flag is true here,
                            // while RenderAnnotations passes the reverse values.
                            annot.Render(canvas, false, true, this, docWidth, docHeight,
                              currentCropLeft, currentCropTop);
                        }
                    }

                    if (scaleAdjusted)
                    {
                        canvas.Restore();
                        scaleAdjusted = false;
                    }


                    // This head must match the one in the draw page
                    canvas.Restore();

                    // Cleared only after a complete pass over every layer.
                    NeedsHighlightRedraw = false;
                }
            }
        }

        #region UI_Management
        /// <summary>
        /// Position of the view, set by the caller; Reinit resets both to 0.
        /// </summary>
        public double Left { get; set; }
        public double Top { get; set; }

     
        #endregion UI_Management
        /// <summary>
        /// Right and Bottom add the arranged Bounds size, while ScaledRight and ScaledBottom add
        /// the density-scaled size to the same unscaled Left and Top.
        /// </summary>
        public double Right { get { return Left + Bounds.Width; } }
        public double Bottom { get { return Top + Bounds.Height; } }
        public double ScaledLeft { get => Left; }
        public double ScaledTop { get => Top; }
        public double ScaledRight { get { return ScaledLeft + ScaledWidth; } }
        public double ScaledBottom { get { return ScaledTop + ScaledHeight; } }
        public bool IsBottomHalfClipped { get; private set; }
        public bool IsTopHalfClipped { get; private set; }
        public SKRect ClipRect => _clipRect;

        /// <summary>
        /// True only when the page data holds a bitmap and the ImageHolder has one set too.
        /// </summary>
        public bool IsBitmapDisplayed => _pageData.Bitmap != null && Entire != null && Entire.Bitmap != null;
    }
}
