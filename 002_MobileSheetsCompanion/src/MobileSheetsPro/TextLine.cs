/*
 * Contract for a text line drawn on a SkiaSharp canvas, exposing its chords, positional and
 * right-to-left offsets, a URL flag, line-height calculation and cleanup.
 */
using System.Collections.Generic;

namespace MobileSheetsPro;

public interface TextLine {
    void Render(SkiaSharp.SKCanvas canvas, DocumentSettings settings);
    List<ChordWord> Chords { get; }
    void OffsetLine(double dx, double dy);
    double RtlOffset { get; set; } 
    bool HasUrl { get; }
    double GetYOffset();
    double GetLineHeight(double lineHeight, double lineSpacing, SkiaSharp.SKPaint paint);
    void Cleanup();
}
