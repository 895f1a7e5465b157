using System.Collections.Generic;

namespace MobileSheetsPro
{
    /// <summary>
    /// A sheet-music entry a song file can be laid out with, and its file.
    /// </summary>
    public class SheetMusic
    {
        public int Id { get; set; }
        public string Path { get; set; }
        public bool TextOnly { get; set; }

        public bool IsTextOnlyMusic() => TextOnly;
    }

    /// <summary>
    /// The sheet-music entries known to the program. None is registered in this program, so
    /// DisplayEngine.InitializeTextFiles finds no signature and returns, as its code says.
    /// </summary>
    public static class SheetMusicManager
    {
        public const int SM_SONG_TEXT = 0;

        public static List<SheetMusic> Registered { get; } = new List<SheetMusic>();
    }
}
