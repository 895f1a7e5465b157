/*
 * Lays out song text written in ChordPro form, building on the plain text document and its pages.
 * One settings object, reachable both as _cpSettings and as the base class's _settings, holds
 * every paint, line height, parse flag and piece of metadata, so the setup, parsing, paging and
 * sizing code all read and write the same state. Lines are parsed through ProcessLine and
 * ProcessKeyword into that object, and GeneratePages then has ChordProPage instances build pages
 * until no input or leftover text remains. AutoSizeFont measures the widest line and any chord
 * grids to choose font sizes, then re-lays the document until no page reports a line break. Static
 * helpers copy the collected metadata into the song library, and ChooseDocumentType inspects a
 * file to decide whether it should be read as ChordPro at all.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using MobileSheetsPro.Text;
using SkiaSharp;

namespace MobileSheetsPro;

#region ChordPro Document

/// <summary>
/// Adds ChordPro directives, chorus, tab and grid handling, metadata collection and automatic font
/// sizing to TextDocument.
/// </summary>
public class ChordProDocument : TextDocument
{
    /// <summary>
    /// The same instance is also stored in the base class's _settings, so a change made through
    /// either field shows up in both.
    /// </summary>
    private ChordProSettings _cpSettings;

    public ChordProDocument(double density, bool inMainActivity = false) : base(density, inMainActivity)
    {
        // Marks the base document as ChordPro so shared base-class code can branch on it.
        _isChordPro = true;
    }

    public ChordProSettings ChordProSettings => _cpSettings;

    public override bool IsChordPro => true;

    /// <summary>
    /// Runs before any paint setup and needs _file to be set already, because the display settings
    /// are taken from the current file.
    /// </summary>
    protected override void CreateSettings()
    {
        // Cleans up the previous settings object, if any, so a rebuild does not leave the old one
        // holding resources.
        _cpSettings?.Cleanup();
        _cpSettings = new ChordProSettings();
        // Aliasing _settings to the ChordPro object lets base-class code that only knows
        // DocumentSettings fill the same lists and paints.
        _settings = _cpSettings;
        _settings.DisplaySettings = _file.TextDisplaySettings;
    }

    public ChordProSettings GetChordProSettings()
    {
        return _cpSettings;
    }

    /// <summary>
    /// The base call creates the shared lyrics paint and margins first; the italic paint below is
    /// cloned from that lyrics paint, so the order matters.
    /// </summary>
    protected override void InitializeSettings(int pageWidth, int pageHeight, TextDisplaySettings displaySettings)
    {
        base.InitializeSettings(pageWidth, pageHeight, displaySettings);

        var density = _density;
        // Records the current family and sizes so that UpdatePaints and SetLyricsFontFamily can
        // later rebuild paints without the display settings at hand.
        _cpSettings.CurrentLyricsFontFamily = displaySettings.FontFamily;
        _cpSettings.CurrentLyricsFontSize = displaySettings.LyricsSize;
        _cpSettings.CurrentChordsFontSize = displaySettings.ChordsSize;
        _cpSettings.CurrentTabFontSize = displaySettings.TabSize;
        _cpSettings.CurrentChorusFontSize = displaySettings.ChorusSize;

        var boldMonoType = TypefaceUtils.GetFontFamily(1, 1, false);
        // Settings version 0 selects the older rounding used by GetCharacterHeight and
        // SetPaintSize.
        var isDefaultStyle = Settings.Version == 0;
        _cpSettings.FixedWidthPaint = CreatePaint(displaySettings.TabSize, boldMonoType, Colors.BLACK, density);
        // Each line height is the glyph height of its paint plus the configured line spacing; the
        // same pattern is repeated for every text style below.
        _cpSettings.FixedWidthLineHeight = GetCharacterHeight(_cpSettings.FixedWidthPaint, isDefaultStyle);
        _cpSettings.FixedWidthLineHeight += _cpSettings.LineSpacing;

        var fontFamily = displaySettings.FontFamily;
        // Family 1 is swapped for family 0 before building the bold and italic lyric paints, while
        // the plain lyrics and chorus paints keep the family as given.
        if (fontFamily == 1)
        {
            fontFamily = 0;
        }
        var boldLyricsDefaultType = TypefaceUtils.GetFontFamily(fontFamily, 1, false);
        _cpSettings.BoldLyricsPaint = CreatePaint(displaySettings.ChorusSize, boldLyricsDefaultType, Colors.BLACK, density);
        _cpSettings.BoldLyricsLineHeight = GetCharacterHeight(_cpSettings.BoldLyricsPaint, isDefaultStyle);
        _cpSettings.BoldLyricsLineHeight += _cpSettings.LineSpacing;

        // Part headers share the bold typeface but use the lyrics size rather than the chorus
        // size.
        _cpSettings.PartHeaderPaint = CreatePaint(displaySettings.LyricsSize, boldLyricsDefaultType, Colors.BLACK, density);
        _cpSettings.PartHeaderLineHeight = GetCharacterHeight(_cpSettings.PartHeaderPaint, isDefaultStyle);
        _cpSettings.PartHeaderLineHeight += _cpSettings.LineSpacing;

        fontFamily = displaySettings.FontFamily;
        if (fontFamily == 1)
        {
            fontFamily = 0;
        }
        // Cloning the lyrics paint keeps its size and color, and only the typeface is replaced
        // with the italic style 2.
        _cpSettings.ItalicLyricsPaint = _settings.LyricsPaint.Clone();
        _cpSettings.ItalicLyricsPaint.Typeface = TypefaceUtils.GetFontFamily(fontFamily, 2, false).SkTypeFace;
        _cpSettings.ItalicLyricsLineHeight = GetCharacterHeight(_cpSettings.ItalicLyricsPaint, isDefaultStyle);
        _cpSettings.ItalicLyricsLineHeight += _cpSettings.LineSpacing;

        // Highlights are yellow with alpha 225 in night mode and 75 otherwise, so they remain
        // visible on a dark background.
        _cpSettings.HighlightPaint = new SKPaint { Color = Colors.SKColorFromInt(Colors.YELLOW, DisplayConfig.NightMode ? 225 : 75), Style = SKPaintStyle.Fill };
        _cpSettings.ChorusString = StringLoader.Get("CHORUS_LABEL");
        _cpSettings.ChorusLabel = _cpSettings.ChorusString;
        // Chorus lines collected from an earlier layout are discarded so that a re-initialized
        // document starts with no remembered chorus.
        _cpSettings.ChorusLines.Clear();

        var easyDefaultType = TypefaceUtils.GetFontFamily(displaySettings.FontFamily, 0, false);
        _cpSettings.ChorusPaint = CreatePaint(displaySettings.ChorusSize, easyDefaultType, Colors.BLACK, density);
        _cpSettings.ChorusLineHeight = GetCharacterHeight(_cpSettings.ChorusPaint, isDefaultStyle);
        _cpSettings.ChorusLineHeight += _cpSettings.LineSpacing;

        // Grid line thickness scales with the grid text size; for example GridTextSize 12 at
        // density 2 gives a stroke width of 2.4.
        _cpSettings.ChordGridLinePaint = new SKPaint
        {
            IsAntialias = true,
            Style = SKPaintStyle.Stroke,
            StrokeWidth = (float)(displaySettings.GridTextSize * _density / 10)
        };

        _cpSettings.ChordGridLinePaint.Color = Colors.SKColorFromInt(displaySettings.GridLineColor);

        // The repeat-sign paint uses music font 2 at 1.1 times the grid text size, so repeat
        // symbols are drawn slightly larger than the chords beside them.
        _cpSettings.ChordGridRepeatPaint = new SKPaint
        {
            IsAntialias = true,
            StrokeWidth = 1.04f,
            Style = SKPaintStyle.StrokeAndFill,
            Typeface = MusicFontManager.Instance.GetFont(2).SkTypeFace,
            TextSize = (float)(displaySettings.GridTextSize * _density * 1.1f),
            Color = SKColors.Black
        };

        _cpSettings.ChordGridTextPaint = new SKPaint
        {
            IsAntialias = true,
            Style = SKPaintStyle.StrokeAndFill,
            Color = Colors.SKColorFromInt(displaySettings.GridChordColor),
            TextSize = (float)(_density * displaySettings.GridTextSize),
            SubpixelText = true,
            Typeface = TypefaceUtils.GetFontFamily(displaySettings.FontFamily, displaySettings.ChordStyle, false).SkTypeFace
        };

        _cpSettings.ChordGridFixedWidthPaint = new SKPaint
        {
            Style = SKPaintStyle.StrokeAndFill,
            Typeface = TypefaceUtils.GetFontFamily(1, 0, false).SkTypeFace,
            TextSize = (float)(_density * displaySettings.GridTextSize)
        };

        // Fill paint with a fixed light gray color used for shaded grid cells.
        _cpSettings.ChordGridGrayPaint = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            Color = new SKColor(0xFFE5E5E5)
        };

        // Runs last because the tab width depends on the lyrics and fixed-width paints set up
        // above.
        CalculateTabSize(displaySettings.FontFamily);
    }

    /// <summary>
    /// Converts a point size to pixels using the document density, with a floor of 4 pixels.
    /// </summary>
    public void SetPaintSize(SKPaint paint, int fontSize)
    {
        // Version 0 rounds to whole pixels: at density 1.5 and size 13 that gives (int)(19.5 +
        // 0.5) = 20, while later versions keep 19.5.
        var size = _settings.Version == 0 ?
            (int)(_density * fontSize + 0.5) : fontSize * _density;
        if (size < 4d)
        {
            size = 4d;
        }
        paint.TextSize = (float)size;
    }

    /// <summary>
    /// Resizes the existing paints from the Current* sizes and recomputes each line height, without
    /// creating new paint objects.
    /// </summary>
    public void UpdatePaints()
    {
        SetPaintSize(_cpSettings.LyricsPaint, _cpSettings.CurrentLyricsFontSize);
        var isDefaultStyle = _cpSettings.Version == 0;
        _cpSettings.LyricsLineHeight = GetCharacterHeight(_cpSettings.LyricsPaint, isDefaultStyle);
        _cpSettings.LyricsLineHeight += _cpSettings.LineSpacing;

        SetPaintSize(_cpSettings.FixedWidthPaint, _cpSettings.CurrentTabFontSize);
        _cpSettings.FixedWidthLineHeight = GetCharacterHeight(_cpSettings.FixedWidthPaint, isDefaultStyle);
        _cpSettings.FixedWidthLineHeight += _cpSettings.LineSpacing;

        // The bold lyrics paint follows the chorus size, as in InitializeSettings, while the part
        // header and italic paints follow the lyrics size.
        SetPaintSize(_cpSettings.BoldLyricsPaint, _cpSettings.CurrentChorusFontSize);
        _cpSettings.BoldLyricsLineHeight = GetCharacterHeight(_cpSettings.BoldLyricsPaint, isDefaultStyle);
        _cpSettings.BoldLyricsLineHeight += _cpSettings.LineSpacing;

        SetPaintSize(_cpSettings.PartHeaderPaint, _cpSettings.CurrentLyricsFontSize);
        _cpSettings.PartHeaderLineHeight = GetCharacterHeight(_cpSettings.PartHeaderPaint, isDefaultStyle);
        _cpSettings.PartHeaderLineHeight += _cpSettings.LineSpacing;

        SetPaintSize(_cpSettings.ItalicLyricsPaint, _cpSettings.CurrentLyricsFontSize);
        _cpSettings.ItalicLyricsLineHeight = GetCharacterHeight(_cpSettings.ItalicLyricsPaint, isDefaultStyle);
        _cpSettings.ItalicLyricsLineHeight += _cpSettings.LineSpacing;

        SetPaintSize(_cpSettings.ChorusPaint, _cpSettings.CurrentChorusFontSize);
        _cpSettings.ChorusLineHeight = GetCharacterHeight(_cpSettings.ChorusPaint, isDefaultStyle);
        _cpSettings.ChorusLineHeight += _cpSettings.LineSpacing;
    }

    /// <summary>
    /// Stores in _cpSettings.Tab a string of spaces, in the lyrics font, about as wide as two
    /// fixed-width characters; chorus lines are indented with it.
    /// </summary>
    public void CalculateTabSize(int fontFamily)
    {
        if (fontFamily == 1) //if monospaced just use two spaces...
        {
            _cpSettings.Tab = "  ";
        }
        else //otherwise calculate number of spaces used by tab
        {
            var boldMonoType = TypefaceUtils.GetFontFamily(1, 1, false);
            // The fixed-width paint is reused when its size already matches the lyrics size;
            // otherwise a temporary bold paint at the lyrics size is created, and it is disposed
            // at the end of this method.
            var monoType = _settings.LyricsPaint.TextSize == _cpSettings.FixedWidthPaint.TextSize ? _cpSettings.FixedWidthPaint : CreatePaint(_cpSettings.CurrentLyricsFontSize, boldMonoType, Colors.BLACK, _density);
            double tabWidth = monoType.MeasureText("  ");

            double spaceWidth = _settings.LyricsPaint.MeasureText(" ");
            // Guards the division below against a zero-width space.
            if (spaceWidth <= 0)
            {
                spaceWidth = 1;
            }
            // Rounds to the nearest count; for example a 20 px two-space width over a 6 px space
            // gives (int)(3.33 + 0.5) = 3 spaces.
            var spaces = (int)(tabWidth / spaceWidth + 0.5);
            if (spaces > 0)
            {
                StringBuilder sb = new StringBuilder(spaces);
                for (int i = 0; i < spaces; i++)
                {
                    sb.Append(' ');
                }
                _cpSettings.Tab = sb.ToString();
            }
            else
            {
                _cpSettings.Tab = "";
            }

            // Repeats the same size comparison as above, so only the temporary paint is disposed
            // and the shared fixed-width paint is kept.
            if (_settings.LyricsPaint.TextSize != _cpSettings.FixedWidthPaint.TextSize)
            {
                monoType.Dispose();
            }
        }
    }

    /// <summary>
    /// Rebuilds every lyric-derived paint for a new font family and does nothing if the family is
    /// unchanged.
    /// </summary>
    public void SetLyricsFontFamily(int fontFamily)
    {
        if (_cpSettings.CurrentLyricsFontFamily == fontFamily)
        {
            return;
        }
        var density = _density;
        _cpSettings.CurrentLyricsFontFamily = fontFamily;
        var isDefaultStyle = _cpSettings.Version == 0;
        // The old lyrics paint is disposed before it is replaced, and SavedPaint is then pointed
        // at the new one so nothing keeps using the disposed paint.
        _settings.LyricsPaint.Dispose();
        var easyDefaultType = TypefaceUtils.GetFontFamily(fontFamily, 0, false);
        _settings.LyricsPaint = CreatePaint(_cpSettings.CurrentLyricsFontSize, easyDefaultType, Colors.BLACK, density);
        _settings.SavedPaint = _settings.LyricsPaint;

        // Runs before the family is remapped below, because the tab width must be measured with
        // the family that was actually requested.
        CalculateTabSize(fontFamily);

        if (fontFamily == 1)
        {
            fontFamily = 0;
        }
        var boldLyricsDefaultType = TypefaceUtils.GetFontFamily(fontFamily, 1, false);
        _cpSettings.BoldLyricsPaint.Dispose();
        _cpSettings.BoldLyricsPaint = CreatePaint(_cpSettings.CurrentChorusFontSize, boldLyricsDefaultType, Colors.BLACK, density);
        _cpSettings.BoldLyricsLineHeight = GetCharacterHeight(_cpSettings.BoldLyricsPaint, isDefaultStyle);
        _cpSettings.BoldLyricsLineHeight += _cpSettings.LineSpacing;

        _cpSettings.PartHeaderPaint.Dispose();
        _cpSettings.PartHeaderPaint = CreatePaint(_cpSettings.CurrentLyricsFontSize, boldLyricsDefaultType, Colors.BLACK, density);
        _cpSettings.PartHeaderLineHeight = GetCharacterHeight(_cpSettings.PartHeaderPaint, isDefaultStyle);
        _cpSettings.PartHeaderLineHeight += _cpSettings.LineSpacing;

        fontFamily = fontFamily == 1 ? 0 : fontFamily;
        _cpSettings.ItalicLyricsPaint.Dispose();
        // The italic paint is cloned from the new lyrics paint so it picks up the current lyrics
        // size.
        _cpSettings.ItalicLyricsPaint = _settings.LyricsPaint.Clone();
        _cpSettings.ItalicLyricsPaint.Typeface = TypefaceUtils.GetFontFamily(fontFamily, 2, false).SkTypeFace;
        _cpSettings.ItalicLyricsLineHeight = GetCharacterHeight(_cpSettings.ItalicLyricsPaint, isDefaultStyle);
        _cpSettings.ItalicLyricsLineHeight += _cpSettings.LineSpacing;

        _cpSettings.ChorusPaint.Dispose();
        // The chorus paint uses the unmapped family, the same typeface as the plain lyrics paint,
        // at the chorus size.
        _cpSettings.ChorusPaint = CreatePaint(_cpSettings.CurrentChorusFontSize, easyDefaultType, Colors.BLACK, density);
        _cpSettings.ChorusLineHeight = GetCharacterHeight(_cpSettings.ChorusPaint, isDefaultStyle);
        _cpSettings.ChorusLineHeight += _cpSettings.LineSpacing;
    }

    /// <summary>
    /// Drives page building: each ChordProPage consumes input lines from the document's cursor
    /// state and returns any text that did not fit.
    /// </summary>
    protected override void GeneratePages()
    {
        var lineCount = _textLines.Count;
        _pageCount = 0;
        ChordProPage currentPage = null;

        // Chorus memory is reset so chorus lines collected in an earlier layout are not replayed
        // into this one.
        _cpSettings.ChorusLines.Clear();
        _cpSettings.ChorusDefined = false; 

        // Every change to _pages happens under this lock, including the early returns below.
        lock (_pages)
        {
            if (_settings == null)
            {
                return;
            }
            // A file with no lines still gets one built page so the document always has at least
            // one page.
            if (lineCount == 0) //blank page
            {
                currentPage = new ChordProPage(this, _pageCount);
                _pages.Add(currentPage);
                currentPage.Build(this, _cpSettings);
                ++_pageCount;
                return;
            }
            // Keeps building while source lines, queued extra lines or leftover text from the
            // previous page remain; a page that overflows hands its remainder to the next
            // iteration through _leftOver.
            while (_curLine < lineCount || _extraLines.Count > 0 || _leftOver != null || _leftOverLyrics != null)
            {
                if (currentPage == null)
                {
                    currentPage = new ChordProPage(this, _pageCount);
                    _pages.Add(currentPage);
                }
                _leftOver = currentPage.Build(this, _cpSettings);
                // Leftover lyrics are only fetched when the page actually returned leftover
                // content.
                _leftOverLyrics = _leftOver != null ? currentPage.GetLeftOverLyrics() : null;
                currentPage.OnEndOfPage();
                ++_pageCount;
                if (currentPage.NeedsPageBreak())
                {
                    // BreakPage appends a new page to _pages, so the last page in the list becomes
                    // the one that continues building.
                    currentPage.BreakPage(this);
                    currentPage = (ChordProPage)_pages[_pages.Count - 1];
                    // If no input remains, the last page will not be built again, so its column
                    // lines are finished here: copied into Lines, given the settings, pre-built
                    // and closed.
                    if (_curLine >= lineCount && _extraLines.Count == 0)
                    {
                        currentPage.Lines.AddRange(currentPage.ColumnLines);
                        currentPage.Settings = _cpSettings;
                        currentPage.CpSettings = _cpSettings;
                        currentPage.PreBuild();
                        currentPage.OnEndOfPage();
                    }
                }
                else
                {
                    // Clearing currentPage makes the next iteration start a fresh page.
                    currentPage = null;
                }
            }
            // In right-to-left mode every line on every page is moved by its own RTL offset once
            // all pages are complete.
            if (_settings.DisplaySettings.Rtl)
            {
                foreach (var page in _pages)
                {
                    foreach (var line in page.Lines)
                    {
                        line.OffsetLine(line.RtlOffset, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called while a page is being built, with the lines collected so far; it wraps them in a new
    /// page appended to _pages.
    /// </summary>
    public override void BreakPage(List<TextLine> lines, double longestLineWidth, double height)
    {
        // The forced-break flag is read from the page currently being built, before the new page
        // is added.
        var forceBreak = _pages[_pages.Count - 1].IsForcedPageBreak;
        var page = new ChordProPage(this, _pageCount);
        // In multi-column left-to-right layout, lines are moved right by the left margin and, when
        // chords are not placed above, down by each line's height.
        if (TextConfig.UseMultipleColumns && !_settings.DisplaySettings.Rtl)
        {
            foreach (var line in lines)
            {
                double yOffset = 0;
                if (!TextConfig.PlaceChordsAbove)
                {
                    yOffset = line.GetLineHeight(
                        _settings.LyricsLineHeight, _settings.LineSpacing, _settings.LyricsPaint);
                }
                line.OffsetLine(_settings.LeftMargin, yOffset);
            }
        }

        // Applies only to pages after the first: lines are moved up so that the first line starts
        // at the top with no leading gap.
        if (_settings.RemoveGaps && _pageCount > 0 && lines.Count > 0)
        {
            // move lines up to remove the gap above the first line
            var first = lines[0];
            var extraSpace = first.GetYOffset();
            if (extraSpace > 0)
            {
                foreach (var line in lines)
                {
                    line.OffsetLine(0, -extraSpace);
                }
            }
        }

        page.Columns.Add(lines);
        page.ColumnLines = lines;
        page.Settings = _settings;
        page.LongestLineWidth = longestLineWidth;
        page.YOffset = height;
        _pages.Add(page);
        // A forced break queues a marker line so that the page break is carried into the following
        // build.
        if (forceBreak)
        {
            var newLine = new PangoLine("pbNeeded", _settings.Version >= 2, _settings.Density);
            EnqueueLine(newLine, false);
        }
    }

    /// <summary>
    /// Handles document-level lines before handing anything else to the base text parser.
    /// </summary>
    protected override void ProcessLine(PangoLine line)
    {
        // Lines starting with "Version:" are dropped without being shown or parsed.
        if (line.Text.Trim().StartsWith("Version:")) //skip version identification
        {
            return;
        }

        var firstDir = TextUtils.GetFirstDirectiveIndex(line.Text);
        if (firstDir >= 0)
        {
            ChordProKeyword cmd = TextPage.GetChordProKeyword(line, firstDir);
            if (cmd != null)
            {
                // A recognized directive is consumed here; when ProcessKeyword returns false, the
                // line goes on to the fallbacks below.
                if (ProcessKeyword(cmd))
                {
                    return;
                }
            }
        }

        // Catches title, subtitle and artist directives that ProcessKeyword did not take, such as
        // ones found later in the line.
        var t = line.Text.IndexOf("{title:"); //title from metadata
        if (t >= 0)
        {
            // The value runs from after the directive's colon to its closing brace.
            _settings.Titles.Add(line.Substring(t + 7, DirectiveEnd(line, t)).Trim());
        }
        else
        {
            t = line.Text.IndexOf("{subtitle:"); //subtitle from metadata
            if (t >= 0)
            {
                // The offset 10 skips the "{subtitle:" text, in the same way 7 skips "{title:" and
                // 8 skips "{artist:".
                _cpSettings.Subtitles.Add(line.Substring(t + 10, DirectiveEnd(line, t)).Trim());
            }
            else
            {
                t = line.Text.IndexOf("{artist:"); //artist from metadata
                if (t >= 0)
                {
                    // Unlike titles and subtitles, artists are stored as plain strings.
                    _settings.Artists.Add(line.Substring(t + 8, DirectiveEnd(line, t)).Text.Trim());
                }
                else base.ProcessLine(line);
            }
        }
    }

    /// <summary>
    /// Returns the index of the first closing brace at or after start, or the line length when the
    /// line has no closing brace, so an unclosed directive takes the rest of the line.
    /// </summary>
    private static int DirectiveEnd(PangoLine line, int start)
    {
        int end = line.Text.IndexOf('}', start);
        return end < 0 ? line.Length : end;
    }

    /// <summary>
    /// Returns true when the directive has been fully handled, and false to let the caller treat
    /// the line as ordinary text.
    /// </summary>
    protected bool ProcessKeyword(ChordProKeyword keyword)
    {
        int matchedKeyword = -1;
        // An unknown keyword, or a known one with an empty or missing value, is left for text
        // parsing.
        if (!ChordProKeyword.KeywordMap.TryGetValue(keyword.Keyword, out matchedKeyword) || string.IsNullOrEmpty(keyword.Command?.Text))
        {
            //in the case that the key-value pair matching the keyword isn't found or the keyword has no command throw to the TextDocument to parse
            return false;
        }

        switch (matchedKeyword)
        {
            // Titles and subtitles keep the whole formatted line, while most other cases store
            // only its plain text.
            case 1:
                _cpSettings.Titles.Add(keyword.Command);
                break;
            case 2:
                _cpSettings.Subtitles.Add(keyword.Command);
                break;
            case 3:
                _cpSettings.Albums.Add(keyword.Command.Text);
                break;
            case 19:
                _cpSettings.Albums.Add(keyword.Command.Text);
                break;
            case 4:
                _cpSettings.Artists.Add(keyword.Command.Text);
                break;
            case 30:
                _cpSettings.Composers.Add(keyword.Command.Text);
                break;
            case 31:
                _cpSettings.Years.Add(keyword.Command.Text);
                break;
            case 5:
                // Only a chord that parses with a root note and is not a bare base chord sets the
                // document key; the raw text is added to Keys in every case.
                Chord keyChord = Chord.ParseChord(keyword.Command.Text, false, _settings.SourceLocale, _settings.DisplayLocale);
                if (keyChord != null && keyChord.RootNote != -1 &&
                    !keyChord.BaseChordOnly && _cpSettings.DisplaySettings != null)
                {
                    _cpSettings.FoundKey = true;
                    _cpSettings.DisplaySettings.DocKey = new MobileSheetsPro.Text.Key(keyChord);
                    _cpSettings.DisplaySettings.ImportKeyToAdd = _cpSettings.DisplaySettings.DocKey;

                    // When the key has a value, its root and minor flag are replaced with those of
                    // the chord's major equivalent, if there is one.
                    if (_cpSettings.DisplaySettings.DocKey.KeyValue != -1) //check for minor keys
                    {
                        var key = keyChord.GetMajorEquivalent();
                        if (key != null)
                        {
                            _cpSettings.DisplaySettings.DocKey.KeyValue = key.RootNote;
                            _cpSettings.DisplaySettings.DocKey.IsMinor = key.IsMinor;
                        }
                    }
                }
                _cpSettings.Keys.Add(keyword.Command.Text);
                break;
            case 6:
                try
                {
                    // A value that is not an integer makes the directive count as unhandled.
                    _cpSettings.Capo = int.Parse(keyword.Command.Text);
                }
                catch (Exception ex)
                {
                    return false;
                }

                // Capo values above 20 are stored as -1.
                if (_cpSettings.Capo > 20)
                {
                    _cpSettings.Capo = -1;
                }
                break;
            case 7:
                try
                {
                    // Tempo is clamped to 10 to 280, so 300 is stored as 280; non-numeric text
                    // makes the directive unhandled.
                    _cpSettings.Tempos.Add(CommonUtils.Limit(int.Parse(keyword.Command.Text), 10, 280));
                }
                catch (Exception ex)
                {
                    return false;
                }
                break;
            case 8:
                _cpSettings.TimeSigs.Add(keyword.Command.Text);
                break;
            case 9:
                try
                {
                    // A value with a colon is converted with ConvertDurationToSeconds, and a plain
                    // number is taken as seconds.
                    if (keyword.Command.Text.Contains(":"))
                    {
                        try
                        {
                            _cpSettings.Duration = TimeUtils.ConvertDurationToSeconds(keyword.Command.Text);
                        }
                        catch (Exception ex)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        _cpSettings.Duration = int.Parse(keyword.Command.Text);
                    }
                }
                catch (Exception ex)
                {
                    // If plain integer parsing fails, the value gets a second try as a time
                    // string; only when that also fails is the directive unhandled.
                    try
                    {
                        _cpSettings.Duration = TimeUtils.ConvertDurationToSeconds(keyword.Command.Text);
                    }
                    catch (Exception ex2)
                    {
                        return false;
                    }
                }
                break;
            case 10:
                _cpSettings.Structure = keyword.Command.Text;
                break;
            case 16:
                _cpSettings.CustomChords.Add(keyword.Command.Text);
                break;
            case 17:
                _cpSettings.CopyRight = keyword.Command;
                break;
            case 18:
                _cpSettings.Footer = keyword.Command;
                break;
            case 34:
                ProcessMetadataDirective(keyword.Command.Text);
                break;
            // Cases 32 and 33 are consumed without storing anything, so those lines are not drawn
            // as text either.
            case 32:
                break;
            case 33:
                break;
            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Handles a "key value" metadata directive: known keys are sent back through ProcessKeyword,
    /// and all others are stored in AdditionalProperties.
    /// </summary>
    private void ProcessMetadataDirective(string metadata)
    {
        var comps = metadata.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // At least a key and one value word are needed; a bare key is ignored.
        if (comps.Length <= 1)
        {
            return;
        }
        var key = comps[0].ToLower();
        // The value is everything from the second word onward, with its original spacing; for
        // "genre Rock Pop" the key is "genre" and the value "Rock Pop".
        var val = metadata.Substring(metadata.IndexOf(comps[1], key.Length));
        if (ChordProKeyword.KeywordMap.TryGetValue(key, out _))
        {
            // When the nested keyword call succeeds the value is not also stored as an additional
            // property.
            if (ProcessKeyword(new ChordProKeyword(key, new PangoLine(val, _settings.Version >= 2, _density))))
            {
                return;
            }
        }
        // Repeated keys add to the same list, so every value of a key is kept in the order it
        // appears.
        if (!_cpSettings.AdditionalProperties.TryGetValue(key, out var values))
        {
            values = [];
            _cpSettings.AdditionalProperties[key.ToLower()] = values;
        }
        values.Add(val);

        // For "language", the second word sets the source chord locale and an optional third sets
        // the display locale, both mapped to 0 to 3.
        if (key.Equals("language"))
        {
            var locale = comps[1];
            if (locale.Equals("source", StringComparison.OrdinalIgnoreCase) || locale.Equals("nashville", StringComparison.OrdinalIgnoreCase))
            {
                _settings.SourceLocale = 0;
            }
            else if (locale.Equals("english", StringComparison.OrdinalIgnoreCase) || locale.Equals("normal", StringComparison.OrdinalIgnoreCase))
            {
                _settings.SourceLocale = 1;
            }
            else if (locale.Equals("roman", StringComparison.OrdinalIgnoreCase) || locale.Equals("numeral", StringComparison.OrdinalIgnoreCase))
            {
                _settings.SourceLocale = 2;
            }
            else if (locale.Equals("german", StringComparison.OrdinalIgnoreCase) || locale.Equals("deutsch", StringComparison.OrdinalIgnoreCase))
            {
                _settings.SourceLocale = 3;
            }
            // The overridden flag compares with the global setting, so an unknown word leaves the
            // locale as it was but still recomputes the flag.
            _settings.SourceLocaleOverriden = _settings.SourceLocale != TextConfig.SourceChordLocale;
            if (comps.Length >= 3)
            {
                locale = comps[2];
                if (locale.Equals("source", StringComparison.OrdinalIgnoreCase) || locale.Equals("nashville", StringComparison.OrdinalIgnoreCase))
                {
                    _settings.DisplayLocale = 0;
                }
                else if (locale.Equals("english", StringComparison.OrdinalIgnoreCase) || locale.Equals("normal", StringComparison.OrdinalIgnoreCase))
                {
                    _settings.DisplayLocale = 1;
                }
                else if (locale.Equals("roman", StringComparison.OrdinalIgnoreCase) || locale.Equals("numeral", StringComparison.OrdinalIgnoreCase))
                {
                    _settings.DisplayLocale = 2;
                }
                else if (locale.Equals("german", StringComparison.OrdinalIgnoreCase) || locale.Equals("deutsch", StringComparison.OrdinalIgnoreCase))
                {
                    _settings.DisplayLocale = 3;
                }
                // For example "language english german" gives a source locale of 1 and a display
                // locale of 3.
                _settings.DisplayLocaleOverriden = _settings.DisplayLocale != TextConfig.DisplayChordLocale;
            }
        }
    }

    /// <summary>
    /// Copies collected metadata into a library group list, with each value passed through
    /// CheckNewGroup under its group type.
    /// </summary>
    public static void AddMetadata(DocumentSettings settings, LibraryDataManager ldm, Song song, GroupAddList list, SongFile file)
    {
        if (settings.Keys.Count > 0)
        {
            // Keys are first gathered into a separate list and then added to list.Keys only when
            // not already present, which avoids duplicate key entries.
            var allKeys = new List<Key>();
            foreach (string t in settings.Keys)
            {
                ldm.CheckNewGroup(Key._dbList, t, 5, allKeys);
            }
            foreach (var t in allKeys)
            {
                if (!list.Keys.Contains(t))
                    list.Keys.Add(t);
            }
        }
        // A song with no keys in the library gets the key found in the document, but only if the
        // document contained chords.
        if ((song.Keys == null || song.Keys.Count == 0) && settings.TotalNumberOfChords > 0)
        {
            var keyStr = file.TextDisplaySettings.ImportKeyToAdd.ToString();
            if (keyStr != null && keyStr.Length > 0)
            {
                ldm.CheckNewGroup(Key._dbList, keyStr, 5, list.Keys);
            }
        }
        if (settings.Artists.Count > 0)
        {
            foreach (var t in settings.Artists)
            {
                ldm.CheckNewGroup(Artist._dbList, t, 2, list.Artists);
            }
        }
        if (settings.Composers.Count > 0)
        {
            foreach (var t in settings.Composers)
            {
                ldm.CheckNewGroup(Composer._dbList, t, 8, list.Composers);
            }
        }
        if (settings.Years.Count > 0)
        {
            foreach (var t in settings.Years)
            {
                ldm.CheckNewGroup(Year._dbList, t, 10, list.Years);
            }
        }
        // Albums, time signatures and additional properties exist only on ChordPro settings, so
        // plain text settings skip this part.
        if (settings is ChordProSettings cpSettings)
        {
            if (cpSettings.Albums.Count > 0)
            {
                foreach (var t in cpSettings.Albums)
                {
                    ldm.CheckNewGroup(Album._dbList, t, 3, list.Albums);
                }
            }
            if (cpSettings.TimeSigs.Count > 0)
            {
                foreach (var t in cpSettings.TimeSigs)
                {
                    ldm.CheckNewGroup(Signature._dbList, t, 9, list.Signatures);
                }
            }

            ProcessAdditionalProperties(cpSettings, ldm, song, list);
        }
    }

    /// <summary>
    /// Applies the stored additional properties to the song and group list; it does nothing if
    /// settings, ldm or list is null.
    /// </summary>
    public static void ProcessAdditionalProperties(ChordProSettings settings, LibraryDataManager ldm, Song song, GroupAddList list)
    {
        if (settings == null || ldm == null || list == null)
        {
            return;
        }

        var adP = settings.AdditionalProperties;
        foreach (var entry in adP)
        {
            var key = entry.Key;
            var values = entry.Value;
            // Both keys write SongId from their first value, and the current SongId is kept when
            // the text does not parse.
            if (key.Equals("songid") || key.Equals("sorttitle"))
            {
                song.SongId = CommonUtils.SafeParseInt(values[0], song.SongId);
            }
            else if (key.Equals("customsorttitle"))
            {
                // Single-value text fields use only the first value and never overwrite a value
                // the song already has.
                if (string.IsNullOrEmpty(song.CustomSortTitle))
                {
                    song.CustomSortTitle = values[0];
                }
            }
            else if (key.Equals("collections"))
            {
                foreach (var collection in values)
                {
                    ldm.CheckNewGroup(Collection._dbList, collection, 1, list.Collections);
                }
            }
            else if (key.Equals("setlist"))
            {
                foreach (var setlist in values)
                {
                    ldm.CheckNewGroup(Setlist._dbList, setlist, 0, list.Setlists);
                }
            }
            else if (key.Equals("sourcetype"))
            {
                foreach (var sourceType in values)
                {
                    ldm.CheckNewGroup(SourceType._dbList, sourceType, 6, list.SourceTypes);
                }
            }
            else if (key.Equals("genre"))
            {
                foreach (var genre in values)
                {
                    ldm.CheckNewGroup(Genre._dbList, genre, 4, list.Genres);
                }
            }
            else if (key.Equals("difficulty"))
            {
                // Difficulty is accepted only when the song has none yet and the value is 1 to 14;
                // it is stored zero-based, so 3 becomes 2.
                if (song.Difficulty == 0)
                {
                    var val = 0;
                    int.TryParse(values[0], out val);
                    if (val > 0 && val <= 14)
                    {
                        song.Difficulty = val - 1;  // make it zero based
                    }
                }
            }
            else if (key.Equals("custom"))
            {
                if (string.IsNullOrEmpty(song.Custom))
                {
                    song.Custom = values[0];
                }
            }
            else if (key.Equals("custom2"))
            {
                if (string.IsNullOrEmpty(song.Custom2))
                {
                    song.Custom2 = values[0];
                }
            }
            else if (key.Equals("customgroup"))
            {
                foreach (var customGroup in values)
                {
                    ldm.CheckNewGroup(CustomGroup._dbList, customGroup, 7, list.CustomGroups);
                }
            }
            else if (key.Equals("tags"))
            {
                // Tags are added to existing keywords; for example "live" plus the values "folk"
                // and "duet" becomes "live, folk, duet".
                if (string.IsNullOrEmpty(song.Keywords))
                {
                    song.Keywords = string.Join(", ", values);
                }
                else
                {
                    song.Keywords = song.Keywords + ", " + string.Join(", ", values);
                }
            }
            else if (key.Equals("rating"))
            {
                // Rating is set only when the song has none yet and the value is 1 to 5.
                if (song.Rating == 0)
                {
                    var val = 0;
                    int.TryParse(values[0], out val);
                    if (val > 0 && val <= 5)
                    {
                        song.Rating = val;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Chooses font sizes for a file so its widest line and any chord grids fit the page width,
    /// then shrinks the text until pages build without forced line breaks.
    /// </summary>
    public override void AutoSizeFont(SongFile file)
    {
        _file = file;

        try
        {
            // When the file cannot be read, _file is cleared and nothing is resized.
            if (!BufferFileLines(file.Path))
            {
                _file = null;
                return;
            }

            if (_settings == null)
            {
                CreateSettings();
            }

            // A clone is measured and resized so the shared lyrics paint keeps its size during the
            // search; the clone is disposed in the finally block.
            var tempLyricsPaint = _settings.LyricsPaint.Clone();

            try
            {
                // These filters strip bracketed chords and Nashville numbers and rewrite a leading
                // word label as "TAB:", so the length of the remaining text can be checked.
                Regex chordFilter = new Regex("\\[" + Chord._chordRegexFilter + "\\]");
                Regex nashvilleFilter = new Regex("\\[" + Chord._nashvilleRegexFilter + "\\]");
                Regex tabFilter = new Regex("^\\s*[a-zA-Z]+:");
                PangoLine.TextProcessor removeChords = s => chordFilter.Replace(s, "");
                PangoLine.TextProcessor removeNashville = s => nashvilleFilter.Replace(s, "");
                PangoLine.TextProcessor replaceTab = s => tabFilter.Replace(s, "TAB:");

                SKPaint paintToUse = tempLyricsPaint;
                PangoLine widestLine = null;
                double maxWidth = 0;

                // Check metadata with title and artist
                var size = 0;
                // Titles and subtitles are measured with their own paints, so a long title can be
                // the widest line even though it is never resized itself.
                if (_settings.DisplaySettings.ShowTitle)
                {
                    size = _cpSettings.Titles.Count;
                    for (int i = 0; i < size; i++)
                    {
                        var tTitle = _cpSettings.Titles[i];
                        if (tTitle != null && tTitle.Length > 0)
                        {
                            var titleWidth = tTitle.GetWidth(_settings.TitlePaint);

                            if (titleWidth > maxWidth)
                            {
                                maxWidth = titleWidth;
                                widestLine = tTitle;
                            }
                        }
                    }
                }

                if (_settings.DisplaySettings.ShowMeta)
                {
                    size = _cpSettings.Subtitles.Count;
                    for (int i = 0; i < size; i++)
                    {
                        var sTitle = _cpSettings.Subtitles[i];
                        if (sTitle != null && sTitle.Length > 0)
                        {
                            var titleWidth = sTitle.GetWidth(_settings.MetaPaint);

                            if (titleWidth > maxWidth)
                            {
                                maxWidth = titleWidth;
                                widestLine = sTitle;
                            }
                        }
                    }
                }

                if (_settings.DisplaySettings.ShowMeta && _cpSettings.Artists.Count > 0)
                {
                    // All artists are joined with spaces and measured as one line.
                    var artist = string.Join(" ", _cpSettings.Artists);
                    if (artist.Length > 0)
                    {
                        var artistWidth = _settings.MetaPaint.MeasureText(artist);
                        if (artistWidth > maxWidth)
                        {
                            maxWidth = artistWidth;
                            widestLine = new PangoLine(artist, _settings.Version >= 2, _density);
                        }
                    }
                }

                // Grid state is reset so that grids are collected only from this scan.
                _cpSettings.GridLines.Clear();
                _cpSettings.InGrid = false;
                var grids = new List<ChordGrid>();

                size = _textLines.Count;
                // This local flag marks the lines between the 44 and 45 directives, which are
                // skipped; it is separate from the grid collection flag in settings.
                var inGrid = false;
                for (int i = 0; i < size; ++i)
                {
                    var paint = tempLyricsPaint;
                    var line = _textLines[i];

                    if (line.Length == 0)
                    {
                        continue;
                    }
                    LineInfo lineInfo = null;

                    // With chords placed above, a line holding a bracket gets a LineInfo measuring
                    // its widest row, unless both it and the next line are empty once chords are
                    // removed.
                    if (!inGrid && TextConfig.PlaceChordsAbove && line.Text.IndexOf('[') >= 0)
                    {
                        var nextLine = i + 1 < size ? _textLines[i + 1] : null;
                        if (nextLine == null)
                        {
                            lineInfo = GetMaxLineWidth(line);
                        }
                        else
                        {
                            if (nextLine.Replace(removeChords).Replace(removeNashville).Length == 0)
                            {
                                if (line.Replace(removeChords).Replace(removeNashville).Length == 0)
                                {
                                    // That case marks a chord-only row before another chord-only
                                    // row: a leading label becomes "TAB:", which lets the line
                                    // resize as fixed-width text, and no LineInfo is made.
                                    line = line.Replace(replaceTab); //allow tabs to be resizable using fixed width
                                }
                                else
                                {
                                    lineInfo = GetMaxLineWidth(line);
                                }
                            }
                            else
                            {
                                lineInfo = GetMaxLineWidth(line);
                            }
                        }
                    }

                    // Comment lines are skipped even if a LineInfo was built for them above.
                    if (line.Text.Trim().StartsWith(TextUtils.CHOPRO_COMMENT)) //skip comments
                    {
                        continue;
                    }

                    var firstDir = TextUtils.GetFirstDirectiveIndex(line.Text);
                    if (firstDir >= 0)
                    {
                        int closeIndex = line.Text.IndexOf('}', firstDir + 1);
                        // A directive without a closing brace is measured as ordinary text.
                        if (closeIndex >= 0)
                        {
                            ChordProKeyword cmd = TextPage.GetChordProKeyword(line, firstDir);
                            if (cmd == null)
                            {
                                continue;
                            }
                            int keyword = -1;
                            // Unknown keywords, and directives that do not parse, are not measured
                            // at all.
                            if (ChordProKeyword.KeywordMap.TryGetValue(cmd.Keyword, out keyword))
                            {
                                if (keyword == 25)
                                {
                                    continue;
                                }
                                if (keyword == 11 && line.Text.Equals("Comment: Version 2", StringComparison.OrdinalIgnoreCase))
                                {
                                    continue;
                                }
                                // Comments are measured in italics, except for the "Comment:
                                // Version 2" marker, which is skipped.
                                if (keyword == 11)
                                {
                                    paint = _cpSettings.ItalicLyricsPaint;
                                }
                                else if (keyword == 24)
                                {
                                    paint = _cpSettings.LyricsPaint;
                                }
                                else if (keyword == 12)
                                {
                                    // Chorus and tab start and end lines only switch state; the
                                    // state decides how later lines are indented and measured.
                                    _cpSettings.InChorus = true;
                                    continue;
                                }
                                else if (keyword == 13)
                                {
                                    _cpSettings.InChorus = false;
                                    continue;
                                }
                                else if (keyword == 14)
                                {
                                    _cpSettings.InTab = true;
                                    continue;
                                }
                                else if (keyword == 15)
                                {
                                    _cpSettings.InTab = false;
                                    continue;
                                }
                                else if (keyword == 42)
                                {
                                    _cpSettings.InGrid = true;
                                    _cpSettings.GridDirective = cmd.Command.Text;
                                    continue;
                                }
                                else if (keyword == 43) //ensure all grids are parsed
                                {
                                    // When a grid ends, its collected lines are parsed into a
                                    // ChordGrid for the size search below, and the buffer is
                                    // cleared for the next grid.
                                    _cpSettings.InGrid = false;
                                    grids.Add(ChordGrid.ParseChordGrid(0, 0, _cpSettings));
                                    _cpSettings.GridLines.Clear();
                                    continue;
                                }
                                else if (keyword == 44) //ignore soh lines
                                {
                                    inGrid = true;
                                    continue;
                                }
                                else if (keyword == 45)
                                {
                                    inGrid = false;
                                    continue;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    else if (_cpSettings.InGrid)
                    {
                        _cpSettings.GridLines.Add(line);
                        continue;
                    }

                    if (inGrid)
                    {
                        continue;
                    }

                    // Chorus lines get the tab indent prepended, and a prebuilt LineInfo has its
                    // width increased by the indent so the measurement stays correct.
                    if (_cpSettings.InChorus)
                    {
                        if (lineInfo == null)
                        {
                            line.PrependText(_cpSettings.Tab, _cpSettings.Version >= 2);
                            line.RefreshMaps();
                        }
                        else //need to ensure correct LineInfo is created (because of chorus tab)
                        {
                            lineInfo.Line.PrependText(_cpSettings.Tab, _cpSettings.Version >= 2);
                            lineInfo.Line.RefreshMaps();
                            lineInfo.Width = lineInfo.Width + lineInfo.Paint.MeasureText(_cpSettings.Tab);
                        }
                    }
                    // Lines inside a tab section are measured with the fixed-width paint.
                    if (_cpSettings.InTab)
                    {
                        paint = _cpSettings.FixedWidthPaint;
                    }

                    //look for width
                    if (line.IsResizable())
                    {
                        if (lineInfo == null)
                        {
                            double width = line.GetWidth(paint);
                            if (width > maxWidth)
                            {
                                maxWidth = width;
                                widestLine = line;
                                paintToUse = paint;
                            }
                        }
                        else //need to use the correct width
                        {
                            // A LineInfo measured with a different paint is measured again with
                            // the paint chosen for this line.
                            if (lineInfo.Paint != paint)
                            {
                                lineInfo.Width = lineInfo.Line.GetWidth(paint);
                            }

                            // The paint is saved together with the widest line because the size
                            // search below resizes that same paint.
                            if (lineInfo.Width > maxWidth)
                            {
                                maxWidth = lineInfo.Width;
                                widestLine = lineInfo.Line;
                                paintToUse = paint;
                            }
                        }
                    }
                }

                // With nothing to measure, the current font sizes stay as they are.
                if (widestLine == null)
                {
                    return;
                }

                var ts = file.TextDisplaySettings;
                var lineWidth = maxWidth;
                var maxFit = _settings.PageWidth - _settings.LeftMargin - _settings.RightMargin;
                int hasChanged = 0;
                double oldWidth = 0;
                // Moves the lyrics size one step at a time: growing while the line fits and
                // shrinking while it is too wide, stopping when the direction reverses.
                while (true)
                {
                    //first try and maximize the font size
                    if (lineWidth < maxFit)
                    {
                        // A fit reached after shrinking stops the loop, so the last size that fits
                        // is kept.
                        if (hasChanged == -1)
                        {
                            break;
                        }

                        ++ts.LyricsSize;
                        hasChanged = 1;
                    }
                    else if (lineWidth > maxFit)
                    {
                        --ts.LyricsSize;
                        // Overshooting after growing goes back one size and stops; for example
                        // with 400 px free, 16 fits, 17 is too wide, and 16 is kept.
                        if (hasChanged == 1)
                        {
                            break;
                        }

                        hasChanged = -1;
                    }
                    else break;

                    paintToUse.TextSize = (float)(ts.LyricsSize * _density);
                    widestLine.ClearLastPaint();
                    lineWidth = widestLine.GetWidth(paintToUse);

                    // Stops early when a step no longer changes the measured width, which prevents
                    // an endless loop.
                    if (CommonUtils.AreEqual(lineWidth, oldWidth, 6))
                    {
                        break;
                    }
                    else
                    {
                        oldWidth = lineWidth;
                    }
                }

                // The result is capped at 100 and then at the configured auto-size maximum.
                if (ts.LyricsSize > 100)
                {
                    ts.LyricsSize = 100;
                }
                if (ts.LyricsSize > TextConfig.MaxAutoFontSize)
                {
                    ts.LyricsSize = TextConfig.MaxAutoFontSize;
                }
                // Every other text size follows the lyrics size, with titles 7 points larger.
                ts.TitleSize = ts.LyricsSize + 7;
                ts.ChordsSize = ts.LyricsSize;
                ts.MetaSize = ts.LyricsSize;
                ts.ChorusSize = ts.LyricsSize;
                ts.TabSize = ts.LyricsSize;
                ts.GridTextSize = TextConfig.GridTextSize;

                var resize = true;
                int old = 0;
                // Searches the grid text size: shrinking while any grid overlaps itself or is
                // wider than the free width, then growing while every grid fits.
                while (grids.Count > 0)
                {
                    // The grid paints are resized before each check because the overlap and width
                    // tests measure with them.
                    _cpSettings.ChordGridLinePaint.StrokeWidth = (float)(ts.GridTextSize * _density / 10);
                    _cpSettings.ChordGridRepeatPaint.TextSize = (float)(ts.GridTextSize * _density * 1.1);
                    _cpSettings.ChordGridTextPaint.TextSize = (float)(_density * ts.GridTextSize);
                    _cpSettings.ChordGridFixedWidthPaint.TextSize = (float)(_density * ts.GridTextSize);
                    resize = false;
                    foreach (var grid in grids)
                    {
                        if (grid.DetectOverlap() || grid.GetWidth() > maxFit)
                        {
                            resize = true;
                            old = ts.GridTextSize;
                            --ts.GridTextSize;
                            break;
                        }
                    }
                    if (!resize) //after fixing overlap, check to see if we can make it bigger
                    {
                        // Stops when the previous step was a shrink, so 13 overlapping makes 12,
                        // and 12 then fits and is kept; it also stops at 100 or above.
                        if (old == ts.GridTextSize + 1 || ts.GridTextSize >= 100)
                        {
                            break;
                        }
                        else if (ts.GridTextSize > TextConfig.MaxAutoFontSize)
                        {
                            ts.GridTextSize = TextConfig.MaxAutoFontSize;
                            break;
                        }
                        else
                        {
                            old = ts.GridTextSize;
                            ++ts.GridTextSize;
                            resize = true;
                        }
                    }
                }

                // Ensure line breaks don't collide
                // Create pages, and if we break a line prematurely, make the text
                // smaller
                try
                {
                    bool reBuild;
                    do
                    {
                        reBuild = false;
                        // Files with a fixed page size are laid out at that size rather than the
                        // current page size.
                        var _PageWidth = file.HasPageSize ? file.FixedWidth : Settings.PageWidth;
                        var _PageHeight = file.HasPageSize ? file.FixedHeight : Settings.PageHeight;
                        RefreshDocument(_PageWidth, _PageHeight, _density);
                        foreach (var page in Pages)
                        {
                            if (page.LineBreakOccurred)
                            {
                                if (ts.LyricsSize > 4)
                                {
                                    reBuild = true;
                                    ts.LyricsSize--;
                                    ts.TitleSize = ts.LyricsSize + 7;
                                    ts.ChordsSize = ts.LyricsSize;
                                    ts.MetaSize = ts.LyricsSize;
                                    ts.ChorusSize = ts.LyricsSize;
                                    ts.TabSize = ts.LyricsSize;
                                }
                                // Only the first page with a break is needed to decide whether to
                                // shrink again.
                                break;
                            }
                        }
                    } while (reBuild);
                }
                catch (Exception ex)
                {
                }
            }
            finally
            {
                tempLyricsPaint.Dispose(); //dispose of intermediate paint object
            }
        }
        catch (Exception e)
        {
            ExceptionHandler.HandleException(e);
        }
    }

    /// <summary>
    /// Chooses the document class by scanning the file and returns a ChordProDocument as soon as
    /// the content looks like ChordPro, otherwise a plain TextDocument.
    /// </summary>
    public static TextDocument ChooseDocumentType(
        string path, int encodingVal, double density)
    {
        try
        {
            // Line endings are made uniform first, so Windows, Unix and old Mac endings all split
            // into the same lines.
            var text = System.IO.File.ReadAllText(path, GetEncoding(encodingVal))
                .Replace("\r\n", "\n").Split(['\n', '\r']);

            var hitCount = 0;
            foreach (var subLine in text)
            {
                // Empty lines and comment lines are not used as evidence.
                if (subLine.Length == 0 || subLine.Trim().StartsWith(TextUtils.CHOPRO_COMMENT))
                {
                    continue;
                }
                var line = PangoParser.SplitLine(subLine, true, density);
                int firstDir = TextUtils.GetFirstDirectiveIndex(line.Text);
                if (firstDir >= 0)
                {
                    ChordProKeyword cmd = TextPage.GetChordProKeyword(line, firstDir);
                    if (cmd != null)
                    {
                        var matchedKeyword = -1;
                        if (ChordProKeyword.KeywordMap.TryGetValue(cmd.Keyword, out matchedKeyword))
                        {
                            // A single known directive with a non-empty value is enough to decide
                            // the type.
                            if (cmd.Command != null && cmd.Command.Length > 0)
                            {
                                return new ChordProDocument(density); //just return on first identifying directive we find
                            }
                        }
                    }
                }
                int chords = 0;

                // Words are collected from the parts that are not highlighted, with tabs widened
                // to three spaces before splitting.
                var highlightParts = TextPage.GetHighlightParts(line, false);
                var parts = new List<string>();
                foreach (var hp in highlightParts)
                {
                    if (!hp.IsHighlight)
                    {
                        string[] splitLine = TextPage._wordRegex.Split(line.Text.Trim().Replace("\t", "   "));
                        parts.AddRange(splitLine);
                    }
                }

                if (parts.Count <= 0 || !(parts[0].StartsWith(TextUtils.CHOPRO_COMMENT))) //skip counting chords in comments
                {
                    for (int j = 0; j < parts.Count; j++)
                    {
                        string part = parts[j];
                        // Tab labels are not scanned for chords.
                        if (part.Equals("Tab:") || part.Equals("TAB:"))
                        {
                            continue;
                        }
                        int l = part.Length;
                        if (l > 0)
                        {
                            var startChord = part.IndexOf('[');
                            // Walks each "[...]" pair in a word; for "[G]hi[C]" it parses "G" and
                            // then "C". A '[' with no matching ']' makes the search move on to the
                            // next '['.
                            while (true)
                            {
                                var end = part.IndexOf(']', startChord + 1);
                                if (end >= 0)
                                {
                                    var chordGet = CommonUtils.SubstringEx(part, startChord + 1, end);
                                    var cho = Chord.ParseChord(chordGet, true, TextConfig.SourceChordLocale, TextConfig.DisplayChordLocale);
                                    if (cho != null)
                                    {
                                        ++chords;
                                    }
                                    startChord = part.IndexOf('[', end + 1);
                                }
                                else
                                {
                                    startChord = part.IndexOf('[', startChord + 1);
                                }
                                if (startChord < 0)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    // A line counts as a hit when it holds at least two chords that parse, and
                    // three such lines decide for ChordPro.
                    if (chords >= 2)
                    {
                        ++hitCount;
                        if (hitCount >= 3)
                        {
                            return new ChordProDocument(density); //identified document type
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
        }

        // Also reached after a read or parse error, so the document falls back to plain text.
        return new TextDocument(density); //default
    }
}

#endregion
