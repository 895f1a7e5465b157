/*
 * Holds one span of text parsed from Pango markup, converts its string attribute values into typed
 * formatting fields, and measures and draws the text with SkiaSharp. Setters record changes in
 * flags and clear cached sizes; SetupPaint, which the measuring and drawing methods call first,
 * then clones the caller's paint when needed, resolves typeface and size, and applies color. When
 * the chosen typeface lacks some glyphs, SetupPaint splits the text into runs with fallback
 * typefaces, or one shaped run for right-to-left text, which the width, height and render methods
 * walk. Drawing relies on GetWidth having stored each run's width.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using SkiaSharp;
using SkiaSharp.HarfBuzz;

namespace MobileSheetsPro
{
	/// <summary>
	/// Represents a span of text (&lt;span foreground="#000000"&gt;) with additional formatting options from the Pango Markup language.
	/// </summary>
	public class PangoSpan
	{
		/// <summary>
		/// Pango measures sizes in 1/1024 of a point; the parsers below divide by the literal 1024
		/// for the same conversion.
		/// </summary>
		private const double PangoScale = 1024f;
		/// <summary>
		/// The span's own paint, cloned from the caller's paint in SetupPaint once a style, color
		/// or size change is recorded; while it is null the measuring and drawing methods use the
		/// caller's paint instead.
		/// </summary>
		public SKPaint Paint { get => _paint; set => _paint = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private SKPaint _paint;
		/// <summary>
		/// Decoration paints are created on demand by the matching setters or color setters and
		/// disposed by Cleanup; CloneSpan clones each so two spans never hold the same paint
		/// object.
		/// </summary>
		private SKPaint _backgroundPaint, _underlinePaint, _overlinePaint, _strikethroughPaint;
		private string _fontFamily;
		/// <summary>
		/// Resolved typeface for the family, weight, stretch and slant; the style setters null it
		/// and SetupPaint fills it again. CloneSpan shares this object between the copies.
		/// </summary>
		private Typeface _typeface;
		/// <summary>
		/// _fontSize is an absolute pixel size already multiplied by density, 0 meaning the
		/// caller's text size is kept; _fontSizeMultiplier, 0 meaning none, is applied on top of
		/// either. Example: _fontSize 24 and multiplier 1.25 give a text size of 30.
		/// </summary>
		private double _fontSize, _fontSizeMultiplier;
		public bool AllCaps { get => _allCaps; set => _allCaps = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _allCaps;
		/// <summary>
		/// NotSet means inherit: GetFontStyleWeight then gives bold only when the caller's typeface
		/// is bold.
		/// </summary>
		private Weight _weight = Weight.NotSet;
		/// <summary>
		/// Numeric weight taken from a number in SetWeightStr or SetFont, stored with _weight set
		/// to Normal; assigning TextWeight clears it to 0.
		/// </summary>
		private int _customWeight = 0;
		private Style _style = Style.NotSet;
		private double _letterSpacing;
		private Stretch _stretch = Stretch.Normal;
		public string FontFeatures { get => _fontFeatures; set => _fontFeatures = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _fontFeatures;
		/// <summary>
		/// Colors are packed ints and alpha values are held on a 0 to 255 scale; for all four
		/// fields 0 means unset.
		/// </summary>
		private int _color, _alpha, _background, _backgroundAlpha;
		public enum Weight
		{
			/// <summary>
			/// Not set
			/// </summary>
			NotSet,
			/// <summary>
			/// Thin
			/// </summary>
			Thin,
			/// <summary>
			/// Ultralight
			/// </summary>
			Ultralight,
			/// <summary>
			/// Light
			/// </summary>
			Light,
			/// <summary>
			/// Normal
			/// </summary>
			Normal,
			/// <summary>
			/// Medium
			/// </summary>
			Medium,
			/// <summary>
			/// Semibold
			/// </summary>
			Semibold,
			/// <summary>
			/// Bold
			/// </summary>
			Bold,
			/// <summary>
			/// Ultrabold
			/// </summary>
			Ultrabold,
			/// <summary>
			/// Black
			/// </summary>
			Black
		};

		public enum Style
		{
			/// <summary>
			/// Not set
			/// </summary>
			NotSet,
			/// <summary>
			/// Normal
			/// </summary>
			Normal,
			/// <summary>
			/// Oblique
			/// </summary>
			Oblique,
			/// <summary>
			/// Italic
			/// </summary>
			Italic
		};

		public enum Stretch
		{
			/// <summary>
			/// Ultracondensed
			/// </summary>
			Ultracondensed,
			/// <summary>
			/// Extracondensed
			/// </summary>
			Extracondensed,
			/// <summary>
			/// Condensed
			/// </summary>
			Condensed,
			/// <summary>
			/// Semicondensed
			/// </summary>
			Semicondensed,
			/// <summary>
			/// Normal
			/// </summary>
			Normal,
			/// <summary>
			/// Semiexpanded
			/// </summary>
			Semiexpanded,
			/// <summary>
			/// Expanded
			/// </summary>
			Expanded,
			/// <summary>
			/// Extraexpanded
			/// </summary>
			ExtraExpanded,
			/// <summary>
			/// Ultraexpanded
			/// </summary>
			UltraExpanded
		};

		public enum Underline
		{
			/// <summary>
			/// No underline
			/// </summary>
			None,
			/// <summary>
			/// Single
			/// </summary>
			Single,
			/// <summary>
			/// Double
			/// </summary>
			Double,
			/// <summary>
			/// Low
			/// </summary>
			Low,
			/// <summary>
			/// Error
			/// </summary>
			Error
		}

		public enum TextTransform
		{
			/// <summary>
			/// Normal
			/// </summary>
			None,
			/// <summary>
			/// Lower
			/// </summary>
			Lowercase,
			/// <summary>
			/// Upper
			/// </summary>
			Uppercase,
			/// <summary>
			/// Capitalize
			/// </summary>
			Capitalize
		}

		/// <summary>
		/// The multiplier fields are fractions of the text size, turned into pixels by
		/// GetTotalOffset; the plain fields are already pixels.
		/// </summary>
		private double _verticalOffsetMultiplier, _baselineShift, _baselineShiftMultiplier;
		private int _underlineColor;
		/// <summary>
		/// Underline.None is 0, so the height and drawing code test _underline != 0 for any
		/// underline style.
		/// </summary>
		private Underline _underline = Underline.None;

		private bool _overline;
		private int _overlineColor;
		private double _verticalOffset;
		private TextTransform _transform = TextTransform.None;

		private bool _strikethrough;
		private int _strikethroughColor;
		public bool NotBreakable { get => _notBreakable; set => _notBreakable = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _notBreakable;

		private string _text;
		private string _renderText;
		/// <summary>
		/// _paintChanged asks SetupPaint to re-clone the caller's paint; _typefaceChanged also asks
		/// it to resolve typeface and text size again. InvalidateTypeface sets both.
		/// </summary>
		private bool _paintChanged, _typefaceChanged;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _inChord;

		/// <summary>
		/// Set if this span is within chord tags
		/// </summary>
		public bool InChord { get => _inChord; set => _inChord = value; }

		/// <summary>
		/// Held weakly so the span does not keep the caller's paint alive; SetupPaint compares its
		/// target with the paint passed in to decide whether setup can be skipped.
		/// </summary>
		private WeakReference<SKPaint> _lastPaint = null;
		/// <summary>
		/// Caller's text size at the last setup; a different size forces setup to run again even
		/// with the same paint object.
		/// </summary>
		private double _lastTextSize;
		private string _lastFontKey;
		/// <summary>
		/// HarfBuzz shaper for a shaped run; the measuring and drawing code rebuild it whenever a
		/// run's typeface is a different object.
		/// </summary>
		private SKShaper _shaper;
		/// <summary>
		/// Set when the active typeface lacks a glyph for some character of _text; it makes
		/// SetupPaint build _runs.
		/// </summary>
		private bool _needsFallback;
		/// <summary>
		/// Null when one typeface covers all the text; otherwise consecutive pieces of the text,
		/// each with the typeface that draws it.
		/// </summary>
		private List<TextRun> _runs;
		/// <summary>
		/// Device density; point sizes and pixel-unit values from markup are multiplied by it.
		/// </summary>
		protected double _density;

		public string Url { get => _url; set => _url = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _url = null;

		/// <summary>
		/// Bounds set by GetHeight from the measured text rectangle; Bottom is Top plus the text
		/// height, and the render methods use Top and Bottom to place the background and the
		/// strikethrough.
		/// </summary>
		public double Left { get => _left; protected set => _left = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _left = 0;
		public double Top { get => _top; protected set => _top = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _top = 0;
		public double Right { get => _right; protected set => _right = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _right = 0;
		public double Bottom { get => _bottom; protected set => _bottom = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _bottom = 0;
		/// <summary>
		/// _textHeight is the text height before the underline and overline padding that GetHeight
		/// adds into _height.
		/// </summary>
		private double _width, _height, _textHeight;
		/// <summary>
		/// True until SetupPaint completes a full pass; Invalidate sets it again.
		/// </summary>
		private bool _needsSetup = true;

		/// <summary>
		/// Raised by SetUnderlineStr whenever an underline attribute was parsed, even one naming no
		/// known style; IsSimpleText treats the span as not simple when it is set.
		/// </summary>
		public bool UnderlineSet { get => _underlineSet; set => _underlineSet = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _underlineSet = false;

		/// <summary>
		/// When true GetHeight uses the measured bounds height; when false it scales the paint's
		/// font spacing by a fixed factor.
		/// </summary>
		public bool UseNewHeightMeasurement { get => _useNewHeightMeasurement; set => _useNewHeightMeasurement = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _useNewHeightMeasurement = true;

		/// <summary>
		/// Ratio between adjacent relative sizes in GetFontSizeMultiplier: one step larger scales
		/// by 1/0.8 = 1.25, one step smaller by 0.8.
		/// </summary>
		private static double _fontScaleStep = 0.8f;

		// Markup element and attribute names read by PangoParser (Pango's markup names).
		public const string ELEM_STRIKETHROUGH = "strikethrough";
		public const string ATTR_FONT = "font";
		public const string ATTR_FONTFAMILY = "font_family";
		public const string ATTR_SIZE = "size";
		public const string ATTR_FONTSIZE = "font_size";
		public const string ATTR_FONTSTYLE = "font_style";
		public const string ATTR_FONTWEIGHT = "font_weight";
		public const string ATTR_WEIGHT = "weight";
		public const string ATTR_FONTVARIANT = "font_variant";
		public const string ATTR_FONTSTRETCH = "font_stretch";
		public const string ATTR_STRETCH = "stretch";
		public const string ATTR_FONTFEATURES = "font_features";
		public const string ATTR_FONTCOLOR = "foreground";
		public const string ATTR_FGCOLOR = "fgcolor";
		public const string ATTR_COLOR = "color";
		public const string ATTR_BGCOLOR = "bgcolor";
		public const string ATTR_BACKGROUND = "background";
		public const string ATTR_ALPHA = "alpha";
		public const string ATTR_FGALPHA = "fgalpha";
		public const string ATTR_BGALPHA = "bgalpha";
		public const string ATTR_BACKGROUND_ALPHA = "background_alpha";
		public const string ATTR_UNDERLINE = "underline";
		public const string ATTR_UNDERLINE_COLOR = "underline_color";
		public const string ATTR_OVERLINE = "overline";
		public const string ATTR_OVERLINE_COLOR = "overline_color";
		public const string ATTR_RISE = "rise";
		public const string ATTR_RISE_MOD = "baseline_shift";
		public const string ATTR_SCALE = "font_scale";
		public const string ATTR_STRIKETHROUGH_COLOR = "strikethrough_color";
		public const string ATTR_LETTER_SPACING = "letter_spacing";
		public const string ATTR_NOT_BREAKABLE = "not_breakable";
		public const string ATTR_TRANSFORM = "text_transform";
		public const string ATTR_URL = "url";
		public const string TRUE = "true";
		public const string TRUE_NUM = "1";
		public const string FALSE_NUM = "0";
		public const string MonospaceDefaultFont = "monospace";
		// Pango's relative size names and the rise of a scaled span. GetFontSizeMultiplier's names
		// are hidden strings, so these give the multiplier 1 there.
		public const string BigFactor = "larger";
		public const string SmallFactor = "smaller";
		public const string LargeFactor = "30%";
		public const string NormalFactor = "0%";

		/// <summary>
		/// Maps keyword values to Style, Weight or Stretch enum values; callers test the type of
		/// the returned object to know which attribute it sets, and several keys share a value. It
		/// uses the default comparer, so lookups are case-sensitive: SetFont lowercases a token
		/// before its main lookup here, while SetWeightStr, SetStyleStr and SetStretchStr pass
		/// their value unchanged.
		/// </summary>
		private static Dictionary<string, object> _attributeValues = new Dictionary<string, object>() {
																{ j.a(41509), Style.Normal },
																{ j.a(41692), Style.Normal },
																{ j.a(41686), Style.Oblique },
																{ j.a(41678), Style.Italic },
																{ j.a(41671), Weight.Thin },
																{ j.a(41666), Weight.Ultralight },
																{ j.a(41718), Weight.Ultralight },
																{ j.a(41706), Weight.Light },
																{ j.a(41700), Weight.Light },
																{ j.a(41625), Weight.Light },
																{ j.a(41614), Weight.Light },
																{ j.a(41609), Weight.Normal },
																{ j.a(41601), Weight.Medium },
																{ j.a(41658), Weight.Semibold },
																{ j.a(41648), Weight.Semibold },
																{ j.a(41638), Weight.Bold },
																{ j.a(41633), Weight.Ultrabold },
																{ j.a(41814), Weight.Ultrabold },
																{ j.a(41803), Weight.Black },
																{ j.a(41797), Weight.Black },
																{ j.a(41855), Weight.Black },
																{ j.a(41843), Weight.Black },
																{ j.a(41831), Stretch.Ultracondensed },
																{ j.a(41751), Stretch.Extracondensed },
																{ j.a(41735), Stretch.Condensed },
																{ j.a(41789), Stretch.Semicondensed },
																{ j.a(41774), Stretch.Semiexpanded },
																{ j.a(41760), Stretch.Expanded },
																{ j.a(41943), Stretch.ExtraExpanded },
																{ j.a(41928), Stretch.UltraExpanded }
															};

		/// <summary>
		/// Family names, matched ignoring case, to the index TypefaceUtils.GetFontFamily takes;
		/// several names share an index. Names missing here go through the bundled-font branches of
		/// GetTypeface.
		/// </summary>
		private static Dictionary<string, int> _fontFamilyIndices = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase) {
																{ j.a(41977), 0 },
																{ j.a(41970), 2 },
																{ j.a(41876), 2 },
																{ j.a(41865), 1 },
																{ j.a(41919), 3 },
																{ j.a(41706), 4 },
																{ j.a(41913), 4 },
																{ j.a(41735), 5 },
																{ j.a(41896), 5 },
																{ j.a(89171), 6 },
																{ j.a(89155), 6 },
																{ j.a(41671), 7 },
																{ j.a(89192), 7 },
																{ j.a(41601), 8 },
																{ j.a(89112), 8 },
																{ j.a(41797), 9 },
																{ j.a(89094), 9 }
															};
		/// <summary>
		/// Words, matched ignoring case, that SetFont treats as the end of the family name even
		/// when they are not style values; only presence is checked, as every value is true.
		/// </summary>
		private static Dictionary<string, bool> _fontKeywords = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase) {
																{ j.a(41509), true },
																{ j.a(41692), true },
																{ j.a(41686), true },
																{ j.a(41678), true },
																{ j.a(89141), true },
																{ j.a(89130), true },
																{ j.a(89307), true },
																{ j.a(89295), true },
																{ j.a(89343), true },
																{ j.a(89335), true },
																{ j.a(89324), true },
																{ j.a(89312), true },
																{ j.a(89242), true },
																{ j.a(89230), true },
																{ j.a(89224), true },
																{ j.a(89275), true },
																{ j.a(89270), true },
																{ j.a(89256), true },
																{ j.a(89251), true },
																{ j.a(89434), true },
																{ j.a(89426), true },
																{ j.a(89420), true },
																{ j.a(41601), true },
																{ j.a(89412), true },
																{ j.a(89470), true },
																{ j.a(89463), true },
																{ j.a(89455), true }
															};

		/// <summary>
		/// Used by CreateNewInstance for clones; the text stays null until assigned.
		/// </summary>
		public PangoSpan( double density )
		{
			_density = density;
		}

		/// <summary>
		/// Marks the new span dirty so its text counts as changed.
		/// </summary>
		public PangoSpan( string text, bool useNewHeightMeasurement, double density )
		{
			_text = text;
			_density = density;
			UseNewHeightMeasurement = useNewHeightMeasurement;
			IsDirty = true;
		}

		/// <summary>
		/// Releases the native paints and shaper if Cleanup was not called first.
		/// </summary>
		~PangoSpan()
		{
			Cleanup();
		}

		/// <summary>
		/// Disposes and nulls each owned paint and the shaper, so a second call finds nothing left
		/// to release. The run list is only cleared; the typefaces its runs held are not disposed
		/// here.
		/// </summary>
		public void Cleanup()
		{
			_runs?.Clear();
			Paint?.Dispose();
			Paint = null;
			_backgroundPaint?.Dispose();
			_backgroundPaint = null;
			_underlinePaint?.Dispose();
			_underlinePaint = null;
			_overlinePaint?.Dispose();
			_overlinePaint = null;
			_strikethroughPaint?.Dispose();
			_strikethroughPaint = null;
			_shaper?.Dispose();
			_shaper = null;
		}

		/// <summary>
		/// Scans _text in order and returns the system typeface matched to the first character
		/// TextUtils.IsRtl accepts; with no such character it drops the shaper and returns null.
		/// SetupPaint takes a non-null result as the signal to shape the whole text as one run.
		/// </summary>
		private SKTypeface GetRtlTypeface( string text, SKTypeface typeface )
		{
			int length = text.Length;
			for( int index = 0; index < length; index++ )
			{
				char character = text[index];
				if( TextUtils.IsRtl( character ) )
					return SKFontManager.Default.MatchCharacter( character );
			}

			_shaper?.Dispose();
			_shaper = null;
			return null;
		}

		/// <summary>
		/// Subclasses override this so CloneSpan produces an instance of their own type before the
		/// fields are copied.
		/// </summary>
		protected virtual PangoSpan CreateNewInstance()
		{
			return new PangoSpan( _density );
		}

		/// <summary>
		/// Copies formatting and text into a new span; paints are cloned so each span disposes its
		/// own, while the resolved typeface object is shared. Runs, shaper and cached sizes are not
		/// copied and _needsSetup starts true in the new span, so its first SetupPaint rebuilds
		/// runs; with _needsFallback copied as true and _runs null, the early-return test there
		/// fails as well.
		/// </summary>
		public virtual PangoSpan CloneSpan()
		{
			var newSpan = CreateNewInstance();

			newSpan.Paint = Paint?.Clone();
			newSpan._backgroundPaint = _backgroundPaint?.Clone();
			newSpan._underlinePaint = _underlinePaint?.Clone();
			newSpan._overlinePaint = _overlinePaint?.Clone();
			newSpan._strikethroughPaint = _strikethroughPaint?.Clone();
			newSpan._weight = _weight;
			newSpan._customWeight = _customWeight;
			newSpan._style = _style;
			newSpan._fontFamily = _fontFamily;
			newSpan._typeface = _typeface;
			newSpan._fontSize = _fontSize;
			newSpan._fontSizeMultiplier = _fontSizeMultiplier;
			newSpan.AllCaps = AllCaps;
			newSpan._letterSpacing = _letterSpacing;
			newSpan._stretch = _stretch;
			newSpan.FontFeatures = FontFeatures;
			newSpan._color = _color;
			newSpan._alpha = _alpha;
			newSpan._background = _background;
			newSpan._backgroundAlpha = _backgroundAlpha;
			newSpan._underline = _underline;
			newSpan.UnderlineSet = UnderlineSet;
			newSpan._underlineColor = _underlineColor;
			newSpan._overline = _overline;
			newSpan._overlineColor = _overlineColor;
			newSpan._verticalOffset = _verticalOffset;
			newSpan._verticalOffsetMultiplier = _verticalOffsetMultiplier;
			newSpan._baselineShift = _baselineShift;
			newSpan._baselineShiftMultiplier = _baselineShiftMultiplier;
			newSpan._strikethrough = _strikethrough;
			newSpan._strikethroughColor = _strikethroughColor;
			newSpan._transform = _transform;
			newSpan.NotBreakable = NotBreakable;
			newSpan._text = _text;
			newSpan._shaper = null;
			newSpan.IsDirty = IsDirty;
			newSpan.Url = Url;
			newSpan._renderText = _renderText;
			newSpan._paintChanged = _paintChanged;
			newSpan._typefaceChanged = _typefaceChanged;
			newSpan._needsFallback = _needsFallback;
			newSpan.UseNewHeightMeasurement = UseNewHeightMeasurement;
			// The weak reference is rebuilt only when the original paint is still alive, so the
			// clone never points at a collected paint.
			SKPaint paint = null;
			_lastPaint?.TryGetTarget( out paint );
			newSpan._lastPaint = paint != null ? new WeakReference<SKPaint>( paint ) : null;
			return newSpan;
		}

		/// <summary>
		/// Resolves a family name to a Typeface wrapper: names in _fontFamilyIndices go to
		/// TypefaceUtils.GetFontFamily by index, six fixed names load a bundled font asset for the
		/// requested style, and any other name or any load failure falls back to index 0.
		/// </summary>
		private Typeface GetTypeface( string name, SKFontStyleWeight weight, SKFontStyleWidth width, SKFontStyleSlant slant )
		{
			int index = -1;
			if( !_fontFamilyIndices.TryGetValue( name, out index ) )
			{
				string tempFontPath = "";
				string fontFamilyName = "";
				// Any weight above Normal picks the bold asset, so Medium (500) and SemiBold (600)
				// both do; only the Italic slant picks the italic asset, Oblique does not.
				bool isBold = weight > SKFontStyleWeight.Normal;
				bool isItalic = slant == SKFontStyleSlant.Italic;

				// Each branch builds the asset file name and the family name by appending style
				// suffixes to a base name; the family name gets a separator only when a style
				// suffix follows.
				if( name.EqualsIgnoreCase( j.a(42515) ) )
				{
					tempFontPath = j.a(42683) + ( isBold ? j.a(42681) : "" ) + ( isItalic ? j.a(42679) : "" );
					fontFamilyName = j.a(42677) + ( isBold || isItalic ? j.a(42661) : "" ) + ( isBold ? j.a(42659) : "" ) + ( isItalic ? j.a(42846) : "" );
				}
				else if( name.EqualsIgnoreCase( j.a(42839) ) )
				{
					tempFontPath = j.a(42833) + ( isBold ? j.a(42681) : "" ) + ( isItalic ? j.a(42679) : "" );
					fontFamilyName = j.a(42831) + ( isBold || isItalic ? j.a(42661) : "" ) + ( isBold ? j.a(42659) : "" ) + ( isItalic ? j.a(42846) : "" );
				}
				else if( name.EqualsIgnoreCase( j.a(42825) ) )
				{
					tempFontPath = j.a(42817);
					fontFamilyName = j.a(42878) + ( isBold || isItalic ? j.a(42661) : "" ) + ( isBold ? j.a(42659) : "" ) + ( isItalic ? j.a(42846) : "" );

					// This family has one combined bold-italic suffix rather than the bold and
					// italic suffixes joined together.
					if( isBold && isItalic )
						tempFontPath += j.a(42870);
					else if( isBold )
						tempFontPath += j.a(42681);
					else if( isItalic )
						tempFontPath += j.a(42679);
				}
				else if( name.EqualsIgnoreCase( j.a(42868) ) )
				{
					fontFamilyName = j.a(42859) + ( isBold || isItalic ? j.a(42661) : "" ) + ( isBold ? j.a(42659) : "" ) + ( isItalic ? j.a(42846) : "" );
					// For this family the bold-italic case uses the base asset name with no
					// suffix.
					if( isBold && isItalic )
						tempFontPath = j.a(42850);
					else
						tempFontPath = j.a(42850) + ( isBold ? j.a(42681) : "" ) + ( isItalic ? j.a(42679) : "" );
				}
				else if( name.EqualsIgnoreCase( j.a(42848) ) )
				{
					tempFontPath = j.a(42776);
					fontFamilyName = j.a(42774) + ( isBold || isItalic ? j.a(42661) : "" ) + ( isBold ? j.a(42659) : "" ) + ( isItalic ? j.a(42846) : "" );
					if( isBold && isItalic )
						tempFontPath += j.a(42870);
					else if( isBold )
						tempFontPath += j.a(42681);
					else if( isItalic )
						tempFontPath += j.a(42679);
				}
				else if( name.EqualsIgnoreCase( j.a(42766) ) )
				{
					tempFontPath = j.a(42766) + ( isBold ? j.a(42681) : "" ) + ( isItalic ? j.a(42679) : "" );
					fontFamilyName = j.a(42758) + ( isBold || isItalic ? j.a(42661) : "" ) + ( isBold ? j.a(42659) : "" ) + ( isItalic ? j.a(42846) : "" );
				}

				// An empty path means no bundled branch matched, which skips loading and falls
				// through to index 0.
				if( tempFontPath.Length > 0 )
				{
					try
					{
						// The cache key joins family name, asset path, weight, width and slant, so
						// each style variant of a bundled font is loaded once and later found by
						// FindFontByName.
						string tempFamilyName = fontFamilyName + tempFontPath + j.a(42661) + weight.ToString() + j.a(42661) + width.ToString() + j.a(42661) + slant.ToString();
						Typeface existingTypeface = TypefaceUtils.FindFontByName( tempFamilyName );
						if( existingTypeface != null )
						{
							return existingTypeface;
						}

						// Assets live under StorageConfig.ResUri; the stream from the Avalonia
						// asset loader is closed once Skia has created the typeface from it.
						string tempUriStr = StorageConfig.ResUri + j.a(42814) + tempFontPath;
						// Family names with this prefix are cut down to the prefix for the
						// wrapper, while the cache key above keeps the full name.
						if( fontFamilyName.StartsWith( j.a(42789) ) )
						{
							fontFamilyName = j.a(42789);
						}

						SKTypeface tempTypeface = null;
						Uri tempUri = new Uri( tempUriStr );
						using( var stream = Avalonia.Platform.AssetLoader.Open( tempUri ) )
						{
							tempTypeface = SKFontManager.Default.CreateTypeface( stream );
						}
						var typeface = tempTypeface;

						//SKFontManager.Default.MatchFamily returns SKTypeface.Default on Windows, causing all fonts to render as the same font.
						if( OperatingSystem.IsWindows() )
						{
							// Asks Skia for the closest face in the requested style; a
							// default-typeface result keeps the loaded face, and a different face
							// replaces it and the loaded one is disposed.
							typeface = SKFontManager.Default.MatchTypeface( tempTypeface, new SKFontStyle( weight, width, slant ) );
							if( typeface == SKTypeface.Default )
							{
								typeface = tempTypeface;
							}
							else if( typeface != tempTypeface )
							{
								tempTypeface.Dispose();
							}
						}

						var tempTypefaceItem = new Typeface( tempUri, fontFamilyName, typeface, weight, width, slant );
						TypefaceUtils.AddFontToMap( tempFamilyName, tempTypefaceItem );
						// Records the cache key of the last bundled font this span loaded.
						_lastFontKey = tempFamilyName;
						return tempTypefaceItem;
					}
					catch( Exception ex )
					{}
				}

				// Reached for an unmatched name or after any exception while loading the asset.
				return TypefaceUtils.GetFontFamily( 0, weight, width, slant );
			}

			return TypefaceUtils.GetFontFamily( index, weight, width, slant );
		}

		/// <summary>
		/// Parses a Pango font description made of a family followed by style words and a size.
		/// Tokens come from splitting on two separators; leading tokens that are neither numbers
		/// nor known keywords are joined, with nothing between them, into the family name. The
		/// first other token ends the name and may set FontFamily, and it and every later token are
		/// then matched as a style, weight or stretch keyword, a relative size word, or a size.
		/// </summary>
		public void SetFont( string fontDesc )
		{
			string[] spans = fontDesc.Split( j.a(42985), StringSplitOptions.RemoveEmptyEntries );
			bool found = false;
			bool foundSize = false;
			StringBuilder fontNameBuilder = new StringBuilder();
			foreach( string span in spans )
			{
				string[] items = span.Split( j.a(42983), StringSplitOptions.RemoveEmptyEntries );
				foreach( string item in items )
				{
					if( !found )
					{
						// SafeParseInt returns the -999 sentinel for a non-number, so a token
						// joins the name only if it is not numeric, does not start with the marker
						// tested next, and is in neither keyword table.
						if( CommonUtils.SafeParseInt( item.Replace( j.a(42981), "" ), -999 ) == -999 )
						{
							if( !item.StartsWith( j.a(42979) ) )
							{
								object result = null;
								bool result2 = false;
								if( !_attributeValues.TryGetValue( item, out result ) && !_fontKeywords.TryGetValue( item, out result2 ) )
								{
									fontNameBuilder.Append( item );
									continue;
								}
							}
						}

						// The name is complete from here on; this block runs once, on the first
						// token that is not part of the name.
						found = true;

						if( fontNameBuilder.Length > 0 )
						{
							string tempStr = fontNameBuilder.ToString();
							Typeface typeface = GetTypeface( tempStr, SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright );
							Typeface defaultFamily = TypefaceUtils.GetFontFamily( 0, 0 );

							// FontFamily is set unless the name resolved to the same object that
							// TypefaceUtils.GetFontFamily(0, 0) returns and also equals one fixed
							// name.
							if( typeface != null && (typeface != defaultFamily || !tempStr.Equals( j.a(42976) )) )
							{
								FontFamily = tempStr;
							}
						}
					}

					// Lowercasing lets the case-sensitive keyword table match tokens written in
					// any case.
					string subItem = item.ToLower();
					object tempObj = _attributeValues.Get( subItem );
					if( tempObj == null )
					{
						// Once an absolute size is taken, further non-keyword tokens are skipped,
						// so a description with two sizes keeps the first.
						if( foundSize )
							continue;

						if( subItem.Contains( j.a(42905) ) )
							subItem = subItem.Replace( j.a(42905), "" );

						subItem = subItem.Replace( j.a(42902), "" );

						if( subItem.Contains( j.a(42981) ) )
						{
							// A token carrying this marker is divided by 100 to give the size, so
							// 1200 gives 12; this path applies no density scaling.
							double pangoSize = CommonUtils.SafeParseDouble( subItem.Replace( j.a(42981), "" ), -999 );
							if( pangoSize > 0 )
							{
								FontSize = pangoSize / 100;
								foundSize = true;
								continue;
							}
						}

						// Relative size words multiply into FontSizeMultiplier, so two such words
						// compound: one step smaller twice gives 0.8 × 0.8 = 0.64.
						if( subItem == j.a(41053) || subItem == j.a(42899) || subItem == j.a(42890) || subItem == j.a(42881)
							|| subItem == j.a(42937) || subItem == j.a(42929) || subItem == j.a(42921) || subItem == j.a(42915) )
						{
							if( FontSizeMultiplier > 0 )
								FontSizeMultiplier = FontSizeMultiplier * GetFontSizeMultiplier( subItem );
							else
								FontSizeMultiplier = GetFontSizeMultiplier( subItem );
							continue;
						}

						// A plain number is a size scaled by density: 12 with density 2 gives
						// FontSize 24. Zero, negative or unparseable tokens are ignored.
						double num = CommonUtils.SafeParseDouble( subItem, -999 );
						if( num > 0 )
						{
							num = num * _density;
							FontSize = num;
							foundSize = true;
							continue;
						}
					}
					else if( tempObj is Style )
							TextStyle = (Style)tempObj;
						else if( tempObj is Weight )
							TextWeight = (Weight)tempObj;
						else if( tempObj is Stretch )
							TextStretch = (Stretch)tempObj;
						else if( !subItem.StartsWith( j.a(42979) ) )
						{
							subItem = subItem.Substring( 2 ).Replace( j.a(41046), "" );
							if( subItem.StartsWith( j.a(41044) ) )
							{
								subItem = subItem.Substring( j.a(41044).Length );
								int color = CommonUtils.SafeParseInt( subItem, -999 );
								if( color > 0 )
								{
									_customWeight = color;
									_weight = Weight.Normal;
									_typeface = null;
									InvalidateTypeface();
									Invalidate();
								}
							}
						}
				}
			}
		}

		/// <summary>
		/// Setting a different value drops the cached transformed text and cached sizes; setting an
		/// equal value does nothing. The getter never returns null.
		/// </summary>
		public string Text
		{
			get
			{
				return _text ?? "";
			}
			set
			{
				if( !string.Equals( _text, value ) )
				{
					_text = value;
					_renderText = null;
					IsDirty = true;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Set to true by the text constructor, Text and AddText; CloneSpan copies it.
		/// </summary>
		public bool IsDirty { get => _isDirty; set => _isDirty = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _isDirty = false;

		/// <summary>
		/// Appends to the existing text; an empty string changes nothing, the dirty flag included.
		/// </summary>
		public void AddText( string text )
		{
			if( text.Length > 0 )
			{
				if( _text == null )
					_text = text;
				else
					_text = _text + text;

				_renderText = null;
				IsDirty = true;
				Invalidate();
			}
		}

		/// <summary>
		/// Zeroing the cached width and height makes the next GetWidth and GetHeight measure again;
		/// Left and Right keep their values until GetHeight sets them.
		/// </summary>
		private void ResetMeasurements()
		{
			_width = 0;
			_height = 0;
			_textHeight = 0;
			Top = 0;
			Bottom = 0;
		}

		/// <summary>
		/// Forces the next SetupPaint past its early return and discards cached sizes.
		/// </summary>
		private void Invalidate()
		{
			_needsSetup = true;
			ResetMeasurements();
		}

		/// <summary>
		/// Returns the span's own paint once SetupPaint has created it, otherwise the paint
		/// supplied.
		/// </summary>
		public SKPaint GetPaint( SKPaint paint )
		{
			return Paint ?? paint;
		}

		/// <summary>
		/// A new weight clears any numeric custom weight and the resolved typeface; assigning the
		/// current value does nothing.
		/// </summary>
		public Weight TextWeight
		{
			get
			{
				return _weight;
			}
			set
			{
				if( value != _weight )
				{
					_weight = value;
					_customWeight = 0;
					if( value != Weight.Normal && value != 0 )
						InvalidateTypeface();
					_typeface = null;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// One fixed word, compared ignoring case, maps straight to Normal. Otherwise a weight
		/// keyword is looked up case-sensitively, and failing that a positive integer becomes a
		/// custom weight: 600 stores 600 with TextWeight left at Normal. Anything else is ignored.
		/// </summary>
		public void SetWeightStr( string value )
		{
			if( value.Equals( j.a(40974), StringComparison.OrdinalIgnoreCase ) )
			{
				TextWeight = Weight.Normal;
				return;
			}

			object result = _attributeValues.Get(value);
			if( result is Weight )
			{
				TextWeight = (Weight)result;
			}
			else
			{
				int size = CommonUtils.SafeParseInt(value, -999);
				if( size > 0 )
				{
					_customWeight = size;
					_weight = Weight.Normal;
					_typeface = null;
					InvalidateTypeface();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// A change clears the resolved typeface and cached sizes, as TextWeight does.
		/// </summary>
		public Style TextStyle
		{
			get
			{
				return _style;
			}
			set
			{
				if( value != _style )
				{
					_style = value;
					if( _style != Style.Normal && _style != 0 )
						InvalidateTypeface();
					_typeface = null;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Maps the style to a Skia slant; NotSet and Normal both give Upright.
		/// </summary>
		public SKFontStyleSlant WindowsTextStyle
		{
			get
			{
				switch( _style )
				{
					case Style.Italic:
						return SKFontStyleSlant.Italic;
					case Style.Oblique:
						return SKFontStyleSlant.Oblique;
					default: return SKFontStyleSlant.Upright;
				}
			}
		}

		/// <summary>
		/// Unknown values and keywords of another kind, weight or stretch, are ignored.
		/// </summary>
		public void SetStyleStr( string value )
		{
			object result = _attributeValues.Get(value);
			if( result is Style )
			{
				TextStyle = (Style)result;
			}
		}

		/// <summary>
		/// A new non-empty family requests a typeface change; a null or empty one only clears the
		/// resolved typeface and cached sizes.
		/// </summary>
		public string FontFamily
		{
			get
			{
				return _fontFamily;
			}
			set
			{
				if( !string.Equals( _fontFamily, value ) )
				{
					_fontFamily = value;

					if( _fontFamily != null && _fontFamily.Length > 0 )
						InvalidateTypeface();
					_typeface = null;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Zero and negative sizes are ignored, as are values equal to the current one to six
		/// decimal places.
		/// </summary>
		public double FontSize
		{
			get
			{
				return _fontSize;
			}
			set
			{
				if( value > 0 && !CommonUtils.AreEqual( value, _fontSize, 6 ) )
				{
					_fontSize = value;
					InvalidateTypeface();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Accepts a relative size word, a number carrying a relative marker, or an absolute size;
		/// another marker is stripped first. Unrecognised or non-positive values leave the size
		/// unchanged.
		/// </summary>
		public void SetFontSizeStr( string sizeStr )
		{
			sizeStr = sizeStr.Replace( j.a(40967), "" );

			if( sizeStr == j.a(41166) || sizeStr == j.a(40964) || sizeStr == j.a(41019) || sizeStr == j.a(41010)
				|| sizeStr == j.a(41002) || sizeStr == j.a(40994) || sizeStr == j.a(41178) || sizeStr == j.a(41172) )
			{
				// Relative words compound with any existing multiplier instead of replacing it.
				if( _fontSizeMultiplier > 0 )
					FontSizeMultiplier = _fontSizeMultiplier * GetFontSizeMultiplier( sizeStr );
				else
					FontSizeMultiplier = GetFontSizeMultiplier( sizeStr );
				return;
			}

			// A marked number is read in hundredths, so 150 gives 1.5, which multiplied into an
			// existing multiplier of 0.8 makes 1.2.
			if( sizeStr.Contains( j.a(41159) ) )
			{
				double rel = CommonUtils.SafeParseFloat( sizeStr.Replace( j.a(41159), "" ), -999 );
				if( rel > 0 )
				{
					if( _fontSizeMultiplier > 0 )
						FontSizeMultiplier = _fontSizeMultiplier * rel / 100;
					else
						FontSizeMultiplier = rel / 100;
				}
			}
			else
			{
				double size = CommonUtils.SafeParseFloat( sizeStr, -999 );
				// Values of 512 and up are read as Pango units of 1/1024 point: 12288 gives 12,
				// times density 2 is 24. Smaller positive values are taken as points directly: 12
				// with density 2 is also 24.
				if( size >= 512 )
				{
					FontSize = (size / 1024) * _density;
				}
				else if( size > 0 )
				{
					FontSize = (size) * _density;
				}
			}
		}

		/// <summary>
		/// 0 means no multiplier. Unlike FontSize, the setter takes any value, 0 included, which
		/// removes the multiplier.
		/// </summary>
		public double FontSizeMultiplier
		{
			get
			{
				return _fontSizeMultiplier;
			}
			set
			{
				if( !CommonUtils.AreEqual( value, _fontSizeMultiplier, 6 ) )
				{
					_fontSizeMultiplier = value;
					InvalidateTypeface();
					Invalidate();
				}
			}
		}

		public double LetterSpacing
		{
			get
			{
				return _letterSpacing;
			}
			set
			{
				if( !CommonUtils.AreEqual( _letterSpacing, value, 6 ) )
				{
					_letterSpacing = value;
					InvalidateTypeface();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Reads Pango units: 2048 gives 2.0. Non-positive or unparseable values are ignored, so
		/// this method only sets positive spacing.
		/// </summary>
		public void SetLetterSpacing( string value )
		{
			int d = CommonUtils.SafeParseInt( value, -1 );
			if( d > 0 )
				LetterSpacing = (d) / 1024d;
		}

		/// <summary>
		/// Any change requests a new typeface, since stretch selects the face width.
		/// </summary>
		public Stretch TextStretch
		{
			get
			{
				return _stretch;
			}
			set
			{
				if( value != _stretch )
				{
					_stretch = value;
					InvalidateTypeface();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Maps the stretch to a Skia width; Normal gives Normal.
		/// </summary>
		public SKFontStyleWidth WindowsTextStretch
		{
			get
			{
				switch( _stretch )
				{
					case Stretch.Ultracondensed:
						return SKFontStyleWidth.UltraCondensed;
					case Stretch.Extracondensed:
						return SKFontStyleWidth.ExtraCondensed;
					case Stretch.Condensed:
						return SKFontStyleWidth.Condensed;
					case Stretch.Semicondensed:
						return SKFontStyleWidth.SemiCondensed;
					case Stretch.Semiexpanded:
						return SKFontStyleWidth.SemiExpanded;
					case Stretch.Expanded:
						return SKFontStyleWidth.Expanded;
					case Stretch.ExtraExpanded:
						return SKFontStyleWidth.ExtraExpanded;
					case Stretch.UltraExpanded:
						return SKFontStyleWidth.UltraExpanded;
					default: return SKFontStyleWidth.Normal;
				}
			}
		}

		public void SetStretchStr( string value )
		{
			object result = _attributeValues.Get( value );
			if( result is Stretch )
			{
				TextStretch = (Stretch)result;
			}
		}

		/// <summary>
		/// The getter folds in the span alpha when one is set. The setter stores any value but
		/// flags the paint as changed only for a nonzero color, since 0 means the span has no color
		/// of its own.
		/// </summary>
		public int Color
		{
			get
			{
				if( _alpha > 0 )
					return Colors.SetAlpha( _alpha, _color );
				else
					return _color;
			}
			set
			{
				_color = value;
				if( _color != 0 )
				{
					_paintChanged = true;
				}
			}
		}

		/// <summary>
		/// Input is on Pango's 0 to 65536 scale and is stored on 0 to 255: 65536 gives 255, and
		/// 32768 gives 127.5, which Math.Round rounds to the even 128. Zero and values above 65536
		/// are ignored.
		/// </summary>
		public int Alpha
		{
			get
			{
				return _alpha;
			}
			set
			{
				if( value == 0 || value > 65536 )
					return;
				_alpha = (int)Math.Round( value / 65536d * 255d );
				_paintChanged = true;
			}
		}

		/// <summary>
		/// A marked value is a percentage turned into the 65536 scale: 50 gives 32768 and so a
		/// stored alpha of 128. An unmarked value goes on as a raw 0 to 65536 number.
		/// </summary>
		public void SetAlphaStr( string value )
		{
			if( value.Contains( j.a(41212) ) )
			{
				value = value.Replace( j.a(41212), "" );
				double alpha = CommonUtils.SafeParseFloat( value, -1 );
				if( alpha > 0 )
					Alpha = (int)Math.Round( alpha * 65536 / 100 );
			}
			else
			{
				int alpha = CommonUtils.SafeParseInt( value, -1 );
				if( alpha > 0 )
					Alpha = alpha;
			}
		}

		/// <summary>
		/// An unparseable color leaves the current color unchanged.
		/// </summary>
		public void SetColorStr( string value )
		{
			try
			{
				Color = Colors.ParseColor( value );
			}
			catch( Exception ex )
			{}
		}

		/// <summary>
		/// The getter folds in the background alpha. The setter's second clause rebuilds the fill
		/// paint when a nonzero background has none, so reassigning the same value recreates a
		/// missing paint; setting 0 leaves any existing paint in place.
		/// </summary>
		public int Background
		{
			get
			{
				if( _backgroundAlpha > 0 )
					return Colors.SetAlpha( _backgroundAlpha, _background );
				else
					return _background;
			}
			set
			{
				if( value != _background || (_background != 0 && _backgroundPaint == null) )
				{
					_background = value;
					if( _background != 0 )
					{
						if( _backgroundPaint == null )
						{
							_backgroundPaint = new SKPaint();
							_backgroundPaint.Style = SKPaintStyle.Fill;
							_backgroundPaint.IsAntialias = true;
						}
						_backgroundPaint.Color = Colors.SKColorFromInt( value );
					}
				}
			}
		}

		/// <summary>
		/// Parse failures are swallowed, keeping the previous background.
		/// </summary>
		public void SetBackgroundStr( string value )
		{
			try
			{
				Background = Colors.ParseColor( value );
			}
			catch( Exception ex )
			{}
		}

		/// <summary>
		/// Same conversion from the 0 to 65536 scale and the same limits as Alpha.
		/// </summary>
		public int BackgroundAlpha
		{
			get
			{
				return _backgroundAlpha;
			}
			set
			{
				if( value == 0 || value > 65536 )
					return;
				_backgroundAlpha = (int)Math.Round( value / 65536d * 255d );
				_paintChanged = true;
			}
		}

		/// <summary>
		/// Same two input forms as SetAlphaStr, applied to the background.
		/// </summary>
		public void SetBackgroundAlphaStr( string value )
		{
			if( value.Contains( j.a(41200) ) )
			{
				value = value.Replace( j.a(41200), "" );
				double alpha = CommonUtils.SafeParseFloat( value, -1 );
				if( alpha > 0 )
					BackgroundAlpha = (int)Math.Round( alpha * 65536 / 100 );
			}
			else
			{
				int alpha = CommonUtils.SafeParseInt( value, -1 );
				if( alpha > 0 )
					BackgroundAlpha = alpha;
			}
		}

		/// <summary>
		/// Setting None drops the underline paint. A new paint gets a 1.5 × density stroke, red for
		/// Error and black otherwise; an existing paint turns red for Error only when no underline
		/// color was given. The second clause of the test lets reassigning the current style
		/// recreate a missing paint.
		/// </summary>
		public Underline TextUnderline
		{
			get
			{
				return _underline;
			}
			set
			{
				if( _underline != value || (_underline != 0 && _underlinePaint == null) )
				{
					_underline = value;
					if( _underline == Underline.None )
						_underlinePaint = null;
					else
					{
						if( _underlinePaint == null )
						{
							_underlinePaint = new SKPaint();
							_underlinePaint.StrokeWidth = (float)(1.5f * _density);
							if( _underline == Underline.Error )
								_underlinePaint.Color = Colors.SKColorFromInt( Colors.RED );
							else
								_underlinePaint.Color = Colors.SKColorFromInt( Colors.BLACK );
							_underlinePaint.Style = SKPaintStyle.Stroke;
						}
						else if (_underline == Underline.Error && _underlineColor == 0)
							_underlinePaint.Color = Colors.SKColorFromInt( Colors.RED );
					}
				}
			}
		}

		/// <summary>
		/// Matches the lowercased value against five style names; an unknown value keeps the
		/// current style, but UnderlineSet is still raised.
		/// </summary>
		public void SetUnderlineStr( string value )
		{
			string lowerValue = value.ToLowerInvariant();
			if( lowerValue == j.a(41198) )
				TextUnderline = Underline.None;
			else if( lowerValue == j.a(41193) )
				TextUnderline = Underline.Single;
			else if( lowerValue == j.a(41186) )
				TextUnderline = Underline.Double;
			else if( lowerValue == j.a(41115) )
				TextUnderline = Underline.Low;
			else if( lowerValue == j.a(41111) )
				TextUnderline = Underline.Error;
			UnderlineSet = true;
		}

		/// <summary>
		/// The getter returns the stored color made opaque, or with the span alpha when that is
		/// set. The setter creates the stroke paint if needed even when no underline is on; drawing
		/// still depends on TextUnderline.
		/// </summary>
		public int UnderlineColor
		{
			get
			{
				if( _alpha > 0 )
					return Colors.SetAlpha( _alpha, _underlineColor );
				else
					return Colors.SetAlpha( 255, _underlineColor );
			}
			set
			{
				if( _underlineColor != value || _underlinePaint == null )
				{
					_underlineColor = value;
					if( _underlinePaint == null )
					{
						_underlinePaint = new SKPaint();
						_underlinePaint.StrokeWidth = (float)(1.5f * _density);
						_underlinePaint.Style = SKPaintStyle.Stroke;
					}
					_underlinePaint.Color = Colors.SKColorFromInt( value );
				}
			}
		}

		public void SetUnderlineColor( string value )
		{
			try
			{
				UnderlineColor = Colors.ParseColor( value );
			}
			catch( Exception ex )
			{}
		}

		/// <summary>
		/// Turning overline on creates a black 1.5 × density stroke paint if none exists; turning
		/// it off drops the paint.
		/// </summary>
		public bool Overline
		{
			get
			{
				return _overline;
			}
			set
			{
				if( _overline != value || _overlinePaint == null )
				{
					_overline = value;
					if( !_overline )
						_overlinePaint = null;
					else
					{
						if( _overlinePaint == null )
						{
							_overlinePaint = new SKPaint();
							_overlinePaint.StrokeWidth = (float)(1.5f * _density);
							_overlinePaint.Color = Colors.SKColorFromInt( Colors.BLACK );
							_overlinePaint.Style = SKPaintStyle.Stroke;
						}
					}
				}
			}
		}
		/// <summary>
		/// Same rules as UnderlineColor, for the overline paint.
		/// </summary>
		public int OverlineColor
		{
			get
			{
				if( _alpha > 0 )
					return Colors.SetAlpha( _alpha, _overlineColor );
				else
					return Colors.SetAlpha( 255, _overlineColor );
			}
			set
			{
				if( _overlineColor != value || _overlinePaint == null )
				{
					_overlineColor = value;
					if( _overlinePaint == null )
					{
						_overlinePaint = new SKPaint();
						_overlinePaint.StrokeWidth = (float)(1.5f * _density);

						_overlinePaint.Style = SKPaintStyle.Stroke;
					}
					_overlinePaint.Color = Colors.SKColorFromInt( value );
				}
			}
		}

		public void SetOverlineColor( string value )
		{
			try
			{
				OverlineColor = Colors.ParseColor( value );
			}
			catch( Exception ex )
			{}
		}

		/// <summary>
		/// Pixel offset; GetTotalOffset adds it in and the render methods subtract the total from
		/// y, so a positive value raises the text on Skia's downward y axis.
		/// </summary>
		public double VerticalOffset
		{
			get
			{
				return _verticalOffset;
			}
			set
			{
				if( !CommonUtils.AreEqual( value, _verticalOffset, 6 ) )
				{
					_verticalOffset = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Three forms: a value with the first marker is hundredths of the text size and may be
		/// negative; one with the second marker is a positive size times density; anything else is
		/// positive Pango units divided by 1024, without density. With accumulate the result adds
		/// to the current value. Example: relative 50 gives a multiplier of 0.5, which
		/// GetTotalOffset turns into 10 pixels at text size 20.
		/// </summary>
		public void SetVerticalOffsetStr( string value, bool accumulate )
		{
			if( value.Contains( j.a(41105) ) )
			{
				double offset = CommonUtils.SafeParseFloat( value.Replace( j.a(41105), "" ), -999999 );
				// -999999 is the parse-failure sentinel here, which lets negative offsets through
				// while rejecting unparseable text.
				if( offset != -999999 )
				{
					if( accumulate )
						VerticalOffsetMultiplier = _verticalOffsetMultiplier + offset / 100;
					else
						VerticalOffsetMultiplier = offset / 100;
				}
			}
			else if( value.Contains( j.a(41103) ) )
			{
				value = value.Replace( j.a(41103), "" );
				double offset = CommonUtils.SafeParseFloat( value, -999 );
				if( offset > 0 )
				{
					if( accumulate )
						VerticalOffset = _verticalOffset + (offset * _density);
					else
						VerticalOffset = offset * _density;
				}
			}
			else
			{
				double offset = CommonUtils.SafeParseFloat( value, -999 );
				if( offset > 0 )
				{
					if( accumulate )
						VerticalOffset = _verticalOffset + (offset / 1024);
					else
						VerticalOffset = (offset) / 1024;
				}
			}
		}

		public double VerticalOffsetMultiplier
		{
			get
			{
				return _verticalOffsetMultiplier;
			}
			set
			{
				if( !CommonUtils.AreEqual( value, _verticalOffsetMultiplier, 6 ) )
				{
					_verticalOffsetMultiplier = value;
					Invalidate();
				}
			}
		}

		public double BaselineShift
		{
			get
			{
				return _baselineShift;
			}
			set
			{
				if( !CommonUtils.AreEqual( value, _baselineShift, 6 ) )
				{
					_baselineShift = value;
					Invalidate();
				}
			}
		}

		public double BaselineShiftMultiplier
		{
			get
			{
				return _baselineShiftMultiplier;
			}
			set
			{
				if( !CommonUtils.AreEqual( value, _baselineShiftMultiplier, 6 ) )
				{
					_baselineShiftMultiplier = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Every form adds to the current shift except two fixed words, which shrink the font by
		/// the multiplier of one fixed size name and set the shift multiplier to 0.3 or -0.3 of the
		/// text size, raising or lowering the text. The remaining forms mirror SetVerticalOffsetStr
		/// with accumulation.
		/// </summary>
		public void SetBaselineShiftStr( string value )
		{
			if( value.Contains( j.a(41090) ) )
			{
				double offset = CommonUtils.SafeParseFloat( value.Replace( j.a(41090), "" ), -999999 );
				if( offset != -999999 )
					BaselineShiftMultiplier = _baselineShiftMultiplier + offset / 100;
			}
			else if( value.Equals( j.a(41088) ) )
			{
				if( _fontSizeMultiplier > 0 )
					FontSizeMultiplier = _fontSizeMultiplier * GetFontSizeMultiplier( j.a(41140) );
				else
					FontSizeMultiplier = GetFontSizeMultiplier( j.a(41140) );
				// Assigned rather than added, so using this word again keeps 0.3 instead of
				// building up.
				BaselineShiftMultiplier = .3;
			}
			else if( value.Equals( j.a(41132) ) )
			{
				if( _fontSizeMultiplier > 0 )
					FontSizeMultiplier = _fontSizeMultiplier * GetFontSizeMultiplier( j.a(41140) );
				else
					FontSizeMultiplier = GetFontSizeMultiplier( j.a(41140) );
				BaselineShiftMultiplier = -.3;
			}
			else if( value.Contains( j.a(41122) ) )
			{
				value = value.Replace( j.a(41122), "" );
				double offset = CommonUtils.SafeParseFloat( value, -999 );
				if( offset > 0 )
				{
					BaselineShift = _baselineShift + (offset * _density);
				}
			}
			else
			{
				double offset = CommonUtils.SafeParseFloat( value, -999 );
				if( offset > 0 )
				{
					BaselineShift = _baselineShift + (offset / 1024);
				}
			}
		}

		/// <summary>
		/// Turning strikethrough on creates a black 1.5 × density stroke paint if none exists;
		/// turning it off drops it. Reassigning true recreates a missing paint.
		/// </summary>
		public bool Strikethrough
		{
			get
			{
				return _strikethrough;
			}
			set
			{
				if( _strikethrough != value || (_strikethrough && _strikethroughPaint == null) )
				{
					_strikethrough = value;
					if( !_strikethrough )
						_strikethroughPaint = null;
					else
					{
						if( _strikethroughPaint == null )
						{
							_strikethroughPaint = new SKPaint();
							_strikethroughPaint.StrokeWidth = (float)(1.5f * _density);
							_strikethroughPaint.Color = Colors.SKColorFromInt( Colors.BLACK );
							_strikethroughPaint.Style = SKPaintStyle.Stroke;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same rules as UnderlineColor, for the strikethrough paint.
		/// </summary>
		public int StrikethroughColor
		{
			get
			{
				if( _alpha > 0 )
					return Colors.SetAlpha( _alpha, _strikethroughColor );
				else
					return Colors.SetAlpha( 255, _strikethroughColor );
			}
			set
			{
				if( _strikethroughColor != value || _strikethroughPaint == null )
				{
					_strikethroughColor = value;
					if( _strikethroughPaint == null )
					{
						_strikethroughPaint = new SKPaint();
						_strikethroughPaint.StrokeWidth = (float)(1.5f * _density);
						_strikethroughPaint.Style = SKPaintStyle.Stroke;
					}
					_strikethroughPaint.Color = Colors.SKColorFromInt( value );
				}
			}
		}

		public void SetStrikethroughColor( string value )
		{
			try
			{
				StrikethroughColor = Colors.ParseColor( value );
			}
			catch( Exception ex )
			{}
		}

		/// <summary>
		/// A change resets cached sizes so the transformed text is measured again.
		/// </summary>
		public TextTransform Transform
		{
			get
			{
				return _transform;
			}
			set
			{
				if( value != _transform )
				{
					_transform = value;
					ResetMeasurements();
				}
			}
		}

		/// <summary>
		/// Exact, case-sensitive match against four names; anything else is ignored.
		/// </summary>
		public void SetTextTransform( string value )
		{
			if( value == j.a(41302) )
				Transform = TextTransform.None;
			else if( value == j.a(41234) )
				Transform = TextTransform.Lowercase;
			else if( value == j.a(41224) )
				Transform = TextTransform.Uppercase;
			else if( value == j.a(41278) )
				Transform = TextTransform.Capitalize;
		}

		/// <summary>
		/// True for a non-null, non-empty Url.
		/// </summary>
		public bool IsUrl
		{
			get
			{
				return this.Url != null && this.Url.Length > 0;
			}
		}

		/// <summary>
		/// Weight NotSet inherits bold from the base paint's typeface and otherwise gives Normal.
		/// Pango's Ultralight and Ultrabold map to Skia's ExtraLight and ExtraBold.
		/// </summary>
		private SKFontStyleWeight GetFontStyleWeight( SKPaint basePaint )
		{
			Weight tempWeight = Weight.Normal;
			if( _weight != 0 )
			{
				tempWeight = _weight;
			}
			else if( basePaint != null && basePaint.Typeface != null && basePaint.Typeface.IsBold )
				tempWeight = Weight.Bold;
			SKFontStyleWeight ret = SKFontStyleWeight.Normal;
			switch( tempWeight )
			{
				case Weight.Thin:
					ret = SKFontStyleWeight.Thin;
					break;
				case Weight.Ultralight:
					ret = SKFontStyleWeight.ExtraLight;
					break;
				case Weight.Light:
					ret = SKFontStyleWeight.Light;
					break;
				case Weight.Normal:
				default:
					break;
				case Weight.Medium:
					ret = SKFontStyleWeight.Medium;
					break;
				case Weight.Semibold:
					ret = SKFontStyleWeight.SemiBold;
					break;
				case Weight.Bold:
					ret = SKFontStyleWeight.Bold;
					break;
				case Weight.Ultrabold:
					ret = SKFontStyleWeight.ExtraBold;
					break;
				case Weight.Black:
					ret = SKFontStyleWeight.Black;
					break;
			}
			return ret;
		}

		/// <summary>
		/// Brings the span's paint and runs up to date for the caller's paint; the measuring and
		/// drawing methods call it before using either.
		/// </summary>
		public void SetupPaint( SKPaint paint )
		{
			SKPaint lastPaint = null;
			_lastPaint?.TryGetTarget( out lastPaint );
			//if SetupPaint was already called once at the same sizing, it should be kept up to date enough not to need it again.
			if( !_needsSetup && lastPaint == paint && _lastTextSize == paint.TextSize && (!_needsFallback || (_runs != null && _runs.Count > 0)) )
				return;
			// Records the paint and size this pass is built for, so a later call with the same
			// ones can return early.
			_lastTextSize = paint.TextSize;
			_lastPaint = new WeakReference<SKPaint>( paint );

			// Checks the caller's typeface before any span typeface is resolved; the check is
			// repeated below against the resolved one.
			if( !_needsFallback && !paint.Typeface.ContainsGlyphs( _text ) )
				_needsFallback = true;

			// Any pass past the early return drops cached sizes, since size or typeface may now
			// differ.
			ResetMeasurements();

			// Nothing to change, so the caller's paint is used as is. _needsSetup stays true on
			// this path, so later calls repeat these steps and measure again.
			if( !_typefaceChanged && !_paintChanged && !_needsFallback )
			{
				return;
			}

			if( _paintChanged || _typefaceChanged )//changes have been made that make the cached paint obsolete
			{
				Paint?.Dispose();
				Paint = paint?.Clone();
			}

			if( _typefaceChanged )//attributes that would change the typeface have been updated
			{
				_typeface = null;

				// Oblique counts as italic here; with style NotSet the caller's typeface decides.
				bool italic = false;
				if( _style != 0 )
				{
					italic = _style != Style.Normal;
				}
				else
				{
					if( paint.Typeface != null )
						italic = paint.Typeface.IsItalic;
				}

				SKFontStyleWeight weight = GetFontStyleWeight( paint );

				// A failure with the span's family falls through to the fixed default name; a
				// failure there leaves _typeface null and the cloned typeface in place.
				Typeface resolvedTypeface = null;
				try
				{
					if( this._fontFamily != null && this._fontFamily.Length > 0 )
					{
						try
						{
							resolvedTypeface = GetTypeface( this._fontFamily, weight, WindowsTextStretch, WindowsTextStyle );
						}
						catch( Exception ex )
						{}
					}

					if( resolvedTypeface == null )
						resolvedTypeface = GetTypeface( j.a(41267), weight, WindowsTextStretch, WindowsTextStyle );

					_typeface = resolvedTypeface;
				}
				catch( Exception ex )
				{}

				try
				{
					if( _typeface != null )
						Paint.Typeface = _typeface.SkTypeFace;
				}
				catch( Exception ex )
				{}
				// Absolute size first, then the multiplier: a multiplier of 0.8 with no absolute
				// size turns a caller size of 20 into 16.
				if( _fontSize > 0 )
					Paint.TextSize = (float)_fontSize;
				if( _fontSizeMultiplier != 0 )
					Paint.TextSize = (float)(Paint.TextSize * _fontSizeMultiplier);
			}

			// A span color replaces the cloned color, with the span alpha when one is set.
			if( _color != 0 )
			{
				if( _alpha > 0 )
					Paint.Color = Colors.SKColorFromInt( _color, _alpha );
				else
					Paint.Color = Colors.SKColorFromInt( _color );
			}

			if( Paint != null )
			{
				Paint.IsAntialias = true;
				Paint.LcdRenderText = true;
			}

			// The fallback check is redone against the resolved typeface; runs from an earlier
			// pass are dropped when it covers all the text.
			var typeface = Paint?.Typeface ?? paint.Typeface;
			_needsFallback = !typeface.ContainsGlyphs( _text );
			if( !_needsFallback && _runs != null )
				_runs = null;

			if( _needsFallback || !typeface.ContainsGlyphs( _text ) )
			{
				_needsFallback = true;
				SKTypeface lastTypeface = null;
				// This placeholder is never added to _runs; it only absorbs the empty text written
				// when the first real run starts.
				TextRun run = new TextRun();
				if( _runs != null )
					_runs.Clear();
				else
					_runs = new List<TextRun>();

				string renderText = RenderText;

				// Right-to-left text skips the per-character split: the whole raw text becomes one
				// shaped run in the typeface matched to its first right-to-left character, with
				// one fixed substring replaced, and setup ends here.
				var newTypeface = GetRtlTypeface( _text, typeface );
				if( newTypeface != null )
				{
					_shaper?.Dispose();
					_shaper = new SKShaper( newTypeface );
					run = new TextRun();
					run.Typeface = newTypeface;
					run.IsShaped = true;
					run.Text = _text.Replace( j.a(41260), j.a(41256) );
					_runs.Add( run );
					_needsSetup = false;
					return;
				}

				// Splitting into text elements keeps combining sequences and surrogate pairs
				// together, so one visible character never lands in two runs.
				var chars = SplitIntoTextElements( renderText );

				StringBuilder currentString = new StringBuilder();
				// Consecutive elements drawn by the same typeface share a run. Example: a main
				// typeface lacking only X in "abXc" gives runs "ab" (main), "X" (fallback) and "c"
				// (main).
				foreach( var c in chars )
				{
					if( typeface.ContainsGlyphs( c ) )
					{
						if( lastTypeface != typeface )
						{
							if( run != null )
							{
								run.Text = currentString.ToString();
								currentString.Clear();
							}
							run = new TextRun();
							_runs.Add( run );
							run.Typeface = typeface;
							lastTypeface = typeface;
						}

						currentString.Append( c );
					}
					else
					{
						// Only the element's first UTF-16 unit is used to ask the system font
						// manager for a covering typeface.
						var matched = SKFontManager.Default.MatchCharacter( c[0] );

						// With no system match, two fixed families are tried in order, each first
						// in the main typeface's weight, width and slant and then unstyled; a
						// family that still lacks the glyph is rejected.
						if( matched == null )
						{
							matched = SKFontManager.Default.MatchFamily( j.a(41252), new SKFontStyle( typeface.FontWeight, typeface.FontWidth, typeface.FontSlant ) );
							if( matched == null )
								matched = SKFontManager.Default.MatchFamily( j.a(41252) );

							if( !matched.ContainsGlyphs( c ) )
							{
								matched = SKFontManager.Default.MatchFamily( j.a(41428), new SKFontStyle( typeface.FontWeight, typeface.FontWidth, typeface.FontSlant ) );
								if( matched == null )
									matched = SKFontManager.Default.MatchFamily( j.a(41428) );

								if( !matched.ContainsGlyphs( c ) )
								{
									matched = null;
								}
							}
						}

						//if there's still no matched typeface, fall back to the last typeface. We will not recreate an object; the run will instead already contain 
						//this character due to the appending above when the typeface was set.
						if( matched != lastTypeface && matched != null )
						{
							if( run != null )
							{
								run.Text = currentString.ToString();
								currentString.Clear();
							}

							// lastTypeface keeps the system match rather than the Windows restyled
							// face below, so following characters matched to the same face
							// continue this run.
							lastTypeface = matched;
							// On Windows the match is replaced by its closest face in the main
							// typeface's style, and the unstyled match is disposed.
							if( OperatingSystem.IsWindows() )
							{
								var matchedStyle = SKFontManager.Default.MatchTypeface( matched, new SKFontStyle( typeface.FontWeight, typeface.FontWidth, typeface.FontSlant ) );
								if( matched != matchedStyle && matchedStyle != null )
								{
									matched.Dispose();
									matched = matchedStyle;
								}
							}
							run = new TextRun();
							_runs.Add( run );
							run.Typeface = matched;
						}
						currentString.Append( c );
					}
				}

				// Closes the last run; the builder is copied into a run only when a new run
				// starts, so the final piece needs this step.
				if( run != null && currentString.Length > 0 )
					run.Text = currentString.ToString();
			}
			// Setup is marked complete only after a full pass, which enables the early return on
			// the next call.
			_needsSetup = false;
		}

		/// <summary>
		/// Uses .NET text elements: "e" followed by a combining acute accent comes back as one
		/// element.
		/// </summary>
		public static string[] SplitIntoTextElements( string input )
		{
			var emojiEnumerator = StringInfo.GetTextElementEnumerator( input );
			return GetEmojiEnumerable( emojiEnumerator ).ToArray();
		}

		static IEnumerable<string> GetEmojiEnumerable( TextElementEnumerator emojiEnumerator )
		{
			while( emojiEnumerator.MoveNext() )
			{
				yield return emojiEnumerator.GetTextElement();
			}
		}

		/// <summary>
		/// One piece of a fallback split. Width is filled by GetWidth and read by the render
		/// methods to advance x between runs; Height is filled by GetHeight; IsShaped runs are
		/// drawn through the HarfBuzz shaper.
		/// </summary>
		private class TextRun
		{
			public SKTypeface Typeface { get => _typeface; set => _typeface = value; }
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private SKTypeface _typeface;
			public bool IsShaped { get => _isShaped; set => _isShaped = value; }
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private bool _isShaped;
			public string Text { get => _text; set => _text = value; }
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private string _text;
			public double Width { get => _width; set => _width = value; }
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private double _width;
			public double Height { get => _height; set => _height = value; }
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private double _height;
		}

		/// <summary>
		/// Counts characters of the raw text, before any case transform.
		/// </summary>
		public int Length
		{
			get
			{
				return _text != null ? _text.Length : 0;
			}
		}

		/// <summary>
		/// Dropping the remembered paint makes the next SetupPaint do a full pass even with the
		/// same paint and size.
		/// </summary>
		public void ClearLastPaint()
		{
			_lastPaint = null;
		}

		/// <summary>
		/// True when an absolute size or a multiplier is set.
		/// </summary>
		public bool HasSizeAdjustments
		{
			get
			{
				return _fontSize != 0 || _fontSizeMultiplier != 0;
			}
		}

		/// <summary>
		/// Empty text gives 0 without setup. With runs, each run is measured in its own typeface on
		/// the shared paint, which gets its typeface back afterwards, and the per-run widths are
		/// stored for drawing; the total stays cached until the next reset.
		/// </summary>
		public double GetWidth( SKPaint paint )
		{
			if( _text == null || _text.Length == 0 )
				return 0;
			SetupPaint( paint );
			if( _width > 0 )
				return _width;
			var p = Paint ?? paint;

			if( _runs != null )
			{
				_width = 0;
				var lastTypeface = p.Typeface;
				foreach( var item in _runs )
				{
					p.Typeface = item.Typeface;
					item.Width = p.MeasureText( item.Text );
					_width += item.Width;
				}

				p.Typeface = lastTypeface;
			}
			else
				_width = p.MeasureText( RenderText );
			return _width;
		}

		/// <summary>
		/// Width of the characters from startIndex up to but not including endIndex, counted in raw
		/// text positions across runs. Example with runs "ab", "X", "cd" and range 1 to 4: "b" from
		/// the first run, all of "X", then "c" from the third, returning at the run that holds
		/// endIndex. Shaped runs take the shaper's width.
		/// </summary>
		public double GetWidth( int startIndex, int endIndex, SKPaint paint )
		{
			if( _text == null || _text.Length == 0 )
				return 0;
			SetupPaint( paint );
			var p = Paint ?? paint;
			int currentIndex = 0;
			if( _runs != null )
			{
				double ret = 0;
				var lastTypeface = p.Typeface;
				foreach( var item in _runs )
				{
					p.Typeface = item.Typeface;

					// Runs lying wholly before the start only advance the position counter.
					if( startIndex >= currentIndex + item.Text.Length )
					{
						currentIndex += item.Text.Length;
						continue;
					}

					if( startIndex >= currentIndex )
					{
						if( endIndex < currentIndex + item.Text.Length )
						{
							string itemText = item.Text.Substring( startIndex - currentIndex, endIndex - startIndex );
							if( item.IsShaped )
							{
								if( _shaper == null || _shaper.Typeface != item.Typeface )
								{
									_shaper?.Dispose();
									_shaper = new SKShaper( item.Typeface );
								}
								ret += _shaper.Shape( itemText, p ).Width;
							}
							else
							{
								ret += p.MeasureText( itemText );
							}
							p.Typeface = lastTypeface;
							return ret;
						}
						else
						{
							string itemText = item.Text.Substring( startIndex - currentIndex );
							if( item.IsShaped )
							{
								if( _shaper == null || _shaper.Typeface != item.Typeface )
								{
									_shaper?.Dispose();
									_shaper = new SKShaper( item.Typeface );
								}
								ret += _shaper.Shape( itemText, p ).Width;
							}
							else
							{
								ret += p.MeasureText( itemText );
							}
						}
					}
					else
					{
						if( endIndex < currentIndex + item.Text.Length )
						{
							string itemText = item.Text.Substring( 0, endIndex - currentIndex );
							if( item.IsShaped )
							{
								if( _shaper == null || _shaper.Typeface != item.Typeface )
								{
									_shaper?.Dispose();
									_shaper = new SKShaper( item.Typeface );
								}
								ret += _shaper.Shape( itemText, p ).Width;
							}
							else
							{
								ret += p.MeasureText( itemText );
							}
							p.Typeface = lastTypeface;
							return ret;
						}
						else
						{
							if( item.IsShaped )
							{
								if( _shaper == null || _shaper.Typeface != item.Typeface )
								{
									_shaper?.Dispose();
									_shaper = new SKShaper( item.Typeface );
								}
								ret += _shaper.Shape( item.Text, p ).Width;
							}
							else
							{
								ret += p.MeasureText( item.Text );
							}
						}
					}
					currentIndex += item.Text.Length;
				}
				// Reached when endIndex is at or past the end of the last run, so the sum covers
				// every run from the start onward.
				p.Typeface = lastTypeface;
				return ret;
			}
			else
				return p.MeasureText( RenderText.Substring( startIndex, endIndex - startIndex ) );
		}
		/// <summary>
		/// Applies the case transform and caches the result in _renderText until the text changes.
		/// AllCaps acts like Uppercase and takes precedence over the other transforms; upper and
		/// lower casing follow CoreConfig.Locale. Capitalize uppercases only the first character of
		/// the whole span: "hello world" becomes "Hello world".
		/// </summary>
		public string RenderText
		{
			get
			{
				if( _text == null )
					return "";
				var text = _text;
				if( AllCaps || _transform == TextTransform.Uppercase )
				{
					if( _renderText == null )
						_renderText = text.ToUpper( CoreConfig.Locale );
					text = _renderText;
				}
				else if( _transform == TextTransform.Lowercase )
				{
					if( _renderText == null )
						_renderText = text.ToLower( CoreConfig.Locale );
					text = _renderText;
				}
				else if( _transform == TextTransform.Capitalize )
				{
					if( _renderText == null )
					{
						_renderText = text.Substring( 0, 1 ).ToUpper( CoreConfig.Locale );
						if( text.Length > 1 )
							_renderText += text.Substring( 1 );
					}
					text = _renderText;
				}
				return text;
			}
		}

		/// <summary>
		/// A span counts as simple when its paint gives the same font spacing as the caller's to
		/// six decimals and no attribute differs from its neutral value; multipliers of 0 and 1
		/// both count as neutral.
		/// </summary>
		public bool IsSimpleText( SKPaint paint )
		{
			SetupPaint( paint );
			if( Paint != null && !CommonUtils.AreEqual(paint.GetFontMetrics(out _), Paint.GetFontMetrics(out _), 6) )
				return false;
			return (_weight == Weight.Normal || _weight == 0) && (_style == Style.Normal || _style == 0) && (_typeface == null || _fontFamily == null) && (_fontSizeMultiplier == 0 || _fontSizeMultiplier == 1) && !AllCaps && _letterSpacing == 0
				   && _stretch == Stretch.Normal && FontFeatures == null && !UnderlineSet && !_overline && _verticalOffset == 0 && (_verticalOffsetMultiplier == 0 || _verticalOffsetMultiplier == 1) && _baselineShift == 0
				   && (_baselineShiftMultiplier == 0 || _baselineShiftMultiplier == 1) && _transform == TextTransform.None;
		}

		/// <summary>
		/// Returns the cached height before any setup, so the value holds until something resets
		/// it. With runs, the bounds are the union of the runs' vertical extents and the sum of
		/// their widths. Bottom is Top plus the text height, and padding follows: 7 × density for a
		/// double underline, 3.5 × density for other underlines, 2.5 × density for an overline.
		/// Example: text height 20, density 2, single underline and overline give 20 + 7 + 5 = 32.
		/// </summary>
		public double GetHeight( SKPaint paint )
		{
			if( _text == null || _text.Length == 0 )
				return 0;
			if( _height > 0 )
				return _height;
			SetupPaint( paint );
			SKRect nativeRectSize;
			var p = Paint ?? paint;
			if( _runs != null )
			{
				float largestTop = 0, largestBottom = 0, totalWidth = 0;
				var lastTypeface = p.Typeface;
				foreach( var item in _runs )
				{
					p.Typeface = item.Typeface;
					var rectSize = p.MeasureSize( item.Text );
					if( rectSize.Top < largestTop )
						largestTop = rectSize.Top;
					if( rectSize.Bottom > largestBottom )
						largestBottom = rectSize.Bottom;
					totalWidth += rectSize.Width;
					item.Height = rectSize.Height;
				}
				p.Typeface = lastTypeface;
				nativeRectSize = new SKRect( 0, largestTop, totalWidth, largestBottom );
			}
			else
				nativeRectSize = p.MeasureSize( RenderText );
			// The older measurement scales the paint's font spacing by a fixed factor instead of
			// using the measured bounds.
			var fontSize = UseNewHeightMeasurement ? nativeRectSize.Height : (Paint?.GetFontMetrics(out _) ?? paint.GetFontMetrics(out _) ) * 0.7957689178193654;
			Left = nativeRectSize.Left;
			Top = nativeRectSize.Top;
			Right = nativeRectSize.Right;
			Bottom = nativeRectSize.Top + fontSize;
			_textHeight = fontSize;
			if (_underline == Underline.Double)
				fontSize += 7 * _density;
			else if( _underline != 0 )
			{
				fontSize += 3.5f * _density;
			}
			if( _overline )
			{
				fontSize += 2.5f * _density;
			}
			_height = fontSize;
			return _height;
		}

		/// <summary>
		/// Sets both change flags so the next full SetupPaint re-clones the paint and resolves
		/// typeface and size.
		/// </summary>
		private void InvalidateTypeface()
		{
			_paintChanged = true;
			_typefaceChanged = true;
		}

		/// <summary>
		/// Pixel offsets plus the multipliers times the span's text size: a vertical offset of 2
		/// and a 0.3 shift multiplier at size 20 give 2 + 6 = 8. The render methods subtract this
		/// from y.
		/// </summary>
		public double GetTotalOffset( SKPaint paint )
		{
			SetupPaint( paint );
			SKPaint p = Paint != null ? Paint : paint;
			if( p != null )
				return _verticalOffset + _baselineShift + (_verticalOffsetMultiplier + _baselineShiftMultiplier) * p.TextSize;
			else
				return _verticalOffset + _baselineShift;
		}

		/// <summary>
		/// Draws only the background rectangle, padded 2 × density left and right, from 3 × density
		/// above Top to one density below Bottom, after the vertical offset is applied;
		/// RenderForeground draws everything else.
		/// </summary>
		public void RenderBackground( SKCanvas canvas, double x, double y, SKPaint paint )
		{
			SetupPaint( paint );
			SKPaint p = Paint != null ? Paint : paint;
			double offsetVertical = GetTotalOffset( paint );
			double width = GetWidth( paint );
			double height = GetHeight( paint );
			y -= offsetVertical;
			if( _background != 0 )
			{
				// Reassigning the current value runs the setter's path that recreates a missing
				// fill paint.
				if( _backgroundPaint == null )
					Background = _background;
				// Alpha 255 is treated like no alpha, since full opacity needs no blend.
				if( _backgroundAlpha != 0 && _backgroundAlpha != 255 )
					_backgroundPaint.Color = Colors.SKColorFromInt( _background, _backgroundAlpha );
				else
					_backgroundPaint.Color = Colors.SKColorFromInt( _background );
				double pad = 2 * _density;
				canvas.DrawRect( x - pad, y + Top - 3 * _density, x + width + pad, y + Bottom + _density,
								 _backgroundPaint );
			}
		}

		/// <summary>
		/// Draws the over- and underlines, then the text, then the strikethrough, so the strike
		/// line lies over the glyphs. Underline thickness is the caller's text size divided by 12,
		/// with lines one and 3.5 thicknesses below the baseline: size 24 gives 2-pixel lines at y
		/// + 2 and y + 7.
		/// </summary>
		public void RenderForeground( SKCanvas canvas, double x, double y, SKPaint paint )
		{
			SetupPaint( paint );
			SKPaint p = Paint != null ? Paint : paint;
			double offsetVertical = GetTotalOffset( paint );
			double width = GetWidth( paint );
			double height = GetHeight( paint );
			y -= offsetVertical;

			if( _underline != 0 )
			{
				// A missing decoration paint is recreated by passing the current value back
				// through its setter.
				if( _underlinePaint == null )
					TextUnderline = _underline;
				// With a custom color and partial span alpha, the paint is tinted for this draw
				// and set back to the stored color afterwards.
				int oldUnderlineColor = _underlineColor;
				if (_underlineColor != 0 && _alpha != 0 && _alpha != 255)
				{
					_underlinePaint.Color = Colors.SKColorFromInt( _underlineColor, _alpha );
				}

				double underlineWidth = paint.TextSize / 12;
				_underlinePaint.StrokeWidth = (float)underlineWidth;
				canvas.DrawLine( x, y + (underlineWidth), x + width, y + (underlineWidth), _underlinePaint );
				if( _underline == Underline.Double )
				{
					canvas.DrawLine( x, y + (3.5 * underlineWidth), x + width, y + (3.5 * underlineWidth), _underlinePaint );
				}

				if( _underlineColor != 0 && _alpha != 0 && _alpha != 255 )
				{
					_underlinePaint.Color = Colors.SKColorFromInt( oldUnderlineColor );
				}
			}
			if( _overline )
			{
				if( _overlinePaint == null )
					Overline = _overline;
				int oldOverlineColor = _overlineColor;
				if( _overlineColor != 0 && _alpha != 0 && _alpha != 255 )
				{
					_overlinePaint.Color = Colors.SKColorFromInt( _overlineColor, _alpha );
				}
				canvas.DrawLine( x, y, x + width, y, _overlinePaint );
				if( _overlineColor != 0 && _alpha != 0 && _alpha != 255 )
				{
					_overlinePaint.Color = Colors.SKColorFromInt( oldOverlineColor );
				}
			}

			var text = RenderText;
			// The color of the paint drawn with is changed only for this span and restored at the
			// end, so a caller's paint keeps its color.
			var oldColor = p.Color;

			if( _color != 0 )
			{
				if( _alpha != 0 && _alpha != 255 )
					p.Color = Colors.SKColorFromInt( _color, _alpha );
				else
					p.Color = Colors.SKColorFromInt( _color );
			}
			else if( _alpha != 0 && _alpha != 255 )
			{
				// Without a span color, the span alpha alone is applied to the paint's current
				// color.
				p.Color = p.Color.WithAlpha( (byte)_alpha );
			}

			if( _runs != null )
			{
				// Runs are drawn one after another, advancing x by the width GetWidth stored for
				// each; shaped runs go through the shaper, rebuilt when its typeface differs.
				float letterX = (float)x;
				var lastTypeface = p.Typeface;
				foreach( var item in _runs )
				{
					p.Typeface = item.Typeface;
					if( item.IsShaped )
					{
						if( _shaper == null || _shaper.Typeface != item.Typeface )
						{
							_shaper?.Dispose();
							_shaper = new SKShaper( item.Typeface );
						}
						canvas.DrawShapedText( _shaper, item.Text, (float)letterX, (float)y, p );
					}
					else
					{
						canvas.DrawText( item.Text, letterX, (float)y, p );
					}
					letterX += (float)item.Width;
				}
				p.Typeface = lastTypeface;
			}
			else
			{
				canvas.DrawText( text, (float)x, (float)y, p );
			}

			if( _strikethrough )
			{
				if( _strikethroughPaint == null )
					Strikethrough = _strikethrough;
				int oldStrikethroughColor = _strikethroughColor;
				if( _strikethroughColor != 0 && _alpha != 0 && _alpha != 255 )
				{
					_strikethroughPaint.Color = Colors.SKColorFromInt( _strikethroughColor, _alpha );
				}
				// The strike line sits at a third of Top measured from the baseline.
				double strike = Top / 3;
				canvas.DrawLine( x, y + strike, x + width, y + strike, _strikethroughPaint );
				if( _strikethroughColor != 0 && _alpha != 0 && _alpha != 255 )
				{
					_strikethroughPaint.Color = Colors.SKColorFromInt( oldStrikethroughColor );
				}
			}
			if( ( _color != 0 ) || ( _alpha > 0 && _alpha < 255 ) )
				p.Color = oldColor;
		}

		/// <summary>
		/// Draws background, over- and underlines, text and strikethrough in one pass. The
		/// background is padded 5 × density, and underlines sit at fixed distances of 2 and 3.5 ×
		/// density below the baseline rather than scaling with text size.
		/// </summary>
		public void Render( SKCanvas canvas, double x, double y, SKPaint paint )
		{
			SetupPaint( paint );
			SKPaint p = Paint != null ? Paint : paint;
			double offsetVertical = GetTotalOffset( paint );
			double width = GetWidth( paint );
			double height = GetHeight( paint );
			y -= offsetVertical;
			string text;
			SKColor oldColor;
			if( _background != 0 )
			{
				if( _backgroundAlpha != 0 && _backgroundAlpha != 255 )
					_backgroundPaint.Color = Colors.SKColorFromInt( _background, _backgroundAlpha );
				else
					_backgroundPaint.Color = Colors.SKColorFromInt( _background );
				double pad = 5 * _density;
				canvas.DrawRect( x - pad, y + Top - 3 * _density, x + width + pad, y + Bottom + _density,
								 _backgroundPaint );
			}
			if( _underline != 0 )
			{
				int oldUnderlineColor = _underlineColor;
				if( _underlineColor != 0 && _alpha != 0 && _alpha != 255 )
				{
					_underlinePaint.Color = Colors.SKColorFromInt( _underlineColor, _alpha );
				}
				canvas.DrawLine( x, (y + (2 * _density)), x + width, y + (2 * _density), _underlinePaint );
				if( _underline == Underline.Double )
				{
					canvas.DrawLine( x, (y + (3.5 * _density)), x + width, y + (3.5 * _density), _underlinePaint );
				}
				if( _underlineColor != 0 && _alpha != 0 && _alpha != 255 )
				{
					_underlinePaint.Color = Colors.SKColorFromInt( oldUnderlineColor );
				}
			}
			if( _overline )
			{
				int oldOverlineColor = _overlineColor;
				if( _overlineColor != 0 && _alpha != 0 && _alpha != 255 )
				{
					_overlinePaint.Color = Colors.SKColorFromInt( _overlineColor, _alpha );
				}
				canvas.DrawLine( x, y, x + width, y, _overlinePaint );
				if( _overlineColor != 0 && _alpha != 0 && _alpha != 255 )
				{
					_overlinePaint.Color = Colors.SKColorFromInt( oldOverlineColor );
				}
			}

			text = RenderText;
			oldColor = p.Color;

			if( _color != 0 )
			{
				if( _alpha != 0 && _alpha != 255 )
					p.Color = Colors.SKColorFromInt( _color, _alpha );
				else
					p.Color = Colors.SKColorFromInt( _color );
			}
			else if( _alpha != 0 && _alpha != 255 )
			{
				p.Color = p.Color.WithAlpha( (byte)_alpha );
			}

			if( _runs != null )
			{
				float letterX = (float)x;
				var lastTypeface = p.Typeface;
				foreach( var item in _runs )
				{
					p.Typeface = item.Typeface;
					if( item.IsShaped )
					{
						if( _shaper == null || _shaper.Typeface != item.Typeface )
						{
							_shaper?.Dispose();
							_shaper = new SKShaper( item.Typeface );
						}
						canvas.DrawShapedText( _shaper, item.Text, (float)letterX, (float)y, p );
					}
					else
					{
						canvas.DrawText( item.Text, letterX, (float)y, p );
					}
					letterX += (float)item.Width;
				}
				p.Typeface = lastTypeface;
			}
			else
			{
				canvas.DrawText( text, (float)x, (float)y, p );
			}

			if( _strikethrough )
			{
				int oldStrikethroughColor = _strikethroughColor;
				if( _strikethroughColor != 0 && _alpha != 0 && _alpha != 255 )
				{
					_strikethroughPaint.Color = Colors.SKColorFromInt( _strikethroughColor, _alpha );
				}
				double strike = Top / 3;
				canvas.DrawLine( x, y + strike, x + width, y + strike, _strikethroughPaint );
				if( _strikethroughColor != 0 && _alpha != 0 && _alpha != 255 )
				{
					_strikethroughPaint.Color = Colors.SKColorFromInt( oldStrikethroughColor );
				}
			}
			if( ( _color != 0 ) || ( _alpha > 0 && _alpha < 255 ) )
				p.Color = oldColor;
		}

		/// <summary>
		/// Compares formatting only, not text; doubles count as equal to six decimal places.
		/// </summary>
		public bool Matches( PangoSpan otherSpan )
		{
			return _weight == otherSpan._weight && _style == otherSpan._style && string.Equals( _fontFamily, otherSpan._fontFamily ) && CommonUtils.AreEqual( _fontSize, otherSpan._fontSize, 6 )
				   && CommonUtils.AreEqual( _fontSizeMultiplier, otherSpan._fontSizeMultiplier, 6 ) && AllCaps == otherSpan.AllCaps && _stretch == otherSpan._stretch && _color == otherSpan._color && _alpha == otherSpan._alpha
				   && _background == otherSpan._background && _backgroundAlpha == otherSpan._backgroundAlpha && _underline == otherSpan._underline && _underlineColor == otherSpan._underlineColor && _overline == otherSpan._overline && _overlineColor == otherSpan._overlineColor
				   && CommonUtils.AreEqual( _verticalOffset, otherSpan._verticalOffset, 6 ) && CommonUtils.AreEqual( _verticalOffsetMultiplier, otherSpan._verticalOffsetMultiplier, 6 ) && CommonUtils.AreEqual( _baselineShift, otherSpan._baselineShift, 6 )
				   && CommonUtils.AreEqual( _baselineShiftMultiplier, otherSpan._baselineShiftMultiplier, 6 ) && _strikethrough == otherSpan._strikethrough && _strikethroughColor == otherSpan._strikethroughColor
				   && _transform == otherSpan._transform && NotBreakable == otherSpan.NotBreakable && string.Equals( Url, otherSpan.Url );
		}

		/// <summary>
		/// Maps relative size names to powers of the scale step: one, two or three steps larger
		/// give 1.25, 1.5625 and about 1.95, and the same steps smaller give 0.8, 0.64 and 0.512.
		/// Null and unknown names give 1.
		/// </summary>
		public static double GetFontSizeMultiplier( string name )
		{
			if( name == null )
				return 1;

			if( name == j.a(41516) || name == j.a(41522) )
				return 1f / _fontScaleStep;
			if( name == j.a(41472) )
				return 1f / (_fontScaleStep * _fontScaleStep);
			if( name == j.a(41497) )
				return 1f / (_fontScaleStep * _fontScaleStep * _fontScaleStep);
			if( name == j.a(41570) )
				return 1f * _fontScaleStep * _fontScaleStep * _fontScaleStep;
			if( name == j.a(41488) )
				return 1f * _fontScaleStep * _fontScaleStep;
			if( name == j.a(41480) || name == j.a(41528) )
				return _fontScaleStep;
			return 1;
		}
	}
}
