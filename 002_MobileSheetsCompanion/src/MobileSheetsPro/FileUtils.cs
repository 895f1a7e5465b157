namespace MobileSheetsPro;

public static class FileUtils
{
    /// <summary>The backup files the tablet's backup is saved to.</summary>
    public static readonly Avalonia.Platform.Storage.FilePickerFileType MsbType = new Avalonia.Platform.Storage.FilePickerFileType("Backup")
    {
        Patterns = new[] { "*.msb" }
    };

    /// <summary>File-picker types: a master set-list backup, and every importable file with song archives.</summary>
    public static readonly Avalonia.Platform.Storage.FilePickerFileType MssType = new("Master Setlist Backup") { Patterns = new[] { "*.mss" } };
    public static readonly Avalonia.Platform.Storage.FilePickerFileType AllSupportedTypesWithMsf = new("Supported Files")
    {
        Patterns = new[] { "*.pdf", "*.txt", "*.cho", "*.chopro", "*.pro", "*.abc", "*.png", "*.jpg", "*.jpeg", "*.gif", "*.bmp", "*.tif", "*.tiff", "*.msf", "*.mss" }
    };

    /// <summary>A folder of the given name in the user's home, used when no special folder is available.</summary>
    public static string GetAppFolder(string name)
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), name);
    }

    /// <summary>
    /// Writes the image (a bitmap the library can't keep as is) as a TIFF of the same name beside
    /// it and returns that path, or null when it can't be read or written.
    /// </summary>
    public static string? ConvertToTiff(string path)
    {
        try
        {
            using var bitmap = SkiaSharp.SKBitmap.Decode(path);
            if (bitmap == null)
                return null;
            string tiffPath = Path.Combine(Path.GetDirectoryName(path) ?? "", Path.GetFileNameWithoutExtension(path) + ".tiff");
            using var tiff = BitMiracle.LibTiff.Classic.Tiff.Open(tiffPath, "w");
            if (tiff == null)
                return null;
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH, bitmap.Width);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH, bitmap.Height);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.SAMPLESPERPIXEL, 4);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE, 8);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.EXTRASAMPLES, 1, new short[] { (short)BitMiracle.LibTiff.Classic.ExtraSample.UNASSALPHA });
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PHOTOMETRIC, BitMiracle.LibTiff.Classic.Photometric.RGB);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PLANARCONFIG, BitMiracle.LibTiff.Classic.PlanarConfig.CONTIG);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.ORIENTATION, BitMiracle.LibTiff.Classic.Orientation.TOPLEFT);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.ROWSPERSTRIP, bitmap.Height);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.COMPRESSION, BitMiracle.LibTiff.Classic.Compression.LZW);
            byte[] row = new byte[bitmap.Width * 4];
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    var c = bitmap.GetPixel(x, y);
                    row[x * 4] = c.Red; row[x * 4 + 1] = c.Green; row[x * 4 + 2] = c.Blue; row[x * 4 + 3] = c.Alpha;
                }
                tiff.WriteScanline(row, y);
            }
            return tiffPath;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Makes a name usable as a file or folder name: characters no file name may hold become '_'.
    /// </summary>
    public static string PrepareFilename(string name)
    {
        foreach (char c in Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }))
            name = name.Replace(c, '_');
        return name;
    }

    /// <summary>
    /// A hash of the file's bytes (32-bit FNV-1a), the same on every run; 0 when the file can't
    /// be read. Songs are matched to files on the tablet by name and this hash.
    /// </summary>
    public static int Hash(string path)
    {
        try
        {
            uint hash = 2166136261;
            foreach (byte b in System.IO.File.ReadAllBytes(path))
                hash = (hash ^ b) * 16777619;
            return unchecked((int)hash);
        }
        catch (Exception)
        {
            return 0;
        }
    }

    public static void CreateDirectory(string path)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
    }

    /// <summary>The audio file extensions, with their dot.</summary>
    public static List<string> AUDIO_FILE_FILTER => FilePath.ExtensionsOfType(FilePath.FILE_TYPE_AUDIO);

    /// <summary>
    /// A Word document as a PDF beside it. Converting needs a word processor this program does
    /// not have, so null: the editor then reports the file as not added.
    /// </summary>
    public static Task<string?> ConvertWordToPdf(Avalonia.Controls.Window owner, string path) => Task.FromResult<string?>(null);

    /// <summary>
    /// An OpenSong song as a ChordPro file (.pro) beside it: title, key and the lyric lines with
    /// their chord lines merged in as [chords]; null when the file can't be read.
    /// </summary>
    public static string? ConvertOpenSong(string path)
    {
        try
        {
            var doc = System.Xml.Linq.XDocument.Load(path);
            var song = doc.Root;
            if (song == null)
                return null;
            var output = new System.Text.StringBuilder();
            string title = (string?)song.Element("title") ?? "";
            if (title.Length > 0)
                output.Append("{title:").Append(title).AppendLine("}");
            string key = (string?)song.Element("key") ?? "";
            if (key.Length > 0)
                output.Append("{key:").Append(key).AppendLine("}");
            string? chords = null;
            foreach (string raw in ((string?)song.Element("lyrics") ?? "").Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (line.StartsWith("."))
                {
                    chords = line.Substring(1);
                    continue;
                }
                string text = line.StartsWith(" ") ? line.Substring(1) : line;
                if (line.StartsWith("["))
                    text = "{comment:" + line.Trim('[', ']') + "}";
                if (chords != null)
                {
                    var merged = new System.Text.StringBuilder();
                    int pos = 0;
                    for (int i = 0; i < chords.Length; i++)
                    {
                        if (chords[i] == ' ' || (i > 0 && chords[i - 1] != ' '))
                            continue;
                        int end = chords.IndexOf(' ', i);
                        string chord = end < 0 ? chords.Substring(i) : chords.Substring(i, end - i);
                        int at = Math.Min(i, text.Length);
                        merged.Append(text, pos, at - pos).Append('[').Append(chord).Append(']');
                        pos = at;
                    }
                    merged.Append(text.Substring(pos));
                    text = merged.ToString();
                    chords = null;
                }
                output.AppendLine(text);
            }
            string outPath = Path.ChangeExtension(path, ".pro");
            System.IO.File.WriteAllText(outPath, output.ToString());
            return outPath;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>The audio files a file picker offers.</summary>
    public static Avalonia.Platform.Storage.FilePickerFileType AllSupportedAudioTypes => new("Audio")
    {
        Patterns = AUDIO_FILE_FILTER.ConvertAll(extension => "*" + extension)
    };

    /// <summary>Every file type the library takes, for a file picker.</summary>
    public static Avalonia.Platform.Storage.FilePickerFileType AllSupportedTypes => PickerType("All supported", -2);
    public static Avalonia.Platform.Storage.FilePickerFileType ChordProType => PickerType("ChordPro", FilePath.FILE_TYPE_CHORD_PRO);
    public static Avalonia.Platform.Storage.FilePickerFileType WordType => PickerType("Word", FilePath.FILE_TYPE_WORD);
    public static Avalonia.Platform.Storage.FilePickerFileType FreehandType => PickerType("Freehand", FilePath.FILE_TYPE_FREEHAND);
    public static Avalonia.Platform.Storage.FilePickerFileType TiffType => PickerType("TIFF", FilePath.FILE_TYPE_TIFF);

    /// <summary>A picker filter of the extensions of one type (-2: of every type but audio).</summary>
    private static Avalonia.Platform.Storage.FilePickerFileType PickerType(string name, int type)
    {
        var extensions = new List<string>();
        for (int t = FilePath.FILE_TYPE_IMAGE; t <= FilePath.FILE_TYPE_ABC; t++)
        {
            if (t == type || (type == -2 && t != FilePath.FILE_TYPE_AUDIO))
                extensions.AddRange(FilePath.ExtensionsOfType(t));
        }
        return new Avalonia.Platform.Storage.FilePickerFileType(name) { Patterns = extensions.ConvertAll(extension => "*" + extension) };
    }
}
