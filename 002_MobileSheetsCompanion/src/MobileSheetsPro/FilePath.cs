using System;
using System.Collections.Generic;
namespace MobileSheetsPro;

public class FilePath {
    public const int FILE_SOURCE_INVALID = -1;
    public const int FILE_SOURCE_INTERNAL = 0;
    public const int FILE_SOURCE_SD = 1;

    public const int FILE_TYPE_INVALID = -1;
    public const int FILE_TYPE_IMAGE = 0;
    public const int FILE_TYPE_PDF = 1;
    public const int FILE_TYPE_TEXT = 2;
    public const int FILE_TYPE_CHORD_PRO = 3;
    public const int FILE_TYPE_WORD = 4;
    public const int FILE_TYPE_BLANK = 5;
    public const int FILE_TYPE_AUDIO = 6;
    public const int FILE_TYPE_FREEHAND = 7;
    public const int FILE_TYPE_TIFF = 8;
    public const int FILE_TYPE_OPENSONG = 10;
    public const int FILE_TYPE_ABC = 11;
    // The kinds the drop handler (MainWindow.ProcessImportFilesAlt) also names: song files, files kept from the
    // media scan, files of no known kind and set-list archives. No extension in FILTER maps to them, so
    // DetermineFileType never gives them.
    public const int FILE_TYPE_SONG = 12;
    public const int FILE_TYPE_NOMEDIA = 13;
    public const int FILE_TYPE_UNKNOWN = 14;
    public const int FILE_TYPE_MSZIP = 15;

    //There's only one path type currently, the loaded music files, so we can just store the path as a String.  
    protected string _path;
    protected int _source = FILE_SOURCE_INVALID;
    protected int _type = FILE_TYPE_INVALID;
    protected bool _flaggedForDeletion = false;

    /// <summary>
    /// Keys are matched ignoring case, so an upper-case extension maps to the same type. Two keys
    /// that are equal ignoring case make initialisation throw the first time the class is used.
    /// </summary>
    private static readonly Dictionary<string, int> FILTER = new(StringComparer.OrdinalIgnoreCase) {
        { StringLookup.a(35226), FILE_TYPE_PDF },
        { StringLookup.a(35222), FILE_TYPE_IMAGE },
        { StringLookup.a(35218), FILE_TYPE_IMAGE },
        { StringLookup.a(35214), FILE_TYPE_IMAGE },
        { StringLookup.a(35209), FILE_TYPE_IMAGE },
        { StringLookup.a(35205), FILE_TYPE_IMAGE },
        { StringLookup.a(35201), FILE_TYPE_TEXT },
        { StringLookup.a(35261), FILE_TYPE_CHORD_PRO },
        { StringLookup.a(35257), FILE_TYPE_CHORD_PRO },
        { StringLookup.a(35253), FILE_TYPE_CHORD_PRO },
        { StringLookup.a(35244), FILE_TYPE_CHORD_PRO },
        { StringLookup.a(35237), FILE_TYPE_CHORD_PRO },
        { StringLookup.a(35233), FILE_TYPE_AUDIO },
        { StringLookup.a(35421), FILE_TYPE_AUDIO },
        { StringLookup.a(35417), FILE_TYPE_AUDIO },
        { StringLookup.a(35413), FILE_TYPE_AUDIO },
        { StringLookup.a(35409), FILE_TYPE_AUDIO },
        { StringLookup.a(35405), FILE_TYPE_AUDIO },
        { StringLookup.a(35401), FILE_TYPE_AUDIO },
        { StringLookup.a(35397), FILE_TYPE_AUDIO },
        { StringLookup.a(35393), FILE_TYPE_AUDIO },
        { StringLookup.a(35453), FILE_TYPE_AUDIO },
        { StringLookup.a(35449), FILE_TYPE_AUDIO },
        { StringLookup.a(35445), FILE_TYPE_AUDIO },
        { StringLookup.a(35440), FILE_TYPE_FREEHAND },
        { StringLookup.a(35437), FILE_TYPE_TIFF },
        { StringLookup.a(35433), FILE_TYPE_TIFF },
        { StringLookup.a(35428), FILE_TYPE_ABC },
        { StringLookup.a(35424), FILE_TYPE_WORD }
    };

    /// <summary>
    /// For subclasses. Source and type stay invalid and the path stays unset until SetPath or Path
    /// assigns one.
    /// </summary>
    protected FilePath() { }

    /// <summary>
    /// Maps a path's extension to a FILE_TYPE constant. No extension, or one not in FILTER, gives
    /// FILE_TYPE_INVALID.
    /// </summary>
    public static int DetermineFileType(string path) {
        int DONT_KNOW = FILE_TYPE_INVALID;

        string ext = CommonUtils.GetExtension(path);
        if(ext.Length == 0) {
            return DONT_KNOW;
        }

        if(FILTER.TryGetValue(ext, out int val)) {
            return val;
        }

        return DONT_KNOW;
    }

