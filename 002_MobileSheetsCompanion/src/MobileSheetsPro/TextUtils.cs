/*
 * Static text helpers, mostly index searches that find word boundaries by whitespace over strings
 * and StringBuilders, returning -1 when a search runs out. The rest check for right-to-left,
 * Arabic and Hebrew characters, map font names to family codes, find a leading ChordPro directive,
 * unescape lines, detect emoji, and pick the first letter of a word for Thai.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace MobileSheetsPro;

public class TextUtils {
	// ChordPro comment lines start with this.
	public const string CHOPRO_COMMENT = "#";

	/// <summary>
	/// Scans forward from startIndex and returns the first position holding c. Returns -1 when
	/// there is no match or when startIndex is at or past the end; for example, ',' in "a,b" from 0
	/// gives 1.
	/// </summary>
	public static int IndexOf(char c, int startIndex, StringBuilder buffer) {
		int num = buffer.Length;
		if (startIndex >= num) {
			return -1;
		}

		int num2 = startIndex;
		while (num2 < num) {
			if (c == buffer[num2]) {
				return num2;
			}

			num2++;
		}

		return -1;
	}

	/// <summary>
	/// Searches only the half-open range [startIndex, endIndex), so endIndex must not exceed
	/// str.Length. The next character is read only while still in range, so the last step never
	/// indexes at endIndex.
	/// </summary>
	public static int IndexOf(string str, char c, int startIndex, int endIndex) {
		if (startIndex >= endIndex) {
			return -1;
		}

		char c2 = str[startIndex];
		while (startIndex < endIndex) {
			if (c2 == c) {
				return startIndex;
			}

			startIndex++;
			if (startIndex < endIndex) {
				c2 = str[startIndex];
			}
		}

		return -1;
	}

	/// <summary>
	/// Skips whitespace and returns the index of the first non-whitespace character, or -1 if only
	/// whitespace remains; for example, "  ab" from 0 gives 2.
	/// </summary>
	public static int FindStartOfNextWord(string str, int startIndex) {
		int num = startIndex;
		int length = str.Length;
		while (num < length && char.IsWhiteSpace(str[num])) {
			num++;
		}

		if (num >= length) {
			return -1;
		}

		return num;
	}

	/// <summary>
	/// Same rule as the string overload, applied to a StringBuilder.
	/// </summary>
	public static int FindStartOfNextWord(StringBuilder str, int startIndex) {
		int num = startIndex;
		int length = str.Length;
		while (num < length && char.IsWhiteSpace(str[num])) {
			num++;
		}

		if (num >= length) {
			return -1;
		}

		return num;
	}

	/// <summary>
	/// Returns the first whitespace index at or after startIndex, which is one past the word's last
	/// character. A negative start gives -1, and so does a word that runs to the end: for "ab cd",
	/// start 0 gives 2 and start 3 gives -1.
	/// </summary>
	public static int FindEndOfWord(string str, int startIndex) {
		int num = startIndex;
		if (num < 0) {
			return -1;
		}

		int length = str.Length;
		//go to the end of the current word
		while (num < length && !char.IsWhiteSpace(str[num])) {
			num++;
		}

		if (num >= length) {
			return -1;
		}

		return num;
	}

	public static int FindEndOfWord(StringBuilder str, int startIndex) {
		int num = startIndex;
		if (num < 0) {
			return -1;
		}

		int length = str.Length;
		//go to the end of the current word
		while (num < length && !char.IsWhiteSpace(str[num])) {
			num++;
		}

		if (num >= length) {
			return -1;
		}

		return num;
	}

	/// <summary>
	/// Walks back to the first character of the word containing startIndex. From whitespace it
	/// returns the next index, so in "ab cd" start 2 gives 3 and start 4 also gives 3. A negative
	/// start is returned unchanged, and a start past the end gives the last index.
	/// </summary>
	public static int FindStartOfCurrentWord(string str, int startIndex) {
		int num = startIndex;
		if (num < 0) {
			return startIndex;
		}

		if (num >= str.Length) {
			return str.Length - 1;
		}

		if (!char.IsWhiteSpace(str[num])) {
			num--;
			while (num >= 0 && !char.IsWhiteSpace(str[num])) {
				num--;
			}
		}

		if (num >= 0) {
			return num + 1;
		}

		return 0;
	}

	/// <summary>
	/// Backs over the current word, then over whitespace, and returns one past the last character
	/// of the previous word. In "ab cd", start 4 gives 2; with no earlier word the result is -1.
	/// </summary>
	public static int FindEndOfPreviousWord(string str, int startIndex) {
		int num = startIndex;
		if (num < 0) {
			return startIndex;
		}

		if (num >= str.Length) {
			return str.Length - 1;
		}

		if (!char.IsWhiteSpace(str[num])) {
			num--;
			while (num >= 0 && !char.IsWhiteSpace(str[num])) {
				num--;
			}
		}

		while (num >= 0 && char.IsWhiteSpace(str[num])) {
			num--;
		}

		if (num >= 0) {
			return num + 1;
		}

		return num;
	}

	/// <summary>
	/// Unlike the branch below, a start inside a word returns that word's end even when it equals
	/// the length. In "ab cd", start 0 gives 2, but start 2 reaches 5 and gives -1. startIndex must
	/// be a valid index.
	/// </summary>
	public static int FindEndOfNextWord(string str, int startIndex) {
		int num = startIndex;
		int length = str.Length;
		if (!char.IsWhiteSpace(str[num])) {
			num++;
			//go to the end of the current word
			while (num < length && !char.IsWhiteSpace(str[num])) {
				num++;
			}

			return num;
		}

		//go to the end of the whitespace
		while (num < length && char.IsWhiteSpace(str[num])) {
			num++;
		}

		//go to the end of the next word
		while (num < length && !char.IsWhiteSpace(str[num])) {
			num++;
		}

		if (num >= length) {
			return -1;
		}

		return num;
	}

	/// <summary>
	/// Keeps only the whitespace characters, in order; for example, "a b\tc" gives " \t".
	/// </summary>
	public static string GetSpaces(string str) {
		var stringBuilder = new StringBuilder(str.Length);
		string text = str;
		foreach (char c in text) {
			if (char.IsWhiteSpace(c)) {
				stringBuilder.Append(c);
			}
		}

		return stringBuilder.ToString();
	}

	public static Regex EmojiRegex = new(Strings.EmojiRegex);

	/// <summary>
	/// Compares case-insensitively and returns codes 1 to 9, or -1 for null or no match. The
	/// SourceHan names are compared after removing Strings.Regular_NoSpace, so a Regular-suffixed
	/// name maps like its base.
	/// </summary>
	public static int GetFamilyForFont(string fontName) {
		if (fontName != null) {
			if (fontName.Equals(Strings.PhonetsAlt, StringComparison.OrdinalIgnoreCase)) {
				return 1;
			}

			if (fontName.Equals(Strings.Hindi, StringComparison.OrdinalIgnoreCase)) {
				return 2;
			}

			if (fontName.Equals(Strings.Bengali, StringComparison.OrdinalIgnoreCase)) {
				return 3;
			}

			var text = fontName.Replace(Strings.Regular_NoSpace, "");
			if (text.Equals(Strings.SourceHan_Simplified, StringComparison.OrdinalIgnoreCase)) {
				return 4;
			}

			if (text.Equals(Strings.SourceHan_Japanese, StringComparison.OrdinalIgnoreCase)) {
				return 5;
			}

			if (text.Equals(Strings.SourceHan_Korean_KR, StringComparison.OrdinalIgnoreCase)) {
				return 6;
			}

			if (text.Equals(Strings.SourceHan_Korean, StringComparison.OrdinalIgnoreCase)) {
				return 7;
			}

			if (text.Equals(Strings.SourceHan_TW, StringComparison.OrdinalIgnoreCase)) {
				return 8;
			}

			if (text.Equals(Strings.SourceHan_Mixed, StringComparison.OrdinalIgnoreCase)) {
				return 9;
			}
		}

		return -1;
	}

	/// <summary>
	/// True if any character falls in the Hebrew and Arabic blocks, Arabic Supplement, or parts of
	/// Arabic Presentation Forms A and B. Null or empty text gives false.
	/// </summary>
	public static bool IsRtl(string text) {
		if (string.IsNullOrEmpty(text)) {
			return false;
		}

		int length = text.Length;
		for (int i = 0; i < length; i++) {
			char c = text[i];
			if ((c >= '\u0590' && c <= '\u06ff') || (c >= '\u0750' && c <= '\u077f') ||
			    (c >= 'ﭐ' && c <= '\ufc3f') || (c >= 'ﹰ' && c <= 'ﻼ')) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Narrower than the string overload: only U+0590 to U+06FF counts.
	/// </summary>
	public static bool IsRtl(char ch) {
		if (ch >= '\u0590') {
			return ch <= '\u06ff';
		}

		return false;
	}

	public static bool IsArabic(char ch) {
		if (ch >= '\u0600') {
			return ch <= '\u06ff';
		}

		return false;
	}

	public static bool IsHebrew(char ch) {
		if (ch >= '\u0590') {
			return ch <= '\u05ff';
		}

		return false;
	}

	/// <summary>
	/// With no '{', IndexOf gives -1, the loop never runs, and -1 is returned. Otherwise "
	/// {title}" gives 2, while "x{y}" gives -1 because a non-space character precedes the brace.
	/// </summary>
	public static int GetFirstDirectiveIndex(string line) {
		int num = line.IndexOf('{');
		bool flag = true;
		for (int i = 0; i < num; i++) {
			if (!char.IsWhiteSpace(line[i])) {
				flag = false;
				break;
			}
		}

		return flag ? num : -1;
	}

	/// <summary>
	/// Every occurrence of each match is replaced by its unescaped form. If an unescape throws, the
	/// loop stops and the line keeps the replacements already made.
	/// </summary>
	public static string UnescapeLine(string line) {
		var matchCollection = Regex.Matches(line, Strings.EscapeAndPipeRegex);
		try {
			foreach (Match match in matchCollection) {
				line = line.Replace(match.Value, Regex.Unescape(match.Value));
			}
		} catch (Exception) {
		}

		return line;
	}

	public static bool ContainsEmoji(string message) {
		return EmojiRegex.IsMatch(message);
	}

	/// <summary>
	/// Needs a non-empty string. When a Thai leading vowel (U+0E40 to U+0E44) comes before a Thai
	/// consonant, the consonant is returned instead of the first character.
	/// </summary>
	public static char First(string a) {
		char c = a[0];
		if (a.Length > 1) {
			char c2 = a[1];
			if (c >= '\u0e40' && c <= '\u0e44' && c2 >= 'ก' && c2 <= '\u0e2e') {
				return c2;
			}
		}

		return c;
	}
}
