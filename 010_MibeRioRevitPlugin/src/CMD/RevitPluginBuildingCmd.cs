/*
 * Ribbon command behind the Building button: running it hands off to
 * Global.Instance.BuildingClick, and Revit enables it only when a document is open, the user is
 * logged in and the environment, site and load checks pass while no import is running.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.Revit.Plugin.UI.Global;
using System;
using System.Windows;

namespace MibeRio.Revit.Plugin.CMD
{
    [Transaction(TransactionMode.Manual)]
    public class RevitPluginBuildingCmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Global.Instance.BuildingClick();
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
            // The && chain short-circuits left to right, so Global is only queried once a document
            // is active.
            return RevitPluginAvaiability.BaseIsCommandAvailable(applicationData, selectedCategories)
                && Global.Instance.IsLogedin && Global.Instance.CheckEnviroment()
                && Global.Instance.CheckSite() && Global.Instance.CheckLoad() && !Global.Instance.CheckImporting();
        }
    }
}
