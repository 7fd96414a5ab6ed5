/*
 * Converts a Revit Level into a FloorLevel that carries its IFC GUID, its elevation (0 when
 * missing) and its name.
 */
using Autodesk.Revit.DB;
using MibeRio.EaoRevit;
using MibeRio.EaoRevit.Common.XML;

namespace MibeRio.Revit.Plugin.UI
{
    internal static class ExtensionMethods
    {
        public static FloorLevel GetFloorLevel(this Level level)
        {
            return new FloorLevel(level.GetIfcGuid(), level?.Elevation ?? 0, level?.Name);
        }
    }
}
