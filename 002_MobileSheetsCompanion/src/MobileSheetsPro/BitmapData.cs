/*
 * Holds a raw 32-bit pixel buffer with its dimensions and transforms it: cropping, right-angle and
 * arbitrary-angle rotation, colour inversion, shading, grayscale and resizing. Every routine
 * treats the buffer as rows of width pixels, four bytes per pixel, with no row padding, so a pixel
 * at (x, y) starts at byte (y * width + x) * 4. The crop and rotate methods build a new array and
 * install it with Set on the same object they were given, then return that object. Invert, Shade
 * and Grayscale change the bytes in place. Resize goes through SkiaSharp and returns a different
 * BitmapData.
 */
using System;
using Avalonia;
using SkiaSharp;

namespace MobileSheetsPro;

/// <summary>
/// Length is kept apart from RawData.Length, so a buffer can be larger than the part that counts;
/// only the byte-array constructor reconciles the two.
/// </summary>
public class BitmapData
{
    private byte[] _data;
    private int _width;
    private int _height;
    private int _length;
    private bool _tiled = false;
    
    public byte[] RawData { get => _data; set => _data = value; }
    public int Width { get => _width; set => _width = value; }
    public int Height { get => _height; set => _height = value; }
    public int Length { get => _length; set => _length = value; }
    public bool IsTiled { get => _tiled; set => _tiled = value; }
    public BitmapData() { }

    /// <summary>
    /// Takes the array as it is without copying it, and lowers length to the array size when it is
    /// larger, so for a 400-byte array with length 500 the Length is 400.
    /// </summary>
    public BitmapData(byte[] data, int width, int height, int length)
    {
        if (length > data.Length)
        {
            length = data.Length;
        }
        
        IsTiled = false;
        RawData = data;
        Width = width;
        Height = height;
        Length = length;
    }

    /// <summary>
    /// Allocates a zero-filled buffer of exactly length bytes; width and height are stored as given
    /// and not checked against it.
    /// </summary>
    public BitmapData(int width, int height, int length)
    {
        RawData = new byte[length];
        IsTiled = false;
        Width = width;
        Height = height;
        Length = length;
    }

    /// <summary>
    /// Pairs an SKBitmap render target with a vertical offset; nothing in this class reads or
    /// writes it.
    /// </summary>
    public class CanvasBitmapHolder
    {
        private SKBitmap _bitmap;
        private int _yOffset = 0;

        public SKBitmap RenderTarget { get => _bitmap; set => _bitmap = value; }
        public int YOffset { get => _yOffset; set => _yOffset = value; }
    }

    /// <summary>
    /// Drops only the buffer reference; Width, Height and Length keep their old values until Set or
    /// the setters change them.
    /// </summary>
    public void Free()
    {
        RawData = null;
        IsTiled = false;
    }

    public byte[] GetPixels()
    {
        return RawData;
    }

    /// <summary>
    /// Free runs first, so the tiled flag and the old array reference are cleared before the new
    /// values go in.
    /// </summary>
    public void Set(byte[] data, int width, int height, int length)
    {
        Free();
        IsTiled = false;
        RawData = data;
        Width = width;
        Height = height;
        Length = length;
    }

