/*
 * Holds one library song's table values along with the groups, files, audio files and loaded
 * settings attached to it, and keeps its page list in step with its files through the partial page
 * methods that Song.Pages.cs fills in. The long constructor fills the scalar fields for database
 * loading, and the Add methods attach groups while skipping nulls and repeats. A file change that
 * shifts existing files rebuilds every page, so page numbers and file indexes follow the new
 * order. Clone copies a song for separate editing, and ClearData drops what was loaded on demand
 * so it can be read again.
 */
using System.Globalization;

namespace MobileSheetsPro;

/// <summary>
/// A song of the library: its fields, the groups it belongs to, its files and audio files, and
/// the settings loaded with it. The page list lives in Song.Pages.cs.
/// </summary>
public partial class Song : SortableBase
{
    /// <summary>
    /// Stays -1 until an id is assigned, as the db-loading constructor and Clone do.
    /// </summary>
    private int _id = -1;
    private string _title = "";

    public List<Album> Albums { get; set; } = new List<Album>();
    public List<Artist> Artists { get; set; } = new List<Artist>();
    public List<Genre> Genres { get; set; } = new List<Genre>();
    public List<Composer> Composers { get; set; } = new List<Composer>();
    public List<CustomGroup> CustomGroups { get; set; } = new List<CustomGroup>();
    public List<Key> Keys { get; set; } = new List<Key>();
    public List<Signature> Signatures { get; set; } = new List<Signature>();
    public List<SourceType> SourceTypes { get; set; } = new List<SourceType>();
    public List<Year> Years { get; set; } = new List<Year>();
    public List<Collection> Collections { get; set; } = new List<Collection>();
    /// <summary>
    /// Within this class, only AddSetlist and Clone change it. A setlist that holds the song twice
    /// still appears here once, because AddGroup skips repeats.
    /// </summary>
    public List<Setlist> Setlists { get; private set; } = new List<Setlist>();

    public List<SongFile> Files { get; set; } = new List<SongFile>();
    public List<AudioFile> AudioFiles { get; set; } = new List<AudioFile>();
    public List<int> Tempos { get; set; } = new List<int>();
    public List<Link> Links { get; set; } = new List<Link>();
    public List<SmartButton> SmartButtons { get; set; } = new List<SmartButton>();
    public List<MidiCommand> MidiCommands { get; set; } = new List<MidiCommand>();
    public MetronomeSettings MetronomeSettings { get; set; }
    public AutoScrollSettings ScrollSettings { get; set; }
    public SongDisplaySettings DisplaySettings { get; set; }
    public SongNotes Notes { get; set; }

    public string CustomSortTitle { get; set; } = "";
    public string Custom { get; set; } = "";
    public string Custom2 { get; set; } = "";
    public string Keywords { get; set; } = "";
    public int Rating { get; set; }
    public int Difficulty { get; set; }
    /// <summary>Length in seconds.</summary>
    public int Duration { get; set; }
    public long DateCreated { get; set; }
    public long LastModified { get; set; }
    public int SongId { get; set; }
    public int OrientationLock { get; set; }
    public bool Sharpen { get; set; }
    public int SharpenLevel { get; set; }
    public bool AutoStartAudio { get; set; }
    public double VerticalScrollZoom { get; set; } = 1;
    public double TempVerticalScrollZoom { get; set; } = 1;
    public int CustomTextSheetMusicSetting { get; set; } = -1;
    public bool TableValuesInitialized { get; set; }
    public bool Loaded { get; set; }
    public bool Selected { get; set; }

    public Song()
    {
    }

    /// <summary>
    /// For db loading: the song table's values in the order DatabaseManager.ReadSongs reads them.
    /// </summary>
    public Song(int id, string title, string customSortTitle, int difficulty, string keywords, string custom,
        string custom2, int rating, long dateCreated, long lastModified, int orientationLock, int duration, int songId)
    {
        // A null text column falls back to an empty string, so string code such as
        // GetNonSortableValue's Length check needs no null test.
        _id = id;
        _title = title;
        CustomSortTitle = customSortTitle ?? "";
        Difficulty = difficulty;
        Keywords = keywords ?? "";
        Custom = custom ?? "";
        Custom2 = custom2 ?? "";
        Rating = rating;
        DateCreated = dateCreated;
        LastModified = lastModified;
        OrientationLock = orientationLock;
        Duration = duration;
        SongId = songId;
    }

