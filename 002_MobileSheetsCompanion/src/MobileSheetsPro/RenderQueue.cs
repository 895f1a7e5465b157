using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MobileSheetsPro
{
    /// <summary>
    /// The pages waiting to be rendered: the visible pages of the display engine first, then the
    /// ones next to them. Each is rendered by the song renderer while it runs, and the engine
    /// is told when its bitmap is ready.
    /// </summary>
    public class RenderQueue
    {
        private DisplayEngine _engine;
        private readonly List<PageViewData> _pending = new List<PageViewData>();
        private bool _running = false;

        public RenderQueue(DisplayEngine engine)
        {
            _engine = engine;
        }

        public SongRenderer Renderer { get; set; }

        public void Clear()
        {
            lock (_pending)
                _pending.Clear();
        }

        /// <summary>
        /// Queues the visible and adjacent pages that have no bitmap yet, and renders them.
        /// </summary>
        public async Task QueueRenderTasks()
        {
            PageViewDataCache cache = _engine?.DataCache;
            if (cache == null)
                return;
            lock (_pending)
            {
                foreach (int index in cache.VisibleCacheIndices.Concat(cache.AdjacentIndices))
                {
                    PageViewData data = cache.GetData(index);
                    if (data != null && data.Song != null && !data.HasBitmap && data.State == PageViewData.DataState.Idle && !_pending.Contains(data))
                        _pending.Add(data);
                }
            }
            await StartRunnables();
        }

        public void RemoveTasksForFile(Song song, int page, SongFile file)
        {
            lock (_pending)
                _pending.RemoveAll(d => d.Song == song && d.Song.GetFileForPage(d.RelativePage) == file);
        }

        /// <summary>
        /// Renders the queued pages one after another while the renderer runs.
        /// </summary>
        public async Task StartRunnables()
        {
            if (_running || Renderer == null)
                return;
            _running = true;
            try
            {
                if (_pending.Count == 0)
                {
                    // Pages asked for since the last pass are picked up from the cache.
                    await QueueVisible();
                }
                while (Renderer != null && Renderer.IsRendering && _engine != null)
                {
                    PageViewData data;
                    lock (_pending)
                    {
                        if (_pending.Count == 0)
                            break;
                        data = _pending[0];
                        _pending.RemoveAt(0);
                    }
                    data.State = PageViewData.DataState.Rendering;
                    BitmapData bitmap = await Renderer.Render(_engine, data);
                    data.Bitmap = bitmap;
                    data.Error = bitmap == null;
                    data.State = PageViewData.DataState.VALID;
                    if (_engine != null)
                        await _engine.OnBitmapReady(data);
                }
            }
            finally
            {
                _running = false;
            }
        }

        private Task QueueVisible()
        {
            PageViewDataCache cache = _engine?.DataCache;
            if (cache == null)
                return Task.CompletedTask;
            lock (_pending)
            {
                foreach (int index in cache.VisibleCacheIndices.Concat(cache.AdjacentIndices))
                {
                    PageViewData data = cache.GetData(index);
                    if (data != null && data.Song != null && !data.HasBitmap && data.State == PageViewData.DataState.Idle)
                        _pending.Add(data);
                }
            }
            return Task.CompletedTask;
        }

        public void Cleanup()
        {
            Clear();
            Renderer = null;
            _engine = null;
        }
    }
}
