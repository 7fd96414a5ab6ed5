using System;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using MibeRio.EaoRevit;
using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.Tests.Support;
using MivoLia;
using Newtonsoft.Json.Linq;
using Xunit;
using static MibeRio.EaoRevit.Common.Xml.Configuration;
using Reply = MibeRio.Tests.Support.LocalResponder.Reply;

namespace MibeRio.Tests.EaoModel
{
    /// <summary>
    /// Job 6's update path: the document's levels become the building's floors, the building is
    /// changed and recalculated on the service and read back; and site and building survive the
    /// document storage's serialization.
    /// </summary>
    [Collection("EAO configuration")]
    public class BuildingFromLevelsTests : IDisposable
    {
        private readonly LocalResponder m_Service = new();
        private readonly AsyncContext m_Context = new();
        private readonly IEaoModel m_Model = new MibeRio.EaoRevit.EaoModel.EaoModel();

        public BuildingFromLevelsTests()
        {
            TheConfiguration.Environment = ServiceEnvironment.LocalDev;
            TheConfiguration.LocalDevServiceURI = m_Service.BaseUrl;
            m_Service.On("/api/Token/Refresh", Reply.Json("{\"token\":\"t2\",\"refreshToken\":\"r2\"}"));
        }

        public void Dispose() => m_Service.Dispose();

        [Fact]
        public async Task ImperialBuildingIsUpdatedWithTheDocumentLevelsInInchesAndReadBack()
        {
            Document document = new Application().NewProjectDocument(UnitSystem.Imperial);
            Level top = Level.Create(document, 10.0);
            Level.Create(document, 3.5);
            m_Service.On("/api/SiteBuilding/Update", Reply.Json("{}"));
            m_Service.On("/api/SiteBuilding/CalculateChanges", Reply.Json("{}"));
            m_Service.On("/api/SiteBuilding/Get", Reply.Json("{\"siteBuildingId\":\"b-1\",\"parentSiteId\":\"site-7\",\"title\":\"Tower\",\"buildingType\":2}"));
            await m_Model.Credentials.Login(m_Context, new User { Token = "t1", RefreshToken = "r1", ContractId = "c1" }, true);

            await m_Model.Buildings.ChangeBuilding(m_Context, "b-1", "Tower", new FloorObserver(document).GetFloorLevels(), 2, true);
            await m_Model.Buildings.CalculateChangesSiteBuilding(m_Context, "b-1");
            var building = await m_Model.Buildings.GetBuilding(m_Context, "b-1");

            var update = m_Service.Requests[1];
            Assert.Equal(("PUT", "/api/SiteBuilding/Update"), (update.Method, update.PathAndQuery));
            Assert.Contains("name=siteBuilding", update.BodyText);
            var body = JObject.Parse(update.BodyText.Substring(update.BodyText.IndexOf('{'), update.BodyText.LastIndexOf('}') - update.BodyText.IndexOf('{') + 1));
            var floors = body["floorLevels"].Select(f => ((double)f["Z_POT"], (double)f["DZ"], (int)f["IX"], f["Flags"] == null)).ToArray();
            Assert.Equal(new[] { (0.0, 42.0, 0, true), (42.0, 78.0, 1, true), (120.0, 4000.0, 2, true) }, floors);
            Assert.Equal(top.GetIfcGuid(), (Guid)body["floorLevels"][2]["Id"]);
            Assert.EndsWith("/api/SiteBuilding/CalculateChanges?siteBuildingId=b-1", m_Service.Requests[2].PathAndQuery);
            Assert.Equal(("site-7", "Tower"), (building.ParentSiteId, building.Title));
        }

        [Fact]
        public void SiteAndBuildingSurviveTheDocumentStorageSerialization()
        {
            var site = ExtensibleStorage.ReadInstanceFromBase64String<EASiteModel>(ExtensibleStorage.SaveInstanceToBase64String(
                new EASiteModel { SiteId = "s-1", Title = "Plant", SeismicZone = 2.5, Settings = new EASiteSettings { IsImperial = true } }));
            var building = ExtensibleStorage.ReadInstanceFromBase64String<EASiteBuildingModel>(ExtensibleStorage.SaveInstanceToBase64String(
                new EASiteBuildingModel { SiteBuildingId = "b-1", ParentSiteId = "s-1", Title = "Tower", BuildingType = 3 }));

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
            Assert.Equal(new[] { ("Level 1", 6096.0), ("Level 3", 6096.0) }, floors.GetFloors().Select(f => (f.RevitLevel.Name, f.DZ)).ToArray());

            roof.get_Parameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY).Set(0);
            floors.FillFrom(document, null, null);
            Assert.Equal(3, floors.GetFloors().Count);
        }
    }
}
