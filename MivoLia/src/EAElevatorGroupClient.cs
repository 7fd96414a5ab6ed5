using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using MivoLia.Models;
using MivoLia.Global;
using System.IO;

namespace MivoLia
{
    /// <summary>
    /// Adds no fields of its own, only a constant. Every method reads BaseUrl and CurrentHttpClient
    /// from Client and goes through the base class's PrepareRequest and SendAsync, so any state
    /// carried between calls lives in the base class.
    /// </summary>
    public class EAElevatorGroupClient : Client
    {
        /// <summary>
        /// Route prefix shared by every call. Each method appends its action name, plus a '?' when
        /// query parameters follow; for example, 'Get?' gives '/api/ElevatorGroup/Get?'. Because
        /// this starts with a slash, every method trims trailing slashes from BaseUrl before
        /// joining the two.
        /// </summary>
        private const string APIURL = "/api/ElevatorGroup/";

        /// <summary>
        /// Hands an existing Client to the base constructor, so the new client is built from that
        /// instance rather than from a URL and token.
        /// </summary>
        public EAElevatorGroupClient(Client source) : base(source) { }
        /// <summary>
        /// Takes a caller-supplied HttpClient together with the base URL and the JWT token, all
        /// passed unchanged to the base constructor.
        /// </summary>
        public EAElevatorGroupClient(string baseUrl, System.Net.Http.HttpClient httpClient, string jwtToken) : base(baseUrl, httpClient, jwtToken) { }
        /// <summary>
        /// Takes only a base URL and the token; where the HttpClient comes from in this case is
        /// decided by the base constructor.
        /// </summary>
        public EAElevatorGroupClient(string baseUrl, string jwtToken) : base(baseUrl, jwtToken) { }

        /// <summary>
        /// Get an existing elevator group by ID.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<EAElevatorGroupModel>> GetAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Null, empty and whitespace-only ids are all rejected. Because this check sits before
            // the try block, the ArgumentNullException reaches the caller as it is and is not
            // turned into the 417 ApiException below.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            // The URL is assembled in pieces: base address, route prefix, action name, then each
            // query pair, and it is only turned into a string inside the try.
            var idRaw = new StringBuilder();
            // TrimEnd removes every trailing slash so the join with APIURL, which starts with one,
            // never doubles it. A BaseUrl of 'base//' becomes 'base', giving
            // 'base/api/ElevatorGroup/Get?'. A null BaseUrl leaves only the route, so the URL
            // becomes relative.
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "Get?");
            // The id is turned into text with the invariant culture and then percent-escaped, so
            // reserved characters cannot split the query. An id of 'a b&c' is sent as 'a%20b%26c',
            // and the server sees one parameter instead of two.
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            // Read once, before the try, so the same HttpClient instance is the one handed to
            // PrepareRequest for this request.
            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // The return statement awaits inside the using block, so the request message is
                // disposed only after SendAsync has finished, not while it is still in flight.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    // Asks the server for a JSON reply; Parse is given a fixed, valid media type,
                    // so it has nothing to reject here.
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // Called last, after the URL, verb and headers are final, so whatever it
                    // applies sees the finished message. Moving a header or content assignment
                    // below this call would leave that part out of what PrepareRequest receives.
                    PrepareRequest(httpClient, request_, url);

                    // The type argument fixes the type of the returned Value as
                    // EAElevatorGroupModel. ConfigureAwait(false) lets the continuation run
                    // without the caller's synchronization context, and the response is returned
                    // exactly as SendAsync produced it.
                    return await SendAsync<EAElevatorGroupModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                // An ApiException raised by PrepareRequest or SendAsync is rethrown unchanged, so
                // its own status and details survive instead of being replaced by the 417 wrapper
                // below.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure inside the try, such as a network error or an
                // OperationCanceledException that escapes SendAsync, is wrapped as an ApiException
                // with status 417, with the original kept as the inner exception. Callers
                // therefore only need to catch ApiException for send-time errors.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get a collection of elevator groups associated with a given elevator data.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<ICollection<EAElevatorGroupModel>>> GetAllAsync(string siteBuildingId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // This call is keyed by building, not by group: the only query value is
            // siteBuildingId, and the reply lists the groups of that building.
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new ArgumentNullException("siteBuildingId");

