using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;

namespace MobileSheetsPro
{
    public enum SongRendererView
    {
        Portrait,
        Landscape
    }

    /// <summary>
    /// The members the DisplayEngine pieces, the page adapters and the page views call that no
    /// piece defines: the current position (from the setlist controller), the adapter and render
    /// margins, the song and page change handlers, and saving page settings.
    /// </summary>
    public partial class DisplayEngine
    {
        /// <summary>
        /// The adapter type PageView compares with: List is the vertical scroll mode.
        /// </summary>
        public static class Type
        {
            public const int List = ADAPTER_TYPE_VERTICAL_SCROLL;
        }

        public Setlist ActiveSetlist => _setlistController?.ActiveSetlist;
        public Setlist OriginalSetlist => _setlistController?.OriginalSetlist;
        public BasePageAdapter Adapter => _pageAdapter;
        public int AdapterType => _pageAdapter != null ? _pageAdapter.AdapterType : _adapterType;

        /// <summary>
        /// Null until the engine's components are loaded or a caller hands it one.
        /// </summary>
        public PageViewDataCache DataCache
        {
            get { return _cache; }
            set { _cache = value; }
        }

        public Song CurrentSong => _setlistController?.CurSong;
        public int CurrentPage => _setlistController?.AbsolutePageNum ?? 0;
        public int CurrentRelativePage => _setlistController?.RelativePageNum ?? 0;
        public int CurrentSongIndex => _setlistController?.CurSongIndex ?? 0;
        public int TotalPages => ActiveSetlist?.TotalPages ?? 0;
        public int TotalPagesToRender => _pagesToRenderForward + _pagesToRenderBackward + 1;
        public bool CanGotoNextSong => ActiveSetlist != null && CurrentSongIndex < ActiveSetlist.Songs.Count - 1;
        public bool CanGotoPreviousSong => ActiveSetlist != null && CurrentSongIndex > 0;

        public double TopRenderMargin => _topRenderMargin;
        public double BottomRenderMargin => _bottomRenderMargin;
        public double TotalAdapterMargins => _topRenderMargin + _bottomRenderMargin;

        public bool FileModificationsDetected { get; set; }
        public bool IsEditingAnnotations { get; set; }
        public bool IsShowingAnnotations => _showAnnotations;
        public bool IsInitializingSetlist => _initializingSetlist;
        public bool IsOrientationLandscape => _landscape;

        /// <summary>
        /// The single-page adapter shows half pages in landscape (as CalculateScreenSize sizes it).
        /// </summary>
        public bool UsingHalfPageLandscapeMode => IsOrientationLandscape && DisplayConfig.ShowHalfPageLand && _adapterType == ADAPTER_TYPE_SINGLE_PAGE;

        /// <summary>
        /// The zoom stored for the page in the current orientation.
        /// </summary>
        public double GetZoom(Song song, int absolutePage, int relativePage)
        {
            PageInfo info = song?.GetPageInfo(relativePage);
            if (info == null || (_cache != null && !_cache.AllowZoom))
                return 1.0;
            return _landscape ? info.LandscapeZoom : info.PortraitZoom;
        }

        /// <summary>
        /// This engine has no link or button editing mode, so no page is ever being edited for one.
        /// </summary>
        public bool IsAddingLinkOrButton(int page) => false;

        /// <summary>
        /// Called after a page view draws its page; engines that draw over pages override it.
        /// </summary>
        public virtual void OnDrawPage(SKCanvas canvas, PageView view, PageViewData data)
        {
        }

        /// <summary>
        /// A render ran out of memory: flagged for OnActionOutOfMemory (DisplayEngine.Events.cs),
        /// which purges the adapter's pages once and renders again.
        /// </summary>
        public void OnOutOfMemory()
        {
            _wasOutOfMemory = true;
        }

        /// <summary>
        /// How many pages ahead of and behind the current one are rendered.
        /// </summary>
        public void SetPagesToRender(int forward, int backward)
        {
            _pagesToRenderForward = forward;
            _pagesToRenderBackward = backward;
            _overridePagesRenderedCount = true;
        }

        /// <summary>Draws the pages showing again; clear drops what was rendered first.</summary>
        public async Task Refresh(bool clear)
        {
            if (_pageAdapter != null)
                await _pageAdapter.RefreshUI(clear);
        }

        public SetlistController SetlistController => _setlistController;

        /// <summary>Hears page turns (the crop editor refreshes its page controls).</summary>
        public PageTurnListener MyPageTurnListener
        {
            get { return _pageTurnListener; }
            set { _pageTurnListener = value; }
        }

        public void StopSize()
        {
            IsSizingPage = false;
        }

