using Avalonia.Media.Imaging;

namespace MobileSheetsPro;

/// <summary>Thumbnails of page images.</summary>
public static class ImageUtils
{
    public const int ThumbnailSize = 200;

    /// <summary>The bitmap scaled to fit the thumbnail size, keeping its proportions.</summary>
    public static Bitmap CreateThumbnailAsync(Bitmap bitmap)
    {
        double scale = Math.Min(1.0, ThumbnailSize / Math.Max(bitmap.Size.Width, bitmap.Size.Height));
        return bitmap.CreateScaledBitmap(new Avalonia.PixelSize(Math.Max(1, (int)(bitmap.PixelSize.Width * scale)), Math.Max(1, (int)(bitmap.PixelSize.Height * scale))));
    }

    /// <summary>Writes the bitmap as a PNG, making its folder.</summary>
    public static Task SaveAsync(this Bitmap bitmap, string path)
    {
        return Task.Run(() =>
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            bitmap.Save(path);
        });
    }
}
