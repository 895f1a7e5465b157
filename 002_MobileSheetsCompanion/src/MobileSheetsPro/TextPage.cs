using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using MobileSheetsPro.Text;
using SkiaSharp;

namespace MobileSheetsPro;

/// <summary>
/// One page of a text document. Build takes lines from the document until the page is full:
/// each line is broken to the usable width, chord lines are paired with the lyrics below them
/// and [chord] tags are lifted out of the lyrics, so every chord is drawn above the word it
/// belongs to. When a line no longer fits, a further column is opened if the page is wide enough
/// (TextConfig.UseMultipleColumns), otherwise the line is handed back for the next page.
/// </summary>
public class TextPage
{
    public static Regex _wordRegex = new Regex("\\s+");

    protected TextLineProvider _provider;
    protected int _pageNum;
    protected PangoLine _leftOverLyrics;
    protected bool _pageBreak;
    private bool _headerDone;

    public TextPage(TextLineProvider provider) : this(provider, 0)
    {
    }

    public TextPage(TextLineProvider provider, int pageNum)
    {
        _provider = provider;
        _pageNum = pageNum;
    }

    public DocumentSettings Settings { get; set; }

    public List<TextLine> Lines { get; } = new List<TextLine>();

    /// <summary>
    /// Lines a page was started with by BreakPage (its first column).
    /// </summary>
    public List<TextLine> ColumnLines { get; set; } = new List<TextLine>();

    public List<List<TextLine>> Columns { get; } = new List<List<TextLine>>();

    public double LongestLineWidth { get; set; }

    /// <summary>
    /// Height already used at the top of the page before Build adds lines.
    /// </summary>
    public double YOffset { get; set; }

    /// <summary>
    /// True when some line had to be broken to fit the page width.
    /// </summary>
    public bool LineBreakOccurred { get; protected set; }

    /// <summary>
    /// Fills the page. Returns the line that did not fit (its lyrics line, if it took one, comes
    /// from GetLeftOverLyrics), or null when the document ran out of lines.
    /// </summary>
    public virtual PangoLine Build(TextLineProvider provider, DocumentSettings settings)
    {
        Settings = settings;
        _provider = provider;
        double top = settings.TopMargin + YOffset;
        double bottom = settings.PageHeight - settings.BottomMargin;
        double usable = settings.PageWidth - settings.LeftMargin - settings.RightMargin;
        double y = top;
        if (!_headerDone)
        {
            _headerDone = true;
            if (_pageNum == 0)
                y = BuildHeader(y, usable);
        }

        double columnTop = y, colX = 0, colWidth = 0;
        List<TextLine> column = new List<TextLine>();
        Columns.Add(column);
        while (true)
        {
            PangoLine line = provider.GetNextLine();
            if (line == null)
                break;
            provider.TransposeNextLine();
            if (IsPageBreak(line))
            {
                _pageBreak = true;
                break;
            }

            List<TextLine> built = BuildLine(provider, line, usable - colX, out PangoLine lyrics);
            if (built.Count == 0)
                continue;

            double height = 0, width = 0;
            foreach (TextLine b in built)
            {
                height += b.GetLineHeight(settings.LyricsLineHeight, settings.LineSpacing, settings.LyricsPaint);
                width = Math.Max(width, GetWidth(b));
            }

            if (y + height > bottom && Lines.Count > 0)
            {
                foreach (TextLine b in built)
                    b.Cleanup();
                // A further column when the page has room for one as wide as this one.
                if (TextConfig.UseMultipleColumns && column.Count > 0 &&
                    colX + 2 * Math.Max(colWidth, width) + settings.ColumnMargin <= usable)
                {
                    colX += colWidth + settings.ColumnMargin;
                    colWidth = 0;
                    y = columnTop;
                    column = new List<TextLine>();
                    Columns.Add(column);
                    if (lyrics != null)
                        provider.GoBackOneLine(lyrics);
                    provider.GoBackOneLine(line);
                    continue;
                }

                _leftOverLyrics = lyrics;
                return line;
            }

            foreach (TextLine b in built)
            {
                double h = b.GetLineHeight(settings.LyricsLineHeight, settings.LineSpacing, settings.LyricsPaint);
                b.OffsetLine(settings.LeftMargin + colX, y);
                b.RtlOffset = usable - colX - GetWidth(b);
                y += h;
                Lines.Add(b);
                column.Add(b);
            }
            colWidth = Math.Max(colWidth, width);
            LongestLineWidth = Math.Max(LongestLineWidth, colX + colWidth);
        }
        return null;
    }

