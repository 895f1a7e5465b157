/*
 * Represents one line of styled text as an ordered list of spans, and measures, wraps, edits and
 * slices it by character position across span boundaries. The spans' texts are joined into a
 * cached string, and two maps are built from it: one gives the span that owns each character, the
 * other gives the running end offset of each span. Edits that touch positions rebuild the maps at
 * once, and span-list edits null the caches so they are rebuilt lazily. Query methods call
 * CheckForChanges first, so that edits made directly on a span are picked up. A line created with
 * valid set to false ignores edits and reports empty text.
 */
using System.Text;
using System.Text.RegularExpressions;
using SkiaSharp;

namespace MobileSheetsPro;

public class PangoLine
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private List<PangoSpan> spans = new List<PangoSpan>();

    /// <summary>
    /// When false, Text returns an empty string and RefreshMaps, Add, the text edits and the
    /// measuring calls return early.
    /// </summary>
    private bool _valid = true;
    /// <summary>
    /// Cache of all span texts joined in order; null means it must be rebuilt by the Text getter.
    /// </summary>
    public string? _text = null;
    
    // Cache.
    public int[] _endMap;

    // Cache.
    public int[] _indexMap;

    // DPI of draw surface on which text will be drawn
    public double _density;

    public PangoLine(double density)
    {
        this._density = density;
    }

    private PangoLine(bool valid, double density)
    {
        this._valid = valid;
        this._density = density;
    }

    /// <summary>
    /// Starts the line with a single span that holds the whole string.
    /// </summary>
    public PangoLine(string line, bool useNewHeightMeasurement, double density)
    {
        _density = density;
        Spans.Add(new PangoSpan(line, useNewHeightMeasurement, density));
    }


    public PangoLine(PangoLine line)
    {
        // The copied cache is discarded by RefreshMaps below, which rebuilds Text and both maps
        // from the cloned spans unless the source is invalid.
        _text = line._text;
        _density = line._density;
        // Spans are cloned so the copy owns its own span objects and edits to it do not reach the
        // source.
        for (int i = 0; i < line.Spans.Count; i++)
        {
            Spans.Add(line.Spans[i].CloneSpan());
        }

        _valid = line._valid;
        RefreshMaps();
    }
    
    ~PangoLine()
    {
        // Each span's Cleanup runs when the line is finalized, so spans handed out or shared with
        // another line are affected too.
        Cleanup();
    }

    public List<PangoSpan> Spans
    {
        get => spans;
        private set => spans = value;
    }

    public void Cleanup()
    {
        foreach (var t in Spans)
        {
            t.Cleanup();
        }
        
        Spans.Clear();
    }

    public void RefreshMaps()
    {
        if (!_valid)
        {
            return;
        }

        // The cache is cleared first so that Text, read on the next line, is rebuilt from the
        // current spans; a stale length would size the map wrongly.
        _text = null;
        _endMap = new int[Spans.Count];
        _indexMap = new int[this.Text.Length];
        var counter = 0;
        // For spans "ab", "" and "cde" this gives _indexMap [0,0,2,2,2] and _endMap [2,2,5]; an
        // empty span owns no characters but still gets an end offset.
        for (var i = 0; i < Spans.Count; i++)
        {
            var span = Spans[i];
            // Clearing the flag here is what lets CheckForChanges skip the rebuild until a span is
            // edited again.
            span.IsDirty = false;
            var bounds = span.Text.Length;
            for (var j = 0; j < bounds; j++)
            {
                _indexMap[counter] = i;
                counter++;
            }

            _endMap[i] = counter;
        }

        return;
    }

    public int Length
    {
        get { return this.Text.Length; }
    }

    public void Add(PangoSpan span)
    {
        if (!_valid)
        {
            return;
        }

        Spans.Add(span);
        RefreshMaps();
    }

    public void Add(int index, PangoSpan span)
    {
        if (!_valid)
        {
            return;
        }

        Spans.Insert(index, span);
        RefreshMaps();
    }

    /// <summary>
    /// Count and Size both report the number of spans, not characters.
    /// </summary>
    public int Count => Spans.Count;

    public int Size => Spans.Count;

    public PangoSpan Get(int x)
    {
        return Spans[x];
    }

    public PangoSpan this[int index]
    {
        get { return Spans[index]; }
    }

    public string Text
    {
        get
        {
            if (!_valid)
            {
                return "";
            }

            // The cached string is only trusted while it is non-null; every edit path resets it or
            // calls RefreshMaps.
            if (_text != null)
            {
                return _text;
            }

            var sb = new StringBuilder();
            for (int i = 0; i < Spans.Count; i++)
            {
                sb.Append(Spans[i].Text);
            }

            _text = sb.ToString();
            return _text;
        }
    }

    /// <summary>
    /// Remove leading space in first span and trailing space in last span.
    /// </summary>
    /// <returns>this PangoLine</returns>
    public PangoLine Trim()
    {
        // With several spans only the outer edges are trimmed, so a first span made only of spaces
        // becomes empty while leading spaces in the second span remain.
        if (Spans.Count == 0)
        {
            return this;
        }


        if (Spans.Count == 1)
        {
            // May contain more than text, like alignment, etc...
            PangoSpan span = Spans[0];
            // A lone span is trimmed on both sides, keeping its formatting.
            span.Text = span.Text.Trim();
            RefreshMaps();
            return this;
        }
        else
        {
            // First Span
            PangoSpan? first = Spans[0];
            first.Text = PangoParser.TrimStart(first.Text);
            
            // Last Span
            PangoSpan? last = Spans[Spans.Count - 1];
            last.Text = PangoParser.TrimEnd(last.Text);

            RefreshMaps();
            return this;
        }
    }

    public void SetupPaint(SKPaint paint)
    {
        for (var i = 0; i < Spans.Count; i++)
        {
            Spans[i].SetupPaint(paint);
        }
    }

    /// <summary>
    /// True when any span has a FontSize of zero.
    /// </summary>
    public bool IsResizable()
    {
        var resize = false;
        foreach (var t in Spans)
        {
            if (t.FontSize == 0)
            {
                resize = true;
                break;
            }
        }

        return resize;
    }

    public bool HasSizeAdjustments()
    {
        foreach (var t in Spans)
        {
            if (t.HasSizeAdjustments)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Transforms a piece of span text before it is measured or copied; the result replaces the
    /// input.
    /// </summary>
    public delegate string TextProcessor(string? text);

    /// <summary>
    /// Get the width of this PangoLine with a start & end index. Paint parameter should have this PangoLine's density and DPI set before calling.
    /// </summary>
    /// <param name="startIndex"></param>
    /// <param name="endIndex"></param>
    /// <param name="paint"></param>
    /// <param name="processor"></param>
    /// <returns></returns>
    public double GetWidth(int startIndex, int endIndex, SKPaint paint, TextProcessor? processor)
    {
        // Equal indices mean an empty range and give zero width.
        if (startIndex < 0 || endIndex < 0 || !_valid || startIndex == endIndex)
        {
            return 0;
        }
        
        if (_endMap == null)
        {
            RefreshMaps();
        }
        else
        {
            // A span edited since the last rebuild would leave the maps pointing at old offsets.
            CheckForChanges();
        }
        

        if (_indexMap.Length == 0)
        {
            return 0;
        }

        double wid = 0;
        // startIndex must be below Length, or this lookup throws. Example with spans "ab" and
        // "cde", range 1 to 4: span 0 gives "b", startIndex moves to 2, then span 1 gives "cd" and
        // the loop returns.
        var spanIndex = _indexMap[startIndex];
        for (int i = spanIndex; i < Spans.Count; i++)
        {
            var span = Spans[i];
            string txt = span.RenderText;
            // Offsets in the maps are converted to offsets within this span by subtracting where
            // the previous span ended.
            var startFinal = (i > 0 ? _endMap[i - 1] : 0);
            var start = startIndex - startFinal;
            var end = endIndex - startFinal;

            var last = false;
            // When the range runs past this span, only its tail is measured and the loop goes on
            // to the next span; otherwise this span holds the end of the range.
            if (end > txt.Length)
            {
                end = txt.Length;
            }
            else
            {
                last = true;
            }

            string txt2 = CommonUtils.SubstringEx(txt, start, end);
            if (processor != null)
            {
                txt2 = processor.Invoke(txt2);
            }

            // Each span applies its own style before measuring, and its own paint is used when it
            // has one.
            span.SetupPaint(paint);
            var paint2 = span.Paint != null ? span.Paint : paint;
            wid += GetWidth(paint2, txt2);

            if (last)
            {
                return wid;
            }

            // Continue.
            startIndex += (end - start);
        }

        return wid;
    }

    /// <summary>
    /// Measures a plain string, switching to fallback typefaces for characters the paint's typeface
    /// lacks; the paint's typeface is always put back in the finally block.
    /// </summary>
    public double GetWidth(SKPaint? paint, string? text)
    {
        if (text == null || text.Length == 0 || paint == null)
        {
            return 0;
        }

        // Fast path: the current typeface covers every character, so a single measurement is
        // enough.
        if (paint.ContainsGlyphs(text))
        {
            return paint.MeasureText(text);
        }
        
        SKTypeface? orig = paint.Typeface;
        try
        {
            SKTypeface? orig2 = paint.Typeface;

            // RTL
            if (TextUtils.IsRtl(text))
            {
                SKTypeface? replacement = SKFontManager.Default.MatchFamily("Arial Unicode MS",
                                new SKFontStyle(orig2.FontWeight,
                                    orig2.FontWidth, orig2.FontSlant));

                paint.Typeface = replacement;
                return paint.MeasureText(text);
            }

            

            var _curSb = new StringBuilder();
            // The string is walked by text elements, and consecutive elements that need the same
            // typeface are gathered into one run, which is measured with that typeface before the
            // next run starts.
            var chars = PangoSpan.SplitIntoTextElements(text);
            SKTypeface? curTypeface = null;
            double totalWidth = 0;
            
            foreach (string ch in chars)
            {
                if (!orig2.ContainsGlyphs(ch))
                {
                    // Fallback order: a face matched for the element's first char, then DejaVu
                    // Sans with the original style and then any style, then Arial Unicode MS the
                    // same way; a face that still lacks the glyph yields null.
                    SKTypeface? t = SKFontManager.Default.MatchCharacter(ch[0]);
                
                    if (t == null)
                    {
                        t = SKFontManager.Default.MatchFamily("DejaVu Sans",
                                new SKFontStyle(orig2.FontWeight, orig2.FontWidth, orig2.FontSlant));
                        if (t == null)
                        {
                            t = SKFontManager.Default.MatchFamily("DejaVu Sans");
                        }
                        if (t == null || !t.ContainsGlyphs(ch))
                        {
                            t = SKFontManager.Default.MatchFamily("Arial Unicode MS",
                                new SKFontStyle(orig2.FontWeight, orig2.FontWidth, orig2.FontSlant));
                            if (t == null)
                            {
                                t = SKFontManager.Default.MatchFamily("Arial Unicode MS");
                            }

                            if (t == null || !t.ContainsGlyphs(ch))
                            {
                                t = null;
                            }
                        }
                    }
                
                    // With no fallback found, the element joins the current run and is measured
                    // with whatever typeface that run uses.
                    if (t != curTypeface && t != null)
                    {
                        // The pending run is measured with the typeface that was active while it
                        // was collected, before the paint switches.
                        if (_curSb.Length > 0)
                        {
                            // Measure up this section
                            string curSection = _curSb.ToString();
                            totalWidth += paint.MeasureText(curSection);
                            _curSb.Clear();
                        }

                        curTypeface = t;
                        
                        // On Windows the matched face is swapped for one matching the original
                        // weight, width and slant, and the unstyled match is disposed.
                        if (OperatingSystem.IsWindows())
                        {
                            var t2 =
                                SKFontManager.Default.MatchTypeface(t,
                                    new SKFontStyle(orig2.FontWeight, orig2.FontWidth, orig2.FontSlant));
                            if (t != t2 && t2 != null)
                            {
                                t.Dispose();
                                t = t2;
                            }
                        }

                        paint.Typeface = t;
                    }

                    _curSb.Append(ch);
                } 
                else
                {
                    // Characters the original typeface can render close any fallback run and
                    // switch the paint back to the original face.
                    if (curTypeface != orig2)
                    {
                        if (_curSb.Length > 0)
                        {
                            // Measure up this section
                            var curSection = _curSb.ToString();
                            totalWidth += paint.MeasureText(curSection);
                            _curSb.Clear();
                        }
                
                        paint.Typeface = orig2;
                        curTypeface = orig2;
                    }
                    
                    _curSb.Append(ch);
                }
            }

            // The last run is never closed by a switch inside the loop, so it is measured here.
            if (_curSb.Length > 0)
            {
                // Measure up this section
                var curSection = _curSb.ToString();
                totalWidth += paint.MeasureText(curSection);
            }

            return totalWidth;
        }
        finally
        {
            paint.Typeface = orig;
        }
    }
    
    /// <summary>
    /// Returns how many characters from startIndex fit within maxWidth, adding up whole span pieces
    /// while they fit and letting SKPaint.BreakText count the characters of the piece that
    /// overflows.
    /// </summary>
    public int BreakText(int startIndex, int endIndex, double maxWidth, SKPaint paint, TextProcessor? processor)
    {
        if (startIndex < 0 || endIndex < 0 || !_valid)
        {
            return 0;
        }

        if (_endMap == null)
        {
            RefreshMaps();
        }
        else
        {
            CheckForChanges();
        }

        // An empty line has nothing to fit, so startIndex itself is returned.
        if (_indexMap.Length == 0)
        {
            return startIndex;
        }

        double curwid = 0;
        var totalPosition = 0;
        var spanIndex = _indexMap[startIndex];
        for (int i = spanIndex; i < Spans.Count; i++)
        {
            var span = Spans[i];
            var txt = span.RenderText;
            var startFinal = (i > 0 ? _endMap[i - 1] : 0);
            var start = startIndex - startFinal;
            var end = endIndex - startFinal;

            var last = false;
            if (end > txt.Length)
            {
                end = txt.Length;
            }
            else
            {
                last = true;
            }

            // An empty span that does not hold the range end adds no width and is skipped.
            if (txt.Length == 0 && !last)
            {
                continue;
            }

            // A slice that falls outside this span's text stops the walk and returns the
            // characters counted so far.
            if (start < 0 || end < start || start >= txt.Length || end > txt.Length)
            {
                return totalPosition;
            }

            string txt2 = CommonUtils.SubstringEx(txt, start, end);

            if (processor != null)
            {
                txt2 = processor.Invoke(txt2);
            }

            span.SetupPaint(paint);
            var paint2 = span.Paint != null ? span.Paint : paint;
            double wid = GetWidth(paint2, txt2);


            // Example: maxWidth 100, 70 used, this piece measures 50; BreakText gets the remaining
            // 30 and its count is added to totalPosition.
            if (curwid + wid > maxWidth)
            {
                return totalPosition + (int)paint2.BreakText(txt2, (float)(maxWidth - curwid));
            }

            curwid += wid;
            totalPosition += txt2.Length;

            if (last)
            {
                return totalPosition;
            }

            // Continue.
            startIndex += (end - start);
        }

        return startIndex;
    }

    /// <summary>
    /// Replace text of all spans within this PangoLine with the TextProcessor delegate. If delegate is null, the original PangoLine is copied and returned. 
    /// </summary>
    /// <param name="processor"></param>
    /// <returns>Cloned PangoLine with text processed by delegate or a simple clone of the original if processor is null.</returns>
    public PangoLine Replace(TextProcessor? processor)
    {
        // An invalid line or a null processor yields a plain copy.
        if (processor == null || !_valid)
        {
            return CloneLine();
        }

        var newSpans = new List<PangoSpan>();
        foreach (var span in Spans)
        {
            // The processor sees each span's text separately, so a pattern that crosses a span
            // boundary is not seen as one piece.
            var str = processor.Invoke(span.Text);
            var nspan = span.CloneSpan();
            nspan.Text = str;
            newSpans.Add(nspan);
        }

        PangoLine pline = new PangoLine(_density);
        pline.Spans.AddRange(newSpans);
        pline.RefreshMaps();
        return pline;
    }

    /// <summary>
    /// Split this pango spans into a resulting PangoLine with the provided regex which can be trimmed or not.
    /// </summary>
    /// <param name="regex">The regular expression to use to split.</param>
    /// <param name="trim">If string should be trimmed before being split or not.</param>
    /// <returns>A new PangoLine built from all spans within the original with the regex applied.</returns>
    public PangoLine Split(string regex, bool trim)
    {
        PangoLine line = new PangoLine(_density);
        foreach (var span in Spans)
        {
            string[] parts;
            if (trim)
            {
                // With trim set, each span's text is trimmed before splitting, not the line as a
                // whole.
                parts = Regex.Split(span.Text.Trim(), regex);
            }
            else
            {
                parts = Regex.Split(span.Text, regex);
            }

            // Every part, including empty ones that Regex.Split returns, becomes a span with the
            // formatting of the span it came from.
            foreach (var part in parts)
            {
                PangoSpan nspan = span.CloneSpan();
                nspan.Text = part;
                line.Spans.Add(nspan);
            }
        }

        line.RefreshMaps();
        return line;
    }

    public PangoLine Delete(int start, int end)
    {
        if (_indexMap == null)
        {
            RefreshMaps();
        }
        else
        {
            CheckForChanges();
        }

        // An empty or out-of-range range leaves the line unchanged and returns it.
        if (!_valid || start >= _indexMap.Length || start < 0 || end < 0 || end <= start || end > _indexMap.Length)
        {
            return this;
        }

        var remove = new List<int>();
        var remaining = end - start;
        // The loop reads the maps built before the deletion, so start and the _endMap offsets stay
        // in the old coordinates while span texts shrink. Example: spans "ab","cde","f", delete 1
        // to 4: span 0 becomes "a", then span 1 becomes "e".
        while (remaining > 0)
        {
            var spanIndex = _indexMap[start];
            PangoSpan span = Spans[spanIndex];
            var txt = span.Text;
            var startFinal = (spanIndex > 0 ? _endMap[spanIndex - 1] : 0);
            var fragStart = start - startFinal;
            var fragEnd = end - startFinal;


            // The range reaches this span's end: a span deleted from its first character is marked
            // for removal, otherwise it keeps only its head.
            if (fragEnd >= txt.Length)
            {
                fragEnd = txt.Length;
                var offset = fragEnd - fragStart;
                start += offset;
                remaining -= offset;
                if (fragStart == 0)
                {
                    // Remove.
                    remove.Add(spanIndex);
                }
                else
                {
                    span.Text = CommonUtils.SubstringEx(txt, 0, fragStart);
                }
            }
            else
            {
                // The range ends inside this span, so its middle or head is cut out and no further
                // spans are touched.
                if (fragStart > 0)
                {
                    span.Text = CommonUtils.SubstringEx(txt, 0, fragStart) + txt.Substring(fragEnd);
                }
                else
                {
                    span.Text = txt.Substring(fragEnd);
                }

                break;
            }
        }

        // Removal runs from the highest index down so earlier removals do not shift the indexes
        // still to be removed.
        for (int i = remove.Count - 1; i >= 0; i--)
        {
            Spans.RemoveAt(remove[i]);
        }

        // Merge spans.
        for (int i = 1; i < Spans.Count; i++)
        {
            string str = Spans[i].Text;
            if (str.Contains("\n") || str.Contains(" "))
            {
                // Dont merge.
                i++;
            }
            else
            {
                if (Spans[(i - 1)].Matches((Spans[i])))
                {
                    Spans[i - 1].AddText(Spans[i].Text);
                    Spans.RemoveAt(i);
                    i--;
                }
            }
        }

        RefreshMaps();
        return this;
    }

    public void Insert(int index, string str)
    {
        if (!_valid || Spans.Count == 0 || index < 0 || str.Length == 0)
        {
            return;
        }

        if (_indexMap == null)
        {
            RefreshMaps();
        }
        else
        {
            CheckForChanges();
        }

        // An index at or past the end is clamped to the line length, so the text is appended to
        // the last span.
        if (index >= _indexMap.Length)
        {
            index = _indexMap.Length;
        }

        // A boundary index belongs to the span that starts there, so text inserted between "ab"
        // and "cde" at index 2 gets the second span's formatting; an index at the end goes into
        // the last span.
        var spanIndex = index < _indexMap.Length ? _indexMap[index] : Spans.Count - 1;
        var span = Spans[spanIndex];
        var startFinal = (spanIndex > 0 ? _endMap[spanIndex - 1] : 0);
        var fragStart = index - startFinal;
        var txt = span.Text;
        var sb = new StringBuilder(txt);
        sb.Insert(fragStart, str);
        span.Text = sb.ToString();
        RefreshMaps();
    }

    public PangoSpan? GetSpanForIndex(int index)
    {
        if (Spans.Count == 0)
        {
            return null;
        }

        if (_indexMap == null)
        {
            RefreshMaps();
        }
        else
        {
            CheckForChanges();
        }

        // Out-of-range indexes fall back to the first span instead of failing.
        if (index < 0 || index >= _indexMap.Length)
        {
            return Spans[0];
        }

        return Spans[_indexMap[index]];
    }

    public int GetStartIndexForSpan(PangoSpan span)
    {
        if (Spans.Count == 0)
        {
            return 0;
        }

        if (_indexMap == null)
        {
            RefreshMaps();
        }
        else
        {
            CheckForChanges();
        }

        // A span not in this line gives IndexOf -1 and a start of 0.
        int i = Spans.IndexOf(span);
        return (i > 0 ? _endMap[i - 1] : 0);
    }

    public bool IsBreakable
    {
        get
        {
            foreach (var span in Spans)
            {
                // True when some span has text and is not marked NotBreakable.
                if (span.Text.Length > 0 && !span.NotBreakable)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// A position inside a NotBreakable span is moved back to that span's start so a break never
    /// lands inside it; other positions are returned as given.
    /// </summary>
    public int CheckIsBreakable(int index)
    {
        PangoSpan span = GetSpanForIndex(index);
        if (span != null && span.NotBreakable)
        {
            return GetStartIndexForSpan(span);
        }
        else
        {
            return index;
        }
    }

    public void RemoveOffsets()
    {
        foreach (var span in Spans)
        {
            // Clears each span's BaselineShift.
            span.BaselineShift = 0;
        }
    }

    public void ClearLastPaint()
    {
        foreach (var span in Spans)
        {
            span.ClearLastPaint();
        }
    }


    /// <summary>
    /// Sums each span's own width; a span whose measuring throws adds nothing instead of failing
    /// the whole line.
    /// </summary>
    public double GetWidth(SKPaint? paint)
    {
        double wid = 0;
        var i = 0;
        while (i < Spans.Count)
        {
            try
            {
                PangoSpan span = Spans[i];
                wid += span.GetWidth(paint);
            }
            catch (Exception)
            {
            }

            i++;
        }

        return wid;
    }

    /// <summary>
    /// The line is as tall as its tallest span.
    /// </summary>
    public double GetHeight(SKPaint? paint)
    {
        var height = 0d;
        foreach (var span in Spans)
        {
            var h = span.GetHeight(paint);
            if (h > height)
            {
                height = h;
            }
        }

        return height;
    }

    public bool OnlySimpleSpans(SKPaint? paint)
    {
        foreach (var span in Spans)
        {
            if (!span.IsSimpleText(paint))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Tallest reach above the baseline plus the deepest negative offset plus spacing. Example:
    /// spans of height 10 at offset 0 and height 8 at offset -3 with spacing 2 give 10 + 3 + 2 =
    /// 15.
    /// </summary>
    public double GetLineHeight(double lineHeight, double lineSpacing, SKPaint? paint)
    {
        double height = 0;
        double negativeOffset = 0;
        foreach (var span in Spans)
        {
            double h = span.GetHeight(paint);
            double offset = span.GetTotalOffset(paint);

            if (offset + h > height)
            {
                height = offset + h;
            }

            if (offset < 0 && offset < negativeOffset)
            {
                negativeOffset = offset;
            }
        }

        double maxHeight = height - negativeOffset + lineSpacing;

        // With only simple spans the configured lineHeight wins even when smaller, so lineHeight
        // 12 returns 12; otherwise the result is the larger of 12 and 15.
        if (OnlySimpleSpans(paint) && lineHeight < maxHeight)
        {
            maxHeight = lineHeight;
        }

        return Math.Max(lineHeight, maxHeight);
    }

    public PangoLine PrependText(string text, bool useNewHeightMeasurement)
    {
        if (!_valid)
        {
            return this;
        }

        // Caches are nulled rather than rebuilt; the next query method rebuilds them through its
        // null check.
        _text = null;
        _endMap = null;
        _indexMap = null;
        if (Spans.Count == 0)
        {
            Spans.Add(new PangoSpan(text, useNewHeightMeasurement, _density));
            return this;
        }

        // The prepended text takes the formatting of the first span.
        PangoSpan span = Spans[0];
        // The prepended text takes the formatting of the first span.
        span.Text = text + span.Text;
        return this;
    }

    public PangoLine AppendText(string text, bool useNewHeightMeasurement)
    {
        if (!_valid)
        {
            return this;
        }

        _text = null;
        _endMap = null;
        _indexMap = null;
        if (Spans.Count == 0)
        {
            Spans.Add(new PangoSpan(text, useNewHeightMeasurement, _density));
            return this;
        }


        // The appended text takes the formatting of the last span.
        PangoSpan span = Spans[Spans.Count - 1];
        span.Text = span.Text + text;
        return this;
    }

    /// <summary>
    /// First and Last throw when the line has no spans.
    /// </summary>
    public PangoSpan First()
    {
        return Spans[0];
    }

    public PangoSpan Last()
    {
        return Spans[Spans.Count - 1];
    }

    /// <summary>
    /// The other line's span objects are added by reference, so both lines hold the same spans
    /// afterwards.
    /// </summary>
    public PangoLine Prepend(PangoLine line)
    {
        List<PangoSpan> list = new List<PangoSpan>();
        list.AddRange(line.Spans);
        list.AddRange(Spans);
        Spans = list;
        _text = null;
        _endMap = null;
        _indexMap = null;
        return this;
    }

    /// <summary>
    /// As with Prepend, the added spans are shared with the other line rather than cloned.
    /// </summary>
    public PangoLine Append(PangoLine line)
    {
        _text = null;
        _endMap = null;
        _indexMap = null;
        Spans.AddRange(line.Spans);
        return this;
    }

    public PangoLine Substring(int beginIndex)
    {
        // An end of -1 means the end of the line.
        return Substring(beginIndex, -1);
    }

    public PangoLine Substring(int beginIndex, int endIndex)
    {
        if (_indexMap == null || _endMap == null)
        {
            RefreshMaps();
        }
        else
        {
            CheckForChanges();
        }

        if (Spans.Count == 0)
        {
            return new PangoLine(_density);
        }

        if (endIndex < 0)
        {
            // The last span's end offset equals the length of the whole line.
            endIndex = _endMap[Spans.Count - 1];
        }

        if (beginIndex == endIndex)
        {
            return new PangoLine(_density);
        }

        if (!_valid || beginIndex >= _indexMap.Length || beginIndex < 0 || endIndex < 0 || endIndex <= beginIndex ||
            endIndex > _indexMap.Length)
        {
            // Invalid ranges return this line itself, not a copy, so callers editing the result
            // edit the original.
            return this;
        }

        var line = new PangoLine(_density);

        var remaining = endIndex - beginIndex;
        while (remaining > 0)
        {
            var spanIndex = _indexMap[beginIndex];
            var span = Spans[spanIndex];
            var txt = span.Text;
            var startFinal = (spanIndex > 0 ? _endMap[spanIndex - 1] : 0);
            var fragStart = beginIndex - startFinal;
            var fragEnd = endIndex - startFinal;

            if (fragStart == fragEnd)
            {
                // Nothing inside
                line.RefreshMaps();
                return line;
            }

            // The range runs past this span, so its tail is copied (or the whole span when
            // fragStart is 0) and the walk moves on; a range ending exactly at a span's end uses
            // the branch below instead.
            if (fragEnd > txt.Length)
            {
                fragEnd = txt.Length;
                var offset = fragEnd - fragStart;
                beginIndex += offset;
                remaining -= offset;
                if (fragStart < txt.Length)
                {
                    if (fragStart > 0)
                    {
                        PangoSpan nspan = span.CloneSpan();
                        nspan.Text = txt.Substring(fragStart);
                        line.Spans.Add(nspan);
                    }
                    else
                    {
                        line.Spans.Add(span.CloneSpan());
                    }
                }
            }
            else
            {
                // The range ends in this span, so only the slice up to fragEnd is copied and the
                // walk stops. Example: spans "ab","cde", range 1 to 4 gives "b" then "cd".
                PangoSpan nspan = span.CloneSpan();
                nspan.Text = CommonUtils.SubstringEx(txt, fragStart, fragEnd);
                line.Spans.Add(nspan);
                break;
            }
        }

        line.RefreshMaps();
        return line;
    }

    /// <summary>
    /// Returns the most negative span offset, or 0 when no span sits below zero.
    /// </summary>
    public double GetNegativeOffset(SKPaint? paint)
    {
        double offset = 0;
        foreach (var span in Spans)
        {
            double spanOffset = span.GetTotalOffset(paint);
            if (spanOffset < offset)
            {
                offset = spanOffset;
            }
        }

        return offset;
    }

    /// <summary>
    /// A single dirty span is enough to rebuild both maps and the cached text for the whole line.
    /// </summary>
    public void CheckForChanges()
    {
        bool changes = false;
        foreach (var span in Spans)
        {
            if (span.IsDirty)
            {
                changes = true;
                break;
            }
        }

        if (changes)
        {
            RefreshMaps();
        }
    }

    /// <summary>
    /// A deep copy built by the copy constructor, with cloned spans and fresh maps.
    /// </summary>
    public PangoLine CloneLine()
    {
        return new PangoLine(this);
    }
}
