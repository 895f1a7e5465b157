using MobileSheetsPro;
using Avalonia;
using SkiaSharp;
using Avalonia.Media.Imaging;
using SkiaSharp.HarfBuzz;

namespace MobileSheetsPro
{
	public class PageViewData
	{
		public Song Song { get; set; } = null;

		/// <summary>
		/// -1 pairs with a null Song to mark a page with no song assigned.
		/// </summary>
		public int SongIndex { get; set; } = -1;

		// The overall page within the entire song book
		public int AbsolutePage { get; set; } = 0;
		// The relative page within the song
		public int RelativePage { get; set; } = 0;

		// Our rendered bitmap
		public BitmapData Bitmap { get; set; } = null;

		// The scale of our source file page to bitmap
		public double SourceScaleX { get; set; } = 1.0f;
		public double SourceScaleY { get; set; } = 1.0f;

		// Our unscaled size ( at the scale this bitmap was rendered at )
		public NPointF RawDocSize { get; set; } = null;
		// Our final drawn size
		public NPointF ScaledSize { get; set; } = null;

		public int RawScaledWidth { get; set; } = 0;
		public int RawScaledHeight { get; set; } = 0;

		public bool Error { get; set; } = false;

		// Our unscaled bounds
		public NRectF Bounds { get; set; } = new NRectF();
		// Our document space bounds as drawn on screen (possibly scaled up or down)
		public NRectF ScaledBounds { get; set; } = new NRectF();
		// Our document space zoom level
		public double Zoom { get; set; } = 1.0;

		// Not applied to BOUNDS
		public int OffsetX { get; set; } = 0;
		public int OffsetY { get; set; } = 0;

		public enum DataState
		{
			Idle = 0,
			Sizing,
			Rendering,
			// rendered: the bitmap (or the error) is final
			VALID
		}
		/// <summary>
		/// Reset returns to Idle; SetData copies the source's state, including Sizing or Rendering.
		/// </summary>
		public DataState State { get; set; } = DataState.Idle;

		public AnnotationLayerList Annotations { get; set; } = null;

		public int LayerIndex { get; set; } = 0;
		public int Rotation { get; set; } = 0;

		public PdfLink[] PdfLinks { get; set; } = null;
		/// <summary>
		/// Tells an unchecked page apart from one checked that may still hold null PdfLinks.
		/// </summary>
		public bool CheckedForLinks { get; set; } = false;

		/// <summary>
		/// Copied and reset alongside Zoom but kept apart from it.
		/// </summary>
		public double FutureZoom { get; set; } = 1.0f;

		// Set to true if this is just the next up link, not a page actually on screen
		public bool IsNextUpPage { get; set; } = false;

		public PageViewData()
		{
			Song = null;

			SongIndex = -1;
			AbsolutePage = 0;
			RelativePage = 0;

			Bitmap = null;

			SourceScaleX = 1.0f;
			SourceScaleY = 1.0f;

			RawDocSize = null;
			ScaledSize = null;

			RawScaledWidth = 0;
			RawScaledHeight = 0;

			Error = false;

			Bounds = new NRectF();
			ScaledBounds = new NRectF();

			Zoom = 1.0f;

			OffsetX = 0;
			OffsetY = 0;

			State = DataState.Idle;

			Annotations = null;
			LayerIndex = 0;
			Rotation = 0;

			PdfLinks = null;
			CheckedForLinks = false;

			IsNextUpPage = false;

			FutureZoom = 1.0f;
		}

		/// <summary>
		/// Keep these values in step with the constructor, so a reset page matches a freshly
		/// created one.
		/// </summary>
		/// <summary>
		/// An empty page before a song's first page, so the song keeps its absolute page numbers.
		/// </summary>
		public static PageViewData CreateBlankStarter(int absolutePage)
		{
			return new PageViewData { AbsolutePage = absolutePage, State = DataState.VALID };
		}

		public void Reset()
		{
			Song = null;

			SongIndex = -1;
			AbsolutePage = 0;
			RelativePage = 0;

			Bitmap = null;

			SourceScaleX = 1.0f;
			SourceScaleY = 1.0f;

			RawDocSize = null;
			ScaledSize = null;

			RawScaledWidth = 0;
			RawScaledHeight = 0;

			Error = false;

			// Bounds are cleared in place rather than replaced, so anything holding these
			// rectangles keeps a live reference.
			Bounds.Set(0, 0, 0, 0);
			ScaledBounds.Set(0, 0, 0, 0);

			Zoom = 1.0f;

			OffsetX = 0;
			OffsetY = 0;

			State = DataState.Idle;

			Annotations = null;
			LayerIndex = 0;
			Rotation = 0;

			PdfLinks = null;
			CheckedForLinks = false;

			IsNextUpPage = false;

			FutureZoom = 1.0f;
		}

		/// <summary>
		/// RawDocSize and ScaledSize get new NPointF instances and Bounds are set in place, so this
		/// page keeps its own objects for these; Song, Bitmap, Annotations and PdfLinks end up
		/// shared with data.
		/// </summary>
		public void SetData(PageViewData data)
		{
			Song = data.Song;

			SongIndex = data.SongIndex;
			AbsolutePage = data.AbsolutePage;
			RelativePage = data.RelativePage;

			Bitmap = data.Bitmap;

			SourceScaleX = data.SourceScaleX;
			SourceScaleY = data.SourceScaleY;

			RawScaledWidth = data.RawScaledWidth;
			RawScaledHeight = data.RawScaledHeight;

			Error = data.Error;

			RawDocSize = new NPointF( data.RawDocSize );
			ScaledSize = new NPointF( data.ScaledSize );

			Bounds.Set(data.Bounds);
			ScaledBounds.Set(data.ScaledBounds);

			OffsetX = data.OffsetX;
			OffsetY = data.OffsetY;

			State = data.State;

			Annotations = data.Annotations;
			LayerIndex = data.LayerIndex;
			Rotation = data.Rotation;

			PdfLinks = data.PdfLinks;
			CheckedForLinks = data.CheckedForLinks;

			IsNextUpPage = data.IsNextUpPage;

			Zoom = data.Zoom;
			FutureZoom = data.FutureZoom;
		}

		public bool HasBitmap
		{
			get
			{
				// A usable image needs at least 4 bytes per pixel of raw data, e.g. 100 x 50 needs
				// 20000 bytes; a shorter buffer reports no bitmap.
				return Bitmap != null && Bitmap.Width > 0 && Bitmap.Height > 0 && Bitmap.RawData != null && Bitmap.RawData.Length >= (Bitmap.Width * Bitmap.Height * 4);
            }
		}
    }

}
