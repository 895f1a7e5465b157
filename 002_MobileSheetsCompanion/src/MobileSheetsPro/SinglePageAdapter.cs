/*
 * Lays out a horizontally scrolling strip of up to three pages: the current page plus its previous
 * and next neighbours. On each arrange, views for pages outside that range are freed into the view
 * cache. Page turns go through the base class's HandleGotoNextPage/HandleGotoPreviousPage, whose
 * OnGotoNextPage/OnGotoPreviousPage callbacks call SlideToPage to start a scroll toward the target
 * page. While that scroll runs (_scrollComplete false), ArrangeOverride shifts pages by the
 * pending _xScroll/_yScroll. Once it completes, ArrangeOverride recentres and clamps the current
 * page inside the viewport. Neighbours are placed left and right of the current page, spaced by
 * their side offsets plus GAP.
 */
using Avalonia;
using Avalonia.Layout;
using System;
using System.Threading.Tasks;

namespace MobileSheetsPro;

public class SinglePageAdapter : ScrollablePageAdapter
{
	protected double _firstScrollX = 0;
	protected double _firstScrollY = 0;
	protected PageView _scrollView = null!;
	/// <summary>
	/// When false, ArrangeOverride skips creating and positioning the following page;
	/// _layoutPreviousPage does the same for the preceding page.
	/// </summary>
	protected bool _layoutNextPage = true;
	protected bool _layoutPreviousPage = true;
	/// <summary>
	/// Each arrange pass refills these through SubScreenSizeOffset; the X parts are clamped to at
	/// least 0 before they are used as side margins.
	/// </summary>
	private NPoint _currentOffset = new();
	private NPoint _previousOffset = new();
	private NPoint _nextOffset = new();
	private NPoint _spareOffset = new();
	private Rect _pageRect = new();
	protected bool _doPostOffset = false;
	protected bool _allowPanning = true;
	protected bool _performEdgeCheck = true;
	protected bool _allowSingleFingerPan = true;
	public SinglePageAdapter()
	{

	}

	/// <summary>
	/// Page indices are zero-based, so the last page is TotalPages - 1; isTouch is not consulted
	/// here.
	/// </summary>
	public override bool CanGotoNextPage(bool isTouch) => _displayEngine.CurrentPage < _displayEngine.TotalPages - 1;
	public override bool CanGotoPreviousPage(bool isTouch) => _displayEngine.CurrentPage > 0;

	public override async Task<bool> GotoNextPage(bool isTouch)
	{
		// A touch-initiated turn is refused while a pan is active if ResetPanAndZoomOnLoad is set;
		// the page does not move and false is returned.
		if (IsPanning && DisplayConfig.ResetPanAndZoomOnLoad && isTouch)
			return false;

		return await AdvancePageForward();
	}

	protected virtual async Task<bool>AdvancePageForward() => await HandleGotoNextPage(1);


	/// <summary>
	/// ForceFinish runs before the slide so the new scroll starts from a settled position rather
	/// than mid-animation.
	/// </summary>
	protected override void OnGotoNextPage(int absPage, int pageOffset)
	{
		ForceFinish();
		SlideToPage(absPage + pageOffset);
	}

	public override async Task<bool> GotoPreviousPage(bool isTouch)
	{
		if (IsPanning && DisplayConfig.ResetPanAndZoomOnLoad && isTouch)
			return false;

		return await AdvancePageBack();
	}
	/// <summary>
	/// Only one page back is targeted here; pageOffset is not applied, unlike the forward case.
	/// </summary>
	protected override void OnGotoPreviousPage(int absPage, int pageOffset)
	{
		var view = GetPageView(absPage - 1);
		ForceFinish();
		SlideToPage(absPage - 1);
	}

	protected virtual async Task<bool> AdvancePageBack() => await HandleGotoPreviousPage(1);


	/// <summary>
	/// Resets the stored offsets of a page that is being displayed.
	/// </summary>
	public virtual void OnPageDisplayed(PageView view)
	{
		// we do not need our offsets anymore
		PageViewData data = view.PageData;
		data.OffsetX = 0; data.OffsetY = 0;
	}

