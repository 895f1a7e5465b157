/*
 * Connects Avalonia rendering to SkiaSharp. Render queues a custom draw operation sized to the
 * control. When the renderer runs that operation, it leases the Skia canvas and passes it to the
 * PaintSurface handlers.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Rendering.SceneGraph;
using Avalonia.Skia;
using SkiaSharp;

namespace MobileSheetsPro
{
    /// <summary>
    /// A control its owner paints with Skia: PaintSurface is raised with the control's canvas
    /// each time it is drawn; Invalidate asks for a new paint.
    /// </summary>
    public class BackgroundSKCanvas : Control
    {
        public event Action<SKCanvas> PaintSurface;

        public void Invalidate()
        {
            InvalidateVisual();
        }

        public void MeasureAndInvalidate()
        {
            // A layout pass is requested as well as a repaint, for when the size the owner wants
            // has changed.
            InvalidateMeasure();
            InvalidateVisual();
        }

        public override void Render(DrawingContext context)
        {
            context.Custom(new PaintOperation(this, new Rect(Bounds.Size)));
        }

        private class PaintOperation : ICustomDrawOperation
        {
            private readonly BackgroundSKCanvas _owner;

            public PaintOperation(BackgroundSKCanvas owner, Rect bounds)
            {
                _owner = owner;
                Bounds = bounds;
            }

            public Rect Bounds { get; }
            public void Dispose() { }
            /// <summary>
            /// The operation never compares equal to another, so each frame's operation counts as
            /// new content.
            /// </summary>
            public bool Equals(ICustomDrawOperation other) => false;
            public bool HitTest(Point p) => false;

            public void Render(ImmediateDrawingContext context)
            {
                var lease = context.TryGetFeature<ISkiaSharpApiLeaseFeature>();
                // If the backend offers no Skia lease, nothing is drawn and PaintSurface is not
                // raised.
                if (lease == null)
                    return;
                // The lease is released when this method returns, so handlers may use the canvas
                // only inside the callback.
                using var api = lease.Lease();
                _owner.PaintSurface?.Invoke(api.SkCanvas);
            }
        }
    }
}
