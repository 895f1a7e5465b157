/*
 * Loads the symbol typefaces into numbered slots and parses a bundled symbols.json into ordered
 * sections of FontCharacter entries, each given a unique id from one shared counter.
 * InitializeSingleton creates the single instance and awaits Initialize, which loads the fonts on
 * the UI thread and then parses the lists. Each character is held twice: mFontLists keeps
 * per-section order, and mFontChars indexes it by id for GetChar. The add, insert and remove
 * methods update both structures together. FONT_SECTION_USER addresses the fifth parsed list, the
 * one read from "smufl".
 */
using System.Text;
using System.Text.Json;
using Avalonia.Platform;
using Avalonia.Threading;
using SkiaSharp;

namespace MobileSheetsPro;

public class MusicFontManager
{	
	/// <summary>
	/// Family values are the keys of mFonts and the Family stored on each character; no font is
	/// loaded for 0.
	/// </summary>
	public const int FONT_FAMILY_INVALID = 0;
	public const int FONT_FAMILY_STANDARD = 1;
	public const int FONT_FAMILY_JAZZ = 2;
	public const int FONT_FAMILY_JAZZ_CHORDS = 3;
	public const int FONT_FAMILY_JAZZ_TEXT = 4;
	public const int FONT_FAMILY_PERCUSSION = 5;
		
	/// <summary>
	/// Indices into mFontLists, matching the order in which ParseJson reads its named lists.
	/// </summary>
	public const int FONT_SECTION_STANDARD = 0;
	public const int FONT_SECTION_JAZZ = 1;
	public const int FONT_SECTION_JAZZ_CHORDS = 2;
	public const int FONT_SECTION_PERCUSSION = 3;
	public const int FONT_SECTION_USER = 4;
	
	public const string STAMP_LIST_FILE = @"stamplists.json";
	
	public static MusicFontManager? Instance { get; private set; }	

	/// <summary>
	/// Instance is assigned before the await, so a second call made while the first is still
	/// loading returns at once without waiting.
	/// </summary>
	public static async Task InitializeSingleton()
	{
		if(Instance == null) {
			Instance = new MusicFontManager();
			await Instance.Initialize();
		}
	}
	
	public static void FreeSingleton()
	{
		Instance = null;
	}
	
	/// <summary>
	/// Keyed by the FONT_FAMILY constants.
	/// </summary>
	private SparseArray<Typeface> mFonts = new SparseArray<Typeface>();
	/// <summary>
	/// One counter serves parsed and user characters alike; it starts at 1, so no character gets id
	/// 0.
	/// </summary>
	private int mNextId = 0;
	/// <summary>
	/// Outer index is the section number; inner order is display order.
	/// </summary>
	private List<List<FontCharacter>> mFontLists = new List<List<FontCharacter>>();
	private SparseArray<FontCharacter> mFontChars = new SparseArray<FontCharacter>();

	public MusicFontManager()
	{
		mNextId = 1;
	}
	
	/// <summary>
	/// Font loading must run on the UI thread: it runs directly if already there, otherwise it is
	/// marshalled there and awaited; list parsing then runs on the calling thread.
	/// </summary>
	public async Task Initialize()
	{
		if(Dispatcher.UIThread.CheckAccess()) {
			LoadSymbolFonts();
		} else {
			await Dispatcher.UIThread.InvokeAsync(LoadSymbolFonts);
		}

		LoadFontLists();
	}
	
	/// <summary>
	/// Opens the font asset under ResUri's Fonts folder, builds an SKTypeface from the stream and
	/// stores the Typeface in fontSlot.
	/// </summary>
	private void LoadSymbolFont(string family, string font, int fontSlot)
	{
		try {
			string uri = StorageConfig.ResUri + @"Fonts/" + font;
			Uri uriClass = new Uri(uri);
			using(Stream assetStream = AssetLoader.Open(uriClass))
			{
				SKTypeface skFont = SKFontManager.Default.CreateTypeface(assetStream);
				var typeface = new Typeface(uriClass, family, skFont, SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright);
				mFonts.Put(fontSlot, typeface);
			}
		} catch(Exception) {
			// The bundled symbol fonts are not shipped: the system's default font takes the slot.
			mFonts.Put(fontSlot, TypefaceUtils.GetFontFamily(0, 0, false));
		}	
	}

	/// <summary>
	/// Any failure, such as a missing asset, malformed JSON or no characters, is swallowed, leaving
	/// whatever ParseJson had built by then.
	/// </summary>
	public void LoadFontLists()
	{
		try {
			string uri = StorageConfig.ResUri + @"Fonts/symbols.json";
			Uri uriClass = new Uri(uri);
			using(Stream assetStream = AssetLoader.Open(uriClass))
			{
				string json = LoadJsonFromFile(assetStream);
				ParseJson(json);
			}
		} catch(Exception) {
		}	
	}
	