	/// <summary>
	/// Both offsets are 0 here; SlideToPage and the neighbour placement add them, so subclasses can
	/// shift pages by overriding them.
	/// </summary>
	protected override int GetPageOffsetX(PageView view) => 0;

	protected virtual int GetPageOffsetY(PageView view) => 0;

	protected override Size ArrangeOverride(Size finalSize)
	{
		// Returning early leaves every child where it was; no recycling or positioning happens
		// until a later pass with a real size and a ready engine.
		if (_ignoreLayoutChange ||
			finalSize.Width == 0.0 ||
			finalSize.Height == 0.0 ||
			_displayEngine == null ||
			_displayEngine.IsInitializingSetlist ||
			_adapter == null)
		{
			return finalSize;
		}

		OnSizeChanged(finalSize.Width, finalSize.Height);

		// forceSkew is set when the measured size and the final size differ by
		// CommonUtils.AreEqual with argument 3; it makes an already centred current page and
		// already offset neighbours be repositioned.
		bool forceSkew = !CommonUtils.AreEqual(DesiredSize.Width, finalSize.Width, 3) || !CommonUtils.AreEqual(DesiredSize.Height, finalSize.Height, 3);

		int currentPage = _displayEngine.CurrentPage;
		double xPos;
		double yPos;

		if (!_resetLayout)
		{
			int count = _childViews.Count;
			if (count > 0)
			{
				// The keys are copied into _removalArray first because _childViews is modified
				// inside the loop. The array only grows, padded with -1, so it can hold count
				// keys.
				while (_removalArray.Count < count)
				{
					_removalArray.Add(-1);
				}

				int pos = 0;
				foreach (int key in _childViews.Keys)
					_removalArray[pos++] = key;

				for (int i = 0; i < count; i++)
				{
					int key = _removalArray[i];
					// Only currentPage - 1 .. currentPage + 1 survive; for example with current
					// page 5, views for pages 3 and 7 are freed and cached.
					if (key < currentPage - 1 || key > currentPage + 1)
					{
						PageView removedView = _childViews.Get(key);
						removedView.Free();
						_viewCache.Add(removedView);
						Children.Remove(removedView);
						_childViews.Remove(key);
					}
				}
			}
		}
		else
		{
			// remove all pages
			_resetLayout = false;
			foreach (PageView view in _childViews.Values)
			{
				view.Free();
				_viewCache.Add(view);
			}
			Children.Clear();
			_childViews.Clear();
		}

		yPos = 0;
		double topLimit = ScrollDownAllowance;

		PageView pageView = GetOrCreateChild(currentPage, finalSize.Width, finalSize.Height);
		PageViewData data = pageView.PageData;

		double width = Math.Ceiling(pageView.DesiredWidth);
		double height = Math.Ceiling(pageView.DesiredHeight);

		SubScreenSizeOffset(pageView, ref _currentOffset);

		bool measureLength = false;
		bool measureWidth = false;

		double edgeAllowance = 1;
		{
			// A page arranged for the first time starts at its centring offset once scrolling is
			// done. It is vertically centred when the view is taller than the available height.
			if (!pageView.IsInitialized)
			{
				if (_scrollComplete)
				{
					xPos = _currentOffset.X;
					if (DisplayConfig.PageAlignment == PageAlignment.Center || _forcePagesToCenter)
					{
						yPos = _currentOffset.Y;
					}

					if (ViewHeight > DesiredSize.Height)
						yPos = (DesiredSize.Height - pageView.DesiredHeight) / 2;
					else if (measureWidth)
					{
						double availableHeight = DesiredSize.Height;
						yPos = availableHeight - pageView.DesiredHeight;
					}
				}
				else
				{
					// Mid-scroll the page keeps its last position moved by the scroll still
					// pending.
					xPos = pageView.Left;
					yPos = pageView.Top;
					xPos += _xScroll;
					yPos += _yScroll;
				}
			}
			else
			{
				bool isCentered = pageView.IsCentered;
				// Recentring happens when scrolling has finished and the page was not yet centred,
				// or when the size changed (forceSkew).
				if (_scrollComplete && (!isCentered || forceSkew))
				{
					double centeredX = isCentered ? pageView.Left : 0;
					double centeredY = isCentered ? pageView.Top : 0;

					xPos = _currentOffset.X + data.OffsetX;

					if (measureLength)
					{
						yPos = pageView.Top;

						if (yPos < _currentOffset.Y + data.OffsetY || !AllowScrollDownFromTop)
							yPos = _currentOffset.Y + data.OffsetY;
						else
						{
							yPos = pageView.Top;
							if (_currentOffset.Y + data.OffsetY > topLimit)
								yPos = _currentOffset.Y + data.OffsetY;
							else if (yPos > topLimit)
								yPos = topLimit;
						}
					}
					else
					{
						if (AllowScrollDownFromTop)
						{
							yPos = pageView.Top;

							if (!measureWidth && yPos > topLimit)
								yPos = topLimit;
							else if (!measureWidth && yPos < 0 && height < DesiredSize.Height)
								yPos = 0;
							else if (measureWidth && yPos + height < DesiredSize.Height * edgeAllowance)
							{
								double scrollerBottom = DesiredSize.Height * edgeAllowance;
								yPos = scrollerBottom - height;
							}
						}
						else
						{
							yPos = data.OffsetY;
						}
					}

					// OnPageDisplayed is virtual, so the offsets are also zeroed explicitly here
					// in case an override does not.
					OnPageDisplayed(pageView);
					data.OffsetX = 0;
					data.OffsetY = 0;

					pageView.IsCentered = true;
					// IsOffset is kept only in landscape with half-page turns, where the vertical
					// shift must survive.
					if (!_displayEngine.IsOrientationLandscape || !DisplayConfig.UseHalfPageTurn)
						pageView.IsOffset = false;

					// center down, but don't shift it
					if (isCentered)
					{
						// centeredX/Y become the pan the user already had relative to the new
						// centred spot. That pan is dropped when it would leave a gap at the left
						// edge or push the top past topLimit.
						centeredX -= xPos;
						centeredY -= yPos;
						if (centeredX + xPos > 0)
							centeredX = 0;
						if (centeredY + yPos > topLimit)
							centeredY = topLimit;
						xPos += centeredX;
						double tempScroll = yPos + centeredY;
						// A tall page whose bottom would rise above the view's bottom is pinned to
						// it. With edgeAllowance 1: height 1200, view 800 gives top -400.
						if (height > DesiredSize.Height && height + tempScroll < DesiredSize.Height * edgeAllowance)
							yPos = DesiredSize.Height * edgeAllowance - height;
						else
						{
							yPos += centeredY;
							// With edgeAllowance at 1 the condition reduces to yPos < 0, and the
							// top is reset to 0.
							if (yPos < 0 && (edgeAllowance - 1) * height <= DesiredSize.Height)
								yPos = (int)((edgeAllowance - 1) * DesiredSize.Height);
						}
					}
				}
				else
				{
					xPos = pageView.Left;
					yPos = pageView.Top;
					xPos += _xScroll;
					yPos += _yScroll;
				}
			}
		}

		// The pending scroll has now been folded into the positions, so it is cleared to stop it
		// being applied twice.
		_xScroll = _yScroll = 0;

		double right = xPos + width;
		double bottom = yPos + height;

		if (ForceNextY)
		{
			yPos = ForcedYOffset;
			bottom = yPos + height;
			// A forced offset keeps being applied on every pass while scrolling and is dropped
			// after the first pass in which scrolling is complete.
			ForceNextY = !_scrollComplete;
		}

		if (ForceNextX)
		{
			xPos = ForcedXOffset;
			right = xPos + width;
			ForceNextX = !_scrollComplete;
		}

		double desiredHeight = DesiredSize.Height;
		if (pageView.IsInitialized && _scrollComplete)
		{
			double offsetHeight = _displayEngine.IsEditingAnnotations ? -48 * DisplayConfig.Density : 0;

			if (!_scaleInProgress || _scaleComplete)
			{
				double windowWidth = ViewWidth;
				// if the width of the window is larger than the width of the page
				if (width < windowWidth)
				{
					// A page narrower than the window is moved back to its centring offset
					// whenever it sits anywhere else. Example: window 1000, page 800, x -50 gives
					// right 750, so x becomes _currentOffset.X.
					if (right < windowWidth && xPos < 0 || xPos > 0 && right > windowWidth || xPos >= 0 && right <= windowWidth && right != _currentOffset.X + width)
					{
						// center the page
						xPos = _currentOffset.X;
						right = xPos + width;
					}
				}
				else
				{
					// if the page's width is wider than the window
					if (xPos > 0 && right > windowWidth)
					{
						// position it left
						xPos = 0;
						right = width;
					}
					else if (right < windowWidth && xPos < 0)
					{
						// position it right
						right = windowWidth;

						xPos = right - width;
					}
				}

				if (measureLength && bottom - yPos <= desiredHeight)
				{
					if (AllowScrollDownFromTop)
					{
						if (_currentOffset.Y > topLimit)
						{
							yPos = _currentOffset.Y;
							bottom = yPos + height;
						}
						else if (yPos > topLimit)
						{
							yPos = topLimit;
							bottom = yPos + height;
						}
						else if (bottom < desiredHeight * edgeAllowance)
						{
							bottom = (int)(desiredHeight * edgeAllowance);
							yPos = bottom - height;
						}
					}
					else
					{
						yPos = _currentOffset.Y;
						bottom = yPos + height;
					}
				}
				else if (!measureLength &&
						 !measureWidth &&
						 _scaleComplete &&
						 yPos != 0 &&
						 bottom - yPos <= desiredHeight)
				{
					if (AllowScrollDownFromTop)
					{
						if (yPos > topLimit)
							yPos = topLimit;
					}
					else
					{
						yPos = 0;
					}
					bottom = yPos + height;
				}
				else if (bottom < desiredHeight * edgeAllowance && (measureWidth || height > desiredHeight))
				{
					// snap to the bottom
					bottom = (int)(desiredHeight * edgeAllowance);
					yPos = bottom - height;
				}
				else if ((!measureWidth || desiredHeight <= height) && yPos > 0)
				{
					// snap to the top
					if (AllowScrollDownFromTop)
					{
						if (yPos > topLimit)
							yPos = topLimit;
					}
					else
					{
						yPos = 0;
					}
					bottom = yPos + height;
				}
				else if (measureWidth && bottom < desiredHeight * edgeAllowance)
				{
					bottom = (int)(desiredHeight * edgeAllowance);
					yPos = bottom - height;
				}
				else if (height <= desiredHeight && DisplayConfig.PageAlignment == PageAlignment.Top)
				{
					// align to top
					if (AllowScrollDownFromTop)
					{
						if (yPos > topLimit)
							yPos = topLimit;
						else if (height > desiredHeight * edgeAllowance && bottom < desiredHeight * edgeAllowance)
						{
							bottom = (int)(desiredHeight * edgeAllowance);
							yPos = bottom - height;
						}
					}
					else
					{
						yPos = 0;
					}
					bottom = yPos + height;
				}
				else if (measureWidth)
				{
					if (height <= desiredHeight && bottom > desiredHeight)
					{
						// force bottom align
						bottom = (int)desiredHeight;
						yPos = bottom - height;
					}
				}
			}
			else
			{
				// While a zoom is still running, only the top limit and bottom edge are enforced;
				// horizontal position is left as the zoom set it.
				if (!measureLength && DisplayConfig.PageAlignment == PageAlignment.Center && yPos != 0 && bottom - yPos <= desiredHeight)
				{
					if (AllowScrollDownFromTop)
					{
						if (yPos > topLimit)
							yPos = topLimit;
						else if (yPos < 0)
							yPos = 0;
					}
					else
					{
						yPos = 0;
					}
					bottom = yPos + height;
				}
				else if (bottom < desiredHeight * edgeAllowance && measureWidth)
				{
					bottom = (int)(desiredHeight * edgeAllowance);
					yPos = bottom - height;
				}
				else if ((!measureWidth || desiredHeight < bottom - yPos) && yPos > topLimit && !measureLength)
				{
					// snap to the top
					yPos = topLimit;
					bottom = yPos + height;
				}
				else if (measureWidth && height <= desiredHeight && bottom < desiredHeight * edgeAllowance)
				{
					bottom = desiredHeight * edgeAllowance;
					yPos = bottom - height;
				}
			}
		}

		pageView.Left = xPos;
		pageView.Top = yPos;

		pageView.Arrange(new Rect(xPos, yPos, width, height));

		// The clamp comes after the current page is placed because the neighbours use this X as a
		// margin in combinedWidth.
		if (_currentOffset.X < 0)
			_currentOffset.X = 0;


		if (currentPage > 0 && _layoutPreviousPage)
		{
			PageView backView = GetOrCreateChild(currentPage - 1, finalSize.Width, finalSize.Height);

			SubScreenSizeOffset(backView, ref _previousOffset);

			if (_previousOffset.X < 0)
				_previousOffset.X = 0;

			// The gap between the two pages is the neighbour's side margin, GAP and the current
			// page's side margin.
			double combinedWidth = _previousOffset.X + GAP + _currentOffset.X;

			backView.IsCentered = false;
			double backY = 0;

			if (backView.IsInitialized)
			{
				// A neighbour that already carries its vertical offset keeps its Top unless the
				// size changed.
				if (backView.IsOffset && !forceSkew)
				{
					backY = backView.Top;
				}
				else if (measureLength)
				{
					backY = _previousOffset.Y + GetPageOffsetY(backView);
					backView.IsOffset = true;
				}
				else
				{
					backY = GetPageOffsetY(backView);
					backView.IsOffset = true;
				}
			}
			else if (measureLength)
				backY = _previousOffset.Y;

			double pageHeight = backView.DesiredHeight;
			double topY = backY;
			double bottomY = backY + pageHeight;
			if (measureLength && bottomY - topY < ViewHeight)
			{
				topY = _previousOffset.Y;
				bottomY = topY + pageHeight;
			}
			else if (measureWidth)
			{
				if (pageHeight <= desiredHeight)
				{
					if (bottomY < desiredHeight * edgeAllowance)
					{
						bottomY = desiredHeight;
						topY = bottomY - pageHeight;
					}
				}
			}

			// During an unfinished zoom, the current page is treated as starting at -width, which
			// keeps the previous page entirely left of the viewport.
			if (_scaleInProgress && !_scaleComplete)
				xPos = -width;

			// The previous page's right edge ends combinedWidth to the left of the current page's
			// left edge.
			double backX = xPos - backView.DesiredWidth - combinedWidth;

			backView.Left = backX;
			backView.Top = topY;
			backView.Arrange(new Rect(backX, topY, backView.DesiredWidth, backView.DesiredHeight));
		}

		if (_layoutNextPage && currentPage + 1 < _displayEngine.TotalPages)
		{
			PageView nextView = GetOrCreateChild(currentPage + 1, finalSize.Width, finalSize.Height);

			SubScreenSizeOffset(nextView, ref _nextOffset);

			if (_nextOffset.X < 0)
				_nextOffset.X = 0;

			double combinedWidth = _currentOffset.X + GAP + _nextOffset.X;

			nextView.IsCentered = false;
			double nextY = 0;

			if (nextView.IsInitialized)
			{
				if (nextView.IsOffset && !forceSkew)
				{
					nextY = nextView.Top;
				}
				else if (measureLength)
				{
					nextY = _nextOffset.Y + GetPageOffsetY(nextView);
					nextView.IsOffset = true;
				}
				else
				{
					nextY = GetPageOffsetY(nextView);
					nextView.IsOffset = true;
				}
			}
			else if (measureLength)
				nextY = _nextOffset.Y;

			double topY = nextY;
			double pageHeight = nextView.DesiredHeight;
			if (measureLength && pageHeight < ViewHeight)
			{
				topY = _nextOffset.Y;
			}
			else if (measureWidth && pageHeight <= desiredHeight && topY + pageHeight < desiredHeight * edgeAllowance)
			{
				topY = desiredHeight - pageHeight;
			}

			if (_scaleInProgress && !_scaleComplete)
				right = width;

			// Example: current right edge 900 and combinedWidth 150 give Left 1050.
			nextView.Left = right + combinedWidth;

			// Once scrolling has finished, the next page is never left inside the viewport; Left
			// 700 in a 1000-wide view becomes 1000.
			if (nextView.Left < finalSize.Width && _scrollComplete)
				nextView.Left = finalSize.Width;

			nextView.Top = topY;

			nextView.Arrange(new Rect(nextView.Left, topY, nextView.DesiredWidth, nextView.DesiredHeight));
		}

		// A finished zoom triggers another measure pass so pages are sized for the new scale,
		// unless the next scale was cancelled.
		if (_scaleInProgress && _scaleComplete && !_cancelNextScale)
			InvalidateMeasure();

		// Queued post-render actions run only after scrolling has finished, and they are drained
		// under a lock on the queue.
		if (_postRenderTasks.Count > 0 && _scrollComplete)
		{
			lock (_postRenderTasks)
				while (_postRenderTasks.TryDequeue(out Action task))
					task();
		}

		return finalSize;
	}

