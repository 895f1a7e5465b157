// Stand-in for the cloud service song books are published to (sign-in, then upload of the book): no such service can
// be had here, so a published book is kept as books/<title>.json in the folder MOBILESHEETS_SONGBOOK_FOLDER names, in
// the song-book file format (Title, Songs) the online song-book source downloads; stubs/UpdateServer serves that folder.
using System.Text.Json;

namespace SongBookCloud;

public static class PublishService
{
    /// <summary>Stores the book; false when no folder is set or the book can't be written.</summary>
    public static async Task<bool> Publish(string title, IReadOnlyList<string> songs, CancellationToken cancelToken)
    {
        string? folder = Environment.GetEnvironmentVariable("MOBILESHEETS_SONGBOOK_FOLDER");
        if (string.IsNullOrEmpty(folder))
            return false;
        try
        {
            string books = Path.Combine(folder, "books");
            Directory.CreateDirectory(books);
            await File.WriteAllTextAsync(Path.Combine(books, title + ".json"), JsonSerializer.Serialize(new { Title = title, Songs = songs }), cancelToken);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
