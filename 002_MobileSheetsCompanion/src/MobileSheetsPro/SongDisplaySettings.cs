/*
 * Holds a song's display (adapter) and scale mode choices for portrait and landscape, each pair
 * with a flag for using defaults. Set copies one or both groups from another instance, and Clone
 * makes an independent copy, Id included.
 */
namespace MobileSheetsPro;

public class SongDisplaySettings
{
    public int Id { get; set; } = -1;

    public bool UseDefaultDisplayModes { get; set; } = true;

    public int PortraitAdapterType { get; set; } = 0;

    public int LandscapeAdapterType { get; set; } = 0;

    public bool UseDefaultScaleModes { get; set; } = true;

    public int PortraitScaleMode { get; set; } = 1;

    public int LandscapeScaleMode { get; set; } = 1;

    public SongDisplaySettings()
    {
    }

    public SongDisplaySettings(int id, bool useDisplayModes, int portraitAdapterType, int landscapeAdapterType, bool useScaleModes, int portraitScaleMode, int landscapeScaleMode)
    {
        Id = id;
        UseDefaultDisplayModes = useDisplayModes;
        PortraitAdapterType = portraitAdapterType;
        LandscapeAdapterType = landscapeAdapterType;
        UseDefaultScaleModes = useScaleModes;
        PortraitScaleMode = portraitScaleMode;
        LandscapeScaleMode = landscapeScaleMode;
    }

    /// <summary>
    /// Id is never copied, and each flag independently selects its group of three values; with both
    /// false nothing changes. displaySettings must not be null when either flag is true.
    /// </summary>
    public void Set(SongDisplaySettings displaySettings, bool displayModes, bool scaleModes)
    {
        if (displayModes)
        {
            UseDefaultDisplayModes = displaySettings.UseDefaultDisplayModes;
            PortraitAdapterType = displaySettings.PortraitAdapterType;
            LandscapeAdapterType = displaySettings.LandscapeAdapterType;
        }

        if (scaleModes)
        {
            UseDefaultScaleModes = displaySettings.UseDefaultScaleModes;
            PortraitScaleMode = displaySettings.PortraitScaleMode;
            LandscapeScaleMode = displaySettings.LandscapeScaleMode;
        }
    }

    public SongDisplaySettings Clone()
    {
        // Argument order must match the constructor's, since swapped ints or bools would still
        // compile.
        return new SongDisplaySettings(Id, UseDefaultDisplayModes, PortraitAdapterType, LandscapeAdapterType, UseDefaultScaleModes, PortraitScaleMode, LandscapeScaleMode);
    }
}
