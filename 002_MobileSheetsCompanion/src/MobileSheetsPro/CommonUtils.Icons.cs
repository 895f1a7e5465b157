/*
 * Draws icons from vector data onto square bitmaps and tints writeable bitmaps in place. GetIcon
 * and GetBitmap both render with Skia, then encode the bitmap to PNG and reload it as an Avalonia
 * image. GetBitmap also recolours the whole shape through a blend filter, while Tint rewrites
 * pixels directly.
 */
using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Material.Icons;
using SkiaSharp;

namespace MobileSheetsPro;

// CommonUtils members that give windows their icon from Material.Icons' path data.
public static partial class CommonUtils
{
    /// <summary>The icon's 24-unit path drawn black on a 48-pixel square.</summary>
    public static WindowIcon GetIcon(MaterialIconKind kind)
    {
        using var bitmap = new SKBitmap(48, 48);
        using (var canvas = new SKCanvas(bitmap))
        using (var path = SKPath.ParseSvgPathData(MaterialIconDataProvider.GetData(kind)))
        using (var paint = new SKPaint { Color = SKColors.Black, IsAntialias = true })
        {
            // Material path data fills a 24-unit box, so doubling it fills the 48-pixel bitmap.
            canvas.Scale(2);
            canvas.DrawPath(path, paint);
        }
        using var data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
        return new WindowIcon(data.AsStream());
    }

    /// <summary>The SVG under ResUri + path drawn size pixels square in the colour given ("#RRGGBB").</summary>
    public static Bitmap GetBitmap(string path, string color, int size)
    {
        var svg = new MsSvg();
        using (var stream = AssetLoader.Open(new Uri(StorageConfig.ResUri + path)))
            svg.Load(stream);
        using var bitmap = new SKBitmap(size, size);
        using (var canvas = new SKCanvas(bitmap))
        using (var paint = new SKPaint { ColorFilter = SKColorFilter.CreateBlendMode(SKColor.Parse(color), SKBlendMode.SrcIn) })
        {
            SKRect bounds = svg.Picture.CullRect;
            // Separate factors stretch the picture's bounds to the square: a 24×24 picture at size
            // 48 scales by 2 each way. The SrcIn filter keeps each drawn pixel's alpha and
            // replaces its colour.
            canvas.Scale(size / bounds.Width, size / bounds.Height);
            canvas.DrawPicture(svg.Picture, paint);
        }
        using var data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
        return new Bitmap(data.AsStream());
    }

    /// <summary>Paints every pixel in the colour (Android int ARGB), keeping its alpha.</summary>
    public static unsafe void Tint(this WriteableBitmap bitmap, int color)
    {
        using ILockedFramebuffer fb = bitmap.Lock();
        SKColor c = Colors.SKColorFromInt(color);
        bool bgra = fb.Format == PixelFormat.Bgra8888;
        for (int y = 0; y < fb.Size.Height; y++)
        {
            // Rows are stepped by RowBytes, which can be wider than Width × 4.
            byte* row = (byte*)fb.Address + y * fb.RowBytes;
            for (int x = 0; x < fb.Size.Width; x++)
            {
                byte* px = row + x * 4;
                int a = px[3];
                // Each channel is scaled by alpha, giving premultiplied values: red at alpha 128
                // gives 255 × 128 / 255 = 128. In BGRA, blue comes first; any other format is
                // treated as red first.
                px[0] = (byte)((bgra ? c.Blue : c.Red) * a / 255);
                px[1] = (byte)(c.Green * a / 255);
                px[2] = (byte)((bgra ? c.Red : c.Blue) * a / 255);
            }
        }
    }
}
