namespace MobileSheetsPro;

// CommonUtils members that open files through FileManager, built with it.
public static partial class CommonUtils
{
    /// <summary>
    /// Adds the file at path to the song with all its pages; false when the file is missing, its
    /// type is not known or its pages can't be counted.
    /// </summary>
    public static async Task<bool> CreateSongFile(Song song, string password, string path, bool fromTablet)
    {
        int type = FilePath.DetermineFileType(path);
        if (type == FilePath.FILE_TYPE_INVALID || !System.IO.File.Exists(path))
            return false;
        var file = new SongFile(path, FilePath.FILE_SOURCE_INTERNAL, type, "1", 1, 0, 0, 0) { Password = password ?? "", LocalPath = path, IsFromTablet = false };
        int numPages = await new FileManager().GetNumOfPages(song, file);
        if (numPages <= 0)
            return false;
        file.SetPageOrder("1-" + numPages);
        file.NumOfSourceFilePages = numPages;
        song.AddFile(file, true);
        return true;
    }
}
