/*
 * Lets the user edit page crop bounds on a deep copy of a setlist and its songs, then copies any
 * changed bounds back onto the original songs when OK is pressed. The Loaded handler clones the
 * setlist, builds an editor display engine with crop adapters, and opens the copy at the chosen
 * song and page. Reset, clear, auto-crop and drag-cropping all change only the copy. A crop mode
 * read from preferences decides how far one change spreads: the current page, pages of the same
 * file, the whole current song, or every song in the setlist. Closing clears the copies and stops
 * the engine.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Styling;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;
using Utility;

namespace MobileSheetsCompanion.Editor;

public partial class CropEditorDialog : Window, DisplayEngine.PageTurnListener, CropListener
{
	/// <summary>
	/// Invoked only by OK, after the bounds have been copied back and before the window closes.
	/// </summary>
	private Action okAction;

	/// <summary>True once OK has copied the crop back to the song.</summary>
	public bool CropApplied { get; private set; }
	private DisplayEngine displayEngine;
	private int cropPage;
	/// <summary>
	/// Holds one of the CROP_OPTION values; it is read from the "Crop Options" preference on load
	/// and saved again only when the settings dialog changes it.
	/// </summary>
	private int cropMode = 0;
	/// <summary>
	/// Set by the progress dialog's cancel callback and polled by the background auto-crop loop
	/// between pages and files.
	/// </summary>
	private bool cancelProcess = false;
	private Song cropSong;
	/// <summary>
	/// Receives the edited bounds on OK; reset reads its songs back by index.
	/// </summary>
	private Setlist originalSetlist;
	private Setlist copiedSetlist;
	/// <summary>
	/// Starts as the copy, then is replaced by the engine's active setlist after loading;
	/// library-mode actions iterate it.
	/// </summary>
	private Setlist engineSetlist;
	private MobileSheetsCommonApp commonApp = MobileSheetsCommonApp.Instance;
	
	/// <summary>
	/// OnPageCropped uses these modes: SONG touches only the cropped page, SETLIST copies to pages
	/// of the same file in the current song, APP copies to every page of the current song, and
	/// LIBRARY copies to every page of every song.
	/// </summary>
	private const int CROP_OPTION_SONG = 0;
	private const int CROP_OPTION_SETLIST = 1;
	private const int CROP_OPTION_APP = 2;
	private const int CROP_OPTION_LIBRARY = 3;

	// empty constructor, used by Avalonia xaml wizard
	public CropEditorDialog()
	{
		InitializeComponent();
	}
	
	/// <summary>
	/// The engine is not built here; the Loaded handler does that work, and page is passed to
	/// LoadSetlist as the starting page.
	/// </summary>
	public CropEditorDialog(Action onSuccess, Setlist setlist, Song songToCrop, int page)
	{
		InitializeComponent();
		Icon = CommonUtils.GetIcon(Material.Icons.MaterialIconKind.Crop); // crop icon
		okAction = onSuccess;
		originalSetlist = setlist;
		cropSong = songToCrop;
		cropPage = page;
		Closing += Dialog_Closing;
		Loaded += CropEditorDialog_Loaded;
	}

	private async void CropEditorDialog_Loaded(object? sender, RoutedEventArgs e)
	{
		// Unsubscribing first makes the setup run only once, even if the window is loaded again.
		Loaded -= CropEditorDialog_Loaded;
		btnOK.Focus();
		try
		{
			// Index of the song in the source list; used as the starting song when the copy is
			// loaded, so it must be computed before cloning. A sorted list is built first when none
			// is cached yet (as OK does), e.g. for the one-song list the song editor passes.
			List<Song> songs = originalSetlist.GetSongs();
			if (songs == null)
			{
				originalSetlist.CreateSortedList(commonApp.TitleFormatter);
				songs = originalSetlist.GetSongs();
			}
			int selectedAt = songs.IndexOf(cropSong);
			// For a reversed manual sort the index is mirrored; with 5 songs, index 1 becomes 5 -
			// 1 - 1 = 3.
			if(!originalSetlist.Ascending && originalSetlist.SortBy == SongGroup.SORT_GROUP_MANUAL)
				selectedAt = songs.Count - 1 - selectedAt;  // real setlist display is reversed, so calculate index differently

			// The clone is taken only after the index is found, because IndexOf needs the original
			// song reference.
			copiedSetlist = originalSetlist.CloneSetlistAndSongs();
			engineSetlist = copiedSetlist;
			displayEngine = new EditorEngine(commonApp);
			await displayEngine.Initialize(false, layoutGrid);
			displayEngine.SetPagesToRender(1, 1);
			CropAdapter adapter = new CropAdapter();
			// Widens the adapter gap by the grid's left margin so the spacing between pages
			// includes that margin.
			adapter.GAP += layoutGrid.Margin.Left;
			adapter.SetDisplayEngine(displayEngine, true);
			CropPageAdapter pageAdapter = new CropPageAdapter(displayEngine, this);
			displayEngine.DataCache.SetAllowCrop(false);
			displayEngine.DataCache.SetAllowZoom(false);
			await displayEngine.SetAdapter(adapter, pageAdapter, false);
			Title = StringLoader.Get("S_CROP_TITLE", 0, 0);
			// The listener is attached before LoadSetlist so that the first page change already
			// updates the title and arrows.
			displayEngine.MyPageTurnListener = this;
			await displayEngine.LoadSetlist(copiedSetlist, selectedAt, cropPage); // we need to load everything, which means setting the page
			engineSetlist = displayEngine.ActiveSetlist;
			
			PreferenceDocument prefs = new PreferenceDocument("Crop Options");
			prefs.Open();
			cropMode = prefs.GetInt("Crop Mode", cropMode);
			// A negative Id marks a setlist with no library behind it, so a saved library mode
			// falls back to whole-song cropping; the settings dialog hides that option for the
			// same case.
			if (cropMode >= CROP_OPTION_LIBRARY && engineSetlist.Id < 0) // cant crop library
				cropMode = CROP_OPTION_APP;
		}
		catch (Exception ex)
		{
			ExceptionHandler.HandleException(ex);
		}
	}

	private void Dialog_Closing(object? sender, WindowClosingEventArgs e)
	{
		// The engine's setlist is cleared before the copy and before the engine stops; the
		// references are then dropped so that a later OK finds copiedSetlist null.
		Closing -= Dialog_Closing;
		engineSetlist?.ClearData();
		copiedSetlist?.ClearData();
		displayEngine?.Stop();
		displayEngine?.ClearDisplay();
		displayEngine?.ClearAllCaches(false, true);
		displayEngine?.Adapter?.Purge();
		originalSetlist = null;
		engineSetlist = null;
		copiedSetlist = null;
	}

	// onPageChange
	public void OnPageChanged(int page)
	{
		if (displayEngine != null)
		{
			// The title shows the one-based page within the current song and that song's page
			// count, falling back to the engine's total when no song is current.
			Title = StringLoader.Get("S_CROP_TITLE", displayEngine.CurrentRelativePage + 1, displayEngine.CurrentSong != null ? displayEngine.CurrentSong.TotalPages : displayEngine.TotalPages);
			RefreshPageControls();
		}

	}

	private void RefreshPageControls()
	{
		// Each arrow is shown only while the adapter reports that moving that way is possible.
		if (prevButton != null && displayEngine?.Adapter != null)
		{
			prevButton.IsVisible = displayEngine.Adapter.CanGotoPreviousPage(false);
		}

		if (nextButton != null && displayEngine?.Adapter != null)
		{
			nextButton.IsVisible = displayEngine.Adapter.CanGotoNextPage(false);
		}
	}

	/// <summary>
	/// Both null gives false, a null with a non-null gives true, and otherwise the rects are
	/// compared with Equals; an empty rect and a null rect therefore count as different.
	/// </summary>
	private bool PageInfoBoundsNotEqual(NRect a, NRect b)
	{
		if(a == null)
			return b != null;  // Check if both are null or if not null, compare objects
		return !a.Equals(b);  // If a is not null, compare
	}

	public void btnBack_Click(object? sender, RoutedEventArgs e)
	{
		Close(false);
	}

	public async void settingsItem_Click(object? sender, RoutedEventArgs e)
	{
		// The callback writes the preference only when the mode actually changes, so reopening
		// settings and keeping the mode costs nothing.
		CropSettingsDialog cropDlg = new(cropMode, (mode, force) =>
		{
			if (mode != cropMode)
			{
				cropMode = mode;
				PreferenceDocument.CommitInt("Crop Options", "Crop Mode", cropMode);
			}
		}, engineSetlist.Id >= 0); // hide library option for temp setlists
		await cropDlg.ShowDialog(this);
	}

	public async void resetItem_Click(object? sender, RoutedEventArgs e)
	{
		// Reset restores the original song's bounds, either for every song in library mode or for
		// the current song only, then refreshes the display.
		if (cropMode == CROP_OPTION_LIBRARY)
		{
			foreach (Song song in engineSetlist.GetSongs())
			{
				applyCrop(song);
			}
		}
		else
		{
			Song song = displayEngine.CurrentSong;
			applyCrop(song);
		}
		await displayEngine.Refresh(false);
	}
	
	private void applyCrop(Song song)
	{
		// The original song is found by position, so this relies on the copy keeping the same
		// order as the original list.
		int index = copiedSetlist.GetSongs().IndexOf(song);
		Song original = originalSetlist.GetSongs()[index];
		if (original != null)
		{
			int count = song.Pages.Count;
			for (int i = 0; i < count; i++)
			{
				var page = song.Pages[i];
				var originalPage = original.GetPageInfo(i);
				// Pages missing on either side are skipped. A null edited rect gets a new copy, an
				// existing one is overwritten in place, and a missing original bound empties it.
				if (page != null && originalPage != null)
				{
					var originalBounds = originalPage.Bounds;
					if (page.Bounds == null)
					{
						page.Bounds = originalBounds != null ? new NRect(originalBounds) : null;
					}
					else if (originalBounds != null)
					{
						page.Bounds.Set(originalBounds);
					}
					else
					{
						page.Bounds.SetEmpty();
					}
				}
			}
			
		}
	}

	private void clearCrop(Song song)
	{
		// Only existing rects are emptied; null bounds stay null, and both mean uncropped.
		foreach (PageInfo page in song.Pages)
		{
			if (page.Bounds != null)
			{
				page.Bounds.SetEmpty();
			}
		}
	}

	private void autoCropSong(SinglePageRenderer tRaw, Song song)
	{
		// Text songs have no rendered image to measure, so nothing is cropped.
		if (song.IsText())
			return;
		// Only the page currently shown is rendered and cropped, not the whole song.
		PageInfo pageInfo = song.GetPageInfo(displayEngine.CurrentRelativePage);
		NPointF pageSize = new();
		BitmapData data = tRaw.RenderPage(song, pageInfo.File, pageInfo.RelativePage, out pageSize);
		if (data != null)
		{
			pageInfo.Bounds = ImageProcessor.CalculateAutoCropBounds(data.GetPixels(), data.Width, data.Height);
			// All four edges are divided by pageSize.X and truncated; for example, a left edge of
			// 301 with X equal to 2 becomes 150.
			pageInfo.Bounds.Left = (int)(pageInfo.Bounds.Left / pageSize.X);
			pageInfo.Bounds.Top = (int)(pageInfo.Bounds.Top / pageSize.X);
			pageInfo.Bounds.Right = (int)(pageInfo.Bounds.Right / pageSize.X);
			pageInfo.Bounds.Bottom = (int)(pageInfo.Bounds.Bottom / pageSize.X);
			// The rendered bitmap is handed back to BMM once its pixels have been measured.
			BMM.Instance.FreeBitmapData(data);
		}
	}

	private async Task autoCropAllSongs()
	{
		// Returns early when the current song is text, even in library mode where other songs
		// could be cropped.
		if (displayEngine.CurrentSong.IsText())
			return;
		cancelProcess = false;
		SinglePageRenderer raw = new();
		
		ProgressDialog cropProgess = new ProgressDialog(StringLoader.Get("S_AUTO_CROP"), StringLoader.Get("S_CALCULATING_CROP"), true, async (dlg) =>
		{
			// The callback only raises the flag; the worker stops at its next check, so the page
			// or file in progress still finishes.
			cancelProcess = true; // flag to cancel
			return await Task.FromResult(true);
		});
		cropProgess.Show(this);
		TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
		// Rendering runs off the UI thread. The completion source is set after the try/catch, so a
		// failed crop still lets the dialog close and the display refresh.
		await Task.Run(() =>
		{
			try
			{
				if (cropMode == CROP_OPTION_LIBRARY)
				{
					foreach (Song song in engineSetlist.GetSongs())
					{
						if (cancelProcess)
							break;
						autoCropSongPages(raw, song);
					}
				}
				else
				{
					Song song = displayEngine.CurrentSong;
					autoCropSongPages(raw, song);
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
			tcs.SetResult(true);
		});
		await tcs.Task;
		cropProgess.Close();
		await displayEngine.Refresh(false);
	}

	private void autoCropSongPages(SinglePageRenderer raw, Song song)
	{
		// Each file's pages are mapped to song page indexes through the song's starting page for
		// that file. Pages of a non-croppable file are looped over but never rendered.
		foreach (SongFile file in song.Files)
		{
			int numPages = file.NumPages;
			int startPage = song.GetStartingPage(file);
			NPointF pageSize = new();
			for (int i = 0; i < numPages; i++)
			{
				if (file.IsCroppable)
				{
					BitmapData data = raw.RenderPage(song, file, startPage + i, out pageSize);
					if (data != null)
					{
						PageInfo pageInfo = song.GetPageInfo(startPage + i);
						pageInfo.Bounds = ImageProcessor.CalculateAutoCropBounds(data.GetPixels(), data.Width, data.Height);
						pageInfo.Bounds.Left = (int)(pageInfo.Bounds.Left / pageSize.X);
						pageInfo.Bounds.Top = (int)(pageInfo.Bounds.Top / pageSize.X);
						pageInfo.Bounds.Right = (int)(pageInfo.Bounds.Right / pageSize.X);
						pageInfo.Bounds.Bottom = (int)(pageInfo.Bounds.Bottom / pageSize.X);
						BMM.Instance.FreeBitmapData(data);
					}
					if (cancelProcess)
						break;
				}
			}
			if (cancelProcess)
				break;
		}
	}
	
	// handle crop zoom region end
	public void OnPageCropped(PageView pageView, PageInfo pageInfo)
	{
		// these pageViews might need always adapted as well, so it appears instant
		if (cropMode == CROP_OPTION_SONG)
			return;  // no need to update any others as its just the current page
		// Cropping stretched to the whole raw document counts as no crop, so the other pages are
		// emptied rather than given a full-page rect.
		Song song = displayEngine.CurrentSong;
		bool isFullPage = pageInfo.IsCropFullPage((int)pageView.PageData.RawDocSize.X, (int)pageView.PageData.RawDocSize.Y);
		if (cropMode == CROP_OPTION_SETLIST)
		{
			foreach (PageInfo information in song.Pages)
			{
				// Pages from a different file in the same song are skipped, because their page
				// size may differ.
				if (information == pageInfo || information.File != pageInfo.File)
					continue; // skip current
				if (isFullPage)
				{
					if (information.Bounds != null)
						information.Bounds.SetEmpty();
				}
				else
				{
					if (information.Bounds != null)
						information.Bounds.Set(pageInfo.Bounds);
					else
						information.Bounds = new NRect(pageInfo.Bounds);
				}
			}
		}
		else if (cropMode == CROP_OPTION_APP)
		{
			foreach (PageInfo information in song.Pages)
			{
				if (information == pageInfo)
					continue; // skip current
				if (isFullPage)
				{
					if (information.Bounds != null)
						information.Bounds.SetEmpty();
				}
				else
				{
					if (information.Bounds != null)
						information.Bounds.Set(pageInfo.Bounds);
					else
						information.Bounds = new NRect(pageInfo.Bounds);
				}
			}
		}
		else if (cropMode == CROP_OPTION_LIBRARY) // library crop, so set all bounds
		{
			// Every page of every song in the engine's setlist is affected, not just the pages on
			// screen.
			foreach (Song songInfo in engineSetlist.GetSongs())
			{
				foreach (PageInfo information in songInfo.Pages)
				{
					if (information == pageInfo) // skip current page
						continue;
					if (isFullPage)
					{
						if (information.Bounds != null)
							information.Bounds.SetEmpty();
					}
					else
					{
						if (information.Bounds != null)
							information.Bounds.Set(pageInfo.Bounds);
						else
							information.Bounds = new NRect(pageInfo.Bounds);
					}
				}
			}
		}
		
		// The other visible page views reload their bounds so the spread crop shows at once. The
		// cast assumes the CropAdapter set during load.
		CropAdapter childAdapter = (CropAdapter)displayEngine.Adapter;
		SparseArray<PageView> children = childAdapter.ChildViews;
		foreach (CropPageView pView in children.Values)
		{
			if (pView == pageView)
				continue;
			pView.RefreshBounds(true);
		}
	}

	public async void clearItem_Click(object? sender, RoutedEventArgs e)
	{
		// Clearing follows the same scope as reset: all songs in library mode, otherwise only the
		// current song.
		if (cropMode == CROP_OPTION_LIBRARY)
		{
			foreach (Song song in engineSetlist.GetSongs())
			{
				clearCrop(song);
			}
		}
		else
		{
			Song song = displayEngine.CurrentSong;
			clearCrop(song);
		}
		await displayEngine.Refresh(false);
	}

	public async void autoCropItem_Click(object? sender, RoutedEventArgs e)
	{
		// Auto-crops only the page on screen, whatever the crop mode is.
		Song song = displayEngine.CurrentSong;
		SinglePageRenderer raw = new();
		autoCropSong(raw, song);
		await displayEngine.Refresh(false);
	}

	public void moreItem_Click(object? sender, RoutedEventArgs e)
	{
		QuickAction action = new QuickAction(this.ActualThemeVariant == ThemeVariant.Light);
		QuickItem autoCropAll = new QuickItem("autoCropAll", StringLoader.Get("SETLIST_FRAGMENT"), "quick_setlist");
		QuickItem editPage = new QuickItem("editPage", StringLoader.Get("S_ENGINE_ZERO_PAGE"), "quick_move");
		action.AddItem(autoCropAll);
		action.AddItem(editPage);
		action.OnItemClick = async (item, position, tag) =>
		{
			// The tags given to the two QuickItems choose the action: auto-crop the scope of the
			// current mode, or jump to a typed page number.
			if (tag.Equals("autoCropAll"))
			{
				await autoCropAllSongs();
			}
			else if (tag.Equals("editPage"))
			{
				InputNumberDlg pageDialog =
					new InputNumberDlg(StringLoader.Get("S_ENGINE_ZERO_PAGE"), this.displayEngine.CurrentPage + 1, 1, displayEngine.TotalPages);
				if (await pageDialog.ShowDialog<bool>(this))
				{
					if (await displayEngine.GotoPage(pageDialog.SelectedValue - 1, true))
					{
						RefreshPageControls();
					}
				}
			}
		};
		action.Show(moreItem);
	}

	public async void prevButton_Click(object? sender, RoutedEventArgs e)
	{
		try
		{
			// The arrows refresh only after a successful move; exceptions are reported rather than
			// thrown from the async void handler.
			bool prev = displayEngine != null;
			if (prev)
				prev = await displayEngine.GotoPreviousPage(false);
			if (prev)
				RefreshPageControls();
		}
		catch (Exception ex)
		{
			ExceptionHandler.HandleException(ex);
		}
	}

	public async void nextButton_Click(object? sender, RoutedEventArgs e)
	{
		try
		{
			bool next = displayEngine != null;
			if (next)
				next = await displayEngine.GotoNextPage(false);
			if (next)
				RefreshPageControls();
		}
		catch (Exception ex)
		{
			ExceptionHandler.HandleException(ex);
		}
	}

	public async void btnOK_Click(object? sender, RoutedEventArgs e)
	{
		// Keyed by original song Id, so a song that appears twice in the list is written back only
		// once.
		SparseBooleanArray map = new SparseBooleanArray(); // ids we did
		List<Song> songs = null;
		if (copiedSetlist != null)
		{
			// edited songs, which hold the crop bounds
			songs = copiedSetlist.GetSongs();
			if (songs == null)
			{
				copiedSetlist.CreateSortedList(commonApp.TitleFormatter);
				songs = copiedSetlist.GetSongs();
			}
			// original songs, which receive the crop bounds
			List<Song> allSongs = originalSetlist.GetSongs();
			if (allSongs == null)
			{
				originalSetlist.CreateSortedList(commonApp.TitleFormatter);
				allSongs = originalSetlist.GetSongs();
			}

			int count = songs.Count;
			for (int i = 0; i < count; i++)
			{
				Song song2 = songs[i];
				// Edited and original songs are paired by list position, so both lists must hold
				// the same songs in the same order.
				Song song1 = allSongs[i];
				if (map.Get(song1.Id))
					continue; // we already did this song, so skip it
				bool updatedMap = false;
				int neededPages = song2.Pages.Count;
				for (int j = 0; j < neededPages; j++)
				{
					PageInfo info1 = song2.Pages[j];
					// The full-page check awaits a page-size lookup per page, so it is skipped for
					// songs with 20 or more pages; a 25-page song keeps a full-page rect as a
					// crop.
					if (neededPages < 20 && info1.IsCropped)
					{
						var pageSize = await displayEngine.GetPageSize(song2, info1);
						if (pageSize != null)
						{
							if (info1.IsCropFullPage((int)pageSize.X, (int)pageSize.Y))
								info1.Bounds.SetEmpty();
						}
					}
					PageInfo info2 = song1.GetPageInfo(j);
					if (info2 != null && PageInfoBoundsNotEqual(info1.Bounds, info2.Bounds))
					{
						// An empty or null edit leaves the original with an empty rect, never
						// null. A real crop is copied into a new rect so the original does not
						// share the copy's object.
						if (info1.Bounds == null || info1.Bounds.IsEmpty)
						{
							if(info2.Bounds == null)
								info2.Bounds = new NRect();
							else
								info2.Bounds.SetEmpty();
						}
						else
						{
							info2.Bounds = new NRect(info1.Bounds);
						}
						if (!updatedMap)
						{
							updatedMap = true;
							map.Put(song1.Id, true);
						}
					}
				}
			}
		}
		// Set even when no copy exists, for example if loading failed, so callers see OK as
		// applied.
		CropApplied = true;
		okAction?.Invoke();
		Close(true);
	}

	public void btnCancel_Click(object? sender, RoutedEventArgs e)
	{
		Close(false);
	}

	private class EditorEngine : DisplayEngine
	{
		/// <summary>
		/// Turns off size-change watching, and GetScaleMode returns 0 for every song, so each song
		/// is laid out in the same scale mode.
		/// </summary>
		public EditorEngine(MobileSheetsCommonApp app) : base(app)
		{
			WatchForSizeChanges = false;
		}

		public override int GetScaleMode(Song song)
		{
			return 0;
		}
	}
}
