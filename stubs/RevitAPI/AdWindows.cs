// Stands in for Revit's API (the host program): the few members of the host's window framework the add-in uses
// (the main window handle and InfoCenter balloons), plain and in memory.
using System;
using System.Collections.Generic;

namespace Autodesk.Internal.InfoCenter
{
    public class ResultItem
    {
        public string Title { get; set; }
    }
}

namespace Autodesk.Windows
{
    public class InfoCenterConfiguration
    {
        internal InfoCenterConfiguration() { }

        public int BalloonDisplayPeriod { get; set; } = 5;
        public int BalloonTransparency { get; set; }
    }

    public class InfoCenterPaletteManager
    {
        internal InfoCenterPaletteManager() { }

        public InfoCenterConfiguration Configuration { get; } = new InfoCenterConfiguration();
        internal List<Autodesk.Internal.InfoCenter.ResultItem> Balloons { get; } = new List<Autodesk.Internal.InfoCenter.ResultItem>();

        // The stand-in keeps the balloons it was asked to show and writes them to the trace.
        public void ShowBalloon(Autodesk.Internal.InfoCenter.ResultItem resultItem)
        {
            lock (Balloons) Balloons.Add(resultItem);
            System.Diagnostics.Trace.WriteLine("InfoCenter: " + resultItem?.Title);
        }
    }

    public static class ComponentManager
    {
        public static InfoCenterPaletteManager InfoCenterPaletteManager { get; } = new InfoCenterPaletteManager();

        // The stand-in host has no main window.
        public static IntPtr ApplicationWindow => IntPtr.Zero;
    }
}
