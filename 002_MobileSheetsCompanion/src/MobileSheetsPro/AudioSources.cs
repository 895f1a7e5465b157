namespace MobileSheetsPro;

/// <summary>Where a song's audio file comes from (the AudioFile source).</summary>
public enum AudioSources
{
    File = 1
}
