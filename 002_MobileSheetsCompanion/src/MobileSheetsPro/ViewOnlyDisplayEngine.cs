/*
 * Specializes DisplayEngine for viewing only. It sets pages to render to (1, 1) on every
 * Initialize, reports no link pages or timestamp changes, does nothing on layer changes, passes
 * false for zoom support, disables touch on each adapter and keeps that adapter clipped to its own
 * bounds.
 */
using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using static MobileSheetsPro.Preferences;
using SkiaSharp;
using Ude;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace MobileSheetsPro
{
    public class ViewOnlyDisplayEngine : DisplayEngine
    {        
        public ViewOnlyDisplayEngine(MobileSheetsCommonApp app) : base(app) 
        {
            
        }

        public override void Cleanup()
        {
            if (_pageAdapter != null)
            {
                // Detaches the size handler before the base cleanup runs.
                _pageAdapter.SizeChanged -= PageAdapter_SizeChanged;
            }

            base.Cleanup();
        }

        public override async Task Initialize(bool loadDefaultAdapter, Panel renderView)
        {
            await base.Initialize(loadDefaultAdapter, renderView); 
            // Called after the base initialization so that these render counts apply on top of
            // whatever the base set.
            SetPagesToRender(1, 1); //always want to auto preload for viewing
        }

        protected override bool CheckFileTimestamps(Setlist setlist)
        {
            return false;
        }

        public override bool IsLinkPage(int page)
        {
            return false; //view only doesn't have links
        }

        public override void ChangeLayer(Song song, bool redraw, int page)
        {
            //this should not be called
        }

        public override async Task SetAdapter(BasePageAdapter adapter, PageAdapter pageAdapter, bool supportZoom, bool cleanupOldAdapter = true)
        {
            // The supportZoom argument is ignored, and false is passed to the base every time.
            await base.SetAdapter(adapter, pageAdapter, false, cleanupOldAdapter);

            adapter.SetTouchEventsEnabled(false); //enabled when we need to change selected song

            adapter.SizeChanged += PageAdapter_SizeChanged;
        }

        private void PageAdapter_SizeChanged(object a, SizeChangedEventArgs b)
        {
            BasePageAdapter pa = a as BasePageAdapter;
            // The clip is replaced only when it is missing or its size differs from the bounds, so
            // repeated size events with unchanged bounds keep the existing geometry.
            if (pa.Clip == null ||
                pa.Clip.Bounds.Width != pa.Bounds.Width ||
                pa.Clip.Bounds.Height != pa.Bounds.Height)
            {
                pa.Clip = new RectangleGeometry
                {
                    Rect = new Rect(0, 0, pa.Bounds.Width, pa.Bounds.Height)
                };
            }
        }
    }
}
