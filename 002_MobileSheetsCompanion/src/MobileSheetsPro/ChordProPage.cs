using System.Collections.Generic;
using MobileSheetsPro.Text;
using SkiaSharp;

namespace MobileSheetsPro;

/// <summary>
/// A page of a ChordPro document. Lyrics carry their chords as [C] tags. Comment lines are
/// skipped; a directive line is looked up in ChordProKeyword.KeywordMap and, when known, switches
/// chorus, tab and grid state, breaks the page or shows a comment; unknown directives are not
/// drawn.
/// </summary>
public class ChordProPage : TextPage
{
    private const string PAGE_BREAK_NEEDED = "pbNeeded";

    public ChordProPage(ChordProDocument doc) : base(doc)
    {
    }

    public ChordProPage(ChordProDocument doc, int pageNum) : base(doc, pageNum)
    {
    }

    public ChordProSettings CpSettings { get; set; }

    public override PangoLine Build(TextLineProvider provider, DocumentSettings settings)
    {
        CpSettings = settings as ChordProSettings;
        return base.Build(provider, settings);
    }

    /// <summary>
    /// Readies a page that was started by a break and gets no further lines.
    /// </summary>
    public void PreBuild()
    {
        CpSettings ??= Settings as ChordProSettings;
    }

    /// <summary>
    /// Called once a page is complete: its width covers every line it ended up with, including
    /// lines a break moved onto it.
    /// </summary>
    public void OnEndOfPage()
    {
        foreach (TextLine line in Lines)
        {
            if (line is TextPageLine tl && tl.Width > LongestLineWidth)
                LongestLineWidth = tl.Width;
        }
    }

    protected override double BuildHeader(double y, double usable)
    {
        y = base.BuildHeader(y, usable);
        if (Settings.DisplaySettings.ShowMeta && CpSettings != null)
        {
            foreach (PangoLine subtitle in CpSettings.Subtitles)
                y = AddHeaderLine(subtitle, Settings.MetaPaint, Settings.MetaLineHeight, y, usable);
        }
        return y;
    }

    protected override SKPaint LyricsPaint =>
        CpSettings == null ? Settings.LyricsPaint :
        CpSettings.InTab ? CpSettings.FixedWidthPaint :
        CpSettings.InChorus ? CpSettings.ChorusPaint : Settings.LyricsPaint;

    protected override double LyricsLineHeight =>
        CpSettings == null ? Settings.LyricsLineHeight :
        CpSettings.InTab ? CpSettings.FixedWidthLineHeight :
        CpSettings.InChorus ? CpSettings.ChorusLineHeight : Settings.LyricsLineHeight;

    protected override bool IsDirective(PangoLine line)
    {
        return TextUtils.GetFirstDirectiveIndex(line.Text) >= 0;
    }

    protected override bool IsPageBreak(PangoLine line)
    {
        int code = GetKeywordCode(line, out _);
        return code == ChordProKeyword.PAGE_BREAK;
    }

    private int GetKeywordCode(PangoLine line, out ChordProKeyword cmd)
    {
        cmd = null;
        int firstDir = TextUtils.GetFirstDirectiveIndex(line.Text);
        if (firstDir < 0)
            return -1;
        cmd = GetChordProKeyword(line, firstDir);
        if (cmd == null)
            return -1;
        return ChordProKeyword.KeywordMap.TryGetValue(cmd.Keyword, out int code) ? code : ChordProKeyword.INVALID;
    }

    protected override List<TextLine> BuildLine(TextLineProvider provider, PangoLine line, double maxWidth, out PangoLine lyrics)
    {
        lyrics = null;
        var result = new List<TextLine>();
        string trimmed = line.Text.Trim();
        if (trimmed.StartsWith(ChordProConstants.Comment) || trimmed == PAGE_BREAK_NEEDED)
            return result;

        int code = GetKeywordCode(line, out ChordProKeyword cmd);
        if (CpSettings.InGrid && code != ChordProKeyword.END_OF_GRID)
        {
            CpSettings.GridLines.Add(line);
            return result;
        }
        if (code >= 0)
        {
            switch (code)
            {
                case ChordProKeyword.START_OF_CHORUS:
                    CpSettings.InChorus = true;
                    break;
                case ChordProKeyword.END_OF_CHORUS:
                    CpSettings.InChorus = false;
                    break;
                case ChordProKeyword.START_OF_TAB:
                    CpSettings.InTab = true;
                    break;
                case ChordProKeyword.END_OF_TAB:
                    CpSettings.InTab = false;
                    break;
                case ChordProKeyword.START_OF_GRID:
                    CpSettings.InGrid = true;
                    CpSettings.GridDirective = cmd.Command.Text;
                    CpSettings.GridLines.Clear();
                    break;
                case ChordProKeyword.END_OF_GRID:
                    CpSettings.InGrid = false;
                    if (Settings.DisplaySettings.ShowGrids)
                        result.Add(ChordGrid.ParseChordGrid(0, 0, CpSettings));
                    CpSettings.GridLines.Clear();
                    break;
                case ChordProKeyword.COMMENT:
                case ChordProKeyword.COMMENT_BOX:
                    result.AddRange(LayoutRows(null, cmd.Command.Text, CpSettings.ItalicLyricsPaint, CpSettings.ItalicLyricsLineHeight, maxWidth));
                    break;
                case ChordProKeyword.START_OF_PART:
                case ChordProKeyword.START_OF_VERSE:
                    if (cmd.Command.Text.Trim().Length > 0)
                        result.AddRange(LayoutRows(null, cmd.Command.Text.Trim(), CpSettings.PartHeaderPaint, CpSettings.PartHeaderLineHeight, maxWidth));
                    break;
            }
            // Every other directive (and one the map does not know) is not drawn.
            return result;
        }

        if (CpSettings.InChorus)
            line = line.CloneLine().PrependText(CpSettings.Tab, Settings.Version >= 2);
        return base.BuildLine(provider, line, maxWidth, out lyrics);
    }

    /// <summary>
    /// The [chord] tags of a line; true when it has any.
    /// </summary>
    public override bool PopulateChordLine(PangoLine line, List<Chord> chords)
    {
        int before = chords.Count;
        foreach (PangoSpan span in line.Spans)
        {
            foreach (KeyValuePair<int, Chord> c in ExtractInlineChords(span.Text, out _))
                chords.Add(c.Value);
        }
        return chords.Count > before;
    }
}
