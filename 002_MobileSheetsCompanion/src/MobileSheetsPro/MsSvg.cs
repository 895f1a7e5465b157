/*
 * Pairs an SVG document model with the Skia renderer built from it, and rebuilds the renderer each
 * time the view box or size of the document changes. Any earlier renderer is disposed before a new
 * one replaces it, except in LoadWithFonts. After LoadWithFonts, the object also registers itself
 * as the first typeface provider. It then resolves font families from a cache dictionary keyed by
 * family name plus a style suffix. It can fall back to bundled chord fonts or system fonts, and it
 * caches what it finds.
 */
using MobileSheetsPro;
using SkiaSharp;
using Svg;
using Svg.Model;
using Svg.Skia;
using Svg.Skia.TypefaceProviders;
using System;
using System.Collections.Generic;
using System.IO;

namespace MobileSheetsPro
{
    public class MsSvg : ITypefaceProvider
    {
        public SvgDocument Document { get; set; }
        public Svg.Skia.SKSvg Svg { get; set; }

        /// <summary>
        /// Null until LoadWithFonts. While it is set, RebuildSvg registers this object as a
        /// typeface provider. Keys are a family name followed by "", "Bold", "Italic" or
        /// "BoldItalic".
        /// </summary>
        private Dictionary<string, SKTypeface> _fonts;

        /// <summary>
        /// Neither Load overload clears _fonts, so after an earlier LoadWithFonts a later view box
        /// or size change rebuilds with this provider registered.
        /// </summary>
        public void Load(string path)
        {
            Svg?.Dispose();
            Document = global::Svg.Model.SvgExtensions.Open(path);
            Svg = global::Svg.Skia.SKSvg.CreateFromSvgDocument(Document);
        }

        public void Load(Stream stream)
        {
            Svg?.Dispose();
            Document = global::Svg.Model.SvgExtensions.Open(stream);
            Svg = global::Svg.Skia.SKSvg.CreateFromSvgDocument(Document);
        }

        public void LoadWithFonts(string path, Dictionary<string, SKTypeface> fonts)
        {
            Svg = new global::Svg.Skia.SKSvg();
            // Copying the caller's dictionary keeps the entries cached by FromFamilyName out of
            // the caller's dictionary.
            _fonts = new Dictionary<string, SKTypeface>(fonts);
            // The provider goes in at index 0 before FromSvgDocument builds the picture, so text
            // is resolved here before any other provider.
            Svg.Settings.TypefaceProviders.Insert(0, this);
            Document = global::Svg.Model.SvgExtensions.Open(path);
            Svg.FromSvgDocument(Document);
        }

        public SkiaSharp.SKPicture Picture { get { return Svg.Picture; } }

        public SvgViewBox ViewBox { get { return Document.ViewBox; } }

        /// <summary>
        /// Passing updateSvg as false lets a caller change the view box together with other
        /// settings and rebuild only once. The double arguments are narrowed to float.
        /// </summary>
        public void SetViewBox(double minX, double minY, double width, double height, bool updateSvg = true)
        {
            Document.ViewBox = new SvgViewBox((float)minX, (float)minY, (float)width, (float)height);
            if (updateSvg)
            {
                Svg?.Dispose();
                RebuildSvg();
            }
        }

        /// <summary>
        /// Set document size and update Svg object
        /// </summary>
        /// <param name="value"></param>
        public void SetDocumentWidth(SvgUnitType type, double value)
        {
            Document.Width = new SvgUnit(type, (float)value);
            Svg?.Dispose();
            RebuildSvg();
        }

        /// <summary>
        /// Set document size and update Svg object
        /// </summary>
        /// <param name="value"></param>
        public void SetDocumentHeight(SvgUnitType type, double value)
        {
            Document.Height = new SvgUnit(type, (float)value);
            Svg?.Dispose();
            RebuildSvg();
        }

        public void SetDocumentSize(SvgUnitType type, double width, double height)
        {
            Document.Width = new SvgUnit(type, (float)width);
            Document.Height = new SvgUnit(type, (float)height);
            Svg?.Dispose();
            RebuildSvg();
        }

        /// <summary>
        /// Chooses the same construction path as the last load, based on whether a font dictionary
        /// exists.
        /// </summary>
        private void RebuildSvg()
        {
            if (_fonts == null)
            {
                Svg = global::Svg.Skia.SKSvg.CreateFromSvgDocument(Document);
                return;
            }
            Svg = new global::Svg.Skia.SKSvg();
            Svg.Settings.TypefaceProviders.Insert(0, this);
            Svg.FromSvgDocument(Document);
        }