    public PangoLine GetLeftOverLyrics()
    {
        return _leftOverLyrics;
    }

    /// <summary>
    /// True when Build stopped at a forced page break rather than at the page bottom.
    /// </summary>
    public bool IsForcedPageBreak => _pageBreak;

    public bool NeedsPageBreak()
    {
        return _pageBreak;
    }

    /// <summary>
    /// Starts the page that follows a forced break; the document builds on it next.
    /// </summary>
    public void BreakPage(TextLineProvider provider)
    {
        provider.BreakPage(new List<TextLine>(), 0, 0);
    }

    protected virtual bool IsPageBreak(PangoLine line)
    {
        return false;
    }

    public void Render(SKCanvas canvas)
    {
        foreach (TextLine line in Lines)
            line.Render(canvas, Settings);
    }

    public string GetUrl(double x, double y)
    {
        foreach (TextLine line in Lines)
        {
            if (line.HasUrl && line is TextPageLine tl)
            {
                string url = tl.GetUrl(x, y);
                if (url != null)
                    return url;
            }
        }
        return null;
    }

    public void Cleanup()
    {
        foreach (TextLine line in Lines)
            line.Cleanup();
        Lines.Clear();
        Columns.Clear();
    }

    /// <summary>
    /// Fills chords with the chords of a line whose every word is a chord, and says whether it is
    /// one; any other line gives false.
    /// </summary>
    public virtual bool PopulateChordLine(PangoLine line, List<Chord> chords)
    {
        return AllChords(line, chords);
    }

    protected bool AllChords(PangoLine line, List<Chord> chords)
    {
        int found = 0;
        foreach (PangoSpan span in line.Spans)
        {
            string word = span.Text.Trim();
            if (word.Length == 0)
                continue;
            Chord c = Chord.ParseChord(word, false, Settings.SourceLocale, Settings.DisplayLocale);
            if (c == null)
                return false;
            chords.Add(c);
            found++;
        }
        return found > 0;
    }

    protected bool IsChordLine(PangoLine line)
    {
        return line.Text.Trim().Length > 0 && AllChords(SplitWords(line.Text), new List<Chord>());
    }

    protected PangoLine SplitWords(string text)
    {
        PangoLine words = new PangoLine(Settings.Density);
        foreach (string w in _wordRegex.Split(text.Trim()))
            words.Spans.Add(new PangoSpan(w, Settings.Version >= 2, Settings.Density));
        return words;
    }

    /// <summary>
    /// Lays out title and artist lines at the top of the first page; returns the y below them.
    /// </summary>
    protected virtual double BuildHeader(double y, double usable)
    {
        TextDisplaySettings ds = Settings.DisplaySettings;
        if (ds.ShowTitle)
        {
            foreach (PangoLine title in Settings.Titles)
                y = AddHeaderLine(title, Settings.TitlePaint, Settings.TitleLineHeight, y, usable);
        }
        if (ds.ShowMeta && Settings.Artists.Count > 0)
        {
            PangoLine meta = new PangoLine(string.Join(Styles.ARTIST_SEP, Settings.Artists), Settings.Version >= 2, Settings.Density);
            y = AddHeaderLine(meta, Settings.MetaPaint, Settings.MetaLineHeight, y, usable);
        }
        return y;
    }

