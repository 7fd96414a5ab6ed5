/*
 * Handles the Building ribbon button by passing the click to the shared Global singleton's
 * building action and turning any exception into a Failed result carrying its message. The button
 * is enabled only when a document is open, the user is logged in, the environment, site and load
 * checks pass, and no import is running.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MibeRio.Revit.Plugin.CMD
{
    [Transaction(TransactionMode.Manual)]
    public class RevitPluginBuildingCmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                UI.Global.Global.Instance.BuildingClick();
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // The && chain short-circuits, so the Global checks run only once an active document
            // exists, and each later check runs only if every earlier one passed.
            return RevitPluginAvaiability.BaseIsCommandAvailable(applicationData, selectedCategories) &&
                UI.Global.Global.Instance.IsLogedin &&
                UI.Global.Global.Instance.CheckEnviroment() &&
                UI.Global.Global.Instance.CheckSite() &&
                UI.Global.Global.Instance.CheckLoad() &&
                !UI.Global.Global.Instance.CheckImporting();
        }
    }
}
