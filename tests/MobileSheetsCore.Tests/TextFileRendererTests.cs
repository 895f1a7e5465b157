using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using MobileSheetsCompanion;
using MobileSheetsPro;
using Xunit;
using File = System.IO.File;

namespace MobileSheetsCore.Tests;

[Collection("Library")]
public class TextFileRendererTests
{
    // The display engine as a page view gets it: the main window's app, initialised with its
    // default (single-page) adapter laid out in a 400x600 render view.
    private static async Task<DisplayEngine> CreateEngine()
    {
        var app = MobileSheetsCommonApp.Instance;
        if (app.MainWindow == null)
            new PrimaryWindow();
        app.Ldm ??= new LibraryDataManager(0, null);
        var renderView = new Panel();
        var host = new Window { Width = 400, Height = 600, Content = new Border { Child = renderView } };
        host.Show();
        var engine = new DisplayEngine(app);
        await engine.Initialize(true, renderView);
        Dispatcher.UIThread.RunJobs();
        return engine;
    }

    private static (Song, SongFile) TextSong(string name, string text)
    {
        string path = Path.Combine(Path.GetTempPath(), name);
        if (text != null)
            File.WriteAllText(path, text);
        var file = new SongFile(path, 0, FilePath.FILE_TYPE_TEXT, "1", 1, 0, 400, 600) { TextDisplaySettings = new TextDisplaySettings(-1), LocalPath = path };
        var song = new Song();
        song.AddFile(file, true);
        return (song, file);
    }

    // A plain-text song opened in the display engine: its page is rendered through the
    // render queue and TextFileRenderer into the bitmap the page view shows, white with the chord
    // inked above its word and nothing beside it.
    [AvaloniaFact]
    public async Task OpenTextSongRendersChordsOverWords()
    {
        DisplayEngine engine = await CreateEngine();
        var (song, file) = TextSong("msrender.txt", "C        G\nHello my darling\n");

        await engine.LoadSetlist(new Setlist(song, "Text song"), 0, 0);
        for (int i = 0; i < 100 && engine.Adapter.GetPageView(0)?.IsBitmapDisplayed != true; i++)
        {
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(20);
        }

        Assert.True(engine.Adapter.GetPageView(0).IsBitmapDisplayed);
        BitmapData bmp = engine.GetPageData(0).Bitmap;
        TextDocument doc = await engine.LoadTextFile(song, file);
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
        Assert.False(Ink(g.X + g.GetWidth() + 2, bmp.Width, chordTop, g.Y + 1));
        Assert.True(Ink(g.X, g.X + 20, lyrics.Y - lyrics.GetHeight(), lyrics.Y + 1));

        // A load at a song index past the set list fails to its caller.
        await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => engine.LoadSetlist(new Setlist(song, "Text song"), 1, 0));
    }

    // A file that is neither cached nor on disk gives no bitmap.
    [AvaloniaFact]
    public async Task RenderMissingFileGivesNull()
    {
        DisplayEngine engine = await CreateEngine();
        var (song, file) = TextSong("msmissing.txt", null);
        Assert.Null(await new TextFileRenderer().Render(engine, new PageViewData { Song = song, ScaledSize = new NPointF(400, 600) }, file));
    }
}