    protected double AddHeaderLine(PangoLine text, SKPaint paint, double lineHeight, double y, double usable)
    {
        if (text == null || text.Text.Trim().Length == 0)
            return y;
        foreach (TextPageLine line in LayoutRows(null, text.Text.Trim(), paint, lineHeight, usable))
        {
            // Headers are centred on the page.
            line.OffsetLine(Settings.LeftMargin + Math.Max(0, (usable - line.Width) / 2), y);
            y += line.Height;
            Lines.Add(line);
        }
        return y;
    }

    protected virtual SKPaint LyricsPaint => Settings.LyricsPaint;

    protected virtual double LyricsLineHeight => Settings.LyricsLineHeight;

    /// <summary>
    /// Turns one document line (with the lyrics line under it when it is a chord line) into page
    /// lines with their top-left corner at 0,0. lyrics is the extra line taken, if any.
    /// </summary>
    protected virtual List<TextLine> BuildLine(TextLineProvider provider, PangoLine line, double maxWidth, out PangoLine lyrics)
    {
        lyrics = null;
        string text = line.Text;
        List<TextLine> result = new List<TextLine>();
        if (text.Trim().Length == 0)
        {
            result.Add(new TextPageLine(LyricsLineHeight));
            return result;
        }

        List<Chord> chords = new List<Chord>();
        if (AllChords(SplitWords(text), chords))
        {
            PangoLine next = provider.GetNextLine();
            if (next != null)
                provider.TransposeNextLine();
            if (next != null && next.Text.Trim().Length > 0 && !IsChordLine(next) && !IsDirective(next))
                lyrics = next;
            else if (next != null)
                provider.GoBackOneLine(next);
            result.AddRange(LayoutRows(GetChordColumns(text), lyrics?.Text ?? "", LyricsPaint, LyricsLineHeight, maxWidth));
            return result;
        }

        if (text.IndexOf('[') >= 0)
        {
            List<KeyValuePair<int, Chord>> inline = ExtractInlineChords(text, out string plain);
            if (inline.Count > 0)
            {
                result.AddRange(LayoutRows(inline, plain, LyricsPaint, LyricsLineHeight, maxWidth));
                return result;
            }
        }

        result.AddRange(LayoutSpans(line, LyricsPaint, LyricsLineHeight, maxWidth));
        return result;
    }

    protected virtual bool IsDirective(PangoLine line)
    {
        return false;
    }

    /// <summary>
    /// The chords of a chord line, keyed by the column each starts at.
    /// </summary>
    protected List<KeyValuePair<int, Chord>> GetChordColumns(string text)
    {
        var list = new List<KeyValuePair<int, Chord>>();
        foreach (Match m in Regex.Matches(text, "\\S+"))
        {
            Chord c = Chord.ParseChord(m.Value, false, Settings.SourceLocale, Settings.DisplayLocale);
            if (c != null)
                list.Add(new KeyValuePair<int, Chord>(m.Index, c));
        }
        return list;
    }

    /// <summary>
    /// Lifts [chord] tags out of a lyrics line: plain gets the lyrics alone and each chord is
    /// keyed by the lyrics index it sits over. Bracketed text that is no chord stays in the
    /// lyrics.
    /// </summary>
    protected List<KeyValuePair<int, Chord>> ExtractInlineChords(string text, out string plain)
    {
        var list = new List<KeyValuePair<int, Chord>>();
        StringBuilder sb = new StringBuilder();
        int i = 0;
        while (i < text.Length)
        {
            if (text[i] == '[')
            {
                int end = text.IndexOf(']', i + 1);
                if (end > i)
                {
                    Chord c = Chord.ParseChord(text.Substring(i + 1, end - i - 1), true, Settings.SourceLocale, Settings.DisplayLocale);
                    if (c != null)
                    {
                        list.Add(new KeyValuePair<int, Chord>(sb.Length, c));
                        i = end + 1;
                        continue;
                    }
                }
            }
            sb.Append(text[i]);
            i++;
        }
        plain = sb.ToString();
        return list;
    }