    public int Id
    {
        get => _id;
        set => _id = value;
    }

    /// <summary>
    /// ID and Name are read-only aliases of Id and Title.
    /// </summary>
    public int ID => _id;

    public string Title
    {
        get => _title;
        set => _title = value ?? "";
    }

    public string Name => _title;

    /// <summary>
    /// A non-empty custom sort title wins. Title "The Rose" with custom sort title "Rose, The"
    /// gives "Rose, The"; with an empty custom sort title it gives "The Rose".
    /// </summary>
    public override string GetNonSortableValue()
    {
        return CustomSortTitle.Length > 0 ? CustomSortTitle : _title;
    }

    /// <summary>Forgets the cached key so the next GenerateSortableValue rebuilds it.</summary>
    public void ResetSortableValue()
    {
        ClearSortableValue();
    }

    public void SetSongData(int duration, float autoScrollSpeed, bool sharpen, int sharpenLevel)
    {
        Duration = duration;
        Sharpen = sharpen;
        SharpenLevel = sharpenLevel;
    }

    /// <summary>
    /// Files of the song that name the same tablet file (one file used by several of its entries) share the copy
    /// already fetched: an entry not yet transferred takes the local path of the one that arrived.
    /// </summary>
    public void CheckForMultiFileFiles()
    {
        // Locks the list so other code that locks the same Files instance cannot change it during
        // the loop. Only the file objects' fields change here, never the list, so the foreach
        // stays valid.
        lock (Files)
        {
            foreach (SongFile file in Files)
            {
                if (file.TransferComplete)
                    continue;
                // Example: file A has AndroidPath "/a.pdf", is complete, and has local path
                // "C:\t\a.pdf". File B has the same AndroidPath and is not complete. B takes A's
                // local path and is then marked complete.
                SongFile? arrived = Files.Find(other => other.TransferComplete && other.AndroidPath == file.AndroidPath);
                if (arrived != null)
                {
                    file.LocalPath = arrived.LocalPath;
                    file.TransferComplete = true;
                }
            }
        }
    }

    public void AddAlbum(Album album) => AddGroup(Albums, album);
    public void AddArtist(Artist artist) => AddGroup(Artists, artist);
    public void AddGenre(Genre genre) => AddGroup(Genres, genre);
    public void AddComposer(Composer composer) => AddGroup(Composers, composer);
    public void AddCustomGroup(CustomGroup group) => AddGroup(CustomGroups, group);
    public void AddKey(Key key) => AddGroup(Keys, key);
    public void AddSignature(Signature signature) => AddGroup(Signatures, signature);
    public void AddSourceType(SourceType type) => AddGroup(SourceTypes, type);
    public void AddYear(Year year) => AddGroup(Years, year);
    public void AddCollection(Collection collection) => AddGroup(Collections, collection);
    public void AddSetlist(Setlist setlist) => AddGroup(Setlists, setlist);

    /// <summary>
    /// Each returns false when the group is not in the list. Only the first match is removed.
    /// </summary>
    public bool RemoveAlbum(Album album) => Albums.Remove(album);
    public bool RemoveArtist(Artist artist) => Artists.Remove(artist);
    public bool RemoveGenre(Genre genre) => Genres.Remove(genre);
    public bool RemoveComposer(Composer composer) => Composers.Remove(composer);
    public bool RemoveCustomGroup(CustomGroup group) => CustomGroups.Remove(group);
    public bool RemoveKey(Key key) => Keys.Remove(key);
    public bool RemoveSignature(Signature signature) => Signatures.Remove(signature);
    public bool RemoveSourceType(SourceType type) => SourceTypes.Remove(type);
    public bool RemoveYear(Year year) => Years.Remove(year);
    public bool RemoveCollection(Collection collection) => Collections.Remove(collection);

