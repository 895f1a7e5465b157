using MobileSheetsPro;
using MobileSheetsPro.Text;
using SkiaSharp;
using Xunit;
using File = System.IO.File;
using Key = MobileSheetsPro.Text.Key;

namespace MobileSheetsCore.Tests;

public class TextTests
{
    private static string Up(string chord, int steps, int key, bool minor = false, int useSharp = 0)
    {
        Chord c = Chord.ParseChord(chord, true, 0, 0);
        c.Transform(0, steps, 0, key, minor, useSharp);
        return c.FullText;
    }

    // X2: chords move up two semitones in the key they land in (D major).
    [Fact]
    public void X2_TransposeUpTwo()
    {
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
}
