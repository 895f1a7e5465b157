using Avalonia.Headless.XUnit;
using MobileSheetsPro;
using MobileSheetsPro.Text;
using SkiaSharp;
using Xunit;
using File = System.IO.File;
using Key = MobileSheetsPro.Text.Key;

namespace MobileSheetsCore.Tests;

public class TextTests
{
    private static string Write(string name, string text)
    {
        string dir = Path.Combine(Path.GetTempPath(), "mstext");
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, name);
        File.WriteAllText(path, text);
        return path;
    }

    private static string Up(string chord, int steps, int key, bool minor = false, int useSharp = 0)
    {
        Chord c = Chord.ParseChord(chord, true, 0, 0);
        c.Transform(0, steps, 0, key, minor, useSharp);
        return c.FullText;
    }

    // Rows of the bitmap between top and bottom holding dark pixels in the x range.
    private static bool HasInk(SKBitmap bmp, double left, double right, double top, double bottom)
    {
        for (int y = (int)Math.Max(0, top); y < (int)Math.Min(bmp.Height, bottom); y++)
            for (int x = (int)Math.Max(0, left); x < (int)Math.Min(bmp.Width, right); x++)
                if (bmp.GetPixel(x, y).Red < 128)
                    return true;
        return false;
    }

    // Chords move up two semitones in the key they land in (D major); transposing a chord back
    // to no steps puts it back. A slash chord shows its tempo mark once.
    [Fact]
    public void TransposeUpTwo()
    {
        Chord back = Chord.ParseChord("C", true, 0, 0);
        back.Transform(0, 2, 0, Chord.D, false, 0);
        back.Transform(0, 0, 0, Chord.C, false, 0);
        Assert.Equal("C", back.FullText);
        Assert.Equal("~G/B", Chord.ParseChord("~G/B", true, 0, 0).FullText);
        Assert.Equal("D7", Up("C7", 2, Chord.D));
        Assert.Equal("D", Up("C", 2, Chord.D));
        Assert.Equal("Bm", Up("Am", 2, Chord.D));
        Assert.Equal("A/C#", Up("G/B", 2, Chord.D));
        Assert.Equal("Esus4", Up("Dsus4", 2, Chord.D));
    }

    // The spelling of a black key follows the sharps/flats preference, else the key signature.
    [Fact]
    public void Transpose_SharpsOrFlats()
    {
        Assert.Equal("C#", Up("C", 1, Chord.C, false, 1));
        Assert.Equal("Db", Up("C", 1, Chord.C, false, 2));
        Assert.Equal("Bb", Up("A", 1, Chord.F));
        Assert.Equal("F#m", Up("Em", 2, Chord.E, true));
    }

    // Minor keys: the key of an A minor song is found, and a minor key transposes by pitch.
    [Fact]
    public void Key_FindKeyAndMinor()
    {
        var chords = new[] { "Am", "F", "C", "G", "Am" }.Select(s => Chord.ParseChord(s, false, 0, 0)).ToList();
        Key key = Key.FindKey(chords);
        Assert.Equal("Am", key.ToString());
        Assert.Equal(Chord.B, key.Transpose(2, true));

        var major = new[] { "G", "C", "D7", "Em", "G" }.Select(s => Chord.ParseChord(s, false, 0, 0)).ToList();
        Assert.Equal("G", Key.FindKey(major).ToString());
        Assert.Equal(Chord.E_FLAT, new Key(Chord.C, false).Transpose(3, false));
    }

    // An ABC tune is turned into SVG pages by abcjs and drawn to a bitmap with notes on it.
    [AvaloniaFact]
    public void AbcToSvgToBitmap()
    {
        string path = Write("scale.abc", "X:1\nT:Scale\nM:4/4\nL:1/8\nK:C\nCDEF GABc|c2B2 A2G2|\n");
        string cache = Path.Combine(Path.GetTempPath(), "mstext", "cache");
        Directory.CreateDirectory(cache);
        AbcReader.AbcFile abc = AbcScripter.Instance.LoadFile(cache, path, "scale.abc", 800, 1000, 0, 1, false);
        Assert.NotNull(abc);
        string svgText = File.ReadAllText(abc.OutputFiles[0]);
        Assert.Contains("abcjs-note", svgText);
        var svg = new MsSvg();
        svg.Load(abc.OutputFiles[0]);
        using var bmp = new SKBitmap((int)svg.GetDocumentWidth(), (int)svg.GetDocumentHeight());
        using (var canvas = new SKCanvas(bmp))
        {
            canvas.Clear(SKColors.White);
            canvas.DrawPicture(svg.Picture);
        }
        Assert.True(HasInk(bmp, 0, bmp.Width, 0, bmp.Height));
    }

    // A SysEx command is shown as its hex bytes, and that text parses back to the bytes.
    [Fact]
    public void MidiHexRoundTrip()
    {
        byte[] bytes = MidiFormatter.ParseHexBinary("F0 7E 7F09 01 F7");
        Assert.Equal(new byte[] { 0xF0, 0x7E, 0x7F, 0x09, 0x01, 0xF7 }, bytes);
        var cmd = new MidiCommand("Reset", 1, 0, 0, bytes, false, false, "", "");
        string text = new MidiFormatter(false).Format(cmd);
        Assert.StartsWith("Reset - F0 7E 7F 09 01 F7", text);
        Assert.Equal(bytes, MidiFormatter.ParseHexBinary(MidiFormatter.BytesToHex(bytes)));
    }
}
