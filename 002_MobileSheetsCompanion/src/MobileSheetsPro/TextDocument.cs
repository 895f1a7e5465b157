/*
 * Reads a song text file into parsed lines, works out the document key and lays the lines out into
 * Skia-rendered pages. BuildDocument or RefreshDocument drive the flow. BufferFileLines decodes
 * the file, joins continuation lines and hands each finished line to ProcessLine, which moves
 * artist and title directives into the settings and keeps the rest in _textLines. RefreshDocument
 * then detects the key if needed, rebuilds paints through InitializeSettings and calls
 * GeneratePages, where pages pull lines through GetNextLine and call back into BreakPage to split
 * overflowing content. The _pages list is the lock for rebuilding, cleanup and rendering, and
 * AutoSizeFont reuses the whole pipeline to search for a fitting lyrics size.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MobileSheetsPro
{
    public class TextDocument : TextLineProvider
    {
        /// <summary>
        /// The song being laid out. Buffering failures set it back to null, and RefreshDocument
        /// then refuses to run until a file is assigned again.
        /// </summary>
        protected SongFile _file = null;
        protected DocumentSettings _settings = null;
        /// <summary>
        /// Parsed source lines produced by BufferFileLines. GetNextLine hands out clones of these,
        /// so laying out pages never changes the buffered text.
        /// </summary>
        protected List<PangoLine> _textLines = new List<PangoLine>();
        /// <summary>
        /// Laid-out pages. The list also serves as the lock object for page rebuilding, settings
        /// replacement, cleanup and rendering, so those steps never interleave across threads.
        /// </summary>
        protected List<TextPage> _pages = new List<TextPage>();

        // Used for buffering
        protected PangoLine _leftOver = null;
        /// <summary>
        /// Together with _leftOver, this holds content that the previous page's Build could not
        /// fit. GetNextLine returns both before anything else, so the next page starts with the
        /// spill-over.
        /// </summary>
        protected PangoLine _leftOverLyrics = null;
        /// <summary>
        /// Index of the next entry in _textLines that GetNextLine will return. RefreshDocument
        /// resets it to 0 before each layout so pages are read from the first line again.
        /// </summary>
        protected int _curLine = 0;
        protected bool _isChordPro = false;
        /// <summary>
        /// Counts Build passes in GeneratePages and is used as the index for each new page,
        /// including pages created in BreakPage.
        /// </summary>
        protected int _pageCount = 0;
        /// <summary>
        /// Queue of lines served ahead of the buffered text, after any leftovers. Lines can be
        /// added at the front or the back, and GeneratePages keeps looping while it is non-empty.
        /// </summary>
        protected List<PangoLine> _extraLines = new List<PangoLine>();
        /// <summary>
        /// Screen density multiplier applied to font sizes, margins, line spacing, chord gaps and
        /// fixed page sizes.
        /// </summary>
        protected double _density = 0;

        /// <summary>
        /// Encoding code in the numbering used by GetEncoding(int). It is copied from the settings
        /// at the start of each BufferFileLines call, or set to 0 (UTF-8) when there are no
        /// settings.
        /// </summary>
        public int FileEncoding { get; protected set; } = 0;

        /// <summary>
        /// One-shot flag read through TransposeNextLine. GetNextLine leaves it true for fresh lines
        /// from _textLines and sets it false for leftovers and queued lines, so callers can tell
        /// re-served content from new lines.
        /// </summary>
        protected bool _transposeNextLine = false;
        /// <summary>
        /// Reset to 0 on every RefreshDocument layout.
        /// </summary>
        public int TransposeOffset { get; set; } = 0;

        /// <summary>
        /// The four offsets are subtracted from the configured margins in InitializeSettings. They
        /// are set through SetMarginOffsets and take effect on the next settings rebuild.
        /// </summary>
        private double _leftMarginOffset = 0;
        private double _topMarginOffset = 0;
        private double _rightMarginOffset = 0;
        private double _bottomMarginOffset = 0;

        /// <summary>
        /// Makes Cleanup run only once between settings rebuilds, whether it is reached through the
        /// finalizer or an explicit call. InitializeSettings clears the flag again because it
        /// creates new paints.
        /// </summary>
        private bool _cleanedUp = false;

        private bool _inMainActivity = false;

        public TextDocument(double density, bool inMainActivity = false)
        {
            _density = density;
            _inMainActivity = inMainActivity;
        }

        /// <summary>
        /// The finalizer runs Cleanup so that settings and pages are cleaned up even when the owner
        /// never calls it. Because of _cleanedUp, a previous explicit call makes this a no-op.
        /// </summary>
        ~TextDocument()
        {
            Cleanup();
        }

        public void Cleanup()
        {
            if (!_cleanedUp)
            {
                // Cleanup runs under the page lock so that it cannot overlap Render, GeneratePages
                // or a settings swap on another thread.
                lock (_pages)
                {
                    _settings?.Cleanup();

                    foreach (TextPage page in _pages)
                    {
                        page.Cleanup();
                    }

                    _pages.Clear();
                    _textLines.Clear();
                    _extraLines.Clear();
                }

                _cleanedUp = true;
            }
        }

        /// <summary>
        /// A plain text document reports false. A ChordPro subclass can override this, which
        /// switches the key scans to a ChordProPage and makes them skip comment lines.
        /// </summary>
        public virtual bool IsChordPro
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the file's fixed page size, or the screen size when the file has none. With build
        /// set to true it runs the full BuildDocument and returns that result; otherwise it only
        /// prepares settings and paints and always returns true.
        /// </summary>
        public static bool InitializeTextDocument(TextDocument doc, SongFile file, bool build)
        {
            int width = file.FixedWidth;
            int height = file.FixedHeight;
            if (!file.HasPageSize)
            {
                bool fromDisplay = false;
                NPoint p = CommonUtils.GetScreenSize(true, ref fromDisplay, true);
                width = p.X;
                height = p.Y;
            }
            if (build)
            {
                return doc.BuildDocument(file, width, height);
            }

            // In the non-build path no file is read and no pages are generated, so the document
            // only carries paints and metrics for the computed size.
            doc.CreateSettings();

            doc.Settings.Encoding = file.TextDisplaySettings.Encoding;
            doc.InitializeSettings(width, height, file.TextDisplaySettings);

            return true;
        }

        /// <summary>
        /// Draws a single page onto the canvas. Indexes outside the page list draw nothing, and
        /// holding the lock keeps the list from being rebuilt in the middle of a draw.
        /// </summary>
        public void Render(SKCanvas canvas, int page)
        {
            lock (_pages)
            {
                if (page < _pages.Count && page >= 0)
                {
                    TextPage p = _pages[page];
                    p.Render(canvas);
                }
            }
        }

        /// <summary>
        /// A page size of zero in either dimension fails at once. Otherwise the method records the
        /// file, creates fresh settings, reads the file and lays it out through RefreshDocument. If
        /// reading fails, _file is cleared and the method returns false.
        /// </summary>
        public bool BuildDocument(SongFile file, int pageWidth, int pageHeight)
        {
            if (pageWidth == 0 || pageHeight == 0)
            {
                return false;
            }

            _file = file;

            CreateSettings();

            // Encoding and version must be set before buffering: BufferFileLines decodes with the
            // settings' encoding and parses lines differently when the version is 2 or higher.
            if (file.TextDisplaySettings != null)
            {
                _settings.Encoding = file.TextDisplaySettings.Encoding;
                _settings.Version = file.TextDisplaySettings?.Version ?? 1;
            }

            if (!BufferFileLines(file.Path))
            {
                _file = null;
                return false;
            }

            return RefreshDocument(pageWidth, pageHeight, _density);
        }

        /// <summary>
        /// Replaces the settings object under the page lock and cleans up the old instance first,
        /// so that a render never sees half-released paints.
        /// </summary>
        protected virtual void CreateSettings()
        {
            lock (_pages)
            {
                _settings?.Cleanup();
                _settings = new DocumentSettings();
            }
        }

        /// <summary>
        /// Builds every paint and line metric from the display settings for the given page size. It
        /// runs on each refresh, so changes to fonts, sizes, colours or margin offsets take effect
        /// here.
        /// </summary>
        protected virtual void InitializeSettings(int pageWidth, int pageHeight, TextDisplaySettings displaySettings)
        {
            _settings.Cleanup();
            _cleanedUp = false;

            double density = _density;
            _settings.Density = density;
            _settings.PageWidth = pageWidth;
            _settings.PageHeight = pageHeight;
            _settings.DisplaySettings = displaySettings;

            _settings.ColumnMargin = density * TextConfig.ColumnMargin;
            // The measured widths for spaces, thin spaces, dashes and box lines are reset to -1 on
            // every rebuild.
            _settings.SpaceWidth = -1;
            _settings.ThinSpaceWidth = -1;
            _settings.DashWidth = -1;
            _settings.BoxLineWidth = -1;
            _settings.Version = displaySettings?.Version ?? 1;
            _settings.RemoveGaps = false;

            // Title, meta and lyrics share the family's style-0 typeface. Chords are re-fetched
            // below with the configured chord style.
            Typeface tf = TypefaceUtils.GetFontFamily(displaySettings.FontFamily, 0, false);
            bool legacy = _settings.Version == 0;

            _settings.TitlePaint = CreatePaint(displaySettings.TitleSize, tf,
                                                Colors.BLACK, density);

            _settings.MetaPaint = CreatePaint(displaySettings.MetaSize, tf,
                                                Colors.BLACK, density);

            _settings.LyricsPaint = CreatePaint(displaySettings.LyricsSize, tf,
                                                Colors.BLACK, density);

            _settings.SavedPaint = _settings.LyricsPaint;

            tf = TypefaceUtils.GetFontFamily(displaySettings.FontFamily, displaySettings.ChordStyle, false);

            _settings.ChordsPaint = CreatePaint(displaySettings.ChordsSize, tf, displaySettings.ChordColor, density);

            // A highlight paint is created only for a chord highlight colour that is neither white
            // nor transparent. A null ChordHighlight means chords get no background fill.
            if (displaySettings.ChordHighlight != Colors.WHITE && displaySettings.ChordHighlight != Colors.TRANSPARENT)
            {
                _settings.ChordHighlight = new SKPaint();
                _settings.ChordHighlight.Color = Colors.SKColorFromInt(displaySettings.ChordHighlight, 75);
                _settings.ChordHighlight.Style = SKPaintStyle.Fill;
            }
            else
            {
                _settings.ChordHighlight = null;
            }

            // The title gets 25% extra height on top of the character height. For example, a
            // character height of 20 becomes 25, and the line spacing is added later without being
            // scaled.
            _settings.TitleLineHeight = GetCharacterHeight(_settings.TitlePaint, legacy) * 1.25;
            _settings.MetaLineHeight = GetCharacterHeight(_settings.MetaPaint, legacy);
            _settings.LyricsLineHeight = GetCharacterHeight(_settings.LyricsPaint, legacy);
            _settings.ChordsLineHeight = GetCharacterHeight(_settings.ChordsPaint, legacy);
            _settings.SavedLineHeight = _settings.LyricsLineHeight;

            // Spacing and margins scale with density. For example, density 2 and line spacing 1.5
            // give 2 × 5 × 1.5 = 15, and a left margin of 10 with an offset of 25 gives 20 − 25 =
            // −5, which the checks below clamp to 0.
            _settings.LineSpacing = density * 5 * displaySettings.LineSpacing;
            _settings.LeftMargin = density * TextConfig.LeftMargin - _leftMarginOffset;
            _settings.TopMargin = density * TextConfig.TopMargin - _topMarginOffset;
            _settings.RightMargin = density * TextConfig.RightMargin - _rightMarginOffset;
            _settings.BottomMargin = density * TextConfig.BottomMargin - _bottomMarginOffset;
            _settings.ColumnMargin = density * TextConfig.ColumnMargin;

            if (_settings.LeftMargin < 0)
            {
                _settings.LeftMargin = 0;
            }

            if (_settings.TopMargin < 0)
            {
                _settings.TopMargin = 0;
            }

            if (_settings.RightMargin < 0)
            {
                _settings.RightMargin = 0;
            }

            if (_settings.BottomMargin < 0)
            {
                _settings.BottomMargin = 0;
            }

            // Line spacing is added only after the per-font heights are computed, so every line
            // height already includes the gap to the next line.
            _settings.TitleLineHeight += _settings.LineSpacing;
            _settings.MetaLineHeight += _settings.LineSpacing;
            _settings.LyricsLineHeight += _settings.LineSpacing;
            _settings.ChordsLineHeight += _settings.LineSpacing;
        }

        /// <summary>
        /// Re-lays out the buffered lines for a new page size or density, and returns false if
        /// there is no file, a dimension is zero, or memory runs out during layout.
        /// </summary>
        public bool RefreshDocument(int pageWidth, int pageHeight, double density)
        {
            if (_file == null || pageWidth == 0 || pageHeight == 0)
            {
                return false;
            }

            // Only fixed page sizes are multiplied by density, for example 400 × 600 at density
            // 2.5 becomes 1000 × 1500. Sizes for files without a fixed size are used as passed.
            if (_file.HasPageSize)
            {
                pageWidth = (int)(pageWidth * density);
                pageHeight = (int)(pageHeight * density);
            }

            if (_file.TextDisplaySettings == null)
            {
                // This shouldn't happen but fallback to defaults
                _file.TextDisplaySettings = new TextDisplaySettings(-1);
            }

            // Three cases are handled here. Missing settings are created. A changed encoding
            // re-reads the file. A change to the global chord locales that the document has not
            // overridden also re-reads the file, so chords are parsed with the new locales.
            // Otherwise the buffered lines are reused.
            if (_settings == null)
            {
                CreateSettings();
            }
            else if (_settings.Encoding != _file.TextDisplaySettings.Encoding)
            {
                _settings.Encoding = _file.TextDisplaySettings.Encoding;
                if (!BufferFileLines(_file.Path))
                {
                    _file = null;
                    return false;
                }
            }
            else if ((_settings.SourceLocaleOverriden == false && _settings.SourceLocale != TextConfig.SourceChordLocale)
                || (_settings.DisplayLocaleOverriden == false && _settings.DisplayLocale != TextConfig.DisplayChordLocale))
            {
                if (_settings.SourceLocaleOverriden == false)
                {
                    _settings.SourceLocale = TextConfig.SourceChordLocale;
                }

                if (_settings.DisplayLocaleOverriden == false)
                {
                    _settings.DisplayLocale = TextConfig.DisplayChordLocale;
                }

                if (!BufferFileLines(_file.Path))
                {
                    _file = null;
                    return false;
                }
            }

            _density = density;
            _settings.Density = density;
            _settings.DisplaySettings = _file.TextDisplaySettings;

            // Key detection runs only while the settings report no found key. Detection mode 0
            // takes the first chord, mode 1 takes the last chord, and any other mode collects
            // every chord and asks Key.FindKey.
            if (_settings.FoundKey == false)
            {
                if (TextConfig.KeyDetection == 0 || TextConfig.KeyDetection == 1)
                {
                    Text.Chord c = TextConfig.KeyDetection == 0 ? GetFirstChord() : GetLastChord();
                    if (c != null)
                    {
                        // DocKey is built from the chord, and ImportKeyToAdd gets its own copy so
                        // that later changes to DocKey do not reach it. A key value of -1 falls
                        // back to Key(0).
                        _settings.DisplaySettings.DocKey = new Text.Key(c);
                        _settings.DisplaySettings.ImportKeyToAdd = new Text.Key(_settings.DisplaySettings.DocKey);
                        if (_settings.DisplaySettings.DocKey.KeyValue != -1)
                        {
                            Text.Chord equivChord = c.GetMajorEquivalent();
                            if (equivChord != null)
                            {
                                // The key signature itself should stay the same (C, D, E, etc.) but the major chord for that
                                // key needs to be what the user decided. If C Minor, show C instead, etc.
                                _settings.DisplaySettings.DocKey.KeyValue = equivChord.RootNote;
                                _settings.DisplaySettings.DocKey.IsMinor = equivChord.IsMinor;
                            }
                        }
                        else
                        {
                            _settings.DisplaySettings.DocKey = new Text.Key(0);
                            _settings.DisplaySettings.ImportKeyToAdd = _settings.DisplaySettings.DocKey;
                        }
                    }
                    else
                    {
                        _settings.DisplaySettings.DocKey = new Text.Key(0);
                        _settings.DisplaySettings.ImportKeyToAdd = _settings.DisplaySettings.DocKey;
                    }
                }
                else
                {
                    // Full scan of the document. Each non-blank, non-comment line is re-split into
                    // one span per word and parsed for chords by a throwaway page that uses the
                    // current settings. Only chords with a root note that are not flagged
                    // BaseChordOnly are collected.
                    List<Text.Chord> chords = new List<Text.Chord>();
                    // This page is used only as a chord parser and is cleaned up in the finally
                    // block, even if parsing throws.
                    TextPage t = IsChordPro ? new ChordProPage(this as ChordProDocument) : new TextPage(this);

                    try
                    {
                        t.Settings = _settings;

                        foreach (PangoLine line in _textLines)
                        {
                            string tempLine = line.Text.Trim();
                            if (tempLine.Length == 0)
                            {
                                // Do nothing at all
                                continue;
                            }

                            if (IsChordPro && tempLine.StartsWith(ChordProConstants.Comment))
                            {
                                continue;
                            }

                            // Check for key signatures
                            PangoLine newLine = new PangoLine(_density);

                            foreach (PangoSpan span in line.Spans)
                            {
                                // Split the words on whitespace boundaries
                                string[] lines = TextPage._wordRegex.Split(span.Text.Trim().Replace(TextConfig.TAG_CHORUS_BEGIN, TextConfig.TAG_CHORUS));
                                foreach (var wordOnLine in lines)
                                {
                                    PangoSpan lineSpan = span.CloneSpan();
                                    lineSpan.Text = wordOnLine;
                                    newLine.Spans.Add(lineSpan);
                                }
                            }

                            // The rebuilt line's maps are refreshed after its spans are replaced,
                            // before PopulateChordLine reads it.
                            newLine.RefreshMaps();

                            List<Text.Chord> chordsInLine = new List<Text.Chord>();
                            t.PopulateChordLine(newLine, chordsInLine);

                            foreach (Text.Chord chord in chordsInLine)
                            {
                                if (chord.RootNote != -1 && !chord.BaseChordOnly)
                                {
                                    chords.Add(chord);
                                }
                            }
                        }
                        // Key.FindKey picks the key from every collected chord, and ImportKeyToAdd
                        // again receives an independent copy.
                        _settings.DisplaySettings.DocKey = Text.Key.FindKey(chords);
                        _settings.DisplaySettings.ImportKeyToAdd = new Text.Key(_settings.DisplaySettings.DocKey);
                        // For a minor key, a chord is built from the key's value and name, and its
                        // major equivalent replaces the key's value and minor flag. The existing
                        // comment below describes the intended display.
                        if (_settings.DisplaySettings.DocKey != null && _settings.DisplaySettings.DocKey.IsMinor)
                        {
                            // make sure we have the correct format for the key
                            Text.Chord c = new Text.Chord((sbyte)_settings.DisplaySettings.DocKey.KeyValue, 3, _settings.DisplaySettings.DocKey.ToString(), null, "", false, _settings.SourceLocale, _settings.DisplayLocale, false);
                            Text.Chord cEquiv = c.GetMajorEquivalent();
                            if (cEquiv != null)
                            {
                                // The key signature itself should stay the same (C, D, E, etc.) but the major chord for that
                                // key needs to be what the user decided. If C Minor, show C instead, etc.
                                _settings.DisplaySettings.DocKey.KeyValue = cEquiv.RootNote;
                                _settings.DisplaySettings.DocKey.IsMinor = cEquiv.IsMinor;
                            }
                        }
                    }
                    finally
                    {
                        t.Cleanup();
                    }
                }
                // The transpose key is regenerated after any of the detection paths has set
                // DocKey, so transposition uses the newly found key.
                _settings.DisplaySettings.GenerateTransposeKey();
            }

            try
            {
                // Layout happens under the page lock. Old pages are cleaned up, the transpose
                // offset and reading cursors are reset so GeneratePages starts from the first
                // buffered line, and the paints are rebuilt before any page is built.
                lock (_pages)
                {
                    foreach (TextPage page in _pages)
                    {
                        page.Cleanup();
                    }

                    _pages.Clear();
                    TransposeOffset = 0;

                    _leftOver = null;
                    _leftOverLyrics = null;
                    _curLine = 0;

                    TextDisplaySettings tds = _file.TextDisplaySettings;

                    // Setup the SKPaints after we've had a chance to write the offsets
                    InitializeSettings(pageWidth, pageHeight, tds);

                    GeneratePages();
                }
            }
            catch (OutOfMemoryException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds pages until every source of lines is used up. Each Build returns the line it
        /// could not fit, and that line is fed to the next page through GetNextLine.
        /// </summary>
        protected virtual void GeneratePages()
        {
            int numLines = _textLines.Count;

            _pageCount = 0;
            TextPage p = null;

            lock (_pages)
            {
                // With no settings there is nothing to measure with, so no pages are produced.
                if (_settings == null)
                {
                    return;
                }

                // An empty document still gets one built page, so page counts and rendering have
                // something to work with.
                if (numLines == 0)
                {
                    p = new TextPage(this, _pageCount);
                    _pages.Add(p);
                    p.Build(this, _settings);
                    _pageCount++;
                    return;
                }

                // The loop runs while any input remains: unread buffered lines, queued extra
                // lines, or leftovers from the previous Build.
                while (_curLine < numLines || _extraLines.Count > 0 || _leftOver != null || _leftOverLyrics != null)
                {
                    if (p == null)
                    {
                        p = new TextPage(this, _pageCount);
                        _pages.Add(p);
                    }
                    _leftOver = p.Build(this, _settings);

                    // Leftover lyrics are asked for only when Build returned a leftover line;
                    // otherwise they are cleared.
                    _leftOverLyrics = _leftOver != null ? p.GetLeftOverLyrics() : null;
                    _pageCount++;
                    // When a page needs a break, BreakPage appends new pages through this
                    // document's BreakPage, and filling continues on the last page in the list.
                    // Once all input is used up, that page's column lines are added to its Lines.
                    if (p.NeedsPageBreak())
                    {
                        p.BreakPage(this);
                        p = _pages[_pages.Count - 1];
                        if (_curLine >= numLines && _extraLines.Count == 0)
                        {
                            p.Lines.AddRange(p.ColumnLines);
                        }
                    }
                    else
                    {
                        // A page that needed no break is finished, so the next pass creates a new
                        // page.
                        p = null;
                    }
                }

                // Right-to-left layout: after all pages are built, every line on every page is
                // shifted horizontally by its own RtlOffset.
                if (_settings.DisplaySettings.Rtl)
                {
                    foreach (TextPage pr in _pages)
                    {
                        foreach (TextLine line in pr.Lines)
                        {
                            line.OffsetLine(line.RtlOffset, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an antialiased fill paint scaled by density. The size has a floor of 1, so for
        /// example size 0.3 at density 2 gives 0.6, which is raised to 1.
        /// </summary>
        public SKPaint CreatePaint(double textSize, Typeface tf, int color, double density)
        {
            SKPaint p = new SKPaint();

            // Cannot have a size of 0 for Skia
            p.TextSize = (float)(textSize * density);
            if (p.TextSize < 1)
            {
                p.TextSize = 1;
            }

            p.Typeface = tf.SkTypeFace;
            p.Color = Colors.SKColorFromInt(color);
            p.IsAntialias = true;
            p.SubpixelText = true;
            p.LcdRenderText = true;
            p.Style = SKPaintStyle.StrokeAndFill;
            p.IsStroke = false;

            return p;
        }

        /// <summary>
        /// SKPaint.GetFontMetrics returns the font's recommended line spacing, and that value is
        /// scaled by a fixed factor to give the character height.
        /// </summary>
        public double GetCharacterHeight(SKPaint paint, bool useLegacyMethod)
        {
            return paint.GetFontMetrics(out SKFontMetrics fm) * 0.7957689178193654;
        }

        /// <summary>
        /// Reads and decodes the file, strips byte order marks, unescapes each line, joins
        /// continuation lines and passes each finished line to ProcessLine. It returns false on any
        /// exception.
        /// </summary>
        protected virtual bool BufferFileLines(string path)
        {
            // Earlier parsed lines are dropped and the settings are cleared before reading, so
            // that a re-read does not add to results from a previous pass.
            _textLines.Clear();
            if (_settings != null)
            {
                _settings.Clear();
                FileEncoding = _settings.Encoding;
            }
            else
            {
                FileEncoding = 0;
            }

            try
            {
                // The whole file is decoded with the current encoding code, page-break separators
                // are replaced by the plain separator, and the text is split on either '\n' or
                // '\r' on its own.
                string[] lines = System.IO.File.ReadAllText(path, TextDocument.GetEncoding(FileEncoding))
                    .Replace(Styles.SEP_PAGE_BREAK, Styles.SEP).Split(new char[] { '\n', '\r' });
                StringBuilder sboptimize = new StringBuilder();
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i];
                    // Byte order mark characters in either byte order are removed from the start
                    // of every line, not only the first line.
                    while (line.Length > 0 && (line[0] == '\uFEFF' || line[0] == '\uFFFE'))
                    {
                        // Remove the Byte Order Mark
                        line = line.Substring(1);
                    }
                    line = TextUtils.UnescapeLine(line);

                    // An empty line completes a pending continuation with what has been collected
                    // so far. If nothing is pending, it is stored directly as a blank line.
                    if (line.Length == 0)
                    {
                        if (sboptimize.Length > 0)
                        {
                            // Tack on a subsequent line
                            line = sboptimize.ToString();
                            sboptimize.Clear();
                        }
                        else
                        {
                            // Empty line, push directly into buffer
                            _textLines.Add(new PangoLine(_density));
                            continue;
                        }
                    }

                    if (line.Length > 0)
                    {
                        // A line ending with the optimize marker continues onto the next line.
                        // Pieces after the first are added after PangoParser.TrimStart, and the
                        // last character (the marker) is removed from the buffer.
                        if (line.EndsWith(TextLineProvider.LINE_OPTIMIZE))
                        {
                            // Subsequent line should be combined with this one
                            if (sboptimize.Length > 0)
                            {
                                sboptimize.Append(PangoParser.TrimStart(line));
                            }
                            else
                            {
                                sboptimize.Append(line);
                            }

                            sboptimize.Remove(sboptimize.Length - 1, 1);
                        }
                        else
                        {
                            // Subsequent line needs to be lumped in with this one
                            if (sboptimize.Length > 0)
                            {
                                sboptimize.Append(PangoParser.TrimStart(line));
                                line = sboptimize.ToString();
                                sboptimize.Clear();
                            }

                            // A completed line is split into spans, using version-2 parsing when
                            // the settings version is at least 2, and then handed to ProcessLine.
                            ProcessLine(PangoParser.SplitLine(line, _settings.Version >= 2, _density));
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps a charset name to an encoding code with a case-insensitive comparison. A null or
        /// unrecognised name returns -1.
        /// </summary>
        public static int GetEncoding(string charSet)
        {
            if (charSet == null)
            {
                return -1;
            }

            if (charSet.Equals(Styles.EncodingUTF8, StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }

            if (charSet.Equals(Styles.EncodingWindows1256, StringComparison.OrdinalIgnoreCase))
            {
                return 7;
            }

            if (charSet.Equals(Styles.EncodingWindows1252, StringComparison.OrdinalIgnoreCase))
            {
                return 6;
            }

            if (charSet.Equals(Styles.EncodingWindows1251, StringComparison.OrdinalIgnoreCase))
            {
                return 5;
            }

            if (charSet.Equals(Styles.EncodingASCII, StringComparison.OrdinalIgnoreCase))
            {
                return 1;
            }

            if (charSet.Equals(Styles.EncodingISO88591, StringComparison.OrdinalIgnoreCase))
            {
                return 2;
            }

            if (charSet.Equals(Styles.EncodingGBK, StringComparison.OrdinalIgnoreCase))
            {
                return 3;
            }

            if (charSet.Equals(Styles.EncodingBig5, StringComparison.OrdinalIgnoreCase))
            {
                return 4;
            }

            return -1;
        }

        /// <summary>
        /// True until the first GetEncoding(int) call, which registers the code-pages provider once
        /// so that Windows code pages can be resolved. A registration failure is ignored and is not
        /// retried.
        /// </summary>
        private static bool _registered = true;

        /// <summary>
        /// Turns an encoding code into an Encoding. Each code-page lookup falls back to ISO-8859-1
        /// (28591) if it fails. Unknown codes, including -1, and any other failure give UTF-8.
        /// </summary>
        public static Encoding GetEncoding(int encoding)
        {
            if (_registered)
            {
                _registered = false;
                try
                {
                    Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                }
                catch (Exception)
                {
                }
            }

            try
            {
                switch (encoding)
                {
                    case 0:
                        return Encoding.UTF8;

                    case 1:
                        return Encoding.ASCII;

                    case 2:
                        return Encoding.GetEncoding(28591);

                    case 3:
                        // UTF-16BE (TextConfig.ENCODING_UTF16BE)
                        try
                        {
                            return Encoding.GetEncoding(1201);
                        }
                        catch (Exception)
                        {
                            return Encoding.GetEncoding(28591);
                        }

                    case 4:
                        // UTF-16LE (TextConfig.ENCODING_UTF16LE)
                        try
                        {
                            return Encoding.GetEncoding(1200);
                        }
                        catch (Exception)
                        {
                            return Encoding.GetEncoding(28591);
                        }

                    case 5:
                        // Win1251
                        try
                        {
                            return Encoding.GetEncoding(1251);
                        }
                        catch (Exception)
                        {
                            return Encoding.GetEncoding(28591);
                        }

                    case 6:
                        // Win1252
                        try
                        {
                            return Encoding.GetEncoding(1252);
                        }
                        catch (Exception)
                        {
                            return Encoding.GetEncoding(28591);
                        }

                    case 7:
                        // Win1256
                        try
                        {
                            return Encoding.GetEncoding(1256);
                        }
                        catch (Exception)
                        {
                            return Encoding.GetEncoding(28591);
                        }

                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }

            return Encoding.UTF8;
        }

        /// <summary>
        /// Treats a file as right-to-left when at least a quarter of its lines contain an RTL
        /// character. For example, 3 of 10 lines gives 3 ≥ 2.5, which is true. Blank lines count
        /// toward the total, and a read failure gives false.
        /// </summary>
        public static bool IsRtlFile(string path, int encoding)
        {
            try
            {
                string[] lines = System.IO.File.ReadAllText(path, TextDocument.GetEncoding(encoding)).Replace(Styles.SEP_PAGE_BREAK, Styles.SEP).Split(new char[] { '\n', '\r' });
                int total = 0;
                int rtls = 0;

                foreach (var line in lines)
                {
                    int len = line.Length;
                    // The scan of a line stops at its first RTL character, so each line adds at
                    // most one to the count.
                    for (int ii = 0; ii < len; ii++)
                    {
                        char c = line[ii];
                        if (TextUtils.IsRtl(c))
                        {
                            rtls++;
                            break;
                        }
                    }
                    total++;
                }

                return rtls >= (total * 0.25);
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Decides where a parsed line goes. An artist directive at the start of a line is added to
        /// the settings' Artists and not kept as text. In non-ChordPro files, a line starting with
        /// the artist tag is dropped and a title directive is added to Titles. A key directive
        /// still keeps its line.
        /// </summary>
        protected virtual void ProcessLine(PangoLine line)
        {
            string tempLine = line.Text.Trim();
            if (!_isChordPro && tempLine.StartsWith(Styles.TAG_ARTIST))
            {
            }
            else
            {
                int index = tempLine.IndexOf(Styles.DIRECTIVE_ARTIST);
                if (index == 0)
                {
                    _settings.Artists.Add(tempLine.Substring(index + 7).Trim());
                }
                else if (!_isChordPro)
                {
                    index = tempLine.IndexOf(Styles.DIRECTIVE_TITLE);
                    if (index == 0)
                    {
                        _settings.Titles.Add(line.Substring(index + 6).Trim());
                    }
                    else
                    {
                        index = tempLine.IndexOf(Styles.DIRECTIVE_KEY);
                        if (index == 0)
                        {
                            try
                            {
                                // Parsing the key sets the file's DocKey and regenerates the
                                // transpose key only for a chord with a root note. Parse errors
                                // are swallowed, and the line is still stored below.
                                Text.Chord c = Text.Chord.ParseChord(tempLine.Substring(index + 4).Trim(), true, _settings.SourceLocale, _settings.DisplayLocale);
                                if (c != null && c.RootNote != -1 && _file.TextDisplaySettings != null)
                                {
                                    _file.TextDisplaySettings.DocKey = new Text.Key(c);
                                    _file.TextDisplaySettings.GenerateTransposeKey();
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        _textLines.Add(line);
                    }
                }
                else
                {
                    _textLines.Add(line);
                }
            }
        }

        /// <summary>
        /// Returns lines in priority order: the leftover line, then leftover lyrics, then queued
        /// extra lines, then the next buffered line. It returns null when all are exhausted. Only
        /// buffered lines leave the transpose flag set.
        /// </summary>
        public PangoLine GetNextLine()
        {
            _transposeNextLine = true;
            if (_leftOver != null)
            {
                PangoLine line = _leftOver;
                _leftOver = null;
                _transposeNextLine = false;
                return line;
            }
            else if (_leftOverLyrics != null)
            {
                PangoLine line = _leftOverLyrics;
                _leftOverLyrics = null;
                _transposeNextLine = false;
                return line;
            }
            else if (_extraLines.Count > 0)
            {
                // Switch it up and add additional lines, if any
                _transposeNextLine = false;
                PangoLine line = _extraLines[0];
                _extraLines.RemoveAt(0);
                return line;
            }
            else if (_curLine < _textLines.Count && _textLines.Count > 0)
            {
                PangoLine line = _textLines[_curLine];
                _curLine++;

                // Return a copy of this, or else saving an edited file will write out duplicate data
                return line.CloneLine();
            }

            return null;
        }

        /// <summary>
        /// Queues a line after the current leftovers, either ahead of all other queued lines or
        /// behind them.
        /// </summary>
        public void EnqueueLine(PangoLine line, bool addToEnd)
        {
            if (addToEnd)
            {
                _extraLines.Add(line);
            }
            else
            {
                _extraLines.Insert(0, line);
            }
        }

        public void EnqueueLines(List<PangoLine> lines)
        {
            _extraLines.AddRange(lines);
        }

        /// <summary>
        /// Pushes a line back to the front of the queue, so it comes out next after any leftovers.
        /// </summary>
        public void GoBackOneLine(PangoLine line)
        {
            _extraLines.Insert(0, line);
        }

        /// <summary>
        /// Creates a page, numbered with the current page count, for lines that overflowed the page
        /// being built. In multi-column non-RTL mode, the lines are shifted right by the left
        /// margin and, when chords are not placed above, down by their line height.
        /// </summary>
        public virtual void BreakPage(List<TextLine> lines, double longestLineWidth, double height)
        {
            TextPage p = new TextPage(this, _pageCount);

            if (TextConfig.UseMultipleColumns && !_settings.DisplaySettings.Rtl)
            {
                foreach (TextLine line in lines)
                {
                    double yOff = 0;
                    if (!TextConfig.PlaceChordsAbove)
                    {
                        yOff = line.GetLineHeight(_settings.LyricsLineHeight, _settings.LineSpacing, _settings.LyricsPaint);
                    }
                    line.OffsetLine(_settings.LeftMargin, yOff);
                }
            }

            // On pages after the first, RemoveGaps shifts every line up by the first line's y
            // offset, so the new page starts at the top instead of carrying the old vertical gap.
            if (_settings.RemoveGaps && _pageCount > 0 && lines.Count > 0)
            {
                // Remove any leftover gap on the text lines
                TextLine leader = lines[0];
                double yOffset = leader.GetYOffset();
                if (yOffset > 0)
                {
                    foreach (TextLine line in lines)
                    {
                        line.OffsetLine(0, -yOffset);
                    }
                }
            }

            // The same list is stored as the page's first column and as its ColumnLines, which
            // GeneratePages later adds to Lines for the final page.
            p.Columns.Add(lines);
            p.ColumnLines = lines;
            p.LongestLineWidth = longestLineWidth;
            p.YOffset = height;
            p.Settings = _settings;

            _pages.Add(p);
        }

        /// <summary>
        /// Returns the current flag and resets it to true, so a false value from GetNextLine is
        /// reported to exactly one caller.
        /// </summary>
        public bool TransposeNextLine()
        {
            bool transposeTemp = _transposeNextLine;
            _transposeNextLine = true;
            return transposeTemp;
        }

        public void SetTransposeNextLine(bool transpose)
        {
            _transposeNextLine = transpose;
        }

        public int NumPages
        {
            get
            {
                return _pages.Count;
            }
        }

        /// <summary>
        /// Returns the live page list rather than a copy, which Render and layout change under its
        /// lock.
        /// </summary>
        public List<TextPage> Pages
        {
            get
            {
                return _pages;
            }
        }

        /// <summary>
        /// Finds the first chord with a root note that is not flagged BaseChordOnly, scanning
        /// non-blank, non-comment lines from the top. If PopulateChordLine reports that it did not
        /// handle a line, bracketed text in the raw line is parsed instead.
        /// </summary>
        public Text.Chord GetFirstChord()
        {
            TextPage t = IsChordPro ? new ChordProPage(this as ChordProDocument) : new TextPage(this);

            try
            {
                t.Settings = _settings;

                foreach (PangoLine line in _textLines)
                {
                    string tempLine = line.Text.Trim();
                    if (tempLine.Length == 0)
                    {
                        // Do nothing at all
                        continue;
                    }

                    if (IsChordPro && tempLine.StartsWith(ChordProConstants.Comment))
                    {
                        continue;
                    }

                    // Check for key signatures
                    PangoLine newLine = new PangoLine(_density);

                    foreach (PangoSpan span in line.Spans)
                    {
                        // Split the words on whitespace boundaries
                        string[] lines = TextPage._wordRegex.Split(tempLine.Replace(TextConfig.TAG_CHORUS_BEGIN, TextConfig.TAG_CHORUS));
                        foreach (var wordOnLine in lines)
                        {
                            PangoSpan lineSpan = span.CloneSpan();
                            lineSpan.Text = wordOnLine;
                            newLine.Spans.Add(lineSpan);
                        }
                    }

                    newLine.RefreshMaps();

                    List<Text.Chord> chords = new List<Text.Chord>();
                    bool fromPopulateChordLine = t.PopulateChordLine(newLine, chords);

                    if (fromPopulateChordLine)
                    {
                        foreach (Text.Chord chord in chords)
                        {
                            if (chord.RootNote != -1 && !chord.BaseChordOnly)
                            {
                                return chord;
                            }
                        }
                    }
                    else
                    {
                        // Fallback scan: each '[' is paired with the next ']', and the text
                        // between them is parsed. Pairs that do not parse or have no root are
                        // skipped, and the scan stops at a '[' with no closing bracket.
                        int index = line.Text.IndexOf('[');
                        while (index >= 0)
                        {
                            int index2 = line.Text.IndexOf(']', index + 1);
                            if (index2 >= 0)
                            {
                                string chord = CommonUtils.SubstringEx(line.Text, index + 1, index2);
                                Text.Chord c = Text.Chord.ParseChord(chord, true, _settings.SourceLocale, _settings.DisplayLocale);
                                if (c != null && c.RootNote != -1 && !c.BaseChordOnly)
                                {
                                    return c;
                                }

                                index = line.Text.IndexOf('[', index2 + 1);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                // The parsing page is always cleaned up, including when a chord is returned from
                // inside the loop.
                t.Cleanup();
            }

            return null;
        }

        /// <summary>
        /// Mirrors GetFirstChord in reverse. It walks a reversed copy of the lines, checks each
        /// line's chords from last to first, and in the fallback scan pairs each ']' with the
        /// preceding '['. Unlike GetFirstChord, any exception gives null.
        /// </summary>
        public Text.Chord GetLastChord()
        {
            try
            {
                TextPage t = IsChordPro ? new ChordProPage(this as ChordProDocument) : new TextPage(this);

                try
                {
                    t.Settings = _settings;

                    // The copy is reversed, so the buffered line order is left untouched.
                    List<PangoLine> reversedLines = new List<PangoLine>(_textLines);
                    reversedLines.Reverse();

                    foreach (PangoLine line in reversedLines)
                    {
                        string tempLine = line.Text.Trim();
                        if (tempLine.Length == 0)
                        {
                            // Do nothing at all
                            continue;
                        }

                        if (IsChordPro && tempLine.StartsWith(ChordProConstants.Comment))
                        {
                            continue;
                        }

                        // Check for key signatures
                        PangoLine newLine = new PangoLine(_density);

                        foreach (PangoSpan span in line.Spans)
                        {
                            // Split the words on whitespace boundaries
                            string[] lines = TextPage._wordRegex.Split(tempLine.Replace(TextConfig.TAG_CHORUS_END, TextConfig.TAG_CHORUS));

                            foreach (var wordOnLine in lines)
                            {
                                PangoSpan lineSpan = span.CloneSpan();
                                lineSpan.Text = wordOnLine;
                                newLine.Spans.Add(lineSpan);
                            }
                        }

                        newLine.RefreshMaps();

                        List<Text.Chord> chords = new List<Text.Chord>();

                        bool fromPopulateChordLine = t.PopulateChordLine(newLine, chords);

                        if (fromPopulateChordLine)
                        {
                            int num = chords.Count;
                            for (int i = num - 1; i >= 0; i--)
                            {
                                if (chords[i].RootNote != -1 && !chords[i].BaseChordOnly)
                                {
                                    return chords[i];
                                }
                            }
                        }
                        else
                        {
                            int index = line.Text.LastIndexOf(']');
                            while (index >= 0)
                            {
                                int index2 = line.Text.LastIndexOf('[', index - 1);
                                if (index2 >= 0)
                                {
                                    string chord = CommonUtils.SubstringEx(line.Text, index2 + 1, index);
                                    Text.Chord c = Text.Chord.ParseChord(chord, true, _settings.SourceLocale, _settings.DisplayLocale);
                                    if (c != null && c.RootNote != -1 && !c.BaseChordOnly)
                                    {
                                        return c;
                                    }

                                    index = line.Text.LastIndexOf(']', index2 - 1);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    t.Cleanup();
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        public SongFile DocFile
        {
            get
            {
                return _file;
            }
            set
            {
                _file = value;
            }
        }

        /// <summary>
        /// A document counts as valid only with settings and at least one generated page.
        /// </summary>
        public bool IsValid() => _settings != null && Pages != null && Pages.Count > 0;
        public int PageWidth => _settings != null ? _settings.PageWidth : 0;
        public int PageHeight => _settings != null ? _settings.PageHeight : 0;

        /// <summary>
        /// Lays the document out again for a new page size. The line limit of the file is kept in
        /// its display settings, which the rebuild reads.
        /// </summary>
        public Task<bool> Resize(int pageWidth, int pageHeight, int maxLines)
        {
            // The layout runs synchronously on the calling thread, and the returned task is
            // already completed.
            return Task.FromResult(RefreshDocument(pageWidth, pageHeight, _density));
        }

        /// <summary>
        /// Assigning through this setter does not clean up the previous settings, unlike
        /// CreateSettings.
        /// </summary>
        public DocumentSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }

        /// <summary>
        /// Result of GetMaxLineWidth: the wider of a line's chord row and its lyrics, the width
        /// measured, and the paint used, so the line can be re-measured at other sizes.
        /// </summary>
        protected class LineInfo
        {
            public PangoLine Line { get; set; }
            public double Width { get; set; } = 0;
            public SKPaint Paint { get; set; }
        }

        /// <summary>
        /// Builds a throwaway document of the matching type, runs a full build, lets AutoSizeFont
        /// write the chosen sizes into the file's display settings, and then cleans up.
        /// </summary>
        public static void CalculateMaxFontSize(SongFile file, double density)
        {
            TextDocument d = file.IsChordPro ? new ChordProDocument(density) : new TextDocument(density);
            d.DocFile = file;
            try
            {
                // A failed build is reported through the exception handler, and auto-sizing still
                // runs afterwards because AutoSizeFont re-reads the file itself.
                bool wasSuccess = InitializeTextDocument(d, file, true);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }

            d.AutoSizeFont(file);
            d.Cleanup();
        }

        /// <summary>
        /// This overload skips the initial build and only prepares settings for the given size.
        /// AutoSizeFont reads the file and performs the layouts.
        /// </summary>
        public static void CalculateMaxFontSize(SongFile file, int pageWidth, int pageHeight, double density)
        {
            TextDocument d = file.IsChordPro ? new ChordProDocument(density) : new TextDocument(density);
            d.DocFile = file;
            d.CreateSettings();

            d.Settings.Encoding = file.TextDisplaySettings.Encoding;
            d.InitializeSettings(pageWidth, pageHeight, file.TextDisplaySettings);

            d.AutoSizeFont(file);
            d.Cleanup();
        }

        /// <summary>
        /// Removes bracketed chords from each span's text and builds a chord row in which dashes
        /// approximate each chord's horizontal position. Lyrics are pushed apart where chords would
        /// overlap, and the wider of the two renderings is returned.
        /// </summary>
        protected LineInfo GetMaxLineWidth(PangoLine line)
        {
            int i = 0;
            StringBuilder sb = new StringBuilder();
            List<StringBuilder> lyrics = new List<StringBuilder>();
            double lastChordWidth = 0;
            double totalChordWidth = 0;
            // Minimum horizontal gap between consecutive chords, 8 pixels scaled by density.
            double chordMax = 8 * _density;

            double dashWidth = _settings.ChordsPaint.MeasureText(Styles.DASH_TEXT);
            // The floor keeps the dash width above zero, because it is the divisor in the dash
            // count below.
            dashWidth = Math.Max(dashWidth, 0.001f);

            foreach (PangoSpan span in line.Spans)
            {
                StringBuilder curText = new StringBuilder(span.Text);
                lyrics.Add(curText);
                i = 0;

                int len = span.Length;

                span.SetupPaint(_settings.LyricsPaint);
                SKPaint p = span.Paint ?? _settings.LyricsPaint;

                // We need to cache these header settings or it slows down significantly on certain devices
                double dashLyricsWidth = p.MeasureText(Styles.DASH_TEXT);
                dashLyricsWidth = Math.Max(dashLyricsWidth, 0.001f);

                double headerWidth = p.MeasureText(Styles.HEADER_TEXT);
                headerWidth = Math.Max(headerWidth, 0.001f);

                double headerWidthColon = p.MeasureText(Styles.HEADER_TEXT_COLON);
                headerWidthColon = Math.Max(headerWidthColon, 0.001f);

                double headerWidthSpace = p.MeasureText(Styles.HEADER_TEXT_COLON_SPACE);
                headerWidthSpace = Math.Max(headerWidthSpace, 0.001f);

                while (i < len)
                {
                    char c = curText[i];

                    // On '[', a missing ']' ends the scan of this span, and content that does not
                    // parse as a chord is skipped one character at a time. A parsed chord is
                    // deleted from the text, and i stays put so the next character checked is the
                    // one after the chord.
                    if (c == '[')
                    {
                        int index2 = TextUtils.IndexOf(']', i + 1, curText);
                        if (index2 < 0)
                        {
                            break;
                        }

                        string chord = CommonUtils.Substring(curText, i + 1, index2);
                        Text.Chord chordParse = Text.Chord.ParseChord(chord, true, _settings.SourceLocale, _settings.DisplayLocale);

                        if (chordParse == null)
                        {
                            i++;
                            continue;
                        }

                        CommonUtils.Delete(curText, i, index2 + 1);

                        // Show chords
                        if (_settings.DisplaySettings.ShowChords)
                        {
                            // tempOffset is the width of the lyrics before the chord. If this
                            // chord would start within chordMax of the previous chord's end,
                            // OffsetLyrics pads the lyrics. For example, a previous end of 50 with
                            // a gap of 16 and an offset of 40 adds 26, giving 66.
                            double tempOffset = p.MeasureText(CommonUtils.Substring(curText, 0, i));

                            if (lastChordWidth > 0 && tempOffset <= totalChordWidth + chordMax)
                            {
                                double add = totalChordWidth + chordMax - tempOffset;
                                add = TextPage.OffsetLyrics(curText, null, i, len - (index2 + 1 - i), add,
                                    dashLyricsWidth, headerWidth, headerWidthColon, headerWidthSpace);
                                tempOffset += add;
                            }

                            // Transpose and capo are applied before measuring, so the width
                            // matches the displayed chord. A TransposeKey of -1 falls back to the
                            // document key's value.
                            if (_settings.DisplaySettings.EnableTranspose || _settings.DisplaySettings.EnableCapo)
                            {
                                chordParse.Transform(0, _settings.DisplaySettings.EnableTranspose ? _settings.DisplaySettings.TransposeSteps : 0, _settings.DisplaySettings.EnableCapo ? _settings.DisplaySettings.Capo : 0, _settings.DisplaySettings.TransposeKey == -1 ? _settings.DisplaySettings.DocKey.KeyValue : _settings.DisplaySettings.TransposeKey, _settings.DisplaySettings.DocKey.IsMinor, _settings.DisplaySettings.UseSharps);
                            }

                            // The number of dashes is the gap since the previous chord divided by
                            // the dash width, rounded. For example, (66 − 50) / 4 + 0.5 = 4.5,
                            // which gives 4 dashes.
                            int numChordStrSpaces = (int)((tempOffset - totalChordWidth) / dashWidth + 0.5);

                            lastChordWidth = _settings.ChordsPaint.MeasureText(chordParse.FullText);
                            totalChordWidth = tempOffset + lastChordWidth;

                            for (int ii = 0; ii < numChordStrSpaces; ii++)
                            {
                                sb.Append(Styles.DASH_TEXT);
                            }

                            sb.Append(chordParse.FullText);
                        }

                        // The length is re-read because the chord was deleted from the text and
                        // OffsetLyrics may have inserted padding.
                        len = curText.Length;
                    }
                    else
                    {
                        i++;
                    }
                }
            }

            double lyricsWidth = 0;
            double chordsWidth = 0;
            string chordsText = sb.ToString();

            PangoLine newLyrics = new PangoLine(_density);

            // Only non-empty rebuilt spans add to the lyrics width, and they are measured with
            // their own span paints based on the lyrics paint.
            if (_settings.DisplaySettings.ShowLyrics)
            {
                for (int ii = 0; ii < lyrics.Count; ii++)
                {
                    PangoSpan span = line.Spans[ii];
                    PangoSpan newSpan = span.CloneSpan();
                    newSpan.Text = lyrics[ii].ToString();
                    if (newSpan.Text.Length > 0)
                    {
                        newSpan.SetupPaint(_settings.LyricsPaint);
                        lyricsWidth += newSpan.GetWidth(_settings.LyricsPaint);
                        newLyrics.Spans.Add(newSpan);
                    }
                }
            }

            newLyrics.RefreshMaps();

            if (_settings.DisplaySettings.ShowChords)
            {
                chordsWidth = _settings.ChordsPaint.MeasureText(chordsText);
            }

            LineInfo li = new LineInfo();

            // The chord row wins only when it is strictly wider. On equal widths, the lyrics are
            // returned.
            if (chordsWidth > lyricsWidth)
            {
                li.Line = new PangoLine(chordsText, _settings.Version >= 2, _density);
                li.Width = chordsWidth;
                li.Paint = _settings.ChordsPaint;
            }
            else
            {
                li.Line = newLyrics;
                li.Width = lyricsWidth;
                li.Paint = _settings.LyricsPaint;
            }

            return li;
        }

        public string GetUrl(int page, double x, double y)
        {
            if (page < 0 || page >= _pages.Count)
            {
                return null;
            }

            TextPage tp = _pages[page];
            return tp.GetUrl(x, y);
        }

        /// <summary>
        /// Re-reads the file and finds its widest line among the title, the joined meta bar and
        /// every text line. It steps the lyrics size until that line just fits the usable width,
        /// caps it, derives the other sizes, then re-lays out and shrinks while any page reports a
        /// line break.
        /// </summary>
        public virtual void AutoSizeFont(SongFile file)
        {
            _file = file;
            try
            {
                if (!BufferFileLines(file.Path))
                {
                    _file = null;
                    return;
                }

                // In case of a long single word (includes chords), the length of that line trumps all
                SKPaint tmpLyricsPaint = _settings.LyricsPaint.Clone();
                PangoLine maxLine = null;

                try
                {
                    double maxWidth = 0;
                    double metaBarWidth;
                    if (_settings.DisplaySettings.ShowTitle && _settings.Titles.Count > 0)
                    {
                        PangoLine title = _settings.Titles[0];
                        if (!string.IsNullOrEmpty(title.Text))
                        {
                            title.SetupPaint(_settings.TitlePaint);
                            maxWidth = title.GetWidth(_settings.TitlePaint);
                            maxLine = title;
                        }
                    }

                    if (_settings.DisplaySettings.ShowMeta && _settings.Artists.Count > 0)
                    {
                        string metaBarText = string.Join(Styles.ARTIST_SEP, _settings.Artists);
                        if (metaBarText.Length > 0)
                        {
                            metaBarWidth = _settings.MetaPaint.MeasureText(metaBarText);
                            if (metaBarWidth > maxWidth)
                            {
                                maxWidth = metaBarWidth;
                                maxLine = new PangoLine(metaBarText, _settings.Version >= 2, _density);
                            }
                        }
                    }

                    foreach (PangoLine line in _textLines)
                    {
                        LineInfo li = GetMaxLineWidth(line);
                        if (li.Width > maxWidth)
                        {
                            maxWidth = li.Width;
                            maxLine = li.Line;
                        }
                    }

                    if (maxLine == null)
                    {
                        return;
                    }

                    TextDisplaySettings tds = file.TextDisplaySettings;

                    metaBarWidth = maxWidth;
                    // Usable width is the page width minus the left and right margins.
                    double screenWidth = _settings.PageWidth - _settings.LeftMargin - _settings.RightMargin;
                    int lastDir = 0;
                    double oldBarWidth = 0;
                    // Walks the size one step at a time. For example, with a usable width of 300:
                    // width 280 at 14 → 15 gives 310 → too wide after growing, so 14. When
                    // shrinking, the loop stops at the first size that fits, and it also stops if
                    // a step leaves the measured width unchanged.
                    while (true)
                    {
                        if (metaBarWidth < screenWidth)
                        {
                            // Lyrics are too short - make it bigger
                            if (lastDir == -1)
                            {
                                // We passed the goal, so back off by 1 size
                                break;
                            }

                            tds.LyricsSize++;
                            lastDir = 1;
                        }
                        else if (metaBarWidth > screenWidth)
                        {
                            tds.LyricsSize--;

                            if (lastDir == 1)
                            {
                                // We passed the goal, so back off by 1 size
                                break;
                            }

                            lastDir = -1;
                        }
                        else
                        {
                            // Perfect fit
                            break;
                        }
                        tmpLyricsPaint.TextSize = (float)(tds.LyricsSize * _density);
                        metaBarWidth = maxLine.GetWidth(tmpLyricsPaint);
                        if (CommonUtils.AreEqual(metaBarWidth, oldBarWidth))
                        {
                            break;
                        }
                        oldBarWidth = metaBarWidth;
                    }

                    // The result is capped at 100 and then at the configured maximum auto-size.
                    if (tds.LyricsSize > 100)
                    {
                        tds.LyricsSize = 100;
                    }

                    if (tds.LyricsSize > TextConfig.MaxAutoFontSize)
                    {
                        tds.LyricsSize = TextConfig.MaxAutoFontSize;
                    }

                    // Update all possible fonts
                    // Fonts are relative to each other since they use the same font family
                    tds.TitleSize = tds.LyricsSize + 7;
                    tds.ChordsSize = tds.LyricsSize;
                    tds.GridTextSize = tds.LyricsSize;
                    tds.MetaSize = tds.LyricsSize;
                    tds.ChorusSize = tds.LyricsSize;
                    tds.TabSize = tds.LyricsSize;

                    // Fixed page sizes are passed unscaled because RefreshDocument multiplies them
                    // by density. Otherwise the settings' current page size is reused.
                    int width = file.HasPageSize ? file.FixedWidth : Settings.PageWidth;
                    int height = file.HasPageSize ? file.FixedHeight : Settings.PageHeight;

                    // Look for line breaks
                    try
                    {
                        bool resized;
                        // Each pass lays the whole document out again. When any page reports a
                        // line break, every size drops by one and the pass repeats. The loop ends
                        // when no page breaks a line or the lyrics size has reached 4.
                        do
                        {
                            resized = false;
                            RefreshDocument(width, height, _density);
                            foreach (TextPage p in Pages)
                            {
                                if (p.LineBreakOccurred)
                                {
                                    if (tds.LyricsSize > 4)
                                    {
                                        resized = true;
                                        tds.LyricsSize--;
                                        tds.TitleSize = tds.LyricsSize + 7;
                                        tds.ChordsSize = tds.LyricsSize;
                                        tds.GridTextSize = tds.LyricsSize;
                                        tds.MetaSize = tds.LyricsSize;
                                        tds.ChorusSize = tds.LyricsSize;
                                        tds.TabSize = tds.LyricsSize;
                                    }
                                    break;
                                }
                            }
                        } while (resized);
                    }
                    catch (Exception)
                    {
                        // Something went terribly wrong - stop checking it
                    }
                }
                finally
                {
                    tmpLyricsPaint.Dispose();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Only stores the offsets. They are applied the next time InitializeSettings runs, for
        /// example through RefreshDocument, and until then the current layout is unchanged.
        /// </summary>
        public void SetMarginOffsets(double left, double top, double right, double bottom)
        {
            _leftMarginOffset = left;
            _topMarginOffset = top;
            _rightMarginOffset = right;
            _bottomMarginOffset = bottom;
        }
    }
}