    /// <summary>
    /// Works in place: the cropped buffer replaces the pixels of the object passed in, and that
    /// same object is returned.
    /// </summary>
    public static BitmapData Crop(BitmapData data, int x, int y, int width, int height)
    {
        // A start beyond the right or bottom edge leaves the image unchanged; a start exactly on
        // the edge goes on and yields a zero-width or zero-height crop.
        if (x > data.Width || y > data.Height)
            return data;

        if (x < 0)
            x = 0;
        // The size is trimmed so the rectangle ends at the image edge: on a 100x50 image, x=80,
        // y=10, width=40, height=60 become width 20 and height 40.
        if (x + width > data.Width)
            width = data.Width - x;
        if (y < 0)
            y = 0;
        if (y + height > data.Height)
            height = data.Height - y;


        byte[] pixels = data.GetPixels();
        byte[] cropped = new byte[width * height * 4]; // bytes per pixel x width x height

        // Process as many rows as we want to crop
        for (var row = 0; row < height; row++)
        {
            // Source offset of the row's first cropped pixel; in the 100-wide example, row 0
            // starts at ((10 + 0) * 100 + 80) * 4 = 4320.
            var s = ((y + row) * data.Width + x) * 4;
            var c = row * width * 4;

            // Each time we blit one full row of bytes
            Buffer.BlockCopy(pixels, s,
                    cropped, c, width*4);
        }

        data.Set(cropped, width, height, cropped.Length);

        return data;
    }
    /// <summary>
    /// Rotates the image at the given degree. The angles must be:
    /// 90, 180, or 270.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    public static BitmapData Rotate(BitmapData data, int angle)
    {
        // Normalises the angle: 450 becomes 90, 360 becomes 0 and returns at once, and -90 becomes
        // -90 and then 270 below. Any angle other than 90, 180 or 270 falls through and leaves the
        // image unchanged.
        angle %= 360;
        
        if (angle == 0)
        {
            return data;
        }
        
        if (angle < 0)
        {
            angle += 360;
        }
            
        int oldWidth = data.Width;
        int oldHeight = data.Height;
        byte[] pixels = data.GetPixels();
        int idx = 0;
        if (angle == 90)
        {
            // swap for output
            int newWidth = oldHeight;
            int newHeight = oldWidth;
            
            // A destination row holds newWidth pixels.
            int rowSize = newWidth * 4;
            byte[] npixels = new byte[newWidth * newHeight * 4]; // for dest
            
            // Each source column x becomes destination row x, read from the bottom source row
            // upward, which turns the image clockwise; a 3x2 image becomes 2x3.
            for (var x = 0; x < oldWidth; x++)
            {
                idx = x * rowSize;
                for (var y = oldHeight - 1; y >= 0; y--)
                {
                    var s = (x * 4) + (y * oldWidth * 4);
                    npixels[idx++] = pixels[s++];
                    npixels[idx++] = pixels[s++];
                    npixels[idx++] = pixels[s++];
                    npixels[idx++] = pixels[s];
                }
            }
            data.Set(npixels, newWidth, newHeight, npixels.Length);

            return data;
        }
        
        if (angle == 180)
        {
            int newWidth = oldWidth;
            int newHeight = oldHeight;
            
            byte[] npixels = new byte[newWidth * newHeight * 4];
            // Walking the source from the last pixel back to the first while writing the
            // destination forward reverses the pixel order, which flips the image both ways.
            for (var y = oldHeight - 1; y >= 0; y--)
            {
                for (var x = oldWidth - 1; x >= 0; x--)
                {
                    var s = (x * 4) + (y * oldWidth * 4);
                    npixels[idx++] = pixels[s++];
                    npixels[idx++] = pixels[s++];
                    npixels[idx++] = pixels[s++];
                    npixels[idx++] = pixels[s];
                }
            }
            
            data.Set(npixels, newWidth, newHeight, npixels.Length);

            return data;
        }

        if (angle == 270)
        {
            // swap for output
            int newWidth = oldHeight;
            int newHeight = oldWidth;
            
            // A destination row holds newWidth pixels.
            int rowSize = newWidth * 4;
            byte[] npixels = new byte[newWidth * newHeight * 4];
            int rows = 0;
            // The rightmost source column becomes destination row 0, read from the top down, which
            // turns the image counterclockwise; rows counts the destination rows already written.
            for (var x = oldWidth - 1; x >= 0; x--)
            {
                idx = rows * rowSize;
                for (var y = 0; y < oldHeight; y++)
                {
                    var s = (x * 4) + (y * oldWidth * 4);
                    npixels[idx++] = pixels[s++];
                    npixels[idx++] = pixels[s++];
                    npixels[idx++] = pixels[s++];
                    npixels[idx++] = pixels[s];
                }
                rows++;
            }
            
            data.Set(npixels, newWidth, newHeight, npixels.Length);

            return data;
        }

        return data; // no change
    }
    
