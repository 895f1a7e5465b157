/*
 * Holds the display state of one song page: crop bounds, relative and absolute page numbers,
 * bookmark, annotation layers, separate zoom and pan for portrait and landscape, half-page
 * offsets, rotation, file index, beats per page and the source file. The copy constructor gives
 * the new page its own copies of the bookmark, half-page position, bounds and annotations, while
 * Set shares those object references and copies only the bounds. ClearData drops the per-page
 * links so the page can be emptied in place. RecentEntry tags a recently used song or setlist with
 * an id and a type, and EntryId picks the matching object's id from that type.
 */
using Avalonia;
using MobileSheetsPro;
using SkiaSharp;
using System;

namespace MobileSheetsPro
{
	public class PageInfo
	{
		/// <summary>
		/// Crop rectangle of the page. Null means no crop, and IsCropped also treats a rectangle
		/// with zero width and zero height as uncropped.
		/// </summary>
		protected NRect _bounds;

		protected int _relativePage = 0;
		protected int _absolutePage = 0;

		protected Bookmark _bookmark = null;
		protected AnnotationLayerList _annotations = null;

		/// <summary>
		/// 100 percent zoom and zero pan are the resting values that IsZoomedOrPanned checks
		/// against. Each orientation keeps its own set, so zooming in portrait leaves the landscape
		/// view as it was.
		/// </summary>
		protected double _portraitZoom = 100;
		protected double _portraitPanX = 0;
		protected double _portraitPanY = 0;
		protected double _landscapeZoom = 100;
		protected double _landscapePanX = 0;
		protected double _landscapePanY = 0;

		protected int _firstHalfOffsetY = 0;
		protected int _secondHalfOffsetY = 0;
		protected HalfPagePos _halfPagePos = null;

		protected int _rotation = 0;
		protected int _fileIndex = 0;
		protected int _beatsPerPage = 0;

		protected SongFile _file = null;

		protected bool _boundsAreDirty = false;

		protected int _rotationNeeded = 0;

		public PageInfo()
		{
		}

		public PageInfo(int relativePage, int absolutePage)
		{
			_relativePage = relativePage;
			_absolutePage = absolutePage;
		}

		/// <summary>
		/// Makes separate copies of the bookmark, half-page position and bounds. Annotations are
		/// cloned with the deepCloneAnniotations flag, so how far that copy goes depends on the
		/// flag. The SongFile reference is still shared with the source page.
		/// </summary>
		public PageInfo(PageInfo page, bool deepCloneAnniotations = false)
		{
			//Constructor to clone a page
			_relativePage = page._relativePage;
			_absolutePage = page._absolutePage;

			_bookmark = page._bookmark == null ? null : page._bookmark.Clone();
			_halfPagePos = page._halfPagePos == null ? null : page._halfPagePos.Clone();
			_annotations = page._annotations?.Clone(deepCloneAnniotations);

			_bounds = page._bounds == null ? null : new NRect(page._bounds);

			_portraitZoom = page._portraitZoom;
			_portraitPanX = page._portraitPanX;
			_portraitPanY = page._portraitPanY;
			_landscapeZoom = page._landscapeZoom;
			_landscapePanX = page._landscapePanX;
			_landscapePanY = page._landscapePanY;

			_firstHalfOffsetY = page._firstHalfOffsetY;
			_secondHalfOffsetY = page._secondHalfOffsetY;
			_rotation = page._rotation;
			_fileIndex = page._fileIndex;
			_beatsPerPage = page._beatsPerPage;

			_file = page._file;
			_boundsAreDirty = page._boundsAreDirty;
			_rotationNeeded = page._rotationNeeded;
		}

		/// <summary>
		/// Detaches the bookmark from its parent song before dropping it. The annotation list is
		/// cleared in place, so any page that received the same list through Set sees it emptied.
		/// Zoom, pan, rotation and the page numbers are left unchanged.
		/// </summary>
		public void ClearData()
		{
			if (_bookmark != null)
			{
				_bookmark.ParentSong = null;
				_bookmark = null;
			}
			_annotations?.Clear();
			_file = null;

			_bounds = null;
		}

		public bool IsCropped
		{
			get
			{
                // Example: bounds of width 0 and height 0 report not cropped, while width 0 and
                // height 50 report cropped.
                return _bounds != null && (_bounds.Width != 0 || _bounds.Height != 0);
			}
		}

        /// <summary>
        /// Right and Bottom are inclusive pixel edges. For an 800 by 600 page, only bounds (0, 0,
        /// 799, 599) count as full page. Null bounds return false.
        /// </summary>
        public bool IsCropFullPage(int pageWidth, int pageHeight)
		{
			return (_bounds != null && _bounds.Left == 0 && _bounds.Top == 0 && _bounds.Right == pageWidth - 1 && _bounds.Bottom == pageHeight - 1);
		}

		/// <summary>
		/// Unlike the copy constructor, this shares the bookmark, annotation list and half-page
		/// position with the source page, so edits to those objects show on both pages. Only the
		/// bounds get a new NRect.
		/// </summary>
		public void Set(PageInfo page)
		{
			_relativePage = page._relativePage;
			_absolutePage = page._absolutePage;
			_bookmark = page._bookmark;
			_annotations = page._annotations;
			_halfPagePos = page._halfPagePos;

			_bounds = page._bounds == null ? null : new NRect(page._bounds);

			_portraitZoom = page._portraitZoom;
			_portraitPanX = page._portraitPanX;
			_portraitPanY = page._portraitPanY;
			_landscapeZoom = page._landscapeZoom;
			_landscapePanX = page._landscapePanX;
			_landscapePanY = page._landscapePanY;

			_firstHalfOffsetY = page._firstHalfOffsetY;
			_secondHalfOffsetY = page._secondHalfOffsetY;
			_rotation = page._rotation;
			_fileIndex = page._fileIndex;
			_beatsPerPage = page._beatsPerPage;

			_file = page._file;
			_boundsAreDirty = page._boundsAreDirty;
			_rotationNeeded = page._rotationNeeded;
		}

