/*
 * Wraps one annotation stamp that is drawn from a bitmap file, an SVG file or a single glyph of a
 * typeface, and keeps the Skia objects needed to draw it at the current zoom. Size is a nominal
 * size: for bitmaps and SVGs, DEFAULT_SIZE gives scale 1, and for glyphs it is the text size.
 * SetRenderScale and SetRenderScaleAsync store the view scale in LastScaleX/LastScaleY, then
 * reload or re-measure through SetSize/SetSizeAsync so Width, Height and Paint follow. Stamps can
 * be created uninitialized (CreateUninitalizedSvg, LightClone, the glyph constructor without
 * resources), and Draw does nothing until Initialize has run. Bitmap and its dimensions are
 * swapped under a lock on the instance, which Draw also takes.
 */
using System;
using System.Diagnostics;
using System.IO;
using MobileSheetsPro.Annotations;
using SkiaSharp;
using Svg;
using Svg.Skia;


namespace MobileSheetsPro.Annotations
{
    public class StampImage
    {
        /// <summary>
        /// Image-kind codes stored in ImageType. Draw handles only these three values. IsValid
        /// treats any value other than font or SVG through its bitmap branch.
        /// </summary>
        public static int IMAGE_TYPE_BITMAP = 0;
        public static int IMAGE_TYPE_SVG = 1;
        public static int IMAGE_TYPE_FONT = 2;

        /// <summary>
        /// Nominal size at which a bitmap or SVG renders at scale 1. The load and render scale is
        /// Size / DEFAULT_SIZE, so a Size of 24 asks for twice the base dimensions. Glyphs do not
        /// use it, since their text size is Size itself.
        /// </summary>
        public const int DEFAULT_SIZE = 12;
        public const int DEFAULT_SIZE_OFFSET = 16;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SKBitmap bitmap;

