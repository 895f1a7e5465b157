using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MobileSheetsPro
{
    /// <summary>
    /// The position of a cached page in the setlist.
    /// </summary>
    public class AbsolutePageMap
    {
        public int AbsolutePage { get; set; }
    }

    /// <summary>
    /// The page data of every page of the loaded setlist (one entry per absolute page), which
    /// pages are visible or next to them, and the laid-out text documents by song file.
    /// Asking for the data of a page that has no bitmap queues it for rendering.
    /// </summary>
    public class PageViewDataCache
    {
        protected DisplayEngine _engine;
        protected List<PageViewData> _pages = new List<PageViewData>();

        public PageViewDataCache(DisplayEngine engine)
        {
            _engine = engine;
        }

        public Dictionary<SongFile, TextDocument> DocumentMap { get; } = new Dictionary<SongFile, TextDocument>();
        public Dictionary<SongFile, bool[]> ErrorMap { get; } = new Dictionary<SongFile, bool[]>();
        public List<int> VisibleCacheIndices { get; } = new List<int>();
        public List<int> AdjacentIndices { get; } = new List<int>();
        public int TotalIndices => VisibleCacheIndices.Count + AdjacentIndices.Count;
        public bool AllowZoom { get; private set; } = true;
        public bool AllowCrop { get; private set; } = true;

        /// <summary>
        /// Without zoom every page is shown at the zoom of a fitted page.
        /// </summary>
        public void SetAllowZoom(bool allow)
        {
            AllowZoom = allow;
        }

        /// <summary>
        /// Without cropping pages are rendered uncropped.
        /// </summary>
        public void SetAllowCrop(bool allow)
        {
            AllowCrop = allow;
        }

        /// <summary>
        /// A file is worth loading only when its file is on disk.
        /// </summary>
        public bool IsValidFile(SongFile file)
        {
            return file != null && System.IO.File.Exists(string.IsNullOrEmpty(file.LocalPath) ? file.Path : file.LocalPath);
        }

        public void AddPageView()
        {
            AddPageView(new PageViewData { AbsolutePage = _pages.Count });
        }

        public void AddPageView(PageViewData data)
        {
            _pages.Add(data);
        }

        /// <summary>
        /// The data of an absolute page, filled from the setlist on first use; null past the end.
        /// </summary>
        public PageViewData GetData(int page)
        {
            if (page < 0)
                return null;
            while (_pages.Count <= page && _engine.ActiveSetlist != null && page < _engine.ActiveSetlist.TotalPages)
                AddPageView();
            if (page >= _pages.Count)
                return null;
            PageViewData data = _pages[page];
            if (data.Song == null && _engine.ActiveSetlist != null)
            {
                data.AbsolutePage = page;
                data.SongIndex = _engine.GetSongIndex(page);
                data.Song = _engine.GetSong(data.SongIndex);
                data.RelativePage = _engine.ActiveSetlist.GetRelativePage(page);
            }
            return data;
        }

        /// <summary>
        /// The data of a page; the render queue picks up the ones without a bitmap.
        /// </summary>
        public PageViewData GetDataAtCacheIndex(int index)
        {
            return GetData(index);
        }

        public AbsolutePageMap Map(int index)
        {
            return new AbsolutePageMap { AbsolutePage = index };
        }

        /// <summary>
        /// The pages the adapter shows, and the ones either side of them.
        /// </summary>
        public Task CalculateVisibleIndices()
        {
            VisibleCacheIndices.Clear();
            AdjacentIndices.Clear();
            BasePageAdapter adapter = _engine.Adapter;
            if (adapter == null)
                return Task.CompletedTask;
            int first = adapter.FirstVisiblePageIndex;
            int last = first + adapter.VisiblePageCount;
            for (int i = first; i < last && i < _engine.TotalPages; i++)
                VisibleCacheIndices.Add(i);
            if (first > 0)
                AdjacentIndices.Add(first - 1);
            if (last < _engine.TotalPages)
                AdjacentIndices.Add(last);
            return Task.CompletedTask;
        }

        public bool ErrorReported(int position)
        {
            PageViewData data = position >= 0 && position < _pages.Count ? _pages[position] : null;
            return data != null && data.Error;
        }

        public void CacheDocument(Song song, SongFile file, TextDocument doc)
        {
            DocumentMap[file] = doc;
        }

        public TextDocument GetDocumentForFile(SongFile file)
        {
            return file != null && DocumentMap.TryGetValue(file, out TextDocument doc) ? doc : null;
        }

        /// <summary>
        /// The document already laid out for the text file of the page, when it belongs to the song.
        /// </summary>
        public TextDocument GetKeptDocumentForSongData(Song song, PageViewData data)
        {
            if (data.Song != song)
                return null;
            return GetDocumentForFile(song.GetFileForPage(data.RelativePage));
        }

        public async Task<NPointF> GetPageSizeAsync(Song song, PageInfo page)
        {
            PageViewData data = _pages.FirstOrDefault(d => d.Song == song && d.RelativePage == page.RelativePage);
            if (data?.ScaledSize != null)
                return data.ScaledSize;
            return await Task.FromResult(new NPointF(_engine.TextFileWidth, _engine.TextFileHeight));
        }

        public void ClearBitmapsForSong(Song song)
        {
            foreach (PageViewData data in _pages.Where(d => d.Song == song))
                ClearBitmap(data);
        }

        public void ClearCachedBitmaps()
        {
            foreach (PageViewData data in _pages)
                ClearBitmap(data);
        }

        public void ClearPageHolderCache()
        {
            _engine.Adapter?.Purge();
        }

        private static void ClearBitmap(PageViewData data)
        {
            data.Bitmap = null;
            data.State = PageViewData.DataState.Idle;
        }

        /// <summary>
        /// Drops the rendered bitmaps; the pages of the setlist stay.
        /// </summary>
        public void Clear()
        {
            ClearCachedBitmaps();
            VisibleCacheIndices.Clear();
            AdjacentIndices.Clear();
            ErrorMap.Clear();
        }

        public void OnNewSetlist()
        {
            _pages.Clear();
            Clear();
        }

        public void Cleanup()
        {
            OnNewSetlist();
            foreach (TextDocument doc in DocumentMap.Values)
                doc?.Cleanup();
            DocumentMap.Clear();
            _engine = null;
        }
    }
}
