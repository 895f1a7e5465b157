using MobileSheetsPro;
using Xunit;
using File = System.IO.File;

namespace MobileSheetsCore.Tests;

public class TextFileRendererTests
{
    // X1: a plain-text song file on a song page is loaded by the display engine and drawn by
    // TextFileRenderer into a bitmap: white page, the chord inked above its word, nothing beside it.
    [Fact]
    public async Task X1_RenderTextPageChordsOverWords()
    {
        string path = Path.Combine(Path.GetTempPath(), "x1render.txt");
        File.WriteAllText(path, "C        G\nHello my darling\n");
        var file = new SongFile(path, 0, FilePath.FILE_TYPE_TEXT, "1", 1, 0, 400, 600) { TextDisplaySettings = new TextDisplaySettings(-1), LocalPath = path };
        var song = new Song();
        song.AddFile(file, true);
        var engine = new DisplayEngine();
        engine.DataCache = new PageViewDataCache(engine);
        var data = new PageViewData { Song = song, ScaledSize = new NPointF(400, 600) };

        BitmapData bmp = await new TextFileRenderer().Render(engine, data, file);

        Assert.NotNull(bmp);
        TextDocument doc = engine.DataCache.DocumentMap[file];
        TextPageLine line = doc.Pages[0].Lines.OfType<TextPageLine>().Single(l => l.Chords.Count > 0);
        TextWord lyrics = line.Words.Single();
        ChordWord g = line.Chords[1];
        Assert.Equal("G", g.Chord.FullText);
        Assert.Equal(lyrics.X + doc.Settings.LyricsPaint.MeasureText("Hello my "), g.X, 1);
        bool Ink(double left, double right, double top, double bottom)
        {
            for (int y = (int)Math.Max(0, top); y < (int)Math.Min(bmp.Height, bottom); y++)
                for (int x = (int)Math.Max(0, left); x < (int)Math.Min(bmp.Width, right); x++)
                    if (bmp.RawData[(y * bmp.Width + x) * 4 + 1] < 128)
                        return true;
            return false;
        }
        double chordTop = g.Y - g.GetHeight();
        Assert.True(g.Y < lyrics.Y - lyrics.GetHeight() + 1);
        Assert.True(Ink(g.X, g.X + g.GetWidth(), chordTop, g.Y + 1));
        Assert.False(Ink(g.X + g.GetWidth() + 2, 400, chordTop, g.Y + 1));
        Assert.True(Ink(g.X, g.X + 20, lyrics.Y - lyrics.GetHeight(), lyrics.Y + 1));
    }

    // A file that is neither cached nor on disk gives no bitmap.
    [Fact]
    public async Task X1_RenderMissingFileGivesNull()
    {
        var file = new SongFile(Path.Combine(Path.GetTempPath(), "x1none.txt"), 0, FilePath.FILE_TYPE_TEXT, "1", 1, 0, 400, 600) { TextDisplaySettings = new TextDisplaySettings(-1) };
        var song = new Song();
        song.AddFile(file, true);
        var engine = new DisplayEngine();
        engine.DataCache = new PageViewDataCache(engine);
        Assert.Null(await new TextFileRenderer().Render(engine, new PageViewData { Song = song, ScaledSize = new NPointF(400, 600) }, file));
    }
}