        /// <summary>
        /// After a page change: the pages now visible and next to them are rendered.
        /// </summary>
        public async Task MoveCache(bool isPdf)
        {
            if (_cache == null)
                return;
            await _cache.CalculateVisibleIndices();
            await QueueRenderTasks();
        }

        /// <summary>
        /// Drops the laid-out text documents and closes the PDFs of the setlist.
        /// </summary>
        public void ClearDocuments()
        {
            if (_cache != null)
            {
                foreach (TextDocument doc in _cache.DocumentMap.Values)
                    doc?.Cleanup();
                _cache.DocumentMap.Clear();
            }
            if (ActiveSetlist != null)
                _fileManager?.ClearDocs(ActiveSetlist);
        }

        /// <summary>
        /// A page that holds links.
        /// </summary>
        public virtual bool IsLinkPage(int page)
        {
            PdfLink[] links = GetPageData(page)?.PdfLinks;
            return links != null && links.Length > 0;
        }

        /// <summary>
        /// Shows the preferred annotation layer on the song's page, redrawing its view if asked.
        /// </summary>
        public virtual void ChangeLayer(Song song, bool redraw, int page)
        {
            PageViewData data = GetPageData(page);
            if (data == null || data.Song != song)
                return;
            data.LayerIndex = OptimalLayerLoadingIndex();
            if (redraw)
                GetPageView(page)?.InvalidateVisual();
        }

        public virtual int GetScaleMode(Song song)
        {
            return _landscape ? DefaultLandscapePageScale : DefaultPortraitPageScale;
        }

        public async Task<int> LoadPdf(SongFile file, Song song, string password, bool primaryThread = false, int page = 0)
        {
            return await _fileManager.LoadPdf(file, song, password, primaryThread, page);
        }

        /// <summary>
        /// The pages of the setlist changed: the page list is rebuilt and the visible pages
        /// rendered again.
        /// </summary>
        public async Task OnNumberOfPagesChanged()
        {
            if (ActiveSetlist == null)
                return;
            ActiveSetlist.CalculateAbsolutePageNumbers();
            _setlistController.PopulateIndexList();
            _cache?.OnNewSetlist();
            _pageAdapter?.Reset();
            if (_cache != null)
                await _cache.CalculateVisibleIndices();
            await QueueRenderTasks();
        }

        public async Task OnSongAddedToSetlist(Song song)
        {
            await OnNumberOfPagesChanged();
        }

        public async Task OnSongRemovedFromSetlist(Song song, int setlistSongIndex)
        {
            await OnNumberOfPagesChanged();
        }

        /// <summary>
        /// The setlist wrapped from its last song to its first.
        /// </summary>
        public void OnRepeatSong()
        {
            _pageAdapter?.ResetPageState();
        }

        /// <summary>
        /// The current song changed: its annotations are loaded and the listener told.
        /// </summary>
        public async Task OnSongChange(bool firstPage)
        {
            Song song = CurrentSong;
            if (song == null)
                return;
            InitializeSongAnnotations(song);
            if (firstPage)
                _pageAdapter?.ResetPageState();
            await Task.CompletedTask;
        }

        public async Task OpenSetlistSong(int songIndex)
        {
            if (ActiveSetlist != null)
                await FinishInitCommon(ActiveSetlist.GetFirstPageForSong(songIndex));
        }

        public async Task OpenSetlistPage(int page, int songIndex)
        {
            await FinishInitCommon(page);
        }

        /// <summary>
        /// The adapter has its size: the page change handlers run for the current page.
        /// </summary>
        private void PageChanged()
        {
            _ = OnPageChanged();
        }

        public int OptimalLayerLoadingIndex()
        {
            return PreferredLayerIndex < 0 ? 0 : PreferredLayerIndex;
        }

        public void SavePageSettings(Song song, IEnumerable<PageInfo> changedPages)
        {
            _app.Ldm.UpdatePositionAll(song, false, new HashSet<PageInfo>(changedPages));
        }

        public void SaveSongSettings(Song song)
        {
            _app.Ldm.UpdatePositionAll(song, false, new HashSet<PageInfo>(song.Pages));
        }

        public void SaveSetlistPageSettings(Setlist setlist)
        {
            foreach (Song song in setlist.Songs)
                SaveSongSettings(song);
        }

        public void SaveSetlistSongSettings(Setlist setlist)
        {
            SaveSetlistPageSettings(setlist);
        }

        /// <summary>
        /// The engine is handed a setlist, not the library's song list, so there is no library
        /// song to move on to.
        /// </summary>
        public Task<bool> SwitchToNextLibrarySong() => Task.FromResult(false);

        public Task<bool> SwitchToPreviousLibrarySong() => Task.FromResult(false);
    }
}
