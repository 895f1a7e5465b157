using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace MobileSheetsPro;

/// <summary>A song book: a named list of the library's songs. IsCrowdsourced marks one taken from the online source.</summary>
public class SongBook
{
    public long ID { get; set; }
    public string Title { get; set; } = "";
    public bool IsCrowdsourced { get; set; }
    public List<string> Songs { get; set; } = new List<string>();

    public override string ToString() => Title;

    /// <summary>Reads a song book file (the book's title and song titles, as Write puts them).</summary>
    public static SongBook Read(string json) => JsonSerializer.Deserialize<SongBook>(json) ?? throw new InvalidDataException();

    public string Write() => JsonSerializer.Serialize(this);
}

/// <summary>The song books the main window lists, found by ID.</summary>
public class SongBookList
{
    public List<SongBook> Books { get; } = new List<SongBook>();

    public SongBook? Get(long id) => Books.FirstOrDefault(book => book.ID == id);

    public SongBook Add(SongBook book)
    {
        book.ID = Books.Count == 0 ? 1 : Books.Max(b => b.ID) + 1;
        Books.Add(book);
        return book;
    }
}
