using Avalonia.Media.Imaging;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Media;
using Avalonia.Threading;
using HarfBuzzSharp;
using MobileSheetsCore;
using MobileSheetsCore.Models;
using SkiaSharp;

namespace MobileSheetsPro
{
    public partial class DisplayEngine
    {
        // Need to check for text documents to refresh if they were initialized when we first loaded the setlist
        private async void CheckForTextDocumentsAsync()
        {
            // Wrapper for fire-and-forget calls; because it is async void, an exception that is
            // not caught here would not reach any caller.
            try
            {
                await CheckForTextDocuments();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Async void: the caller cannot await it, so every failure must be handled by the catch
        /// blocks inside. Text songs are refreshed to the given size, or to the file's fixed size
        /// when it has one.
        /// </summary>
        private async void InitializeSetlistAsync(int width, int height)
        {
            try 
            {
                bool pagesChanged = false;
                var currentSong = CurrentSong;
                var currentSongIndex = CurrentSongIndex;
                var currentRelativePage = CurrentRelativePage;

                if (_setlistController?.ActiveSetlist == null)
                    return;

                foreach (Song song in _setlistController.ActiveSetlist.Songs)
                {
                    if (!song.IsText())
                        continue;
                    // Check for abc files
                    if (song.Files[0].IsAbc)
                    {
                        var abcFile = AbcScripter.Instance.GetFile(song.Files[0].Path);
                        if (abcFile != null)
                        {
                            if (await CheckForTextPageMismatch(song, abcFile))
                            {
                                pagesChanged = true;
                            }
                            // Bitmaps are cleared whether or not the page count changed, because
                            // the old bitmaps were drawn at the previous page size.
                            _cache.ClearBitmapsForSong(song);
                        }
                    }
                    else
                    {
                        // Check to make sure the text document hasn't been initialized with the wrong page size
                        var textDoc = _cache.GetDocumentForFile(song.Files[0]);
                        if (textDoc != null)
                        {
                            // The key is read before RefreshDocument because the refresh can
                            // change the display settings; comparing before and after shows
                            // whether the stored key has to be updated.
                            int prevKey = song.Files[0].TextDisplaySettings.DocKey.TotalKey;
                            double density = GetDensityForTextFile(song, song.Files[0]);

                            textDoc.RefreshDocument(
                                song.Files[0].HasPageSize ? song.Files[0].FixedWidth : width,
                                song.Files[0].HasPageSize ? song.Files[0].FixedHeight : height,
                                density);

                            // If our library key changed, we changed our display settings so our key must be updated
                            if (prevKey != song.Files[0].TextDisplaySettings.DocKey.TotalKey)
                            {
                                _app.Ldm.UpdateTextDisplaySettingsKey(song.Files[0]);
                            }

                            // Uses |= so that a match on a later song cannot reset a mismatch
                            // already found on an earlier one.
                            pagesChanged |= await CheckForTextPageMismatch(song, textDoc);
                            _cache.ClearBitmapsForSong(song);
                        }                       
                    }
                }

                // Posted to the UI thread without awaiting, so this method returns before
                // pagination and navigation run; exceptions inside are caught here, not by the
                // outer catch.
                _ = Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    try
                    {
                        if (pagesChanged)
                        {
                            await OnNumberOfPagesChanged();
                        }
                        // Cleared only after OnNumberOfPagesChanged has run, so any code checking
                        // this flag sees initialization as still in progress while page counts are
                        // updated.
                        _initializingSetlist = false;

                        _pageAdapter.InvalidateArrange();

                        // Go to first page -- we need the adjusted value, not the relative value, since path is loaded already
                        if (_setlistController.ActiveSetlist != null && currentSong != null)
                        {
                            // The song index, song and relative page were captured before the
                            // refresh loop, so the position restored is the one from before page
                            // counts changed.
                            var firstPage = _setlistController.ActiveSetlist.GetFirstPageForSong(currentSongIndex); // relative version doesn't work here as path is loaded
                            // Clamps the saved relative page to the song's new last page, e.g. a
                            // saved page 7 on a song now 5 pages long becomes page 4.
                            var page = currentRelativePage >= currentSong.TotalPages ? currentSong.TotalPages - 1 : currentRelativePage;
                            firstPage += page;

                            // Rendering is suspended during the jump so GotoPage does not start
                            // renders on its own; QueueRenderTasks below queues them once the
                            // position is restored.
                            _suspendRendering = true;
                            await GotoPage(firstPage, false);
                            _suspendRendering = false;
                        }

                        await QueueRenderTasks();
                    }
                    catch (Exception e)
                    {
                        ExceptionHandler.HandleException(e);
                    }
                });                
                
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        public async Task ActiveSetlistInitialized(Setlist setlist, bool openAtSong, int songIndex, int page)
        {
            // Document ids are cleared before songs are initialized, so ids from the previous
            // setlist are not carried into the new one.
            _setlistController.ClearDocumentIds();

            // Do this first or we get a crash
            if (setlist.HasSongsNeedingInit)
            {
                // Initialize our PDF viewers
                _app.Ldm.BeginTransaction();
                // All songs are initialized in one transaction that ends before annotations and
                // caches are set up, which read the data written here.
                foreach (Song song in setlist.Songs)
                {
                    _app.Ldm.InitializeSong(song, true);
                }
                _app.Ldm.EndTransaction(true);
            }

            try
            {
                InitializeAnnotations();
                _cache.OnNewSetlist();
                ClearAllCaches(_clearPdfsOnLoad, true);

                // Check to see if files were changed when setlist changes -- scenario: user loads a new setlist that contains a song we already have loaded with a different name
                var pagesChanged = CheckFileTimestamps(ActiveSetlist);

                if (pagesChanged)
                {
                    _setlistController.OnPageCountChanged(); // This will go to page 1 and update nav controls
                }

                // Text files are laid out to the view size, so this waits until the adapter has a
                // non-zero width before initializing them.
                if (_pageAdapter.ViewWidth == 0)
                {
                    var tcs = new TaskCompletionSource<bool>();

                    await _primaryDispatcher.InvokeAsync(async () =>
                    {
                        await _pageAdapter.WaitForNonZeroSizeAsync();
                        // The completion source is set inside the dispatched lambda so the outer
                        // await continues only after the size wait has actually finished.
                        tcs.SetResult(true); // Signal that we are done
                    }, DispatcherPriority.Background);

                    // Wait for our size condition to be met
                    await tcs.Task;
                }

                // Check for any text files that need initialization
                await InitializeTextFiles();

                await _primaryDispatcher.InvokeAsync(async () =>
                {
                    try
                    {
                        if (openAtSong)
                        {
                            await OpenSetlistSong(songIndex);
                        }
                        else
                        {
                            await OpenSetlistPage(page, songIndex);
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionHandler.HandleException(e);
                    }
                }).ConfigureAwait(false);

            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }

            
        }

        public async Task ActiveSetlistSongAdded(Song song, int index=-1)
        {
            // Populate document ids, initialize background color if necessary, etc
            if (!song.TableValuesInitialized)
            {
                // Only songs whose table values are not yet initialized go through InitializeSong,
                // so a song that is already initialized is not initialized again.
                _app.Ldm.InitializeSong(song, false);
            }
            InitializeSongAnnotations(song);

            var setlist = _setlistController.ActiveSetlist;
            // A negative index, the default, appends the song; any other value inserts it at that
            // position.
            if (index < 0) 
                setlist.AddSong(song); 
            else 
                setlist.AddSong(song, index);

            // The index list is rebuilt after the song is added so it includes the new entry.
            _setlistController.PopulateIndexList();

            if (SetlistController.SongHasPdfs(song))
            {
                // Render limits are recalculated only when the added song has PDFs.
                _fileManager.CalculateLimits(setlist, TotalPagesToRender);
            }

            ClearAllCaches(false, true);

            await OnSongAddedToSetlist(song);
        }

    }
}
