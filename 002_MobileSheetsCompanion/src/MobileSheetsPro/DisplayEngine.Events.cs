/*
 * Handles setlist loading, song swaps, page-count and page changes, out-of-memory recovery and
 * song updates for the display engine. Most paths end in QueueRenderTasks, which does nothing
 * while a setlist is initializing, while rendering is disabled or when there is no render queue.
 * InitializeSetList sets the initializing flag, purges the page adapter and prepares components.
 * It then starts GoToFirstSong without awaiting it.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using IronPdf;
using SkiaSharp;

namespace MobileSheetsPro
{
	public partial class DisplayEngine
	{
		public async Task InitializeSetList(Setlist setlist, bool forceRestart = false, int percToSong = -1, int inIndex = -1)
		{
			_initializingSetlist = true;
			_pageAdapter.Purge();

			await Task.Run(() =>
			{
				var song = setlist.GetSongFromIndex(inIndex);
			});

			InitializeSetList(setlist);

			// percToSong is remapped only when the Songs and GetSongs() counts differ and it is a
			// valid GetSongs() index. It is translated through the count at that index into an
			// ActiveSetlist song index.
			if (setlist.GetSongs() != null && setlist.Songs.Count != setlist.GetSongs().Count && percToSong >= 0 && percToSong < setlist.GetSongs().Count)
			{
				int page = setlist.GetSongCountAtIndex(percToSong);
				percToSong = ActiveSetlist.GetSongIndexAtCount(setlist.GetSongs()[percToSong], page);
			}

			_pageAdapter.OnNewSetlist();

			await OnLoadingPrepareComponents();

			// The default of -1, or any negative value, falls back to the first song.
			if (percToSong < 0)
				percToSong = 0;
			
			// This is not awaited, so the caller resumes before navigation finishes.
			Task.Run(() => GoToFirstSong(setlist.GetSongFromIndex(inIndex), percToSong));
		}

		/// <summary>
		/// Swap two songs in the active setlist and stay on the same relative page
		/// </summary>
		public async Task SwapSongs(int fromIndex, int toIndex)
		{
			if (_setlistController.ActiveSetlist == null)
				return;

			// This is captured before the swap, so the view keeps the same offset inside the moved
			// song. For example, relative page 2 with the song now starting at page 10 gives page
			// 12.
			var relativePage = CurrentRelativePage;

			if (_setlistController.ActiveSetlist.SwapSong(fromIndex, toIndex))
			{
				_setlistController.PopulateIndexList();
				// The swap shifts page numbering, so cached pages and documents are dropped before
				// the new page is set.
				ClearAllCaches(false, true);
				ClearDocuments();

				await SetPage(_setlistController.ActiveSetlist.GetFirstPageForSong(toIndex) + relativePage);

				_pageAdapter.Reset();
				await QueueRenderTasks();
			}
		}
		
		public async Task QueueRenderTasks()
		{
			if (!_initializingSetlist && _renderingEnabled && _renderQueue != null)
			{
				await _renderQueue.QueueRenderTasks().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// When the page count changes, update state and render the page
		/// </summary>
		private async Task OnPageCountChanged()
		{
			_setlistController.OnPageCountChanged();
			ClearAllCaches();

			var totalPages = _setlistController.TotalPages;
			
			// This clamps to the last page when the current page now lies past the end. For
			// example, with 5 pages and current page 7 it calls SetPage(4); otherwise it
			// re-renders in place.
			if (CurrentPage >= totalPages)
				await SetPage(totalPages - 1);
			else
				await OnPageChanged();
		}

		/// <summary>
		/// Force to render the current page
		/// </summary>
		private async Task OnPageChanged()
		{
			await QueueRenderTasks();
			
			if (_pageTurnListener != null)
				_pageTurnListener.OnPageChanged(_setlistController.AbsolutePageNum);
		}
		
		private async Task OnActionOutOfMemory()
		{
			// The flag is cleared first, so one out-of-memory event triggers a single purge and
			// re-render.
			if (_wasOutOfMemory)
			{
				_wasOutOfMemory = false;

				if (_pageAdapter != null)
					_pageAdapter.Purge();
				
				await QueueRenderTasks();
			}
		}

		public async Task OnSongUpdated(Song song)
		{
			// Without a current song there is nothing to re-render, so navigation restarts at page
			// 0.
			if (CurrentSong != null)
				await QueueRenderTasks();
			else
				await GotoPage(0, false);
		}

		private async Task GoToFirstSong(Song song, int songIndex)
		{
			// An empty setlist gets song index -1 and no render.
			if (_setlistController.ActiveSetlist.Songs.Count == 0)
			{
				_setlistController.CurSongIndex = -1;
			}
			else
			{
				await QueueRenderTasks();
				await GotoPage(_setlistController.ActiveSetlist.GetFirstPageForSong(songIndex), false);
			}
		}
	}
}
