/*
 * Keeps the display in step with changes by clearing render caches, reloading documents,
 * reclamping the current page and queueing fresh render work. It also resets pan and zoom over a
 * chosen scope. SettingsChanged, UpdateSongFileSettings and RemoveSongFromSetlist each invalidate
 * cached state before rebuilding or rendering. ResetPanAndZoom picks its strategy from
 * AdapterType. Scope 0 is the current page, 1 is the current page's file, 2 is the whole song, and
 * anything higher is the whole active setlist. A change then resets the adapter, and clears caches
 * and requeues renders when high-quality zoom is on.
 */
using Avalonia.Layout;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MobileSheetsPro
{
    public partial class DisplayEngine
    {
        public async Task SettingsChanged(bool updatePageCount)
        {
            // Caches are dropped before any page change or render queueing, so later work does not
            // draw from stale page data.
            ClearAllCaches();

            if (updatePageCount && _setlistController != null)
            {
                _setlistController.OnPageCountChanged();

                // Page numbers are zero-based here. For example, if TotalPages shrinks to 6 while
                // CurrentPage is 8, the code tries page 5, then page 0, and if both fail it forces
                // the controller's absolute and relative page numbers to 0.
                if (CurrentPage >= TotalPages)
                {
                    // Set to last page.
                    bool setPage = await GotoPage(TotalPages - 1, false);

                    // Fall back to first page if the above failed.
                    bool fallBack = !setPage;

                    if (fallBack)
                    {
                        bool setFirstPage = await GotoPage(0, false);
                        fallBack = !setFirstPage;
                    }

                    if (fallBack)
                    {
                        _setlistController.AbsolutePageNum = 0;
                        _setlistController.RelativePageNum = 0;
                    }
                }
            }

            // The adapter reset runs after the page clamp, so it rebuilds against the final
            // position.
            _pageAdapter?.Reset();

            await QueueRenderTasks();
        }

        /// <summary>
        /// Pending render tasks for the file are removed before the document is cleared, so queued
        /// work does not keep targeting it. The file is then reloaded with its password. Rendering
        /// is requeued only when the reload leaves a non-negative DocumentId.
        /// </summary>
        public async Task UpdateSongFileSettings(Song song, int currentPage, SongFile file)
        {
            _renderQueue.RemoveTasksForFile(song, currentPage, file);

            PdfLibrary.ClearDocument(file);

            await LoadPdf(file, song, file.Password).ConfigureAwait(false);

            if (file.DocumentId >= 0)
                await _renderQueue.QueueRenderTasks().ConfigureAwait(false);
        }

        /// <summary>
        /// Does nothing when there is no active setlist or when RemoveSong returns null. Otherwise
        /// it drops the song's notes entry by Id and rebuilds the index list before clearing caches
        /// and documents. File limits are recalculated only when the removed song has PDFs.
        /// </summary>
        public async Task RemoveSongFromSetlist(int setlistSongIndex)
        {
            if (_setlistController.ActiveSetlist != null)
            {
                Song removed = _setlistController.ActiveSetlist.RemoveSong(setlistSongIndex);

                if (removed != null)
                {
                    if (_setlistController.ActiveSetlist.SongNotesMap != null)
                        _setlistController.ActiveSetlist.SongNotesMap.Remove(removed.Id);

                    _setlistController.PopulateIndexList();

                    ClearAllCaches(false, true);
                    ClearDocuments();
                    if (SetlistController.SongHasPdfs(removed))
                        _fileManager.CalculateLimits(_setlistController.ActiveSetlist, TotalPagesToRender);

                    await OnSongRemovedFromSetlist(removed, setlistSongIndex);
                    removed = null;
                }
            }
        }

        private async Task<BitmapData> RenderPage(PageViewData pageData)
        {
            // Returns null when no renderer is set, so callers must handle a missing bitmap.
            if (_renderer != null)
                return await _renderer.Render(this, pageData).ConfigureAwait(false);
            else
                return null;
        }

        /// <summary>
        /// Returns false only when there is no current song or no page adapter. Any other case
        /// returns true, including an unrecognised AdapterType, which changes nothing. The local
        /// changed flag decides whether the adapter is reset and caches are rebuilt at the end.
        /// </summary>
        public async Task<bool> ResetPanAndZoom(int scope)
        {
            Song song = CurrentSong;
            int relativePage = CurrentRelativePage;

            if (song == null || _pageAdapter == null)
                return false;

            bool changed = false;
            var changedPages = new HashSet<PageInfo>();

            // Pan and zoom are kept per page in both PageInfo and a DataHolder. With
            // ResetPanAndZoomOnLoad set, only the DataHolder is reset and nothing is saved.
            // Otherwise only pages that are zoomed or panned are reset and then saved.
            if (AdapterType == 0 || AdapterType == 9)
            {
                if (scope == 0)
                {
                    PageInfo pageInfo = song.GetPageInfo(relativePage);
                    // FutureZoom is reset even when the page itself needs no other change.
                    ResetFutureZoom(relativePage);

                    if (DisplayConfig.ResetPanAndZoomOnLoad)
                    {
                        ResetDataHolder(GetDataHolderForPage(CurrentPage));
                        changed = true;
                    }
                    else if (pageInfo.IsZoomedOrPanned)
                    {
                        DataHolder holder = GetDataHolderForPage(CurrentPage);
                        ResetPageInfo(pageInfo);
                        ResetDataHolder(holder);
                        changedPages.Add(pageInfo);
                    }

                    if (changedPages.Count > 0)
                    {
                        changed = true;
                        // The save runs in the background without being awaited, so this method
                        // returns before the settings are written.
                        _ = Task.Run(() => SavePageSettings(song, changedPages));
                    }
                }
                else if (scope < 3)
                {
                    SongFile file = song.GetFileForPage(relativePage);
                    bool wholeSong = scope == 2;
                    // This gives the absolute index of the song's first page. For example,
                    // CurrentPage 12 with relativePage 2 gives 10, and the index rises by one for
                    // each page in song.Pages.
                    int pageNum = CurrentPage - relativePage;

                    // Scope 1 limits the persisted reset to pages whose File matches the current
                    // page's file, while scope 2 covers every page. The ResetPanAndZoomOnLoad
                    // branch ignores this filter and resets every page's holder.
                    foreach (PageInfo pageInfo in song.Pages)
                    {
                        ResetFutureZoom(pageNum);

                        if (DisplayConfig.ResetPanAndZoomOnLoad)
                        {
                            ResetDataHolder(GetDataHolderForPage(pageNum));
                            changed = true;
                        }
                        else if ((wholeSong || pageInfo.File == file) && pageInfo.IsZoomedOrPanned)
                        {
                            DataHolder holder = GetDataHolderForPage(pageNum);
                            ResetPageInfo(pageInfo);
                            ResetDataHolder(holder);
                            changedPages.Add(pageInfo);
                        }

                        pageNum++;
                    }

                    if (changedPages.Count > 0)
                    {
                        changed = true;
                        _ = Task.Run(() => SavePageSettings(song, changedPages));
                    }
                }
                else
                {
                    var setlist = ActiveSetlist;
                    // Absolute page numbers are counted from 0 across all setlist songs in order.
                    int pageNum = 0;

                    foreach (Song setlistSong in setlist.Songs)
                    {
                        foreach (PageInfo pageInfo in setlistSong.Pages)
                        {
                            ResetFutureZoom(pageNum);

                            if (DisplayConfig.ResetPanAndZoomOnLoad)
                            {
                                ResetDataHolder(GetDataHolderForPage(pageNum));
                                changed = true;
                            }
                            else if (pageInfo.IsZoomedOrPanned)
                            {
                                DataHolder holder = GetDataHolderForPage(pageNum);
                                ResetPageInfo(pageInfo);
                                ResetDataHolder(holder);
                                changed = true;
                            }

                            pageNum++;
                        }
                    }

                    // The setlist save is queued whether or not anything was reset.
                    _ = Task.Run(() => SaveSetlistPageSettings(setlist));
                }

                _pageAdapter.IsPanning = false;
            }
            else if (AdapterType == 3)
            {
                // This adapter keeps one vertical scroll zoom per song instead of per-page values.
                // Scopes 0 to 2 therefore all act on the current song only. Both the stored and
                // temporary values are set to 1.
                if (scope < 3)
                {
                    if (HasVerticalZoom(song))
                    {
                        changed = true;
                        song.VerticalScrollZoom = 1;
                        song.TempVerticalScrollZoom = 1;

                        int pageNum = CurrentPage - relativePage;
                        foreach (PageInfo pageInfo in song.Pages)
                        {
                            ResetFutureZoom(pageNum);
                            pageNum++;
                        }

                        _ = Task.Run(() => SaveSongSettings(song));
                    }
                }
                else
                {
                    var setlist = ActiveSetlist;
                    int pageNum = 0;

                    foreach (Song setlistSong in setlist.Songs)
                    {
                        if (HasVerticalZoom(setlistSong))
                        {
                            changed = true;
                            setlistSong.VerticalScrollZoom = 1;
                            setlistSong.TempVerticalScrollZoom = 1;
                        }

                        foreach (PageInfo pageInfo in setlistSong.Pages)
                        {
                            ResetFutureZoom(pageNum);
                            pageNum++;
                        }
                    }

                    // Unlike the per-page branch, this save happens only when at least one song
                    // actually changed.
                    if (changed)
                        _ = Task.Run(() => SaveSetlistSongSettings(setlist));
                }
            }
            else if (AdapterType == 1)
            {
                // If the displayed view is missing or already at zoom 1, the view for the next
                // page is checked instead. This branch resets the adapter itself and leaves
                // changed false, so the shared cache and adapter step below is skipped.
                PageView view = _pageAdapter.DisplayedView;
                if (view == null || view.Zoom == 1)
                    view = _pageAdapter.GetPageView(CurrentPage + 1);

                if (view != null && view.Zoom > 1)
                {
                    view.Zoom = 1;
                    _pageAdapter.IsPanning = false;
                    _pageAdapter.Reset();
                }
            }
            else if (AdapterType == 2)
            {
                // Only the displayed view is checked here, and a zoom of 1 or below leaves
                // everything untouched.
                PageView view = _pageAdapter.DisplayedView;
                if (view != null && view.Zoom > 1)
                {
                    view.Zoom = 1;
                    _pageAdapter.IsPanning = false;
                    _pageAdapter.Reset();
                }
            }
            else
            {
                return true;
            }

            if (changed)
            {
                // Cache clearing and render requeueing depend on HighQualityZoomEnabled, while the
                // adapter reset happens on every change.
                if (DisplayConfig.HighQualityZoomEnabled)
                    ClearAllCaches();

                Adapter.Reset();

                if (DisplayConfig.HighQualityZoomEnabled)
                    await QueueRenderTasks();
            }

            return true;

            // Only pages already in the cache are affected. Uncached pages have no FutureZoom to
            // reset.
            void ResetFutureZoom(int pageNum)
            {
                PageViewData pageData = _cache.GetData(pageNum);
                if (pageData != null)
                    pageData.FutureZoom = 1;
            }

            // Checks the temporary zoom when ResetPanAndZoomOnLoad is set and the stored zoom
            // otherwise, matching which value the reset path treats as current.
            static bool HasVerticalZoom(Song target)
            {
                return DisplayConfig.ResetPanAndZoomOnLoad
                    ? target.TempVerticalScrollZoom != 1
                    : target.VerticalScrollZoom != 1;
            }

            // Pans go to 0 and both orientation zooms to 100, a different reset value from the
            // FutureZoom and vertical zoom scale of 1.
            static void ResetDataHolder(DataHolder holder)
            {
                holder.LandscapePanX = 0;
                holder.LandscapePanY = 0;
                holder.PortraitPanX = 0;
                holder.PortraitPanY = 0;
                holder.PortraitZoom = 100;
                holder.LandscapeZoom = 100;
            }

            // Same reset values as the DataHolder, applied to the page's persisted settings.
            static void ResetPageInfo(PageInfo pageInfo)
            {
                pageInfo.LandscapePanX = 0;
                pageInfo.LandscapePanY = 0;
                pageInfo.PortraitPanX = 0;
                pageInfo.PortraitPanY = 0;
                pageInfo.PortraitZoom = 100;
                pageInfo.LandscapeZoom = 100;
            }
        }

        public async Task RestartRendering()
        {
            await StartRendering().ConfigureAwait(false);
        }
    }
}
