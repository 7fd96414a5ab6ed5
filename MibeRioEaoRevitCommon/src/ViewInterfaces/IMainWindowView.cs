/*
 * Exposes the main window's parts as read-only properties: three connection views, the browser
 * view and the import button.
 */
namespace MibeRio.EaoRevit.Common.ViewInterfaces
{
    public interface IMainWindowView
    {
        IProjectConnectionView SiteConnection { get; }
        IProjectConnectionView BuildingConnection { get; }
        IProjectConnectionView ElevatorGroupConnection { get; }
        IBrowserView Browser { get; }
        IImportButtonView ImportButton { get; }
    }
}
