using System;
using Avalonia.Controls;
using Avalonia.Media;
using SkiaSharp;

namespace MobileSheetsPro
{
    /// <summary>
    /// The page image of a PageView: the rendered page bitmap shown in an Image control, scaled
    /// to the view and centred horizontally.
    /// </summary>
    public class ImageHolder
    {
        private readonly PageView _owner;
        private double _parentWidth;
        private double _parentHeight;

        public ImageHolder(PageView owner)
        {
            _owner = owner;
            ImageCanvas = new Image { Stretch = Stretch.Fill, IsHitTestVisible = false };
        }

        public Image ImageCanvas { get; private set; }
        public SKBitmap CombinedBitmap { get; set; }
        public BitmapData Bitmap { get; private set; }
        public double ScaleX { get; private set; } = 1.0;
        public double ScaleY { get; private set; } = 1.0;
        public double OffsetX { get; private set; }
        public double ImageWidth => Bitmap != null ? Bitmap.Width * ScaleX / DisplayConfig.Density : 0;
        public double DesiredWidth => ImageWidth;
        public double DesiredHeight => Bitmap != null ? Bitmap.Height * ScaleY / DisplayConfig.Density : 0;

        public void SetParentSize(double width, double height)
        {
            _parentWidth = width;
            _parentHeight = height;
        }

        /// <summary>
        /// Sets the page bitmap; with draw set the image is drawn from it at once.
        /// </summary>
        public void SetImageBitmap(BitmapData bitmap, bool draw)
        {
            Bitmap = bitmap;
            if (draw)
                DrawToBitmap();
        }

        /// <summary>
        /// Returns true when the scale changed.
        /// </summary>
        public bool SetScale(double scaleX, double scaleY)
        {
            bool changed = !CommonUtils.AreEqual(ScaleX, scaleX, 6) || !CommonUtils.AreEqual(ScaleY, scaleY, 6);
            ScaleX = scaleX;
            ScaleY = scaleY;
            return changed;
        }

        /// <summary>
        /// Centres the image in the view, in device pixels.
        /// </summary>
        public void CalculateOffset()
        {
            double viewWidth = _owner.Bounds.Width > 0 ? _owner.Bounds.Width : _parentWidth;
            OffsetX = Math.Max(0, (viewWidth - ImageWidth) * DisplayConfig.Density / 2);
        }

        /// <summary>
        /// Copies the page bitmap into the combined bitmap and shows it.
        /// </summary>
        public void DrawToBitmap()
        {
            CombinedBitmap?.Dispose();
            CombinedBitmap = null;
            if (Bitmap == null || Bitmap.RawData == null || Bitmap.Width <= 0 || Bitmap.Height <= 0)
            {
                ImageCanvas.Source = null;
                return;
            }
            CombinedBitmap = SkiaExtensions.CreateBitmap(Bitmap.RawData, Bitmap.Width, Bitmap.Height, false);
            ImageCanvas.Source = CombinedBitmap.ToAvaloniaImage();
        }

        public SKBitmap GetCopy()
        {
            return CombinedBitmap?.Copy();
        }

        public bool CopyImage(SKCanvas canvas, SKRect src, SKRect dst, SKPaint paint)
        {
            if (CombinedBitmap == null)
                return false;
            canvas.DrawBitmap(CombinedBitmap, src, dst, paint);
            return true;
        }

        public void Cleanup()
        {
            ImageCanvas.Source = null;
            CombinedBitmap?.Dispose();
            CombinedBitmap = null;
            Bitmap = null;
        }
    }
}
