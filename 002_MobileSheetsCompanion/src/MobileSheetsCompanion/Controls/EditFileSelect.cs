using Avalonia.Controls;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Controls;

/// <summary>
/// The main view's file selector for reparsing a song's file (reparseEditFileSelect): lists the song's files,
/// all of them or only those of the type asked for, with the file to reparse selected.
/// </summary>
public class EditFileSelect : ListBox
{
    protected override Type StyleKeyOverride => typeof(ListBox);

    public bool ShowAllFileTypes { get; set; }
    public bool HasProperSelection { get; set; }

    /// <summary>Lists the song's files and selects the one at fileIndex; false when there is no such file.</summary>
    public Task<bool> Populate(int fileType, Song song, int fileIndex, ConnectionHandler handler, Window owner)
    {
        List<SongFile> files = song.Files.FindAll(file => ShowAllFileTypes || file.FileType == fileType);
        ItemsSource = files.ConvertAll(file => file.Name);
        bool proper = fileIndex >= 0 && fileIndex < song.Files.Count && files.Contains(song.Files[fileIndex]);
        SelectedIndex = proper ? files.IndexOf(song.Files[fileIndex]) : -1;
        return Task.FromResult(proper);
    }
}
