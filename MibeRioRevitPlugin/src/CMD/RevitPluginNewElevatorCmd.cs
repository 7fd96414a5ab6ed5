/*
 * Handles the New Elevator ribbon button by forwarding the click to the Global singleton and
 * reporting any exception message back to Revit. Availability adds a view check to the login,
 * environment, load and import checks, so the button is enabled only where a coordinate system can
 * be placed.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MibeRio.Revit.Plugin.CMD
{
    [Transaction(TransactionMode.Manual)]
    public class RevitPluginNewElevatorCmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                UI.Global.Global.Instance.ElevatorClick();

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
            // The view-based CanInsertCoordinateSystem test comes last, so it runs only after
            // every cheaper state check has passed. A Site check is not part of this chain.
            return RevitPluginAvaiability.BaseIsCommandAvailable(applicationData, selectedCategories) &&
                 UI.Global.Global.Instance.IsLogedin &&
                 UI.Global.Global.Instance.CheckEnviroment() &&
                 UI.Global.Global.Instance.CheckLoad() &&
                 !UI.Global.Global.Instance.CheckImporting() &&
                 RevitPluginAvaiability.CanInsertCoordinateSystem(applicationData); 
        }
    }
}