    /// <summary>
    /// Calculates the size of the image after rotating an arbitrary angle
    /// </summary>
    /// <param name="srcData"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    private static Avalonia.Size GetRotatedPictureSize(BitmapData srcData, double angle)
    {
        // Rotates three corners of the top-left-anchored half-size rectangle (the fourth is the
        // origin) and takes the spread of their coordinates, doubled and rounded, as the output
        // size. For 100x50 at 90 degrees, cos is 0 and sin is -1, the X spread is 25 and the Y
        // spread is 50, giving 50x100.
        var radian = -angle * Math.PI / 180;
        
        var cos = Math.Cos(radian);
        var sin = Math.Sin(radian);
        
        var halfWidth = srcData.Width / 2.0;
        var halfHeight = srcData.Height / 2.0;

        var p1X = halfWidth * cos;
        var p1Y = halfWidth * sin;
        var p2X = halfWidth * cos - halfHeight * sin;
        var p2Y = halfWidth * sin + halfHeight * cos;
        var p3X = -halfHeight * sin;
        var p3Y = halfHeight * cos;
            
        var p4X = 0.0f;
        var p4Y = 0.0f;
        halfWidth = Math.Max(Math.Max(p1X, p2X), Math.Max(p3X, p4X)) - Math.Min(Math.Min(p1X, p2X), Math.Min(p3X, p4X));
        halfHeight = Math.Max(Math.Max(p1Y, p2Y), Math.Max(p3Y, p4Y)) - Math.Min(Math.Min(p1Y, p2Y), Math.Min(p3Y, p4Y));

        return new Size((int) (halfWidth*2 + 0.5f), (int) (halfHeight*2 + 0.5f));
    }

    /// <summary>
    /// Cubic convolution kernel used for the bicubic interpolation when
    /// rotating an image at an arbitrary angle.
    /// </summary>
    /// <param name="d"></param>
    /// <returns></returns>
    private static double Cubic(double d)
    {
        // Matches the Keys cubic convolution kernel with a = -0.5: Cubic(0) = 1, Cubic(0.5) =
        // 0.5625, Cubic(1) = 0, and distances of 2 or more give 0.
        if (d < 0)
        {
            d = -d;
        }
        double newD = 0;
        if (d <= 1)
        {
            newD = (1.5 * d - 2.5) * d * d + 1;
        }
        else if (d < 2)
        {
            newD = ((-0.5 * d + 2.5) * d - 4) * d + 2;
        }
        return newD;
    }
    
