/*
 * Defines the page layout modes and alignment values the display engine works with, and the
 * abstract panel that every page adapter lays its pages out in. The panel keeps one PageView per
 * absolute page in a sparse map, reuses spare views from a cache, and asks the PageAdapter to fill
 * each view, again through OnBitmapReady when a page's bitmap is ready. Its size comes from
 * OnSizeChanged or OnScreenMetricsChanged and falls back to the panel's Bounds, and SetScroll
 * moves the scroll state by relative deltas. Purge frees the views, and Cleanup also drops the
 * adapter and engine, so both must be set again before pages can be shown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;

namespace MobileSheetsPro
{
    /// <summary>
    /// Each mode's value is the display engine's adapter-type constant, so AdapterType is just
    /// LayoutMode cast to int.
    /// </summary>
    public enum PageLayoutMode
    {
        SinglePage = DisplayEngine.ADAPTER_TYPE_SINGLE_PAGE,
        TwoPage = DisplayEngine.ADAPTER_TYPE_TWO_PAGE,
        HalfPage = DisplayEngine.ADAPTER_TYPE_HALF_PAGE,
        VerticalScroll = DisplayEngine.ADAPTER_TYPE_VERTICAL_SCROLL,
        BookMode = DisplayEngine.ADAPTER_TYPE_BOOK_MODE
    }

    /// <summary>
    /// The values of DisplayConfig.PageAlignment.
    /// </summary>
    public static class PageAlignment
    {
        /// <summary>
        /// These equal DisplayConfig's alignment constants, so either set can be compared with
        /// DisplayConfig.PageAlignment.
        /// </summary>
        public const int Top = DisplayConfig.PAGE_ALIGNMENT_TOP;
        public const int Center = DisplayConfig.PAGE_ALIGNMENT_CENTER;
        public const int Bottom = DisplayConfig.PAGE_ALIGNMENT_BOTTOM;
    }

    /// <summary>
    /// The panel a display engine shows its pages in: it keeps a page view per absolute page
    /// near the current one (made by the PageAdapter), the scroll position and the page number
    /// shown. The page adapters derive from it and lay the views out.
    /// </summary>
    public abstract class BasePageAdapter : Panel
    {
        public const double GAP = 20;

        protected DisplayEngine _displayEngine;
        protected PageAdapter _adapter;
        /// <summary>
        /// Views keyed by absolute page; DisplayedView, GetPageView, GetOrCreateChild and
        /// OnBitmapReady all look pages up here.
        /// </summary>
        protected SparseArray<PageView> _childViews = new SparseArray<PageView>();
        /// <summary>
        /// Spare views; GetOrCreateChild takes one from the end of this list before asking the
        /// adapter for a view.
        /// </summary>
        protected List<PageView> _viewCache = new List<PageView>();
        protected List<int> _removalArray = new List<int>();
        /// <summary>
        /// Actions queued through AddPostRenderTask; a concurrent queue lets them be added from any
        /// thread.
        /// </summary>
        protected ConcurrentQueue<Action> _postRenderTasks = new ConcurrentQueue<Action>();
        protected bool _ignoreLayoutChange = false;
        /// <summary>
        /// Starts true so the first layout is a full one; Reset, Purge and ResetSetlistLoaded set
        /// it again.
        /// </summary>
        protected bool _resetLayout = true;
        protected bool _scrollComplete = true;
        protected bool _scaleInProgress = false;
        protected bool _scaleComplete = true;
        protected bool _cancelNextScale = false;
        protected bool _forcePagesToCenter = false;
        protected bool _ignoreScrollerChanges = false;
        protected bool _repeatedToStartOrEnd = false;
        /// <summary>
        /// Kept beside ScrollX and ScrollY: SetScroll moves both pairs by the same delta and
        /// ResetPageState zeroes both, but SetDisplayEngine zeroes only the public pair.
        /// </summary>
        protected double _xScroll = 0;
        protected double _yScroll = 0;
        protected double _desiredScrollX = 0;
        protected double _desiredScrollY = 0;
        protected double _scrollerLastX = 0;
        protected double _scrollerLastY = 0;
        /// <summary>
        /// Token of the running scroll task; ForceFinish cancels and clears it.
        /// </summary>
        protected CancellationTokenSource _scrollerToken = null;
        protected CancellationTokenSource _sizeChangedToken = null;
        protected int _visiblePageNumber = 0;
        protected double _viewWidth = 0;
        protected double _viewHeight = 0;
        protected double _rawViewHeight = 0;

        public abstract bool CanGotoNextPage(bool isTouch);
        public abstract bool CanGotoPreviousPage(bool isTouch);
        public abstract Task<bool> GotoNextPage(bool isTouch);
        public abstract Task<bool> GotoPreviousPage(bool isTouch);
        protected virtual bool PerformsHighResolutionZoom => false;
        public virtual bool CanTurnHalfPageForward => false;
        public virtual bool CanTurnHalfPageBackward => false;
        protected virtual int GetPageOffsetX(PageView view) => 0;
        protected virtual int GetPageOffsetY(PageView view) => 0;

        public PageAdapter Adapter
        {
            get => _adapter;
            set => _adapter = value;
        }

        public int AdapterType => (int)LayoutMode;
        public PageLayoutMode LayoutMode { get; set; } = PageLayoutMode.SinglePage;
        public bool ShowShadowEffect { get; set; }
        public bool EnableZoom { get; set; } = true;
        /// <summary>
        /// BookMode counts as two pages like TwoPage, which makes VisiblePageCount 2 for both.
        /// </summary>
        public bool ShowTwoPages => LayoutMode == PageLayoutMode.TwoPage || LayoutMode == PageLayoutMode.BookMode;
        public bool IsPanning { get; set; }
        public bool ScaleInProgress => _scaleInProgress;
        public bool IsOrientationLandscape() => ViewWidth > ViewHeight;

        /// <summary>
        /// A size set by OnSizeChanged or OnScreenMetricsChanged wins; while it is 0 the panel's
        /// laid-out Bounds are used.
        /// </summary>
        public double ViewWidth => _viewWidth > 0 ? _viewWidth : Bounds.Width;
        public virtual double ViewHeight => _viewHeight > 0 ? _viewHeight : Bounds.Height;
        public double RawViewHeight => _rawViewHeight > 0 ? _rawViewHeight : ViewHeight;

        public double ScrollX { get; protected set; }
        public double ScrollY { get; protected set; }
        public bool ForceNextX { get; set; }
        public bool ForceNextY { get; set; }
        public double ForcedXOffset { get; set; }
        public double ForcedYOffset { get; set; }
        public bool AllowScrollDownFromTop { get; set; } = true;
        public double ScrollDownAllowance { get; set; } = 0;
        /// <summary>
        /// True when the bottom of the shown view is below the panel: Top -100, height 1200 and
        /// ViewHeight 1000 give 1100 &gt; 1000.
        /// </summary>
        public bool CanScrollDownMore => DisplayedView != null && DisplayedView.Top + DisplayedView.DesiredHeight > ViewHeight;
        public bool CanScrollUpMore => DisplayedView != null && DisplayedView.Top < 0;

        /// <summary>
        /// The absolute page shown (for two pages, the left one).
        /// </summary>
        public int VisiblePageNumber
        {
            get => _visiblePageNumber;
            // Setting this does not re-arrange the panel; SetCurrentPageInternal does.
            set => _visiblePageNumber = value;
        }

        public int FirstVisiblePageIndex => _visiblePageNumber;
        public int VisiblePageCount => ShowTwoPages ? 2 : 1;
        /// <summary>
        /// Follows the engine's current page when an engine is set, otherwise the stored visible
        /// page.
        /// </summary>
        public PageView DisplayedView => _childViews.Get(_displayEngine != null ? _displayEngine.CurrentPage : _visiblePageNumber);

        /// <summary>
        /// Pages are centred in the panel whatever the page alignment setting.
        /// </summary>
        public void ForcePagesToCenter()
        {
            _forcePagesToCenter = true;
            InvalidateArrange();
        }

        /// <summary>
        /// Whether touch gestures turn pages (the adapters here take no touch gestures yet).
        /// </summary>
        public bool TouchEventsEnabled { get; private set; } = true;

        public void SetTouchEventsEnabled(bool enabled)
        {
            TouchEventsEnabled = enabled;
        }

        public void SetDisplayEngine(DisplayEngine engine, bool panToTop)
        {
            _displayEngine = engine;
            // Only the public scroll is zeroed here; _xScroll and _yScroll keep their values.
            if (panToTop)
                ScrollX = ScrollY = 0;
        }

        public PageView GetPageView(int page)
        {
            return _childViews.Get(page);
        }

        public bool IsPageVisible(int page)
        {
            // Half-open range: with first page 4 and two pages shown, pages 4 and 5 are visible
            // and 6 is not.
            return page >= FirstVisiblePageIndex && page < FirstVisiblePageIndex + VisiblePageCount;
        }

        /// <summary>
        /// The view of a page, from the ones laid out, the spare ones or a new one; the
        /// PageAdapter fills it with the page's data.
        /// </summary>
        protected PageView GetOrCreateChild(int page, double width, double height)
        {
            PageView view = _childViews.Get(page);
            if (view == null)
            {
                PageView spare = null;
                // The last spare is taken, so the most recently cached view is reused first.
                if (_viewCache.Count > 0)
                {
                    spare = _viewCache[_viewCache.Count - 1];
                    _viewCache.RemoveAt(_viewCache.Count - 1);
                }
                view = _adapter.GetView(page, spare, this, width, height);
                _childViews.Put(page, view);
                // The check keeps a reused view from being added to Children twice.
                if (!Children.Contains(view))
                    Children.Add(view);
                // Measured at once with the requested size so its desired size is known before the
                // next arrange.
                view.Measure(new Size(width, height));
            }
            return view;
        }

        /// <summary>
        /// The margins that centre the view in the panel when it is smaller than the panel.
        /// </summary>
        protected void SubScreenSizeOffset(PageView view, ref NPoint offset)
        {
            // Example: ViewWidth 1000 and a view 800 wide give X = 100; a view wider than the
            // panel gives 0. The int cast drops any fraction.
            offset.X = (int)Math.Max(0, (ViewWidth - view.DesiredWidth) / 2);
            offset.Y = (int)Math.Max(0, (ViewHeight - view.DesiredHeight) / 2);
        }

        protected void SetScroll(double x, double y)
        {
            // Values are deltas, not positions: calling with (0, 50) twice moves both scroll pairs
            // down by 100. Any pending desired scroll is dropped.
            _xScroll += x;
            _yScroll += y;
            ScrollX += x;
            ScrollY += y;
            _desiredScrollX = _desiredScrollY = 0;
            _scrollComplete = true;
            InvalidateArrange();
        }

        public void ForceFinish()
        {
            // Cancelling the token stops a running scroll task before the scroll is marked
            // complete.
            _scrollerToken?.Cancel();
            _scrollerToken = null;
            _scrollComplete = true;
        }

        public void OnSizeChanged(double width, double height)
        {
            _viewWidth = width;
            _viewHeight = height;
            _rawViewHeight = height;
        }

        public void OnScreenMetricsChanged(double width, double height)
        {
            // Metrics are divided by the display density: 2000 wide at density 2 gives 1000. Reset
            // follows because the whole layout depends on this size.
            _viewWidth = width / DisplayConfig.Density;
            _rawViewHeight = _viewHeight = height / DisplayConfig.Density;
            Reset();
        }

        public void OnPageLoaded(PageView view)
        {
            InvalidateArrange();
        }

        /// <summary>
        /// Fills the view of a page whose bitmap is ready.
        /// </summary>
        public void OnBitmapReady(PageViewData data)
        {
            PageView view = _childViews.Get(data.AbsolutePage);
            // Only a view already made for that page is refilled; a page without one gets no view
            // here. The panel's Bounds size is passed, not ViewWidth and ViewHeight.
            if (view != null && _adapter != null)
                _adapter.GetView(data.AbsolutePage, view, this, Bounds.Width, Bounds.Height);
        }

        public void Reset()
        {
            // Sets the flag the adapters read to redo the layout, then invalidates both measure
            // and arrange.
            _resetLayout = true;
            InvalidateMeasure();
            InvalidateArrange();
        }

        public void RequestLayout()
        {
            InvalidateMeasure();
        }

        public void ResetPageState()
        {
            IsPanning = false;
            ScrollX = ScrollY = 0;
            _xScroll = _yScroll = 0;
            // ForceFinish also cancels any scroll task still running.
            ForceFinish();
        }

        public void ResetSetlistLoaded()
        {
            _resetLayout = true;
        }

        public void OnNewSetlist()
        {
            _repeatedToStartOrEnd = false;
            ResetPageState();
            // All views are freed, so the new setlist's pages are built afresh through
            // GetOrCreateChild.
            Purge();
        }

        /// <summary>
        /// Frees every page view.
        /// </summary>
        public void Purge()
        {
            // Each laid-out view is freed before the maps are cleared; the spare cache is dropped
            // too, so later views come new from the adapter.
            foreach (PageView view in _childViews.Values)
                view.Free();
            _childViews.Clear();
            _viewCache.Clear();
            Children.Clear();
            _resetLayout = true;
        }

        public void SetCurrentPageInternal(int page)
        {
            _visiblePageNumber = page;
            InvalidateArrange();
        }

        public async Task GotoPageAbsolutePage(int page, bool animate)
        {
            // The engine must already be set through SetDisplayEngine; its page change is awaited
            // before the panel records the page and re-arranges.
            await _displayEngine.SetPage(page);
            SetCurrentPageInternal(page);
        }

        public async Task UpdateForCalibration(int page, bool resetLayout, bool animate)
        {
            if (resetLayout)
                _resetLayout = true;
            await GotoPageAbsolutePage(page, animate);
        }

        public async Task RefreshUI(bool resetLayout)
        {
            // A reset re-measures and re-arranges; otherwise only arrange is invalidated.
            if (resetLayout)
                Reset();
            else
                InvalidateArrange();
            await Task.CompletedTask;
        }

        public void AddPostRenderTask(Action task)
        {
            _postRenderTasks.Enqueue(task);
        }

        /// <summary>
        /// Runs the task once the panel has been laid out, at once when it already has a size.
        /// </summary>
        public void AddFinishTask(Func<Task> task)
        {
            // A width of 0 means no layout yet, so the task waits for the next layout change;
            // either way the returned task is not awaited.
            if (Bounds.Width > 0)
                _ = task();
            else
                CommonUtils.ExecuteOnLayoutChange(this, () => _ = task());
        }

        public void CancelSizeChangedTask()
        {
            _sizeChangedToken?.Cancel();
            _sizeChangedToken = null;
        }

        public void ShowAtStartMessage()
        {
            CommonUtils.ShowToast(null, MobileSheetsCompanion.Lang.Resources.start_of_song);
        }

        public void ShowAtEndMessage()
        {
            CommonUtils.ShowToast(null, MobileSheetsCompanion.Lang.Resources.end_of_song);
        }

        /// <summary>
        /// Afterwards the adapter and engine are null, so Adapter and SetDisplayEngine must be set
        /// again before pages can be made or turned.
        /// </summary>
        public virtual void Cleanup()
        {
            Purge();
            _adapter?.Cleanup();
            _adapter = null;
            _displayEngine = null;
        }
    }
}
