using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs;

/// <summary>
/// Lists the songs of a .msb backup and unpacks them all, through ExtractProgress, into one folder
/// per song.
/// </summary>
/// <remarks>
/// A backup starts with an index; numbers are big-endian and strings are a 2-byte length and
/// UTF-8 bytes, as on the tablet connection:
/// int version code (BackupDialog.BACKUP_VERSION_*_CODE), long BackupDialog.MAGIC_KEY, int song
/// count; per song its title, int file count and each file's tablet path, int audio count and
/// each audio path, and long offset of its first file entry; then int count of relocated files and
/// per file its path and long offset. After the index come the entries ExtractProgress reads: per
/// song each file as a long size and its bytes, followed by its audio files the same way.
/// </remarks>
public partial class BackupExtractor : Window
{
    private readonly string path;
    private readonly List<Song> songs = new List<Song>();
    private readonly Dictionary<Song, long> offsets = new Dictionary<Song, long>();
    private readonly Dictionary<string, long> relocatedOffsets = new Dictionary<string, long>();
    private string? error;

    public BackupExtractor()
    {
        InitializeComponent();
        path = "";
    }

    public BackupExtractor(string path)
    {
        InitializeComponent();
        this.path = path;
        txtFile.Text = path;
        txtOutput.Text = Path.Combine(Path.GetDirectoryName(path) ?? "", Path.GetFileNameWithoutExtension(path));
        try
        {
            using FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            ReadIndex(stream);
            songList.ItemsSource = songs.Select(song => song.Title).ToList();
        }
        catch (Exception ex)
        {
            error = ex.Message;
            btnExtractAll.IsEnabled = false;
        }
        Loaded += OnLoaded;
    }

    private async void OnLoaded(object? sender, RoutedEventArgs e)
    {
        Loaded -= OnLoaded;
        // A file that is not a backup, or is cut short, is reported and nothing is unpacked.
        if (error != null)
        {
            await CommonUtils.ShowDialog(this, StringLoader.Get(StrConstants.ErrorFileExtractionDetails, error),
                StringLoader.Get(StrConstants.ErrorFileExtraction));
            Close();
        }
    }

    private void ReadIndex(Stream stream)
    {
        int version = ReadInt(stream);
        if (version < BackupDialog.BACKUP_VERSION_1_CODE || version > BackupDialog.BACKUP_VERSION_6_CODE
            || ReadLong(stream) != BackupDialog.MAGIC_KEY)
        {
            throw new InvalidDataException(path);
        }
        int songCount = ReadInt(stream);
        for (int i = 0; i < songCount; i++)
        {
            Song song = new Song { Title = ReadString(stream) };
            int fileCount = ReadInt(stream);
            for (int f = 0; f < fileCount; f++)
            {
                song.Files.Add(new SongFile(ReadString(stream), 0, 0, "", 0, 0, -1, -1));
            }
            int audioCount = ReadInt(stream);
            for (int a = 0; a < audioCount; a++)
            {
                string audioPath = ReadString(stream);
                song.AudioFiles.Add(new AudioFile(-1, CommonUtils.GetFileName(audioPath), audioPath, 0, 0, 0, 0, 0, 0, 1.0, "", 0, 1.0, 0));
            }
            offsets[song] = ReadLong(stream);
            songs.Add(song);
        }
        int relocatedCount = ReadInt(stream);
        for (int i = 0; i < relocatedCount; i++)
        {
            relocatedOffsets[ReadString(stream)] = ReadLong(stream);
        }
    }

    private static byte[] ReadExactly(Stream stream, int count)
    {
        byte[] bytes = new byte[count];
        stream.ReadExactly(bytes, 0, count);
        return bytes;
    }

    private static int ReadInt(Stream stream) => BinaryPrimitives.ReadInt32BigEndian(ReadExactly(stream, 4));

    private static long ReadLong(Stream stream) => BinaryPrimitives.ReadInt64BigEndian(ReadExactly(stream, 8));

    private static string ReadString(Stream stream) =>
        Encoding.UTF8.GetString(ReadExactly(stream, BinaryPrimitives.ReadUInt16BigEndian(ReadExactly(stream, 2))));

    private async void Browse_Click(object? sender, RoutedEventArgs e)
    {
        IReadOnlyList<IStorageFolder> folders = await StorageProvider.OpenFolderPickerAsync(new FolderPickerOpenOptions { AllowMultiple = false });
        if (folders.Count > 0)
        {
            txtOutput.Text = CommonUtils.LocalPath(folders[0]);
        }
    }

    private async void ExtractAll_Click(object? sender, RoutedEventArgs e)
    {
        string outputDir = txtOutput.Text ?? "";
        Directory.CreateDirectory(outputDir);
        using (FileStream reader = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            ExtractProgress progress = new ExtractProgress(reader, songs, offsets, relocatedOffsets, outputDir, cbAudio.IsChecked == true);
            await progress.ShowDialog(this);
        }
        Close();
    }

    private void Cancel_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}