    /// <summary>
    /// Rotate an image at arbitrary angle.
    /// </summary>
    /// <param name="srcData"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    public static BitmapData RotateByArbitraryAngle(BitmapData srcData, double angle)
    {
        // Maps each destination pixel back into the source and samples it bicubically; the result
        // replaces the pixels of srcData and is returned on that object.
        Size rsize = GetRotatedPictureSize(srcData, angle);
        
        // Bytes 0 to 2 of each pixel get the colour below and byte 3 the full alpha.
        byte[] newData = new byte[(int) (rsize.Width * rsize.Height * 4)];
        byte[] pixelData = srcData.GetPixels();

        int oldWidth = srcData.Width;
        int oldHeight = srcData.Height;
        
        var halfWidth = (oldWidth - 1) / 2.0;
        var halfHeight = (oldHeight - 1) / 2.0;

        int nWidth = (int) rsize.Width;
        int nHeight = (int) rsize.Height;

        var halfNewWidth = (nWidth - 1) / 2.0;
        var halfNewHeight = (nHeight - 1) / 2.0;

        var radian = -angle * Math.PI / 180;
        
        var cos = Math.Cos(radian);
        var sin = Math.Sin(radian);

        // Byte stride of one source row, used to step between rows of the 4x4 sample window.
        int pixel1Pos = (srcData.Width * 4);
        int strideDiff = (nWidth * 4) - (nWidth * 4);
        
        double r;
        double g;
        double b;

        byte red = 255;
        byte green = 255;
        byte blue = 255;

        int currentSrcLines = 0;
        
        int pos = 0; // pointer to dest
        
        double dblWidthRatio = 0, dblHeightRatio = 0, dblWeightX, dblWeightY;
        
        int intNearestWidth, intNearestHeight;
        // xLimit is the last source row index and clamps the row of each sample; yLimit is the
        // last source column and clamps the column.
        int xLimit = oldHeight - 1;
        int yLimit = oldWidth - 1;
        
        var row = -halfNewHeight;
        for (var i = 0; i < nHeight; i++)
        {
            var col = -halfNewWidth;
            for (var j = 0; j < nWidth; j++, pos += 4)
            {
                // The inverse rotation: the centred destination coordinate (col, row) is turned
                // back by the same angle and moved to the source centre, giving a fractional
                // source position.
                var p1 = (cos * col) + (sin * row) + halfWidth;
                var p2 = (-sin * col) + (cos * row) + halfHeight;
                    
                // nearest pixel values
                var tx = (int) p1;
                var ty = (int) p2;
            
                // if true the pixel from the source are OK
                if (tx >= 0 && ty >= 0 && tx < oldWidth && ty < oldHeight)
                {
                    dblWidthRatio = p1 - (float) tx;
                    dblHeightRatio = p2 - (float) ty;

                    r = 0;
                    b = 0;
                    g = 0;

                    // weights
                    for (var indexY = -1; indexY < 3; ++indexY)
                    {
                        //	pointer on source picture
                        dblWeightX = Cubic(dblHeightRatio - indexY);
                        
                        // (nearest pixels)*(value of cubic function in the x position)
                        intNearestHeight = ty + indexY;
                        // Clamping repeats the edge rows and columns, so samples near a border
                        // reuse the border pixels instead of reading outside the buffer.
                        if (intNearestHeight < 0)
                            intNearestHeight = 0;
                        if (intNearestHeight > xLimit)
                            intNearestHeight = xLimit;

                        for (var indexX = -1; indexX < 3; indexX++)
                        {
                            dblWeightY = dblWeightX * Cubic((float) indexX - dblWidthRatio);

                            intNearestWidth = tx + indexX;
                            if (intNearestWidth < 0)
                                intNearestWidth = 0;
                            if (intNearestWidth > yLimit)
                                intNearestWidth = yLimit;

                            var pixel2 = currentSrcLines + (intNearestHeight * pixel1Pos) + intNearestWidth * 4;

                            r += dblWeightY * pixelData[pixel2 + 2];
                            b += dblWeightY * pixelData[pixel2];
                            g += dblWeightY * pixelData[pixel2 + 1];
                        }
                    }
                    
                    // Bicubic weights can go below 0 or above 1, so the sums are clamped to 0..255
                    // before the cast to byte.
                    newData[pos + 2] = (byte) Math.Max(0, Math.Min(255, r));
                    newData[pos + 1] = (byte) Math.Max(0, Math.Min(255, g));
                    newData[pos] = (byte) Math.Max(0, Math.Min(255, b));
                }
                else
                {
                    // WHITE
                    newData[pos + 2] = red;
                    newData[pos + 1] = green;
                    newData[pos] = blue;
                }
                // Alpha is forced to fully opaque for every destination pixel, both sampled and
                // white.
                newData[pos + 3] = 255;
                
                ++col;
                //	move pointer in the source raster to the next pixel
            }
            
            ++row;
            
            // Process matrix image to the end of picture
            pos += strideDiff;
        }
        
        srcData.Set(newData, (int)rsize.Width, (int)rsize.Height, newData.Length);

        return srcData;
    }
    
    /// <summary>
    /// Invert image
    /// </summary>
    public static void Invert(byte[] pixels, int width, int height)
    {
        // Walks column by column but reaches every pixel once; only bytes 0 to 2 are flipped, so
        // alpha in byte 3 is kept.
        for (var y = 0; y < width; y += 1)
        {
            for (var i = 0; i < height; i += 1)
            {
                var idx = (y * 4) + (i * width * 4);

                pixels[idx + 0] =  (byte) (255 - pixels[idx + 0]);
                pixels[idx + 1] =  (byte) (255 - pixels[idx + 1]);
                pixels[idx + 2] =  (byte) (255 - pixels[idx + 2]);
            }
        }
    }

