/*
 * Describes an audio file attached to a song: title, artist, size, modification stamp, playback
 * range, A/B loop points, volume, pitch shift and tempo. Pitch and tempo setters clamp their input
 * into fixed ranges. It keeps two locations: AndroidPath holds the stored path in _path, while the
 * Path getter returns the local copy in _localPath. Exists is true only when a local file is
 * present and the file either did not come from the tablet or finished transferring. As a
 * Sortable, it uses the title itself as the sort key.
 */
namespace MobileSheetsPro;

public class AudioFile : FilePath, Sortable
{
    public const string SEPARATOR_ARTIST_TITLE = " - ";

    protected int _id = -1;
    protected string _title;
    protected long _fileSize = 0;
    protected long _lastModified = 0;
    
    protected int _startPos = 0;
    protected int _endPos = 0;
    protected int _fullDuration = 0;
    /// <summary>
    /// -1 for both points is the state the shorter constructor leaves them in, with the loop
    /// disabled.
    /// </summary>
    protected int _aPos = -1;
    protected int _bPos = -1;
    protected bool _abLoopEnabled = false;
    protected double _volume = 1.0;
    protected string _artist = "";
    protected int _pitchShift = 0;
    protected double _tempoSpeed = 1.0;
    public int Hash { get; set; }
    protected bool _fromTablet = true;
    protected bool _transferComplete = false;
    protected string _localPath = "";

    /// <summary>
    /// This overload takes no A/B loop data, so APos and BPos stay -1 and ABLoopEnabled stays
    /// false.
    /// </summary>
    public AudioFile(int id, string title, string path, int source, long fileSize, long lastModified, int startPos,  
        int endPos, int fullDuration, double volume, string artist, int pitchShift, double tempoSpeed, int hash) : base(path, source, 6)
    {
        _id = id;
        _title = title;
        _startPos = startPos;
        _endPos = endPos;
        _fullDuration = fullDuration;
        _volume = volume;
        _fileSize = fileSize;
        _lastModified = lastModified;
        _artist = artist;
        _pitchShift = pitchShift;
        _tempoSpeed = tempoSpeed;
        Hash = hash;
    }
    
    public AudioFile(int id, string title, string path, int source, long fileSize, long lastModified, int startPos, int endPos, 
        int aPos, int bPos, bool abEnabled, int fullDuration, double volume, string artist, int pitchShift, double tempoSpeed, int hash) : base(path, source, 6)
    {
        _id = id;
        _title = title;
        _startPos = startPos;
        _endPos = endPos;
        _fullDuration = fullDuration;
        _aPos = aPos;
        _bPos = bPos;
        _abLoopEnabled = abEnabled;
        _volume = volume;
        _fileSize = fileSize;
        _lastModified = lastModified;
        _artist = artist;
        _pitchShift = pitchShift;
        _tempoSpeed = tempoSpeed;
        Hash = hash;
    }
    
    /// <summary>
    /// Hash, IsFromTablet, TransferComplete and LocalPath are not copied here. The copy gets Hash
    /// 0, IsFromTablet true, TransferComplete false and an empty LocalPath.
    /// </summary>
    public AudioFile(AudioFile file) : base(file)
    {
        _id = file._id;
        _title = file._title;
        _startPos = file._startPos;
        _endPos = file._endPos;
        _aPos = file._aPos;
        _bPos = file._bPos;
        _abLoopEnabled = file._abLoopEnabled;
        _fullDuration = file._fullDuration;
        _volume = file._volume;
        _fileSize = file._fileSize;
        _lastModified = file._lastModified;
        _artist = file._artist;
        _pitchShift = file._pitchShift;
        _tempoSpeed = file._tempoSpeed;
    }

    public int Id
    {
        get => _id;
        set => _id = value;
    }

    public string Title
    {
        get => _title;
        set => _title = value;
    }

