/*
 * Calls the server's Site endpoints under /api/Site/ as async HTTP requests, built on the Client
 * base class that provides BaseUrl, CurrentHttpClient, PrepareRequest, ConvertToString and
 * SendAsync. Every method follows the same path. It checks its arguments, builds a URL from
 * BaseUrl (trailing slashes trimmed), the endpoint path and any escaped query values, and creates
 * a request with the endpoint's HTTP verb and an Accept header. It then attaches either no body, a
 * JSON body from JsonHelper, or multipart form data, hands the request to PrepareRequest and
 * awaits SendAsync. Calls that return data yield ValueResponse<T>, and the rest yield
 * MessageResponse. The class keeps no fields of its own beyond a constant, so its methods do not
 * depend on each other or on a call order.
 */
using MivoLia.Global;
using MivoLia.Models;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace MivoLia
{
    /// <summary>
    /// Each public method sends one independent request. Subclasses can override the virtual
    /// methods to change one endpoint, but ChangeSettingsAsync, CanChangeAsync and CanReadAsync are
    /// not virtual and cannot be replaced that way.
    /// </summary>
    public class EASiteClient : Client
    {
        private const string APIURL = "/api/Site/";


        /// <summary>
        /// The three constructors only forward their arguments to the matching Client constructor.
        /// This class adds no setup of its own, so BaseUrl and CurrentHttpClient come entirely from
        /// the base.
        /// </summary>
        public EASiteClient(Client source)
            : base(source) { }

        public EASiteClient(string baseUrl, HttpClient httpClient, string jwtToken)
            : base(baseUrl, httpClient, jwtToken) { }

        public EASiteClient(string baseUrl, string jwtToken)
            : base(baseUrl, jwtToken) { }

        /// <summary>
        /// Fetches one site with GET /api/Site/Get and returns it as a
        /// ValueResponse&lt;EASiteModel&gt;. A null, empty or whitespace-only siteId throws
        /// ArgumentNullException before any URL is built. That check sits outside the try, so the
        /// exception reaches the caller as it is rather than wrapped in ApiException.
        /// </summary>
        public virtual async Task<ValueResponse<EASiteModel>> GetAsync(string siteId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }
            // Each call builds its URL afresh in a local StringBuilder, so concurrent calls on one
            // instance do not share a buffer.
            StringBuilder builder = new StringBuilder();
            // Trimming every trailing slash from BaseUrl leaves exactly one slash at the join: a
            // base of "x/" or "x//" both give "x/api/Site/Get?". A null BaseUrl gives the relative
            // path "/api/Site/Get?siteId=...".
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/Get?");

            // The id is formatted with the invariant culture and then percent-escaped, so reserved
            // characters cannot break the query. For example, an id of "a b&c" is sent as
            // "siteId=a%20b%26c" instead of starting a second parameter at the ampersand.
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            // The client is read once, before the try, and passed to PrepareRequest together with
            // the request and the finished URL string.
            HttpClient client = CurrentHttpClient;
            // An ApiException raised inside this block passes through unchanged. Any other
            // exception here, including an OperationCanceledException from the token, is wrapped
            // in a new ApiException with status 417, the text "An exception was thrown." and the
            // original as its inner exception. Every method below closes with the same pair of
            // catches.
            try
            {
                var url_ = builder.ToString();
                // The using block disposes the request only after the awaited SendAsync has
                // returned or thrown.
                using (var request = new HttpRequestMessage(HttpMethod.Get, url_))
                {

                    // Only a JSON reply is requested. The type argument given to SendAsync fixes
                    // the type of the Value in the returned response.
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // PrepareRequest runs after the headers and any content are set, so whatever
                    // it adds or changes is applied to the finished request.
                    PrepareRequest(client, request, url_);
                    // ConfigureAwait(false) keeps the rest of the method from resuming on the
                    // caller's synchronization context. The cancellation token is handed through
                    // to SendAsync unchanged.
                    return await SendAsync<EASiteModel>(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Lists the sites of one folder with GET /api/Site/GetAllByFolder?folderId=... and returns
        /// an ICollection&lt;EASiteModel&gt;. A blank folderId throws ArgumentNullException,
        /// unwrapped, just as a blank siteId does in GetAsync.
        /// </summary>
        public virtual async Task<ValueResponse<ICollection<EASiteModel>>> GetAllByFolderAsync(string folderId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(folderId))
            {
                throw new ArgumentNullException("folderId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/GetAllByFolder?");
            builder.Append($"folderId=" + Uri.EscapeDataString(ConvertToString(folderId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Get, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    // Requesting ICollection<EASiteModel> makes Value a collection. Whether it can
                    // be empty or null depends on the reply, so callers should check it before
                    // iterating.
                    return await SendAsync<ICollection<EASiteModel>>(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Creates a site with a multipart POST to /api/Site/Create and returns a string value with
        /// surrounding double quotes removed. Only body is required: file may be null or hold no
        /// data, and then the form carries just the JSON part.
        /// </summary>
        public virtual async Task<ValueResponse<string>> CreateAsync(EASiteNewModel body, PutFileRequest file, CancellationToken cancellationToken = default)
        {
            if (body == null)
                throw new ArgumentNullException("body");

            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/Create");
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

                    // The multipart content is disposed when this using block ends, after
                    // SendAsync finishes, so nothing may read it once the method returns.
                    using (MultipartFormDataContent multipartContent = new MultipartFormDataContent())
                    {
                        string content = JsonHelper.SerializeToString(body);
                        // The model goes as a UTF-8 JSON text part named "data". UpdateAsync names
                        // the same kind of part "site", so the two part names are not
                        // interchangeable.
                        multipartContent.Add(new StringContent(content, Encoding.UTF8, "application/json"), "data");

                        // A file part is added only when file, its InputStream and a positive
                        // Length are all present. A null file, a null stream or a zero length all
                        // skip the part without error, unlike UploadImageAsync, which throws in
                        // those cases.
                        if (file?.InputStream != null && file.InputStream.Length > 0)
                        {
                            string fileName = file.FileName;
                            // A blank FileName falls back to "file", so the part's
                            // Content-Disposition always carries a file name.
                            if (string.IsNullOrWhiteSpace(fileName))
                                fileName = "file";
                            // ByteArrayContent needs the whole file as one byte array, so its full
                            // size is held in memory while the request is built and sent.
                            multipartContent.Add(new ByteArrayContent(file.InputStream.ToByteArray()), "file", fileName);
                        }

                        request.Content = multipartContent;
                        PrepareRequest(client, request, url_);

                        // This call passes true as an extra third argument to SendAsync, which
                        // UploadImageAsync also does for its string result but the other methods
                        // do not.
                        var val = await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
                        // Only double quotes at the two ends are removed, so a Value of abc
                        // wrapped in quotes becomes abc while a quote inside the text stays. A
                        // null Value is left null.
                        if (val.Value != null)
                            val.Value = val.Value.Trim('"');

                        return val;
                    }
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Sends changes to a site as a multipart PUT to /api/Site/Update and returns only a
        /// MessageResponse. The form matches CreateAsync, with a JSON part and an optional file
        /// that follows the same presence and naming rules, except that the JSON part is named
        /// "site".
        /// </summary>
        public virtual async Task<MessageResponse> UpdateAsync(EASiteModelBase body, PutFileRequest file, CancellationToken cancellationToken = default)
        {
            if (body == null)
                throw new ArgumentNullException("body");

            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/Update");
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Put, url_))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

                    using (MultipartFormDataContent multipartContent = new MultipartFormDataContent())
                    {

                        string content = JsonHelper.SerializeToString(body);
                        // The part name "site" is what separates this form from the CreateAsync
                        // form; renaming it changes which field the server sees the model in.
                        multipartContent.Add(new StringContent(content, Encoding.UTF8, "application/json"), "site");

                        if (file?.InputStream != null && file.InputStream.Length > 0)
                        {
                            string fileName = file.FileName;
                            if (string.IsNullOrWhiteSpace(fileName))
                                fileName = "file";
                            multipartContent.Add(new ByteArrayContent(file.InputStream.ToByteArray()), "file", fileName);
                        }

                        request.Content = multipartContent;
                        PrepareRequest(client, request, url_);
                        // Unlike CreateAsync, this uses the untyped SendAsync overload, so no
                        // value is read from the reply.
                        return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Deletes one site with DELETE /api/Site/Delete?siteId=...; the request carries no body,
        /// only the escaped id in the query.
        /// </summary>
        public virtual async Task<MessageResponse> DeleteAsync(string siteId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/Delete?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Delete, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Uploads an image for a site as a multipart PUT to /api/Site/UploadImage?siteId=... and
        /// returns a string value with surrounding quotes trimmed, as CreateAsync does. Here the
        /// file is mandatory, and no JSON model travels with it.
        /// </summary>
        public virtual async Task<ValueResponse<string>> UploadImageAsync(string siteId, PutFileRequest file, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }

            // A null file, a null stream and an empty stream of length 0 all throw
            // ArgumentNullException for "file" with the message "file is not valid". Because this
            // runs before the try, the caller sees that exception directly and no request is
            // built.
            if (file?.InputStream == null || file.InputStream.Length == 0)
            {
                throw new ArgumentNullException("file", "file is not valid");
            }

            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/UploadImage?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Put, url_))
                {
                    // The file name is read inside the try, so a failure while reading FileName or
                    // converting the stream here comes out as an ApiException with status 417.
                    string fileName = file.FileName;
                    if (string.IsNullOrWhiteSpace(fileName))
                        fileName = "file";
                    // The form has a single part named "file" holding the whole stream as bytes,
                    // with the same "file" fallback for a blank name as in CreateAsync.
                    request.Content = new MultipartFormDataContent { { new ByteArrayContent(file.InputStream.ToByteArray()), "file", fileName } };

                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

                    PrepareRequest(client, request, url_);

                    // As in CreateAsync, the string result has double quotes stripped from both
                    // ends only when it is not null.
                    var val = await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
                    if (val.Value != null)
                        val.Value = val.Value.Trim('"');

                    return val;
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Removes a site's image with DELETE /api/Site/DeleteImage?siteId=...; only the id is
        /// sent, and the reply is a MessageResponse.
        /// </summary>
        public virtual async Task<MessageResponse> DeleteImageAsync(string siteId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/DeleteImage?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Delete, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Sets a site's geo region with a PUT that carries both values in the query string and has
        /// no body. Both must be non-blank, and siteId is checked first, so when both are blank the
        /// exception names siteId.
        /// </summary>
        public virtual async Task<MessageResponse> SetGeoRegion(string siteId, string georegion, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }

            if (string.IsNullOrWhiteSpace(georegion))
            {
                throw new ArgumentNullException("georegion");
            }

            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/SetGeoRegion?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            // The second value is joined with "&" after siteId, and each value is escaped on its
            // own, so a region of "eu west" is sent as "georegion=eu%20west".
            builder.Append($"&georegion=" + Uri.EscapeDataString(ConvertToString(georegion, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Put, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Replaces a site's settings with a PUT that puts siteId in the query and sends the
        /// EASiteSettings as the JSON body. A blank siteId or a null configs throws
        /// ArgumentNullException before anything is sent. This method is not virtual, unlike most
        /// of its neighbours.
        /// </summary>
        public async Task<MessageResponse> ChangeSettingsAsync(string siteId, EASiteSettings configs, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }

            if (configs == null)
                throw new ArgumentNullException("configs");

            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/ChangeSettings?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Put, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    // Serialization runs inside the try, so a JsonHelper failure surfaces as
                    // ApiException with status 417 rather than as its own exception type.
                    var contentString = JsonHelper.SerializeToString(configs);
                    var content = new StringContent(contentString, Encoding.UTF8, "application/json");
                    request.Content = content;

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Sends a NewTitleModel as JSON to PUT /api/Site/ChangeTitle. Nothing goes in the query,
        /// so whatever identifies the site must travel in the body. No argument check runs here, so
        /// body reaches JsonHelper as given.
        /// </summary>
        public virtual async Task<MessageResponse> ChangeTitleAsync(NewTitleModel body, CancellationToken cancellationToken = default)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/ChangeTitle");
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Put, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var contentString = JsonHelper.SerializeToString(body);
                    var content = new StringContent(contentString, Encoding.UTF8, "application/json");
                    request.Content = content;


                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }
        /// <summary>
        /// Reads a collection of EASiteModel from GET /api/Site/GetRecent. It takes no arguments,
        /// so there are no argument checks and the URL is always the same path appended to BaseUrl.
        /// </summary>
        public virtual async Task<ValueResponse<ICollection<EASiteModel>>> GetRecentAsync(CancellationToken cancellationToken = default)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/GetRecent");
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Get, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync<ICollection<EASiteModel>>(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Sends siteId to POST /api/Site/AddToRecent as a query value, with no request body. The
        /// reply is a MessageResponse, not a value.
        /// </summary>
        public virtual async Task<MessageResponse> AddToRecentAsync(string siteId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/AddToRecent?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }

        }

        /// <summary>
        /// Calls POST /api/Site/Clone and returns the resulting EASiteModel. The query key here is
        /// sourceSiteId, not siteId, and a blank value throws ArgumentNullException under that
        /// name.
        /// </summary>
        public virtual async Task<ValueResponse<EASiteModel>> CloneAsync(string sourceSiteId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(sourceSiteId))
            {
                throw new ArgumentNullException("sourceSiteId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/Clone?");
            builder.Append($"sourceSiteId=" + Uri.EscapeDataString(ConvertToString(sourceSiteId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;

            try
            {
                string url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync<EASiteModel>(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Sends a CopyModel as JSON to POST /api/Site/Copy and, like CloneAsync, returns an
        /// EASiteModel. sourceSiteData is not checked, so it reaches JsonHelper as given.
        /// </summary>
        public virtual async Task<ValueResponse<EASiteModel>> CopyAsync(CopyModel sourceSiteData, CancellationToken cancellationToken = default)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/Copy");
            HttpClient client = CurrentHttpClient;

            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var contentString = JsonHelper.SerializeToString(sourceSiteData);
                    var content = new StringContent(contentString, Encoding.UTF8, "application/json");
                    request.Content = content;

                    PrepareRequest(client, request, url_);
                    return await SendAsync<EASiteModel>(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Sends siteId to POST /api/Site/CalculateChanges with no body and returns a
        /// MessageResponse. CheckIsCalculatingAsync below takes the same single argument but uses
        /// GET.
        /// </summary>
        public virtual async Task<MessageResponse> CalculateChangesAsync(string siteId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/CalculateChanges?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }
        /// <summary>
        /// Queries GET /api/Site/CheckIsCalculating?siteId=.... The answer comes back as a
        /// MessageResponse rather than a bool, so the caller reads the outcome from that response.
        /// </summary>
        public virtual async Task<MessageResponse> CheckIsCalculatingAsync(string siteId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/CheckIsCalculating?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Get, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }
        /// <summary>
        /// Sends siteId to POST /api/Site/ApplyBimModelChanges with no body.
        /// ApplyBimModelChangesIsRunningAsync below is the GET on the neighbouring path with the
        /// same argument rule.
        /// </summary>
        public virtual async Task<MessageResponse> ApplyBimModelChangesAsync(string siteId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/ApplyBimModelChanges?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }
        /// <summary>
        /// Queries GET /api/Site/ApplyBimModelChangesIsRunning?siteId=... and returns a
        /// MessageResponse. A blank siteId throws ArgumentNullException before the request is
        /// built.
        /// </summary>
        public virtual async Task<MessageResponse> ApplyBimModelChangesIsRunningAsync(string siteId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/ApplyBimModelChangesIsRunning?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Get, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Sends a GET with siteId and an integer count in the query. The count defaults to 0 and
        /// is not range-checked, so for example -2 is sent as numberOfNewElevatorGroups=-2.
        /// </summary>
        public virtual async Task<MessageResponse> CheckCreationElevatorGroupAsync(string siteId, int numberOfNewElevatorGroups = 0, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/CheckCreationElevatorGroup?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            // The int is formatted with the invariant culture, so the digits and minus sign in the
            // URL do not vary with the current culture.
            builder.Append($"&numberOfNewElevatorGroups=" + Uri.EscapeDataString(ConvertToString(numberOfNewElevatorGroups, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Get, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Not virtual. Sends siteId to GET /api/Site/CanChange and returns a MessageResponse
        /// instead of a bool, so the permission answer has to be read from that response.
        /// </summary>
        public async Task<MessageResponse> CanChangeAsync(string siteId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/CanChange?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;

            try
            {
                string url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Get, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Not virtual, and built exactly like CanChangeAsync except that it targets the CanRead
        /// path.
        /// </summary>
        public async Task<MessageResponse> CanReadAsync(string siteId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/CanRead?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;

            try
            {
                string url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Get, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Like GetRecentAsync, this returns a collection of EASiteModel, but it sends a contractId
        /// query value, which must not be blank.
        /// </summary>
        public virtual async Task<ValueResponse<ICollection<EASiteModel>>> GetRecentByContractAsync(string contractId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(contractId))
            {
                throw new ArgumentNullException("contractId");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/GetRecentByContract?");
            builder.Append($"contractId=" + Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Get, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync<ICollection<EASiteModel>>(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }
        /// <summary>
        /// Reads DialogSettings for one site and dialog key with a GET that carries both values in
        /// the query. siteId is validated before dialogKey, and either one being blank stops the
        /// call before a request exists.
        /// </summary>
        public virtual async Task<ValueResponse<DialogSettings>> GetDialogSettingsAsync(string siteId, string dialogKey, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(siteId))
            {
                throw new ArgumentNullException("siteId");
            }
            if (string.IsNullOrWhiteSpace(dialogKey))
            {
                throw new ArgumentNullException("dialogKey");
            }

            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/GetDialogSettings?");
            builder.Append($"siteId=" + Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));
            // Each value is escaped on its own, so a dialogKey containing "&" or "=" cannot add or
            // split query parameters.
            builder.Append($"&dialogKey=" + Uri.EscapeDataString(ConvertToString(dialogKey, System.Globalization.CultureInfo.InvariantCulture)));
            HttpClient client = CurrentHttpClient;

            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Get, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url_);
                    return await SendAsync<DialogSettings>(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Posts a SaveDialogSettingsModel as JSON to /api/Site/SaveDialogSettings. Nothing goes in
        /// the query, so whatever identifies the site and dialog must be inside the body. A null
        /// body throws ArgumentNullException before any request is built.
        /// </summary>
        public virtual async Task<MessageResponse> SaveDialogSettingsAsync(SaveDialogSettingsModel body, CancellationToken cancellationToken = default)
        {
            if (body == null)
                throw new ArgumentNullException("body");

            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/SaveDialogSettings");
            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var contentString = JsonHelper.SerializeToString(body);
                    var content = new StringContent(contentString, Encoding.UTF8, "application/json");
                    request.Content = content;

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }

        /// <summary>
        /// Deletes several sites in one POST whose JSON body is the ids array. The expression
        /// ids?.Length ?? 0 turns a null array into 0, so a null array and an empty one both throw
        /// ArgumentNullException.
        /// </summary>
        public virtual async Task<MessageResponse> DeleteRangeAsync(string[] ids, CancellationToken cancellationToken = default)
        {
            if ((ids?.Length ?? 0) == 0)
            {
                throw new ArgumentNullException("ids");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Site/DeleteRange?");

            HttpClient client = CurrentHttpClient;
            try
            {
                var url_ = builder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url_))
                {

                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // The array is serialized as it is: blank or duplicate entries inside it are
                    // neither filtered nor rejected here, and an array of two ids becomes a
                    // two-element JSON array.
                    var contentString = JsonHelper.SerializeToString(ids);
                    var content = new StringContent(contentString, Encoding.UTF8, "application/json");
                    request.Content = content;

                    PrepareRequest(client, request, url_);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception e) { throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, e); }
        }
    }
}
