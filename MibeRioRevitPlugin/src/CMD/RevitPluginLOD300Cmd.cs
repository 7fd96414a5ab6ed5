/*
 * Handles the LOD 300 radio toggle by storing LOD300 as the selected level in the Global singleton
 * and then running its LOD300 action. It is available only with an open document, when Global
 * reports LOD 300 data, when the load check passes and while no import is running.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.Revit.Plugin.UI.Global;

namespace MibeRio.Revit.Plugin.CMD
{
    [Transaction(TransactionMode.Manual)]
    public class RevitPluginLOD300Cmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // The order matters because LOD300Click runs after the shared selection already
                // holds LOD300.
                Global.Instance.SelectedLOD = LODSettings.LOD300;
                Global.Instance.LOD300Click();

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
            return RevitPluginAvaiability.BaseIsCommandAvailable(applicationData, selectedCategories) &&
                Global.Instance.HasLOD300 &&
                Global.Instance.CheckLoad() &&
                !Global.Instance.CheckImporting();
        }
    }
}
