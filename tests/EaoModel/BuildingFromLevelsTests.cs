/*
 * Checks two document-side steps: site and building models keep their fields through a base64
 * round trip of the document storage, and BIMFloors, filled from a new metric project's levels,
 * keeps only levels flagged as building stories unless fewer than two such levels would be left.
 * The second test changes a story flag between two FillFrom calls on the same BIMFloors.
 */
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using MibeRio.EaoRevit;
using MivoLia;
using Xunit;

namespace MibeRio.Tests.EaoModel
{
    /// <summary>
    /// Job 6's document side: the document's levels become the building's floors; and site and
    /// building survive the document storage's serialization.
    /// </summary>
    public class BuildingFromLevelsTests
    {
        [Fact]
        public void SiteAndBuildingSurviveTheDocumentStorageSerialization()
        {
            var site = ExtensibleStorage.ReadInstanceFromBase64String<EASiteModel>(ExtensibleStorage.SaveInstanceToBase64String(
                new EASiteModel { SiteId = "s-1", Title = "Plant", SeismicZone = 2.5, Settings = new EASiteSettings { IsImperial = true } }));
            var building = ExtensibleStorage.ReadInstanceFromBase64String<EASiteBuildingModel>(ExtensibleStorage.SaveInstanceToBase64String(
                new EASiteBuildingModel { SiteBuildingId = "b-1", ParentSiteId = "s-1", Title = "Tower", BuildingType = 3 }));

            // SeismicZone and BuildingType are read through .Value, so they must come back
            // non-null; BuildingType, set as 3, is compared as the double 3.0.
            Assert.Equal(("s-1", "Plant", 2.5, true), (site.SiteId, site.Title, site.SeismicZone.Value, site.Settings.IsImperial));
            Assert.Equal(("b-1", "s-1", "Tower", 3.0), (building.SiteBuildingId, building.ParentSiteId, building.Title, building.BuildingType.Value));
        }

        [Fact]
        public void BuildingFloorsKeepOnlyBuildingStoriesWhileTwoOrMoreRemain()
        {
            Document document = new Application().NewProjectDocument(UnitSystem.Metric);
            Level parapet = Level.Create(document, 10.0);
            Level roof = Level.Create(document, 20.0);
            parapet.get_Parameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY).Set(0);
            var floors = new MibeRio.LDBIM.Import.BIMFloors { UseBuildingStories = true };

            floors.FillFrom(document, null, null);
            // The parapet is Level 2 at 10 ft and the roof Level 3 at 20 ft. With Level 2 left
            // out, Level 1 spans the 20 ft to Level 3, and 20 × 304.8 = 6096 mm. The top floor is
            // expected with the same 6096.
            Assert.Equal(new[] { ("Level 1", 6096.0), ("Level 3", 6096.0) }, floors.GetFloors().Select(f => (f.RevitLevel.Name, f.DZ)).ToArray());

            roof.get_Parameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY).Set(0);
            floors.FillFrom(document, null, null);
            // With the roof also unflagged, only one story is left, so all three levels come back
            // as floors.
            Assert.Equal(3, floors.GetFloors().Count);
        }
    }
}
