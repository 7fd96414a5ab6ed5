/*
 * Wraps the revision endpoints under /api/EsmRevision/ in typed async calls on top of the shared
 * Client base class. Each public method checks its arguments and builds the URL from BaseUrl, the
 * action name and escaped query values. It then fills an HttpRequestMessage with a JSON Accept
 * header and, for some calls, a JSON body, lets PrepareRequest adjust it, and hands it to the base
 * SendAsync. Calls do not depend on each other and read only base state per call: BaseUrl and
 * CurrentHttpClient. ApiException from the base passes through, any other exception inside the
 * request block is wrapped as ApiException with status 417, and argument checks run before that
 * block.
 */
using MivoLia.Models;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace MivoLia
{
    /// <summary>
    /// Client API service for ESM-Änderungsabfolgen
    /// </summary>
    public class EsmRevisionClient : Client
    {
        /// <summary>
        /// Creates the client from an existing Client instance; what is taken over from that
        /// instance is decided entirely by the base constructor, and nothing is added here.
        /// </summary>
        public EsmRevisionClient(Client source) : base(source)
        {
            
        }

        /// <summary>
        /// Creates the client with a caller-supplied HttpClient, base URL and JWT, all passed
        /// unchanged to the base constructor.
        /// </summary>
        public EsmRevisionClient(string baseUrl, System.Net.Http.HttpClient httpClient, string jwtToken) : base(baseUrl, httpClient, jwtToken)
        {
        }

        /// <summary>
        /// Creates the client from a base URL and JWT only; which HttpClient ends up in use is
        /// decided by the base constructor.
        /// </summary>
        public EsmRevisionClient(string baseUrl, string jwtToken) : base(baseUrl, jwtToken)
        {
        }

#region Methods

        /// <summary>
        /// Path prefix for every action except Add, which writes out the same path itself. The
        /// prefix starts with a slash and BaseUrl is stripped of trailing slashes, so a base of
        /// "x/" or "x" both give "x/api/EsmRevision/Get?..." and never a double slash. Changing
        /// this constant leaves Add's path as it is.
        /// </summary>
        private const string APIURL = "/api/EsmRevision/";
        /// <summary>
        /// Lädt die ESM-Änderungsabfolge.
        /// </summary>
        /// <param name="revisionId">Id der Änderungsabfolge</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Request was successful</returns>
        public virtual async Task<ValueResponse<EAESMRevisionModel>> GetAsync(string revisionId, CancellationToken cancellationToken = default)
        {
            // Null, empty and whitespace-only ids all throw ArgumentNullException. The check sits
            // before the try block, so it reaches the caller unwrapped rather than as
            // ApiException.
            if (string.IsNullOrWhiteSpace(revisionId))
                throw new ArgumentNullException(nameof(revisionId));

            var urlBuilder_ = new System.Text.StringBuilder();
            // A null BaseUrl gives an empty prefix, so the URL starts with "/api/EsmRevision/" and
            // stays relative. The trailing "?" opens the query string that the next line fills.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Get?");
            // The id is converted with the invariant culture and the result is percent-escaped, so
            // spaces, "&" or "=" cannot break the query; a value a b&c would be sent as
            // revisionId=a%20b%26c.
            urlBuilder_.Append("revisionId=" + System.Uri.EscapeDataString(ConvertToString(revisionId, System.Globalization.CultureInfo.InvariantCulture)));

            // The HttpClient is read once per call, before the try. It is passed only to
            // PrepareRequest; SendAsync receives just the request.
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // The using block disposes the request message once SendAsync has completed or
                // thrown, so the message lives only for this one call.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    // Asks for a JSON response. The header is added before PrepareRequest, so that
                    // hook already sees it.
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    // PrepareRequest runs after the URL and headers are in place and may still
                    // change the request before it is sent.
                    PrepareRequest(client_, request_, url_);

                    // ConfigureAwait(false) keeps the continuation off the caller's
                    // synchronization context. The generic overload yields a ValueResponse holding
                    // a single revision model.
                    return await SendAsync<EAESMRevisionModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                // An ApiException raised by PrepareRequest or SendAsync passes through unchanged,
                // keeping its own status and details. Without this clause the general catch below
                // would wrap it a second time.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception becomes an ApiException with status 417, with the original
                // kept as the inner exception. If cancellation of the token surfaces here as
                // OperationCanceledException, callers see it only through InnerException.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }
        /// <summary>
        /// Lädt die ESM-Änderungen für die ESM-Modell-Zuordnung.
        /// </summary>
        /// <param name="elevatorSupplierModelId">Id der ESM-Modell-Zuordnung</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Request was successful</returns>
        public virtual async Task<ValueResponse<ICollection<EAESMRevisionModel>>> GetAllByElevatorSupplierModelAsync(string elevatorSupplierModelId, CancellationToken cancellationToken = default)
        {
            // Same precondition as GetAsync: a blank id throws before any request is built.
            if (string.IsNullOrWhiteSpace(elevatorSupplierModelId))
                throw new ArgumentNullException(nameof(elevatorSupplierModelId));

            var urlBuilder_ = new System.Text.StringBuilder();
            // Same URL scheme with the action GetAllByElevatorSupplierModel. The id travels in the
            // elevatorSupplierModelId query parameter.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetAllByElevatorSupplierModel?");
            urlBuilder_.Append("elevatorSupplierModelId=" + System.Uri.EscapeDataString(ConvertToString(elevatorSupplierModelId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request_, url_);

                    // One GET returns the whole collection for the model assignment; no paging or
                    // filter parameters are sent.
                    return await SendAsync<ICollection<EAESMRevisionModel>>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Same wrapping as in GetAsync: status 417 with the cause as inner exception.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }
        /// <summary>
        /// Neue ESM-Änderungsabfolge hinzufügen
        /// </summary>
        /// <param name="body">ESM-Änderungsabfolgen-Daten</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Request was successful</returns>
        public virtual async Task<ValueResponse<string>> AddAsync(EAESMRevisionNewModel body, CancellationToken cancellationToken = default)
        {
            // Only null is rejected. The model's fields are not checked here and go to the server
            // as serialized.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder_ = new System.Text.StringBuilder();
            // The path is written literally instead of using APIURL and has no query string; all
            // input travels in the body.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/EsmRevision/Add");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // POST, the only create call in this class.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // The model is serialized by JsonHelper and sent as UTF-8 application/json.
                    // The content is attached before PrepareRequest, so the hook sees the complete
                    // request.
                    var json_ = JsonHelper.SerializeToString(body);
                    var content_ = new System.Net.Http.StringContent(json_, System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;
                    PrepareRequest(client_, request_, url_);

                    // Only this call passes ensureSuccess: true to SendAsync; every other method
                    // leaves that parameter at its default.
                    var result = await SendAsync<string>(request_, cancellationToken, ensureSuccess: true).ConfigureAwait(false);
                    // The returned string can still carry its JSON quotes. Trim('"') removes every
                    // leading and trailing double quote, so "\"42\"" becomes "42". A null Value is
                    // left as it is.
                    if (result.Value != null)
                        result.Value = result.Value.Trim('\"');
                    // The same ValueResponse is returned, now with its Value replaced by the
                    // trimmed string.
                    return result;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Serialization errors and transport errors alike end up here as ApiException 417.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }
        /// <summary>
        /// ESM-Änderungsabfolge ändern
        /// </summary>
        /// <param name="body">ESM-Änderungsabfolgen-Daten</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Request was successful</returns>
        public virtual async Task<MessageResponse> ChangeAsync(EAESMRevisionModelBase body, CancellationToken cancellationToken = default)
        {
            // A null model is rejected before the try, so it surfaces as ArgumentNullException.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder_ = new System.Text.StringBuilder();
            // Action Change with no query string. The model, typed as the base model class,
            // travels in the PUT body.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Change");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // Serialized the same way as in AddAsync and attached before PrepareRequest.
                    var json_ = JsonHelper.SerializeToString(body);
                    var content_ = new System.Net.Http.StringContent(json_, System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;
                    PrepareRequest(client_, request_, url_);

                    // The non-generic SendAsync overload returns a MessageResponse instead of a
                    // typed value.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Same 417 wrapping as the other calls.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }

        /// <summary>
        /// Löscht die ESM-Änderungsabfolge
        /// </summary>
        /// <param name="revisionId">Id der Änderungsabfolge</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Success</returns>
        public virtual async Task<MessageResponse> DeleteAsync(string revisionId, CancellationToken cancellationToken = default)
        {
            // A blank id throws before any request is built.
            if (string.IsNullOrWhiteSpace(revisionId))
                throw new ArgumentNullException(nameof(revisionId));

            var urlBuilder_ = new System.Text.StringBuilder();
            // Action Delete, with the id in the query string.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Delete?");
            urlBuilder_.Append("revisionId=" + System.Uri.EscapeDataString(ConvertToString(revisionId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // HTTP DELETE without a body; the query string carries everything.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request_, url_);

                    // The result is a MessageResponse, as with the other write calls.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Same 417 wrapping.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }
        /// <summary>
        /// ESM-Änderungsabfolgen-Einstellungen ändern
        /// </summary>
        /// <param name="revisionId">Id der Änderungsabfolge</param>
        /// <param name="configs">ESM-Änderungsabfolgen-Einstellungen</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Request was successful</returns>
        public async Task<MessageResponse> ChangeConfigsAsync(string revisionId, EAESMRevisionConfigurationSettings configs, CancellationToken cancellationToken = default)
        {
            // Both checks run before the try. The id is tested first, so when both arguments are
            // invalid the exception names revisionId.
            if (string.IsNullOrWhiteSpace(revisionId))
                throw new ArgumentNullException(nameof(revisionId));
            if (configs == null)
                throw new ArgumentNullException(nameof(configs));

            var urlBuilder_ = new System.Text.StringBuilder();
            // The input is split: the id goes in the query string and the settings go in the body.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "ChangeConfigs?");
            urlBuilder_.Append("revisionId=" + System.Uri.EscapeDataString(ConvertToString(revisionId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // PUT, like the other change calls.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // Only configs is serialized; the revision id is not repeated in the body.
                    var json_ = JsonHelper.SerializeToString(configs);
                    var content_ = new System.Net.Http.StringContent(json_, System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;
                    PrepareRequest(client_, request_, url_);

                    // The result is a MessageResponse from the untyped overload.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Same 417 wrapping.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }
        /// <summary>
        /// Status der ESM-Änderungsabfolge ändern
        /// </summary>
        /// <param name="revisionId">Id der Änderungsabfolge</param>
        /// <param name="active">Status</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Success</returns>
        public virtual async Task<MessageResponse> SetActiveAsync(string revisionId, bool active, CancellationToken cancellationToken = default)
        {
            // A blank id throws before any request is built; the bool needs no check.
            if (string.IsNullOrWhiteSpace(revisionId))
                throw new ArgumentNullException(nameof(revisionId));

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "SetActive?");
            urlBuilder_.Append("revisionId=" + System.Uri.EscapeDataString(ConvertToString(revisionId, System.Globalization.CultureInfo.InvariantCulture)));
            // The flag is appended as a second parameter joined with "&". It goes through the same
            // invariant-culture conversion and escaping as the id, so its text does not depend on
            // the current culture.
            urlBuilder_.Append("&active=" + System.Uri.EscapeDataString(ConvertToString(active, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // PUT without a body; both values travel in the query string.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Same 417 wrapping.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }

        /// <summary>
        /// Ermittelt die Pflichtenheftdaten für ALLE ESM-Varianten zu einer Änderungsabfolge
        /// </summary>
        /// <param name="revisionId">Id der Änderungsabfolge</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Request was successful</returns>
        public virtual async Task<ValueResponse<Stream>> GetDutyCsvAsync(string revisionId, CancellationToken cancellationToken = default)
        {
            // A blank id throws before any request is built.
            if (string.IsNullOrWhiteSpace(revisionId))
                throw new ArgumentNullException(nameof(revisionId));

            var urlBuilder_ = new System.Text.StringBuilder();
            // Action GetDutyCsv, keyed by revision id.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetDutyCsv?");
            urlBuilder_.Append("revisionId=" + System.Uri.EscapeDataString(ConvertToString(revisionId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    // The Accept header still asks for JSON, although the result is read as a
                    // Stream.
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request_, url_);

                    // The Stream overload returns the raw content inside a ValueResponse instead
                    // of a deserialized model. The request message itself is disposed when this
                    // method returns.
                    return await SendAsync<Stream>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Same 417 wrapping.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }
        /// <summary>
        /// Änderung des Titels der ESM-Änderungsabfolge
        /// </summary>
        /// <param name="body">Neuer Titel</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Success</returns>
        public virtual async Task<MessageResponse> ChangeTitleAsync(NewTitleModel body, CancellationToken cancellationToken = default)
        {
            // There is no argument check. A null body reaches JsonHelper inside the try, so any
            // exception raised there comes back as ApiException 417 rather than
            // ArgumentNullException.
            var urlBuilder_ = new System.Text.StringBuilder();
            // Action ChangeTitle with no query string; all data is in the PUT body.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "ChangeTitle");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // The title model is serialized as the whole body and attached before
                    // PrepareRequest.
                    var json_ = JsonHelper.SerializeToString(body);
                    var content_ = new System.Net.Http.StringContent(json_, System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;
                    PrepareRequest(client_, request_, url_);

                    // The result is a MessageResponse.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Same 417 wrapping.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }


        /// <summary>
        /// Verpackung der Pflichtenhefte für ALLE Varianten vorbereiten
        /// </summary>
        /// <param name="revisionId">Id der Änderungsabfolge</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Request was successful</returns>
        public virtual async Task<ValueResponse<DtoDownloadToken>> PrepareDownloadZipFilesAsync(string revisionId, CancellationToken cancellationToken = default)
        {
            // A blank id throws before any request is built.
            if (string.IsNullOrWhiteSpace(revisionId))
                throw new ArgumentNullException(nameof(revisionId));

            var urlBuilder_ = new System.Text.StringBuilder();
            // Action PrepareDownloadZipFiles, keyed by revision id and sent as GET.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "PrepareDownloadZipFiles?");
            urlBuilder_.Append("revisionId=" + System.Uri.EscapeDataString(ConvertToString(revisionId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request_, url_);

                    // Returns a DtoDownloadToken. It pairs with DownloadZipFilesAsync below, which
                    // expects an access id instead of a revision id.
                    return await SendAsync<DtoDownloadToken>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Same 417 wrapping.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }

        /// <summary>
        /// Verpackung der Pflichtenhefte für ALLE Varianten herunterladen
        /// </summary>
        /// <param name="accessId">Zugriffstoken</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Request was successful</returns>
        public virtual async Task<ValueResponse<Stream>> DownloadZipFilesAsync(string accessId, CancellationToken cancellationToken = default)
        {
            // The access id must be non-blank; its format is not checked here.
            if (string.IsNullOrWhiteSpace(accessId))
                throw new ArgumentNullException(nameof(accessId));

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "DownloadZipFiles?");
            // Sent as the accessId parameter, not revisionId, so passing a revision id here would
            // address a different value on the server.
            urlBuilder_.Append("accessId=" + System.Uri.EscapeDataString(ConvertToString(accessId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    // JSON is requested here too, although the result is read as a Stream.
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request_, url_);

                    // As in GetDutyCsvAsync, the content is returned as a Stream inside a
                    // ValueResponse.
                    return await SendAsync<Stream>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Same 417 wrapping.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }

        /// <summary>
        /// Prüfung, ob ESM-Änderungen extrahiert/gescannt wurden.
        /// </summary>
        /// <param name="revisionId">Id der Änderungsabfolge</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Request was successful</returns>
        public virtual async Task<MessageResponse> CheckIsExtractedOrScannedAsync(string revisionId, CancellationToken cancellationToken = default)
        {
            // A blank id throws before any request is built.
            if (string.IsNullOrWhiteSpace(revisionId))
                throw new ArgumentNullException(nameof(revisionId));

            var urlBuilder_ = new System.Text.StringBuilder();
            // Action CheckIsExtractedOrScanned, keyed by revision id.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "CheckIsExtractedOrScanned?");
            urlBuilder_.Append("revisionId=" + System.Uri.EscapeDataString(ConvertToString(revisionId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request_, url_);

                    // The answer comes back only as a MessageResponse; how it says yes or no is
                    // left to SendAsync and the server.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Same 417 wrapping.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }

        /// <summary>
        /// Prüfung ob Änderungen durch den aktuellen User verändert werden dürfen
        /// </summary>
        /// <param name="revisionId">Id der Änderungsabfolge</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Request was successful</returns>
        public async Task<MessageResponse> CanChangeAsync(string revisionId, CancellationToken cancellationToken = default)
        {
            // Unlike the other id-based calls, this one has no id check. The URL is built outside
            // the try, so any exception that ConvertToString or EscapeDataString throws for a null
            // id reaches the caller unwrapped.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "CanChange?");
            urlBuilder_.Append("revisionId=" + System.Uri.EscapeDataString(ConvertToString(revisionId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    // The request is prepared like the other GET calls: Accept header first, then
                    // PrepareRequest.
                    PrepareRequest(client_, request_, url_);

                    // The permission result arrives as a MessageResponse.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Only failures inside the try are wrapped as ApiException 417.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }
        /// <summary>
        /// Prüfung ob Änderungen durch den aktuellen User gelesen werden dürfen
        /// </summary>
        /// <param name="revisionId">Id der Änderungsabfolge</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Request was successful</returns>
        public async Task<MessageResponse> CanReadAsync(string revisionId, CancellationToken cancellationToken = default)
        {
            // As in CanChangeAsync, there is no id check, and the URL is built outside the try.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "CanRead?");
            urlBuilder_.Append("revisionId=" + System.Uri.EscapeDataString(ConvertToString(revisionId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request_, url_);

                    // The only difference from CanChangeAsync is the action name CanRead.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Same 417 wrapping for failures inside the try.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }

        /// <summary>
        /// Löscht die ESM-Änderungsabfolgen
        /// </summary>
        /// <param name="ids">Id der Änderungsabfolge</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>Success</returns>
        public virtual async Task<MessageResponse> DeleteRangeAsync(string[] ids, CancellationToken cancellationToken = default)
        {
            // A null array and an empty array both throw ArgumentNullException. The single entries
            // are not checked for null or blanks.
            if (ids == null || ids.Length == 0)
                throw new ArgumentNullException(nameof(ids));

            var urlBuilder_ = new System.Text.StringBuilder();
            // The URL ends in "?" with no parameters; the ids travel in the body.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "DeleteRange?");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // POST rather than DELETE, so the id list can be sent as a JSON body.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    
                    // The whole array is serialized as one JSON array, so one call covers every id
                    // in it.
                    var json_ = JsonHelper.SerializeToString(ids);
                    var content_ = new System.Net.Http.StringContent(json_, System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;
                    PrepareRequest(client_, request_, url_);

                    // A single MessageResponse comes back for the whole batch.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Same 417 wrapping as every other call in this class.
                throw new ApiException("An exception was thrown.", 417, "Error", null, e);
            }
        }
#endregion
    }
}
