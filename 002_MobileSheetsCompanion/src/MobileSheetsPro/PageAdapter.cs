/*
 * Supplies page views to the display engine by position, reusing a passed-in view when one is
 * given. GetView shows the page's bitmap data once it is loaded and valid, and otherwise a loading
 * page or an error page, all read from the shared DisplayEngine.
 */
using PageViewLoadedState = MobileSheetsPro.PageViewData.DataState;
using Avalonia.Controls;

namespace MobileSheetsPro
{
    public class PageAdapter
    {
        protected DisplayEngine _displayEngine;

        public PageAdapter(DisplayEngine displayEngine)
        {
            _displayEngine = displayEngine;
        }

        public void Cleanup()
        {
            _displayEngine = null;
        }

        public int GetCount()
        {
            return _displayEngine.TotalPages;
        }

        public object GetItem(int position)
        {
            return null;
        }

        public long GetItemId(int position)
        {
            return 0;
        }

        /// <summary>
        /// Returns convertView refilled for position, or a new PageView sized from the adapter's
        /// view width and raw view height. With an active setlist but no current song, or a current
        /// song with no pages, the view is returned unchanged.
        /// </summary>
        public virtual PageView GetView(int position, PageView convertView, Avalonia.Controls.Panel parent, double width, double height)
        {
            PageView v;
            if (convertView == null)
            {
                v = new PageView(_displayEngine, new NPoint((int)_displayEngine.Adapter.ViewWidth, (int)_displayEngine.Adapter.RawViewHeight));
            }
            else
            {
                v = convertView;
            }

            var data = _displayEngine.GetPageData(position);
            // Page data is applied only when its bitmap is valid and no setlist is being
            // initialized. IsInitialized is read before SetPageData, so OnPageLoaded fires only
            // for views that were not yet initialized.
            if (data != null && data.HasBitmap && data.State == PageViewLoadedState.VALID && !_displayEngine.IsInitializingSetlist)
            {
                bool init = ((Avalonia.StyledElement)v).IsInitialized;
                v.SetPageData(data);
                if (!init)
                {
                    _displayEngine.Adapter.OnPageLoaded(v);
                }
                _displayEngine.Adapter.InvalidateArrange();
            }
            else
            {
                if (_displayEngine.ActiveSetlist != null)
                {
                    int pos = _displayEngine.ActiveSetlist.GetRelativePage(position);
                    if (_displayEngine.CurrentSong != null && _displayEngine.CurrentSong.Pages.Count > 0)
                    {
                        // A reported load error shows the file-not-found message with the song's
                        // file path, or an empty path if the song is not found.
                        if (_displayEngine.DataCache.ErrorReported(position))
                        {
                            int file = _displayEngine.ActiveSetlist.GetRelativePage(position);
                            var s = _displayEngine.GetSong(_displayEngine.GetSongIndex(position));
                            var fp = s == null ? "" : s.GetFilePath(file);
                            v.ShowErrorPage(string.Format(StringLoader.Get("STR_FILE_NOT_FOUND"), fp), s, width, height);
                        }
                        else
                        {
                            v.ShowLoadingPage(pos, position, _displayEngine.GetZoom(_displayEngine.GetSong(_displayEngine.GetSongIndex(position)), position, pos));
                            // Copies the scaled size into the loading page's data so it keeps the
                            // expected dimensions.
                            if (data != null && data.ScaledSize != null)
                            {
                                v.PageData.ScaledSize = new NPointF(data.ScaledSize.X, data.ScaledSize.Y);
                            }
                        }
                    }
                }
                else
                {
                    // Without an active setlist, an error page with an empty message is shown.
                    v.ShowErrorPage("", null, width, height);
                }
            }
            return v;
        }
    }
}
