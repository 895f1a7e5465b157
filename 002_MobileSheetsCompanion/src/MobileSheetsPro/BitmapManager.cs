using Avalonia.Controls;
using Avalonia.Media.Imaging;
using MobileSheetsPro.Annotations;
using System.Collections.Generic;
using System.IO;

namespace MobileSheetsPro;

#nullable enable
public class BitmapManager
{
    Dictionary<string, BitmapHolder> paths = [];

    public static BitmapManager? sInstance;
    public static BitmapManager Instance
    {
        // Null until InitializeSingleton runs and again after FreeSingleton.
        get => sInstance;
    }

    public static void InitializeSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new BitmapManager();
        }
    }

    public static void FreeSingleton()
    {
        sInstance?.Cleanup();
        sInstance = null;
    }

    public void Cleanup()
    {
        ClearBitmaps();
    }

    /// <summary>
    /// Holders stay in the dictionary, so later lookups reuse them.
    /// </summary>
    public void ClearBitmaps()
    {
        foreach (var value in paths.Values)
        {
            value.Clear();
        }
    }

    /// <summary>
    /// Retrieves a copy of the bitmap at the specified path and size.
    /// </summary>
    /// <param name="path">Path to the image file.</param>
    /// <param name="size">Size of the image.</param>
    /// <returns>Returns a copy of the bitmap or null if it is not available</returns>
    public SkiaSharp.SKBitmap? GetBitmapAsync(string path, int size)
    {
        BitmapHolder? holder = GetBitmapHolder(path);

        // Size is converted to inches at 12 per inch and scaled by 1000, truncated. Size 24 gives
        // 2000, the same key as scale 2.0; size 13 gives 1083.
        float inches = size / 12f;
        var skBitmap = holder?.GetBitmapAsync((int)(inches * 1000f));

        // Callers get their own copy, so the holder's cached bitmap stays in place.
        return skBitmap?.Copy();
    }

    /// <summary>
    /// Retrieves a copy of the bitmap scaled to the specified scale factor.
    /// </summary>
    /// <param name="path">Path to the image file.</param>
    /// <param name="scale">Scale factor to use. ie 2.0 = twice as large.</param>
    /// <returns>Returns a copy of the bitmap or null if it is not available</returns>
    public SkiaSharp.SKBitmap? GetBitmapAsync(string path, double scale)
    {
        BitmapHolder? holder = GetBitmapHolder(path);

        var skBitmap = holder?.GetBitmapAsync((int)(scale * 1000));
        return skBitmap?.Copy();
    }

    public void RemoveBitmap(string path)
    {
        paths.Remove(path);
    }

    public BitmapHolder? GetBitmapHolder(string path)
    {
        BitmapHolder? holder = paths.Get(path);

        if (holder == null)
        {
            holder = new BitmapHolder(path);
            // Every path gets a holder on first request, even one never cached before.
            paths[path] = holder;
        }

        return holder;
    }
}
