namespace MobileSheetsPro;

/// <summary>
/// The song's pages: one PageInfo per displayed page, each pointing at the file it comes from.
/// </summary>
public partial class Song
{
    public List<PageInfo> Pages { get; private set; } = new List<PageInfo>();

    /// <summary>
    /// Setting it trims the page list to a smaller document, or adds pages of the last file.
    /// </summary>
    public int TotalPages
    {
        get => Pages.Count;
        set
        {
            while (Pages.Count > value && RemovePage()) { }
            while (Pages.Count < value && Files.Count > 0) AddPage(Files[Files.Count - 1]);
        }
    }

    public PageInfo StartPage => GetPageInfo(0);

    /// <summary>
    /// The path of a song's placeholder file, which is no file on disk.
    /// </summary>
    public const string DefaultFile = "";

    /// <summary>
    /// The text formatting layer among the song's page annotations, if one was added.
    /// </summary>
    public TextAnnotationLayer GetTextFormattingLayer()
    {
        return Pages.Where(p => p.Annotations != null).SelectMany(p => p.Annotations.Layers).OfType<TextAnnotationLayer>().FirstOrDefault();
    }

    partial void AddFilePages(SongFile file)
    {
        for (int i = 0; i < file.NumPages; i++)
            AddPage(file);
    }

    partial void ClonePages(Song other, bool deep)
    {
        Pages = other.Pages.Select(p => new PageInfo(p, deep)).ToList();
    }

    partial void ClearPages()
    {
        Pages.Clear();
    }

    /// <summary>Adds a page at the end, taken from the given file.</summary>
    public PageInfo AddPage(SongFile file)
    {
        var info = new PageInfo(Pages.Count, Pages.Count);
        info.File = file;
        info.FileIndex = Files.IndexOf(file);
        Pages.Add(info);
        return info;
    }

    /// <summary>Removes the last page; false when there is none.</summary>
    public bool RemovePage()
    {
        if (Pages.Count == 0)
            return false;
        Pages.RemoveAt(Pages.Count - 1);
        return true;
    }

    public PageInfo GetPageInfo(int page)
    {
        return page >= 0 && page < Pages.Count ? Pages[page] : null;
    }

    public SongFile GetFileForPage(int page) => GetPageInfo(page)?.File;

    public string GetFilePath(int page) => GetFileForPage(page)?.Path ?? "";

    public int GetFileType(int page) => GetFileForPage(page)?.FileType ?? FilePath.FILE_TYPE_INVALID;

    /// <summary>The index of the file's first page in the song, or -1.</summary>
    public int GetStartingPage(SongFile file)
    {
        for (int i = 0; i < Pages.Count; i++)
        {
            if (Pages[i].File == file)
                return i;
        }
        return -1;
    }

    /// <summary>A song page as a page of the whole setlist, given the setlist page the song starts on.</summary>
    public static int CalculateAbsolutePage(int firstAbsolutePage, int relativePage)
    {
        return firstAbsolutePage + relativePage;
    }

    /// <summary>Rebuilds the page list from the files' page counts.</summary>
    public void RecalculateTotalPages()
    {
        Pages.Clear();
        foreach (var file in Files)
            AddFilePages(file);
    }

    /// <summary>Drops the annotations of every page, to be read again when the song is next shown.</summary>
    public void CleanupAnnotations()
    {
        foreach (var page in Pages)
            page.Annotations = null;
    }

    /// <summary>Puts the bookmark on the page it names; false when the song has no such page.</summary>
    public bool AddBookmark(Bookmark bookmark)
    {
        var page = GetPageInfo(bookmark.PageNum);
        if (page == null)
            return false;
        page.Bookmark = bookmark;
        return true;
    }
}
