/*
 * Sets up a view-only display engine for the song editor that always uses the single-page
 * SongEditorAdapter, with zoom off and touch input disabled. Initialize runs the base setup before
 * setting render counts and centering. The text layout size swaps screen width and height
 * depending on the main window's orientation.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Media;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Editor;

public class SongEditorDisplayEngine : ViewOnlyDisplayEngine
{
    public SongEditorDisplayEngine(MobileSheetsCommonApp app) : base(app) {}

    public override async Task Initialize(bool loadDefaultAdapter, Panel renderView)
    {
        await base.Initialize(loadDefaultAdapter, renderView);

        SetPagesToRender(3, 4);
        DataCache.SetAllowZoom(false);
        // Adapter may still be null here, for example when Initialize was asked not to load the
        // default adapter.
        Adapter?.ForcePagesToCenter();
    }

    protected override async Task LoadDefaultAdapter()
    {
        _adapterType = ADAPTER_TYPE_SINGLE_PAGE;
        var newAdapter = new SongEditorAdapter();

        await SetAdapter(newAdapter, new PageAdapter(this), false, true);

        newAdapter.SetTouchEventsEnabled(false);
    }

    public override int GetScaleMode(Song song) => 0;

    public override int TextFileWidth
    {
        get
        {
            var container = MobileSheetsCommonApp.Instance.MainWindow;
            // When the window is landscape, the screen height is used as the width, so a 1920x1080
            // screen size gives 1080; in portrait it gives 1920.
            return (container.Bounds.Width > container.Bounds.Height ? _screenSize.Height : _screenSize.Width);
        }
    }

    public override int TextFileHeight
    {
        get
        {
            var container = MobileSheetsCommonApp.Instance.MainWindow;
            // This mirrors TextFileWidth, so in landscape the same 1920x1080 screen size yields a
            // height of 1920.
            return (container.Bounds.Width > container.Bounds.Height ? _screenSize.Width : _screenSize.Height);
        }
     }
}
