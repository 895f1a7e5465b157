/*
 * Turns a setlist into a flat run of absolute pages and tracks which song and page are current.
 * InitializeSetlist takes a copy of the user's setlist from CloneSetlist, orders it, initializes
 * the songs that still need it, and calls PopulateIndexList. PopulateIndexList builds one array
 * mapping each absolute page to its song index and another holding a DataHolder for each page;
 * SetPage, GetSongIndex and the other page queries then read these arrays. Setup and lookups take
 * the instance lock, while the current-song properties and a few helpers read fields directly.
 * FindOpenPDFSlot closes, through PdfLibrary, a PDF document shown on a page farther away than the
 * requested one, and Clear and ClearDocumentIds mark every file's document id as unloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Ude;

namespace MobileSheetsPro
{
    public class SetlistController
    {
        /// <summary>
        /// One DataHolder per absolute page, the same length as _pageIndexMap. Each is empty when
        /// pan and zoom are reset on load, and otherwise built from that page's PageInfo.
        /// </summary>
        private DataHolder[] _showPreferenceList;
        /// <summary>
        /// Maps an absolute page to the index of its song in _curSetlist.Songs. It is null until
        /// PopulateIndexList succeeds.
        /// </summary>
        private int[] _pageIndexMap = null;
        private int _curAbsolutePage = 0;
        private int _relativePage = 0;
        private Song _curSong = null;
        /// <summary>
        /// Starts at -1. InitializeSetlist and Clear both set it to 0.
        /// </summary>
        private int _curSongIndex = -1;

        private object _mutex = new object();

        private MobileSheetsCommonApp _app = null;

        //the original setlist as given to us by the user
        private Setlist _origSetlist = null;

        //the spread out setlist, with songs that have multiple pages inserted in as many times as there are pages in the song
        private Setlist _curSetlist = null;


        public SetlistController(MobileSheetsCommonApp app)
        {
            _app = app;
        }

        public void Cleanup()
        {
            _curSong = null;
            _curSetlist = null;
            _origSetlist = null;

            _showPreferenceList = null;
            _pageIndexMap = null;
        }

        //creates a strict page to song mapping that allows quick identification of a song and page number based on the current page
        //this is useful because setlists allow duplicates of songs, as well as "attachments" which are different versions of the song
        //is also useful in the case where a song has multiple pages
        public void InitializeSetlist(Setlist setlist)
        {
            // The alphabetical, date and numerical sort methods sort; in manual order, Ascending
            // false reverses the song order instead. Any other value keeps the order from GetSongs.
            lock (_mutex)
            {
                // For shuffle, GetSongs is called on the original setlist before the page totals
                // are calculated and before cloning. Its return value is discarded here.
                if (setlist.SortBy == SongGroup.SORT_GROUP_SHUFFLE)
                {
                    setlist.GetSongs();
                }

                setlist.CalculateTotalPages();

                _origSetlist = setlist;

                _curAbsolutePage = 0;
                _relativePage = 0;
                _curSongIndex = 0;

                // Sorting and page spreading are applied to the object that CloneSetlist returns,
                // not to the setlist argument.
                _curSetlist = _origSetlist.CloneSetlist();
                // With a null clone no active setlist exists, and IsInitialized reports false.
                if (_curSetlist == null)
                {
                    return;
                }

                if (setlist.SortBy == SongGroup.SORT_GROUP_ALPHA)
                {
                    _curSetlist.SortAlpha(_app.TitleFormatter);
                }
                else if (setlist.SortBy == SongGroup.SORT_GROUP_DATE_CREATED)
                {
                    _curSetlist.SortDateCreated(_app.TitleFormatter);
                }
                else if (setlist.SortBy == SongGroup.SORT_GROUP_LAST_MODIFIED)
                {
                    _curSetlist.SortLastModified(_app.TitleFormatter);
                }
                else if (setlist.SortBy == SongGroup.SORT_GROUP_NUMERICALLY)
                {
                    _curSetlist.SortNumerically(_app.TitleFormatter);
                }

                // The clone's song list is replaced by what GetSongs returns, and all later song
                // indexes refer to this list.
                _curSetlist.Songs = _curSetlist.GetSongs();
                if (!_curSetlist.Ascending && _curSetlist.SortBy == SongGroup.SORT_GROUP_MANUAL)
                {
                    _curSetlist.Songs.Reverse();
                }

                var songsList = _curSetlist.Songs;
                int numSongs = songsList.Count;
                _curSong = numSongs > 0 ? _curSetlist.Songs[0] : null;

                if (_curSetlist.HasSongsNeedingInit)
                {
                    // Songs whose table values are not yet loaded and whose id is non-negative are
                    // initialized inside one transaction; songs with negative ids are skipped.
                    _app.Ldm.BeginTransaction();
                    for (int i = 0; i < numSongs; i++)
                    {
                        var song = songsList[i];
                        if (!song.TableValuesInitialized && song.Id >= 0)
                        {
                            _app.Ldm.InitializeSong(song, true);
                        }
                    }
                    _app.Ldm.EndTransaction(true);
                }
                // Totals are calculated again after initialization, so the page map built next
                // uses the counts as they stand after it.
                _curSetlist.CalculateTotalPages();

                PopulateIndexList();
            }
        }

        public void OnPageCountChanged()
        {
            lock (_mutex)
            {
                if (_curSetlist != null)
                {
                    _curSetlist.CalculateTotalPages();
                    PopulateIndexList();
                }
            }
        }

        /// <summary>
        /// Builds both per-page arrays from the clone's song order. Example: songs with 3, 2 and 1
        /// pages give a map of [0,0,0,1,1,2], with lastIndex advancing 0, 3, 5, 6. A negative total
        /// leaves the map null.
        /// </summary>
        public void PopulateIndexList()
        {
            lock (_mutex)
            {
                _pageIndexMap = null;
                if (_curSetlist == null || _curSetlist.TotalPages < 0)
                {
                    return;
                }

                _pageIndexMap = new int[_curSetlist.TotalPages];
                _showPreferenceList = new DataHolder[_curSetlist.TotalPages];

                int index = 0;
                int lastIndex = 0;
                foreach (var item in _curSetlist.Songs)
                {
                    // Each song's temporary zoom is either reset to 1.0 or copied from its saved
                    // vertical zoom. The same setting chooses between empty and saved DataHolders
                    // below.
                    if (DisplayConfig.ResetPanAndZoomOnLoad)
                    {
                        item.TempVerticalScrollZoom = 1.0;
                    }
                    else
                    {
                        item.TempVerticalScrollZoom = item.VerticalScrollZoom;
                    }

                    // The second bound keeps writes inside the arrays when the songs' page counts
                    // add up to more than TotalPages; pages past the end get no entry.
                    for (int i = 0; i < item.TotalPages && i + lastIndex < _pageIndexMap.Length; i++)
                    {
                        _pageIndexMap[i + lastIndex] = index;

                        DataHolder dh = DisplayConfig.ResetPanAndZoomOnLoad ? new DataHolder() : new DataHolder(item.GetPageInfo(i));
                        _showPreferenceList[i + lastIndex] = dh;
                    }

                    index++;
                    lastIndex += item.TotalPages;
                }
            }
        }

        /// <summary>
        /// Moves to an absolute page. It returns false, leaving the current fields unchanged, when
        /// there is no active setlist or the page lies outside the map.
        /// </summary>
        public bool SetPage(int page)
        {
            lock (_mutex)
            {
                if (_curSetlist != null)
                {
                    int songIndex = GetSongIndex(page);
                    if (songIndex < 0)
                    {
                        return false;
                    }

                    _curSong = _curSetlist.GetSong(songIndex);
                    _curSongIndex = songIndex;
                    _curAbsolutePage = page;
                    _relativePage = _curSetlist.GetRelativePage(page);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Here relativePage is 0-based: for a song whose first absolute page is 3, relativePage 1
        /// sets the absolute page to 4. Only a negative songIndex is rejected.
        /// </summary>
        public bool SetPage(int songIndex, int relativePage)
        {
            lock (_mutex)
            {
                if (_curSetlist != null)
                {
                    if (songIndex < 0)
                    {
                        return false;
                    }

                    _curSong = _curSetlist.GetSong(songIndex);
                    _curSongIndex = songIndex;
                    _curAbsolutePage = _curSetlist.GetFirstPageForSong(songIndex) + relativePage;
                    _relativePage = relativePage;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A page outside the map gives -1, which never equals a valid song index, so it counts as
        /// a song change.
        /// </summary>
        public bool IsSongChange(int page)
        {
            return _curSongIndex != GetSongIndex(page);
        }


        public Setlist OriginalSetlist
        {
            get
            {
                return _origSetlist;
            }
        }

        public Setlist ActiveSetlist
        {
            get
            {
                return _curSetlist;
            }
        }

        public Song CurSong
        {
            get
            {
                return _curSong;
            }
            set
            {
                _curSong = value;
            }
        }

        public int CurSongIndex
        {
            get
            {
                return _curSongIndex;
            }
            set
            {
                _curSongIndex = value;
            }
        }

        public int RelativePageNum
        {
            get
            {
                return _relativePage;
            }
            set
            {
                _relativePage = value;
            }
        }

        public int AbsolutePageNum
        {
            get
            {
                return _curAbsolutePage;
            }
            set
            {
                _curAbsolutePage = value;
            }
        }

        /// <summary>
        /// Returns 0 when there is no active setlist.
        /// </summary>
        public int TotalPages
        {
            get
            {
                lock (_mutex)
                {
                    return _curSetlist != null ? _curSetlist.TotalPages : 0;
                }
            }
        }

        /// <summary>
        /// A file type of 1 is treated as PDF. Returns false when the page map is not built, the
        /// index is negative or the song is null.
        /// </summary>
        public bool IsPdf(int songIndex, int page)
        {
            lock (_mutex)
            {
                if (_pageIndexMap == null || songIndex < 0)
                {
                    return false;
                }

                Song song = _curSetlist.GetSong(songIndex);
                bool isPdf = false;
                if (song != null)
                {
                    isPdf = song.GetFileType(page) == 1;
                }
                return isPdf;
            }
        }

        /// <summary>
        /// Not locked. Returns null for any page outside the array, and for every page before the
        /// list is built.
        /// </summary>
        public DataHolder GetDataHolderForPage(int page)
        {
            if (_showPreferenceList == null || page >= _showPreferenceList.Length || page < 0)
            {
                return null;
            }
            return _showPreferenceList[page];
        }

        /// <summary>
        /// Returns -1 when there is no song for the page, including before the map exists.
        /// </summary>
        public int GetSongIndex(int page)
        {
            lock (_mutex)
            {
                if (_pageIndexMap == null || page >= _pageIndexMap.Length || page < 0)
                {
                    return -1;
                }

                return _pageIndexMap[page];
            }
        }

        public Song GetSong(int songIndex)
        {
            lock (_mutex)
            {
                if (_curSetlist == null)
                {
                    return null;
                }
                return _curSetlist.GetSong(songIndex);
            }
        }

        // Set by DisplayEngine while a setlist loads and on calibration.
        public int StartingSongIndex { get; set; }
        public int StartingPage { get; set; }
        public double ScaleActualDisplayWidth { get; set; }

        public bool IsInitialized => _curSetlist != null;

        /// <summary>
        /// Counts the songs in the ordered clone, which can include the same song more than once.
        /// </summary>
        public int SongCount => _curSetlist != null ? _curSetlist.Songs.Count : 0;

        public int GetFirstAbsPage(int songIndex) => _curSetlist != null ? _curSetlist.GetFirstPageForSong(songIndex) : 0;

        /// <summary>
        /// Goes through TotalPages, so every page counts as out of bounds when there is no active
        /// setlist.
        /// </summary>
        public bool IsPageOutOfBounds(int page) => page < 0 || page >= TotalPages;

        /// <summary>
        /// The absolute page of a 1-based page of the song at songIndex, or -1 when the two do not
        /// map to a page.
        /// </summary>
        public int GetAbsolutePage(int page, int songIndex)
        {
            // Unlike SetPage(int, int), page here is 1-based. Page 1 of a song whose first
            // absolute page is 3 gives 3, while page 0, or a page beyond the song's TotalPages,
            // gives -1.
            Song song = GetSong(songIndex);
            if (song == null || page < 1 || page > song.TotalPages)
                return -1;
            return GetFirstAbsPage(songIndex) + page - 1;
        }

        /// <summary>
        /// An absolute page in the numbering of an adapter; one showing two pages counts pairs.
        /// </summary>
        public int AbsoluteToRelativePage(int absolutePage, bool showTwoPages) => showTwoPages ? absolutePage / 2 : absolutePage;

        /// <summary>
        /// With no active setlist, the absolute page is returned unchanged.
        /// </summary>
        public int AbsolutePageToSongPage(int absolutePage) => _curSetlist != null ? _curSetlist.GetRelativePage(absolutePage) : absolutePage;

        /// <summary>
        /// A null song gives null.
        /// </summary>
        public PageInfo SongPageToPageInfo(int page, Song song) => song?.GetPageInfo(page);

        public void Clear()
        {
            // Runs before the fields are cleared, because ClearDocumentIds reads _curSetlist to
            // find the files.
            ClearDocumentIds();

            lock (_mutex)
            {
                _pageIndexMap = null;
                _curSetlist = null;
                _curSong = null;
                // Set to 0 here, not the -1 the field starts with.
                _curSongIndex = 0;
                _curAbsolutePage = 0;
                _relativePage = 0;

                //clean up previous data holders
                _pageIndexMap = null;
                _showPreferenceList = null;
            }
        }

        /// <summary>
        /// Marks every file of every active song with -3. No PdfLibrary table holds a negative id,
        /// so lookups with it find nothing; no document is disposed here.
        /// </summary>
        public void ClearDocumentIds()
        {
            List<Song> songs = null;
            lock (_mutex)
            {
                if (_curSetlist == null)
                {
                    return;
                }
                // The song list is read under the lock and walked after the lock is released.
                songs = _curSetlist.Songs;
            }

            foreach (var song in songs)
            {
                foreach (var file in song.Files)
                {
                    file.DocumentId = -3;
                }
            }
        }

        //static functions
        public static bool SongHasPdfs(Song song)
        {
            // Returns true as soon as any file of the song is a PDF, and false for a null song.
            if (song == null)
            {
                return false;
            }

            foreach (var file in song.Files)
            {
                if (file.IsPdf == true)
                {
                    return true;
                }
            }
            return false;
        }

        //member functions

        public bool SetlistHasText()
        {
            // Returns true if any song in the active setlist reports text.
            lock (_mutex)
            {
                if (_curSetlist == null)
                {
                    return false;
                }
                foreach (var song in _curSetlist.Songs)
                {
                    if (song.IsText())
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool SetlistHasPdfs()
        {
            lock (_mutex)
            {
                if (_curSetlist == null)
                {
                    return false;
                }
                foreach (var song in _curSetlist.Songs)
                {
                    foreach (var file in song.Files)
                    {
                        if (file.IsPdf)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Looks for a loaded PDF document on a page farther from the current page than the
        /// requested page is, and closes it. first and last start at the two ends of the setlist
        /// and move inward; each step examines whichever end is farther from the current page, with
        /// ties going to last. Example: with current page 10, requested page 12 and 20 pages, page
        /// 0 (distance 10) is examined before page 19 (distance 9).
        /// </summary>
        public bool FindOpenPDFSlot(int page)
        {
            if (_curSetlist == null)
                return false;

            int curDist = Math.Abs(_curAbsolutePage - page);

            SongFile fileToClose = null;
            try
            {
                int first = 0;
                int last = _curSetlist.TotalPages - 1;
                while (first != last)
                {
                    int firstDist = Math.Abs(_curAbsolutePage - first);
                    int lastDist = Math.Abs(_curAbsolutePage - last);

                    // Stops once both ends are no farther away than the requested page, so
                    // documents at least that close stay open.
                    if (firstDist <= curDist && lastDist <= curDist)
                    {
                        return false;
                    }

                    if (firstDist > lastDist)
                    {
                        var songIndex = GetSongIndex(first);
                        var song = _curSetlist.GetSong(songIndex);
                        var pageIndex = first - _curSetlist.GetFirstPageForSong(songIndex);

                        // pageIndex is the page's offset within its song and selects the file that
                        // page shows. Only a PDF with a non-negative id can be closed.
                        SongFile file = song.Pages[pageIndex].File;
                        if (file.IsPdf && file.DocumentId >= 0)
                        {
                            fileToClose = file;
                            break;
                        }
                        else
                        {
                            first++;
                        }
                    }
                    else
                    {
                        var songIndex = GetSongIndex(last);
                        var song = _curSetlist.GetSong(songIndex);
                        var pageIndex = last - _curSetlist.GetFirstPageForSong(songIndex);

                        SongFile file = song.Pages[pageIndex].File;
                        if (file.IsPdf && file.DocumentId >= 0)
                        {
                            fileToClose = file;
                            break;
                        }
                        else
                        {
                            last--;
                        }
                    }
                }

                if (fileToClose != null)
                {
                    // The id is read before ForceClearDocument, which sets this file's DocumentId
                    // to -1.
                    int documentId = fileToClose.DocumentId;
                    PdfLibrary.ForceClearDocument(fileToClose);

                    //clear document ids of any other instances of the same pdf file
                    foreach (var song in _curSetlist.Songs)
                    {
                        foreach (var f in song.Files)
                        {
                            if (f.DocumentId == documentId)
                            {
                                f.DocumentId = -2; //set to an invalid id
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
            }

            // Returns true only when a file was chosen. Exceptions thrown during the search are
            // caught and ignored.
            return fileToClose != null;
        }

        /// <summary>
        /// Replaces this controller's per-page holders with new DataHolder copies of other's, one
        /// per page. other must already have built its list, and _pageIndexMap is left unchanged.
        /// </summary>
        public void CopyDataHolders(SetlistController other)
        {
            DataHolder[] temp = new DataHolder[other._showPreferenceList.Length];
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = new DataHolder(other._showPreferenceList[i]);
            }
            _showPreferenceList = temp;
        }
    }
}
