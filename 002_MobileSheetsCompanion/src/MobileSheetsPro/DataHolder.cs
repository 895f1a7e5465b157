/*
 * Keeps a zoom level and an X/Y pan offset for portrait orientation and another set for landscape.
 * A holder can start from defaults, from the six values of a PageInfo, or as a copy of another
 * holder.
 */
using System.Diagnostics;

namespace MobileSheetsPro
{
    public class DataHolder
    {
        /// <summary>
        /// Hiding the backing fields from debugger views leaves only the properties listed. Zoom
        /// starts at 100 and pans start at 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _portraitZoom = 100;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _portraitPanX = 0;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _portraitPanY = 0;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _landscapeZoom = 100;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _landscapePanX = 0;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _landscapePanY = 0;

        public double PortraitZoom { get => _portraitZoom; set => _portraitZoom = value; }
        public double PortraitPanX { get => _portraitPanX; set => _portraitPanX = value; }
        public double PortraitPanY { get => _portraitPanY; set => _portraitPanY = value; }
        public double LandscapeZoom { get => _landscapeZoom; set => _landscapeZoom = value; }
        public double LandscapePanX { get => _landscapePanX; set => _landscapePanX = value; }
        public double LandscapePanY { get => _landscapePanY; set => _landscapePanY = value; }

        /// <summary>
        /// A null pageInfo leaves every value at its default (zoom 100, pans 0) instead of failing.
        /// </summary>
        public DataHolder(PageInfo pageInfo)
        {
            if (pageInfo is not null)
            {
                PortraitZoom = pageInfo.PortraitZoom;
                PortraitPanX = pageInfo.PortraitPanX;
                PortraitPanY = pageInfo.PortraitPanY;
                LandscapeZoom = pageInfo.LandscapeZoom;
                LandscapePanX = pageInfo.LandscapePanX;
                LandscapePanY = pageInfo.LandscapePanY;
            }
        }

        public DataHolder()
        {

        }

        /// <summary>
        /// All six values are doubles, so changing the copy later does not affect the source
        /// holder.
        /// </summary>
        public DataHolder(DataHolder holder)
        {
            PortraitZoom = holder.PortraitZoom;
            PortraitPanX = holder.PortraitPanX;
            PortraitPanY = holder.PortraitPanY;
            LandscapeZoom = holder.LandscapeZoom;
            LandscapePanX = holder.LandscapePanX;
            LandscapePanY = holder.LandscapePanY;
        }
    }
}
