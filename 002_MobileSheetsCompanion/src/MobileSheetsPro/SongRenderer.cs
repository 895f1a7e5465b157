/*
 * Renders one song page into a bitmap, choosing the text renderer or the bitmap renderer by the
 * page's file, and writes the rendered size back into the page data. It registers itself as the
 * given queue's renderer; IsRendering is only a flag, and StartRendering is the one call that also
 * runs the queue.
 */
using System.Threading.Tasks;

namespace MobileSheetsPro
{
    /// <summary>
    /// Renders the pages of the render queue: text pages (plain text, ChordPro) through the
    /// TextFileRenderer, PDF and image pages through the BitmapRenderer.
    /// </summary>
    public class SongRenderer
    {
        private RenderQueue _queue;
        private readonly TextFileRenderer _textRenderer = new TextFileRenderer();
        private readonly BitmapRenderer _bitmapRenderer = new BitmapRenderer();

        public SongRenderer(RenderQueue queue)
        {
            _queue = queue;
            _queue.Renderer = this;
        }

        public bool IsRendering { get; private set; }

        /// <summary>
        /// Lets the queue run without starting it.
        /// </summary>
        public void StartRenderingQueue()
        {
            IsRendering = true;
        }

        public async Task StartRendering()
        {
            IsRendering = true;
            // Cleanup sets the queue to null, so a start after it only sets the flag.
            if (_queue != null)
                await _queue.StartRunnables();
        }

        public void StopRendering()
        {
            IsRendering = false;
        }

        public async Task RestartRendering()
        {
            // Stopping, clearing and then starting again runs the queue's runnables over an
            // emptied queue.
            StopRendering();
            _queue?.Clear();
            await StartRendering();
        }

        public async Task<BitmapData> Render(DisplayEngine engine, PageViewData data)
        {
            SongFile file = data.Song?.GetFileForPage(data.RelativePage);
            if (file == null)
                return null;
            BitmapData bitmap;
            if (file.IsTextBased)
            {
                // A size set earlier is kept; otherwise the engine's text area is scaled by
                // density, so 400 by 600 at density 2 gives 800 by 1200.
                if (data.ScaledSize == null)
                    data.ScaledSize = new NPointF(engine.TextFileWidth * DisplayConfig.Density, engine.TextFileHeight * DisplayConfig.Density);
                bitmap = await _textRenderer.Render(engine, data, file);
            }
            else
            {
                // Cropping is on unless the engine has a data cache and that cache forbids it.
                _bitmapRenderer.ProcessCropping = engine.DataCache == null || engine.DataCache.AllowCrop;
                // Runs on a worker thread; the scale it reports is not used.
                bitmap = await Task.Run(() => _bitmapRenderer.RenderPage(data.Song, file, data.RelativePage, out NPointF scale));
                if (bitmap != null)
                    data.ScaledSize = new NPointF(bitmap.Width, bitmap.Height);
            }
            // The page is drawn at the size it was rendered at.
            if (bitmap != null)
            {
                data.RawDocSize = new NPointF(bitmap.Width, bitmap.Height);
                data.RawScaledWidth = bitmap.Width;
                data.RawScaledHeight = bitmap.Height;
            }
            return bitmap;
        }

        public void Cleanup()
        {
            StopRendering();
            _bitmapRenderer.Clear();
            _queue = null;
        }
    }
}
