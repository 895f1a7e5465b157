using System.Collections.Generic;
using IronPdf;

namespace MobileSheetsPro;

/// <summary>
/// The library groups to give a song, gathered from its files' metadata (a PDF's document
/// information, a ChordPro file's directives) before the song is saved.
/// </summary>
public class GroupAddList
{
    public List<Key> Keys { get; } = new List<Key>();
    public List<Album> Albums { get; } = new List<Album>();
    public List<Artist> Artists { get; } = new List<Artist>();
    public List<Composer> Composers { get; } = new List<Composer>();
    public List<Year> Years { get; } = new List<Year>();
    public List<Signature> Signatures { get; } = new List<Signature>();
    public List<Collection> Collections { get; } = new List<Collection>();
    public List<Setlist> Setlists { get; } = new List<Setlist>();
    public List<Genre> Genres { get; } = new List<Genre>();
    public List<CustomGroup> CustomGroups { get; } = new List<CustomGroup>();
    public List<SourceType> SourceTypes { get; } = new List<SourceType>();

    public GroupAddList()
    {
    }

    /// <summary>
    /// Starts from the groups the song already has.
    /// </summary>
    public GroupAddList(Song song)
    {
        Keys.AddRange(song.Keys);
        Albums.AddRange(song.Albums);
        Artists.AddRange(song.Artists);
        Composers.AddRange(song.Composers);
        Years.AddRange(song.Years);
        Signatures.AddRange(song.Signatures);
        Collections.AddRange(song.Collections);
        Setlists.AddRange(song.Setlists);
        Genres.AddRange(song.Genres);
        CustomGroups.AddRange(song.CustomGroups);
        SourceTypes.AddRange(song.SourceTypes);
    }

    public bool IsEmpty =>
        Keys.Count == 0 && Albums.Count == 0 && Artists.Count == 0 && Composers.Count == 0 && Years.Count == 0 &&
        Signatures.Count == 0 && Collections.Count == 0 && Setlists.Count == 0 && Genres.Count == 0 &&
        CustomGroups.Count == 0 && SourceTypes.Count == 0;

    /// <summary>
    /// Adds the other list's groups that this one lacks.
    /// </summary>
    /// <summary>Takes the groups entered in the manager's boxes (after its GenerateItems).</summary>
    public void SetGroups(GroupListManager manager)
    {
        Keys.Clear(); Keys.AddRange(manager.Keys);
        Albums.Clear(); Albums.AddRange(manager.Albums);
        Artists.Clear(); Artists.AddRange(manager.Artists);
        Composers.Clear(); Composers.AddRange(manager.Composers);
        Years.Clear(); Years.AddRange(manager.Years);
        Signatures.Clear(); Signatures.AddRange(manager.Signatures);
        Collections.Clear(); Collections.AddRange(manager.Collections);
        Setlists.Clear(); Setlists.AddRange(manager.Setlists);
        Genres.Clear(); Genres.AddRange(manager.Genres);
        CustomGroups.Clear(); CustomGroups.AddRange(manager.CustomGroups);
        SourceTypes.Clear(); SourceTypes.AddRange(manager.SourceTypes);
    }

    public void Add(GroupAddList other)
    {
        AddMissing(other.Keys, Keys);
        AddMissing(other.Albums, Albums);
        AddMissing(other.Artists, Artists);
        AddMissing(other.Composers, Composers);
        AddMissing(other.Years, Years);
        AddMissing(other.Signatures, Signatures);
        AddMissing(other.Collections, Collections);
        AddMissing(other.Setlists, Setlists);
        AddMissing(other.Genres, Genres);
        AddMissing(other.CustomGroups, CustomGroups);
        AddMissing(other.SourceTypes, SourceTypes);
    }

    private static void AddMissing<T>(List<T> from, List<T> to)
    {
        foreach (T item in from)
        {
            if (!to.Contains(item))
                to.Add(item);
        }
    }

    /// <summary>
    /// The document information entries of a PDF (Title, Author, Keywords, TotalTime, ...); empty
    /// when there is no document.
    /// </summary>
    public static Dictionary<string, string> GenerateMapFromDocument(PdfDocument doc)
    {
        if (doc == null)
            return new Dictionary<string, string>();
        return doc.MetaData.GetMetaDataDictionary();
    }

    /// <summary>
    /// Takes a document's metadata into the song: the author as artist, the keywords and the total
    /// time. Keywords and time replace the song's own only when it has none, or when overwrite is
    /// set.
    /// </summary>
    public void AddFieldsFromMap(LibraryDataManager ldm, Song song, Dictionary<string, string> map, bool overwrite = false)
    {
        string author = map.Get("Author");
        if (!string.IsNullOrWhiteSpace(author))
            ldm.CheckNewGroup(Artist._dbList, author.Trim(), 2, Artists);

        string keywords = map.Get("Keywords");
        if (!string.IsNullOrWhiteSpace(keywords) && (overwrite || string.IsNullOrEmpty(song.Keywords)))
            song.Keywords = keywords.Trim();

        string time = map.Get("TotalTime");
        if (!string.IsNullOrWhiteSpace(time) && (overwrite || song.Duration == 0))
        {
            int seconds = TimeUtils.ConvertDurationToSeconds(time);
            if (seconds >= 0)
                song.Duration = seconds;
        }
    }
}