    public int StartPos
    {
        get => _startPos;
        set => _startPos = value;
    }
    public int EndPos
    {
        get => _endPos;
        set => _endPos = value;
    }
    /// <summary>
    /// Length of the selected range. For example, StartPos 5000 and EndPos 65000 give 60000.
    /// </summary>
    public int Duration
    {
        get => _endPos - _startPos;
    }
    public int FullDuration
    {
        get => _fullDuration;
        set => _fullDuration = value;
    }
    public int APos
    {
        get => _aPos;
        set => _aPos = value;
    }
    public int BPos
    {
        get => _bPos;
        set => _bPos = value;
    }
    public bool ABLoopEnabled
    {
        get => _abLoopEnabled;
        set => _abLoopEnabled = value;
    }
    
    public string Artist
    {
        get => _artist;
        set => _artist = value;
    }
    public double Volume
    {
        get => _volume;
        set => _volume = value;
    }

    public long FileSize
    {
        get => _fileSize;
        set => _fileSize = value;
    }
    
    /// <summary>
    /// True when the given stamp differs from the stored LastModified in either direction.
    /// </summary>
    public bool HasChanged(long modifiedDate)
    {
        return _lastModified != modifiedDate;
    }

    public long LastModified
    {
        get => _lastModified;
        set => _lastModified = value;
    }

    /// <summary>
    /// Artist "A" and title "T" give "A - T". An empty artist gives just the title.
    /// </summary>
    public string TitleWithArtist
    {
        get
        {
            if (_artist.Length > 0)
            {
                return _artist + SEPARATOR_ARTIST_TITLE + _title;
            }
            return _title;
        }
    }
    
    /// <summary>
    /// Clamped to -12..12. Setting -20 stores -12 and setting 15 stores 12.
    /// </summary>
    public int PitchShift
    {
        get => _pitchShift;
        set
        {
            if (value < -12)
            {
                _pitchShift = -12;
            }
            else if (value > 12)
            {
                _pitchShift = 12;
            }
            else
            {
                _pitchShift = value;
            }
        }
    }
    
    /// <summary>
    /// Clamped to the range just above 0 up to 3.0. A value of 0 or below stores 0.01, and 4.5
    /// stores 3.0.
    /// </summary>
    public double TempoSpeed
    {
        get => _tempoSpeed;
        set
        {
            if (value <= 0)
            {
                _tempoSpeed = 0.01; // small, non-zero value prevents crashing.
            }
            else if (value > 3.0)
            {
                _tempoSpeed = 3.0;
            }
            else
            {
                _tempoSpeed = value;
            }
        }
    }


    /// <summary>
    /// The sort key is the title itself, so SetSortableValue overwrites the title.
    /// GenerateSortableValue and ClearSortableValue have no cache to manage.
    /// </summary>
    public string GetSortableValue()
    {
        return _title;
    }

    public void SetSortableValue(string value)
    {
        _title = value;
    }

    public void GenerateSortableValue()
    {}

    public string GetNonSortableValue()
    {
        return _title;
    }
    
    public void ClearSortableValue()
    {
    }

    public bool IsFromTablet
    {
        get => _fromTablet;
        set => _fromTablet = value;
    }
    
    public string LocalPath
    {
        get => _localPath;
        set => _localPath = value;
    }
    
    public bool TransferComplete
    {
        get => _transferComplete;
        set => _transferComplete = value;
    }
    
    /// <summary>
    /// Reading gives the local copy's path, but writing sets the same _path that AndroidPath uses.
    /// </summary>
    public override string Path
    {
        get => _localPath;
        set => _path = value;
    }
    
    public string AndroidPath
    {
        get => _path;
        set => _path = value;
    }
    
    /// <summary>
    /// A file from the tablet counts only after TransferComplete is set. A file not from the tablet
    /// needs only the local file to exist.
    /// </summary>
    public bool Exists
    {
        get => (!IsFromTablet || TransferComplete) && System.IO.File.Exists(_localPath); // System.IO: File here is the model class
    }
}
