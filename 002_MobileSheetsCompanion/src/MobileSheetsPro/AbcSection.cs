/*
 * Wraps a bitmap as a text line, so it can be drawn at a position, shifted and measured like the
 * other lines of a layout, with no chords, URL or right-to-left offset.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileSheetsPro
{
    /// <summary>
    /// Abcs song section that just shows a picture of the song data at the x,y provided.
    /// </summary>
    public class AbcSection : TextLine
    {
        /// <summary>
        /// The section owns this bitmap; Cleanup disposes it and clears the reference.
        /// </summary>
        SKBitmap _bp = null;
        double _x = 0, _y = 0;

        public AbcSection(SKBitmap bp, double x, double y) {
            _bp = bp;
            _x = x;
            _y = y;
        }

        public void Cleanup()
        {
            _bp?.Dispose();
            _bp = null;
        }

        public void Render(SKCanvas canvas, DocumentSettings settings)
        {
            canvas.DrawBitmap(_bp, _x, _y, null);
        }

        public void OffsetLine(double dx, double dy)
        {
            // Offsets add up, so repeated calls shift the position further.
            _x += dx;
            _y += dy;
        }

        public double RtlOffset
        {
            get => 0;
            set {}
        }

        public bool HasUrl { get => false; }

        public double GetYOffset()
        {
            return 0;
        }

        public List<ChordWord> Chords { get => null; }

        public double GetLineHeight(double lineHeight, double lineSpacing, SKPaint paint)
        {
            // Bitmap height plus spacing, but never below lineHeight; for example, height 40,
            // spacing 5 and lineHeight 60 give 60. A null bitmap counts as height 0.
            return Math.Max((_bp?.Height ?? 0) + lineSpacing, lineHeight);
        }
    }
}
