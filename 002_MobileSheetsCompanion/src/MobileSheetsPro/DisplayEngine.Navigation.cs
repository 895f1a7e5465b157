/*
 * Handles the display engine's navigation. It starts setlist rendering, or refreshes text
 * documents when the setlist has text. It finishes initialization at a computed page and measures
 * page sizes on the UI thread. It also moves between bookmarks, songs and the last page of a song.
 * Bookmark searches walk setlist-wide page numbers in a circle and map each one to a song and the
 * page within that song before calling GotoPage. Moving past the last song wraps to the first song
 * when repeating is on, tries the library's next song, or shows an end message.
 */
#define _PDF

using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Drawing;
using Avalonia.Threading;
using SkiaSharp;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using Avalonia.Input;


using Avalonia.Controls.Primitives;
using Avalonia.Layout;

namespace MobileSheetsPro
{
    public partial class DisplayEngine
    {
        /// <summary>
        /// Returns true only when the setlist has text, so the caller knows text documents were
        /// refreshed instead of song render tasks being queued. Returns false when there is no
        /// controller.
        /// </summary>
        public async Task<bool> PrepareSetlistRendering()
        {
            if (_setlistController == null)
                return false;

            var hasText = _setlistController.SetlistHasText();
            if (hasText)
            {
                this.RefreshTextDocuments(false);
            }
            else
            {
                await QueueRenderTasks(); // Start rendering songs
            }
            return hasText;
        }

        public async Task FinishInitFromSetlist(int songIndex, int pageOffset)
        {
            var setlist = ActiveSetlist;
            // For example, a song whose first setlist page is 7, with offset 1, gives page 8. With
            // no active setlist the page is 0 whatever the offset.
            var pageInSetlist = setlist != null ? setlist.GetFirstPageForSong(songIndex) + pageOffset : 0;
            await FinishInitCommon(pageInSetlist);
        }

        public async Task FinishInitFromLibrary(int pageInSong)
        {
            await FinishInitCommon(pageInSong);
        }
        /// <summary>
        /// Get the size of the given page in the given song.
        /// </summary>
        /// <returns>A task yielding a Point object with the page size.</returns>
        public async Task<NPointF> CurrentPageSize(Song song, PageInfo pi)
        {
            if (pi == null || pi.File == null || _fileManager == null)
                return null;

            // GetPageSize needs the screen size, so it is computed first on the UI thread:
            // directly if already there, otherwise through InvokeAsync.
            if (_screenSize == null || _rawScreenSize == null)
            {
                // force calc, be sure on UI thread
                if (Dispatcher.UIThread.CheckAccess())
                    CalculateScreenSize();
                else
                {
                    await Dispatcher.UIThread.InvokeAsync(() =>
                    {
                        CalculateScreenSize();
                    });
                }
            }

            // The flag stays set across every await, including a PDF reload, and the finally block
            // clears it on every exit, including exceptions.
            IsSizingPage = true;
            try
            {
                var pageSize = _fileManager.GetPageSize(pi, _screenSize);
                // Text-based, non-ABC files with no page size of their own are measured again on
                // the UI thread. The first result is kept if the file manager has gone by then.
                if (pi.File != null && pi.File.IsTextBased && !pi.File.IsAbc && !pi.File.HasPageSize)
                {
                    // doing this fixes some long-standing flickering / tiling issues in the adapters - 
                    // since updating content sometimes causes a smaller size before getting updated
                    // to the correct content size (since adapters are always the full size of the display
                    // yields more correct page sizes that don't get rendered first at tiny size before 
                    // getting resized.
                    await Dispatcher.UIThread.InvokeAsync(() =>
                    {
                        if (_fileManager != null)
                            pageSize = _fileManager.GetPageSize(pi, _screenSize);
                    });
                }

                // A negative width or height from a PDF is treated as a bad load: the document is
                // cleared, reloaded and measured again, and that second result is returned
                // unchecked.
                if (pageSize != null && (pageSize.X < 0 || pageSize.Y < 0) && pi.File.IsPdf)
                {
                    PdfLibrary.ClearDocument(pi.File);
                    await LoadPdf(pi.File, song, pi.File.Password, false, 0).ConfigureAwait(false);
                    return _fileManager.GetPageSize(pi, _screenSize);
                }
                else
                    return pageSize;
            }
            finally
            {
                IsSizingPage = false;
            }
        }