            var idRaw = new StringBuilder();
            // Same URL pattern as GetAsync with the action 'GetAll?'. A building id of B1 gives
            // 'base/api/ElevatorGroup/GetAll?siteBuildingId=B1'.
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "GetAll?");
            idRaw.Append("siteBuildingId=" + Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // A plain GET with no body, since the building id travels in the query string.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // The type argument is ICollection<EAElevatorGroupModel>, so Value holds the
                    // groups of the building. An empty or missing collection is passed through
                    // without any check here.
                    return await SendAsync<ICollection<EAElevatorGroupModel>>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Same 417 wrapping as in GetAsync, so a failed send never escapes as a raw
                // HttpRequestException.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Add a new elevator group.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<string>> AddAsync(EAElevatorGroupNewModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only a null body is rejected. None of the fields of EAElevatorGroupNewModel are
            // checked before sending.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            // No '?' follows the action, because the data travels in the request body instead of
            // the query.
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "Add");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // Sent as POST with the serialized new-group model as its content.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // JsonHelper turns the model into text, and StringContent sends it as UTF-8
                    // with the content type application/json. The content is attached before
                    // PrepareRequest runs, so it is part of the request that method receives.
                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Asked for as a string, with the extra true argument that only the
                    // string-returning calls in this class pass to SendAsync.
                    var response = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);
                    // Covers a string reply that still carries the quotes of a JSON string. Trim
                    // strips every leading and trailing double quote, so a quoted abc becomes abc
                    // while inner quotes stay. A null Value is left as null.
                    if (response.Value != null)
                        response.Value = response.Value.Trim('"');

                    // The same response object is returned with only Value replaced, so its other
                    // members are exactly as SendAsync set them.
                    return response;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Change an existing elevator group.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<MessageResponse> ChangeAsync(EAElevatorGroupChangeModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null change model is rejected before any URL work; no field of it is checked here.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "Change");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // Sent as PUT, with the change model as JSON content, to the action 'Change'
                // without a query string.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // The body is serialized the same way as in AddAsync, UTF-8 JSON, and attached
                    // before PrepareRequest.
                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // The non-generic SendAsync returns a MessageResponse, so the caller gets no
                    // updated model back, only the outcome of the update.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Same 417 wrapping as the other calls; a serialization failure from JsonHelper
                // does not reach it, because that call sits inside the try as well and is wrapped
                // too.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Clone an elevator group including the Bim model, the selected state and the parameters.&lt;br/&gt;
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<EAElevatorGroupModel>> CloneAsync(string sourceElevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The check names sourceElevatorGroupId, the same key the server receives in the
            // query.
            if (string.IsNullOrWhiteSpace(sourceElevatorGroupId))
                throw new ArgumentNullException("sourceElevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "Clone?");
            // The id goes out under the query key sourceElevatorGroupId, not elevatorGroupId as in
            // most calls here.
            idRaw.Append("sourceElevatorGroupId=" + Uri.EscapeDataString(ConvertToString(sourceElevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with no body; the source id in the query is the only input.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Unlike AddAsync, which returns a trimmed id string, this returns a full
                    // EAElevatorGroupModel in Value.
                    return await SendAsync<EAElevatorGroupModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Delete an elevator group.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<MessageResponse> DeleteAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Blank ids are stopped here, before a DELETE can be built.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "Delete?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // Sent as DELETE with the id in the query string and no body.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Returns a MessageResponse; whether the group existed is not checked on this
                    // side.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// This method is called if a new LDbim document was uploaded to the elevator data.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<EAElevatorGroupModel>> Uploadld3Async(string elevatorGroupId, PutFileRequest file, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The group id is checked first, so with both arguments bad the caller sees the
            // elevatorGroupId error.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            // The null-conditional makes a null file and a file whose InputStream is null end up
            // at the same check below.
            var fileStream = file?.InputStream;
            // A zero-length stream is rejected as well; every case throws ArgumentNullException
            // for 'file' with the message 'file is not valid'. Reading Length on a stream that
            // cannot seek throws NotSupportedException, and since this line runs before the try,
            // that exception reaches the caller unwrapped.
            if (fileStream == null || fileStream.Length == 0)
                throw new ArgumentNullException("file", "file is not valid");

            var idRaw = new StringBuilder();
            // The action is 'UploadLD3?' with the group id as its only query value; the file goes
            // in the body.
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "UploadLD3?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // Sent as PUT with a multipart body, not JSON.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url))
                {
                    // The file name is taken from the request object, which has already passed the
                    // null checks above.
                    var name = file.FileName;
                    // A missing or blank file name falls back to 'file', so the form part always
                    // carries a file name.
                    if (string.IsNullOrWhiteSpace(name))
                        name = "file";

                    // The stream is turned into a byte array by ToByteArray and sent as a single
                    // form part with the field name 'file' and the chosen file name. The
                    // collection initializer adds that one part to a new MultipartFormDataContent.
                    request_.Content = new System.Net.Http.MultipartFormDataContent
                    {
                        { new System.Net.Http.ByteArrayContent(fileStream.ToByteArray()), "file", name }
                    };

                    // Unlike the JSON calls, this Accept header is built with the constructor and
                    // names multipart/form-data. It is set after the content, but both are in
                    // place before PrepareRequest runs.
                    request_.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("multipart/form-data"));

                    PrepareRequest(httpClient, request_, url);

                    // Returns the group as an EAElevatorGroupModel after the upload, not just a
                    // message.
                    return await SendAsync<EAElevatorGroupModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Failures while reading the stream into bytes happen inside the try and are
                // wrapped as a 417 ApiException like send errors.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Change the title of an elevator group.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<MessageResponse> ChangeTitleAsync(NewTitleModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only the NewTitleModel itself is checked for null; its title value is not checked
            // here.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "ChangeTitle");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // PUT to 'ChangeTitle' with the title model as JSON, the same shape as ChangeAsync
                // but with a smaller model.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Only a MessageResponse comes back; reading the new title needs a separate
                    // call such as GetAsync.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Check if an elevator group is prepared for preview.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<EAPreviewElevatorGroupModel>> CheckForPreviewAsync(string siteBuildingId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Takes a building id, not a group id, even though the result describes a group.
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new ArgumentNullException("siteBuildingId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "CheckForPreview?");
            // The building id is the only query value, under the key siteBuildingId.
            idRaw.Append("siteBuildingId=" + Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Value is typed as EAPreviewElevatorGroupModel, a different model from the
                    // one GetAsync returns.
                    return await SendAsync<EAPreviewElevatorGroupModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Apply changes in the BimModel of an elevator group to the parameters and the xml in ESH if necessary.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<MessageResponse> ApplyBimModelChangesAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Blank ids are rejected before the POST is built.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "ApplyBimModelChanges?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with no body; the group id in the query string is the whole input.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Returns a MessageResponse. CheckApplyBimModelChangesIsRunningAsync queries
                    // the same group id with GET and also returns a MessageResponse.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Generate an elevator group preview and return the url to the generated file on the server.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<UrlModel>> GetPreviewFileUrlAsync(string elevatorGroupId, int sheetType = 1, long? primaryLCID = null, long? PLSTYGRP_RID = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only the group id is required; the remaining parameters all have defaults.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "GetPreviewFileUrl?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));
            // sheetType is always sent and defaults to 1 when the caller leaves it out.
            idRaw.Append("&sheetType=" + Uri.EscapeDataString(ConvertToString(sheetType, System.Globalization.CultureInfo.InvariantCulture)));
            // The optional ids are appended only when they have a value. With defaults the query
            // is just 'elevatorGroupId=G1&sheetType=1'; with primaryLCID set to 7 it gains
            // '&primaryLCID=7'. This line passes primaryLCID.Value, the plain long.
            if (primaryLCID != null)
                idRaw.Append("&primaryLCID=" + Uri.EscapeDataString(ConvertToString(primaryLCID.Value, System.Globalization.CultureInfo.InvariantCulture)));
            // PLSTYGRP_RID keeps its exact spelling, underscores included, as the query key. Here
            // the nullable itself is passed to ConvertToString after the null check.
            if (PLSTYGRP_RID != null)
                idRaw.Append("&PLSTYGRP_RID=" + Uri.EscapeDataString(ConvertToString(PLSTYGRP_RID, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET, since every input is in the query string.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Value is a UrlModel for the generated preview file, not the file content
                    // itself.
                    return await SendAsync<UrlModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Generates an elevator group Word/Excel export file in openxml and prepares the download with the DownloadFile route. Returns an access id that is valid for 3 minutes
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<DtoDownloadToken>> PrepareFileDownloadAsync(string elevatorGroupId, int? sheetType, DocumentCreateFileType? fileType, long? primaryLCID = null, long? PLSTYGRP_RID = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only elevatorGroupId is required; sheetType and fileType are nullable and have no
            // default.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "PrepareFileDownload?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));
            // Here sheetType is left out of the query when it is null, unlike
            // GetPreviewFileUrlAsync, where it is always sent.
            if (sheetType != null)
                idRaw.Append("&sheetType=" + Uri.EscapeDataString(ConvertToString(sheetType, System.Globalization.CultureInfo.InvariantCulture)));
            // fileType is an enum value turned into text by ConvertToString, and it is omitted
            // entirely when null.
            if (fileType != null)
                idRaw.Append("&fileType=" + Uri.EscapeDataString(ConvertToString(fileType, System.Globalization.CultureInfo.InvariantCulture)));
            // The nullable primaryLCID is passed as it is, after the null check rules out an empty
            // value.
            if (primaryLCID != null)
                idRaw.Append("&primaryLCID=" + Uri.EscapeDataString(ConvertToString(primaryLCID, System.Globalization.CultureInfo.InvariantCulture)));
            // Appended last, so with every option set the order is elevatorGroupId, sheetType,
            // fileType, primaryLCID, PLSTYGRP_RID.
            if (PLSTYGRP_RID != null)
                idRaw.Append("&PLSTYGRP_RID=" + Uri.EscapeDataString(ConvertToString(PLSTYGRP_RID, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with the export options in the query string.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Returns a DtoDownloadToken rather than file content; DownloadFileAsync is
                    // the call in this class that takes the resulting access id.
                    return await SendAsync<DtoDownloadToken>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Downloads a file with the given access id
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<Stream>> DownloadFileAsync(string accessId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The access id is required; a blank one is rejected before any request is built.
            if (string.IsNullOrWhiteSpace(accessId))
                throw new ArgumentNullException("accessId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "DownloadFile?");
            // The access id is escaped like any other query value, so characters such as '+' or
            // '/' inside it survive the trip.
            idRaw.Append("accessId=" + Uri.EscapeDataString(ConvertToString(accessId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // No Accept header is added, unlike the JSON calls, because the reply is read as a
                // Stream.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    // PrepareRequest still runs, so this request goes through the same base class
                    // step as the others.
                    PrepareRequest(httpClient, request_, url);

                    // The type argument is Stream, so Value holds the downloaded content. The
                    // request message is disposed when the using block ends, after SendAsync has
                    // returned.
                    return await SendAsync<Stream>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get the possible elevators for an elevator group by supplier id.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<ICollection<EAElevatorUnitModel>>> GetSupplierElevatorsAsync(SupplierPossibleElevatorsModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The filter model is required; a null one throws before any URL is built.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "GetSupplierElevators");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // A read sent as POST, because its input is a SupplierPossibleElevatorsModel in
                // the JSON body rather than query values.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Value is a collection of EAElevatorUnitModel, units rather than groups.
                    return await SendAsync<ICollection<EAElevatorUnitModel>>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Change the supplier for an elevatorGroup.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<MessageResponse> ChangeSupplierAsync(string elevatorGroupId, string supplierId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Both ids are required and checked in order, so with both blank the error names
            // elevatorGroupId.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            // The supplier id gets the same null, empty and whitespace check as the group id.
            if (string.IsNullOrWhiteSpace(supplierId))
                throw new ArgumentNullException("supplierId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "ChangeSupplier?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));
            // Joined with '&' after the group id:
            // 'ChangeSupplier?elevatorGroupId=G1&supplierId=S1'.
            idRaw.Append("&supplierId=" + Uri.EscapeDataString(ConvertToString(supplierId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with both ids in the query and no body.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get a summary of an elevator group in the logging (dml) format.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<string>> GetLoggingFileAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Blank ids are rejected before the request is built.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "GetLoggingFile?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Requested as a string with the extra true argument, like AddAsync, because
                    // the summary comes back as text.
                    var response = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);
                    // The same quote trimming as AddAsync: a quoted reply loses only its outer
                    // double quotes, and a null Value stays null.
                    if (response.Value != null)
                        response.Value = response.Value.Trim('"');

                    // The response object from SendAsync is returned with only its Value changed.
                    return response;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Check if apply bim model changes it is running.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<MessageResponse> CheckApplyBimModelChangesIsRunningAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Blank ids are rejected here as in the other per-group calls.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "CheckApplyBimModelChangesIsRunning?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET that only reports state; it sends nothing that changes the group.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // The answer comes back as a MessageResponse, not as a typed bool.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// This method is called if a new LDbim document is saved and closed from LD3.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<MessageResponse> SaveAndCloseLD3Async(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A blank id is rejected before the DELETE is built.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "SaveAndCloseLD3?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // Sent as DELETE even though the action saves and closes; the summary of
                // CanChangeAsync notes that changes are saved on a delete request.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Only a MessageResponse comes back; nothing about the saved document is
                    // returned.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Calculate and show changes between the selected configuration and the current elevator group parameters.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<MessageResponse> CalculateChangesAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Blank ids are rejected before the POST is built.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "CalculateChanges?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with no body. CheckIsCalculatingAsync is the matching GET that reports on
                // the same group id.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // The response carries no calculated data; results are not part of this reply.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Check if the changes of an elevator group are still being calculated.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<MessageResponse> CheckIsCalculatingAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same id check as the other per-group calls.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "CheckIsCalculating?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // A plain GET with only the group id; it does not start any calculation itself.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // The state comes back as a MessageResponse, which the caller has to inspect.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Set the active state of an elevator group.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<MessageResponse> SetActiveAsync(string elevatorGroupId, bool active, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only the id is checked; the bool needs no check, since both values are valid.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "SetActive?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));
            // The bool is sent as text via ConvertToString, and both true and false are sent, so
            // the call can switch the state either way.
            idRaw.Append("&active=" + Uri.EscapeDataString(ConvertToString(active, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with both values in the query and no body.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Set the selected state of an elevator group.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<MessageResponse> SetSelectedAsync(string elevatorGroupId, bool selected, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The id check mirrors SetActiveAsync.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "SetSelected?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));
            // Same as SetActiveAsync but under the key 'selected'; the two calls change separate
            // flags.
            idRaw.Append("&selected=" + Uri.EscapeDataString(ConvertToString(selected, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with no body; the flag is part of the URL.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Generates an elevator group Word/Excel export file in openxml and prepares the download with the DownloadFile route. Returns an access id that is valid for 3 minutes
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<DtoDownloadToken>> PrepareFileDownloadLDBIMAsync(ExportOptionsWithSheetTypeModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only a null options model is rejected; its fields are not checked here.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "PrepareFileDownloadLDBIM");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with ExportOptionsWithSheetTypeModel as the JSON body instead of the query
                // values that PrepareFileDownloadAsync uses.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Returns the same DtoDownloadToken type as PrepareFileDownloadAsync, for use
                    // with DownloadFileAsync.
                    return await SendAsync<DtoDownloadToken>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Check if the elevator group can be changed. Changes normally will be saved on a delete request
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public async Task<MessageResponse> CanChangeAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Unlike most methods here, there is no check on elevatorGroupId before the URL is
            // built, and the method is not virtual, so subclasses cannot override it.
            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "CanChange?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with the group id in the query.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // The answer is a MessageResponse; the caller reads from it whether a change
                    // is allowed.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Check if the elevator group can be read
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public async Task<MessageResponse> CanReadAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // As in CanChangeAsync, there is no argument check and the method is not virtual.
            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "CanRead?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with only the group id.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // The answer comes back as a MessageResponse, the same type CanChangeAsync
                    // returns.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Generates an elevator group Word/Excel export file for a single drawing sheet in openxml and prepares the download with the DownloadFile route. Returns an access id that is valid for 3 minutes
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<DtoDownloadToken>> PrepareSheetFileDownloadAsync(string elevatorGroupId, string sheetName, DocumentCreateFileType? fileType, long? primaryLCID = null, long? PLSTYGRP_RID = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The group id is checked first, then the sheet name, so the error names the first
            // blank one.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            // A blank sheet name is rejected because this export always targets one named sheet.
            if (string.IsNullOrWhiteSpace(sheetName))
                throw new ArgumentNullException("sheetName");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "PrepareSheetFileDownload?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));
            // The sheet name is escaped like the ids, so a name with spaces such as 'Sheet 2' is
            // sent as 'Sheet%202'.
            idRaw.Append("&sheetName=" + Uri.EscapeDataString(ConvertToString(sheetName, System.Globalization.CultureInfo.InvariantCulture)));
            // The optional values follow the same rule as in PrepareFileDownloadAsync: they are
            // appended only when not null, in a fixed order.
            if (fileType != null)
                idRaw.Append("&fileType=" + Uri.EscapeDataString(ConvertToString(fileType, System.Globalization.CultureInfo.InvariantCulture)));
            if (primaryLCID != null)
                idRaw.Append("&primaryLCID=" + Uri.EscapeDataString(ConvertToString(primaryLCID, System.Globalization.CultureInfo.InvariantCulture)));
            if (PLSTYGRP_RID != null)
                idRaw.Append("&PLSTYGRP_RID=" + Uri.EscapeDataString(ConvertToString(PLSTYGRP_RID, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Returns a DtoDownloadToken whose access id goes to DownloadFileAsync, the
                    // same flow as PrepareFileDownloadAsync.
                    return await SendAsync<DtoDownloadToken>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Generates an elevator group Word/Excel export file for a single drawing sheet from the internal LDBim using the keys in 'ExportOptionsWithSheetName'
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<DtoDownloadToken>> PrepareSheetFileDownloadLDBIMAsync(ExportOptionsWithSheetNameModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only a null options model is rejected.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "PrepareSheetFileDownloadLDBIM");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with ExportOptionsWithSheetNameModel as the JSON body; it is the body-based
                // sibling of PrepareSheetFileDownloadAsync.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Returns the same DtoDownloadToken type as the other prepare calls.
                    return await SendAsync<DtoDownloadToken>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get all sheet names for documents exported from an elevator group.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<EAElevatorGroupSheetsModel>> GetSheetNamesAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A blank id is rejected before the request is built.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "GetSheetNames?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with only the group id.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Value is an EAElevatorGroupSheetsModel, the same type ReloadAllSheetsAsync
                    // returns.
                    return await SendAsync<EAElevatorGroupSheetsModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Create a new elevator group preview and return the preview key that is used for multiple requests for example in get-preview-file-url.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<UrlModel>> CreateElevatorsPreviewAsync(ElevatorsPreviewModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null preview model is rejected; nothing inside it is checked here.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "CreateElevatorsPreview");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with ElevatorsPreviewModel as the JSON body.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Value is a UrlModel; per the summary, it carries the preview key that
                    // CreatePreviewFileAsync and ClosePreviewWorkerAsync take.
                    return await SendAsync<UrlModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Create a preview file of a all the elevator groups in the preview key.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<UrlModel>> CreatePreviewFileAsync(string previewKey, int previewType = 1, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The preview key is required; a blank one stops the call before the request is built.
            if (string.IsNullOrWhiteSpace(previewKey))
                throw new ArgumentNullException("previewKey");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "CreatePreviewFile?");
            idRaw.Append("previewKey=" + Uri.EscapeDataString(ConvertToString(previewKey, System.Globalization.CultureInfo.InvariantCulture)));
            // previewType is always sent and defaults to 1, so the query is never just the key.
            idRaw.Append("&previewType=" + Uri.EscapeDataString(ConvertToString(previewType, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with the key and type in the query string.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Returns a UrlModel for the created file, the same result type as
                    // GetPreviewFileUrlAsync.
                    return await SendAsync<UrlModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Close and free the preview worker for the given preview key.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<MessageResponse> ClosePreviewWorkerAsync(string previewKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A blank preview key is rejected, so this call cannot release a worker without naming
            // it.
            if (string.IsNullOrWhiteSpace(previewKey))
                throw new ArgumentNullException("previewKey");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "ClosePreviewWorker?");
            idRaw.Append("previewKey=" + Uri.EscapeDataString(ConvertToString(previewKey, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // Sent as DELETE with the key in the query; it is the last call in the preview
                // sequence.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Only a MessageResponse comes back after the worker is released.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get a collection of all the active suppliers that are possible for the elevator group (depending on the controller type, kind of field device, supply voltage, motor manufacturer, encoder type, traction system and application).
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<WizardPossibleSuppliers>> GetPossibleSuppliersAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Blank ids are rejected before the request is built.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "GetPossibleSuppliers?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with only the group id; the filtering the summary names happens on the
                // server.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Value is a WizardPossibleSuppliers model rather than a bare list.
                    return await SendAsync<WizardPossibleSuppliers>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Reload all sheets and update the elevator group with updated data from the Bim Model.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<EAElevatorGroupSheetsModel>> ReloadAllSheetsAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Blank ids are rejected before the request is built.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "ReloadAllSheets?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // Sent as GET with only the id, even though the summary says it updates the group.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Returns the refreshed sheets as EAElevatorGroupSheetsModel, the same type as
                    // GetSheetNamesAsync.
                    return await SendAsync<EAElevatorGroupSheetsModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Create a new elevator group with the wizard.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<string>> CreateAsync(EAElevatorGroupCreateModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only a null create model is rejected.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "Create");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with EAElevatorGroupCreateModel as the JSON body.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Asked for as a string with the extra true argument, like AddAsync.
                    var response = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);

                    // The same outer-quote trimming as AddAsync, so callers get the bare string
                    // and a null Value stays null.
                    if (response.Value != null)
                        response.Value = response.Value.Trim('"');

                    // Returns the SendAsync response with only Value rewritten.
                    return response;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get an existing elevator group by ID.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<EAElevatorGroupModel>> FindAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same check and shape as GetAsync; only the action name 'Find?' differs.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "Find?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with the id in the query.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Value has the same type as in GetAsync, EAElevatorGroupModel.
                    return await SendAsync<EAElevatorGroupModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get a collection of elevator groups associated with a given elevator data.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<ICollection<EAElevatorGroupModel>>> FindAllAsync(string siteBuildingId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Takes a building id like GetAllAsync, with the action 'FindAll?'.
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new ArgumentNullException("siteBuildingId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "FindAll?");
            idRaw.Append("siteBuildingId=" + Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with the building id in the query.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Returns a collection of groups, the same type as GetAllAsync.
                    return await SendAsync<ICollection<EAElevatorGroupModel>>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get all infos to an elevator group.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<EAElevatorGroupInfoModel>> GetInformationAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Blank ids are rejected before the request is built.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "GetInformation?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with only the group id.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Value is an EAElevatorGroupInfoModel; GetInformationExAsync returns the
                    // EAElevatorGroupInfoEx type instead.
                    return await SendAsync<EAElevatorGroupInfoModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Generates an elevator group specific drawing as pdf file and returns an url that is valid for 10 minutes
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<UrlModel>> DrawingFileDownloadUrlAsync(DownloadSheetGroupModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only a null DownloadSheetGroupModel is rejected.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "DrawingFileDownloadUrl");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with the sheet group model as the JSON body.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Returns a UrlModel directly, so unlike the prepare-download calls, no
                    // DownloadFileAsync step follows.
                    return await SendAsync<UrlModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary> Change model sheets </summary>
        public virtual async Task<MessageResponse> DocumentUpdateAsync(SheetGroupModel body, CancellationToken cancellationToken = default)
        {
            // Only a null SheetGroupModel is rejected.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "DocumentUpdate");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with the sheet group model serialized as the JSON body.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Only a MessageResponse comes back; the changed sheets are not returned.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get the settings of a dialog of an elevator group.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Error</exception>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<DialogSettings>> GetDialogSettingsAsync(string elevatorGroupId, string dialogKey, CancellationToken cancellationToken = default)
        {
            // Both the group id and the dialog key are required; the group id is checked first.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            // A blank dialog key is rejected, since settings are looked up per dialog.
            if (string.IsNullOrWhiteSpace(dialogKey))
                throw new ArgumentNullException("dialogKey");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "GetDialogSettings?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));
            // The key is appended after the group id:
            // 'GetDialogSettings?elevatorGroupId=G1&dialogKey=K1'.
            idRaw.Append("&dialogKey=" + Uri.EscapeDataString(ConvertToString(dialogKey, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with both values in the query string.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Value is DialogSettings. The catch clauses below are written on single lines
                    // but behave the same as elsewhere: ApiException passes through, and anything
                    // else becomes 417.
                    return await SendAsync<DialogSettings>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception ex) { throw new ApiException("An exception was thrown.", 417, "Error", null, ex); }
        }

        /// <summary> Save the settings of a dialog of an elevator group.</summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<MessageResponse> SaveDialogSettingsAsync(SaveDialogSettingsModel body, CancellationToken cancellationToken = default)
        {
            // Only a null SaveDialogSettingsModel is rejected.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "SaveDialogSettings");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with the settings model as the JSON body, the write side of
                // GetDialogSettingsAsync.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Only a MessageResponse comes back after saving.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// DANGER Only use if you know what you are doing! Read field parameters of a tweak/tune.&lt;br/&gt;
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<AdjustmentParameters>> ReadAdjustmentParametersAsync(AdjustmentParameterNames body, CancellationToken cancellationToken = default)
        {
            // Only a null AdjustmentParameterNames body is rejected; the names inside it are not
            // checked.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "ReadAdjustmentParameters");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with the requested parameter names as the JSON body.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Value is AdjustmentParameters, the same type WriteAdjustmentParametersAsync
                    // takes as its body.
                    return await SendAsync<AdjustmentParameters>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// DANGER Only use if you know what you are doing! Write field parameters of a tweak/tune into an elevator. &lt;br/&gt; The elevator needs to have the same serial number that was read with a previous tweak operation or the request will fail.&lt;br/&gt;
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<TweakResponses>> WriteAdjustmentParametersAsync(AdjustmentParameters body, CancellationToken cancellationToken = default)
        {
            // Only a null body is rejected; the parameter values are sent as given.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "WriteAdjustmentParameters");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with the AdjustmentParameters as JSON, the same type that
                // ReadAdjustmentParametersAsync returns.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Value is TweakResponses rather than a plain MessageResponse.
                    return await SendAsync<TweakResponses>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get all infos to an elevator group.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<EAElevatorGroupInfoEx>> GetInformationExAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Blank ids are rejected before the request is built.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "GetInformationEx?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with only the group id, under the action 'GetInformationEx?'.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Value is EAElevatorGroupInfoEx, distinct from the model that
                    // GetInformationAsync returns.
                    return await SendAsync<EAElevatorGroupInfoEx>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Create a new elevator group with the extended wizard.
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<string>> CreateExAsync(EAElevatorGroupCreateEx body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only a null EAElevatorGroupCreateEx body is rejected.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "CreateEx");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with the extended create model as the JSON body.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Asked for as a string with the extra true argument, like CreateAsync.
                    var response = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);
                    // The same outer-quote trimming as CreateAsync; a null Value stays null.
                    if (response.Value != null)
                        response.Value = response.Value.Trim('"');

                    // The response is returned with only its Value rewritten.
                    return response;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Deletes all the given elevator groups
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<MessageResponse> DeleteRangeAsync(string[] ids, CancellationToken cancellationToken = default)
        {
            // ids?.Length ?? 0 folds a null array and an empty one into 0, so both throw
            // ArgumentNullException, while an array with one id passes. The entries themselves are
            // not checked, so blank ids inside the array are sent as they are.
            if ((ids?.Length ?? 0) == 0)
                throw new ArgumentNullException("ids");

            var idRaw = new StringBuilder();
            // The URL ends in a bare '?' with no parameters after it; the ids travel in the body.
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "DeleteRange?");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // Sent as POST, not DELETE, because the ids go in a request body.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // The array itself, not a wrapper model, is passed to JsonHelper as the body.
                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(ids), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // One MessageResponse covers the whole batch; there is no per-id result.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Save some options to the elevator groups
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<MessageResponse> AddAnalyticsAsync(EAElevatorGroupAnalytics body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only a null analytics model is rejected.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "AddAnalytics");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with EAElevatorGroupAnalytics as the JSON body.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Only a MessageResponse comes back.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Save hall button opening options to the elevator groups
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<MessageResponse> SaveHallButtonsInstallationsOptionsAsync(SaveHallButtonsBankInstallationOptionsModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only a null options model is rejected.
            if (body == null)
                throw new ArgumentNullException("body");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "SaveHallButtonsInstallationsOptions");

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // POST with SaveHallButtonsBankInstallationOptionsModel as the JSON body;
                // GetHallButtonsInstallationsOptionsAsync is the matching read.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url);

                    // Only a MessageResponse comes back after saving.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Gets all the configured hall buttons opening options
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        /// <exception cref="ApiException">Error</exception>
        public virtual async Task<ValueResponse<System.Collections.Generic.List<HallButtonsBankInstallationModel>>> GetHallButtonsInstallationsOptionsAsync(string elevatorGroupId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Blank ids are rejected before the request is built.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "GetHallButtonsInstallationsOptions?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with only the group id.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Typed as a concrete List of HallButtonsBankInstallationModel, not the
                    // ICollection used by the other collection calls.
                    return await SendAsync<System.Collections.Generic.List<HallButtonsBankInstallationModel>>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get a collection of valid sheet-group-parameters for a given elevator-data and sheetgroup
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">Ok</exception>
        public virtual async Task<ValueResponse<System.Collections.Generic.IEnumerable<SheetGroupParameters>>> ValidSheetGroupParametersAsync(string elevatorGroupId, long sheetGroupRid, CancellationToken cancellationToken = default)
        {
            // Only the group id is checked; sheetGroupRid is a long with no range check, so zero
            // or a negative value is sent as it is.
            if (string.IsNullOrWhiteSpace(elevatorGroupId))
                throw new ArgumentNullException("elevatorGroupId");

            var idRaw = new StringBuilder();
            idRaw.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append(APIURL + "ValidSheetGroupParameters?");
            idRaw.Append("elevatorGroupId=" + Uri.EscapeDataString(ConvertToString(elevatorGroupId, System.Globalization.CultureInfo.InvariantCulture)));
            // The rid is always sent, turned into text with the invariant culture, e.g.
            // '&sheetGroupRid=12'.
            idRaw.Append("&sheetGroupRid=" + Uri.EscapeDataString(ConvertToString(sheetGroupRid, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url = idRaw.ToString();

                // GET with both values in the query string.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url);

                    // Value is typed as IEnumerable<SheetGroupParameters>, the only sequence type
                    // of its kind in this class.
                    return await SendAsync<System.Collections.Generic.IEnumerable<SheetGroupParameters>>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }
    }
}