	protected virtual bool IsUsingHalfPage => _displayEngine.IsOrientationLandscape && DisplayConfig.ShowHalfPageLand;

	public void SlideToPage(int newPage)
	{
		PageView requestedPage = _childViews.Get(newPage);
		// If the target page has no view, a full reset is requested; the next arrange frees every
		// child and rebuilds the strip around the current page.
		if (requestedPage == null)
		{
			_resetLayout = true;
			InvalidateArrange();
			return;
		}

		// requestedScrollX/Y are the parts of the previously desired scroll not yet applied. They
		// are included so the new target accounts for movement still in flight.
		double requestedScrollX = _desiredScrollX - ScrollX;
		double requestedScrollY = _desiredScrollY - ScrollY;
		// _nextOffset serves as scratch space here; ArrangeOverride refills it before placing the
		// next page.
		SubScreenSizeOffset(requestedPage, ref _nextOffset);
		double left = requestedPage.Left;
		// The target is the negative of the page's left edge after the pending movement, plus its
		// offset and margin. Example: Left 1050, nothing pending, margin 100 gives -950, which
		// puts the page's left edge at 100.
		double moveToX = -(left + _xScroll + requestedScrollX) + GetPageOffsetX(requestedPage) + _nextOffset.X;

		_scrollerLastX = _scrollerLastY = 0.0;
		_ignoreScrollerChanges = true;
		_scrollerToken?.Cancel();
		_scrollerToken = null;
		_desiredScrollX = moveToX;
		_desiredScrollY = requestedScrollY;
		_scrollerLastX = _scrollerLastY = 0.0;
		_ignoreScrollerChanges = false;
		// Marking the scroll incomplete makes ArrangeOverride move pages by the pending scroll
		// instead of recentring them until scrolling finishes.
		_scrollComplete = false;
		SetScroll(moveToX, requestedScrollY);
	}

	protected override bool PerformsHighResolutionZoom => true;
	/// <summary>
	/// Half-page turns are available exactly when there is more to scroll vertically in that
	/// direction.
	/// </summary>
	public override bool CanTurnHalfPageForward => CanScrollDownMore;
	public override bool CanTurnHalfPageBackward => CanScrollUpMore;
}
