/*
 * Pairs a PangoSpan with a base position and its own paint, then draws background and foreground
 * at that position plus OffsetX and OffsetY. It also hit-tests the span's URL and frees the span
 * and paint in Cleanup.
 */
using SkiaSharp;

namespace MobileSheetsPro;

public class TextWord {
	protected PangoSpan _span;

	protected double _x;

	protected double _y;

	protected Avalonia.Point _point;

	protected SKPaint _paint;

	public TextWord(PangoSpan span, double x, double y, SKPaint paint) {
		_span = span;
		_x = x;
		_y = y;
		// Cloned so that changes to the caller's paint don't reach this word, and so Cleanup can
		// dispose this copy alone.
		_paint = paint.Clone();
	}

	public SKPaint Paint => _paint;

	public double OffsetX { get; set; }

	public double OffsetY { get; set; }

	public bool Underline { get; set; } = false;

	public virtual void Cleanup() {
		_span?.Cleanup();
		_paint?.Dispose();
		_paint = null;
	}

	public virtual bool IsUrl => _span.IsUrl;

	public virtual string GetUrl(double x, double y) {
		// The hit box runs from _x to _x plus the width, and from _y minus the height up to _y, so
		// _y is treated as the bottom edge. OffsetX and OffsetY are not included.
		if (_span.IsUrl && x >= _x && x <= _x + GetWidth() && y >= _y - GetHeight() && y <= _y) {
			return _span.Url;
		}

		return null;
	}

	public virtual void RenderBackground(SKCanvas canvas) {
		// The flag is copied onto the span as a single black underline on each render; clearing it
		// later does not reset the span.
		if (Underline) {
			_span.TextUnderline = PangoSpan.Underline.Single;
			_span.UnderlineColor = Colors.BLACK;
		}

		_span.RenderBackground(canvas, _x + OffsetX, _y + OffsetY, _paint);
	}

	public virtual void RenderForeground(SKCanvas canvas) {
		if (Underline) {
			_span.TextUnderline = PangoSpan.Underline.Single;
			_span.UnderlineColor = Colors.BLACK;
		}

		_span.RenderForeground(canvas, _x + OffsetX, _y + OffsetY, _paint);
	}

	public virtual double GetWidth() {
		return _span.GetWidth(_paint);
	}

	public virtual double GetHeight() {
		return _span.GetHeight(_paint);
	}

	public virtual void Offset(double dx, double dy) {
		_x += dx;
		_y += dy;
	}

	public void OffsetToZero() {
		_x = 0.0;
		_y = 0.0;
	}

	public double X {
		get => _x;
		set => _x = value;
	}

	public double Y {
		get => _y;
		set => _y = value;
	}

	public PangoSpan Span {
		get => _span;
		set => _span = value;
	}
}