        public SKTypeface FromFamilyName(string fontFamily, SKFontStyleWeight fontWeight, SKFontStyleWidth fontWidth, SKFontStyleSlant fontStyle)
        {
            // Families are tried in the listed order and are not trimmed, so in "Arial, Serif" the
            // second name is " Serif" with a leading space.
            string[] families = fontFamily.Split(new[] { ',' });

            for (int i = 0; i < families.Length; i++)
            {
                string family = families[i];
                SKTypeface typeface = null;

                // The cache key suffix follows the style. Weights of SemiBold and above count as
                // bold, and only an Italic slant counts as italic, so Oblique is looked up as
                // upright. For example, a bold italic request for "Foo" checks "FooBoldItalic"
                // first.
                if (fontWeight >= SKFontStyleWeight.SemiBold)
                {
                    if (fontStyle == SKFontStyleSlant.Italic)
                    {
                        typeface = _fonts.Get($"{family}BoldItalic");
                        if (typeface != null) { return typeface; }
                    }
                    else
                    {
                        typeface = _fonts.Get($"{family}Bold");
                        if (typeface != null) { return typeface; }
                    }
                }
                else
                {
                    if (fontStyle == SKFontStyleSlant.Italic)
                    {
                        typeface = _fonts.Get($"{family}Italic");
                        if (typeface != null) { return typeface; }
                    }
                    else
                    {
                        typeface = _fonts.Get($"{family}");
                        if (typeface != null) { return typeface; }
                    }
                }

                if (family.Equals("SongText"))
                {
                    // The typeface comes from shared utility code and is not cached here.
                    Typeface? tf = TypefaceUtils.GetFontFamily(3, 0, false);
                    if (tf?.SkTypeFace != null)
                    {
                        return tf.SkTypeFace;
                    }
                }
                else if (family.Equals("ChordText") || family.Equals("ChordLetterText"))
                {
                    // Variables picking the chord font file and the last LoadFontFamily argument.
                    // Bold italic gives "Fonts/chordItalic_eng.ttf" with "Fonts/chordBoldItalic",
                    // bold upright gives chordNormal with chordBold, italic gives chordNormal with
                    // chordItalic, and regular gives chordNormal with "Fonts/chord".
                    string bold = "";
                    string italic = "Normal";
                    if (fontWeight >= SKFontStyleWeight.SemiBold)
                    {
                        bold = fontStyle == SKFontStyleSlant.Italic ? "BoldItalic" : "Bold";
                        italic = fontStyle == SKFontStyleSlant.Italic ? "Italic" : "Normal";
                    }
                    else if (fontStyle == SKFontStyleSlant.Italic)
                    {
                        bold = "Italic";
                        italic = "Normal";
                    }

                    Typeface? tf = TypefaceUtils.LoadFontFamily("Fonts/chord" + italic + "_eng.ttf", "ChordText", "", SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright, $"Fonts/chord{bold}");
                    if (tf?.SkTypeFace != null)
                    {
                        // Storing the result under the same styled keys that the cache check at
                        // the top reads lets later requests with this style skip loading.
                        _fonts["ChordText" + bold] = tf.SkTypeFace;
                        _fonts["ChordLetterText" + bold] = tf.SkTypeFace;
                        _fonts["ChordText" + bold] = tf.SkTypeFace;

                        return tf.SkTypeFace;
                    }
                }
                else if (family.Equals("ChordColoredText"))
                {
                    // Each style combination loads its own bundled chord file and caches the
                    // result under several keys before returning it.
                    if (fontWeight >= SKFontStyleWeight.SemiBold)
                    {
                        if (fontStyle == SKFontStyleSlant.Italic)
                        {
                            Typeface? tf = TypefaceUtils.LoadFontFamily("Fonts/chordBoldItalic_eng.ttf", "ChordText", "", SKFontStyleWeight.Bold, SKFontStyleWidth.Normal, SKFontStyleSlant.Italic, "");
                            if (tf?.SkTypeFace != null)
                            {
                                _fonts["chordColoredTextBold"] = tf.SkTypeFace;
                                _fonts["chordColoredTextBoldItalic"] = tf.SkTypeFace;
                                return tf.SkTypeFace;
                            }
                        }
                        else
                        {
                            Typeface? tf = TypefaceUtils.LoadFontFamily("Fonts/chordBold_eng.ttf", "ChordText", "", SKFontStyleWeight.Bold, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright, "");
                            if (tf?.SkTypeFace != null)
                            {
                                _fonts["chordColoredTextItalic"] = tf.SkTypeFace;
                                _fonts["chordColoredTextBoldItalic"] = tf.SkTypeFace;
                                return tf.SkTypeFace;
                            }
                        }
                    }
                    else
                    {
                        if (fontStyle == SKFontStyleSlant.Italic)
                        {
                            Typeface? tf = TypefaceUtils.LoadFontFamily("Fonts/chordItalic_eng.ttf", "ChordText", "", SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Italic, "");
                            if (tf?.SkTypeFace != null)
                            {
                                _fonts["chordColoredTextBold"] = tf.SkTypeFace;
                                _fonts["chordColoredTextItalic"] = tf.SkTypeFace;
                                return tf.SkTypeFace;
                            }
                        }
                        else
                        {
                            Typeface? tf = TypefaceUtils.LoadFontFamily("Fonts/chordNormal_eng.ttf", "ChordText", "", SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright, "");
                            if (tf?.SkTypeFace != null)
                            {
                                // These two keys match the plain cache lookup, so later upright
                                // regular requests for either family come from the cache.
                                _fonts["ChordColoredText"] = tf.SkTypeFace;
                                _fonts["ChordText"] = tf.SkTypeFace;
                                return tf.SkTypeFace;
                            }
                        }
                    }
                }
                else
                {
                    // Only the bare family name is checked here, so a cached regular face answers
                    // requests for any style.
                    typeface = _fonts.Get($"{family}");
                    if (typeface != null) { return typeface; }

                    try
                    {
                        // A system font that is found is cached under the styled key, so a later
                        // request with the same style is served by the first cache check.
                        SKTypeface tf = SKTypeface.FromFamilyName(family, fontWeight, fontWidth, fontStyle);
                        if (tf != null)
                        {
                            string bold = "";
                            if (fontWeight >= SKFontStyleWeight.SemiBold)
                            {
                                bold = fontStyle == SKFontStyleSlant.Italic ? "BoldItalic" : "Bold";
                            }
                            else if (fontStyle == SKFontStyleSlant.Italic)
                            {
                                bold = "Italic";
                            }

                            _fonts[$"{family}{bold}"] = tf;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

            }
            // Null means no listed family could be resolved by this provider.
            return null;
        }
    }
}
