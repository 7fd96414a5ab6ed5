/*
 * Home command: it shows the dockable main pane, looked up by the same GUID used at registration,
 * then calls Global.Instance.HomeClick; it is available whenever a document is open, with no login
 * required.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.Revit.Plugin.UI.Global;
using System;

namespace MibeRio.Revit.Plugin
{
    [Transaction(TransactionMode.Manual)]
    public class RevitPluginCmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // The pane is shown before HomeClick runs; if showing it throws, HomeClick is
                // skipped and the command reports Failed with the exception's message.
                ShowDockableWindow(commandData);
                Global.Instance.HomeClick();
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
            return RevitPluginAvaiability.BaseIsCommandAvailable(applicationData, selectedCategories);
        }

        private static void ShowDockableWindow(ExternalCommandData revit)
        {
            DockablePaneId dpid = new DockablePaneId(new Guid("{E793DD6E-851F-4C40-BD0D-89927B3CC6AB}"));
            DockablePane pane = revit.Application.GetDockablePane(dpid);
            pane.Show();
        }
    }
}
