using MobileSheetsPro.Text;
using SkiaSharp;

namespace MobileSheetsPro;

/// <summary>
/// A chord placed on a page: its text is drawn like a word, and Chord is kept so the text can be
/// rebuilt when the chord is transposed.
/// </summary>
public class ChordWord : TextWord
{
    public ChordWord(Chord chord, PangoSpan span, double x, double y, SKPaint paint) : base(span, x, y, paint)
    {
        Chord = chord;
    }

    public Chord Chord { get; }
}
