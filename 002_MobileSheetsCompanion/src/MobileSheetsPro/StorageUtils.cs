using Avalonia.Controls;

namespace MobileSheetsPro;

/// <summary>
/// Writing received files to disk and putting a new file in place of a song's file.
/// </summary>
public static class StorageUtils
{
    /// <summary>
    /// Copies length bytes from the stream into the file, through the buffer given.
    /// </summary>
    public static void WriteBytesToFile(byte[] buffer, long length, File file, System.IO.Stream input)
    {
        using var output = new System.IO.FileStream(file.Path, System.IO.FileMode.Create);
        long remaining = length;
        while (remaining > 0)
        {
            int read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, remaining));
            if (read <= 0)
                break;
            output.Write(buffer, 0, read);
            remaining -= read;
        }
    }

    /// <summary>
    /// The number of pages of a PDF, or 0 when it can't be opened.
    /// </summary>
    public static int GetNumPages(string path, string password)
    {
        bool encrypted = false;
        int handle = PdfLibrary.LoadPdf(path, ref encrypted, password, false);
        if (handle < 0)
            return 0;
        int count = PdfLibrary.GetPdfPageCount(handle);
        PdfLibrary.ClearDocument(handle);
        return count;
    }

    /// <summary>
    /// Puts the local file newFile in place of the song's file, stored on the tablet at dstPath:
    /// size, time, hash and page count are taken from the new file (the page order keeps its
    /// pages when the count is unchanged), and the song's files are written to the library.
    /// </summary>
    public static Task<bool> SwapFileForSong(Window? owner, Song song, LibraryDataManager ldm, SongFile file, int pageCount, string newFile, string dstPath, bool autoCrop)
    {
        if (!System.IO.File.Exists(newFile))
            return Task.FromResult(false);
        var info = new System.IO.FileInfo(newFile);
        int oldCount = file.NumOfSourceFilePages > 0 ? file.NumOfSourceFilePages : file.NumPages;
        file.LocalPath = newFile;
        file.AndroidPath = dstPath;
        file.FileSize = info.Length;
        file.LastModified = new File(newFile).LastModified;
        file.Hash = FileUtils.Hash(newFile);
        if (pageCount > 0 && pageCount != oldCount)
        {
            file.NumOfSourceFilePages = pageCount;
            file.SetPageOrder(pageCount > 1 ? "1-" + pageCount : "1");
        }
        song.RecalculateTotalPages();
        ldm.UpdateSongFiles(song, false, true);
        return Task.FromResult(true);
    }
}
