/*
 * Event actions and targets each reserve 0 for Unknown, the value of an unset field.
 */
namespace MibeRio.Revit.Plugin.UI.Global
{
    public enum EventAction
    {
        Unknown = 0,
        Create = 1,
        Update = 2,
        LoggedOut = 3
    }
    public enum EventTarget
    {
        Unknown = 0,
        Site = 1,
        Building = 2,
        Elevator = 3,
        User = 4
    }
}
