/*
 * Moves a scrolling page view forward or back by a page offset through the display engine,
 * wrapping to the setlist's start or end when repeat is enabled and no neighbouring song exists.
 * Subclasses set the two fields and react through the abstract hooks, which run only after an
 * ordinary move.
 */
using MobileSheetsCore.Models;
using System;
using System.Threading.Tasks;

namespace MobileSheetsPro
{
	public abstract class ScrollablePageAdapter : BasePageAdapter
	{
		/// <summary>
		/// How many trailing pages of a song count as its end.
		/// </summary>
		protected int _maxOffset = 1;
		/// <summary>
		/// Wrapping happens only when the setlist has more pages than this.
		/// </summary>
		protected int _numPagesShown = 1;

		public ScrollablePageAdapter()
		{ }

		public override bool CanGotoNextPage(bool isTouch)
		{
			return _displayEngine.CurrentPage + 1 < _displayEngine.TotalPages;
		}

		public override bool CanGotoPreviousPage(bool isTouch)
		{
			return _displayEngine.CurrentPage > 0;
		}

		public async Task<bool> HandleGotoNextPage(int pageOffset)
		{
			int curRelPage = _displayEngine.CurrentRelativePage;
			int curAbsPage = _displayEngine.CurrentPage;
			Song curSong = _displayEngine.CurrentSong;

			if (curSong == null)
				return false;

			// Example: a 5-page song with _maxOffset 1 is at its end on relative page 4, since 4
			// >= 5 - 1.
			if (curRelPage >= curSong.TotalPages - _maxOffset)
			{
				if (_displayEngine.CanGotoNextSong)
				{
					await _displayEngine.SetPage(curAbsPage + pageOffset);
				}
				else if (DisplayConfig.RepeatSongs && _displayEngine.ActiveSetlist.TotalPages > _numPagesShown && (_displayEngine.ActiveSetlist.Songs.Count > 1 || curRelPage != 0))
				{
					// Repeat also requires several songs or a non-first page, so a lone one-page
					// view does not loop onto itself.
					_displayEngine.OnRepeatSong();
					ForceFinish();
					await _displayEngine.GotoPage(0, true); // to beginning of first song.

					// Only a song of at most two pages sets this flag after the wrap.
					_repeatedToStartOrEnd = curSong.TotalPages <= 2;

					return true;
				}
				else
				{
					ShowAtEndMessage();
					return false;
				}
			}
			else
			{
				await _displayEngine.SetPage(curAbsPage + pageOffset); // hopefully the next page of the same song
			}

			// Wraps and refusals return earlier, so the hook runs only after an ordinary move.
			OnGotoNextPage(curAbsPage, pageOffset);

			return true;
		}

		public async Task<bool> HandleGotoPreviousPage(int pageOffset)
		{
			int curRelPage = _displayEngine.CurrentRelativePage;
			int curAbsPage = _displayEngine.CurrentPage;
			Song curSong = _displayEngine.CurrentSong;

			if (curSong == null)
				return false;

			if (curRelPage == 0)
			{
				if (_displayEngine.CanGotoPreviousSong)
				{
					await _displayEngine.SetPage(curAbsPage - pageOffset);
				}
				else if (DisplayConfig.RepeatSongs && _displayEngine.ActiveSetlist.TotalPages > _numPagesShown)
				{
					_displayEngine.OnRepeatSong();

					ForceFinish();
					// The last absolute page index is TotalPages - 1.
					await _displayEngine.GotoPage(_displayEngine.ActiveSetlist.TotalPages - 1, true); // to end of last song.

					_repeatedToStartOrEnd = curSong.TotalPages <= 2;

					return true;
				}
				else
				{
					ShowAtStartMessage();
					return false;
				}
			}
			else
			{
				await _displayEngine.SetPage(curAbsPage - pageOffset);  // hopefully the previous page of the same song
			}

			OnGotoPreviousPage(curAbsPage, pageOffset);

            return true;
        }

		/// <summary>
		/// Views have no horizontal offset unless a subclass overrides this.
		/// </summary>
		protected virtual int GetPageOffsetX(PageView view)
		{
			return 0;
		}

		protected abstract void OnGotoNextPage(int absPage, int pageOffset);
		protected abstract void OnGotoPreviousPage(int absPage, int pageOffset);

	}
}
