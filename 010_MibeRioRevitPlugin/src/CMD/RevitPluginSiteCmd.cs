/*
 * Ribbon command for the Site button, forwarding to Global.Instance.SiteClick; Revit enables it
 * only while a document is open, the user is logged in, the environment and load checks pass and
 * no import is running.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.Revit.Plugin.UI.Global;
using System;

namespace MibeRio.Revit.Plugin.CMD
{
    [Transaction(TransactionMode.Manual)]
    public class RevitPluginSiteCmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Global.Instance.SiteClick();
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                // Setting message and returning Failed lets Revit report the error to the user
                // instead of the exception escaping the command.
                message = ex.Message;
                return Result.Failed;
            }
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return RevitPluginAvaiability.BaseIsCommandAvailable(applicationData, selectedCategories)
                && Global.Instance.IsLogedin && Global.Instance.CheckEnviroment()
                && Global.Instance.CheckLoad() && !Global.Instance.CheckImporting();
        }
    }
}
