/*
 * Numbers the plugin's analytics event kinds explicitly, so each keeps its value if members move.
 */
namespace MibeRio.Revit.Plugin.UI.Global
{
    public enum ApplicationAnalyticsType
    {
        ElevatorGroup_Created = 0,
        ElevatorGroup_Rebuilded = 1,
        ElevatorGroup_Revit_Added = 2,
        ElevatorGroup_Revit_Updated = 3,
        ElevatorGroup_Download_By_Revit = 4,
        Revit_PlugIn_Installed = 5,
        Revit_User_Login = 6
    }
}
