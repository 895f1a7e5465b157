// DisplayEngine_Core.cs - Core initialization, loading, and navigation methods

using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Logging;
using Avalonia.Media;
using Avalonia.Threading;
using System;
using System.IO;
using System.Threading.Tasks;
using Svg.Skia;
using Avalonia.Media.Imaging;

namespace MobileSheetsPro
{
    public partial class DisplayEngine
    {

        /// <summary>
        /// Moves between songs and pages of the active setlist, attaches the render view, rechecks
        /// page counts of text and ABC songs, and opens a single song. The navigation methods turn
        /// a song index or a song-relative page into an absolute setlist page and pass it to
        /// GotoPage, whose result they return. UpdateTextPageCounts reloads each single-file text,
        /// ChordPro or ABC song, compares page counts, and notifies the setlist controller once if
        /// any changed.
        /// </summary>
        public async Task<bool> GotoPreviousSong(bool wrap)
        {
            Setlist setlist = ActiveSetlist;
            if (setlist == null)
                return false;
            // A negative index means the current song is the first one in the setlist.
            int index = CurrentSongIndex - 1;
            if (index < 0)
            {
                // Wrapping to the last song needs at least two songs, so with four songs index
                // becomes 3.
                if (DisplayConfig.RepeatSongs && setlist.Songs.Count > 1)
                {
                    index = setlist.Songs.Count - 1;
                    OnRepeatSong();
                }
                else
                {
                    // End of setlist - check if we should load previous library song
                    bool tryLibrarySong = wrap || LibraryConfig.AutoLoadNextSong;
                    // The previous library song is tried when the caller asks to wrap or
                    // auto-loading is enabled; otherwise, or if that switch fails, the adapter
                    // shows the at-start message.
                    if (tryLibrarySong && await SwitchToPreviousLibrarySong())
                        return false; // Success - new setlist loaded
                    
                    Adapter?.ShowAtStartMessage();
                    return false;
                }
            }
            return await GotoPage(setlist.GetFirstPageForSong(index), true);
        }

        /// <summary>
        /// CurrentPage minus CurrentRelativePage is the current song's first page, so with
        /// CurrentPage 12 and relative page 2, page 1 goes to 11.
        /// </summary>
        public async Task<bool> GotoSongPage(int page, bool wrap)
            => await GotoPage(CurrentPage - CurrentRelativePage + page, wrap);

        public async Task<bool> GotoSongPage(int songIndex, int page, bool wrap)
        {
            Setlist setlist = ActiveSetlist;
            // An out-of-range song index returns false without navigating.
            if (setlist == null || songIndex >= setlist.Songs.Count || songIndex < 0)
                return false;
            int firstPage = setlist.GetFirstPageForSong(songIndex);
            Song song = setlist.GetSong(songIndex);
            // Pages past the end are clamped, so page 5 of a three-page song becomes page 2.
            if (song != null && page >= song.TotalPages)
                page = song.TotalPages - 1;
            return await GotoPage(page + firstPage, wrap);
        }

        public async Task GotoFirstPageOfSong()
        {
            Song song = CurrentSong;
            if (song == null)
                return;
            int relativePage = CurrentRelativePage;
            // On the first page nothing is reset and no navigation happens.
            if (relativePage == 0)
                return;
            _pageAdapter.ResetPageState();
            await GotoPage(CurrentPage - relativePage, true);
        }

        public async Task AttachRenderView(bool loadDefaultAdapter, Panel renderView)
        {
            // Components are loaded before the view is stored or the default adapter is loaded.
            await LoadComponents();
            _renderView = renderView;
            // Size changes are watched on the parent only when it exists and WatchForSizeChanges
            // is set.
            if (_renderView.Parent != null && WatchForSizeChanges)
                (_renderView.Parent as Control).SizeChanged += OnRenderContainerSizeChanged;
            if (loadDefaultAdapter)
                await LoadDefaultAdapter();
        }

        public async Task UpdateTextPageCounts()
        {
            bool pageCountChanged = false;
            if (_setlistController?.ActiveSetlist != null)
            {
                foreach (Song song in _setlistController.ActiveSetlist.Songs)
                {
                    // Songs with zero or several files are skipped.
                    if (song.Files.Count != 1)
                        continue;
                    SongFile sf = song.Files[0];
                    if ((sf.IsText || sf.IsChordPro) && System.IO.File.Exists(sf.Path))
                    {
                        TextDocument doc = await LoadTextFile(song, sf);
                        // The OR keeps an earlier true while still running the mismatch check for
                        // every text song.
                        bool previous = pageCountChanged;
                        bool pageMismatch = await CheckForTextPageMismatch(song, doc);
                        pageCountChanged = previous | pageMismatch;
                    }
                    else if (sf.IsAbc)
                    {
                        // Determine fixed dimensions from stored page size
                        NPointF fixedDims = new NPointF();
                        // The stored page size is used when present, otherwise 1800 by 2400.
                        if (sf.HasPageSize)
                        {
                            fixedDims.X = sf.FixedWidth;
                            fixedDims.Y = sf.FixedHeight;
                        }
                        else
                        {
                            fixedDims.X = 1800;
                            fixedDims.Y = 2400;
                        }

                        int renderWidth = (int)fixedDims.X;
                        int renderHeight = (int)fixedDims.Y;
                        // The margin of 30 is scaled by density, so a density of 2 gives 60.
                        AbcReader.AbcFile abcFile = AbcScripter.Instance.LoadFile(StorageConfig.CacheDir,
                            sf.Path, sf.Name, renderWidth, renderHeight, (int)(30 * DisplayConfig.Density), DisplayConfig.Density, true);
                        if (abcFile != null && await CheckForTextPageMismatch(song, abcFile))
                            pageCountChanged = true;
                    }
                }
            }
            // The controller is told of page count changes once, after all songs are checked.
            if (pageCountChanged)
                _setlistController?.OnPageCountChanged();
        }

        public async Task<int> LoadPdfSafe(SongFile songFile, Song song, string songName, bool reset, int idx)
        {
            int result = await _fileManager.LoadPdf(songFile, song, songName, reset, idx);
            // A result of -2 causes one retry, only if FindOpenPDFSlot reports success for idx;
            // any other result is returned unchanged.
            if (result == -2 && _setlistController.FindOpenPDFSlot(idx))
                result = await _fileManager.LoadPdf(songFile, song, songName, reset, idx);
            return result;
        }

        public async Task OpenSong(Song song, int page)
        {
            if (_pageAdapter == null)
                await LoadDefaultAdapter();
            await ClearDisplay();
            // The song is wrapped in a new one-song setlist, after the display is cleared.
            await OnLoading(new Setlist(song, global::j.a(22344)), true, 0, page);
        }
    }
}
