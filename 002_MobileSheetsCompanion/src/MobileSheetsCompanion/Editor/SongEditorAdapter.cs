/*
 * Shows one page at a time in the song editor, with panning turned off and every page drawn at
 * offset zero. Page navigation is bounded by the display engine's current page and page count. The
 * view height falls back to the screen height when none is set.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Editor;

public class SongEditorAdapter : SinglePageAdapter
{
    public SongEditorAdapter() => _allowPanning = false;

    /// <summary>
    /// Next is allowed only while CurrentPage is below the last index; with 3 pages (indexes 0 to
    /// 2), page 2 cannot advance.
    /// </summary>
    public override bool CanGotoNextPage(bool isTouch) => (_displayEngine.CurrentPage < _displayEngine.TotalPages - 1);
    public override bool CanGotoPreviousPage(bool isTouch) => (_displayEngine.CurrentPage > 0);

    public override Task<bool> GotoPreviousPage(bool isTouch) => AdvancePageBack();
    public override Task<bool> GotoNextPage(bool isTouch) => AdvancePageForward();

    public override void OnPageDisplayed(PageView view)
    {
        // We're not interested in swiping through page sets
    }

    protected override int GetPageOffsetX(PageView view) => 0;
    protected override int GetPageOffsetY(PageView view) => 0;

    public override double ViewHeight
    {
        get
        {
            var h = _viewHeight;
            // A view height of zero means none has been set, so the engine's screen height is used
            // to keep layout from getting a zero height.
            if (h is 0)
                h = _displayEngine.ScreenSize.Height;
            return h;
        }
     }
}
