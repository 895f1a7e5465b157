/*
 * Extends a Pango span with an Element string and makes cloning carry that string over to the
 * copy.
 */
using MobileSheetsPro;
using SkiaSharp;

namespace MobileSheets.Services.Navigation;

/// <summary>
/// Pango span with element metadata
/// </summary>
public class PangoSpanElement : PangoSpan
{
    public string Element { get; set; }

    public PangoSpanElement(double density) : base(density)
    {

    }

    public PangoSpanElement(string text, bool useNewHeightMeasurement, double density) : base(text, useNewHeightMeasurement, density)
    {

    }

    protected override PangoSpan CreateNewInstance()
    {
        return new PangoSpanElement(_density);
    }

    public override PangoSpan CloneSpan()
    {
        // The cast assumes the base clone returns a PangoSpanElement; any other type throws
        // InvalidCastException.
        var clone = (PangoSpanElement)base.CloneSpan();
        clone.Element = this.Element;
        return clone;
    }
}