    /// <summary>
    /// Transposes a chord by the document's transpose and capo settings.
    /// </summary>
    protected void TransformChord(Chord chord)
    {
        TextDisplaySettings ds = Settings.DisplaySettings;
        if (ds.EnableTranspose || ds.EnableCapo)
        {
            chord.Transform(0, ds.EnableTranspose ? ds.TransposeSteps : 0, ds.EnableCapo ? ds.Capo : 0,
                ds.TransposeKey == -1 ? ds.DocKey.KeyValue : ds.TransposeKey, ds.DocKey.IsMinor, ds.UseSharps);
        }
    }

    /// <summary>
    /// Breaks lyrics (with the chords keyed by lyrics index) into rows that fit maxWidth. Each
    /// chord is drawn above the lyrics from its index on; a chord that would run into the one
    /// before it is moved right.
    /// </summary>
    protected List<TextPageLine> LayoutRows(List<KeyValuePair<int, Chord>> chords, string lyrics, SKPaint lyricsPaint, double lyricsLineHeight, double maxWidth)
    {
        TextDisplaySettings ds = Settings.DisplaySettings;
        bool showChords = chords != null && chords.Count > 0 && (ds == null || ds.ShowChords);
        bool showLyrics = ds == null || ds.ShowLyrics;
        if (!showLyrics)
            lyrics = "";
        SKPaint chordPaint = Settings.ChordsPaint;
        double spaceWidth = lyricsPaint.MeasureText(" ");
        double gap = chordPaint != null ? chordPaint.MeasureText(" ") : spaceWidth;

        List<KeyValuePair<int, int>> rows = BreakIntoRows(lyrics, lyricsPaint, maxWidth);
        if (rows.Count > 1)
            LineBreakOccurred = true;

        List<TextPageLine> result = new List<TextPageLine>();
        int chordIndex = 0;
        for (int r = 0; r < rows.Count; r++)
        {
            int start = rows[r].Key, end = rows[r].Value;
            bool lastRow = r == rows.Count - 1;
            string rowText = lyrics.Substring(start, end - start).TrimEnd();
            double chordHeight = 0;
            List<ChordWord> rowChords = new List<ChordWord>();
            if (showChords)
            {
                double minX = 0;
                // Chords with no lyrics under them are spaced as written in the chord line.
                SKPaint measure = lyrics.Length > 0 ? lyricsPaint : chordPaint;
                while (chordIndex < chords.Count && (lastRow || chords[chordIndex].Key < end))
                {
                    int idx = chords[chordIndex].Key;
                    Chord chord = chords[chordIndex].Value;
                    chordIndex++;
                    TransformChord(chord);
                    Settings.TotalNumberOfChords++;
                    string source = lyrics.Length > 0 ? lyrics : new string(' ', idx);
                    double x = idx <= source.Length
                        ? measure.MeasureText(source.Substring(start, Math.Max(0, idx - start)))
                        : measure.MeasureText(source.Substring(start)) + (idx - source.Length) * spaceWidth;
                    x = Math.Max(x, minX);
                    PangoSpan span = new PangoSpan(chord.FullText, Settings.Version >= 2, Settings.Density);
                    rowChords.Add(new ChordWord(chord, span, x, 0, chordPaint));
                    minX = x + chordPaint.MeasureText(chord.FullText) + gap;
                }
                if (rowChords.Count > 0)
                    chordHeight = Settings.ChordsLineHeight;
            }

            double height = chordHeight + (rowText.Length > 0 || rowChords.Count == 0 ? lyricsLineHeight : 0);
            TextPageLine line = new TextPageLine(height);
            line.ChordHighlight = Settings.ChordHighlight;
            double chordBaseline = chordPaint != null ? -chordPaint.FontMetrics.Ascent : 0;
            foreach (ChordWord cw in rowChords)
            {
                cw.Y = chordBaseline;
                line.Chords.Add(cw);
            }
            if (rowText.Length > 0)
            {
                PangoSpan span = new PangoSpan(rowText, Settings.Version >= 2, Settings.Density);
                line.Words.Add(new TextWord(span, 0, chordHeight - lyricsPaint.FontMetrics.Ascent, lyricsPaint));
            }
            line.Width = Math.Max(lyricsPaint.MeasureText(rowText), rowChords.Count > 0 ? rowChords[^1].X + rowChords[^1].GetWidth() : 0);
            result.Add(line);
        }
        return result;
    }

