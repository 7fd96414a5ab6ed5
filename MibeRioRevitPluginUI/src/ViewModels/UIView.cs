/*
 * Declares ElementIDType, with None as 0, and UIMask, numbered implicitly from Home as 0.
 */
using System.Windows;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    internal enum ElementIDType
    {
        None = 0,
        FloorLevel = 1,
        MCS = 2
    }

    public enum UIMask
    {
        Home,
        EditSite,
        EditBuilding,
        EditEvelator,
    }
}
