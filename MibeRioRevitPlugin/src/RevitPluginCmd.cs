/*
 * Handles the Home ribbon button. It shows the plugin's dockable pane, which was registered at
 * startup under a fixed GUID, and then passes the click to the Global singleton. The button needs
 * only an open document, with no login or environment checks, so the pane can always be reached.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MibeRio.Revit.Plugin
{
    [Transaction(TransactionMode.Manual)]
    public class RevitPluginCmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // The pane is shown before HomeClick, so if showing it throws, the click is not
                // forwarded and Revit receives the exception message instead.
                ShowDockableWindow(commandData);

                UI.Global.Global.Instance.HomeClick();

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
            // This GUID must match the one used in RegisterDockablePane, which registers the pane
            // only after Revit's ApplicationInitialized event.
            DockablePaneId id = new DockablePaneId(new Guid("{E793DD6E-851F-4C40-BD0D-89927B3CC6AB}"));
            DockablePane pane = revit.Application.GetDockablePane(id);
            pane.Show();
        }
    }
}