        public SKBitmap Bitmap
        {
            get { return bitmap; }
            private set { bitmap = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SKBitmap colorModifiedBitmap;
        /// <summary>
        /// Night-mode copy of Bitmap with inverted color bits. It is built only for untinted stamps
        /// (Color 0), and Draw prefers it over Bitmap while night mode is on.
        /// </summary>
        private SKBitmap ColorModifiedBitmap
        {
            get { return colorModifiedBitmap; }
            set { colorModifiedBitmap = value; }
        }

        /// <summary>
        /// Loaded SVG document. It is null for bitmaps and glyphs, after FreeResources, and for a
        /// placeholder stamp, in which case Draw shows the missing-file text.
        /// </summary>
        private MsSvg svgImage = null;

        /// <summary>
        /// Typeface for glyph stamps. Draw treats a null value as a missing file, and clones share
        /// the same instance.
        /// </summary>
        private Typeface typeface = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SKPaint paint;

        /// <summary>
        /// Shared by every draw path. It carries text size and typeface for glyphs, and color,
        /// alpha and the tint filter for images. Several methods change its TextSize temporarily
        /// and set it back, so between calls it reflects Size and the render scale.
        /// </summary>
        public SKPaint Paint
        {
            get { return paint; }
            private set { paint = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int width;

        /// <summary>
        /// For bitmaps this is the pixel size of the loaded bitmap, for SVGs the scaled document
        /// size, and for glyphs the rounded-up measured ink bounds. Draw uses it to center the
        /// stamp.
        /// </summary>
        public int Width
        {
            get { return width; }
            private set { width = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int height;

        public int Height
        {
            get { return height; }
            private set { height = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string filePath = "";

        /// <summary>
        /// Returns the same value as ImageType.
        /// </summary>
        public int Type
        {
            get { return ImageType; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int imageType;

        public int ImageType
        {
            get { return imageType; }
            private set { imageType = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double size;

        public double Size
        {
            get { return size; }
            private set { size = value; }
        }

        public string FilePath
        {
            get { return filePath; }
            private set { filePath = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int color;

        public int Color
        {
            get { return color; }
            private set { color = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int fontIndex;

        public int FontIndex
        {
            get { return fontIndex; }
            private set { fontIndex = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string textString = ""; // of symbol, used for drawing and size calc

        public string SymbolChar
        {
            get { return textString; }
            private set { textString  = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool centered;

        /// <summary>
        /// When true, Draw treats (x, y) as the center of the stamp instead of its top-left corner.
        /// </summary>
        public bool Centered
        {
            get { return centered; }
            set { centered = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isInitialized;

        /// <summary>
        /// Cleared by FreeResources and set again once the Skia objects exist. Draw and Initialize
        /// both check it first.
        /// </summary>
        public bool IsInitialized
        {
            get { return isInitialized; }
            private set { isInitialized = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double scaleFactor = 1.0;

        /// <summary>
        /// Extra uniform canvas scale applied in Draw. Drawing coordinates are divided by it, so
        /// the stamp still lands at x * LastScaleX in device pixels.
        /// </summary>
        public double ScaleFactor
        {
            get { return scaleFactor; }
            set { scaleFactor = value; }
        }

        /// <summary>
        /// Opacity as a percentage. It becomes an alpha byte by multiplying by 2.55005 and
        /// rounding: 100 gives 255 and 50 gives round(127.5025) = 128.
        /// </summary>
        int opacity = 100;


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double lastScaleX = -1;

        public double LastScaleX
        {
            get { return lastScaleX; }
            set { lastScaleX = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double lastScaleY = -1;
        public double LastScaleY
        {
            get { return lastScaleY; }
            set { lastScaleY = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int curRequestId = 0;

        /// <summary>
        /// Incremented by SetSize each time it requests a bitmap at a new scale.
        /// </summary>
        public int CurRequestId
        {
            get { return curRequestId; }
            set { curRequestId = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool awaitingUpdatedImage = false;
        /// <summary>
        /// Set by SetSize just before it requests a bitmap at a new scale.
        /// </summary>
        public bool AwaitingUpdatedImage
        {
            get { return awaitingUpdatedImage; }
            protected set { awaitingUpdatedImage = value; }
        }

        // Track SVG dimensions
        double svgOriginalWidth = 0F;
        /// <summary>
        /// Document size read from the SVG before any rescale. RebuildSvgPicture always multiplies
        /// these values, never the current Width/Height, so repeated rescales do not compound.
        /// </summary>
        double svgOriginalHeight = 0F;

        /// <summary>
        /// Both offsets are set to minus the measured bounds' Left and Top. Drawing at (x +
        /// symOffX, y + symOffY) therefore puts the top-left of the glyph's ink at (x, y) instead
        /// of its baseline origin. For example, bounds with Left 2 and Top -20 give offsets -2 and
        /// 20.
        /// </summary>
        double symOffX = 0F; // to offset symbol fonts to position
        double symOffY = 0F; // to offset symbol fonts vertically

        /// <summary>
        /// Read by SetColor to choose the inverted color. The NightMode property updates Paint when
        /// this value changes.
        /// </summary>
        public bool _nightMode = false;

#pragma warning disable S1144 // Unused private types or members should be removed
        /// <summary>
        /// Used by the factory and clone methods, which fill fields directly. An instance built
        /// this way has no Paint until a factory or Initialize creates one.
        /// </summary>
        private StampImage() { }
#pragma warning restore S1144 // Unused private types or members should be removed

        /// <summary>
        /// For bitmap.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="bp"></param>
        /// <param name="size"></param>
        public StampImage(string filePath, SKBitmap bp, double size)
        {
            FilePath = filePath;
            ImageType = IMAGE_TYPE_BITMAP;
            Bitmap = bp;
            Paint = new SKPaint();
            Paint.IsAntialias = true;
            Size = size;

            // A null bitmap still yields a usable stamp. Its Width and Height come from measuring
            // the missing-file text at 30 * density, the same size DrawNoFile uses, so layout
            // leaves room for that text.
            if (bp != null)
            {
                Width = bp.Width;
                Height = bp.Height;
            }
            else
            {
                Paint.TextSize = (int)(30 * DisplayConfig.Density);

                SKRect textBounds = Paint.MeasureSize(Constants.UNKNOWN_FILE_IMAGE_STR);

                Width = (int)textBounds.Width;
                Height = (int)textBounds.Height;

            }

            // Set even when bp is null, so Draw runs and falls through to the missing-file text.
            IsInitialized = true;
        }

        /// <summary>
        /// Shared SVG factory. With a null svg it produces a placeholder whose Width and Height
        /// stay 0. The document size must be cached before SetSizeAsync, because RebuildSvgPicture
        /// scales svgOriginalWidth and svgOriginalHeight. A new instance starts with Size 0, so a
        /// requested size of 0 returns from SetSizeAsync without building.
        /// </summary>
        private static StampImage _FromSvg(string path, MsSvg svg, double size)
        {
            StampImage stamp = new StampImage();
            stamp.FilePath = path;
            stamp.ImageType = IMAGE_TYPE_SVG;
            stamp.svgImage = svg;
            stamp.Paint = new SKPaint();
            stamp.Paint.IsAntialias = true;
            stamp.Paint.LcdRenderText = true;

            if (stamp.svgImage != null)
            {
                stamp.SetSvgDocumentSize();
            }

            stamp.SetSizeAsync(size);

            stamp.IsInitialized = true;
            return stamp;
        }

        /// <summary>
        /// With allocateResources false, no Paint is created, Width and Height stay 0 and the stamp
        /// stays uninitialized. Initialize later creates the Paint and, seeing Width 0, measures
        /// the glyph. Color and FontIndex are set in both cases.
        /// </summary>
        public StampImage(string symbolChar, Typeface tf, double fontSize, int fontIndex, bool allocateResources)
        {
            typeface = tf;
            ImageType = IMAGE_TYPE_FONT;
            SymbolChar = symbolChar;
            Size = fontSize;

            if (allocateResources)
            {
                Paint = new SKPaint();
                Paint.Typeface = tf.SkTypeFace;
                Paint.TextSize = (float)fontSize;
                Paint.Color = SKColors.Black;
                Paint.IsAntialias = true;
                Paint.LcdRenderText = true;

                // MeasureText fills the glyph's ink bounds relative to its baseline origin. The
                // sizes are rounded up, so a 10.2-pixel-wide glyph gets Width 11.
                SKRect textBounds = new SKRect();
                Paint.MeasureText(SymbolChar, ref textBounds);

                Width = (int)Math.Ceiling((double)textBounds.Width);
                Height = (int)Math.Ceiling((double)textBounds.Height);

                symOffX = -textBounds.Left;
                symOffY = -textBounds.Top;

                IsInitialized = true;
            }

            Color = Colors.BLACK;
            FontIndex = fontIndex;
        }

        /// <summary>
        /// Caches the SVG's own document size as the unscaled base for RebuildSvgPicture. It does
        /// nothing when no SVG is loaded.
        /// </summary>
        private void SetSvgDocumentSize()
        {
            if (svgImage == null)
                return;

            NPointF documentSize = SkiaExtensions.GetDocumentSize(svgImage);
            svgOriginalWidth = documentSize.X;
            svgOriginalHeight = documentSize.Y;
        }

        /// <summary>
        /// Switches this stamp to a bitmap file, keeping the existing Paint and its color and alpha
        /// but dropping its typeface; Paint must exist. FreeResources clears IsInitialized, so the
        /// flag is set again immediately after.
        /// </summary>
        public void SetBitmap(string filePath)
        {
            FreeResources(false);
            IsInitialized = true;
            this.FilePath = filePath;
            ImageType = IMAGE_TYPE_BITMAP;
            Paint.Typeface = null;

            try
            {
                double scaleSize = 1D;
                if (LastScaleX > 0 && LastScaleY > 0)
                {
                    // Example: Size 24 with render scales 1.5 and 2 gives 24 / 12 * 1.5 = 3.0.
                    // Only the smaller scale counts, and Draw stretches the canvas along the other
                    // axis.
                    scaleSize = Size / DEFAULT_SIZE * Math.Min(LastScaleX, LastScaleY);
                }
                else
                {
                    scaleSize = Size / DEFAULT_SIZE;
                }

                SKBitmap bp = BitmapManager.Instance.GetBitmapAsync(FilePath, scaleSize);
                // The bitmap swap and the new dimensions happen together under the instance lock
                // that Draw also takes. Draw therefore never pairs a new bitmap with old
                // Width/Height.
                lock (this)
                {
                    Bitmap = bp;

                    Width = Bitmap != null ? Bitmap.Width : 0;
                    Height = Bitmap != null ? Bitmap.Height : 0;
                }
            }
            catch (Exception)
            {
                // Any load failure leaves no bitmap and zero size, which Draw renders as the
                // missing-file text.
                lock (this)
                {
                    Bitmap = null;
                    Width = 0;
                    Height = 0;
                }
            }
        }

        /// <summary>
        /// Unlike SetBitmap, this tolerates a null Paint. Order matters: the document size must be
        /// cached before RebuildSvgPicture scales it into Width, Height and the document's pixel
        /// size.
        /// </summary>
        public void SetSvg(string path, MsSvg svg)
        {
            FreeResources(false);
            IsInitialized = true;
            this.FilePath = path;
            ImageType = IMAGE_TYPE_SVG;
            if (Paint != null)
            {
                Paint.Typeface = null;
            }
            svgImage = svg;
            SetSvgDocumentSize();
            RebuildSvgPicture();
        }

        /// <summary>
        /// Switches to a glyph of the given typeface; Paint must exist. The glyph is measured
        /// immediately, so Width, Height and the offsets match the new symbol before the next Draw.
        /// </summary>
        public void SetSymbol(string symbolChar, Typeface tf, int fontIndex)
        {
            FreeResources(false);
            IsInitialized = true;
            ImageType = IMAGE_TYPE_FONT;
            typeface = tf;
            SymbolChar = symbolChar;
            Paint.Typeface = tf.SkTypeFace;
            // With no render scale set (both -1), the text size is Size. Otherwise it is Size
            // times the smaller scale, so Size 20 at scales 1.5 and 2 gives 30.
            if (LastScaleX <= 0 && LastScaleY <= 0)
            {
                Paint.TextSize = (float)Size;
            }
            else
            {
                Paint.TextSize = (float)(Size * Math.Min(LastScaleX, LastScaleY));
            }

            SKRect textBounds = new SKRect();
            Paint.MeasureText(SymbolChar, ref textBounds);

            Width = (int)Math.Ceiling((double)textBounds.Width);
            Height = (int)Math.Ceiling((double)textBounds.Height);
            symOffX = -textBounds.Left;
            symOffY = -textBounds.Top;
            FontIndex = fontIndex;
        }

        /// <summary>
        /// File reference only. Must be initialized later.
        /// </summary>
        /// <param name="svgFile"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static StampImage CreateUninitalizedSvg(string svgFile, double size)
        {
            // Initialize later reads FilePath to create the Paint and load the document. Until
            // then Width and Height stay 0 and Draw returns at once.
            StampImage stampImage = new StampImage();
            stampImage.FilePath = svgFile;
            stampImage.ImageType = IMAGE_TYPE_SVG;
            stampImage.IsInitialized = false;
            stampImage.Size = size;
            return stampImage;
        }

        /// <summary>
        /// Create any SVG type image.
        /// If there was a problem, passes back "unknown" file type name image.
        /// </summary>
        /// <param name="svgFile"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static StampImage CreateFromSvgFile(string svgFile, double size)
        {
            // Any failure to open or parse the file, including a missing file, is caught. The
            // stamp is then built with a null SVG, so callers get a placeholder rather than an
            // exception.
            try
            {
                using (FileStream stream = new FileStream(svgFile, FileMode.Open, FileAccess.Read))
                {
                    MsSvg svg = new MsSvg();
                    svg.Load(stream);
                    StampImage newStamp = _FromSvg(svgFile, svg, size);
                    newStamp.SetSizeAsync(size);
                    newStamp.IsInitialized = true;
                    return newStamp;
                }
            }
            catch (Exception)
            {
                // Fall back to the placeholder stamp below.
            }

            StampImage newPlaceholderStamp = _FromSvg(svgFile, null, size);
            newPlaceholderStamp.SetSizeAsync(size);
            newPlaceholderStamp.IsInitialized = true;
            return newPlaceholderStamp;
        }

        /// <summary>
        /// Frees resources (bitmaps, svgs).
        /// Frees the paint only when freePaint is set.
        /// </summary>
        /// <param name="freePaint"></param>
        public void FreeResources(bool freePaint)
        {
            // Disposes the bitmap, the night-mode copy and the paint's color filter, drops the
            // SVG, and then clears IsInitialized. The Set methods call this with false so the
            // Paint, with its color, alpha and text settings, survives the switch.
            Bitmap?.Dispose();
            Bitmap = null;
            svgImage = null;
            if (Paint != null)
            {
                Paint.ColorFilter?.Dispose();
                Paint.ColorFilter = null;
            }
            ColorModifiedBitmap?.Dispose();
            ColorModifiedBitmap = null;

            IsInitialized = false;

            if (freePaint)
            {
                Paint?.Dispose();
                Paint = null;
            }
        }

        public void Dispose()
        {
            // Afterwards Paint is null. Initialize creates a new one if it is called again.
            FreeResources(true);
        }

        /// <summary>
        /// Builds whatever an uninitialized stamp lacks, and does nothing once IsInitialized is
        /// set. A new Paint gets the stamp color, inverted when nightMode is true, and the opacity
        /// as alpha; an existing Paint is kept unchanged. Bitmaps are loaded at the current scale,
        /// SVGs are read from FilePath, and glyphs are measured only if Width is still 0.
        /// IsInitialized ends true even when the file could not be read.
        /// </summary>
        public void Initialize(bool nightMode)
        {
            if (IsInitialized)
                return;

            if (Paint == null)
            {
                Paint = new SKPaint();
                if (Type == IMAGE_TYPE_FONT)
                {
                    Paint.Typeface = typeface?.SkTypeFace;
                    if (LastScaleX <= 0 && LastScaleY <= 0)
                    {
                        Paint.TextSize = (float)Size;
                    }
                    else
                    {
                        Paint.TextSize = (float)(Size * Math.Min(LastScaleX, LastScaleY));
                    }
                }
                // The nightMode argument affects only this color; the _nightMode field is left
                // unchanged.
                Paint.Color = Colors.SKColorFromInt(nightMode ? Annotation.InvertColor(Color) : Color, (int)Math.Round(opacity * 2.55005));
                Paint.IsAntialias = true;
                Paint.LcdRenderText = true;
            }

            if (ImageType == IMAGE_TYPE_BITMAP)
            {
                double scaleSize = 1D;
                if (LastScaleX > 0 && LastScaleY > 0)
                {
                    scaleSize = Size / DEFAULT_SIZE * Math.Min(LastScaleX, LastScaleY);
                }
                else
                {
                    scaleSize = Size / DEFAULT_SIZE;
                }

                // Load bitmap
                SKBitmap bp = BitmapManager.Instance.GetBitmapAsync(FilePath, scaleSize);
                lock (this)
                {
                        // UpdateBitmap disposes the previous bitmap, so it runs under the lock
                        // Draw uses.
                        UpdateBitmap(bp);
                }
                // A nonzero Color tints the image. With SrcATop, the paint color is drawn only
                // where the image has alpha, so the shape keeps its outline and transparency but
                // takes a single color. Any previous filter is disposed before the new one
                // replaces it.
                if (Color != 0)
                {

                    Paint.ColorFilter?.Dispose();
                    Paint.ColorFilter = SKColorFilter.CreateBlendMode(Paint.Color, SKBlendMode.SrcATop);
                }
            }
            else if (ImageType == IMAGE_TYPE_SVG)
            {
                try
                {
                    // FreeResources drops the SVG, so the file is always read again here rather
                    // than reused.
                    using (FileStream stream = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                    {
                        svgImage = new MsSvg();
                        svgImage.Load(stream);
                        SetSvgDocumentSize();
                        RebuildSvgPicture();
                    }
                    if (Color != 0)
                    {

                        Paint.ColorFilter?.Dispose();
                        Paint.ColorFilter = SKColorFilter.CreateBlendMode(Paint.Color, SKBlendMode.SrcATop);
                    }
                }
                catch (Exception)
                {
                    // Unreadable SVG; it is drawn as a missing file.
                }
            }
            else if (ImageType == IMAGE_TYPE_FONT)
            {
                // Width 0 means the glyph was never measured, as after the constructor without
                // resources. A glyph that is already measured keeps its size and offsets.
                if(Width == 0)
                {
                    SKRect textBounds = new SKRect();
                    Paint.MeasureText(SymbolChar, ref textBounds);
                    Width = (int)Math.Ceiling((double)textBounds.Width);
                    Height = (int)Math.Ceiling((double)textBounds.Height);
                    symOffX = -textBounds.Left;
                    symOffY = -textBounds.Top;
                }
            }

            IsInitialized = true;
        }

        /// <summary>
        /// Takes ownership of bp and disposes the previous bitmap. A null bp falls back to the
        /// missing-file text size and leaves Paint.TextSize at that value.
        /// </summary>
        public void UpdateBitmap(SKBitmap bp)
        {
            Bitmap?.Dispose();
            Bitmap = bp;
            if (bp != null)
            {
                Width = bp.Width;
                Height = bp.Height;
            }
            else
            {
                Paint.TextSize = (int)(30 * DisplayConfig.Density);

                SKRect textBounds = Paint.MeasureSize(Constants.UNKNOWN_FILE_IMAGE_STR);

                Width = (int)textBounds.Width;
                Height = (int)textBounds.Height;
            }
        }

        /// <summary>
        /// Returns early when the color is unchanged, so on a fresh instance, where Color is 0,
        /// passing 0 does nothing. The color is stored even without a Paint, for Initialize to use
        /// later. With a Paint, its color follows _nightMode and opacity. Images get a SrcATop tint
        /// for any nonzero color; otherwise the filter is removed and the night-mode copy is
        /// rebuilt as needed.
        /// </summary>
        public void SetColor(int color)
        {
            if (color == Color)
                return;

            Color = color;
            if (Paint != null)
            {

                Paint.Color = Colors.SKColorFromInt(_nightMode ? Colors.InvertColor(color) : color, (int)Math.Round(opacity * 2.55005));

                if ((Bitmap != null || ImageType == IMAGE_TYPE_SVG) && color != 0)
                {
                    Paint.ColorFilter = SKColorFilter.CreateBlendMode(Paint.Color, SKBlendMode.SrcATop);
                }
                else
                {
                    Paint.ColorFilter?.Dispose();
                    Paint.ColorFilter = null;
                    ClearColorModifiedBitmap();
                }
            }
        }

        /// <summary>
        /// Clear cached night mode images.
        /// </summary>
        private void ClearColorModifiedBitmap()
        {
            // Acts only for Color 0, where no tint applies. It drops the old night-mode copy and,
            // when night mode is on and a bitmap exists, builds a fresh one.
            if (Color == 0)
            {
                ColorModifiedBitmap?.Dispose();
                ColorModifiedBitmap = null;
                if(Bitmap != null && _nightMode)
                {
                    GenerateColorModifiedBitmap();
                }
            }
        }

        /// <summary>
        /// Works on a copy, so Bitmap itself is unchanged. XOR with 0x00FFFFFF flips the low 24
        /// bits of each packed pixel value and keeps the top byte. Its only caller checks Bitmap
        /// for null first.
        /// </summary>
        private void GenerateColorModifiedBitmap()
        {
            // Regenerate
            SKBitmap modifiedBp = Bitmap?.Copy();
            int width = modifiedBp.Width;
            int height = modifiedBp.Height;
            SKColor[] pixels = modifiedBp.Pixels;
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Colors.SKColorFromInt(0x00FFFFFF ^ Colors.IntFromColor(pixels[i]));
            }
            modifiedBp.Pixels = pixels;

            ColorModifiedBitmap = modifiedBp;
        }

        /// <summary>
        /// Setting the same value returns before touching Paint. A change recolors Paint with the
        /// inverted or normal color and, for images whose resulting color is nonzero, installs a
        /// new tint filter.
        /// </summary>
        public bool NightMode
        {
            get
            {
                return _nightMode;
            }
            set
            {
                if (_nightMode == value)
                    return;
                _nightMode = value;
                int color = _nightMode ? Annotation.InvertColor(Color) : Color;
                Paint.Color = Colors.SKColorFromInt(color);

                if ((Bitmap != null || ImageType == IMAGE_TYPE_SVG) && color != 0)
                {
                    Paint.ColorFilter = SKColorFilter.CreateBlendMode(Paint.Color, SKBlendMode.SrcATop);
                }
            }
        }

        /// <summary>
        /// Stores the percentage and changes only the paint's alpha, leaving its RGB; 40 gives
        /// round(102.002) = 102. Paint must exist.
        /// </summary>
        public void SetOpacity(int opacity)
        {
            if (this.opacity == opacity)
                return;

            this.opacity = opacity;

            Paint.SetAlpha((int)Math.Round(opacity * 2.55005));
        }

        /// <summary>
        /// Sizes that CommonUtils.AreEqual treats as equal at precision 6 return without work,
        /// which is why SetRenderScale first sets Size to -1. SVGs are rescaled and glyphs
        /// re-measured, each followed by postResize. Bitmaps are requested from BitmapManager at
        /// the new scale after CurRequestId and AwaitingUpdatedImage are updated, and that branch
        /// does not call postResize.
        /// </summary>
        public void SetSize(double size, Action postResize)
        {
            if (CommonUtils.AreEqual(Size, size, 6)) return;

            Size = size;

            if (ImageType == IMAGE_TYPE_SVG)
            {
                RebuildSvgPicture();
                postResize?.Invoke();
            }
            else if (ImageType == IMAGE_TYPE_BITMAP)
            {
                double scaleSize = 1F;
                if (LastScaleX > 0 && LastScaleY > 0)
                {
                    scaleSize = Size / DEFAULT_SIZE * Math.Min(LastScaleX, LastScaleY);
                }
                else
                {
                    scaleSize = Size / DEFAULT_SIZE;
                }

                CurRequestId++;
                AwaitingUpdatedImage = true;

                SKBitmap bp = BitmapManager.Instance.GetBitmapAsync(FilePath, scaleSize);
                // The previous bitmap is disposed inside the same lock, so Draw cannot pick it up
                // between disposal and replacement.
                lock (this)
                {
                    Bitmap?.Dispose();
                    Bitmap = bp;

                    Width = Bitmap != null ? Bitmap.Width : 0;
                    Height = Bitmap != null ? Bitmap.Height : 0;
                }
            }
            else if (Paint != null)
            {
                // Reached for glyph stamps that have a Paint. Without a Paint only Size changes,
                // and Initialize measures the glyph later.
                if (LastScaleX <= 0 && LastScaleY <= 0)
                {
                    Paint.TextSize = (float)size;
                }
                else
                {
                    Paint.TextSize = (float)(Size * Math.Min(LastScaleX, LastScaleY));
                }

                SKRect textBounds = new SKRect();
                Paint.MeasureText(SymbolChar, ref textBounds);

                Width = (int)Math.Ceiling((double)textBounds.Width);
                Height = (int)Math.Ceiling((double)textBounds.Height);
                symOffX = -textBounds.Left;
                symOffY = -textBounds.Top;

                postResize?.Invoke();
            }
        }

        /// <summary>
        /// Does the same work as SetSize, but without a callback and without touching CurRequestId
        /// or AwaitingUpdatedImage. The SVG factory and SetRenderScaleAsync use it.
        /// </summary>
        public void SetSizeAsync(double size)
        {
            if (CommonUtils.AreEqual(Size, size, 6)) return;
            Size = size;

            if (ImageType == IMAGE_TYPE_SVG)
            {
                RebuildSvgPicture();
            }
            else if (ImageType == IMAGE_TYPE_BITMAP)
            {


                double scaleSize = 1F;
                if (LastScaleX > 0 && LastScaleY > 0)
                {
                    scaleSize = Size / DEFAULT_SIZE * Math.Min(LastScaleX, LastScaleY);
                }
                else
                {
                    scaleSize = Size / DEFAULT_SIZE;
                }

                SKBitmap bp = BitmapManager.Instance.GetBitmapAsync(FilePath, scaleSize);
                lock (this)
                {
                    Bitmap?.Dispose();
                    Bitmap = bp;

                    Width = Bitmap != null ? Bitmap.Width : 0;
                    Height = Bitmap != null ? Bitmap.Height : 0;
                }
            }
            else if (Paint != null)
            {
                if (LastScaleX <= 0 && LastScaleY <= 0)
                {
                    Paint.TextSize = (float)Size;
                }
                else
                {
                    Paint.TextSize = (float)(Size * Math.Min(LastScaleX, LastScaleY));
                }

                SKRect textBounds = new SKRect();
                Paint.MeasureText(SymbolChar, ref textBounds);

                Width = (int)Math.Ceiling((double)textBounds.Width);
                Height = (int)Math.Ceiling((double)textBounds.Height);
                symOffX = -textBounds.Left;
                symOffY = -textBounds.Top;
            }
        }

        /// <summary>
        /// Returns true only when either scale changed. Size is set to -1 before SetSize so its
        /// equality check cannot skip the reload, and SetSize then restores the real size. Going
        /// from scales (1, 1) to (2, 2) with Size 24 requests a bitmap at 24 / 12 * 2 = 4.
        /// </summary>
        public bool SetRenderScale(double scaleX, double scaleY, Action postResize)
        {
            if (!CommonUtils.AreEqual(LastScaleX, scaleX, 6) || !CommonUtils.AreEqual(LastScaleY, scaleY, 6))
            {
                LastScaleX = scaleX;
                LastScaleY = scaleY;
                double size = Size;
                Size = -1;
                SetSize(size, postResize);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same -1 step as SetRenderScale, but through SetSizeAsync, so no callback runs.
        /// </summary>
        public bool SetRenderScaleAsync(double scaleX, double scaleY)
        {
            if (!CommonUtils.AreEqual(LastScaleX, scaleX, 6) || !CommonUtils.AreEqual(LastScaleY, scaleY, 6))
            {
                LastScaleX = scaleX;
                LastScaleY = scaleY;
                double size = Size;
                Size = -1;
                SetSizeAsync(size);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The scale is Size / DEFAULT_SIZE, times the smaller render scale when that is positive.
        /// Adding 0.5 before rounding pushes sizes up: Size 18 at scales 2 and 3 gives 18 / 12 * 2
        /// = 3, so a document 10.3 wide becomes Round(31.4) = 31. The pixel size is then set on the
        /// document itself, so its picture renders at that size.
        /// </summary>
        private void RebuildSvgPicture()
        {
            if (svgImage == null)
            {
                return;
            }
            double svgRenderScale = Size / DEFAULT_SIZE;
            double scaleX = Math.Min(LastScaleX, LastScaleY);
            if (scaleX > 0)
            {
                svgRenderScale *= scaleX;
            }
            Width = (int)Math.Round(svgOriginalWidth * svgRenderScale + .5);
            Height = (int)Math.Round(svgOriginalHeight * svgRenderScale + .5);

            svgImage.SetDocumentSize(SvgUnitType.Pixel, Width, Height);
        }

        /// <summary>
        /// Multiplies (x, y) by LastScaleX/LastScaleY and divides by the canvas scale it applies.
        /// Content is built at the smaller render scale, so when the two scales differ the canvas
        /// is stretched along the larger one. With LastScaleX 2, LastScaleY 1 and ScaleFactor 1,
        /// the canvas scale is (2, 1), and x = 10 is drawn at 10 * 2 / 2 = 10 canvas units, which
        /// is 20 device pixels.
        /// </summary>
        public void Draw(SKCanvas canvas, double x, double y)
        {
            if (!IsInitialized)
                return;

            bool scalesMatch = CommonUtils.AreEqual(LastScaleX, LastScaleY, 6);

            double scaleX = ScaleFactor;
            double scaleY = ScaleFactor;

            // Save here and Restore below use the same condition, and the catch swallows
            // ObjectDisposedException, so Restore is still reached and the canvas state stays
            // balanced.
            if (!CommonUtils.AreEqual(ScaleFactor, 1d, 6) || !scalesMatch)
            {
                canvas.Save();
                if (!scalesMatch)
                {
                    if (LastScaleX > LastScaleY)
                    {
                        scaleX *= LastScaleX / LastScaleY;
                    }
                    else
                    {
                        scaleY *= LastScaleY / LastScaleX;
                    }
                }
                canvas.Scale(scaleX, scaleY);
            }

            // Check just incase save succeeds before restore is possible.
            try
            {

                if (ImageType == IMAGE_TYPE_BITMAP)
                {
                    lock (this)
                    {
                        // In night mode, an untinted bitmap uses its inverted copy when one
                        // exists.
                        SKBitmap bt = (_nightMode && ColorModifiedBitmap != null) ? ColorModifiedBitmap : Bitmap;
                        if (bt != null)
                        {
                            // Centering subtracts half of Width/Height, which are in device
                            // pixels, before dividing by the canvas scale.
                            if (centered)
                            {
                                canvas.DrawBitmap(bt,
                                    (float)((x * LastScaleX - Width / 2d) / scaleX),
                                    (float)((y * LastScaleY - Height / 2d) / scaleY),
                                    Paint);
                            }
                            else
                            {
                                canvas.DrawBitmap(bt, (float)(x * LastScaleX / scaleX), (float)(y * LastScaleY / scaleY), Paint);
                            }
                        }
                        else
                        {
                            // File is missing.
                            DrawNoFile(canvas, x * LastScaleX / scaleX, y * LastScaleY / scaleY);
                        }
                    }
                }
                else if (ImageType == IMAGE_TYPE_SVG)
                {
                    if (svgImage?.Picture != null)
                    {
                        if (centered)
                        {
                            // The picture is placed with a translation matrix and drawn with
                            // Paint, so the tint filter applies to it as well.
                            SKMatrix matrix = SKMatrix.CreateTranslation(
                                (float)((x * LastScaleX - Width / 2d) / scaleX),
                                (float)((y * LastScaleY - Height / 2d) / scaleY));
                            canvas.DrawPicture(svgImage.Picture, ref matrix, Paint);
                        }
                        else
                        {
                            SKMatrix matrix = SKMatrix.CreateTranslation(
                                (float)(x * LastScaleX / scaleX),
                                (float)(y * LastScaleY / scaleY));
                            canvas.DrawPicture(svgImage.Picture, ref matrix, Paint);
                        }
                    }
                    else
                    {
                        // File is missing.
                        DrawNoFile(canvas, x * LastScaleX / scaleX, y * LastScaleY / scaleY);
                    }
                }
                else if (ImageType == IMAGE_TYPE_FONT)
                {
                    if (typeface != null)
                    {
                        if (centered)
                        {
                            // The glyph offsets are added after dividing by the canvas scale, so
                            // they are in canvas units.
                            canvas.DrawText(SymbolChar,
                                (float)((x * LastScaleX - Width / 2d) / scaleX + symOffX),
                                (float)((y * LastScaleY - Height / 2d) / scaleY + symOffY), Paint);
                        }
                        else
                        {
                            canvas.DrawText(SymbolChar,
                                (float)(x * LastScaleX / scaleX + symOffX),
                                (float)(y * LastScaleY / scaleY + symOffY), Paint);

                        }
                    }
                    else
                    {
                        // File is missing.
                        DrawNoFile(canvas, x * LastScaleX / scaleX, y * LastScaleY / scaleY);
                    }
                }
            }
#pragma warning disable S108
            catch (ObjectDisposedException) { /* Image was destroyed before redraw. Not initialized yet. */ Bitmap = null; }
#pragma warning restore S108

            if (!CommonUtils.AreEqual(ScaleFactor, 1d, 6) || !scalesMatch)
            {
                canvas.Restore();
            }
        }

        /// <summary>
        /// Glyph stamps count as valid regardless of their typeface. SVGs need a built picture, and
        /// any other type needs a loaded bitmap.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (ImageType == IMAGE_TYPE_FONT)
                {
                    return true;
                }
                else if (ImageType == IMAGE_TYPE_SVG)
                {
                    return svgImage?.Picture != null;
                }
                else
                {
                    return Bitmap != null;
                }
            }
        }

        /// <summary>
        /// Renders a thumbnail whose long side is round(24 * density), or returns null when there
        /// is nothing to draw. Glyphs are drawn at text size 30 * density and scaled down only if
        /// their bounds exceed the thumbnail: 60x40 bounds at density 2 give scale min(48/40,
        /// 48/60) = 0.8. Paint.TextSize is then put back to the Size-based value.
        /// </summary>
        public SKBitmap GetPieBitmap()
        {
            int imgSize = (int)Math.Round(24 * DisplayConfig.Density);

            if (ImageType == IMAGE_TYPE_FONT)
            {
                SKBitmap bitmap = new SKBitmap(imgSize, imgSize, false);

                Paint.TextSize = (float)(30 * DisplayConfig.Density);
                using (SKCanvas canvas = new SKCanvas(bitmap))
                {
                    canvas.Clear();
                    SKRect textBounds = new SKRect();
                    Paint.MeasureText(SymbolChar, ref textBounds);

                    double textHeight = textBounds.Height;
                    double textWidth = textBounds.Width;

                    double imgSizeAsTextSpace = 24 * DisplayConfig.Density;

                    double scale;
                    if (textHeight > imgSizeAsTextSpace || textWidth > imgSizeAsTextSpace)
                    {
                        double scaleY = imgSizeAsTextSpace / textHeight;
                        double scaleX = imgSizeAsTextSpace / textWidth;
                        scale = Math.Min(scaleY, scaleX);
                        canvas.Scale(scale, scale);
                    }
                    else
                    {
                        // Text is not large enough to scale down.
                        scale = 1D;
                    }

                    double offsetX = -textBounds.Left;
                    double offsetY = -textBounds.Top;

                    offsetX += (imgSize - textBounds.Width * scale) / 2;
                    offsetY += (imgSize - textBounds.Height * scale) / 2;

                    canvas.Translate((float)offsetX, (float)offsetY);
                    canvas.DrawText(SymbolChar, 0f, 0f, Paint);

                    if (LastScaleX <= 0 && LastScaleY <= 0)
                    {
                        Paint.TextSize = (float)Size;
                    }
                    else
                    {
                        Paint.TextSize = (float)(Size * Math.Min(LastScaleX, LastScaleY));
                    }
                }


                return bitmap;
            }
            else if (Bitmap != null)
            {

                int w = Bitmap.Width;
                int h = Bitmap.Height;

                int newW = imgSize;
                int newH = imgSize;

                // Keeps the aspect ratio with the long side at imgSize, truncating the short side.
                // A 100x50 bitmap at imgSize 48 becomes 48x24.
                if (w > h)
                {
                    newH = (int)(((double)h / w) * imgSize);
                }
                else if (h > w)
                {
                    newW = (int)(((double)w / h) * imgSize);
                }

                SKBitmap scaledBitmap = new SKBitmap(newW, newH, false);
                Bitmap.ScalePixels(scaledBitmap, SKFilterQuality.High);

                return scaledBitmap;
            }
            else if (ImageType == IMAGE_TYPE_SVG && svgImage?.Picture != null)
            {

                // Uses the document's current size, which RebuildSvgPicture may have set, and
                // scales the picture down to the thumbnail.
                int w = (int)SkiaExtensions.GetDocumentWidth(svgImage);
                int h = (int)SkiaExtensions.GetDocumentHeight(svgImage);

                int newW = imgSize;
                int newH = imgSize;

                if (w > h)
                {
                    newH = (int)(((double)h / w) * imgSize);
                }
                else if (h > w)
                {
                    newW = (int)(((double)w / h) * imgSize);
                }

                SKBitmap bitmap = new SKBitmap(newW, newH, false);
                using (SKCanvas canvas = new SKCanvas(bitmap))
                {
                    canvas.Clear();
                    canvas.Scale((float)newW / w, (float)newH / h);
                    canvas.DrawPicture(svgImage.Picture, null);
                }
                return bitmap;
            }

            return null;

        }

        private void DrawNoFile(SKCanvas canvas, double x, double y)
        {
            // Draws the missing-file text in red at 30 * density, then restores the paint's color
            // and text size so the stamp's own settings survive. The y value is the text baseline,
            // and centering shifts only horizontally, by half the measured width.
            if (Paint == null) return;

            SKColor originalColor = Paint.Color;
            double originalSize = Paint.TextSize;
            Paint.TextSize = (float)(30 * DisplayConfig.Density);
            Paint.Color = SKColors.Red;

            if (Centered)
            {
                double offX = -Paint.MeasureText(Constants.UNKNOWN_FILE_IMAGE_STR) / 2d;
                canvas.DrawText(Constants.UNKNOWN_FILE_IMAGE_STR, (float)(x + offX), (float)y, Paint);
            }
            else
            {
                canvas.DrawText(Constants.UNKNOWN_FILE_IMAGE_STR, (float)x, (float)y, Paint);
            }

            Paint.Color = originalColor;
            Paint.TextSize = (float)originalSize;
        }

        public bool Equals(StampImage image)
        {
            // Matches on type and exact Size. Glyphs compare by symbol, and images by
            // CommonUtils.GetFileName of each FilePath rather than the full path. This overload
            // does not override object.Equals, so default collection equality does not use it.
            if (image == null)
                return false;
            return
                image.ImageType == ImageType &&
                image.Size == Size &&
                (ImageType == IMAGE_TYPE_FONT ? SymbolChar.Equals(image.SymbolChar)
                : CommonUtils.GetFileName(FilePath).Equals(CommonUtils.GetFileName(image.FilePath)));
        }

        /// <summary>
        /// Creates a deep copy of this StampImage (with new SKPaint, SVG document, etc.).
        /// </summary>
        /// <returns>A new StampImage instance that is a deep clone of this one.</returns>
        public StampImage Clone()
        {
            // Copies the bitmaps, clones the paint and gives the SVG a deep-copied document with a
            // new SKSvg built from it, while the typeface stays shared. SetColor runs on a clone
            // whose Color is still 0, so a nonzero color installs a fresh tint filter on the
            // cloned paint, and color 0 returns at once.
            var clone = new StampImage();
            clone.Bitmap = Bitmap?.Copy();
            clone.ImageType = ImageType;
            clone.SymbolChar = SymbolChar;
            clone.Size = Size;
            clone.Width = Width;
            clone.Height = Height;
            clone.Paint?.Dispose();
            clone.Paint = Paint?.Clone();
            clone._nightMode = _nightMode;
            clone.ColorModifiedBitmap = ColorModifiedBitmap?.Copy();
            clone.typeface = typeface; 

            if(svgImage != null)
            {
                clone.svgImage = new MsSvg();
                clone.svgImage.Document = svgImage.Document.DeepCopy<SvgDocument>() as SvgDocument;
                clone.svgImage.Svg = SKSvg.CreateFromSvgDocument(clone.svgImage.Document);
            }
            clone.svgOriginalWidth = svgOriginalWidth;
            clone.svgOriginalHeight = svgOriginalHeight;
            clone.LastScaleX = LastScaleX;
            clone.LastScaleY = LastScaleY;
            clone.ScaleFactor = ScaleFactor;
            clone.FilePath = this.FilePath;
            clone.FontIndex = FontIndex;
            clone.IsInitialized = IsInitialized;
            clone.opacity = opacity;
            clone.Centered = Centered;
            clone.SetColor(Color);
            clone.symOffX = symOffX;
            clone.symOffY = symOffY;
            return clone;
        }

        /// <summary>
        /// Creates a lightweight copy of this StampImage, without SKBitmap, SKPaint, SVG picture, etc.
        /// </summary>
        /// <returns>A new StampImage instance containing basic metadata only.</returns>
        public StampImage LightClone()
        {
            // Bitmap, Paint and the SVG stay null, so Initialize must run before Draw does
            // anything. Color is assigned directly rather than through SetColor, and Initialize
            // applies it when it creates the Paint.
            var clone = new StampImage();
            clone.ImageType = ImageType;
            clone.SymbolChar = SymbolChar;
            clone.Size = Size;
            clone.Width = Width;
            clone.Height = Height;
            clone._nightMode = _nightMode;
            clone.typeface = typeface;
            clone.svgOriginalWidth = svgOriginalWidth;
            clone.svgOriginalHeight = svgOriginalHeight;
            clone.LastScaleX = LastScaleX;
            clone.LastScaleY = LastScaleY;
            clone.ScaleFactor = ScaleFactor;
            clone.FilePath = this.FilePath;
            clone.FontIndex = FontIndex;
            clone.IsInitialized = false; // defer initializing paint objects
            clone.opacity = opacity;
            clone.Centered = Centered;
            clone.Color = Color;
            clone.symOffX = symOffX;
            clone.symOffY = symOffY;
            return clone;
        }
    }
}
