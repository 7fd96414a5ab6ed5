/*
 * Ribbon toggle for LOD 100: it records LOD100 as the selected level in Global and then triggers
 * its click handler, and it is enabled only with an open document, LOD 100 data available, the
 * load check passing and no import running.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.Revit.Plugin.UI.Global;
using System;

namespace MibeRio.Revit.Plugin.CMD
{
    [Transaction(TransactionMode.Manual)]
    public class RevitPluginLOD100Cmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // Set before the click call so the handler already sees the new level.
                Global.Instance.SelectedLOD = LODSettings.LOD100;
                Global.Instance.LOD100Click();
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
            return RevitPluginAvaiability.BaseIsCommandAvailable(applicationData, selectedCategories)
&& Global.Instance.HasLOD100
&& Global.Instance.CheckLoad() && !Global.Instance.CheckImporting();
        }
    }
}
