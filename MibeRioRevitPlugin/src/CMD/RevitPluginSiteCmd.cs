/*
 * Handles the Site ribbon button by forwarding the click to the Global singleton and returning
 * Failed with the exception message if that throws. The button is enabled with an open document, a
 * logged-in user, a passing environment and load check, and no running import.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MibeRio.Revit.Plugin.CMD
{
    [Transaction(TransactionMode.Manual)]
    public class RevitPluginSiteCmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                UI.Global.Global.Instance.SiteClick();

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
            // Unlike the Building command, this chain does not call CheckSite, because this button
            // is itself the entry point for the site step.
            return RevitPluginAvaiability.BaseIsCommandAvailable(applicationData, selectedCategories) &&
                 UI.Global.Global.Instance.IsLogedin &&
                 UI.Global.Global.Instance.CheckEnviroment() &&
                 UI.Global.Global.Instance.CheckLoad() &&
                 !UI.Global.Global.Instance.CheckImporting();
        }
    }
}
