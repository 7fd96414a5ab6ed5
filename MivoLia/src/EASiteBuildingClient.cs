/*
 * Wraps a site-building HTTP API as one async method per endpoint, all built on the Client base
 * class. Each method checks its arguments, joins the trimmed BaseUrl with a fixed route and
 * escaped query values, and creates an HttpRequestMessage with an Accept header and, where one is
 * needed, a JSON or multipart body. It then hands the request to PrepareRequest along with
 * CurrentHttpClient and awaits SendAsync. Results come back as ValueResponse<T> when a payload is
 * decoded, or as MessageResponse otherwise. Argument checks run before each try block and so throw
 * plainly, while anything thrown inside the try other than ApiException is rewrapped as an
 * ApiException with status 417. The class keeps no mutable state of its own, so its methods need
 * no particular call order.
 */
namespace MivoLia
{
    using Global;
    using Microsoft.AspNetCore.Http;
    using Models;

    /// <summary>
    /// Every method reads BaseUrl and CurrentHttpClient at the start of its own call, so nothing is
    /// cached between calls. Most methods are virtual and can be overridden one by one;
    /// ChangeSettingsAsync, CanChangeAsync and CanReadAsync are not.
    /// </summary>
    public class EASiteBuildingClient: Client
    {
        private const string APIURL = "/api/SiteBuilding/";

        /// <summary>
        /// Builds this endpoint client on the setup of an existing Client, so several endpoint
        /// clients can share one configured source; what is taken from the source is decided by the
        /// base constructor.
        /// </summary>
        public EASiteBuildingClient(Client source) : base(source)
        {
        }

        /// <summary>
        /// Passes the base address, a caller-supplied HttpClient and a JWT straight to the base;
        /// this class adds nothing to construction.
        /// </summary>
        public EASiteBuildingClient(string baseUrl, System.Net.Http.HttpClient httpClient, string jwtToken) : base(baseUrl, httpClient, jwtToken)
        {
        }

        /// <summary>
        /// Same as the overload above but without an HttpClient argument; how a client is obtained
        /// in that case is left to the base.
        /// </summary>
        public EASiteBuildingClient(string baseUrl, string jwtToken) : base(baseUrl, jwtToken)
        {
        }

        /// <summary>
        /// Fetches one site building with a GET and decodes the reply as EASiteBuildingModel; the
        /// id travels as the siteBuildingId query parameter, not as a path segment.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<MivoLia.EASiteBuildingModel>> GetAsync(string siteBuildingId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Null, empty and whitespace-only ids all throw ArgumentNullException here, before any
            // URL or request exists; the check sits outside the try, so the exception reaches the
            // caller as is, not as ApiException.
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            var urlBuilder_ = new System.Text.StringBuilder();
            // TrimEnd removes every trailing slash from BaseUrl, so the route, which starts with
            // one, never yields a doubled slash: a base ending in "svc//" becomes "svc" followed
            // by "/api/SiteBuilding/Get?". With a null BaseUrl the URL is just the route, a
            // relative path.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/Get?");
            // EscapeDataString percent-encodes reserved characters, so an id "a b&c" is sent as
            // "a%20b%26c", and its ampersand cannot start a second query parameter.
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            // Read once and passed to PrepareRequest; SendAsync is not given this variable, so the
            // client it sends with is chosen inside the base.
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // The using declaration disposes the request at method exit, which comes only
                // after the awaited SendAsync has finished, so the request stays alive for the
                // whole exchange.
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                // Called after the URL, headers and any body are set, so PrepareRequest receives
                // the finished request.
                PrepareRequest(client_, request_, url_);

