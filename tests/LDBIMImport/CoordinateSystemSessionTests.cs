using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.EaoRevit;
using MibeRio.LDBIM.Import;
using MibeRio.LDBIM.Import.Common.Async;
using Xunit;
using ExtensibleStorage = MibeRio.EaoRevit.ExtensibleStorage;
using Helper = MibeRio.LDBIM.Import.Helper;

namespace MibeRio.Tests.LDBIMImport
{
    /// <summary>
    /// The coordinate-system session calls of the elevator group view model (CreateMCSInRevit and SaveToRevit for a
    /// new group; MoveAsync, Select/UnSelect and DeleteAsync for an existing one), in the same order. The view model
    /// itself needs WPF.
    /// </summary>
    public class CoordinateSystemSessionTests
    {
        private readonly AsyncContext m_Context = new();
        private readonly Document m_Document = new Application().NewProjectDocument(UnitSystem.Metric);
        private Level BaseLevel => new FilteredElementCollector(m_Document).OfClass(typeof(Level)).OfType<Level>().First();

        /// <summary>
        /// Runs inside a Revit context, where SwitchToAsync completes at once; the idle dispatcher behind it holds a
        /// WPF dispatcher, so an unconstructed one stands in for it.
        /// </summary>
        private T InRevit<T>(Func<Task<T>> work)
        {
            if (RevitContextIdleDispatcher.TheDispatcher == null)
                typeof(RevitContextIdleDispatcher).GetField("m_theDispatcher", BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, RuntimeHelpers.GetUninitializedObject(typeof(RevitContextIdleDispatcher)));
            using (new BimRevitContext(new UIApplication(m_Document.Application)))
                return work().GetAwaiter().GetResult();
        }

        private FamilyInstance NewGroup(XYZ picked, string title)
        {
            Directory.CreateDirectory(Helper.DataPath);
            string family = Path.Combine(Helper.DataPath, "MetricCoordinateSystem2025.rfa");
            if (!File.Exists(family)) File.WriteAllText(family, "placeholder");
            return InRevit(async () =>
            {
                var req = new Requirements(BaseLevel, title, Helper.RevitToMM(picked.X), Helper.RevitToMM(picked.Y), Helper.RevitToMM(picked.Z), 50, 0, "P_", title);
                using var session = new LDBIMImportSession(m_Document, req);
                await session.FinishInitAsync(m_Context);
                await session.AddMetricCoordinateSystemFamilyAsync(m_Context);
                Assert.True(await ExtensibleStorage.WriteToExtensibleStorageAsync(m_Context, session.FamilyInstance, "{\"title\":\"" + title + "\"}"));
                return session.FamilyInstance;
            });
        }

        [Fact]
        public void NewGroupPlacesTheCoordinateSystemAtThePickedPointAndStoresTheGroupOnIt()
        {
            FamilyInstance mcs = NewGroup(new XYZ(10, 20, 0), "Group A");

            Assert.Equal("MetricCoordinateSystem2025_P_Group A", mcs.Symbol.Family.Name);
            XYZ at = Helper.GetPointFromFamily(mcs).Point;
            Assert.Equal((3048.0, 6096.0), (Math.Round(Helper.RevitToMM(at.X), 6), Math.Round(Helper.RevitToMM(at.Y), 6)));
            Assert.Equal(BaseLevel.Id, mcs.LevelId);
            // Read back as the home page does when the project is opened again.
            Assert.Equal(mcs.Id, Assert.Single(m_Document.GetOnlineElevatorElevatorFamilyInstances()).Id);
            Assert.Equal("{\"title\":\"Group A\"}", InRevit(() => ExtensibleStorage.ReadFromExtensibleStorageAsync(m_Context, mcs)));
        }

        [Fact]
        public void GroupIsMovedTurnedHighlightedAndDeleted()
        {
            FamilyInstance mcs = NewGroup(XYZ.Zero, "Group B");
            var selection = new UIDocument(m_Document).Selection;

            InRevit(async () =>
            {
                using (var session = new LDBIMImportSession(mcs))
                {
                    await session.FinishInitAsync(m_Context);
                    BIMFloor floor = session.BIMFloors.GetFloors().Single(f => f.RevitLevel.Id == BaseLevel.Id);
                    await session.UpdateCoordinateSystem(m_Context, new RequirementLocation(floor.RevitLevel, 5000, -2000, floor.Elevation, 50, 90));
                }
                LocationPoint moved = Helper.GetPointFromFamily(mcs);
                Assert.Equal((5000.0, -2000.0, 90.0), (Math.Round(Helper.RevitToMM(moved.Point.X), 6), Math.Round(Helper.RevitToMM(moved.Point.Y), 6), Math.Round(Helper.RadToDegree(moved.Rotation), 6)));
                // The session's own storage on the instance leaves the group's data in place.
                Assert.Equal("{\"title\":\"Group B\"}", await ExtensibleStorage.ReadFromExtensibleStorageAsync(m_Context, mcs));

                using (var session = new LDBIMImportSession(mcs))
                {
                    await session.FinishInitAsync(m_Context);
                    await session.HighlightOnScreen(m_Context);
                }
                Assert.Equal(mcs.Id, Assert.Single(selection.GetElementIds()));
                using (var session = new LDBIMImportSession(mcs))
                {
                    await session.FinishInitAsync(m_Context);
                    await session.RemoveHighlightOnScreen(m_Context);
                }
                Assert.Empty(selection.GetElementIds());

                using (var session = new LDBIMImportSession(mcs))
                {
                    await session.FinishInitAsync(m_Context);
                    await session.DeleteEaxDocumentAndInstancesFromRevit(m_Context);
                }
                return true;
            });

            Assert.False(mcs.IsValidObject);
            Assert.Empty(m_Document.GetOnlineElevatorElevatorFamilyInstances());
        }
    }
}