		public bool IsZoomedOrPanned
		{
			get
			{
				// True as soon as any pan in either orientation is nonzero or either zoom differs
				// from 100.
				return (_landscapePanX != 0 || _landscapePanY != 0 || _portraitPanX != 0 || _portraitPanY != 0 || _portraitZoom != 100 || _landscapeZoom != 100);
			}
		}

		//Returns true if the 2 bounds are equal within a specified amount
		public bool BoundsAreEqual(NRect bounds, int allowedDelta)
		{
			// A null rectangle on one side matches an empty or null rectangle on the other, so two
			// null rectangles compare equal.
			if (bounds == null) return Bounds == null || Bounds.IsEmpty;
			else if (Bounds == null) return bounds.IsEmpty;

			// Each edge is checked on its own against the tolerance. With allowedDelta 2, lefts of
			// 10 and 12 pass, but 10 and 13 fail even if every other edge matches exactly.
			int left = Math.Abs(Bounds.Left - bounds.Left);
			int top = Math.Abs(Bounds.Top - bounds.Top);
			int right = Math.Abs(Bounds.Right - bounds.Right);
			int bottom = Math.Abs(Bounds.Bottom - bounds.Bottom);

			return left <= allowedDelta && top <= allowedDelta && right <= allowedDelta && bottom <= allowedDelta;
		}

		public int RelativePage
		{
			get
			{ return _relativePage; }

			set
			{ _relativePage = value; }
		}

		public int AbsolutePage
		{
			get
			{ return _absolutePage; }

			set
			{
				_absolutePage = value;
			}
		}

		public Bookmark Bookmark
		{
			get
			{ return _bookmark; }

			set
			{
				_bookmark = value;
			}
		}

		public HalfPagePos HalfPagePos
		{
			get { return _halfPagePos; }
			set { _halfPagePos = value; }
		}

		public AnnotationLayerList Annotations
		{
			get { return _annotations; }
			set { _annotations = value; }
		}

		public NRect Bounds
		{
			get { return _bounds; }
			set { _bounds = value; }
		}

		public double PortraitZoom
		{
			get { return _portraitZoom; }
			set { _portraitZoom = value; }
		}

		public double PortraitPanX
		{
			get { return _portraitPanX; }
			set { _portraitPanX = value; }
		}

		public double PortraitPanY
		{
			get { return _portraitPanY; }
			set { _portraitPanY = value; }
		}

		public double LandscapeZoom
		{
			get { return _landscapeZoom; }
			set { _landscapeZoom = value; }
		}

		public double LandscapePanX
		{
			get { return _landscapePanX; }
			set { _landscapePanX = value; }
		}

		public double LandscapePanY
		{
			get { return _landscapePanY; }
			set { _landscapePanY = value; }
		}

		public int FirstHalfOffsetY
		{
			get { return _firstHalfOffsetY; }
			set { _firstHalfOffsetY = value; }
		}

		public int SecondHalfOffsetY
		{
			get { return _secondHalfOffsetY; }
			set { _secondHalfOffsetY = value; }
		}

		public int Rotation
		{
			get { return _rotation; }
			set { _rotation = value; }
		}

		public int FileIndex
		{
			get { return _fileIndex; }
			set { _fileIndex = value; }
		}

		public int BeatsPerPage
		{
			get { return _beatsPerPage; }
			set { _beatsPerPage = value; }
		}

		public SongFile File
        {
            get { return _file; }
            set { _file = value; }
        }

		public bool HasTextPage() => _file != null && _file.IsTextBased;

		/// <summary>
		/// Returns the file only when it is text based, and otherwise returns null, including when
		/// no file is set.
		/// </summary>
		public SongFile GetTextFile() => HasTextPage() ? _file : null;

		public bool BoundsAreDirty
		{
			get
			{ return _boundsAreDirty; }
			set
			{
				_boundsAreDirty = value;
			}
		}

		public int RotationNeeded
		{
			get
			{ return _rotationNeeded; }
			set
			{
				_rotationNeeded = value;
			}
		}
    }

	public class RecentEntry
	{
		public int _id;
		public Song _song = null;
        public Setlist _setlist = null;

		/// <summary>
		/// The type tag decides which of _song and _setlist is meant. Each constructor sets exactly
		/// one of them and leaves the other null.
		/// </summary>
		public int _type = RECENT_TYPE_SONG;

		public static int RECENT_TYPE_SONG = 0;
		public static int RECENT_TYPE_SETLIST = 1;

		public RecentEntry(int id, Song song)
		{
			_id = id;
			_song = song;
			_type = RECENT_TYPE_SONG;
		}

		public RecentEntry(int id, Setlist setlist)
		{
			_id = id;
			_setlist = setlist;
			_type = RECENT_TYPE_SETLIST;
		}

		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		public Song Song
		{
			get { return _song; }
			set { _song = value; }
		}

		public Setlist Setlist
		{
			get { return _setlist; }
			set { _setlist = value; }
		}

		public int Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public int EntryId
		{
			// Needs the object that matches Type to be set. If Type is changed without assigning
			// the matching song or setlist, this reads Id from a null reference.
			get { return _type == RECENT_TYPE_SONG ? _song.Id : _setlist.Id; }
		}
	}

}
