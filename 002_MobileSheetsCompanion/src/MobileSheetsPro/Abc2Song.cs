namespace MobileSheetsPro;

/// <summary>
/// The ABC import's names: an ABC file is copied into the cache under this prefix, with its line
/// endings made even, before the ABC engine reads it.
/// </summary>
public static class Abc2Song
{
    public const string FilePrefix = "abc2song_";
}
