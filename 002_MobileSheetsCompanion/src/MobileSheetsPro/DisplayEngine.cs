using MobileSheetsPro.Annotations;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace MobileSheetsPro
{
    public partial class DisplayEngine
    {
        public const int MSG_SHOW_TOAST = 1;
        public const int MSG_SHOW_DIALOG = 3;
        public const int MSG_FINISH_INIT = 4;
        public const int MSG_FINISH_SETLIST_INIT = 5;
        public const int MSG_RENDER_ERROR = 6;

        public const int MSG_NEXT_PAGE = 7;
        public const int MSG_PREV_PAGE = 8;

        public const int EXECUTOR_POOL_SIZE = 10;

        private const int DefaultPagesToRenderForward = 5;
        private const int DefaultPagesToRenderBackward = 3;

        public const int SCALE_MODE_FIT_SCREEN = 0;
        public const int SCALE_MODE_FIT_WIDTH = 1;
        public const int SCALE_MODE_FIT_HEIGHT = 2;
        public const int SCALE_MODE_FULL = 3;

        public const int ADAPTER_TYPE_SINGLE_PAGE = 0;
        public const int ADAPTER_TYPE_TWO_PAGE = 1;
        public const int ADAPTER_TYPE_HALF_PAGE = 2;
        public const int ADAPTER_TYPE_VERTICAL_SCROLL = 3;
        public const int ADAPTER_TYPE_BOOK_MODE = 9;

        public int DefaultPortraitPageScale { get; protected set; } = SCALE_MODE_FIT_SCREEN;
        public int DefaultLandscapePageScale { get; protected set; } = SCALE_MODE_FIT_SCREEN;

        protected MobileSheetsCommonApp _app = null;
        protected Avalonia.Threading.Dispatcher _primaryDispatcher = Avalonia.Threading.Dispatcher.UIThread;

        // Flags
        protected bool _landscape = false;
        protected bool _showAnnotations = true;
        protected bool _initializingSetlist = true;
        protected int _pagesToRenderForward = DefaultPagesToRenderForward;
        protected int _pagesToRenderBackward = DefaultPagesToRenderBackward;
        protected int _adapterType = -1;
        protected bool _overridePagesRenderedCount = false;
        protected NSize _screenSize = new NSize();
        protected NSize _rawScreenSize = new NSize();
        protected bool _renderingEnabled = true;
        protected bool _suspendRendering = false;
        protected double _topRenderMargin = 0;
        protected double _bottomRenderMargin = 0;
        protected bool _wasOutOfMemory = false;
        protected bool _isVisible = false;

        // Manager objects
        protected BasePageAdapter _pageAdapter = null;
        protected SetlistController _setlistController = null;
        protected FileManager _fileManager = null;
        protected RenderQueue _renderQueue = null;
        protected PageViewDataCache _cache = null;
        protected SongRenderer _renderer = null;

        // Render view
        protected Avalonia.Controls.Panel _renderView = null;
        // Internal
        protected Action _postLoadAction;
        protected PageTurnListener _pageTurnListener;

        protected bool _isClosed = false;

        /// <summary>
        /// Clears PDF readers on song load.
        /// </summary>
        protected bool _clearPdfsOnLoad = false;

        protected bool _disposed = false;

        protected bool _sendDeviceMessages = false;

        protected int _maxLayerCount = 1;

        /// <summary>
        /// Layer index preferred by the current page adapter.
        /// </summary>
        public int PreferredLayerIndex { get; private set; }

        /// <summary>
        /// The mode used to scale pages. Required for zoom to work. -1 to indicate not set.
        /// SCALE_MODE_FIT_SCREEN, SCALE_MODE_FIT_WIDTH, SCALE_MODE_FIT_HEIGHT or SCALE_MODE_FULL
        /// </summary>
        protected int ForcedScalingMode { get; set; } = -1;

        /// <summary>
        /// Set to true while we're sizing the page, false after.
        /// </summary>
        public bool IsSizingPage { get; set; }

        /// <summary>
        /// Whether we can watch for the screen size to change. This will update the cache
        /// and anything that needs updating when it changes. Only works if the same Display Engine
        /// instance is reused each time we go back to song display, because if you use a new instance,
        /// subscriptions to the size changed event will be removed when you disposed it.
        /// </summary>
        public bool WatchForSizeChanges { get; set; } = true;

        public Avalonia.Controls.Window Window { get; set; }

        public DisplayEngine(MobileSheetsCommonApp app)
        {
            _app = app;
            this._setlistController = new SetlistController(app);
            this._app.MainWindow.SizeChanged += OnMainWindowSizeChanged;
        }

        private void OnMainWindowSizeChanged(object sender, Avalonia.Controls.SizeChangedEventArgs e)
        {
            CalculateScreenSize();
        }

        public void Close()
        {
            // Close runs its cleanup only once; later calls return at once.
            if (this._isClosed)
            {
                return;
            }

            try
            {
                if (this._setlistController != null)
                {
                    // Rendering stops before the cache is cleared so no render writes into a
                    // cleared cache.
                    this.StopRendering();
                    this._cache.Clear();
                    this._setlistController.ClearDocumentIds();
                }
            }
            catch (Exception ignored)
            {
            }

            this._isClosed = true;
        }

        /// <summary>
        /// Initialize the Display Engine to go to Song Display.
        /// </summary>
        public virtual async Task Initialize(bool loadDefaultAdapter, Avalonia.Controls.Panel renderView)
        {
            this._renderView = renderView;

            await this.LoadComponents();

            if (WatchForSizeChanges)
            {
                ((renderView.Parent as Avalonia.Controls.Control)).SizeChanged += this.OnRenderContainerSizeChanged;
            }

            CalculateScreenSize();

            if (loadDefaultAdapter)
            {
                await this.LoadDefaultAdapter();
                // SetAdapter may already have added the adapter to the render view, and adding it
                // twice throws (the control already has a visual parent).
                if (!renderView.Children.Contains(this.Adapter))
                    renderView.Children.Add(this.Adapter as Avalonia.Controls.Control);
            }
        }

        protected virtual void OnRenderContainerSizeChanged(object sender, Avalonia.Controls.SizeChangedEventArgs e)
        {
            // The adapter gets the container height minus all adapter margins.
            if(Adapter != null)
                this.Adapter.OnSizeChanged(e.NewSize.Width, e.NewSize.Height - this.TotalAdapterMargins);
        }

        protected virtual Task LoadComponents()
        {
            this._fileManager = new FileManager();
            this._renderQueue = new RenderQueue(this);

            this._renderer = new SongRenderer(this._renderQueue);
            this._cache = new PageViewDataCache(this);

            return Task.CompletedTask;
        }

        public virtual async Task SetAdapter(BasePageAdapter adapter, PageAdapter pageAdapter, bool supportZoom, bool cleanupOldAdapter = true)
        {
            if(cleanupOldAdapter)
                this._pageAdapter?.Cleanup();

            // The adapter is the view (a panel) and the page adapter, which makes its page views,
            // hangs off it as Adapter.
            // The screen size is recalculated before the new adapter is attached, so it sets up
            // with current dimensions.
            this.CalculateScreenSize();

            // The old adapter is removed from the view before the new one is initialized, so only
            // one adapter control is ever in the panel.
            if (this._pageAdapter != null)
                this._renderView?.Children.Remove(this._pageAdapter);

            this._pageAdapter = adapter;
            this._pageAdapter.Adapter = pageAdapter;
            this._pageAdapter.SetDisplayEngine(this, supportZoom);
            this._pageAdapter.HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Stretch;
            this._pageAdapter.VerticalAlignment = Avalonia.Layout.VerticalAlignment.Stretch;

            // The adapter type number is cast straight to the layout mode, so the two must keep
            // matching values.
            adapter.LayoutMode = (PageLayoutMode)adapter.AdapterType;
            // The shadow effect is only shown when the app's display mode is 0 and the adapter is
            // not single-page.
            adapter.ShowShadowEffect = this._app.SongDisplayMode == 0 && adapter.AdapterType != ADAPTER_TYPE_SINGLE_PAGE;
            adapter.EnableZoom = supportZoom;

            // Inserting at index 0 places the adapter beneath the render view's other children.
            if (this._renderView != null && !this._renderView.Children.Contains(adapter))
                this._renderView.Children.Insert(0, adapter);

            this._cache.Clear();

            this._pagesToRenderForward = DefaultPagesToRenderForward;
            this._pagesToRenderBackward = DefaultPagesToRenderBackward;

            // Reloading only happens once a setlist has been set, so switching adapters before
            // that just sets up the view.
            if (this._setlistController.IsInitialized)
            {
                await this.OnLoading(this._setlistController.ActiveSetlist, this._setlistController.SongCount == 1, 0, 1);
            }

            // During setlist initialization the visible page starts at 0; otherwise the current
            // absolute page is mapped into the new adapter's page numbering, which differs when
            // two pages are shown.
            if(_initializingSetlist)
                this._pageAdapter.VisiblePageNumber = 0;
            else
                this._pageAdapter.VisiblePageNumber =  this._setlistController.AbsoluteToRelativePage(this._setlistController.AbsolutePageNum, this._pageAdapter.ShowTwoPages);

            adapter.AddFinishTask(async () =>
            {
                await this._renderer.StartRendering();
            });

            if (_setlistController?.ActiveSetlist != null)
            {
                if (!_suspendRendering)
                {
                    // Update things if we are going between adapters.
                    if (_pageAdapter.Width > 0)
                        await CheckForTextDocuments();
                    else // Fire when page adapter is fully loaded.
                        CommonUtils.ExecuteOnLayoutChange(adapter, () => PageChanged());
                }
            }

            // An orientation change clears the caches and resets the adapter itself; otherwise the
            // screen metrics are pushed directly in device pixels with the adapter margins taken
            // off the height.
            bool landscape = adapter.IsOrientationLandscape();
            if (landscape != _landscape)
            {
                await this.OnOrientationChanged(landscape);
            }
            else
            {
                // Not able to determine orientation correctly
                this._pageAdapter.OnScreenMetricsChanged((int)(this._screenSize.Width * DisplayConfig.Density), (int)((this._screenSize.Height - this.TotalAdapterMargins) * DisplayConfig.Density));
            }
            // The cache is cleared again so pages rendered during the switch with old sizes are
            // not kept.
            this._cache.Clear();
        }

        protected virtual async Task LoadDefaultAdapter()
        {
            int adapterType = this._app.SongDisplayMode;

            bool supportZoom = DisplayConfig.SupportZoom;

            // With zoom on, two-page mode can be turned into vertical scrolling.
            if (supportZoom && adapterType == ADAPTER_TYPE_TWO_PAGE && DisplayConfig.ConvertTwoPageToScroll)
            {
                adapterType = ADAPTER_TYPE_VERTICAL_SCROLL;
            }

            switch (adapterType)
            {
                case ADAPTER_TYPE_TWO_PAGE:
                    await this.SetAdapter(new SinglePageAdapter() /* no TwoPageAdapter in the tree */, CreatePageAdapter(), supportZoom);
                    break;
                // Half-page and book modes always run without zoom, and vertical scrolling always
                // with it.
                case ADAPTER_TYPE_HALF_PAGE:
                    await this.SetAdapter(new SinglePageAdapter() /* no TwoPageHalfPageAdapter in the tree */, CreatePageAdapter(), false);
                    break;
                case ADAPTER_TYPE_VERTICAL_SCROLL:
                    await this.SetAdapter(new SinglePageAdapter() /* no VerticalScrollAdapter in the tree */, CreatePageAdapter(), true);
                    break;
                case ADAPTER_TYPE_BOOK_MODE:
                    await this.SetAdapter(new SinglePageAdapter() /* no BookModeAdapter in the tree */, CreatePageAdapter(), false);
                    break;
                default:
                    await this.SetAdapter(new SinglePageAdapter(), CreatePageAdapter(), supportZoom);
                    break;
            }
        }

        protected PageAdapter CreatePageAdapter()
        {
            return new PageAdapter(this);
        }


        /// <summary>
        /// Called from the main activity when loading is (re)initialized.
        /// </summary>
        protected virtual async Task OnLoading(Setlist setlist, bool isOnlySong, int songIndex, int startingPage)
        {
            // The view orientation is taken from the screen size before anything loads, since
            // later steps can recalculate it.
            SongRendererView view = this.ScreenSize.Width > this.ScreenSize.Height ? SongRendererView.Landscape : SongRendererView.Portrait;

            try
            {
                await this._fileManager.Initialize(setlist);

                await this.OnLoadingPrepareComponents();

                this.CheckFileTimestamps(setlist);

                // Each song's custom text setting is reset to -1 before loading so it is worked
                // out again.
                foreach (Song song in setlist.Songs)
                {
                    song.CustomTextSheetMusicSetting = -1;
                }
                this._pageAdapter?.Reset();

                this.InitializeSetList(setlist);

                // Don't page advance while we're initializing, because the 
                // page advance required additional info about songs that isn't
                // set up yet
                _initializingSetlist = true;

                this._setlistController.StartingSongIndex = songIndex;
                this._setlistController.StartingPage = startingPage;
                this._setlistController.AbsolutePageNum = 0;
                this._setlistController.CurSong = setlist.Songs[songIndex];

                this._cache.Clear();

                int firstAbsPage;
                int pageToLoad;

                // The preferred layer is only taken once, in portrait, from the first song's first
                // page annotations.
                if (this.PreferredLayerIndex == -1 && view == SongRendererView.Portrait)
                {
                    PageInfo fp = setlist.Songs[0].GetPageInfo(0);
                    if (fp != null && fp.Annotations != null)
                    {
                        this.PreferredLayerIndex = fp.Annotations.SheetLayerIndex;
                    }
                }

                // A single song keeps its absolute page numbers inside the setlist, so blank
                // starter pages fill the cache below its first page.
                if (isOnlySong)
                {
                    if(setlist.Songs.Count > songIndex)
                        setlist.Songs[songIndex].Loaded = true;

                    // The starting page is 1-based, hence the minus one when looking up its page
                    // info.
                    if (startingPage > 0)
                    {
                        PageInfo tmpPage = this._setlistController.CurSong.GetPageInfo(startingPage - 1);
                        pageToLoad = tmpPage.AbsolutePage;
                        firstAbsPage = _setlistController.GetFirstAbsPage(songIndex);
                    }
                    else
                    {
                        PageInfo startPage = _setlistController.CurSong.StartPage;
                        pageToLoad = startPage.AbsolutePage;
                        firstAbsPage = this._setlistController.CurSong.StartPage.AbsolutePage;
                        this._setlistController.StartingSongIndex = 0;
                        this._setlistController.StartingPage = 1;
                        this._setlistController.AbsolutePageNum = pageToLoad;
                    }
                    if (firstAbsPage != 0)
                    {
                        // if the first page isn't page 0, add blank pages so it starts at the right page
                        for (int j = firstAbsPage - 1; j >= 0; j--)
                        {
                            PageViewData fv = PageViewData.CreateBlankStarter(j);
                            this._cache.AddPageView(fv);
                        }
                    }
                }
                else
                {
                    firstAbsPage = this._setlistController.GetFirstAbsPage(songIndex);
                    pageToLoad = Song.CalculateAbsolutePage(firstAbsPage, startingPage);

                    List<Song> songs = this._setlistController.ActiveSetlist.Songs;
                    int numSongs = songs.Count;

                    for (int i = songIndex; i < numSongs; i++)
                    {
                        Song nextSong = songs[i];
                        nextSong.Loaded = true;

                        foreach (PageInfo pageInfo in nextSong.Pages)
                        {
                            this._cache.AddPageView();
                        }
                    }
                }

                await this.FinishInitCommon(pageToLoad);

                if(this._pageAdapter != null)
                    await this._cache.CalculateVisibleIndices();

                await this._renderer.StartRendering();
            }
            catch (Exception)
            {
                // dispose of file references opened if there was an error, then pass the error on
                setlist.CalculateAbsolutePageNumbers();
                this._fileManager.ClearDocs(setlist);
                throw;
            }
        }

        protected async Task InitializeTextFiles()
        {
            this._cache.DocumentMap.Clear();

            List<Song> songs = this._setlistController.ActiveSetlist.Songs;
            foreach (Song song in songs)
            {
                if (song.Loaded)
                {
                    if (song.HasTextPage)
                    {
                        List<SongFile> files = song.Files;
                        foreach (SongFile file in files)
                        {
                            // Loading stops at the song's first text file, or at once if no
                            // signature exists, and goes on with the next song.
                            if (file.FileType == SongFile.SongType.Text)
                            {
                                try
                                {
                                    var signature = FileManager.GetSheetMusicSignature(music => SheetMusicManager.SM_SONG_TEXT == music.Id && music.IsTextOnlyMusic());
                                    if (signature.Item1 == null)
                                    {
                                        break;
                                    }
                                    await this._app.Ldm.LoadTextFile(new System.IO.FileInfo(signature.Item1), async (doc) =>
                                    {
                                        this._cache.CacheDocument(song, file, doc);
                                        await this.CheckForTextPageMismatch(song, doc);
                                        this.InitializeSongAnnotations(song);
                                    });
                                    break;
                                }
                                catch (Exception e)
                                {
                                    Debug.WriteLine(e.Message);
                                }
                            }
                        }
                    }
                }

                // Every song gets its annotations set up; for a loaded text file the load's
                // callback has done it already, and InitializeResources keeps what it made.
                this.InitializeSongAnnotations(song);
            }
        }

        /// <summary>
        /// Check for modified timestamps in front of the user for files that are visible, and update the
        /// cache to that current file. This won't catch situations where our app crashed while a file was visible
        /// because we never load them at startup before showing them to the user. This just ensures that
        /// if the app is showing a page, the file the app is showing is the latest version, even if it's been
        /// changed since the last time we had the setlist.
        /// </summary>
        protected virtual bool CheckFileTimestamps(Setlist setlist)
        {
            this.FileModificationsDetected = false;
            return false;
        }

        protected virtual Task OnLoadingPrepareComponents()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Used when updating a song's metadata, to make sure the thumbnail is refreshed in setlist.
        /// </summary>
        /// <param name="song">Song to show.</param>
        /// <param name="page">Page to show.</param>
        public virtual async Task LoadSong(Song song, int page)
        {
            this._setlistController.CurSong = song;
            this._setlistController.AbsolutePageNum = page;

            if (this._pageAdapter != null)
                await this._pageAdapter.RefreshUI(true);
        }

        /// <summary>
        /// This function is currently only used to reload setlists when updating songs or other things.
        /// It should NOT be used to load a setlist when user clicks a setlist to view, for example.
        /// </summary>
        public virtual async Task LoadSetlist(Setlist setlist, int songIndex, int pageToLoad)
        {
            // Rendering stops before reloading so no page renders against the old setlist.
            this._renderer.StopRendering();

            // The adapter is made if missing and the display cleared first.
            if (_pageAdapter == null)
                await LoadDefaultAdapter();
            await ClearDisplay();
            await this.OnLoading(setlist, false, songIndex, pageToLoad);

            this._renderer.StartRendering();
        }

        /// <summary>
        /// Call this any time the setlist changes
        /// </summary>
        public virtual void InitializeSetList(Setlist setlist)
        {
            _setlistController.InitializeSetlist(setlist);

            if (!this._overridePagesRenderedCount)
            {
                this._pagesToRenderForward = DefaultPagesToRenderForward;
                this._pagesToRenderBackward = DefaultPagesToRenderBackward;
            }
        }

        protected virtual async Task FinishInitCommon(int absolutePage)
        {
            if (this._pageAdapter != null)
            {
                // We call this here because the page adapter is supposed to be doing
                // that later below, but we do it here anyway just in case.
                await this._cache.CalculateVisibleIndices();

                this.CalculateScreenSize();

                await this._pageAdapter.UpdateForCalibration(absolutePage, true, false);

                this._pageAdapter.RequestLayout();
            }

            this._setlistController.ScaleActualDisplayWidth = this._screenSize.Width;

            if (_disposed || ActiveSetlist == null)
                return;

            // Initialization ends before the current page is set, so GetPageData stops returning
            // null for that call.
            this._initializingSetlist = false;
            _renderer.StartRendering();

            _setlistController.SetPage(absolutePage);

            await OnSongChange(true);
            await OnPageChanged();

            PreferredLayerIndex = OptimalLayerLoadingIndex();

            // we need to defer this until after page change because the page change will
            // end up resetting the post load action
            if (_postLoadAction != null)
            {
                _postLoadAction?.Invoke();
            }

            // Opening away from page 0 resets the page adapter, forcing layout recalculation; at
            // page 0 only a rearrange is requested.
            if (_setlistController != null && _setlistController.AbsolutePageNum != 0) {
                // causes layout recalcs
                _pageAdapter?.Reset();
            }
            else {
                _pageAdapter?.InvalidateArrange();
            }

            if (this._pageAdapter != null)
                this._pageAdapter.SetCurrentPageInternal(this._pageAdapter.VisiblePageNumber);
        }

        private int FindFirstVisibleTextFileLayerIndex()
        {
            Song currentSong = this.CurrentSong;
            if (currentSong != null)
            {
                PageInfo page = currentSong.GetPageInfo(0);
                // The index counts layers of the current song's first page; 0 is returned if none
                // is visible or there is no song.
                int index = 0;
                if (page != null && page.Annotations != null)
                {
                    foreach (AnnotationLayer layer in page.Annotations.Layers)
                    {
                        if (layer.IsVisible)
                        {
                            return index;
                        }
                        index++;
                    }
                }
            }
            return 0;
        }

        public void ClearAllCaches()
        {
            this.ClearAllCaches(false);
        }

        public virtual void ClearAllCaches(bool clearPdfDocs, bool restartRendering = true)
        {
            // Rendering stops first so the cache is not refilled while it is being cleared.
            this.StopRendering();

            this._cache.Clear();

            if(restartRendering)
                this._renderer.StartRendering();

            if (clearPdfDocs)
            {
                this.ClearDocuments();
            }
        }

        public void StopRendering()
        {
            this._renderer.StopRendering();
            this._renderQueue.Clear();
        }

        public virtual void PrePageSwitch()
        {
            // The render queue is cleared before documents are released so queued work does not
            // use closed documents.
            this._renderQueue?.Clear();
            this.ClearDocuments();
        }

        public void ClearLoaded()
        {
            this.FreeAnnotationResources();
            this._setlistController.Clear();
            try
            {
                PdfLibrary.ClearCaches();
            }
            catch (Exception)
            {
            }
        }

        public virtual Task ClearDisplay()
        {
            this.FreeAnnotationResources();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Call this to make sure each page has annotations loaded in.
        /// </summary>
        public void InitializeAnnotations()
        {
            try
            {
                Setlist active = this.ActiveSetlist;
                if (active == null)
                {
                    return;
                }
                foreach (Song song in active.Songs)
                {
                    foreach (PageInfo pg in song.Pages)
                    {
                        if (pg.Annotations != null)
                        {
                            foreach (AnnotationLayer layer in pg.Annotations.Layers)
                            {
                                foreach (MobileSheetsPro.Annotations.Annotation annot in layer.Annotations)
                                {
                                    try
                                    {
                                        annot.InitializeResources();
                                    }
                                    catch (Exception ignored)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ignored2)
            {
            }
        }

        /// <summary>
        /// Initialize annotations for a given song
        /// </summary>
        public void InitializeSongAnnotations(Song song)
        {
            try
            {
                foreach (PageInfo pg in song.Pages)
                {
                    if (pg.Annotations != null)
                    {
                        foreach (AnnotationLayer layer in pg.Annotations.Layers)
                        {
                            foreach (MobileSheetsPro.Annotations.Annotation annot in layer.Annotations)
                            {
                                try
                                {
                                    annot.InitializeResources();
                                }
                                catch (Exception ignored)
                                {
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ignored2)
            {
            }
        }

        public void FreeAnnotationResources()
        {
            try
            {
                BitmapManager bitmapMgr = BitmapManager.Instance;
                if (bitmapMgr != null)
                {
                    BitmapManager.Instance.ClearBitmaps();
                }

                Setlist cur = this.ActiveSetlist;
                if (cur != null)
                {
                    foreach (Song song in cur.Songs)
                    {
                        song.CleanupAnnotations();
                    }
                }
                // The original setlist is cleaned too when it differs from the active one, so
                // annotation resources of both are freed.
                if (this.OriginalSetlist != cur && this.OriginalSetlist != null)
                {
                    foreach (Song song2 in this.OriginalSetlist.Songs)
                    {
                        song2.CleanupAnnotations();
                    }
                }
            }
            catch (Exception ignored)
            {
            }
        }

        public virtual void Pause()
        {
            this.StopRendering();
        }

        public virtual void Stop()
        {
            this.StopRendering();
            this._cache.Clear();
        }

        public virtual async Task StartRendering()
        {
            // Rendering is marked visible and unsuspended before the queue starts, otherwise
            // GotoPage would ignore page requests.
            this._isVisible = true;
            this._suspendRendering = false;
            this._renderer.StartRenderingQueue();

            // Render the next few pages so the screen isn't blank
            await this._cache.CalculateVisibleIndices();
            for(int i = this._pageAdapter.FirstVisiblePageIndex; i < this._pageAdapter.FirstVisiblePageIndex + this._pageAdapter.VisiblePageCount; i++)
                this._cache.GetDataAtCacheIndex(i);

            await this._renderQueue.StartRunnables();
        }

        public virtual async Task Resume()
        {
            this._isVisible = true;
            this._suspendRendering = false;

            this._renderer.StartRenderingQueue();

            await this._cache.CalculateVisibleIndices();
            for (int i = this._pageAdapter.FirstVisiblePageIndex; i < this._pageAdapter.FirstVisiblePageIndex + this._pageAdapter.VisiblePageCount; i++)
                this._cache.GetDataAtCacheIndex(i);

            await this._renderQueue.StartRunnables();
        }
        public virtual void Cleanup()
        {
            this._postLoadAction = null;
            this._pageTurnListener = null;

            // The adapter control leaves the view before cleanup, and the size handler is removed
            // last while the render view's parent is still known.
            this._renderView?.Children.Remove((Avalonia.Controls.Control)this._pageAdapter);
            this._pageAdapter?.Cleanup();
            this._pageAdapter = null;

            this._setlistController?.Cleanup();
            this._fileManager?.Cleanup();
            this._fileManager = null;
            this._renderQueue?.Cleanup();
            this._renderQueue = null;
            this._cache?.Cleanup();
            this._cache = null;
            this._renderer?.Cleanup();
            this._renderer = null;

            // The size handler is only removed when it was added, which depends on
            // WatchForSizeChanges being the same as during Initialize.
            if (this._renderView?.Parent != null && WatchForSizeChanges)
            {
                ((this._renderView.Parent as Avalonia.Controls.Control)).SizeChanged -= this.OnRenderContainerSizeChanged;
            }

            this._renderView = null;

            this._disposed = true;
        }

        public virtual Task OnOrientationChanged(bool isLandscape)
        {
            if (_landscape != isLandscape)
            {
                // The screen size is recalculated after the flag changes, because the half-page
                // height depends on the orientation.
                this._landscape = isLandscape;
                this.CalculateScreenSize();

                if (this._pageAdapter != null)
                {
                    ClearAllCaches();
                    this._pageAdapter.Reset();
                    this._pageAdapter.CancelSizeChangedTask();
                    this._pageAdapter.AddPostRenderTask(() =>
                    {
                    });
                }
            }
            return Task.CompletedTask;
        }

        public virtual Task EnterAnnotationsMode(PageView pv)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// It would be better to have these two functions report dimensions in figured in the
        /// overridden actual display engines, but then it takes up exactly the right amount of space
        /// on screen if we're showing AlwaysShowTitleBar, and not the right amount if we're not
        /// showing it, because of where we account for the subtraction in SetAdapter if not alwaysshowtitlebar.
        /// </summary>
        public virtual int TextFileWidth
        {
            get
            {
                return (int)this._pageAdapter.ViewWidth;
            }
        }

        public virtual int TextFileHeight
        {
            get
            {
                return (int)(this._pageAdapter.ViewHeight + (int)this._topRenderMargin);
            }
        }

        public double GetDensityForTextFile(Song song, SongFile file)
        {
            // Without an adapter or a file there is nothing to scale against, so the plain display
            // density is returned.
            if (this._pageAdapter == null || file == null)
                return DisplayConfig.Density;

            double pxRatio = DisplayConfig.Density;
            // Account for any dimension changed from the default due to a read in sheetmusic.xml file, e.g. the text_is_index_text or text_is_markdown settings
            if (file.HasPageSize)
            {
                // Use view width and height, it is the aggregate size across all views if there are more than one, see PageView.SetSize; thanks to PageView.SizeFits(), this should scale the text consistently across adapters if there are more than one (there was an inconsistency bug earlier where the text would be larger in vertical scroll mode than two page mode, because the size of each view in two page mode was doubled since there were two views in each container)
                double displayWidth = (this._pageAdapter.ViewWidth * (double)DisplayConfig.Density);
                double displayHeight = (this._pageAdapter.ViewHeight * (double)DisplayConfig.Density);
                // A zero view size means no layout has happened yet, so the screen size stands in
                // to avoid dividing by zero later.
                if (displayWidth == 0 || displayHeight == 0)
                {
                    displayWidth = this._screenSize.Width;
                    displayHeight = this._screenSize.Height;
                }

                double rawViewHeight = this._pageAdapter.RawViewHeight;
                // A zero raw height would make the margin ratio below divide by zero, so the
                // screen height is used instead.
                if (rawViewHeight == 0)
                    rawViewHeight = this._screenSize.Height;

                // The title bar or adapter margins are added back to the height, scaled by the
                // view's share of the raw height, so text sizing does not shrink when those
                // margins are subtracted from the view.
                if (DisplayConfig.AlwaysShowTitleBar)
                    displayHeight += ((double)BottomRenderMargin * DisplayConfig.Density) * (this._pageAdapter.ViewHeight / rawViewHeight);
                else
                    displayHeight += ((double)TotalAdapterMargins * DisplayConfig.Density) * (this._pageAdapter.ViewHeight / rawViewHeight);

                int scaleMode = GetScaleMode(song);

                double x = 1;
                double y = 1;
                // Both sizes come from the file's fixed page size, since this block is only
                // reached when the file has one.
                int fileHeight = file.HasPageSize ? file.FixedHeight : TextFileHeight;
                int fileWidth = file.HasPageSize ? file.FixedWidth : TextFileWidth;
                if (scaleMode == DisplayEngine.SCALE_MODE_FULL)
                {
                    x = displayWidth / fileWidth;
                    y = displayHeight / fileHeight;
                }
                else if (scaleMode == DisplayEngine.SCALE_MODE_FIT_SCREEN)
                {
                    double scaleX = displayWidth / fileWidth;
                    double scaleY = displayHeight / fileHeight;
                    x = Math.Min(scaleX, scaleY);
                }
                else if (scaleMode == DisplayEngine.SCALE_MODE_FIT_HEIGHT)
                {
                    x = (displayHeight / fileHeight);
                }
                else
                {
                    // Fit To Width. 
                    x = displayWidth / fileWidth;
                }
                // Every mode except full scales both axes by the same factor, which keeps the text
                // aspect ratio.
                if (scaleMode != DisplayEngine.SCALE_MODE_FULL)
                    y = x;
                // The smaller of the two factors is used as the text density, so in full mode the
                // text never overflows the tighter axis; for example 1600/800 = 2 and 900/600 =
                // 1.5 gives 1.5.
                pxRatio = Math.Min(x, y);
            }

            return pxRatio;
        }

        /// <summary>
        /// Loads the text document for a song file, reusing a kept document of a visible page if possible,
        /// and resizes it to the scaled text page size.
        /// </summary>
        public async Task<TextDocument> LoadTextFile(Song song, SongFile file)
        {
            double pxRatio = this.GetDensityForTextFile(song, file);

            // The text size is the view size scaled by the text density; for example 1000 * 1.5
            // gives 1500.
            int scaledTextWidth = (int)(this.TextFileWidth * pxRatio);
            int scaledTextHeight = (int)(this.TextFileHeight * pxRatio);

            // This doesn't update automatically when the page is changed because we don't update the VisibleCacheIndices when that happens, we should update them each time we change the visible page if we want to get the document by visible cache index like this -- probably not worth it, too much overhead when we scroll, we probably just want to clear the text docs when we go back to setlist, like we already do for PDFs
            TextDocument doc = null;
            // A kept document from any visible page is reused before loading the file again; the
            // first one found wins.
            foreach (int index in this._cache.VisibleCacheIndices)
            {
                PageViewData data = this._cache.GetDataAtCacheIndex(index);
                if (data != null)
                {
                    doc = this._cache.GetKeptDocumentForSongData(song, data);
                    if (doc != null)
                        break;
                }   
            }

            if (doc == null)
            {
                // Do this each time, because it's static, we may be initializing a new DisplayEngine 
                // and it needs to access the ObjectPool
                // We also still need to do this if we don't end up loading a pdf instead because it's the file we're using for annotations
                doc = await this._app.Ldm.LoadTextFile(song, file, async (doc) =>
                {
                    await this.CheckForTextPageMismatch(song, doc);
                    return false;
                });
            }

            // The document is resized only when its page size differs from the scaled text size,
            // to avoid a costly re-layout.
            if (doc != null && doc.IsValid())
            {
                if (doc.PageWidth != scaledTextWidth || doc.PageHeight != scaledTextHeight)
                {
                    await doc.Resize(scaledTextWidth, scaledTextHeight, file.MaxLines);
                }
            }

            return doc;
        }

        /// <summary>
        /// Needed because when we scroll a document to the bottom in tablet PDF rendering mode,
        /// a GestureComplete event is not sent afterwards, and removed a document handle would
        /// always return when setting TextDocumentImageFactory.DocHandle after that happens.
        /// This checks if a text page is found for each visible song or adjacent song, and if so
        /// reloads the file and adds any new page annotation files, since we otherwise wouldn't have done so.
        /// </summary>
        public async Task<bool> CheckForTextDocuments()
        {
            // Adjacent indices come before visible ones, and two more pages are checked when
            // adjacent pages exist, capped at the number of indices.
            List<int> indices = new List<int>(this._cache.TotalIndices);
            int visiblePageNumber = this._pageAdapter.VisiblePageNumber;
            int numPagesToProcess = this._pageAdapter.LayoutMode == PageLayoutMode.SinglePage ? 1 : 2;
            if (this._cache.AdjacentIndices.Count != 0)
            {
                indices.AddRange(this._cache.AdjacentIndices);
                numPagesToProcess += 2;
            }
            indices.AddRange(this._cache.VisibleCacheIndices);
            if (numPagesToProcess > indices.Count)
            {
                numPagesToProcess = indices.Count;
            }
            for (int i = 0; i < numPagesToProcess; i++)
            {
                int relativePage = visiblePageNumber + i;
                Song song = this._setlistController.GetSong(relativePage);
                if (song != null)
                {
                    AbsolutePageMap absPage = this._cache.Map(indices[i]);
                    int page = this._setlistController.AbsolutePageToSongPage(absPage.AbsolutePage);
                    PageInfo pageInfo = this._setlistController.SongPageToPageInfo(page, song);
                    // Only the first text page found is reloaded, and true is returned straight
                    // away.
                    if (pageInfo.HasTextPage())
                    {
                        SongFile file = pageInfo.GetTextFile();
                        if (file != null)
                        {
                            await this._app.Ldm.LoadTextFile(song, file, async (doc) =>
                            {
                                return await this.CheckForTextPageMismatch(song, doc);
                            });
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        // We could do refresh faster by actually only updating the specific views that are changed, instead of reloading the text files again and having to re-add all the annotations.
        public void RefreshTextDocuments(bool clear = false)
        {
            if (clear)
            {
                this._cache.Clear(); // clearing primary cache clears by visible indices too, but not shared cache, so we don't have it load new docs from existing docs, we want to reload files from scratch
                this._cache.DocumentMap.Clear();
                if (this._pageAdapter != null)
                    this._pageAdapter.Reset();
            }

            // Paging stays blocked while documents reload in the background; it is unblocked again
            // on the UI thread once every document is loaded.
            this._initializingSetlist = true;
            // The text size is read now on the calling thread, since the background task must not
            // read the adapter.
            int textFileWidth = this.TextFileWidth;
            int textFileHeight = this.TextFileHeight;
            
            Task.Run(async () => {
                foreach (Song song in this._setlistController.ActiveSetlist.Songs)
                {
                    if (song != null)
                    {
                        if (song.HasTextPage == true)
                        {
                            List<SongFile> files = song.Files;
                            for (int k = 0; k < files.Count; k++)
                            {
                                SongFile file = files[k];
                                if (file != null && file.FileType == SongFile.SongType.Text)
                                {
                                    double pxRatio = this.GetDensityForTextFile(song, file);

                                    int scaledTextWidth = (int)(textFileWidth * pxRatio);
                                    int scaledTextHeight = (int)(textFileHeight * pxRatio);
                                    TextDocument doc = await this._app.Ldm.LoadTextFile(song, file, async (doc) =>
                                    {
                                        return await this.CheckForTextPageMismatch(song, doc);
                                    });

                                    // A file that did not load is left for the second pass.
                                    if (doc != null && (doc.PageWidth != scaledTextWidth || doc.PageHeight != scaledTextHeight))
                                    {
                                        await doc.Resize(scaledTextWidth, scaledTextHeight, file.MaxLines);
                                    }
                                }
                            }
                        }
                    }
                }

                this._app.RunOnUIThread(async () =>
                {
                    if (this._cache != null)
                    {
                        foreach (Song song in this._setlistController.ActiveSetlist.Songs)
                        {
                            if (song != null && song.HasTextPage == true)
                            {
                                List<SongFile> files = song.Files;
                                for (int k = 0; k < files.Count; k++)
                                {
                                    SongFile file = files[k];
                                    // The default file is skipped in this second pass so only real
                                    // text files are loaded again.
                                    if (file != null && file.FileType == SongFile.SongType.Text && file.Path != Song.DefaultFile)
                                    {
                                        TextDocument doc = await this._app.Ldm.LoadTextFile(song, file, async (doc) =>
                                        {
                                            return await this.CheckForTextPageMismatch(song, doc);
                                        });
                                    }
                                }
                            }
                        }

                        this._initializingSetlist = false;

                        // Only a full clear resets the loaded setlist and redraws, so a plain
                        // refresh leaves the pages on screen.
                        if (clear && this._pageAdapter != null)
                        {
                            this._pageAdapter.ResetSetlistLoaded();

                            if(this._pageAdapter != null)
                                await this._cache.CalculateVisibleIndices();
                            this._cache.ClearPageHolderCache();
                            this._cache.ClearCachedBitmaps();

                            this._pageAdapter.OnScreenMetricsChanged(this._screenSize.Width, this._screenSize.Height);
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Sometimes, if we delete an annotation and add a new one, leading to a new page, the document will have an outdated page count, and not resize properly. This handles those cases.
        /// </summary>
        public virtual Task<bool> CheckForTextPageMismatch(Song song, TextDocument doc)
        {
            if (doc == null)
                return Task.FromResult(false);

            try
            {
                int newPageCount = doc.NumPages;
                // Returns true only when the page count changed, which callers use to tell whether
                // the song's pages were adjusted.
                if (newPageCount != song.TotalPages)
                {
                    // The song must have at least one file; an empty file list throws and is
                    // swallowed, returning false.
                    SongFile lastFile = song.Files[0];

                    bool wasAdjusted = false;
                    // Growing the song copies pages from its first file until the counts match,
                    // then annotations are cleared and reread so the new pages get theirs.
                    if (song.TotalPages < newPageCount)
                    {
                        while (song.TotalPages < newPageCount)
                            song.AddPage(lastFile);
                        wasAdjusted = true;
                    }
                    else
                    {
                        // Shrinking stops early if RemovePage reports it cannot remove more, so
                        // the loop cannot spin forever; the first file's page order is then reset
                        // to the new range.
                        while (song.TotalPages > newPageCount && song.RemovePage())
                        {
                            continue;
                        }
                        lastFile.SetPageOrder("0-" + newPageCount.ToString());
                    }

                    // The total is set to the document's page count even if removal stopped short.
                    song.TotalPages = newPageCount;

                    // All fields were already updated, now just need to clear so they can be reread on demand. We can't read here because we're in a loop that doesn't read itts buffer until after we're done with it, so we can't do a SetSongData
                    if (wasAdjusted)
                    {
                        foreach (PageInfo pgInfo in song.Pages)
                        {
                            pgInfo?.Annotations?.Clear();
                        }
                        this._app.Ldm.ReadAnnotations(song, new string[] { song.Id.ToString() }, MusicFontManager.Instance);

                        this.InitializeAnnotations();
                    }

                    return Task.FromResult(true);
                }
                else
                    return Task.FromResult(false);
            }
            catch (Exception ignored)
            {
                
            }
            return Task.FromResult(false);
        }

        public virtual Task<bool> CheckForTextPageMismatch(Song song, AbcReader.AbcFile abcFile)
        {
            if (abcFile == null)
                return Task.FromResult(false);

            try
            {
                int newPageCount = abcFile.NumPages;
                if (newPageCount != song.TotalPages)
                {
                    SongFile lastFile = song.Files[0];

                    bool wasAdjusted = false;
                    if (song.TotalPages < newPageCount)
                    {
                        while (song.TotalPages < newPageCount)
                            song.AddPage(lastFile);
                        wasAdjusted = true;
                    }
                    else
                    {
                        while (song.TotalPages > newPageCount && song.RemovePage())
                        {
                            continue;
                        }
                        lastFile.SetPageOrder("0-" + newPageCount.ToString());
                    }

                    song.TotalPages = newPageCount;

                    // All fields were already updated, now just need to clear so they can be reread on demand. We can't read here because we're in a loop that doesn't read itts buffer until after we're done with it, so we can't do a SetSongData
                    if (wasAdjusted)
                    {
                        foreach (PageInfo pgInfo in song.Pages)
                        {
                            // Unlike the text-document overload, a page with null annotations here
                            // throws and the whole adjustment reports false.
                            pgInfo.Annotations.Clear();
                        }
                        this._app.Ldm.ReadAnnotations(song, new string[] { song.Id.ToString() }, MusicFontManager.Instance);

                        this.InitializeAnnotations();
                    }

                    return Task.FromResult(true);
                }
                else
                    return Task.FromResult(false);
            }
            catch (Exception ignored)
            {

            }
            return Task.FromResult(false);
        }
        protected virtual void CalculateScreenSize()
        {
            bool isPortrait = false;

            _rawScreenSize = new NSize();
            var size = CommonUtils.GetScreenSize(false, ref isPortrait, true, _rawScreenSize);

            int screenWidth = size.X;
            int screenHeight = size.Y;

            // When the screen reports portrait, width and height are swapped, so the stored screen
            // size is always landscape-ordered before the half-page adjustment.
            if (isPortrait)
            {
                int temp = screenHeight;
                screenHeight = screenWidth;
                screenWidth = temp;

                // Only the single-page adapter type with half-page landscape enabled gets the
                // taller virtual height, so the page is laid out as if two halves were stacked.
                if (this.IsOrientationLandscape && DisplayConfig.ShowHalfPageLand && this._adapterType == ADAPTER_TYPE_SINGLE_PAGE)
                {
                    // The half-page screen height is twice the width times the width-to-height
                    // ratio; for example 800 wide and 1280 tall gives 2 * 800 * 0.625 = 1000.
                    screenHeight = ((int)((double)((2 * screenWidth)
                        * (((double)screenWidth)
                        / ((double)screenHeight)))));
                }
            }

            this._screenSize.Width = screenWidth;
            this._screenSize.Height = screenHeight;
        }

        /// <summary>
        /// Gets the size of the screen of the device.
        /// </summary>
        public NSize ScreenSize
        {
            get
            {
                return this._screenSize;
            }
        }
        public NSize RawScreenSize { get => _rawScreenSize; }

        public bool IsPdf(int songIndex, int page)
        {
            return this._setlistController.IsPdf(songIndex, page);
        }

        public int GetSongIndex(int page)
        {
            return this._setlistController.GetSongIndex(page);
        }

        public DataHolder GetDataHolderForPage(int page)
        {
            return this._setlistController.GetDataHolderForPage(page);
        }

        public async Task<NPointF> GetPageSize(Song song, PageInfo page)
        {
            return await _cache.GetPageSizeAsync(song, page);
        }

        public PageViewData GetPageData(int page)
        {
            // While a setlist initializes no page data is handed out, because the songs are not
            // fully set up.
            if (this._initializingSetlist)
            {
                return null;
            }
            return this._cache.GetData(page);
        }

        public PageView GetPageView(int page)
        {
            if (this._pageAdapter != null)
            {
                return this._pageAdapter.GetPageView(page);
            }
            return null;
        }

        public Song GetSong(int songIndex)
        {
            return this._setlistController.GetSong(songIndex);
        }

        public bool IsPageVisible(int page)
        {
            return this._pageAdapter.IsPageVisible(page);
        }

        /// <summary>
        /// Jump to the page that you want.
        /// </summary>
        public virtual async Task<bool> GotoPage(int page, bool animateIfPossible)
        {
            // While rendering is suspended the request is ignored but reported as handled.
            if (this._suspendRendering)
            {
                return true;
            }

            // For gesture navigation outside the half-page and vertical-scroll adapters and
            // half-page landscape mode, a move of exactly one page goes through the adapter's
            // next/previous calls, presumably so step transitions are used.
            if (animateIfPossible && _pageAdapter != null && _adapterType != ADAPTER_TYPE_HALF_PAGE && _adapterType != ADAPTER_TYPE_VERTICAL_SCROLL && !UsingHalfPageLandscapeMode)
            {
                int delta = page - CurrentPage;
                if (delta == 1)
                    return await _pageAdapter.GotoNextPage(false);
                else if (delta == -1)
                    return await _pageAdapter.GotoPreviousPage(false);
            }

            // DO ACTUAL PAGING (if we don't do the actual page turn first, we can't reinit the one after it like we're trying to do for dual pane view with new songs after a song/playlist switch, because GotoPageAbsolutePage checks the byte array of the first visible view using pagecomplete)
            if (_pageAdapter != null)
            {
                await this._pageAdapter.GotoPageAbsolutePage(page, animateIfPossible);
            }

            // Continue paging updates for song/setlist after
            int songIndex = this._setlistController.GetSongIndex(page);

            // Out-of-bounds pages return false only after the adapter has already been asked to
            // move.
            if (this._setlistController.IsPageOutOfBounds(page))
            {
                return false;
            }
            else
            {
                this.StopSize();
                Song song = this._setlistController.GetSong(songIndex);
                if (song == null)
                {
                    return false;
                }
                else
                {
                    bool isPdf = this.IsPdf(songIndex, page);

                    // For text pages with a formatting layer, navigation is handed to that layer
                    // and the call reports false without updating the current song or cache.
                    if (!isPdf)
                    {
                        TextAnnotationLayer formatLayer = song.GetTextFormattingLayer();
                        if (formatLayer != null)
                        {
                            formatLayer.GotoPage(song);
                            return false;
                        }
                    }
                    // While a setlist is initializing, the current song and cache are left alone
                    // so paging does not use song data that is not set up yet.
                    if (!this._initializingSetlist)
                    {
                        this._setlistController.CurSong = song;
                        this._setlistController.AbsolutePageNum = page;

                        // Order matters, we read page annotations and cache annotation bitmaps in moveCache
                        await this.MoveCache(isPdf);

                        if (this._pageAdapter == null)
                        {
                            // May be necessary if we're just displaying the renderer directly, like in annotations editor view
                            await this._renderer.RestartRendering();
                        }
                    }

                    return true;
                }
            }
        }

        public async Task<bool> GotoRelativePage(int page, bool animateIfPossible)
        {
            // Short-circuits so that with no adapter the page is never changed and false is
            // returned.
            return _pageAdapter != null && await this.GotoPage(page, animateIfPossible);
        }

        public virtual async Task<bool> GotoNextPage(bool isTouch = false)
        {
            // Reports whether the adapter turned the page.
            return this._pageAdapter != null && await this._pageAdapter.GotoNextPage(isTouch);
        }

        public virtual async Task<bool> GotoPreviousPage(bool isTouch = false)
        {
            // Reports whether the adapter turned the page.
            return this._pageAdapter != null && await this._pageAdapter.GotoPreviousPage(isTouch);
        }

        protected void OnGotoNextPage()
        {
            
        }

        protected void OnGotoPreviousPage()
        {

        }


        /// <summary>
        /// Switches to a given song index. Saves the sequence number of the last page.
        /// </summary>
        /// <param name="page">Page to go to for this song. 1 based.</param>
        public async Task<bool> GotoSongIndex(int index, int page, bool animateIfPossible)
        {
            // A result of -1 means the song index and page do not map to an absolute page.
            int page2 = this._setlistController.GetAbsolutePage(page, index);
            if (page2 != -1)
            {
                return await this.GotoPage(page2, animateIfPossible);
            }
            return false;
        }

        public virtual async Task GotoStartOfSong()
        {
            PageInfo start = this._setlistController.CurSong.StartPage;
            if (start != null)
            {
                await this.GotoPage(start.AbsolutePage, false);
            }
        }
    }
}
