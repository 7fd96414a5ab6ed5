/*
 * Drives the add-in's EAO model against a LocalResponder. Each test registers canned replies per
 * path, calls the model through one AsyncContext, and then checks the recorded requests (paths,
 * methods, Authorization headers, multipart JSON) and the values returned. The constructor points
 * the static TheConfiguration at the responder and answers every token refresh with t2/r2. A
 * logged-in test therefore starts with one refresh request and then sends Bearer t2, and request
 * indexes in the asserts count that refresh as request 0.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using MibeRio.EaoRevit;
using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MibeRio.EaoRevit.Common.XML;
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
    /// The EAO model as the add-in builds it, pointed by LocalDev at a local responder.
    /// </summary>
    public class EaoModelTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own responder and
        /// model, and Dispose stops the responder afterwards.
        /// </summary>
        private readonly LocalResponder m_Service = new();
        private readonly AsyncContext m_Context = new();
        private readonly IEaoModel m_Model = new MibeRio.EaoRevit.EaoModel.EaoModel();

        public EaoModelTests()
        {
            // TheConfiguration is static, so this runs before every test and also restores the
            // Environment that PageAddressesFollowTheEnvironment changes.
            TheConfiguration.Environment = ServiceEnvironment.LocalDev;
            TheConfiguration.LocalDevServiceURI = m_Service.BaseUrl;
            // A later On call for the same path takes over from this reply, as the refused-refresh
            // test does with its 401.
            m_Service.On("/api/Token/Refresh", Reply.Json("{\"token\":\"t2\",\"refreshToken\":\"r2\"}"));
        }

        public void Dispose() => m_Service.Dispose();

        /// <summary>
        /// Query strings are cut off so paths compare without ids; tests that need the query read
        /// PathAndQuery instead.
        /// </summary>
        private string[] Paths => m_Service.Requests.Select(r => r.PathAndQuery.Split('?')[0]).ToArray();

        /// <summary>The JSON of the multipart part <paramref name="name"/>.</summary>
        private static JObject DataPart(LocalResponder.Request request, string name = "data")
        {
            var text = request.BodyText;
            Assert.Contains("name=" + name, text);
            // Takes everything from the first { to the last } in the whole body, so it relies on
            // the named part's JSON being the only braced text in the request; the name check only
            // shows the part is present.
            return JObject.Parse(text.Substring(text.IndexOf('{'), text.LastIndexOf('}') - text.IndexOf('{') + 1));
        }

        /// <summary>Restores saved tokens, as the automatic log-in does (one refresh).</summary>
        private Task LogIn() => m_Model.Credentials.Login(m_Context, new User { Token = "t1", RefreshToken = "r1", ContractId = "c1" }, true);

        [Fact]
        public async Task LoginChoosesTheContractWhereTheUserIsOwner()
        {
            m_Service.On("/api/User/Login1", Reply.Json("{\"token\":\"t1\",\"refreshToken\":\"r1\"}"));
            m_Service.On("/api/Contract/GetAll", Reply.Json("[{\"contractId\":\"c1\",\"contactRoles\":\"Member\"},{\"contractId\":\"c2\",\"contactRoles\":\"Owner,Member\"}]"));
            m_Service.On("/api/User/Get", Reply.Json("{\"firstName\":\"Ana\",\"lastName\":\"Ruiz\"}"));

            Assert.True(await m_Model.Credentials.Login(m_Context, "ana@example.org", "pw"));

            // Login1 goes first, then the fresh t1 is refreshed to t2, and only then come the
            // contract and user lookups.
            Assert.Equal(new[] { "/api/User/Login1", "/api/Token/Refresh", "/api/Contract/GetAll", "/api/User/Get" }, Paths);
            Assert.Null(m_Service.Requests[0].Header("Authorization"));
            Assert.Contains("\"email\":\"ana@example.org\"", m_Service.Requests[0].BodyText);
            Assert.Equal("Bearer t2", m_Service.Requests[2].Header("Authorization"));
            var user = m_Model.Credentials.Credentials;
            // c2 is chosen over c1 because its contactRoles include Owner; Token holds the
            // refreshed t2, not the t1 from Login1.
            Assert.Equal(("c2", "Ana Ruiz ", "t2"), (user.ContractId, user.Name, user.Token));
        }

        [Fact]
        public async Task RefreshSendsTheOldTokenAndKeepsTheNewOne_ARefusedRefreshClearsTheTokens()
        {
            var user = new User { Token = "t1", RefreshToken = "r1", ContractId = "c1" };
            await m_Model.Credentials.Login(m_Context, user, true);

            var refresh = Assert.Single(m_Service.Requests);
            // The refresh sends the old token both as the Bearer header and in the body, together
            // with the refresh token.
            Assert.Equal("Bearer t1", refresh.Header("Authorization"));
            Assert.Equal(("t1", "r1"), ((string)JObject.Parse(refresh.BodyText)["token"], (string)JObject.Parse(refresh.BodyText)["refreshToken"]));
            // The User passed in is changed in place to hold the new token.
            Assert.Equal("t2", user.Token);
            Assert.True(m_Model.Credentials.LoginIsValid);

            m_Service.On("/api/Token/Refresh", Reply.Json("{\"message\":\"expired\"}", 401));
            // A fresh model, so nothing from the successful log-in above is reused.
            var other = new MibeRio.EaoRevit.EaoModel.EaoModel();
            var refused = new User { Token = "t3", RefreshToken = "r3", ContractId = "c1" };
            await Assert.ThrowsAnyAsync<Exception>(() => other.Credentials.Login(m_Context, refused, true));
            // A refused refresh clears both tokens on the User passed in and leaves that model
            // logged out.
            Assert.Equal((null, null), (refused.Token, refused.RefreshToken));
            Assert.False(other.Credentials.LoginIsValid);
        }

        [Fact]
        public async Task ARestoreWithoutContractLooksItUp_TheSameTokensAgainWithinFiveMinutesSendNothing()
        {
            m_Service.On("/api/Contract/GetAll", Reply.Json("[{\"contractId\":\"c2\",\"contactRoles\":\"Owner\"}]"));
            await m_Model.Credentials.Login(m_Context, new User { Email = "ana@example.org", Token = "t1", RefreshToken = "r1" }, true);

            Assert.Equal(new[] { "/api/Token/Refresh", "/api/Contract/GetAll" }, Paths);
            // The reply's refreshToken r2 is not taken: the token becomes t2 while the refresh
            // token stays r1, and c2 comes from the only contract, whose role is Owner.
            Assert.Equal(("t2", "r1", "c2"), (m_Model.Credentials.Credentials.Token, m_Model.Credentials.Credentials.RefreshToken, m_Model.Credentials.Credentials.ContractId));

            // A second Home click restores what the first one left.
            await m_Model.Credentials.Login(m_Context, new User { Email = "ana@example.org", Token = "t2", RefreshToken = "r1", ContractId = "c2" }, true);

            // The second restore, given the tokens the first one left, sends no request: the count
            // is still the two above.
            Assert.Equal(2, m_Service.Requests.Count);
            Assert.True(m_Model.Credentials.LoginIsValid);
        }

        [Fact]
        public async Task LogoutRevokesTheTokenAndStaysLoggedOutAfterARefresh()
        {
            m_Service.On("/api/Token/Revoke", Reply.Json("{}"));
            var loggedOut = false;
            m_Model.Credentials.LoggedOut += (context, sender) => { loggedOut = true; return Task.CompletedTask; };
            // Restored without a refresh, so the revoke first refreshes the token.
            await m_Model.Credentials.Login(m_Context, new User { Token = "t1", RefreshToken = "r1", ContractId = "c1" }, false);

            // The log-in above sent nothing, so Logout first refreshes and then sends the revoke
            // as a PUT with the new token before raising LoggedOut.
            await m_Model.Credentials.Logout(m_Context);

            Assert.Equal(new[] { "/api/Token/Refresh", "/api/Token/Revoke" }, Paths);
            Assert.Equal(("PUT", "Bearer t2"), (m_Service.Requests[1].Method, m_Service.Requests[1].Header("Authorization")));
            Assert.False(m_Model.Credentials.LoginIsValid);
            Assert.True(loggedOut);
        }

        [Fact]
        public async Task CreateSiteThenGetIt_AFailedCallIsRetriedOnceAfterARefresh()
        {
            m_Service.On("/api/Site/Create", Reply.Json("\"site-7\""));
            var gets = 0;
            // Counts the Site/Get calls: the first one answers 401 and later ones return the site,
            // which exercises the single retry.
            m_Service.On("/api/Site/Get", _ => ++gets == 1 ? Reply.Json("{}", 401)
                : Reply.Json("{\"siteId\":\"site-7\",\"title\":\"Plant\",\"geoRegion\":\"EU\",\"settings\":{\"isImperial\":true}}"));
            await LogIn();

            // The geoRegion and last arguments go out but are not checked below; the reply's JSON
            // string becomes the returned id.
            var id = await m_Model.Buildings.CreateSite(m_Context, "folder-1", "Plant", 2.5, "EU", true, "unit-1");
            var site = await m_Model.Buildings.GetSite(m_Context, id);

            Assert.Equal("site-7", id);
            // Request 0 is the log-in refresh, so request 1 is Site/Create.
            var data = DataPart(m_Service.Requests[1]);
            Assert.Equal(("folder-1", "Plant", 2.5, true), ((string)data["parentFolderId"], (string)data["title"], (double)data["seismicZone"], (bool)data["settings"]["isImperial"]));
            Assert.Equal(("Plant", true), (site.Title, site.Settings.IsImperial));
            // The 401 on the first Get causes one more refresh and one repeat of the Get, giving
            // five requests in all.
            Assert.Equal(new[] { "/api/Token/Refresh", "/api/Site/Create", "/api/Site/Get", "/api/Token/Refresh", "/api/Site/Get" }, Paths);
            Assert.EndsWith("siteId=site-7", m_Service.Requests[4].PathAndQuery);
        }

        [Fact]
        public async Task CreateBuildingSendsTheFloorsConvertedSortedWithHeightsAndIndexes()
        {
            m_Service.On("/api/SiteBuilding/Create", Reply.Json("\"b-1\""));
            await LogIn();
            // Elevations are in feet and are given out of order.
            var floors = new[] { new FloorLevel(Guid.NewGuid(), 10, "L2"), new FloorLevel(Guid.NewGuid(), 0, "L0"), new FloorLevel(Guid.NewGuid(), 3.5, "L1") };

            Assert.Equal("b-1", await m_Model.Buildings.CreateBuilding(m_Context, "site-7", "Tower", floors, 2, false));

            var data = DataPart(m_Service.Requests[1]);
            Assert.Equal(("site-7", "Tower"), ((string)data["parentSiteId"], (string)data["title"]));
            var sent = data["floorLevels"].Select(f => ((string)f["DESC"], (double)f["Z_POT"], (double)f["DZ"], (int)f["IX"])).ToArray();
            // The model sorts the floors by elevation and converts feet to millimetres: 3.5 ft =
            // 1066.8 mm comes out as 1067. Each DZ is the gap to the next floor, so L1 gets 3048 −
            // 1067 = 1981, and the top floor L2 is sent with 4000. IX numbers the floors from 0 in
            // that order.
            Assert.Equal(new[] { ("L0", 0.0, 1067.0, 0), ("L1", 1067.0, 1981.0, 1), ("L2", 3048.0, 4000.0, 2) }, sent);
            // On creation, each floor carries a Flags array holding just 1.
            Assert.All(data["floorLevels"], f => Assert.Equal(1, (int)f["Flags"].Single()));
        }

        [Fact]
        public async Task ImperialBuildingIsUpdatedWithTheDocumentLevelsInInchesAndReadBack()
        {
            // The project's own level at 0 and the levels at 3.5 ft and 10 ft give three floors.
            Document document = new Application().NewProjectDocument(UnitSystem.Imperial);
            Level top = Level.Create(document, 10.0);
            Level.Create(document, 3.5);
            m_Service.On("/api/SiteBuilding/Update", Reply.Json("{}"));
            m_Service.On("/api/SiteBuilding/CalculateChanges", Reply.Json("{}"));
            m_Service.On("/api/SiteBuilding/Get", Reply.Json("{\"siteBuildingId\":\"b-1\",\"parentSiteId\":\"site-7\",\"title\":\"Tower\",\"buildingType\":2}"));
            await LogIn();

            // The last argument true makes the floors go out in inches.
            await m_Model.Buildings.ChangeBuilding(m_Context, "b-1", "Tower", new FloorObserver(document).GetFloorLevels(), 2, true);
            await m_Model.Buildings.CalculateChangesSiteBuilding(m_Context, "b-1");
            var building = await m_Model.Buildings.GetBuilding(m_Context, "b-1");

            var update = m_Service.Requests[1];
            Assert.Equal(("PUT", "/api/SiteBuilding/Update"), (update.Method, update.PathAndQuery));
            var body = DataPart(update, "siteBuilding");
            var floors = body["floorLevels"].Select(f => ((double)f["Z_POT"], (double)f["DZ"], (int)f["IX"], f["Flags"] == null)).ToArray();
            // 3.5 ft = 42 in and 10 ft = 120 in, so the middle floor's DZ is 120 − 42 = 78. The
            // top floor gets 157.5 in, close to 4000 mm (about 157.48 in). Unlike CreateBuilding,
            // no Flags are sent.
            Assert.Equal(new[] { (0.0, 42.0, 0, true), (42.0, 78.0, 1, true), (120.0, 157.5, 2, true) }, floors);
            // Each floor's Id is the IFC GUID of the level it came from.
            Assert.Equal(top.GetIfcGuid(), (Guid)body["floorLevels"][2]["Id"]);
            // After the log-in refresh and the Update, request 2 is CalculateChanges with the
            // building id in the query.
            Assert.EndsWith("/api/SiteBuilding/CalculateChanges?siteBuildingId=b-1", m_Service.Requests[2].PathAndQuery);
            Assert.Equal(("site-7", "Tower"), (building.ParentSiteId, building.Title));
        }

        [Fact]
        public async Task ExportLdbimSendsTheSheetTypeForTheLodAndReturnsTheDownload()
        {
            // 3000 bytes cycling through 0–255, so a shortened or reordered download would not
            // compare equal.
            var bytes = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            m_Service.On("/api/ElevatorGroup/PrepareFileDownloadLDBIM", Reply.Json("{\"oneTimeToken\":\"once-1\"}"));
            m_Service.On("/api/ElevatorGroup/DownloadFile", Reply.Bytes(bytes));
            await LogIn();

            // LOD 100, 200 and 300 map to sheetType 2, 4 and 8.
            foreach (var (lod, sheetType) in new[] { (100, 2), (200, 4), (300, 8) })
            {
                using var stream = await m_Model.Exports.ExportLdbim(m_Context, "eg-1", lod, "A;B", 2025);
                using var copy = new MemoryStream();
                await stream.CopyToAsync(copy);
                Assert.Equal(bytes, copy.ToArray());
                // Each pass adds a prepare request and a download request, so the last two
                // requests belong to this pass.
                var prepare = JObject.Parse(m_Service.Requests[^2].BodyText);
                Assert.Equal(("eg-1", sheetType, 2025), ((string)prepare["elevatorGroupId"], (int)prepare["sheetType"], (int)prepare["revitVersion"]));
                // The oneTimeToken from the prepare reply is sent back as accessId.
                Assert.EndsWith("DownloadFile?accessId=once-1", m_Service.Requests[^1].PathAndQuery);
            }
        }

        [Fact]
        public async Task StatisticsGoWithoutAToken()
        {
            m_Service.On("/api/Statistics/AddAnalytics", Reply.Json("{}"));
            await LogIn();

            await m_Model.Statistics.AddAnalytics(m_Context, new EAElevatorGroupAnalyticsRecord { ApplicationAnalyticsType = "Install", Email = "ana@example.org" });

            var request = m_Service.Requests.Last();
            Assert.Equal("/api/Statistics/AddAnalytics", request.PathAndQuery);
            // Even though the test logged in first, the analytics call carries no Authorization
            // header.
            Assert.Null(request.Header("Authorization"));
            // Property names go out in camel case.
            Assert.Contains("\"applicationAnalyticsType\":\"Install\"", request.BodyText);
        }

        [Fact]
        public void PageAddressesFollowTheEnvironment()
        {
            // Under LocalDev, page addresses are built on the responder's base URL. The other
            // environments use fixed hosts, with the login page at login1 and the dashboard at the
            // root.
            Assert.Equal(m_Service.BaseUrl + "site/42", m_Model.Pages.GetUri(IEaoPages.PageType.Site, "42"));
            TheConfiguration.Environment = ServiceEnvironment.Development;
            Assert.Equal("https://dev-app.liftplanner.example/building/7", m_Model.Pages.GetUri(IEaoPages.PageType.Building, "7"));
            TheConfiguration.Environment = ServiceEnvironment.Staging;
            Assert.Equal("https://staging-app.liftplanner.example/elevator/9", m_Model.Pages.GetUri(IEaoPages.PageType.Elevator, "9"));
            TheConfiguration.Environment = ServiceEnvironment.Production;
            Assert.Equal("https://app.liftplanner.example/login1", m_Model.Pages.GetUri(IEaoPages.PageType.Login));
            Assert.Equal("https://app.liftplanner.example/", m_Model.Pages.GetUri(IEaoPages.PageType.Dashboard));
        }
    }
}