    public const string TYPE_PNG = "png";
    public const string TYPE_PDF = "pdf";

    /// <summary>Whether path, resolved, lies inside directory (a name with ".." can lead out of it).</summary>
    public static bool IsPathInDirectory(string path, string directory) {
        string dir = System.IO.Path.GetFullPath(directory);
        if (!dir.EndsWith(System.IO.Path.DirectorySeparatorChar))
            dir += System.IO.Path.DirectorySeparatorChar;
        return System.IO.Path.GetFullPath(path).StartsWith(dir, StringComparison.Ordinal);
    }

    /// <summary>The extensions (with their dot) that map to the type given.</summary>
    public static List<string> ExtensionsOfType(int type) {
        var list = new List<string>();
        foreach (var entry in FILTER) {
            if (entry.Value == type) {
                list.Add("." + entry.Key);
            }
        }
        return list;
    }

    /// <summary>Where the thumbnail of a song or file is kept.</summary>
    public static string GetThumbnailPath(int id, string type) {
        return System.IO.Path.Combine(StorageConfig.CacheDir, "thumbnails", id + "." + type);
    }

    /// <summary>Where the image a song shows in the list is kept.</summary>
    public static string GetDisplayPath(int id, string type) {
        return System.IO.Path.Combine(StorageConfig.CacheDir, "display", id + "." + type);
    }

    /// <summary>Where a song's first page is kept as an image of the type given.</summary>
    public static string GetImageOrFirstPagePath(int id, string name, string type) {
        return System.IO.Path.Combine(StorageConfig.CacheDir, "pages", id + "_" + System.IO.Path.ChangeExtension(name, type));
    }

    /// <summary>
    /// The path a file chosen for a song takes in the storage folder given (ending in a separator): its name
    /// there, or with conflictAvoidance, when a file there has that name, the name with the first free number
    /// added ("name (1).pdf"). Null when no file was chosen.
    /// </summary>
    public static Task<string?> PathFromTagRelative(Avalonia.Controls.Window owner, string? path, string storagePath, bool isSong, bool isAudio, bool conflictAvoidance) {
        if (string.IsNullOrEmpty(path))
            return Task.FromResult<string?>(null);
        string newPath = storagePath + CommonUtils.GetFileName(path);
        for (int i = 1; conflictAvoidance && (System.IO.File.Exists(newPath) || System.IO.Directory.Exists(newPath)); i++)
            newPath = storagePath + System.IO.Path.GetFileNameWithoutExtension(path) + " (" + i + ")" + System.IO.Path.GetExtension(path);
        return Task.FromResult<string?>(newPath);
    }

    public FilePath(string path, int source, int fileType) {
        _path = path;
        _source = source;
        _type = fileType;
        // A null path is stored as an empty string, here and in SetPath. The Path setter stores
        // its value unchanged.
        if(_path == null) {
            _path = "";
        }
    }

    /// <summary>
    /// Copies path, source and type only. The copy starts with FlaggedForDeletion false.
    /// </summary>
    public FilePath(FilePath path) {
        _path = path._path;
        _source = path._source;
        _type = path._type;
        if(_path == null) {
            _path = "";
        }
    }

    public int Source => _source;

    public int FileType => _type;

    public bool IsInternal => _source == FILE_SOURCE_INTERNAL;

    public bool IsSd => _source == FILE_SOURCE_SD;

    public bool IsInvalid => _source == FILE_SOURCE_INVALID;

    public bool IsBlank => _type == FILE_TYPE_BLANK;

    public bool IsPdf => _type == FILE_TYPE_PDF;

    public bool IsImage => _type == FILE_TYPE_IMAGE;

    public bool IsText => _type == FILE_TYPE_TEXT;

    public bool IsChordPro => _type == FILE_TYPE_CHORD_PRO;

    public bool IsAbc => _type == FILE_TYPE_ABC;

    /// <summary>
    /// Only plain text, ChordPro and ABC count as text-based. Word and OpenSong do not.
    /// </summary>
    public bool IsTextBased => IsText || IsChordPro || IsAbc;

    public virtual string Path {
        get { return _path; }
        set { _path = value; }
    }

    public void SetPath(string path, int source, int fileType) {
        _path = path;
        _source = source;
        _type = fileType;
        if(_path == null) {
            _path = "";
        }
    }

    /// <summary>
    /// Blank pages always report an empty name, whatever path they hold.
    /// </summary>
    public string Name => IsBlank ? "" : CommonUtils.GetFileName(_path);

    public bool FlaggedForDeletion {
        get => _flaggedForDeletion;
        set => _flaggedForDeletion = value;
    }
}