    /// <summary>
    /// Start and end index of each row when text is broken at spaces to fit maxWidth; a word wider
    /// than a row is broken inside.
    /// </summary>
    protected static List<KeyValuePair<int, int>> BreakIntoRows(string text, SKPaint paint, double maxWidth)
    {
        var rows = new List<KeyValuePair<int, int>>();
        int start = 0;
        if (TextConfig.WrapText)
        {
            while (start < text.Length && paint.MeasureText(text.Substring(start).TrimEnd()) > maxWidth)
            {
                int n = Math.Max(1, (int)paint.BreakText(text.Substring(start), (float)maxWidth));
                int end = start + n;
                if (end < text.Length && text[end] != ' ')
                {
                    int space = text.LastIndexOf(' ', end - 1, end - start);
                    if (space > start)
                        end = space + 1;
                }
                rows.Add(new KeyValuePair<int, int>(start, end));
                start = end;
            }
        }
        rows.Add(new KeyValuePair<int, int>(start, text.Length));
        return rows;
    }

    /// <summary>
    /// A line without chords. Its spans keep their own formatting when it fits; a line too wide is
    /// broken as plain text.
    /// </summary>
    protected List<TextPageLine> LayoutSpans(PangoLine line, SKPaint paint, double lineHeight, double maxWidth)
    {
        if (!TextConfig.WrapText || line.GetWidth(paint) <= maxWidth)
        {
            TextPageLine row = new TextPageLine(lineHeight);
            double x = 0;
            double baseline = -paint.FontMetrics.Ascent;
            foreach (PangoSpan span in line.Spans)
            {
                if (span.Length == 0)
                    continue;
                TextWord word = new TextWord(span.CloneSpan(), x, baseline, paint);
                row.Words.Add(word);
                x += word.GetWidth();
            }
            row.Width = x;
            return new List<TextPageLine> { row };
        }
        return LayoutRows(null, line.Text, paint, lineHeight, maxWidth);
    }

    private static double GetWidth(TextLine line)
    {
        return line is TextPageLine tl ? tl.Width : 0;
    }

    /// <summary>
    /// Pads lyrics at index by at least add pixels so the chord above it clears the one before:
    /// dashes inside a word, spaces between words. Returns the width added.
    /// </summary>
    public static double OffsetLyrics(StringBuilder text, PangoLine line, int index, int length, double add,
        double dashWidth, double headerWidth, double headerWidthColon, double headerWidthSpace)
    {
        bool inWord = index > 0 && index < text.Length && char.IsLetterOrDigit(text[index - 1]) && char.IsLetterOrDigit(text[index]);
        string pad = inWord ? Styles.DASH_TEXT : Styles.HEADER_TEXT;
        double unit = inWord ? dashWidth : headerWidth;
        int count = (int)Math.Ceiling(add / unit);
        StringBuilder padding = new StringBuilder();
        for (int i = 0; i < count; i++)
            padding.Append(pad);
        text.Insert(index, padding.ToString());
        line?.Insert(index, padding.ToString());
        return count * unit;
    }