                // ConfigureAwait(false) lets the rest of the method resume without the caller's
                // synchronization context.
                return await SendAsync<MivoLia.EASiteBuildingModel>(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // An ApiException raised by PrepareRequest or SendAsync is rethrown untouched, so
                // its status and details reach the caller unchanged.
                throw;
            }
            catch (System.Exception exception)
            {
                // Any other exception from inside the try, an OperationCanceledException included,
                // becomes an ApiException with status 417, message "An exception was thrown." and
                // the original as inner exception, so callers can catch a single type.
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Same GET pattern as GetAsync, but keyed by a site id and decoded as a collection of
        /// EASiteBuildingModel rather than a single model.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<System.Collections.Generic.ICollection<MivoLia.EASiteBuildingModel>>> GetAllBySiteAsync(string siteId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // A blank siteId is rejected before the try, exactly like the id check in GetAsync, so
            // it throws ArgumentNullException and not ApiException.
            if (string.IsNullOrWhiteSpace(siteId))
                throw new System.ArgumentNullException("siteId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/GetAllBySite?");
            // The query parameter is named siteId here, not siteBuildingId; this name is what the
            // route receives.
            urlBuilder_.Append("siteId=" + System.Uri.EscapeDataString(ConvertToString(siteId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                // The generic argument decides how the reply is decoded; changing it to a single
                // model would no longer match the list this route is asked for.
                return await SendAsync<System.Collections.Generic.ICollection<MivoLia.EASiteBuildingModel>>(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Posts a new site building as multipart form data: one JSON part holding the model, plus
        /// one binary part for each usable file. The reply is read as a string and stripped of
        /// surrounding double quotes before it is returned.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<string>> CreateAsync(MivoLia.EASiteBuildingNewModel body, System.Collections.Generic.List<PutFileRequest> files, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Only body is required; files may be null or empty, and the request then carries the
            // JSON part alone.
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/Create");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                // Accept is set to multipart/form-data here, while the plain JSON endpoints ask
                // for application/json.
                request_.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("multipart/form-data"));

                // The using declaration disposes this content at method exit; it is also attached
                // to the request, and disposing an HttpRequestMessage disposes its Content as
                // well.
                using var multipartContent = new System.Net.Http.MultipartFormDataContent();

                // JsonHelper serializes the model into a UTF-8 application/json part named "data";
                // UpdateAsync sends its model part under "siteBuilding" instead, so the two names
                // are not interchangeable.
                multipartContent.Add(new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json"), "data");
                // files?.Count > 0 is false both for a null list and for an empty one, because a
                // lifted comparison with null yields false, so the loop is skipped in either case.
                if (files?.Count > 0)
                {
                    foreach (var file in files)
                    {
                        // Null entries in the list are tolerated: file?.InputStream yields null
                        // for them, and the check below skips them.
                        var input_stream = file?.InputStream;
                        // Entries with a missing stream or a Length of 0 are dropped without
                        // error: with three files where one is empty, two file parts are sent.
                        // Length is read inside the try, so a stream that cannot report it ends up
                        // as ApiException 417.
                        if (input_stream != null && input_stream.Length > 0)
                        {
                            var file_name = file.FileName;
                            // A blank file name falls back to "file", so every part carries a
                            // name; several nameless files then share that same name.
                            if (string.IsNullOrWhiteSpace(file_name))
                                file_name= "file";
                            // Every kept file goes under the one form field "files", so the server
                            // gets a repeated field in list order; ToByteArray supplies the bytes
                            // that ByteArrayContent wraps.
                            multipartContent.Add(new System.Net.Http.ByteArrayContent(input_stream.ToByteArray()), "files", file_name);
                        }
                    }
                }
                // The multipart content is attached only after all parts are added, so the request
                // body holds the model part first and then the files.
                request_.Content = multipartContent;

                PrepareRequest(client_, request_, url_);

                // The trailing true is an extra argument to the base SendAsync; the upload methods
                // that return a string pass it too, and the JSON endpoints do not.
                var resp = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);
                // A null Value is passed back untouched, so callers still have to check it.
                if (resp.Value != null)
                {
                    // Trim('\"') strips every double quote at either end, not just one pair:
                    // "id42" wrapped in one quote on each side comes back as id42, and two quotes
                    // before x with one after also reduce to x. Quotes inside the value are kept.
                    resp.Value = resp.Value.Trim('\"');
                }
                // The response object from SendAsync is returned itself, with only Value replaced.
                return resp;
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Updates a site building with a PUT using the same multipart layout as CreateAsync. The
        /// JSON part is named "siteBuilding", and the result is a MessageResponse with no decoded
        /// value.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> UpdateAsync(MivoLia.EASiteBuildingModelBase body, System.Collections.Generic.List<PutFileRequest> files, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // As in CreateAsync, only the model is required; a null body throws before the try and
            // is not wrapped.
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/Update");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // PUT rather than POST is the only difference in the request line compared with
                // CreateAsync; the URL has no query string, so any identifier lives inside the
                // serialized model.
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_);
                request_.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("multipart/form-data"));

                using var multipartContent = new System.Net.Http.MultipartFormDataContent();
                // This JSON part is named "siteBuilding", while CreateAsync names its model part
                // "data".
                multipartContent.Add(new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json"), "siteBuilding");
                // files is optional; a null or empty list sends only the model part.
                if (files?.Count > 0)
                {
                    foreach (var file in files)
                    {
                        var input_stream = file?.InputStream;
                        // Same filter as CreateAsync: null entries, null streams and zero-length
                        // streams add no part and raise no error.
                        if (input_stream != null && input_stream.Length > 0)
                        {
                            var file_name = file.FileName;
                            if(string.IsNullOrWhiteSpace(file_name))
                                file_name = "file";
                            // Each kept file becomes its own part under "files" in list order,
                            // with "file" as the fallback name from the line above.
                            multipartContent.Add(new System.Net.Http.ByteArrayContent(input_stream.ToByteArray()), "files", file_name);
                        }
                    }
                }
                request_.Content = multipartContent;

                PrepareRequest(client_, request_, url_);

                // The non-generic SendAsync yields a MessageResponse, so an update returns no
                // value, unlike CreateAsync's string.
                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Deletes one site building with an HTTP DELETE; the id is the only input and travels in
        /// the query string, with no body.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> DeleteAsync(string siteBuildingId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Validation happens before any URL is built, so a blank id never produces a request.
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/Delete?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // DELETE carries no content here; only the Accept header is set before
                // PrepareRequest.
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Sends one image for a site building via PUT as a single multipart part named "file", and
        /// returns the server's string reply with surrounding quotes stripped.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<string>> UploadImageAsync(string siteBuildingId, PutFileRequest file, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The id is checked first, so when both the id and the file are bad, the id error is
            // the one thrown.
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            // Unlike CreateAsync and UpdateAsync, a missing file is an error here: a null request
            // object or a null stream throws ArgumentNullException with the message "file is not
            // valid".
            System.IO.Stream file_stream = file?.InputStream;
            // A zero-length stream is rejected the same way. Length is read before the try, so a
            // stream that cannot report it throws NotSupportedException directly, not as
            // ApiException.
            if (file_stream == null || file_stream.Length == 0)
                throw new System.ArgumentNullException("file", "file is not valid");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/UploadImage?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_);
                // file is known to be non-null here because the stream check above passed; a blank
                // name falls back to "file".
                string file_name = file.FileName;
                if(string.IsNullOrWhiteSpace(file_name))
                    file_name = "file";
                // The collection initializer calls MultipartFormDataContent.Add(content, name,
                // fileName), so the single part is named "file" and carries file_name as its file
                // name.
                request_.Content = new System.Net.Http.MultipartFormDataContent {
                    { new System.Net.Http.ByteArrayContent(file_stream.ToByteArray()), "file", file_name }
                };

                // Added after Content is set; the order of these two steps has no effect, since
                // both are done before PrepareRequest sees the request.
                request_.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("multipart/form-data"));

                PrepareRequest(client_, request_, url_);

                var resp = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);
                if (resp.Value != null)
                {
                    // Same quote stripping as CreateAsync: any run of double quotes at either end
                    // is removed, and a null Value is left alone.
                    resp.Value = resp.Value.Trim('\"');
                }
                return resp;
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Removes a site building's image with a DELETE; only the id is sent, in the query string.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> DeleteImageAsync(string siteBuildingId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // A blank id throws before the try, so it is never turned into an ApiException.
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/DeleteImage?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Same flow as UploadImageAsync but aimed at the UploadIfc route: one part named "file",
        /// sent via PUT, with the reply read as a string and stripped of surrounding quotes.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<string>> UploadIfcAsync(string siteBuildingId, PutFileRequest file, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            // A null file, a null stream or an empty stream is rejected before the try, as in
            // UploadImageAsync, with the message "file is not valid".
            System.IO.Stream file_stream = file?.InputStream;
            if (file_stream == null || file_stream.Length == 0)
                throw new System.ArgumentNullException("file", "file is not valid");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/UploadIfc?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_);
                // A blank name falls back to "file"; since the stream check passed, file itself is
                // not null here.
                string file_name = file.FileName;
                if(string.IsNullOrWhiteSpace(file_name))
                    file_name = "file";
                // The form field is "file", not "ifc" as in ReadIfcAsync, even though both send
                // the same kind of upload.
                request_.Content = new System.Net.Http.MultipartFormDataContent {
                    { new System.Net.Http.ByteArrayContent(file_stream.ToByteArray()), "file", file_name }
                };

