/*
 * Drives the elevator group's coordinate-system session on a fresh metric Revit project. A group
 * is created by placing the coordinate-system family instance and writing its JSON to that
 * instance's extensible storage. Later sessions are opened on that instance to move, select,
 * deselect and delete it, and to import parts. Every session call runs through InRevit, which
 * enters a BimRevitContext and blocks on the async work. Each session gets the shared m_Context
 * and finishes FinishInitAsync before any other call. Positions are set in millimetres and read
 * back from Revit's internal feet through Helper.RevitToMM, rounded to six places.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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
using MibeRio.LDBIM.Import.XML;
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
        /// <summary>
        /// Shared by every session and storage call in one test; xUnit builds a new instance of the
        /// class for each test, so each test gets its own context and project document.
        /// </summary>
        private readonly AsyncContext m_Context = new();
        private readonly Document m_Document = new Application().NewProjectDocument(UnitSystem.Metric);
        /// <summary>
        /// Re-queried on each access; the first Level the collector returns is the one groups are
        /// placed on and compared against.
        /// </summary>
        private Level BaseLevel => new FilteredElementCollector(m_Document).OfClass(typeof(Level)).OfType<Level>().First();

        /// <summary>
        /// Runs inside a Revit context, where SwitchToAsync completes at once; the idle dispatcher behind it holds a
        /// WPF dispatcher, so an unconstructed one stands in for it.
        /// </summary>
        private T InRevit<T>(Func<Task<T>> work) => InRevit(m_Document, work);

        /// <summary>
        /// Also called from LDBIMImportTests with other documents. GetAwaiter().GetResult() blocks
        /// until the task ends and rethrows its exception as it is, not wrapped in an
        /// AggregateException.
        /// </summary>
        internal static T InRevit<T>(Document document, Func<Task<T>> work)
        {
            // The dispatcher field is static, so it is filled once per process through reflection;
            // GetUninitializedObject creates the instance without running any constructor.
            if (RevitContextIdleDispatcher.TheDispatcher == null)
                typeof(RevitContextIdleDispatcher).GetField("m_theDispatcher", BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, RuntimeHelpers.GetUninitializedObject(typeof(RevitContextIdleDispatcher)));
            // The context is disposed when work returns or throws, so no context is left behind
            // after a call.
            using (new BimRevitContext(new UIApplication(document.Application)))
                return work().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Returns the placed instance, which later sessions reopen with the single-argument
        /// constructor.
        /// </summary>
        private FamilyInstance NewGroup(XYZ picked, string title)
        {
            // A file is written at the family path only when none is there; an existing one is
            // kept as it is.
            Directory.CreateDirectory(Helper.DataPath);
            string family = Path.Combine(Helper.DataPath, "MetricCoordinateSystem2025.rfa");
            if (!File.Exists(family)) File.WriteAllText(family, "placeholder");
            return InRevit(async () =>
            {
                // Revit coordinates are in feet and the requirements take millimetres, so picked
                // (10, 20, 0) becomes (3048, 6096, 0); the title is passed twice, with "P_" as the
                // prefix between.
                var req = new Requirements(BaseLevel, title, Helper.RevitToMM(picked.X), Helper.RevitToMM(picked.Y), Helper.RevitToMM(picked.Z), 50, 0, "P_", title);
                using var session = new LDBIMImportSession(m_Document, req);
                await session.FinishInitAsync(m_Context);
                await session.AddMetricCoordinateSystemFamilyAsync(m_Context);
                // The group's data is written after the family is placed, so it goes on the
                // instance the session created; the write must report success.
                Assert.True(await ExtensibleStorage.WriteToExtensibleStorageAsync(m_Context, session.FamilyInstance, "{\"title\":\"" + title + "\"}"));
                return session.FamilyInstance;
            });
        }

        [Fact]
        public void NewGroupPlacesTheCoordinateSystemAtThePickedPointAndStoresTheGroupOnIt()
        {
            FamilyInstance mcs = NewGroup(new XYZ(10, 20, 0), "Group A");

            // The name joins the family file's name, an underscore, the "P_" prefix and the title:
            // "MetricCoordinateSystem2025" + "_" + "P_" + "Group A".
            Assert.Equal("MetricCoordinateSystem2025_P_Group A", mcs.Symbol.Family.Name);
            XYZ at = Helper.GetPointFromFamily(mcs).Point;
            // Rounding to six places keeps the feet-to-millimetre conversion's floating-point
            // error from failing the match: 10 ft reads back as 3048 mm, 20 ft as 6096 mm.
            Assert.Equal((3048.0, 6096.0), (Math.Round(Helper.RevitToMM(at.X), 6), Math.Round(Helper.RevitToMM(at.Y), 6)));
            Assert.Equal(BaseLevel.Id, mcs.LevelId);
            // Read back as the home page does when the project is opened again.
            Assert.Equal(mcs.Id, Assert.Single(m_Document.GetOnlineElevatorElevatorFamilyInstances()).Id);
            // The storage read is async and takes the context, so it also runs through InRevit.
            Assert.Equal("{\"title\":\"Group A\"}", InRevit(() => ExtensibleStorage.ReadFromExtensibleStorageAsync(m_Context, mcs)));
        }

        [Fact]
        public void GroupIsMovedTurnedHighlightedAndDeleted()
        {
            FamilyInstance mcs = NewGroup(XYZ.Zero, "Group B");
            // Taken once; it reflects the document's selection after each session call below.
            var selection = new UIDocument(m_Document).Selection;

            InRevit(async () =>
            {
                // Each step opens its own session on the existing instance and disposes it before
                // the next, so no session state carries over between move, highlight, unhighlight
                // and delete.
                using (var session = new LDBIMImportSession(mcs))
                {
                    await session.FinishInitAsync(m_Context);
                    // Single throws if no floor or more than one floor sits on the base level, so
                    // the lookup also checks the session's floor list.
                    BIMFloor floor = session.BIMFloors.GetFloors().Single(f => f.RevitLevel.Id == BaseLevel.Id);
                    // The last argument is a rotation in degrees: the assertion below reads 90
                    // degrees back from the instance's rotation in radians.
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
                // After highlighting, the selection holds exactly the group's instance and nothing
                // else.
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

            // The FamilyInstance object outlives its element; IsValidObject turns false once the
            // element is deleted.
            Assert.False(mcs.IsValidObject);
            // The lookup that found the group in the first test finds none once it is deleted.
            Assert.Empty(m_Document.GetOnlineElevatorElevatorFamilyInstances());
        }

        /// <summary>
        /// A package of families, each with a type parameter and one part at its place in the group's coordinate system (mm).
        /// </summary>
        private static byte[] Package(params (string file, double x, double y)[] parts)
        {
            // Components and inserted files are built as two XML fragments in step, so each
            // inserted-file instance can refer to its component.
            string comps = "", files = "";
            foreach (var (file, x, y) in parts)
            {
                // A fresh GUID links the component to its instance through EaxCompRef; the file
                // name also serves as geometry hash, so parts with different names never share a
                // hash.
                Guid comp = Guid.NewGuid();
                // R0Serializer holds the part's origin in the group's system, in millimetres, with
                // Z always 0.
                comps += $"<xtceaEaxLDBimComp objectGUID=\"{comp}\"><LDTreeName>{file}</LDTreeName><RootLocalSerializer><R0Serializer X=\"{x}\" Y=\"{y}\" Z=\"0\" /></RootLocalSerializer></xtceaEaxLDBimComp>";
                files += $"<xtceaEaxCADInsertedFile><TypeParameters><xtceaEaxCADInsertedFileParameter><ParameterName>Width</ParameterName><ParameterValueText>{file} width</ParameterValueText>" +
                         $"<ParameterType>Text</ParameterType><ParameterMode>TypeParameter</ParameterMode></xtceaEaxCADInsertedFileParameter></TypeParameters><Instances><xtceaEaxCADInsertedFileInstance><EaxCompRef>{comp}</EaxCompRef></xtceaEaxCADInsertedFileInstance></Instances>" +
                         $"<CopiedCadDocument><EmbeddedFileContainer><GeometryHash>{file}</GeometryHash><FileName>{file}.rfa</FileName></EmbeddedFileContainer></CopiedCadDocument></xtceaEaxCADInsertedFile>";
            }
            // leaveOpen is true, so disposing the archive writes its central directory to the
            // stream without closing it, and ToArray afterwards returns the complete zip.
            var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                var entries = new List<(string, string)> { ("LiftdesignerBimExchange.xml", $"<BimExchangeFile><xtceaEaxDocument><LDBimComps><m_theList>{comps}</m_theList></LDBimComps><CADInsertedFiles>{files}</CADInsertedFiles></xtceaEaxDocument></BimExchangeFile>") };
                // Each part also gets an .rfa entry with a short text body, under the name its
                // FileName refers to.
                foreach (var (file, _, _) in parts) entries.Add((file + ".rfa", "family"));
                foreach (var (name, text) in entries)
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        writer.Write(text);
            }
            return stream.ToArray();
        }

        [Fact]
        public void ImportedPartsStayOnTheBaseLevelAndFollowTheMovedGroupWhichCarriesItsNames()
        {
            // A second level 3000 mm up gives the project more than one level, so the checks that
            // parts stay on the base level can fail.
            Level.Create(m_Document, Helper.MMToRevit(3000));
            FamilyInstance mcs = NewGroup(XYZ.Zero, "Group C");
            byte[] package = Package(("Car", 1000, 0), ("Door", 0, 500));
            var names = new[] { ("MibeRio.IfcProjectName", "Group C"), ("MibeRio.IfcSiteName", "Site"), ("MibeRio.IfcBuildingName", "Building") };

            InRevit(async () =>
            {
                // As VmRevitPluginElevatorGroup.ImportLdBimToRevit joins it.
                using (var session = new LDBIMImportSession(mcs))
                {
                    await session.FinishInitAsync(m_Context);
                    BIMFloor floor = session.BIMFloors.GetFloors().Single(f => f.RevitLevel.Id == BaseLevel.Id);
                    // ReplaceLDBIM imports the in-memory package for the group, with the group's
                    // floor elevation as Z and the same "P_" prefix and title as the group.
                    await session.ReplaceLDBIM(m_Context, new Requirements(floor.RevitLevel, string.Empty, 0, 0, floor.Elevation, 50, 0, "P_", "Group C"), package, string.Empty);
                    // Three text instance parameters, not type parameters, carry the group's IFC
                    // project, site and building names onto the coordinate-system family.
                    var parameters = names.Select(n => new CADInsertedFileParameter
                    {
                        ParameterType = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Text,
                        ParameterName = n.Item1,
                        ParameterValueText = n.Item2,
                        IsTypeParameter = false,
                        ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter,
                    }).ToList();
                    // The parameters are added in the family's own document, which is then loaded
                    // back over the project's copy with Overwrite and closed unsaved.
                    Document doc = m_Document.EditFamily(session.FamilyInstance.Symbol.Family);
                    await session.DocumentParameters.ApplyToFamilyAsync(m_Context, doc, session.FamilyInstance, parameters, session.FamilyInstance.Symbol.Name);
                    doc.LoadFamily(m_Document, new FamilyLoadOptions { Overwrite = true });
                    doc.Close(false);
                    // The instance is taken back from the session after the reload, and that
                    // reference is used by the later sessions and assertions.
                    mcs = session.FamilyInstance;
                    await session.BimInformation.SaveToAsync(m_Context, mcs);
                    session.Abandon();
                }
                // Moved, then "Update location", each in a session of its own as the view model does.
                var location = new RequirementLocation(BaseLevel, 5000, -2000, 0, 50, 90);
                // Moving the coordinate system and relocating the imports are separate sessions,
                // both given the same location.
                using (var session = new LDBIMImportSession(mcs))
                {
                    await session.FinishInitAsync(m_Context);
                    await session.UpdateCoordinateSystem(m_Context, location);
                }
                using (var session = new LDBIMImportSession(mcs))
                {
                    await session.FinishInitAsync(m_Context);
                    await session.HandleRelocateLDBIMImports(m_Context, location);
                }
                return true;
            });

            // A missing parameter yields null through ?. and fails the comparison, so each name
            // must exist and hold its value.
            Assert.Equal(names.Select(n => n.Item2), names.Select(n => mcs.LookupParameter(n.Item1)?.AsString()));
            // Everything but the group instance is an imported part; sorting by family name puts
            // P_Car before P_Door to match the expected order.
            var parts = new FilteredElementCollector(m_Document).OfClass(typeof(FamilyInstance)).OfType<FamilyInstance>()
                .Where(i => i.Id != mcs.Id).OrderBy(i => i.Symbol.Family.Name).ToList();
            Assert.All(parts, part => Assert.Equal(BaseLevel.Id, part.LevelId));
            // The type parameters are on the types that the parts use.
            Assert.Equal(new[] { "Car width", "Door width" }, parts.Select(part => part.Symbol.LookupParameter("Width")?.AsString()));
            // At their places in the group's system, moved to (5000, -2000) mm and turned by 90 degrees.
            Assert.Equal(new[] { ("P_Car", 5000.0, -1000.0, 90.0), ("P_Door", 4500.0, -2000.0, 90.0) }, parts.Select(part =>
            {
                // Turning local (x, y) by 90 degrees gives (-y, x): Car (1000, 0) becomes (0,
                // 1000), plus origin (5000, -2000) is (5000, -1000); Door (0, 500) becomes (-500,
                // 0), so (4500, -2000).
                var at = (LocationPoint)part.Location;
                return (part.Symbol.Family.Name, Math.Round(Helper.RevitToMM(at.Point.X), 6), Math.Round(Helper.RevitToMM(at.Point.Y), 6), Math.Round(Helper.RadToDegree(at.Rotation), 6));
            }));
        }
    }
}