    /// <summary>
    /// Reads the directive at firstDir ("{name}" or "{name: value}"); null when it is not closed.
    /// The name is lower-cased; the value is an empty line when there is none.
    /// </summary>
    public static ChordProKeyword GetChordProKeyword(PangoLine line, int firstDir)
    {
        string text = line.Text;
        int close = text.IndexOf('}', firstDir + 1);
        if (close < 0)
            return null;
        string inner = text.Substring(firstDir + 1, close - firstDir - 1);
        int sep = inner.IndexOfAny(new[] { ':', ' ' });
        string keyword = (sep >= 0 ? inner.Substring(0, sep) : inner).Trim().ToLowerInvariant();
        PangoLine command = sep >= 0
            ? line.Substring(firstDir + 1 + sep + 1, close).Trim()
            : new PangoLine(line._density);
        return new ChordProKeyword(keyword, command);
    }

    public class HighlightPart
    {
        public HighlightPart(PangoLine text, bool isHighlight)
        {
            Text = text;
            IsHighlight = isHighlight;
        }

        public PangoLine Text { get; }
        public bool IsHighlight { get; }
    }

    /// <summary>
    /// Splits a line into its highlight directive (the keyword map's highlight code) and the rest.
    /// </summary>
    public static List<HighlightPart> GetHighlightParts(PangoLine line, bool trim)
    {
        var parts = new List<HighlightPart>();
        int firstDir = TextUtils.GetFirstDirectiveIndex(line.Text);
        ChordProKeyword cmd = firstDir >= 0 ? GetChordProKeyword(line, firstDir) : null;
        if (cmd != null && ChordProKeyword.KeywordMap.TryGetValue(cmd.Keyword, out int code) && code == ChordProKeyword.HIGHLIGHT)
            parts.Add(new HighlightPart(trim ? cmd.Command.Trim() : cmd.Command, true));
        else
            parts.Add(new HighlightPart(trim ? line.Trim() : line, false));
        return parts;
    }
}

/// <summary>
/// A laid-out row of a page: lyrics words with the chords drawn above them.
/// </summary>
public class TextPageLine : TextLine
{
    private double _y;

    public TextPageLine(double height)
    {
        Height = height;
    }

    public List<TextWord> Words { get; } = new List<TextWord>();

    public List<ChordWord> Chords { get; } = new List<ChordWord>();

    public double Height { get; set; }

    public double Width { get; set; }

    public double RtlOffset { get; set; }

    public SKPaint ChordHighlight { get; set; }

    public bool HasUrl => Words.Exists(w => w.IsUrl);

    public void Render(SKCanvas canvas, DocumentSettings settings)
    {
        foreach (ChordWord chord in Chords)
        {
            if (ChordHighlight != null)
            {
                double w = chord.GetWidth();
                double top = chord.Y + chord.Paint.FontMetrics.Ascent;
                canvas.DrawRect((float)chord.X, (float)top, (float)w, (float)(chord.Y + chord.Paint.FontMetrics.Descent - top), ChordHighlight);
            }
            chord.RenderForeground(canvas);
        }
        foreach (TextWord word in Words)
        {
            word.RenderBackground(canvas);
            word.RenderForeground(canvas);
        }
    }

    public void OffsetLine(double dx, double dy)
    {
        _y += dy;
        foreach (TextWord w in Words)
            w.Offset(dx, dy);
        foreach (ChordWord c in Chords)
            c.Offset(dx, dy);
    }

    public double GetYOffset()
    {
        return _y;
    }

    public double GetLineHeight(double lineHeight, double lineSpacing, SKPaint paint)
    {
        return Height;
    }

    public string GetUrl(double x, double y)
    {
        foreach (TextWord w in Words)
        {
            string url = w.GetUrl(x, y);
            if (url != null)
                return url;
        }
        return null;
    }

    public void Cleanup()
    {
        foreach (TextWord w in Words)
            w.Cleanup();
        foreach (ChordWord c in Chords)
            c.Cleanup();
        Words.Clear();
        Chords.Clear();
    }
}
