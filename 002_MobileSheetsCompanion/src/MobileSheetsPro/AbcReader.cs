/*
 * Holds two fixed size constants and AbcFile, the record LoadFile fills for one rendered ABC
 * source: id, page count, size, margin, cache key, SVG page paths and fonts.
 */
using System.Collections.Generic;
using SkiaSharp;

namespace MobileSheetsPro;

public class AbcReader{
    public const int AbcWidth = 1800;
    public const int AbcHeight = 2400;

	public class AbcFile{
		public int Id { get; set; } = -1;

		public int NumPages { get; set; } = 0;

		public int Width { get; set; }

		public int Height { get; set; }

		public int Margin { get; set; }

		public string MapName { get; set; }

		public string[] OutputFiles { get; set; }

		public Dictionary<string, SKTypeface> FontMap { get; set; } = new Dictionary<string, SKTypeface>();
	}
}
