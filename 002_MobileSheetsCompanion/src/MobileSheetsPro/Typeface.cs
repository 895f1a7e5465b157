using System;
using System.Collections.Generic;
using Avalonia.Platform;
using SkiaSharp;

namespace MobileSheetsPro;

/// <summary>
/// A loaded font: the Skia typeface plus where it came from and the style it was asked for.
/// </summary>
public class Typeface
{
    public Typeface(Uri uri, string familyName, SKTypeface typeface, SKFontStyleWeight weight, SKFontStyleWidth width, SKFontStyleSlant slant)
    {
        Uri = uri;
        FamilyName = familyName;
        SkTypeFace = typeface;
        Weight = weight;
        Width = width;
        Slant = slant;
    }

    public Uri Uri { get; }
    public string FamilyName { get; }
    public SKTypeface SkTypeFace { get; private set; }
    public SKFontStyleWeight Weight { get; }
    public SKFontStyleWidth Width { get; }
    public SKFontStyleSlant Slant { get; }

    public void Dispose()
    {
        SkTypeFace?.Dispose();
        SkTypeFace = null;
    }
}

/// <summary>
/// The text font families (0 sans, 1 monospaced, 2 serif, 3 song text) in four styles
/// (0 normal, 1 bold, 2 italic, 3 bold italic). The bundled font files are not shipped, so the
/// families come from the system's fonts; fonts loaded from resources are cached by name.
/// </summary>
public static class TypefaceUtils
{
    private static readonly string[] SystemFamilies = { "DejaVu Sans", "DejaVu Sans Mono", "DejaVu Serif", "DejaVu Sans" };

    private static readonly Dictionary<string, Typeface> _fontMap = new();
    private static readonly object _lock = new();

    public static Typeface GetFontFamily(int family, int style, bool useFallback = false)
    {
        SKFontStyleWeight weight = (style & 1) != 0 ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal;
        SKFontStyleSlant slant = (style & 2) != 0 ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright;
        return GetFontFamily(family, weight, SKFontStyleWidth.Normal, slant);
    }

    public static Typeface GetFontFamily(int family, SKFontStyleWeight weight, SKFontStyleWidth width, SKFontStyleSlant slant)
    {
        if (family < 0 || family >= SystemFamilies.Length)
            family = 0;
        string name = SystemFamilies[family];
        string key = name + "|" + family + "|" + weight + "|" + width + "|" + slant;
        lock (_lock)
        {
            if (!_fontMap.TryGetValue(key, out Typeface tf))
            {
                SKTypeface sk = SKTypeface.FromFamilyName(name, weight, width, slant) ?? SKTypeface.Default;
                tf = new Typeface(null, name, sk, weight, width, slant);
                _fontMap[key] = tf;
            }
            return tf;
        }
    }

    /// <summary>
    /// Loads a font file from the app resources (path under StorageConfig.ResUri), trying the
    /// variant path's file when given; when neither is shipped, the system's font for the style
    /// stands in. Results are cached under the path and style.
    /// </summary>
    public static Typeface LoadFontFamily(string path, string familyName, string displayName, SKFontStyleWeight weight, SKFontStyleWidth width, SKFontStyleSlant slant, string variantPath)
    {
        string key = familyName + path + variantPath + weight + width + slant;
        Typeface tf = FindFontByName(key);
        if (tf != null)
            return tf;

        foreach (string p in new[] { string.IsNullOrEmpty(variantPath) ? null : variantPath + ".ttf", path })
        {
            if (p == null)
                continue;
            try
            {
                Uri uri = new Uri(StorageConfig.ResUri + p);
                using var stream = AssetLoader.Open(uri);
                SKTypeface sk = SKFontManager.Default.CreateTypeface(stream);
                if (sk != null)
                {
                    tf = new Typeface(uri, familyName, sk, weight, width, slant);
                    break;
                }
            }
            catch (Exception)
            {
            }
        }

        tf ??= new Typeface(null, familyName, SKTypeface.FromFamilyName(SystemFamilies[0], weight, width, slant) ?? SKTypeface.Default, weight, width, slant);
        AddFontToMap(key, tf);
        return tf;
    }

    public static Typeface FindFontByName(string name)
    {
        lock (_lock)
        {
            return _fontMap.TryGetValue(name, out Typeface tf) ? tf : null;
        }
    }

    public static void AddFontToMap(string name, Typeface typeface)
    {
        lock (_lock)
        {
            _fontMap[name] = typeface;
        }
    }

    public static void FreeResources()
    {
        lock (_lock)
        {
            foreach (Typeface tf in _fontMap.Values)
                tf.Dispose();
            _fontMap.Clear();
        }
    }
}
