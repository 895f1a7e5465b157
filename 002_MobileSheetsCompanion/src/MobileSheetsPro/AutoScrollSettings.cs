/*
 * Holds the auto-scroll configuration for one song. It stores a behavior code, a speed code and
 * the timing values those codes use, such as the delay before scrolling, the pause length, a fixed
 * duration, a page percentage and a total duration. Clone rebuilds the object through the full
 * constructor, while Set copies each field from another instance directly.
 */
namespace MobileSheetsPro;

public class AutoScrollSettings
{
    /// <summary>
    /// Behavior codes stored in Behavior.
    /// </summary>
    public const int SCROLL_AND_PAUSE = 0;
    public const int SCROLL_AND_PAUSE_AFTER_PAGE_TURN = 1;
    public const int SCROLL_CONTINUOUSLY_TO_END = 2;
    public const int SCROLL_ENTIRE_SONG = 3;
    
    /// <summary>
    /// Speed codes stored in Speed, from 0 to 10.
    /// </summary>
    public const int SCROLL_SPEED_SLOWEST = 0;
    public const int SCROLL_SPEED_SLOWER = 1;
    public const int SCROLL_SPEED_SLOW = 2;
    public const int SCROLL_SPEED_MEDIUM = 3;
    public const int SCROLL_SPEED_FAST = 4;
    public const int SCROLL_SPEED_FASTER = 5;
    public const int SCROLL_SPEED_FASTEST = 6;
    public const int SCROLL_SPEED_IMMEDIATE = 7;
    public const int SCROLL_SPEED_FIXED_DURATION = 8;
    public const int SCROLL_SPEED_METRONOME = 9;
    public const int SCROLL_SPEED_TOTAL_DURATION = 10;
    

    protected int _id = -1;
    protected int _songId = -1;
    
    /// <summary>
    /// Defaults used by the parameterless constructor.
    /// </summary>
    protected int _behavior = SCROLL_AND_PAUSE;
    protected int _timeBeforeScroll = 2000;
    protected int _pauseDuration = 8000;
    protected int _speed = SCROLL_SPEED_MEDIUM;
    protected int _fixedDuration = 1000;
    protected int _pagePercent = 20;
    protected bool _scrollOnLoad = false;

    protected int _totalDuration = 0;

    public AutoScrollSettings()
    {
    }

    /// <summary>
    /// There is no total-duration parameter, so TotalDuration starts equal to fixedDuration.
    /// </summary>
    public AutoScrollSettings(int id, int songId, int behavior, int pauseDuration, int speed, int fixedDuration, 
        int pagePercent, bool scrollOnLoad, int timeBeforeScroll)
    {
        _id = id;
        _songId = songId;
        _behavior = behavior;
        _pauseDuration = pauseDuration;
        _speed = speed;
        _fixedDuration = fixedDuration;
        _pagePercent = pagePercent;
        _scrollOnLoad = scrollOnLoad;
        _timeBeforeScroll = timeBeforeScroll;
        _totalDuration = fixedDuration;
    }
    
    /// <summary>
    /// The constructor puts one value into both duration fields. With Behavior SCROLL_ENTIRE_SONG,
    /// FixedDuration 1000 and TotalDuration 90000, the clone has 90000 in both. With any other
    /// behavior, both hold 1000.
    /// </summary>
    public AutoScrollSettings Clone()
    {
        var total = _behavior == SCROLL_ENTIRE_SONG ? _totalDuration : _fixedDuration;
        return new AutoScrollSettings(_id, _songId, _behavior, _pauseDuration, _speed, total,
            _pagePercent, _scrollOnLoad, _timeBeforeScroll);
    }
    
    /// <summary>
    /// Unlike Clone, this copies FixedDuration and TotalDuration separately, so both keep their own
    /// values.
    /// </summary>
    public void Set(AutoScrollSettings settings)
    {
        _id = settings.Id;
        _songId = settings.SongId;
        _behavior = settings.Behavior;
        _pauseDuration = settings.PauseDuration;
        _speed = settings.Speed;
        _fixedDuration = settings.FixedDuration;
        _pagePercent = settings.PagePercent;
        _scrollOnLoad = settings.ScrollOnLoad;
        _timeBeforeScroll = settings.TimeBeforeScroll;
        _totalDuration = settings.TotalDuration;
    }

    public int Id
    {
        get { return _id; }
        set => _id = value;
    }

    public int SongId
    {
        get { return _songId; }
        set => _songId = value;
    }

    public int Behavior
    {
        get { return _behavior; }
        set => _behavior = value;
    }

    public int TimeBeforeScroll
    {
        get { return _timeBeforeScroll; }
        set => _timeBeforeScroll = value;
    }

    public int PauseDuration
    {
        get { return _pauseDuration; }
        set => _pauseDuration = value;
    }
    
    public int Speed
    {
        get { return _speed; }
        set => _speed = value;
    }

    public int FixedDuration
    {
        get { return _fixedDuration; }
        set => _fixedDuration = value;
    }

    public int PagePercent
    {
        get { return _pagePercent; }
        set => _pagePercent = value;
    }

    public bool ScrollOnLoad
    {
        get { return _scrollOnLoad; }
        set => _scrollOnLoad = value;
    }

    /// <summary>
    /// Starts equal to FixedDuration when built through the full constructor. Clone reads it only
    /// when Behavior is SCROLL_ENTIRE_SONG.
    /// </summary>
    public int TotalDuration
    {
        get { return _totalDuration; }
        set => _totalDuration = value;
    }
}
