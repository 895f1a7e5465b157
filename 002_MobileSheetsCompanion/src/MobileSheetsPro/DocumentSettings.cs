using System.Collections.Generic;
using SkiaSharp;

namespace MobileSheetsPro;

/// <summary>
/// What a text document's pages are laid out with: page size and margins, the paints and line
/// heights of each kind of text, the chord locales, and the metadata read from the file.
/// </summary>
public class DocumentSettings
{
    public double Density { get; set; } = 1;
    public int PageWidth { get; set; }
    public int PageHeight { get; set; }
    public TextDisplaySettings DisplaySettings { get; set; }
    public int Encoding { get; set; }
    public int Version { get; set; } = 1;

    public double LeftMargin { get; set; }
    public double TopMargin { get; set; }
    public double RightMargin { get; set; }
    public double BottomMargin { get; set; }
    public double ColumnMargin { get; set; }
    public double LineSpacing { get; set; }
    public bool RemoveGaps { get; set; }

    // Widths of the filler characters, measured on first use (-1 until then).
    public double SpaceWidth { get; set; } = -1;
    public double ThinSpaceWidth { get; set; } = -1;
    public double DashWidth { get; set; } = -1;
    public double BoxLineWidth { get; set; } = -1;

    public SKPaint TitlePaint { get; set; }
    public SKPaint MetaPaint { get; set; }
    public SKPaint LyricsPaint { get; set; }
    public SKPaint SavedPaint { get; set; }
    public SKPaint ChordsPaint { get; set; }
    public SKPaint ChordHighlight { get; set; }

    public double TitleLineHeight { get; set; }
    public double MetaLineHeight { get; set; }
    public double LyricsLineHeight { get; set; }
    public double ChordsLineHeight { get; set; }
    public double SavedLineHeight { get; set; }

    public int SourceLocale { get; set; } = TextConfig.SourceChordLocale;
    public int DisplayLocale { get; set; } = TextConfig.DisplayChordLocale;
    public bool SourceLocaleOverriden { get; set; }
    public bool DisplayLocaleOverriden { get; set; }

    public bool FoundKey { get; set; }
    public int TotalNumberOfChords { get; set; }

    public List<PangoLine> Titles { get; } = new List<PangoLine>();
    public List<string> Artists { get; } = new List<string>();
    public List<string> Keys { get; } = new List<string>();
    public List<string> Composers { get; } = new List<string>();
    public List<string> Years { get; } = new List<string>();

    /// <summary>
    /// Forgets what was read from the file, before it is read again.
    /// </summary>
    public virtual void Clear()
    {
        Titles.Clear();
        Artists.Clear();
        Keys.Clear();
        Composers.Clear();
        Years.Clear();
        FoundKey = false;
        TotalNumberOfChords = 0;
    }

    /// <summary>
    /// Releases the paints. SavedPaint is the lyrics paint itself and is not disposed twice.
    /// </summary>
    public virtual void Cleanup()
    {
        if (SavedPaint != LyricsPaint)
            SavedPaint?.Dispose();
        TitlePaint?.Dispose();
        MetaPaint?.Dispose();
        LyricsPaint?.Dispose();
        ChordsPaint?.Dispose();
        ChordHighlight?.Dispose();
        TitlePaint = MetaPaint = LyricsPaint = SavedPaint = ChordsPaint = ChordHighlight = null;
    }
}