	/// <summary>
	/// Clears and rebuilds both structures, but ids continue from mNextId rather than restarting.
	/// GetProperty throws if any named list or its symbols array is absent, which aborts the whole
	/// parse.
	/// </summary>
	private void ParseJson(string json)
	{
		mFontLists.Clear();
		mFontChars.Clear();

		JsonDocumentOptions jsonDocumentOptions = new JsonDocumentOptions()
		{
			AllowTrailingCommas = true
		};

		using (JsonDocument document = JsonDocument.Parse(json, jsonDocumentOptions))
		{
			// This order sets the section indices: for example, jazz_chords becomes section 2.
			var lists = new[] { @"standard_common", @"jazz_common", @"jazz_chords", @"percussion", @"smufl"};
			foreach(var list in lists)
			{
				var chars = new List<FontCharacter>();
				JsonElement jsonResult = document.RootElement.GetProperty(list);
				JsonElement symArray = jsonResult.GetProperty(@"symbols");
				int arrayLen = symArray.GetArrayLength();
				for(int i = 0; i < arrayLen; i++)
				{
					JsonElement symbolObj = symArray[i];
					
					// A font value may be a JSON number or a quoted string, so both forms are
					// parsed, with a ToString retry if either fails.
					int fontNum;
					try {
						JsonElement fontElem = symbolObj.GetProperty(@"font");
						if(fontElem.ValueKind == JsonValueKind.Number) {
							fontNum = Int32.Parse(fontElem.ToString());				
						} else {
							fontNum = Int32.Parse(fontElem.GetString());				
						}
					} catch(Exception) {
						//some of the numbers are in quotes, some are not.  so cover all bases here.
						fontNum = Int32.Parse(symbolObj.GetProperty(@"font").ToString());										
					}
										
					string? hexCode = null;
					string? unicodeCode = null;
					int type = FontCharacter.TYPE_UNICODE;
	
					// Checked in this order: "code" is hex and gives TYPE_UNICODE, "unicode" is
					// decimal and gives TYPE_EXTENDED, "image" is a file whose extension picks SVG
					// or bitmap, and otherwise "symbol" gives TYPE_ASCII. For example, code "41"
					// becomes 0x41, which is "A", and unicode "65" also becomes "A". Code stays
					// null for images and plain symbols.
					if(symbolObj.TryGetProperty(@"code", out JsonElement codeElem)) {
						hexCode = codeElem.GetString();
						unicodeCode = Char.ConvertFromUtf32(Int32.Parse(hexCode, System.Globalization.NumberStyles.HexNumber));
					} else if(symbolObj.TryGetProperty(@"unicode", out JsonElement unicode)) {
						hexCode = unicode.GetString();
						unicodeCode = Char.ConvertFromUtf32(Int32.Parse(hexCode));
						type = FontCharacter.TYPE_EXTENDED;
					} else if(symbolObj.TryGetProperty(@"image", out JsonElement imageChar)) {
						unicodeCode = imageChar.GetString();
						type = CommonUtils.GetExtension(unicodeCode).Equals(@"svg", StringComparison.OrdinalIgnoreCase) ? FontCharacter.TYPE_SVG : FontCharacter.TYPE_BITMAP;
					} else {
						unicodeCode = symbolObj.GetProperty(@"symbol").GetString();
						type = FontCharacter.TYPE_ASCII;
					}

					var fontChar = new FontCharacter(mNextId++, fontNum, unicodeCode, type);
					fontChar.Code = hexCode;
					chars.Add(fontChar);
					mFontChars.Put(fontChar.Id, fontChar);
				}
				
				mFontLists.Add(chars);
			}	
		}

		// An empty result counts as failure.
		if(mFontChars.Count == 0) {
			throw new Exception(@"Unable to load fonts");
		}
	}
	
