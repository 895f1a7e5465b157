/*
 * Renders a list of ABC text lines into cropped page bitmaps. The lines are joined into a
 * temporary .abc file in the cache directory. AbcScripter.Instance.LoadFile then renders that file
 * to SVG pages, with zero margin and page-size mode off. Each page is drawn onto a white bitmap,
 * tone-adjusted, trimmed to its content plus a small vertical pad, and added to the list in page
 * order. Any exception ends processing, and the bitmaps already built are returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SkiaSharp;

namespace MobileSheetsPro;

public class AbcProcessor
{
    public static List<SKBitmap> ProcessAbcLines(List<string> lines, int pageWidth, int pageHeight, double density)
    {
        List<SKBitmap> bitmaps = new List<SKBitmap>();
        try
        {
            string filename = Guid.NewGuid().ToString() + ".abc";
            string cacheDir = StorageConfig.CacheDir;
            string path = cacheDir + "/" + filename;

            // The first line is kept as written, and each later line starts a new line with a %%
            // prefix, so ["X:1", "scale 0.8"] becomes "X:1\n%%scale 0.8".
            bool isRhythm = true;
            StringBuilder b = new StringBuilder();
            foreach(string line in lines)
            {
                if (!isRhythm) {
                    b.Append("\n%%"+line);
                }else{
                    b.Append(line);
                    isRhythm = false;
                }
            }

            System.IO.File.WriteAllText(path, b.ToString());
        
            AbcReader.AbcFile abcFile = AbcScripter.Instance.LoadFile(cacheDir, path, CommonUtils.GetFileName(path), pageWidth, pageHeight, 0, density, false);
            if (abcFile != null)
            {
                for (int i = 0; i < abcFile.OutputFiles.Length; i++)
                {
                    MsSvg svg = new MsSvg();
                    if (abcFile.FontMap.Count > 0)
                    {
                        svg.LoadWithFonts(abcFile.OutputFiles[i], abcFile.FontMap);
                    } else {
                        svg.Load(abcFile.OutputFiles[i]);
                    }

                    double width1 = svg.GetDocumentWidth();
                    double height1 = svg.GetDocumentHeight();
                    // A document size of -1 falls back to these fixed sizes scaled by density, and
                    // the result is rounded up to whole pixels.
                    int width = (int) Math.Ceiling(width1 != -1 ? width1 : 816 * density);
                    int height = (int) Math.Ceiling(height1 != -1 ? height1 : 1056 * density);
                    SKBitmap bmp = new SKBitmap(width, height, true);
                    using(SKCanvas canvas = new SKCanvas(bmp))
                    {
                        canvas.DrawColor(SKColors.White, SKBlendMode.Src);
                        canvas.DrawPicture(svg.Svg.Picture);
                    }
                    width = bmp.Width;
                    height = bmp.Height;
                    byte[] dat = bmp.Bytes;
                    ImageProcessor.AdjustColorTone(dat, width, height);

                    // The crop box is widened by 5*density pixels above and below (10 pixels at
                    // density 2), then clamped to the bitmap.
                    NRect bounds = ImageProcessor.CalculateAutoCropBounds(dat, width, height, 0);
                    bounds.Top -= (int)(5 * density);
                    if (bounds.Top < 0)
                    {
                        bounds.Top = 0;
                    }
                    bounds.Bottom += (int)(5 * density);
                    if (bounds.Bottom >= height)
                    {
                        bounds.Bottom = height;
                    }
                    // Cropping is skipped when the bounds plus one equal the full bitmap size in
                    // both directions; otherwise the region is copied into a new bitmap of the
                    // bounds' size.
                    if(!((bounds.Width+1) == width && (bounds.Height+1) == height))
                    {
                        SKBitmap bmpOut = new SKBitmap(bounds.Width, bounds.Height, true);
                        using (SKCanvas canvas = new SKCanvas(bmpOut))
                        {
                            canvas.DrawBitmap(bmp,
                                new SKRect(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom),
                                new SKRect(0, 0, bounds.Width, bounds.Height)
                            );
                        }
                        bmp.Dispose();

                        // The cropped pixels are copied out and tone-adjusted a second time, then
                        // wrapped in a fresh bitmap that replaces the uncropped one.
                        byte[] arr = bmpOut.Bytes;
                        width = bmpOut.Width;
                        height = bmpOut.Height;
                        bmpOut.Dispose();

                        ImageProcessor.AdjustColorTone(arr, width, height);

                        SKBitmap bmp1 = SkiaExtensions.CreateBitmap(arr, width, height, true);
                        bmp = bmp1;
                    }
                    bitmaps.Add(bmp);
                }
            }
            // The temporary .abc file is deleted only when nothing above threw.
            new File(path).Delete();
        }catch (Exception e) {
        }
        return bitmaps;
    }
}
