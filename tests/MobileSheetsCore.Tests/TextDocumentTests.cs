using Avalonia.Headless.XUnit;
using MobileSheetsPro;
using MobileSheetsPro.Text;
using SkiaSharp;
using Xunit;
using File = System.IO.File;
using Key = MobileSheetsPro.Text.Key;

namespace MobileSheetsCore.Tests;

public class TextDocumentTests
{
    private static string Write(string name, string text)
    {
        string dir = Path.Combine(Path.GetTempPath(), "mstext");
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, name);
        File.WriteAllText(path, text);
        return path;
    }

    private static SongFile TextFile(string path, int type, int width = 400, int height = 600) =>
        new SongFile(path, 0, type, "", 1, 0, width, height) { TextDisplaySettings = new TextDisplaySettings(-1), LocalPath = path };

    // ChordPro: [chords] in the lyrics go above the word they precede; the title comes from
    // its directive; other directives are looked up in the hidden keyword map and not drawn.
    [AvaloniaFact]
    public async Task ChordProChordsOverWords()
    {
        await MusicFontManager.InitializeSingleton();
        // Three lines with two chords each mark the file as ChordPro (directive names are hidden).
        string path = Write("chordpro.cho", "{title: Pro Song}\n{soc}\n[C]Hello [G]world\n[Am]Sing [F]along\n[C]Sing [G]again\n{eoc}\n");
        TextDocument doc = ChordProDocument.ChooseDocumentType(path, 0, 1);
        Assert.IsType<ChordProDocument>(doc);
        Assert.True(TextDocument.InitializeTextDocument(doc, TextFile(path, FilePath.FILE_TYPE_CHORD_PRO), true));
        Assert.Equal("Pro Song", doc.Settings.Titles[0].Text);
        var lines = doc.Pages[0].Lines.OfType<TextPageLine>().Where(l => l.Chords.Count > 0).ToList();
        Assert.Equal(3, lines.Count);
        TextWord lyrics = lines[0].Words.Single();
        Assert.Equal("Hello world", lyrics.Span.Text);
        Assert.Equal(lyrics.X + doc.Settings.LyricsPaint.MeasureText("Hello "), lines[0].Chords[1].X, 1);
        Assert.DoesNotContain(doc.Pages[0].Lines.OfType<TextPageLine>(), l => l.Words.Any(w => w.Span.Text.Contains('{')));
    }

    // Lines that do not fit the page go on to the next page, in order.
    [Fact]
    public void PageBreak_LinesContinueOnNextPage()
    {
        TextConfig.UseMultipleColumns = false;
        string text = string.Join("\n", Enumerable.Range(1, 40).Select(i => "Line " + i));
        TextDocument doc = new TextDocument(1);
        Assert.True(TextDocument.InitializeTextDocument(doc, TextFile(Write("pb.txt", text), FilePath.FILE_TYPE_TEXT, 400, 300), true));
        TextConfig.UseMultipleColumns = true;
        Assert.True(doc.NumPages > 1);
        var all = doc.Pages.SelectMany(p => p.Lines.OfType<TextPageLine>()).Select(l => l.Words.Single().Span.Text).ToList();
        Assert.Equal(Enumerable.Range(1, 40).Select(i => "Line " + i), all);
        Assert.True(doc.Pages[0].Lines.OfType<TextPageLine>().Last().GetYOffset() < 300);
    }

    // Short lines that overflow the page height continue in a second column on the same page.
    [Fact]
    public void Columns_ShortLinesFillSecondColumn()
    {
        string text = string.Join("\n", Enumerable.Range(1, 30).Select(i => "Line " + i));
        TextDocument doc = new TextDocument(1);
        Assert.True(TextDocument.InitializeTextDocument(doc, TextFile(Write("col.txt", text), FilePath.FILE_TYPE_TEXT, 600, 300), true));
        TextPage page = doc.Pages[0];
        Assert.True(page.Columns.Count > 1);
        TextWord first = ((TextPageLine)page.Columns[0][0]).Words[0], second = ((TextPageLine)page.Columns[1][0]).Words[0];
        Assert.True(second.X > first.X + doc.Settings.LyricsPaint.MeasureText(first.Span.Text));
        Assert.Equal(first.Y, second.Y, 1);
    }

    // The document's first and last chord, and the key found from all its chords.
    [Fact]
    public void DocumentChordsAndKey()
    {
        SongFile file = TextFile(Write("chordskey.txt", "Am       F\nWhen the night\nC        G   Am\nhas come and gone\n"), FilePath.FILE_TYPE_TEXT);
        TextDocument doc = new TextDocument(1);
        TextConfig.KeyDetection = TextConfig.DETECT_KEY_BY_CHORD_PROGRESSION;
        Assert.True(TextDocument.InitializeTextDocument(doc, file, true));
        TextConfig.KeyDetection = TextConfig.DETECT_KEY_BY_FIRST_CHORD;
        Assert.Equal("Am", doc.GetFirstChord().FullText);
        Assert.Equal("Am", doc.GetLastChord().FullText);
        Assert.Equal("Am", file.TextDisplaySettings.ImportKeyToAdd.ToString());
    }

    // A line too long for the page makes the font smaller until it fits on one line.
    [Fact]
    public void AutoFontSizeFitsLongLine()
    {
        string longLine = string.Join(" ", Enumerable.Repeat("wonderful", 12));
        SongFile file = TextFile(Write("longline.txt", "C\n" + longLine + "\n"), FilePath.FILE_TYPE_TEXT);
        int before = file.TextDisplaySettings.LyricsSize;
        TextDocument.CalculateMaxFontSize(file, 1);
        int after = file.TextDisplaySettings.LyricsSize;
        Assert.True(after < before, $"{before} -> {after}");
        using var paint = new SKPaint { TextSize = after, Typeface = TypefaceUtils.GetFontFamily(0, 0).SkTypeFace };
        Assert.True(paint.MeasureText(longLine) <= 400 - TextConfig.LeftMargin - TextConfig.RightMargin);
    }

}
