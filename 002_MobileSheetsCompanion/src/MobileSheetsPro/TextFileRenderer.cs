/*
 * Renders one page of a text song file into a bitmap the size of the page view's scaled size. It
 * takes the parsed text document from the display engine's cache, or loads it if absent. It then
 * paints a background, scales the canvas and lets the document draw the requested page. If loading
 * fails, it draws a gray panel with a wrapped error message instead. The pixels go to
 * BMM.Instance.AddBitmapData, then are rotated per page and inverted in night mode.
 */
using System;
using System.Threading.Tasks;
using SkiaSharp;

namespace MobileSheetsPro
{
    public class TextFileRenderer : BitmapRenderer
    {
        public async Task<BitmapData> Render(DisplayEngine manager, PageViewData data, SongFile file)
        {
            // Negative dimensions are rejected, but a zero-sized scaled size passes this check.
            if (data.ScaledSize == null || data.ScaledSize.X < 0 || data.ScaledSize.Y < 0 || file == null)
                return null;

            try
            {
                using var bitmap = new SKBitmap((int)data.ScaledSize.X, (int)data.ScaledSize.Y);
                if (bitmap == null)
                    return null;

                bool success = true;
                PageInfo page = data.Song.GetPageInfo(data.RelativePage);

                using (var canvas = new SKCanvas(bitmap))
                {
                    // A cache miss or a null cached entry falls back to loading, and only for
                    // files the cache reports as valid. A null load result routes to the error
                    // drawing below.
                    if (!manager.DataCache.DocumentMap.TryGetValue(file, out TextDocument info) || info == null)
                    {
                        if (!manager.DataCache.IsValidFile(file))
                            return null;
                        info = await manager.LoadTextFile(data.Song, file);
                        success = (info != null);
                    }

                    if (success)
                    {
                        // Only tones 0 to 4 paint a background; any other value leaves the canvas
                        // unpainted.
                        if (!DisplayConfig.NightMode)
                        {
                            if (DisplayConfig.PageColorTone == 0)
                                canvas.DrawColor(SKColors.White, SKBlendMode.Src);
                            else if (DisplayConfig.PageColorTone == 1)
                                canvas.DrawColor(Colors.SKColorFromInt(DisplayConfig.Sepia), SKBlendMode.Src);
                            else if (DisplayConfig.PageColorTone == 2)
                                canvas.DrawColor(Colors.SKColorFromInt(DisplayConfig.Gray), SKBlendMode.Src);
                            else if (DisplayConfig.PageColorTone == 3)
                                canvas.DrawColor(Colors.SKColorFromInt(DisplayConfig.Cool), SKBlendMode.Src);
                            else if (DisplayConfig.PageColorTone == 4)
                                canvas.DrawColor(Colors.SKColorFromInt(DisplayConfig.CustomColorTone), SKBlendMode.Src);
                        }
                        else
                        {
                            // Night mode paints white because the finished pixels are inverted
                            // afterwards, turning this background dark.
                            canvas.DrawColor(SKColors.White, SKBlendMode.Src);
                        }

                        // Files without a page size take the view's source scale directly. Sized
                        // files are scaled only by the factor above the document density, and only
                        // upward.
                        if (!file.HasPageSize)
                        {
                            canvas.Scale(data.SourceScaleX, data.SourceScaleY);
                        }
                        else
                        {
                            double density = info.Settings.Density;
                            // Example: density 2, SourceScaleX 3, SourceScaleY 1.5 gives an x
                            // scale of 1.5 and no y scaling, because 1.5 is below the density.
                            if (!CommonUtils.AreEqual(density, data.SourceScaleX, 3) && !CommonUtils.AreEqual(density, data.SourceScaleY, 3))
                            {
                                if (data.SourceScaleX > density)
                                    canvas.Scale(data.SourceScaleX / density, 1);
                                if (data.SourceScaleY > density)
                                    canvas.Scale(1, data.SourceScaleY / density);
                            }
                        }

                        info.Render(canvas, file.GetPage(page.RelativePage));
                    }
                    else
                    {
                        // Document failed to load, show error message
                        string message = StringLoader.Get("MSG_LOAD_TEXT_FILE", file.Path);
                        using SKPaint paint = new SKPaint();
                        paint.TextAlign = SKTextAlign.Center;
                        // Text size grows with display density, at 20 units per density step.
                        paint.TextSize = (float)DisplayConfig.Density * 20;
                        paint.Color = SKColors.White;

                        // Draw a gray background with error text
                        canvas.Clear(Colors.SKColorFromArgb(255, 75, 75, 75));

                        double width = paint.MeasureText(message);
                        double location = 0;
                        // Lines wrap at three quarters of the screen width, and they are centered
                        // on the screen rather than on the bitmap.
                        double maxWidth = manager.ScreenSize.Width * 0.75;
                        if (width > maxWidth)
                        {
                            SKRect size = SkiaExtensions.MeasureSize(paint, message);
                            double padding = size.Height * 1.25;
                            while (width > maxWidth)
                            {
                                // BreakText gives how many characters fit in maxWidth. Each pass
                                // draws that prefix and moves down by 1.25 times the text height.
                                // Example: a message 2.5 times maxWidth draws two full lines here,
                                // and the rest is drawn two paddings below center.
                                int len = (int)paint.BreakText(message, (float)maxWidth);
                                string line = message.Substring(0, len);
                                message = message.Substring(len);
                                SkiaExtensions.DrawText(canvas, line, manager.ScreenSize.Width / 2, manager.ScreenSize.Height / 2 + location, paint);
                                location += padding;
                                width = paint.MeasureText(message);
                            }
                        }
                        SkiaExtensions.DrawText(canvas, message, manager.ScreenSize.Width / 2, manager.ScreenSize.Height / 2 + location, paint);
                    }
                }

                byte[] bmp = bitmap.Bytes;

                BitmapData data1 = BMM.Instance.AddBitmapData(bmp, bitmap.Width, bitmap.Height);
                // The error panel is not rotated, so its text stays upright.
                if (page != null && page.Rotation != 0 && success)
                    data1 = BitmapData.Rotate(data1, page.Rotation);

                if (DisplayConfig.NightMode)
                    BitmapData.Invert(bmp, data1.Width, data1.Height);

                return data1;
            }

            catch (OutOfMemoryException)
            {
                // The engine is told about memory exhaustion. Every other exception is swallowed,
                // and both cases return null.
                manager.OnOutOfMemory();
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