        /// <summary>
        /// Jump to the end of the current song
        /// </summary>
        public async Task Goto()
        {
            Song song = CurrentSong;
            if (song != null)
            {
                // Holds the current page within the song. The jump happens only when it is not
                // already the song's last, zero-based page.
                int maxrelpage = CurrentRelativePage;

                if (maxrelpage != song.TotalPages - 1)
                {
                    _pageAdapter.ResetPageState();
                    await GotoRelativePage(song.TotalPages - 1, true);
                }
            }
        }

        /// <summary>
        /// Go to the last bookmark in the current setlist.
        /// </summary>
        /// <returns>True if a new page is loaded, false otherwise.</returns>
        public async Task<bool> GotoPrevBookmark()
        {
            Setlist setlist;
            int page;
            int index;

            page = CurrentPage;
            int prev = page - 1;
            setlist = ActiveSetlist;
            // With zero or one page there is no other page to search.
            if (setlist.TotalPages <= 1)
                return false;

            // Walks backward and wraps from -1 to the last page; the wrapping pass only resets the
            // index. It stops on reaching the start, so the current page is never checked. With 5
            // pages and current page 1, it checks 0, 4, 3 and 2.
            while (prev != page)
            {
                if (prev < 0)
                    prev = setlist.TotalPages - 1;
                else
                {
                    // Converts the setlist-wide page into a song index, then into that song's
                    // relative page, to look up its PageInfo.
                    index = _setlistController.GetSongIndex(prev);
                    var song = setlist.GetSong(index);
                    var spage = setlist.GetRelativePage(prev);
                    var pi = song.Pages[spage];
                    if (pi != null && pi.Bookmark != null)
                    {
                        await GotoPage(prev, true);
                        return true;
                    }
                    prev--;
                }
            }

            return false;
        }

        public async Task<bool> GotoNextBookmark()
        {
            Setlist setlist;
            int page;
            int index;

            page = CurrentPage;
            int next = page + 1;
            setlist = ActiveSetlist;
            if (setlist.TotalPages <= 1)
                return false;

            // Mirrors the backward search going forward and wraps to 0. With 4 pages and current
            // page 2, it checks 3, 0 and 1.
            while (next != page)
            {
                if (next >= setlist.TotalPages)
                    next = 0;
                else
                {
                    index = _setlistController.GetSongIndex(next);
                    var song = setlist.GetSong(index);
                    var spage = setlist.GetRelativePage(next);
                    var pi = song.Pages[spage];
                    if (pi != null && pi.Bookmark != null)
                    {
                        await GotoPage(next, true);
                        return true;
                    }
                    next++;
                }
            }

            return false;
        }

        public async Task<bool> GotoNextPageOrSong(bool gesture = false)
        {
            var setlist = ActiveSetlist;
            if (setlist == null)
                return false;

            // If a following song exists, goes to its first setlist page and returns GotoPage's
            // result.
            int indx = CurrentSongIndex + 1;
            if (indx < setlist.Songs.Count)
                return await GotoPage(setlist.GetFirstPageForSong(indx), true);
            else if (DisplayConfig.RepeatSongs && setlist.Songs.Count > 1)
            {
                // this little guy wraps back around to 0 if it hits the end.
                indx = 0;
                // Reached only when RepeatSongs is on and there is more than one song;
                // OnRepeatSong is raised before jumping back to the first song.
                OnRepeatSong();

                return await GotoPage(setlist.GetFirstPageForSong(indx), true);
            }
            else
            {
                // A gesture or the auto-load setting tries the library's next song. If that switch
                // succeeds, this returns false without the end message.
                bool auto = gesture || LibraryConfig.AutoLoadNextSong;
                if (auto)
                {
                    // if we're in a library set
                    auto = await SwitchToNextLibrarySong();
                }
                if (auto)
                    return false;
                // Shown only when no next song was loaded, and only if an adapter exists.
                Adapter?.ShowAtEndMessage();
            }
            return false;
        }
    }
}