    /// <summary>
    /// Each stores a copy of the given list, so later changes to the caller's list do not reach the
    /// song. Null becomes an empty list.
    /// </summary>
    public void SetAlbums(List<Album> list) => Albums = new List<Album>(list ?? new List<Album>());
    public void SetArtists(List<Artist> list) => Artists = new List<Artist>(list ?? new List<Artist>());
    public void SetGenres(List<Genre> list) => Genres = new List<Genre>(list ?? new List<Genre>());
    public void SetComposers(List<Composer> list) => Composers = new List<Composer>(list ?? new List<Composer>());
    public void SetCustomGroups(List<CustomGroup> list) => CustomGroups = new List<CustomGroup>(list ?? new List<CustomGroup>());
    public void SetKeys(List<Key> list) => Keys = new List<Key>(list ?? new List<Key>());
    public void SetSignatures(List<Signature> list) => Signatures = new List<Signature>(list ?? new List<Signature>());
    public void SetSourceTypes(List<SourceType> list) => SourceTypes = new List<SourceType>(list ?? new List<SourceType>());
    public void SetYears(List<Year> list) => Years = new List<Year>(list ?? new List<Year>());
    public void SetCollections(List<Collection> list) => Collections = new List<Collection>(list ?? new List<Collection>());

    /// <summary>
    /// Contains uses the group's equality, so a group equal to one already listed is skipped. Null
    /// is ignored as well.
    /// </summary>
    private static void AddGroup<T>(List<T> list, T group) where T : SongGroup
    {
        if (group != null && !list.Contains(group))
            list.Add(group);
    }

    /// <summary>The groups' names joined with ", ", as the library lists show them.</summary>
    private static string Join<T>(List<T> list) where T : SongGroup
    {
        // Names appear in list order, and an empty list gives an empty string.
        return string.Join(", ", list.Select(g => g.GetNonSortableValue()));
    }

    public string AlbumsStr => Join(Albums);
    public string ArtistsStr => Join(Artists);
    public string GenresStr => Join(Genres);
    public string ComposersStr => Join(Composers);
    public string CustomGroupsStr => Join(CustomGroups);
    public string KeysStr => Join(Keys);
    public string SignaturesStr => Join(Signatures);
    public string SourceTypesStr => Join(SourceTypes);
    public string YearsStr => Join(Years);
    public string CollectionsStr => Join(Collections);

    /// <summary>
    /// Tempos 120 and 96 give "120, 96".
    /// </summary>
    public string TemposStr => string.Join(", ", Tempos);

    public string DurationStr => GetDurationAsString();

    public string GetDurationAsString()
    {
        return TimeUtils.GetDurationAsString(Duration);
    }

    public string GetFormattedDateCreated(string format) => TimeUtils.GetFormattedString(format, DateCreated);

    public string GetFormattedLastModified(string format) => TimeUtils.GetFormattedString(format, LastModified);

    public string DateCreatedStr => GetFormattedDateCreated("");

    public string LastModifiedStr => GetFormattedLastModified("");

    /// <summary>The files' names, one per line.</summary>
    public string FileString => string.Join(Environment.NewLine, Files.Select(f => f.Name));

    /// <summary>The song's first file, or null when it has none.</summary>
    public SongFile? File => Files.Count > 0 ? Files[0] : null;

    /// <summary>The image chosen as the song's thumbnail ("text" for the text-only one).</summary>
    public string ThumbnailImage { get; set; } = "";

    /// <summary>Puts the file at the index given; the pages are built again from the files.</summary>
    public void AddFile(SongFile file, int index, bool addPages)
    {
        // The index is clamped into 0..Count. With two files, index 5 appends at position 2 and
        // index -1 inserts at 0.
        Files.Insert(Math.Clamp(index, 0, Files.Count), file);
        // Pages are rebuilt from every file rather than inserted, because AddPage numbers each
        // page by its position and records its file's index in Files. Inserting a file shifts the
        // files after it, and their pages would otherwise keep old numbers and file indexes.
        ClearPages();
        foreach (var songFile in Files)
            AddFilePages(songFile);
    }

    /// <summary>The song's files were received anew: the pages drawn from the old ones are dropped.</summary>
    public void TransferData(PageViewDataCache cache)
    {
        // Only the cached bitmaps for this song are dropped; the Files list is left as it is.
        cache.ClearBitmapsForSong(this);
    }

    /// <summary>Takes the file at the index out of the song, with its pages.</summary>
    public void RemoveFile(int index)
    {
        // RemoveAt throws ArgumentOutOfRangeException for an index outside the list. The rebuild
        // below then renumbers the remaining pages the same way AddFile does.
        Files.RemoveAt(index);
        ClearPages();
        foreach (var songFile in Files)
            AddFilePages(songFile);
    }

