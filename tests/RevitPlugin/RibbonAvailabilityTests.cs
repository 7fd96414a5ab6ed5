/*
 * Asks the ribbon commands' IsCommandAvailable the way Revit does, with a fresh Application and
 * UIApplication in each test. The home command and CanInsertCoordinateSystem need an open project
 * document. For the coordinate system, the active view must also not be an elevation and must have
 * a sketch plane. The other commands also stay off without login or their LOD flag. Global is
 * reset in finally because it is process-wide.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.Revit.Plugin;
using MibeRio.Revit.Plugin.CMD;
using MibeRio.Revit.Plugin.UI.Global;
using Xunit;

namespace MibeRio.Tests.RevitPlugin
{
    // Job 2, ribbon availability, asked as Revit asks it. Past the document, login and LOD rules the commands read
    // the home view model, whose class holds a WPF field (WindowState), so those branches are not reached here.
    public class RibbonAvailabilityTests
    {
        [Fact]
        public void Home_NeedsAnOpenDocument_WhosePlanCanTakeTheCoordinateSystem()
        {
            var application = new Application();
            var revit = new UIApplication(application);
            // Before NewProjectDocument there is no active document, so both checks are false.
            Assert.False(new RevitPluginCmd().IsCommandAvailable(revit, new CategorySet()));
            Assert.False(RevitPluginAvaiability.CanInsertCoordinateSystem(revit));

            // The new document becomes the active one with a plan view, which the next test reads
            // through ActiveUIDocument.
            application.NewProjectDocument(UnitSystem.Metric);
            Assert.True(new RevitPluginCmd().IsCommandAvailable(revit, new CategorySet()));
            Assert.True(RevitPluginAvaiability.CanInsertCoordinateSystem(revit));
        }

        [Fact]
        public void CoordinateSystem_NotInAnElevation_NorInAViewWithoutSketchPlane()
        {
            var application = new Application();
            var revit = new UIApplication(application);
            Document document = application.NewProjectDocument(UnitSystem.Metric);
            UIDocument ui = revit.ActiveUIDocument;
            View plan = ui.ActiveView;

            View elevation = ViewSection.CreateElevation(document, "South");
            // The elevation gets the plan's sketch plane, so only the view type can make the check
            // fail.
            elevation.SketchPlane = plan.SketchPlane;
            ui.ActiveView = elevation;
            Assert.False(RevitPluginAvaiability.CanInsertCoordinateSystem(revit));

            ui.ActiveView = plan;
            // Back on the plan, removing its sketch plane tests the second rule on its own.
            plan.SketchPlane = null;
            Assert.False(RevitPluginAvaiability.CanInsertCoordinateSystem(revit));
        }

        [Fact]
        public void Commands_StayOff_WithoutDocument_Login_OrTheirLevelOfDetail()
        {
            var application = new Application();
            var revit = new UIApplication(application);
            IExternalCommandAvailability[] commands =
            {
                new RevitPluginSiteCmd(), new RevitPluginBuildingCmd(), new RevitPluginNewElevatorCmd(),
                new RevitPluginLOD100Cmd(), new RevitPluginLOD200Cmd(), new RevitPluginLOD300Cmd(),
            };
            Global state = Global.Instance;
            try
            {
                // Without a document the other checks are not reached, even when logged in with every LOD.
                state.IsLogedin = state.HasLOD100 = state.HasLOD200 = state.HasLOD300 = true;
                // Assert.All runs every command and reports each failure, not only the first.
                Assert.All(commands, c => Assert.False(c.IsCommandAvailable(revit, new CategorySet())));

                application.NewProjectDocument(UnitSystem.Metric);
                // A document is now open but login and every LOD flag are off, so each command
                // must be refused by those later checks.
                state.IsLogedin = state.HasLOD100 = state.HasLOD200 = state.HasLOD300 = false;
                Assert.All(commands, c => Assert.False(c.IsCommandAvailable(revit, new CategorySet())));
            }
            finally
            {
                state.IsLogedin = state.HasLOD100 = state.HasLOD200 = state.HasLOD300 = false;
            }
        }
    }
}
