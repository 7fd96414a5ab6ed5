/*
 * Ribbon command for New Elevator, forwarding to Global.Instance.ElevatorClick; it is enabled only
 * with an open document, a logged-in user, passing environment and load checks, no import running
 * and an active view in which a coordinate system can be inserted.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.Revit.Plugin.UI.Global;
using System;

namespace MibeRio.Revit.Plugin.CMD
{
    [Transaction(TransactionMode.Manual)]
    public class RevitPluginNewElevatorCmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Global.Instance.ElevatorClick();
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
            // The view test comes last, so it is evaluated only after all Global checks have
            // passed.
            return RevitPluginAvaiability.BaseIsCommandAvailable(applicationData, selectedCategories)
                && Global.Instance.IsLogedin && Global.Instance.CheckEnviroment()
                && Global.Instance.CheckLoad() && !Global.Instance.CheckImporting()
&& RevitPluginAvaiability.CanInsertCoordinateSystem(applicationData);
        }
    }
}
