using System;
using System.IO;
using System.Threading.Tasks;
using BitMiracle.LibTiff.Classic;
using MobileSheetsCore;
using SkiaSharp;

namespace MobileSheetsCore.Services;

/// <summary>
/// Handles conversion of TIFF files to other image formats
/// </summary>
public class TiffConverter
{
    /// <summary>
    /// Converts a TIFF image to PNG format
    /// </summary>
    /// <param name="tiffPath">Path to the TIFF file</param>
    /// <returns>Path of the PNG file, or an error message if the conversion failed</returns>
    public async static Task<String> ConvertToPNGAsync(String tiffPath)
    {
        try
        {
            // Use LibTiff to open the TIFF file
            using (var tiff = Tiff.Open(tiffPath, "r"))
            {
                // Returns a message instead of a path, so callers must tell the two apart by
                // content.
                if (tiff == null)
                    return "Could not open TIFF file for reading";

                // Get image dimensions
                FieldValue[] value = tiff.GetField(TiffTag.IMAGEWIDTH);
                int width = value[0].ToInt();

                value = tiff.GetField(TiffTag.IMAGELENGTH);
                int height = value[0].ToInt();

                // Create a bitmap with the TIFF dimensions
                using (var bitmap = new SKBitmap(width, height))
                using (var canvas = new SKCanvas(bitmap))
                {
                    // Clear the bitmap
                    canvas.Clear(SKColors.White);

                    // Read the TIFF image data
                    int[] raster = new int[width * height];
                    // Fills the raster as packed ABGR ints, with the bottom row first.
                    if (!tiff.ReadRGBAImage(width, height, raster))
                        return "Could not read TIFF image data";

                    // Convert the TIFF raster to SKBitmap
                    for (int j = 0; j < height; j++)
                    {
                        for (int i = 0; i < width; i++)
                        {
                            // Flips rows: with height 3, output row 0 reads raster row 2.
                            int rasterIndex = (height - 1 - j) * width + i; // TIFF is stored bottom-to-top
                            int pixelValue = raster[rasterIndex];

                            // Extract RGBA components from the TIFF pixel value
                            byte r = (byte)(pixelValue & 0xFF);
                            // Red is in the low byte, then green, blue and alpha in higher bytes.
                            byte g = (byte)((pixelValue >> 8) & 0xFF);
                            byte b = (byte)((pixelValue >> 16) & 0xFF);
                            byte a = (byte)((pixelValue >> 24) & 0xFF);

                            // Set the pixel color
                            var pixelColor = new SKColor(r, g, b, a);
                            bitmap.SetPixel(i, j, pixelColor);
                        }
                    }

                    // Save bitmap to PNG
                    string pngPath = Path.ChangeExtension(tiffPath, ".png");
                    // On Android the stream is opened with explicit read-write access and no
                    // sharing; elsewhere File.Create is used.
                    using (var stream = OperatingSystem.IsAndroid() ? new FileStream(pngPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None) : File.Create(pngPath))
                    using (var data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                    {
                        data.SaveTo(stream);
                    }

                    // The PNG sits beside the TIFF with the same name, overwriting any existing
                    // PNG there.
                    return pngPath;
                }
            }
        }
        catch (Exception ex)
        {
            // Every failure, including unreadable tags or encoding errors, comes back as text
            // rather than an exception.
            return "Error converting TIFF to PNG: " + ex.Message;
        }
    }
}
