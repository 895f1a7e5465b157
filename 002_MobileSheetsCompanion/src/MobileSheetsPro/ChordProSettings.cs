/*
 * Extends the document settings with what ChordPro pages need. It carries paints and line heights
 * for tab, chorus, part headers, comments and chord grids, plus the reading state that
 * ChordProPage sets line by line as it meets chorus, tab and grid directives. Grid lines are
 * gathered here between the start and end of a grid. It also holds song metadata such as
 * subtitles, tempos and capo. Clear resets the per-song lists, metadata and reading flags. It
 * leaves fonts, paints, GridDirective and the Last* grid values as they are. Cleanup disposes the
 * paints.
 */
using System.Collections.Generic;
using SkiaSharp;

namespace MobileSheetsPro;

/// <summary>
/// DocumentSettings plus what ChordPro adds: chorus, tab, part-header and grid paints, the
/// directive state while lines are read (in chorus, tab or grid), and the song's metadata.
/// </summary>
public class ChordProSettings : DocumentSettings
{
    public int CurrentLyricsFontFamily { get; set; }
    public int CurrentLyricsFontSize { get; set; }
    public int CurrentChordsFontSize { get; set; }
    public int CurrentTabFontSize { get; set; }
    public int CurrentChorusFontSize { get; set; }

    /// <summary>
    /// Cleanup disposes each of these paints and sets it to null, so none of them may be used after
    /// Cleanup.
    /// </summary>
    public SKPaint FixedWidthPaint { get; set; }
    public SKPaint BoldLyricsPaint { get; set; }
    public SKPaint PartHeaderPaint { get; set; }
    public SKPaint ItalicLyricsPaint { get; set; }
    public SKPaint ChorusPaint { get; set; }
    public SKPaint HighlightPaint { get; set; }
    public SKPaint ChordGridLinePaint { get; set; }
    public SKPaint ChordGridRepeatPaint { get; set; }
    public SKPaint ChordGridTextPaint { get; set; }
    public SKPaint ChordGridFixedWidthPaint { get; set; }
    public SKPaint ChordGridGrayPaint { get; set; }

    public double FixedWidthLineHeight { get; set; }
    public double BoldLyricsLineHeight { get; set; }
    public double PartHeaderLineHeight { get; set; }
    public double ItalicLyricsLineHeight { get; set; }
    public double ChorusLineHeight { get; set; }

    // Spaces that stand for a tab (chorus lines are indented by it).
    public string Tab { get; set; } = "  ";
    public string ChorusString { get; set; } = "";
    public string ChorusLabel { get; set; } = "";
    public List<PangoLine> ChorusLines { get; } = new List<PangoLine>();
    public bool ChorusDefined { get; set; }

    /// <summary>
    /// ChordProPage.BuildLine switches these flags on start and end directives. When both InTab and
    /// InChorus are set, the lyrics paint and line height come from the tab settings.
    /// </summary>
    public bool InChorus { get; set; }
    public bool InTab { get; set; }
    /// <summary>
    /// While InGrid is set, every line except the end-of-grid directive goes into GridLines.
    /// End-of-grid turns it off, builds the grid from those lines when grids are shown, and then
    /// empties the list.
    /// </summary>
    public bool InGrid { get; set; }
    /// <summary>
    /// Holds the text given with the start-of-grid directive, for the grid that follows.
    /// </summary>
    public string GridDirective { get; set; } = "";
    public List<PangoLine> GridLines { get; } = new List<PangoLine>();
    /// <summary>
    /// Clear does not reset these, so they keep their values from one song to the next.
    /// </summary>
    public int LastLeftMargin { get; set; } = 1;
    public int LastRightMargin { get; set; } = 1;
    public int LastNumberOfCells { get; set; } = 16;

    /// <summary>
    /// Grid bar tokens and the bar each draws.
    /// </summary>
    public Dictionary<string, int> BarMap { get; } = new Dictionary<string, int>
    {
        { "|", ChordGridCell.BAR_TYPE_SINGLE },
        { "||", ChordGridCell.BAR_TYPE_DOUBLE },
        { "|.", ChordGridCell.BAR_TYPE_END },
        { "|:", ChordGridCell.BAR_TYPE_START_REPEAT },
        { ":|", ChordGridCell.BAR_TYPE_STOP_REPEAT },
        { ":|:", ChordGridCell.BAR_TYPE_STOP_START_REPEAT },
        { "|1", ChordGridCell.BAR_TYPE_VOLTA },
        { ":|2", ChordGridCell.BAR_TYPE_VOLTA2 },
    };

    public List<PangoLine> Subtitles { get; } = new List<PangoLine>();
    public List<string> Albums { get; } = new List<string>();
    public List<string> TimeSigs { get; } = new List<string>();
    public List<int> Tempos { get; } = new List<int>();
    public List<string> CustomChords { get; } = new List<string>();
    /// <summary>
    /// -1 means no capo was given; Clear puts it back to -1.
    /// </summary>
    public int Capo { get; set; } = -1;
    public int Duration { get; set; }
    public string Structure { get; set; } = "";
    public PangoLine CopyRight { get; set; }
    public PangoLine Footer { get; set; }
    public Dictionary<string, List<string>> AdditionalProperties { get; } = new Dictionary<string, List<string>>();

    public override void Clear()
    {
        base.Clear();
        Subtitles.Clear();
        Albums.Clear();
        TimeSigs.Clear();
        Tempos.Clear();
        CustomChords.Clear();
        AdditionalProperties.Clear();
        GridLines.Clear();
        ChorusLines.Clear();
        Capo = -1;
        Duration = 0;
        Structure = "";
        CopyRight = null;
        Footer = null;
        // Resetting the flags keeps an unclosed chorus, tab or grid in one song from carrying into
        // the next song.
        InChorus = InTab = InGrid = false;
    }

    public override void Cleanup()
    {
        base.Cleanup();
        // Unset paints are null in the array; the ?. skips them.
        foreach (SKPaint p in new[] { FixedWidthPaint, BoldLyricsPaint, PartHeaderPaint, ItalicLyricsPaint, ChorusPaint, HighlightPaint,
                     ChordGridLinePaint, ChordGridRepeatPaint, ChordGridTextPaint, ChordGridFixedWidthPaint, ChordGridGrayPaint })
            p?.Dispose();
        // Nulling the properties means a second Cleanup finds nothing left to dispose.
        FixedWidthPaint = BoldLyricsPaint = PartHeaderPaint = ItalicLyricsPaint = ChorusPaint = HighlightPaint = null;
        ChordGridLinePaint = ChordGridRepeatPaint = ChordGridTextPaint = ChordGridFixedWidthPaint = ChordGridGrayPaint = null;
    }
}