    public void AddFile(SongFile file, bool addPages)
    {
        // Appending shifts no earlier file, so the new file's pages can be added at the end
        // without rebuilding the rest.
        Files.Add(file);
        if (addPages)
            AddFilePages(file);
    }

    // The page list's part (Song.Pages.cs) fills these in.
    partial void AddFilePages(SongFile file);
    partial void ClonePages(Song other, bool deep);
    partial void ClearPages();

    /// <summary>True when the song's first file is a text, ChordPro or ABC file.</summary>
    public bool IsText()
    {
        // Only the first file decides. If the first file is not text-based and the second is a
        // text file, this gives false, while HasTextPage gives true.
        return Files.Count > 0 && Files[0].IsTextBased;
    }

    public bool IsAbc => Files.Count > 0 && Files[0].IsAbc;

    public bool HasTextPage => Files.Any(f => f.IsTextBased);

    /// <summary>
    /// Copies the other song's fields, groups, files and settings into this one. With deep set,
    /// the files are copied too; otherwise both songs share them.
    /// </summary>
    public void Clone(Song other, bool deep)
    {
        _id = other._id;
        _title = other._title;
        CustomSortTitle = other.CustomSortTitle;
        Custom = other.Custom;
        Custom2 = other.Custom2;
        Keywords = other.Keywords;
        Rating = other.Rating;
        Difficulty = other.Difficulty;
        Duration = other.Duration;
        DateCreated = other.DateCreated;
        LastModified = other.LastModified;
        SongId = other.SongId;
        OrientationLock = other.OrientationLock;
        Sharpen = other.Sharpen;
        SharpenLevel = other.SharpenLevel;
        AutoStartAudio = other.AutoStartAudio;
        VerticalScrollZoom = other.VerticalScrollZoom;
        TableValuesInitialized = other.TableValuesInitialized;
        // Each list is a new list holding the same group objects, so adding or removing groups on
        // the copy leaves the other song's lists unchanged.
        Albums = new List<Album>(other.Albums);
        Artists = new List<Artist>(other.Artists);
        Genres = new List<Genre>(other.Genres);
        Composers = new List<Composer>(other.Composers);
        CustomGroups = new List<CustomGroup>(other.CustomGroups);
        Keys = new List<Key>(other.Keys);
        Signatures = new List<Signature>(other.Signatures);
        SourceTypes = new List<SourceType>(other.SourceTypes);
        Years = new List<Year>(other.Years);
        Collections = new List<Collection>(other.Collections);
        Setlists = new List<Setlist>(other.Setlists);
        // With deep set, each file and audio file is copied through its copy constructor.
        // Otherwise both songs hold the same file objects, and a change to one file's fields shows
        // in both.
        Files = deep ? other.Files.Select(f => new SongFile(f)).ToList() : new List<SongFile>(other.Files);
        AudioFiles = deep ? other.AudioFiles.Select(f => new AudioFile(f)).ToList() : new List<AudioFile>(other.AudioFiles);
        Tempos = new List<int>(other.Tempos);
        Links = new List<Link>(other.Links);
        SmartButtons = new List<SmartButton>(other.SmartButtons);
        MidiCommands = new List<MidiCommand>(other.MidiCommands);
        // Settings and notes are shared by reference in both modes, not copied.
        MetronomeSettings = other.MetronomeSettings;
        ScrollSettings = other.ScrollSettings;
        DisplaySettings = other.DisplaySettings;
        Notes = other.Notes;
        // Pages are copied after the files, and GenerateSortableValue runs last, once every copied
        // field is in place.
        ClonePages(other, deep);
        GenerateSortableValue();
    }

    /// <summary>
    /// Drops the details loaded on demand (pages, links, buttons, settings) so the next
    /// InitializeSong reads them again.
    /// </summary>
    public void ClearData()
    {
        foreach (var file in Files)
            file.ClearData();
        // Pages go along with the other on-demand data, while files, audio files and groups stay
        // in place.
        ClearPages();
        Links.Clear();
        SmartButtons.Clear();
        MidiCommands.Clear();
        MetronomeSettings = null;
        ScrollSettings = null;
        DisplaySettings = null;
        Notes = null;
        // Both flags go false together with the data they describe.
        TableValuesInitialized = false;
        Loaded = false;
    }

    public override string ToString()
    {
        return _title;
    }
}