    public static void Invert(BitmapData data)
    {
        var pixels = data.GetPixels();

        for (var y = 0; y < data.Width; y += 1)
        {
            for (var i = 0; i < data.Height; i += 1)
            {
                var idx = (y * 4) + (i * data.Width * 4);

                pixels[idx ] =  (byte) (255 - pixels[idx + 0]);
                pixels[idx + 1] =  (byte) (255 - pixels[idx + 1]);
                pixels[idx + 2] =  (byte) (255 - pixels[idx + 2]);
            }
        }
        
        // Set installs the same array again, with the dimensions and Length unchanged.
        data.Set(pixels, data.Width, data.Height, data.Length);
    }

    public static void Shade(byte[] pixels, int width, int height, int color, int whiteEnough = 224)
    {
        // color is read as packed 0xRRGGBB, and each channel becomes a factor from 0 to 1.
        var red1 = ((color >> 16) & 0xFF) / 255.0;
        var green1 = ((color >> 8) & 0xFF) / 255.0;
        var blue1 = ((color) & 0xFF) / 255.0;

        for (var y = 0; y < width; y += 1)
        {
            for (var i = 0; i < height; i += 1)
            {
                var idx = (y * 4) + (i * width * 4);
                
                // Only pixels whose three colour bytes all exceed whiteEnough (224 by default) are
                // tinted. With color 0xFFE0C0, a pixel of (250, 250, 250) becomes 188 in byte 0,
                // 219 in byte 1 and 250 in byte 2, because byte 2 takes the red factor and byte 0
                // the blue.
                if (pixels[idx] > whiteEnough && pixels[idx + 1] > whiteEnough && pixels[idx + 2] > whiteEnough)
                {
                    pixels[idx + 2] = (byte) (pixels[idx + 2] * red1);
                    pixels[idx + 1] = (byte) (pixels[idx + 1] * green1);
                    pixels[idx] = (byte) (pixels[idx] * blue1);
                }
            }
        }
    }

    public static void Grayscale(byte[] pixels, int width, int height)
    {
        // Grayscale conversion
        for (int i = 0; i < width * height * 4; i += 4)
        {
            byte alpha = pixels[i+3];
            // Fully transparent pixels are skipped, which also avoids dividing by zero when
            // undoing the alpha scaling.
            if (alpha > 0)
            {
                // The colour bytes are divided by alpha, weighted into one luminance, then
                // multiplied by alpha again. An opaque pixel with bytes (0, 0, 255) gives lum
                // 0.2126 * 255 = 54.2, so all three bytes become 54.
                double an = alpha / 255.0;
                double blue = pixels[i+2] / an;
                double  green = pixels[i+1] / an;
                double  red = pixels[i] / an;
                    
                double  lum = 0.2126 * blue + 0.7152 * green + 0.0722 * red;
                    
                double  dLum = lum * an;
                double  dg = dLum;
                double  dr = dLum;
                    
                pixels[i] = (byte) dr;
                pixels[i+1] = (byte) dg;
                pixels[i+2] = (byte) dLum;
            }
        }  
    }
    /// <summary>
    /// BitmapData does not have a SKBitmap attached to it.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static BitmapData Resize(BitmapData data, int width, int height)
    {
        BitmapData newData = null;
        // The temporary SKBitmap and the resized copy are disposed when the method returns;
        // sr.Bytes gives the resized pixels as a byte array that outlives them.
        using var bmp = SkiaExtensions.CreateFromBytes(data);
        // DisplayConfig.UseBicubic picks High filter quality, otherwise Medium.
        using var sr = bmp.Resize(new SKImageInfo(width, height), DisplayConfig.UseBicubic ? SKFilterQuality.High : SKFilterQuality.Medium);
        newData = BMM.Instance.GetBitmapData(width*height*4, width, height);
        newData.Set(sr.Bytes, width, height, newData.Length);

        // The input object is handed to FreeBitmapData after its pixels are read, so callers must
        // use the returned object from here on.
        BMM.Instance.FreeBitmapData(data, false);

        return newData;
    }
}
