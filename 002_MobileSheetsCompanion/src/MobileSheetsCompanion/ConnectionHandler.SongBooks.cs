using System.IO;
using System.Threading.Tasks;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    /// <summary>The song-book work the main window hands its connection: a local copy of a book, a book's export to a file.</summary>
    public static class ConnectionHandlerSongBooks
    {
        extension(ConnectionHandler? handler)
        {
            /// <summary>Adds a local (not crowdsourced) copy of the book to the main window's song books.</summary>
            public void CreateCopyToBook(long bookId, MainWindow mainWindow)
            {
                SongBook? source = mainWindow.songBooks.Get(bookId);
                if (source == null)
                    return;
                mainWindow.songBooks.Add(new SongBook { Title = source.Title, Songs = new(source.Songs) });
                mainWindow.RefreshSongBooks();
            }

            /// <summary>An unstarted task writing the book to its file in CoreConfig.ExportPath; true when written, false when the folder can't be written.</summary>
            public Task<bool> ExportSongsInBook(SongBook? book, int options, MainWindow mainWindow)
            {
                return new Task<bool>(() =>
                {
                    if (book == null)
                        return false;
                    var exported = new SongBook { Title = book.Title, IsCrowdsourced = book.IsCrowdsourced };
                    if ((options & ExportSongBookDialog.OPTION_SONG_LIST) != 0)
                        exported.Songs = new(book.Songs);
                    try
                    {
                        Directory.CreateDirectory(CoreConfig.ExportPath);
                        System.IO.File.WriteAllText(Path.Combine(CoreConfig.ExportPath, book.Title + ".json"), exported.Write());
                        return true;
                    }
                    catch (System.Exception exception) when (exception is IOException or System.UnauthorizedAccessException)
                    {
                        return false;
                    }
                });
            }
        }
    }
}
