/*
 * Exercises the API clients against a LocalResponder, which records each request and answers per
 * path. The tests cover several behaviours: a JSON string id comes back as Value, and a failed
 * create keeps its status but no value. Non-success GET and revoke calls throw ApiException
 * carrying the status code and raw body. A DELETE encodes its query parameters, and a multipart
 * create lays out a JSON data part and its files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MibeRio.Tests.Support;
using MivoLia;
using MivoLia.Models;
using Xunit;
using Reply = MibeRio.Tests.Support.LocalResponder.Reply;

namespace MibeRio.Tests.WebApi
{
    public class ClientTests
    {
        [Fact]
        public async Task CreateReturnsRawIdAndAFailedCreateReturnsNoValue()
        {
            using var responder = new LocalResponder();
            // The handler closes over status, so setting it to 400 before the second call changes
            // the reply without registering the route again.
            var status = 200;
            responder.On("/api/Folder/Add", _ => Reply.Json("\"folder-9\"", status));
            var client = new EAFolderClient(responder.BaseUrl, new HttpClient(), "jwt");

            var created = await client.AddAsync(new EAFolderNewModel { ParentFolderId = "p", Title = "Revit" });
            status = 400;
            // With a 400 reply the test expects AddAsync to return normally rather than throw,
            // carrying the status and a null Value.
            var failed = await client.AddAsync(new EAFolderNewModel());

            Assert.Equal("folder-9", created.Value);
            // The body is camelCase JSON, so ParentFolderId goes out as parentFolderId.
            Assert.Contains("\"parentFolderId\":\"p\"", responder.Requests[0].BodyText);
            Assert.Equal(HttpStatusCode.BadRequest, failed.HttpStatusCode);
            Assert.Null(failed.Value);
        }

        [Fact]
        public async Task NonSuccessStatusRaisesApiExceptionWithStatusAndBody()
        {
            using var responder = new LocalResponder();
            responder.On("/api/Folder/GetFoldersTreebyContract", Reply.Json("{\"message\":\"denied\"}", 403));
            responder.On("/api/Token/Revoke", Reply.Json("{\"message\":\"gone\"}", 410));

            // ApiException.Response holds the body text unchanged, so it is compared as the exact
            // JSON string.
            var typed = await Assert.ThrowsAsync<ApiException>(() => new EAFolderClient(responder.BaseUrl, new HttpClient(), "jwt").GetFoldersTreebyContractAsync("c"));
            var untyped = await Assert.ThrowsAsync<ApiException>(() => new TokenClient(responder.BaseUrl, new HttpClient(), "jwt").RevokeAsync());

            Assert.Equal(403, typed.StatusCode);
            Assert.Equal("{\"message\":\"denied\"}", typed.Response);
            Assert.Equal(410, untyped.StatusCode);
            Assert.Equal("{\"message\":\"gone\"}", untyped.Response);
        }

        [Fact]
        public async Task TrashDeleteSendsTheWireValueOfTheObjectTypeAlias()
        {
            using var responder = new LocalResponder();
            responder.On("/api/Trash/Delete", Reply.Json("\"deleted\""));
            var client = new TrashClient(responder.BaseUrl, new HttpClient(), "jwt");

            var response = await client.DeleteAsync("s 1", "c1", ObjectType.Site);

            Assert.Equal(HttpStatusCode.OK, response.HttpStatusCode);
            Assert.Equal("DELETE", responder.Requests.Single().Method);
            // Worked example: "s 1" becomes s%201 with the space percent-encoded, and
            // ObjectType.Site is sent as its wire value 3 rather than its name.
            Assert.Equal("/api/Trash/Delete?deleteId=s%201&contractId=c1&objectType=3", responder.Requests.Single().PathAndQuery);
            // The NULL member counts as a missing argument, so the client throws
            // ArgumentNullException instead of sending it.
            await Assert.ThrowsAsync<System.ArgumentNullException>(() => client.DeleteAsync("s", "c", ObjectType.NULL));
        }

        [Fact]
        public async Task MultipartCreateCarriesTheJsonDataPartAndTheFiles()
        {
            using var responder = new LocalResponder();
            responder.On("/api/SiteBuilding/Create", Reply.Json("\"building-1\""));
            // FloorLevelModel's upper-case names keep their case in the JSON (the DESC check
            // below), unlike parentSiteId, which is camelCased.
            var building = new EASiteBuildingNewModel
            {
                ParentSiteId = "site-1",
                Title = "Tower",
                BuildingType = 2,
                FloorLevels = new List<FloorLevelModel> { new FloorLevelModel { DESC = "L0", Z_POT = 0, DZ = 3000, IX = 0 } },
            };
            // The second stream is empty, and the test expects the client to leave that file out
            // of the multipart body.
            var files = new List<PutFileRequest>
            {
                new PutFileRequest { InputStream = new MemoryStream(Encoding.UTF8.GetBytes("IFC-DATA")), FileName = "plan.ifc" },
                new PutFileRequest { InputStream = new MemoryStream(), FileName = "empty.ifc" },
            };

            var response = await new EASiteBuildingClient(responder.BaseUrl, new HttpClient(), "jwt").CreateAsync(building, files);

            Assert.Equal("building-1", response.Value);
            var request = responder.Requests.Single();
            Assert.StartsWith("multipart/form-data", request.Header("Content-Type"));
            var body = request.BodyText;
            // The model travels as a form part named data that holds the JSON, next to one part
            // for each non-empty file.
            Assert.Contains("name=data", body);
            Assert.Contains("\"parentSiteId\":\"site-1\"", body);
            Assert.Contains("\"DESC\":\"L0\"", body);
            Assert.Contains("filename=plan.ifc", body);
            Assert.Contains("IFC-DATA", body);
            Assert.DoesNotContain("empty.ifc", body);
        }
    }
}