                request_.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("multipart/form-data"));

                PrepareRequest(client_, request_, url_);

                var resp = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);
                if (resp.Value != null)
                {
                    // Any run of surrounding double quotes is trimmed from a non-null Value before
                    // the response is returned.
                    resp.Value = resp.Value.Trim('\"');
                }
                return resp;
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Deletes the IFC data of one site building with a DELETE; the id in the query is the only
        /// input.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> DeleteIfcAsync(string siteBuildingId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // A blank id fails here, before the URL is built.
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/DeleteIfc?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Not virtual, unlike most methods here, so a subclass cannot override it. Sends the
        /// settings as a JSON PUT body while the site building id travels in the query string.
        /// </summary>
        public async System.Threading.Tasks.Task<MessageResponse> ChangeSettingsAsync(string siteBuildingId, MivoLia.EASiteBuildingSettings configs, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The id is checked before configs, so a call with both missing reports
            // siteBuildingId.
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            // configs is required too; a null value throws ArgumentNullException before any
            // request is built.
            if (configs == null)
                throw new System.ArgumentNullException("configs");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/ChangeSettings?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                // JsonHelper serializes configs into a UTF-8 JSON body; this runs inside the try,
                // so a serialization failure becomes ApiException 417.
                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(configs), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Sends a NewTitleModel as a JSON PUT to a route without a query string; the request
        /// carries no id outside the serialized model.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> ChangeTitleAsync(NewTitleModel body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/ChangeTitle");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                // Serialization happens inside the try, so a JsonHelper failure surfaces as
                // ApiException, not as the raw exception.
                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Keyed by a contract id rather than a site building id; a GET whose reply decodes as
        /// EAPreviewElevatorGroupModel.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<MivoLia.EAPreviewElevatorGroupModel>> CheckForPreviewAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // A blank contractId throws ArgumentNullException before the try, and the exception
            // names that parameter.
            if (string.IsNullOrWhiteSpace(contractId))
                throw new System.ArgumentNullException("contractId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/CheckForPreview?");
            urlBuilder_.Append("contractId=" + System.Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync<MivoLia.EAPreviewElevatorGroupModel>(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Combines a site building id in the query with a Requirements object in the JSON body, so
        /// both reach the route in one POST; the reply decodes as WizardMainRequirements.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<MivoLia.WizardMainRequirements>> GetMainRequirementsAsync(string siteBuildingId, MivoLia.Requirements body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            // body is required in addition to the id; each missing argument throws its own
            // ArgumentNullException before the try.
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/GetMainRequirements?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                // The Requirements object becomes a UTF-8 JSON body; the same object can be passed
                // to GetPossibleSuppliersAsync and GetPossibleSupplierModelsAsync, which take the
                // same argument shape.
                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url_);

                return await SendAsync<MivoLia.WizardMainRequirements>(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Same inputs as GetMainRequirementsAsync, posted to the GetPossibleSuppliers route; only
        /// the route and the decoded type, WizardPossibleSuppliers, differ.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<MivoLia.WizardPossibleSuppliers>> GetPossibleSuppliersAsync(string siteBuildingId, MivoLia.Requirements body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            // Both the id and body are checked outside the try, so either failure is a plain
            // ArgumentNullException.
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/GetPossibleSuppliers?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url_);

                return await SendAsync<MivoLia.WizardPossibleSuppliers>(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Same argument shape again, posted to GetPossibleSupplierModels and decoded as
        /// WizardPossibleSupplierModels.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<MivoLia.WizardPossibleSupplierModels>> GetPossibleSupplierModelsAsync(string siteBuildingId, MivoLia.Requirements body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            // A null body throws before any URL is built, just as in the two methods above.
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/GetPossibleSupplierModels?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url_);

                return await SendAsync<MivoLia.WizardPossibleSupplierModels>(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// POST with no body: the source id travels as the sourceSiteBuildingId query parameter,
        /// and the reply decodes as EASiteBuildingModel.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<MivoLia.EASiteBuildingModel>> CloneAsync(string sourceSiteBuildingId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The exception names sourceSiteBuildingId, matching the query parameter used below.
            if (string.IsNullOrWhiteSpace(sourceSiteBuildingId))
                throw new System.ArgumentNullException("sourceSiteBuildingId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/Clone?");
            urlBuilder_.Append("sourceSiteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(sourceSiteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // POST is used even though no Content is attached; the request carries only
                // headers and the query string.
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync<MivoLia.EASiteBuildingModel>(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Unlike CloneAsync, the source is described by a CopyModel sent as the JSON body to a
        /// route with no query string; the reply also decodes as EASiteBuildingModel.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<MivoLia.EASiteBuildingModel>> CopyAsync(CopyModel sourceSiteBuildingData, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/Copy");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                // The argument is serialized as given inside the try, so any exception from
                // JsonHelper is rewrapped as ApiException 417.
                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(sourceSiteBuildingData), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url_);

                return await SendAsync<MivoLia.EASiteBuildingModel>(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Posts a single file and decodes EAFloorLevelsModel; no site building id is involved, so
        /// this can run before any site building exists.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<MivoLia.EAFloorLevelsModel>> ReadIfcAsync(PutFileRequest file, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // A null file, a null stream or a zero-length stream throws ArgumentNullException
            // before the try; reading Length there is not covered by the ApiException wrapping.
            System.IO.Stream file_stream = file?.InputStream;
            if (file_stream == null || file_stream.Length == 0)
                throw new System.ArgumentNullException("file", "file is not valid");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/ReadIfc");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                // file is not null past the check above; a blank name becomes "file".
                string file_name = file.FileName;
                if(string.IsNullOrWhiteSpace(file_name))
                    file_name = "file";
                // The part is named "ifc" here, while UploadIfcAsync sends its file under "file".
                request_.Content = new System.Net.Http.MultipartFormDataContent {
                    { new System.Net.Http.ByteArrayContent(file_stream.ToByteArray()), "ifc", file_name }
                };

                request_.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("multipart/form-data"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync<MivoLia.EAFloorLevelsModel>(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Returns the same WizardPossibleSuppliers type as GetPossibleSuppliersAsync, but takes a
        /// CreateElevatorGroupModel body and puts no site building id in the URL.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<MivoLia.WizardPossibleSuppliers>> GetNewPossibleSuppliersAsync(MivoLia.CreateElevatorGroupModel body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Only the body is checked; a null body throws before the try.
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/GetNewPossibleSuppliers");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url_);

                return await SendAsync<MivoLia.WizardPossibleSuppliers>(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// A JSON POST whose reply decodes as a collection of EAElevatorUnitModel, keyed only by
        /// what the CheckSupplierPossibleElevatorsModel body contains.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<System.Collections.Generic.ICollection<MivoLia.EAElevatorUnitModel>>> SupplierElevatorsAsync(MivoLia.CheckSupplierPossibleElevatorsModel body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/SupplierElevators");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url_);

                // The collection type must match what the route returns for decoding in SendAsync
                // to produce a value.
                return await SendAsync<System.Collections.Generic.ICollection<MivoLia.EAElevatorUnitModel>>(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// POST with an empty body; the site building id in the query is the only input, and the
        /// outcome comes back as a MessageResponse.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> ApplyBimModelChangesAsync(string siteBuildingId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/ApplyBimModelChanges?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // No Content is set, so the POST is sent with headers only.
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// GET counterpart taking the same id; the answer is a MessageResponse, so any result is
        /// carried in its message rather than in a decoded value.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> ApplyBimModelChangesIsRunningAsync(string siteBuildingId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/ApplyBimModelChangesIsRunning?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// POST with an empty body and the id in the query; like ApplyBimModelChangesAsync it
        /// returns a MessageResponse.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> CalculateChangesAsync(string siteBuildingId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/CalculateChanges?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// GET with the same id parameter as CalculateChangesAsync; the result again comes only as
        /// a MessageResponse.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> CheckIsCalculatingAsync(string siteBuildingId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/CheckIsCalculating?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// numberOfNewElevatorGroups defaults to 0 and is always appended, so a caller that omits
        /// it still sends the parameter, with the value 0.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> CheckCreationElevatorGroupAsync(string siteBuildingId, int numberOfNewElevatorGroups = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/CheckCreationElevatorGroup?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));
            // The second parameter is joined with "&" after the first and passed through
            // ConvertToString with InvariantCulture and then escaping, the same path the string
            // ids take.
            urlBuilder_.Append("&numberOfNewElevatorGroups=");
            urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(numberOfNewElevatorGroups, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Not virtual. It has no blank-id check of its own, so the id goes straight to
        /// ConvertToString and escaping, and whatever that produces ends up in the query.
        /// </summary>
        public async System.Threading.Tasks.Task<MessageResponse> CanChangeAsync(string siteBuildingId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/CanChange?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_);
                // A GET returning a MessageResponse; nothing beyond the id is sent.
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Not virtual, and like CanChangeAsync it runs no argument check before building the URL;
        /// the id is converted and escaped as given.
        /// </summary>
        public async System.Threading.Tasks.Task<MessageResponse> CanReadAsync(string siteBuildingId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/CanRead?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_);
                // Same GET shape as CanChangeAsync; only the route differs.
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Reads stored dialog settings for one site building; both the id and dialogKey are
        /// required, and the reply decodes as DialogSettings.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<DialogSettings>> GetDialogSettingsAsync(string siteBuildingId, string dialogKey, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(siteBuildingId))
                throw new System.ArgumentNullException("siteBuildingId");

            // The key is checked after the id, so a call with both blank reports siteBuildingId.
            if (string.IsNullOrWhiteSpace(dialogKey))
                throw new System.ArgumentNullException("dialogKey");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/GetDialogSettings?");
            urlBuilder_.Append("siteBuildingId=" + System.Uri.EscapeDataString(ConvertToString(siteBuildingId, System.Globalization.CultureInfo.InvariantCulture)));
            // "&dialogKey=" starts the second parameter, and the key is escaped on its own, so a
            // key containing "=" or "&" still arrives as a single value.
            urlBuilder_.Append("&dialogKey=");
            urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(dialogKey, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync<DialogSettings>(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Stores dialog settings with a JSON POST of a SaveDialogSettingsModel; the route has no
        /// query string, so all input travels in the body.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> SaveDialogSettingsAsync(MivoLia.SaveDialogSettingsModel body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/SaveDialogSettings");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                // Serialized inside the try, so a JsonHelper failure becomes ApiException 417.
                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Deletes several site buildings in one POST whose JSON body is the ids array; the result
        /// is a MessageResponse.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> DeleteRangeAsync(string[] ids, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ids?.Length ?? 0 maps a null array to 0, so a null array and an empty array both
            // throw ArgumentNullException. The individual entries are not checked, so an array
            // holding a blank id is sent as it is.
            if ((ids?.Length ?? 0) == 0)
                throw new System.ArgumentNullException("ids");

            var urlBuilder_ = new System.Text.StringBuilder();
            // The route ends in "?" with nothing after it; the ids travel only in the body.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SiteBuilding/DeleteRange?");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                // JsonHelper turns the string array into a JSON body, so two ids become a
                // two-element JSON array sent as UTF-8 application/json.
                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(ids), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }
    }
}