	/// <summary>
	/// Returns null if reading fails; the caller's parse then throws, and LoadFontLists catches it.
	/// </summary>
	public string? LoadJsonFromFile(Stream stream)
	{
		try {
			using (var reader = new StreamReader(stream, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		} catch(Exception) {
		}
		return null;
	}


	/// <summary>
	/// The caller supplies the id, and section must be an existing list index.
	/// </summary>
	public void AddStandardCharacter(FontCharacter chr, int section)
	{
		mFontLists[section].Add(chr);
		mFontChars.Put(chr.Id, chr);
	}
	
	/// <summary>
	/// An index at or past the end appends: with 3 entries, index 5 adds at position 3.
	/// </summary>
	public void InsertStandardCharacter(FontCharacter chr, int index, int section)
	{
		var arr = mFontLists[section];
		if(arr.Count > index) {
			arr.Insert(index, chr);
		} else {
			arr.Add(chr);
		}
		mFontChars.Put(chr.Id, chr);
	}

	/// <summary>
	/// Gives the new entry the next id and the standard family; an "svg" extension in any case
	/// makes it SVG, and anything else makes it a bitmap.
	/// </summary>
	public FontCharacter AddUserCharacter(string path)
	{
		int type = CommonUtils.GetExtension(path).Equals(@"svg", StringComparison.OrdinalIgnoreCase) ? FontCharacter.TYPE_SVG : FontCharacter.TYPE_BITMAP;
		var fc = new FontCharacter(mNextId++, FONT_FAMILY_STANDARD, path, type);
		mFontLists[FONT_SECTION_USER].Add(fc);
		mFontChars.Put(fc.Id, fc);
  		return fc;
	}
	
	/// <summary>
	/// Adds a copy with a fresh id, so the source keeps its own id and section.
	/// </summary>
	public FontCharacter AddUserCharacter(FontCharacter fc)
	{
		var fc2 = new FontCharacter(mNextId++, fc.Family, fc.Symbol, fc.Type);
		fc2.Code = fc.Code;
		mFontLists[FONT_SECTION_USER].Add(fc2);
		mFontChars.Put(fc2.Id, fc2);
  		return fc2;
	}
	
	/// <summary>
	/// Only image entries leave the id index, so a removed symbol copy can still be found by
	/// GetChar.
	/// </summary>
	public void RemoveUserCharacter(FontCharacter fc)
	{
		mFontLists[FONT_SECTION_USER].Remove(fc);
		if(fc.Type == FontCharacter.TYPE_BITMAP || fc.Type == FontCharacter.TYPE_SVG) {
			mFontChars.Remove(fc.Id);
		}
	}

	public Typeface? GetFont(int type)
	{
		return mFonts.Get(type);
	}
	
	/// <summary>
	/// Searches only the user section and returns -1 on no match, unlike GetIdOfSymbol.
	/// </summary>
	public int GetIdForName(int type, string name)
	{
		var list = mFontLists[FONT_SECTION_USER];
		foreach(var fc in list) {
			if(fc.Type == type && fc.Symbol.Equals(name)) {
				return fc.Id;
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Scans every section in order, returns the first match, and returns 0, which no id uses, when
	/// nothing matches.
	/// </summary>
	public int GetIdOfSymbol(string symbolChar, int fontIndex)
	{
		foreach(var lst in mFontLists)
		{
			foreach(var chr in lst)
			{
				if(chr.Family == fontIndex && chr.Symbol.Equals(symbolChar)) {
					return chr.Id;					
				}
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Returns the manager's own list, so changes made through it alter the sections.
	/// </summary>
	public List<List<FontCharacter>> GetSections()
	{
		return mFontLists;
	}
	
	/// <summary>
	/// Returns null for an index outside the loaded sections.
	/// </summary>
	public List<FontCharacter>? GetSection(int sectionNum)
	{
		if(sectionNum < 0 || sectionNum >= mFontLists.Count) {
			return null;
		}
			
		return CommonUtils.Get<List<FontCharacter>>(mFontLists, sectionNum);
	}
	
	public FontCharacter? GetChar(int id)
	{
		return mFontChars.Get(id);
	}
	
	/// <summary>
	/// This is one more than mNextId, which is already the id the next character will get: after
	/// ids 1 to 10, mNextId is 11 and this returns 12.
	/// </summary>
	public int NextId
	{
		get {
			return mNextId + 1;
		}
	}
	
	/// <summary>
	/// Each font goes into the slot of its family constant.
	/// </summary>
	private void LoadSymbolFonts()
	{
		LoadSymbolFont(@"Petaluma Script", "Petaluma_1.0.ttf", FONT_FAMILY_STANDARD);
		LoadSymbolFont(@"Poulsen Jazz", "PoulsenJazz.ttf", FONT_FAMILY_JAZZ);
		LoadSymbolFont(@"Poulsen Jazz Chords", "PoulsenJazzChords.ttf", FONT_FAMILY_JAZZ_CHORDS);
		LoadSymbolFont(@"Poulsen Jazz Text", "Jazz_Text_1.2.ttf", FONT_FAMILY_JAZZ_TEXT);
		LoadSymbolFont(@"Petaluma Percussion", "PetalumaPercussion.ttf", FONT_FAMILY_PERCUSSION);
	}

     public class FontCharacter
     {
		public const int TYPE_UNICODE = 0;
		public const int TYPE_EXTENDED = 1;
		public const int TYPE_ASCII = 2;
		public const int TYPE_BITMAP = 3;
		public const int TYPE_SVG = 4;
		
		public int Family { get; set; }
		public string Symbol { get; set; }
		public int Id { get; set; }
		public string? Code { get; set; }
		public int Type { get; set; }
		
		public FontCharacter(int id, int family, string symbol, int type)
		{
			Id = id;
			Family = family;
			Symbol = symbol;
			Type = type;
		}
		
		public bool IsBitmap
		{
			get {
				return Type == TYPE_BITMAP;
			}
		}
		
		public bool IsSvg
		{
			get {
				return Type == TYPE_SVG;
			}
		}
		
		public bool IsUnicode
		{
			get {
				return Type == TYPE_UNICODE;
			}
		}

		/// <summary>
		/// True for the three text types (unicode, extended, ascii) and false for bitmap and SVG.
		/// </summary>
		public bool IsSymbol
		{
			get {
				return Type <= TYPE_ASCII;
			}
		}
     }
}
