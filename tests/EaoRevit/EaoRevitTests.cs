/*
 * Exercises the add-in's Revit helpers against fresh project documents: IFC GlobalId decoding,
 * per-level IFC GUIDs, the floor observer's change reporting, syncing an elevator group's floor
 * filter to building levels, and the search for coordinate-system family instances. The observer's
 * records carry the same GUID that GetIfcGuid returns for the level. Each test builds its own
 * document or model, so no state is shared between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using MibeRio.EaoRevit;
using MibeRio.EaoRevit.Common.XML;
using MibeRio.EaoRevit.XML;
using MivoLia;
using Xunit;

namespace MibeRio.Tests.EaoRevit
{
    public class EaoRevitTests
    {
        /// <summary>
        /// Every call builds a new metric project, which starts with exactly one level, as the
        /// Single() calls below require.
        /// </summary>
        static Document NewProject() => new Application().NewProjectDocument(UnitSystem.Metric);

        [Fact]
        public void GlobalIdParseDecodesTheIfcBase64Form()
        {
            Assert.Equal(Guid.Empty, GlobalId.Parse(new string('0', 22)));
            Assert.Equal(new Guid("00000000-0000-0000-0000-000000000001"), GlobalId.Parse(new string('0', 21) + "1"));
            // The 22 characters hold 132 bits for a 128-bit GUID, so the leading character carries
            // only the top two bits: a leading '1' sets the first byte to 0x40, while a trailing
            // '1' sets only the lowest bit.
            Assert.Equal(new Guid("40000000-0000-0000-0000-000000000000"), GlobalId.Parse("1" + new string('0', 21)));
        }

        [Fact]
        public void GetIfcGuidIsStablePerLevelAndDistinctBetweenLevels()
        {
            Document document = NewProject();
            Level first = new FilteredElementCollector(document).OfClass(typeof(Level)).OfType<Level>().Single();
            Level second = Level.Create(document, 10.0);

            Guid id = first.GetIfcGuid();
            Assert.Equal(id, first.GetIfcGuid());
            Assert.NotEqual(id, second.GetIfcGuid());
            // GetIfcGuid is called as an extension method, so a null level reaches it and yields
            // Guid.Empty instead of throwing.
            Assert.Equal(Guid.Empty, ((Level)null).GetIfcGuid());
        }

        [Fact]
        public void FloorObserverReportsChangedElevationAndName()
        {
            Document document = NewProject();
            Level upper = Level.Create(document, 10.0);
            var observer = new FloorObserver(document);
            // Nothing has changed yet, so the first poll returns null rather than an empty list.
            Assert.Null(observer.GetChangedFloorLevels());

            upper.Elevation = 12.0;
            var changed = observer.GetChangedFloorLevels();
            Assert.Equal(12.0, changed.Last().ElevationInFeet);
            Assert.Equal(upper.GetIfcGuid(), changed.Last().Id);
            // A second poll with no new edits is null again, so each change is reported once.
            Assert.Null(observer.GetChangedFloorLevels());

            upper.Name = "Roof";
            // A rename alone, with no elevation change, also counts as a change.
            Assert.Equal("Roof", observer.GetChangedFloorLevels().Last().Name);
        }

        [Fact]
        public void GroupFloorsFollowTheLevelsAndStayWithNoLevels()
        {
            var filter = new FloorLevelsDutyFilter();
            var requirements = new Requirements { filter };
            var group = new EaoElevatorGroupModel { EaoUnits = new[] { new EaoElevatorUnit { Requirements = requirements } } };
            var ground = new FloorLevel(Guid.NewGuid(), 0.0, "Ground");
            var roof = new FloorLevel(Guid.NewGuid(), 10.0, "Roof");

            // The floor filter is the only requirement.
            group.UpdateFloorsByBimFloors(new List<FloorLevel> { roof, ground });
            // The levels are passed roof first, yet the filter lists them by elevation from ground
            // to roof, with bottom and top ids set to match.
            Assert.Equal(new[] { "Ground", "Roof" }, filter.FloorLevels.Select(f => f.DESC));
            Assert.Equal((ground.Id, roof.Id), (filter.BottomFloorLevelId, filter.TopFloorLevelId));

            // An empty level list leaves the existing floors in place instead of clearing them.
            group.UpdateFloorsByBimFloors(new List<FloorLevel>());
            Assert.Equal(2, filter.FloorLevels.Count);
        }

        [Fact]
        public void OnlineElevatorSearchFindsCoordinateSystemInstancesOnly()
        {
            Document document = NewProject();
            Level level = new FilteredElementCollector(document).OfClass(typeof(Level)).OfType<Level>().Single();
            string folder = Path.Combine(Path.GetTempPath(), "eaorevit-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // Each placed family gets a stub file and a chosen category, and its symbol is
                // activated before an instance is created on the level.
                FamilyInstance Place(string familyName, BuiltInCategory category)
                {
                    string file = Path.Combine(folder, familyName + ".rfa");
                    File.WriteAllText(file, "");
                    Assert.True(document.LoadFamily(file, out Family family));
                    family.FamilyCategory = document.Settings.Categories.get_Item(category);
                    FamilySymbol symbol = document.GetElement(family.GetFamilySymbolIds().First()) as FamilySymbol;
                    symbol.Activate();
                    return document.Create.NewFamilyInstance(XYZ.Zero, symbol, level, StructuralType.NonStructural);
                }
                FamilyInstance coordinateSystem = Place("MetricCoordinateSystem2025", BuiltInCategory.OST_GenericModel);
                Place("Chair", BuiltInCategory.OST_GenericModel);
                // The chair has a different name and the tag sits in the Levels category, so only
                // the first instance is expected to be found.
                Place("MetricCoordinateSystemTag", BuiltInCategory.OST_Levels);

                var found = document.GetOnlineElevatorElevatorFamilyInstances();
                Assert.Equal(coordinateSystem.Id, Assert.Single(found).Id);
            }
            finally
            {
                // The temporary folder of family files is removed even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
