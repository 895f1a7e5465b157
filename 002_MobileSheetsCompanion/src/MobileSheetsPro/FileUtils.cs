namespace MobileSheetsPro;

public static class FileUtils
{
    /// <summary>The backup files the tablet's backup is saved to.</summary>
    public static readonly Avalonia.Platform.Storage.FilePickerFileType MsbType = new Avalonia.Platform.Storage.FilePickerFileType("Backup")
    {
        Patterns = new[] { "*.msb" }
    };

    /// <summary>
    /// A hash of the file's bytes from the seed, the one the tablet gives for its copy of a file
    /// (SwapFileManager compares the two). 0 when the file can't be read.
    /// </summary>
    public static int Hash(string path, int seed = -980477317)
    {
        try
        {
            int hash = seed;
            foreach (byte b in System.IO.File.ReadAllBytes(path))
            {
                hash = unchecked(hash * 31 + b);
            }
            return hash;
        }
        catch (Exception)
        {
            return 0;
        }
    }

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
}
