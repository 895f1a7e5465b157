/*
 * Keeps decoded SkiaSharp bitmaps of one image file, cached by an integer size under a lock on the
 * cache. GetBitmapAsync returns a cached bitmap or falls through to LoadBitmapAsync, which decodes
 * through LoadImmediateBitmap and stores the result; despite the names, every call runs
 * synchronously. RemoveBitmap and Clear dispose cached bitmaps, so callers must stop using a
 * bitmap once it is removed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Avalonia;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using SkiaSharp;

namespace MobileSheetsPro.Annotations;

public class BitmapHolder
{
    /// <summary>
    /// Maps a requested size to its decoded bitmap; every access happens inside lock(_cache).
    /// </summary>
    private SparseArray<SKBitmap> _cache = new();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _path;

    public static volatile int sImmediateLoadCounter = 0;

    public BitmapHolder(string path)
    {
        Path = path;
    }

    public string Path
    {
        get => _path;
        set => _path = value;
    }
    
    public SKBitmap GetBitmapAsync(int size)
    {
        SKBitmap bmp;
        // The lock covers only the lookup; decoding on a miss happens outside it.
        lock (_cache)
        {
            bmp = _cache.Get(size);
        }

        if (bmp == null)
        {
            bmp = LoadBitmapAsync(size);
        }

        return bmp;
    }
    public void RemoveBitmap(int size)
    {
        lock (_cache)
        {
            SKBitmap? bmp = _cache.Get(size);
            bmp?.Dispose();

            _cache.Remove(size);
        }
    }

    public void Clear()
    {
        lock (_cache)
        {
            foreach (SKBitmap b in _cache.Values)
            {
                b.Dispose();
            }

            _cache.Clear();
        }
    }
    
    public SKBitmap LoadBitmapAsync(int size)
    {

            // Size is read as thousandths of the full image: size 500 gives scale 0.5, so a
            // 2000x1000 image comes back as 1000x500.
            double scale = size / 1000.0;

            var bitmap = LoadImmediateBitmap(scale, Path);

            // A null result is not cached, so a failed load is attempted again on the next
            // request.
            if (bitmap != null)
            {
                lock (_cache)
                {
                    _cache[size] = bitmap;
                }
            }

            return bitmap;
    }

    public static SKBitmap? LoadImmediateBitmap(double scale, string filePath)
    {
        try
        {
            if (filePath != null)
            {
                // Paths with this prefix name a bundled asset: the first four characters are
                // dropped, and the asset is copied once into the cache directory and then read
                // from there.
                if (filePath.StartsWith(OLib.a(91430)))
                {

                    string rel = filePath.Substring(4);

                    string destPath = StorageConfig.CacheDir;

                    var outPath = System.IO.Path.Combine(destPath, rel);
                    if (!System.IO.File.Exists(outPath))
                    {
                        using var resStream = AssetLoader.Open(new Uri(StorageConfig.ResUri + OLib.a(91425) + rel));

                        using (var fs = new FileStream(outPath, System.IO.FileMode.OpenOrCreate))
                        {
                            resStream.CopyTo(fs);
                        }
                    }

                    filePath = outPath;
                }
            }
            else return null;

            try
            {
                var resized = scale;
                using (FileStream s = new FileStream(filePath, FileMode.Open))
                {
                    var bmp = SKBitmap.Decode(s);

                    // The casts truncate; with scale 1.0 both sizes match and the decoded bitmap
                    // is returned without resizing.
                    int dpi = (int)(resized * bmp.Width);
                    int dpi2 = (int)(resized * bmp.Height);

                    if (dpi != bmp.Width || dpi2 != bmp.Height)
                    {
                        var scaled = bmp.Resize(new SKImageInfo(dpi, dpi2), SKFilterQuality.High);
                        bmp.Dispose();
                        return scaled;
                    }
                    else return bmp;
                }

            }

            catch (Exception) { }
        }



        catch (Exception)
        {

        }
        // Any failure in copying, opening or decoding ends here and returns null.
        return default(SKBitmap?);
    }

}
