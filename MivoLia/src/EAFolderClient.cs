/*
 * Wraps the folder endpoints of an HTTP API as async methods on a Client subclass, one method per
 * endpoint. Each method follows the same path: check its arguments (most do, some don't), build
 * the URL from the inherited BaseUrl plus a path under /api/Folder/ with escaped query values, and
 * create an HttpRequestMessage that asks for JSON. Write calls attach a JSON body serialized by
 * JsonHelper, then the request goes to the inherited PrepareRequest and SendAsync. Lookups return
 * ValueResponse<T> with a typed payload and commands return MessageResponse, while the three calls
 * that return a string strip surrounding double quotes from it. Argument errors throw before any
 * request is built, ApiException passes through unchanged, and any other exception inside the
 * request block is wrapped in an ApiException with status 417.
 */
namespace MivoLia
{
    using MivoLia.Models;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Text.Json;
    using System.Threading;
    using System.Threading.Tasks;

    using System = global::System;

    /// <summary>
    /// Adds no state of its own beyond the path constant. The HttpClient, base address, token
    /// handling and send logic all come from Client, so each method here only shapes the request
    /// and picks the response type.
    /// </summary>
    public class EAFolderClient : Client
    {
        /// <summary>
        /// Shared prefix appended after the trimmed BaseUrl. Because of its leading slash and the
        /// TrimEnd on BaseUrl, a base of "x/" or "x" both give "x/api/Folder/...". Several methods
        /// write the same path as a literal instead, so changing this constant does not move every
        /// endpoint.
        /// </summary>
        const string APIURL = "/api/Folder/";
        /// <summary>
        /// Builds this client on top of an existing Client instance; what is carried over from
        /// source is up to the base constructor.
        /// </summary>
        public EAFolderClient(Client source) : base(source)
        {

        }

        /// <summary>
        /// Passes the base address, a caller-supplied HttpClient and the JWT straight to the base
        /// constructor.
        /// </summary>
        public EAFolderClient(string baseUrl, HttpClient httpClient, string jwtToken) : base(baseUrl, httpClient, jwtToken)
        {

        }

        /// <summary>
        /// Same as the overload above but without an HttpClient, leaving the base class to obtain
        /// one.
        /// </summary>
        public EAFolderClient(string baseUrl, string jwtToken) : base(baseUrl, jwtToken)
        {

        }


        /// <summary>
        /// Fetches a single folder by id with a GET request and returns the ValueResponse that
        /// SendAsync produces for EAFolderModel.
        /// </summary>
        public async Task<ValueResponse<EAFolderModel>> GetAsync(string folderId, CancellationToken cancellationToken = default)
        {
            // Rejects null, empty and whitespace-only ids alike. The check sits outside the try
            // block, so this ArgumentNullException reaches the caller directly instead of being
            // wrapped in ApiException.
            if (string.IsNullOrWhiteSpace(folderId))
                throw new ArgumentNullException(nameof(folderId));

            // A fresh builder per call; nothing about the URL is cached between requests.
            StringBuilder urlBuilder_ = new StringBuilder();
            // A null BaseUrl yields a relative URL starting with /api/Folder/, so resolving it
            // then depends on how the HttpClient is configured.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Get?");
            // EscapeDataString percent-encodes reserved characters so the id cannot break the
            // query string; for example "a b&c" becomes "a%20b%26c".
            urlBuilder_.Append("folderId=").Append(Uri.EscapeDataString(ConvertToString(folderId, CultureInfo.InvariantCulture)));

            // Captured before the try so that this same HttpClient instance is the one handed to
            // PrepareRequest.
            var client_ = CurrentHttpClient;
            try
            {
                // Built once and used both for the request and for PrepareRequest, so both see the
                // identical string.
                var url_ = urlBuilder_.ToString();
                // The return sits inside the using block, so the request, and with it any content,
                // is disposed only after the awaited send has completed.
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    // Parsed fresh on each request so every call advertises a JSON response.
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // Hands the client, request and final URL to the base-class hook. It runs
                    // after the Accept header and any body are attached, so nothing set here later
                    // overwrites changes the hook makes.
                    PrepareRequest(client_, request_, url_);

                    // The false flag is what every typed lookup in this class passes; only the
                    // three string-returning calls pass true. ConfigureAwait(false) lets the
                    // continuation run without the captured synchronization context.
                    return await SendAsync<EAFolderModel>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                // ApiException is rethrown untouched so the status and details it already carries
                // reach the caller as they were.
                throw;

            }
            catch (System.Exception exception)
            {
                // Any other exception from inside the try, an OperationCanceledException included,
                // becomes an ApiException with status 417 (ExpectationFailed). The original is
                // kept as the inner exception, so callers catch one exception type.
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Returns the folder tree for a contract as a collection; the request shape matches
        /// GetAsync except for the action name and the contractId query parameter.
        /// </summary>
        public async Task<ValueResponse<ICollection<EAFoldersTreeModel>>> GetFoldersTreebyContractAsync(string contractId, CancellationToken cancellationToken = default)
        {
            // As in GetAsync, a blank contractId throws before anything is built or sent.
            if (string.IsNullOrWhiteSpace(contractId))
                throw new ArgumentNullException(nameof(contractId));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetFoldersTreebyContract?");
            urlBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync<ICollection<EAFoldersTreeModel>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Creates a folder with a POST carrying the serialized model and returns the string the
        /// server sends back, with surrounding double quotes removed.
        /// </summary>
        public virtual async Task<ValueResponse<string>> AddAsync(EAFolderNewModel body, CancellationToken cancellationToken = default)
        {
            // Only a null body is rejected here; the fields of the model are not checked in this
            // method.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            StringBuilder urlBuilder_ = new StringBuilder();
            // Writes the path as a literal instead of using APIURL. The resulting URL is the same,
            // but this line must be edited separately if the prefix changes.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Folder/Add");
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    // Serialized once into a UTF-8 StringContent whose Content-Type is
                    // application/json.
                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");

                    // Assigned before PrepareRequest so the hook sees the final body.
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);

                    // Passes true, unlike the typed lookups, for this string result.
                    var responseData = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);
                    // Trim('\"') strips all leading and trailing double-quote characters, so a
                    // value of "\"abc\"" becomes abc while quotes inside the text stay. A null
                    // Value is returned unchanged.
                    if (responseData.Value != null)
                        responseData.Value = responseData.Value.Trim('\"');
                    return responseData;
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Updates a folder with a PUT and the serialized model, and returns a MessageResponse
        /// rather than a typed value.
        /// </summary>
        public virtual async Task<MessageResponse> ChangeAsync(EAFolderChangeModel body, CancellationToken cancellationToken = default)
        {
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Folder/Change");
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // PUT is used by Change, Move, ChangeTitle, ChangeDescription and both
                // assigned-contact writes, while Add, Clone, Copy and DeleteRange use POST.
                using (var request_ = new HttpRequestMessage(HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");

                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);

                    // Uses the two-argument SendAsync overload, the one every MessageResponse
                    // method in this class calls.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Moves a folder with the same PUT-with-body pattern as ChangeAsync; only the path and the
        /// model type differ.
        /// </summary>
        public virtual async Task<MessageResponse> MoveAsync(FolderMoveModel body, CancellationToken cancellationToken = default)
        {
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Folder/Move");
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");

                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Changes only the title with the same PUT-with-body pattern as ChangeAsync. Unlike
        /// ChangeAsync it is not virtual, so subclasses cannot override it.
        /// </summary>
        public async Task<MessageResponse> ChangeTitleAsync(NewTitleModel body, CancellationToken cancellationToken = default)
        {
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Folder/ChangeTitle");
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");

                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Same flow as ChangeTitleAsync, aimed at the description endpoint with a
        /// NewDescriptionModel body.
        /// </summary>
        public async Task<MessageResponse> ChangeDescriptionAsync(NewDescriptionModel body, CancellationToken cancellationToken = default)
        {
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Folder/ChangeDescription");
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");

                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Deletes one folder with an HTTP DELETE; the id travels in the query string and no body
        /// is sent.
        /// </summary>
        public virtual async Task<MessageResponse> DeleteAsync(string folderId, CancellationToken cancellationToken = default)
        {
            // Blank ids throw, as in GetAsync, so a DELETE is never built for an empty id.
            if (string.IsNullOrWhiteSpace(folderId))
                throw new ArgumentNullException(nameof(folderId));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Delete?");
            urlBuilder_.Append("folderId=").Append(Uri.EscapeDataString(ConvertToString(folderId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Delete, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Lists the contacts assigned to a folder as a typed collection via GET, with the same id
        /// check and URL shape as GetAsync.
        /// </summary>
        public async Task<ValueResponse<ICollection<FolderAssignedContactModel>>> GetAllAssignedContactsAsync(string folderId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(folderId))
                throw new ArgumentNullException(nameof(folderId));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetAllAssignedContacts?");
            urlBuilder_.Append("folderId=").Append(Uri.EscapeDataString(ConvertToString(folderId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync<ICollection<FolderAssignedContactModel>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }


        /// <summary>
        /// Assigns a contact to a folder with a PUT rather than the POST AddAsync uses. It returns
        /// the server's string with quotes trimmed the same way.
        /// </summary>
        public async Task<ValueResponse<string>> AddAssignedContactAsync(FolderAssignedContactNewMode body, CancellationToken cancellationToken = default)
        {
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Folder/AddAssignedContact");
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);

                    // Same true flag and quote trimming as AddAsync.
                    var response = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);
                    if (response.Value != null)
                        response.Value = response.Value.Trim('\"');
                    return response;
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }


        /// <summary>
        /// Removes one contact assignment with a DELETE; both ids are required and both are sent as
        /// query parameters.
        /// </summary>
        public async Task<MessageResponse> DeleteAssignedContactAsync(string folderId, string contactId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(folderId))
                throw new ArgumentNullException(nameof(folderId));

            // Checked separately so the exception names whichever argument is blank, folderId
            // being tested first.
            if (string.IsNullOrWhiteSpace(contactId))
                throw new ArgumentNullException(nameof(contactId));

            StringBuilder urlBuilder_ = new StringBuilder();
            // Uses a literal path rather than APIURL, so a change to the constant does not reach
            // this endpoint.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Folder/DeleteAssignedContact?");
            // The "&" joins the two escaped parameters, so ids f and c give
            // ?folderId=f&contactId=c. Escaping keeps an "&" inside an id from splitting the pair.
            urlBuilder_.Append("folderId=").Append(Uri.EscapeDataString(ConvertToString(folderId, CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append("contactId=").Append(Uri.EscapeDataString(ConvertToString(contactId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Delete, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }


        /// <summary>
        /// Sends the full assigned-contact model with a PUT and returns a quote-trimmed string,
        /// following the AddAssignedContactAsync flow.
        /// </summary>
        public async Task<ValueResponse<string>> UpdateAssignedContactAsync(FolderAssignedContactModel body, CancellationToken cancellationToken = default)
        {
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Folder/UpdateAssignedContact");
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");

                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);

                    var response = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);
                    if (response.Value != null)
                        response.Value = response.Value.Trim('\"');
                    return response;
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }


        /// <summary>
        /// Fetches the folder roles list. It takes no arguments, so there is no validation and the
        /// URL carries no query string.
        /// </summary>
        public async Task<ValueResponse<ICollection<FeatureModel>>> GetFolderRolesAsync(CancellationToken cancellationToken = default)
        {


            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetFolderRoles");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    // Held in a local before returning; the outcome is the same as returning the
                    // await directly.
                    var result = await SendAsync<ICollection<FeatureModel>>(request_, cancellationToken, false).ConfigureAwait(false);
                    return result;
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Lists the root folders of a contract, with the same validation and GET shape as
        /// GetFoldersTreebyContractAsync but a flat collection of EAFolderModel.
        /// </summary>
        public async Task<ValueResponse<ICollection<EAFolderModel>>> GetAllRootEAFoldersByContractAsync(string contractId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(contractId))
                throw new ArgumentNullException(nameof(contractId));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetAllRootEAFoldersByContract?");
            urlBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync<ICollection<EAFolderModel>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// The action name and query key in the URL are literal strings, so renaming this method or
        /// its parameter does not change the request that is sent.
        /// </summary>
        public async Task<ValueResponse<ICollection<EAFolderModel>>> GetAlSharedEAFoldersAsync(string outOfContractId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(outOfContractId))
                throw new ArgumentNullException(nameof(outOfContractId));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetAlSharedEAFolders?");
            urlBuilder_.Append("outOfContractId=").Append(Uri.EscapeDataString(ConvertToString(outOfContractId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync<ICollection<EAFolderModel>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Lists the child folders of the given folder via GET, with the same blank-id check as
        /// GetAsync.
        /// </summary>
        public async Task<ValueResponse<ICollection<EAFolderModel>>> GetChildEAFoldersByFolderAsync(string folderId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(folderId))
                throw new ArgumentNullException(nameof(folderId));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetChildEAFoldersByFolder?");
            urlBuilder_.Append("folderId=").Append(Uri.EscapeDataString(ConvertToString(folderId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync<ICollection<EAFolderModel>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Queries the CanManageAssignedContacts endpoint for a folder and returns its
        /// MessageResponse. None of the four Can methods check folderId, so whatever value is
        /// passed goes straight to ConvertToString and into the URL.
        /// </summary>
        public async Task<MessageResponse> CanManageAssignedContactsAsync(string folderId, CancellationToken cancellationToken = default)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "CanManageAssignedContacts?");
            urlBuilder_.Append("folderId=").Append(Uri.EscapeDataString(ConvertToString(folderId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Same GET shape as CanManageAssignedContactsAsync, aimed at the CanChangeSubItems
        /// endpoint.
        /// </summary>
        public async Task<MessageResponse> CanChangeSubItemsAsync(string folderId, CancellationToken cancellationToken = default)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "CanChangeSubItems?");
            urlBuilder_.Append("folderId=").Append(Uri.EscapeDataString(ConvertToString(folderId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Same GET shape as CanManageAssignedContactsAsync, aimed at the CanChangeData endpoint.
        /// </summary>
        public async Task<MessageResponse> CanChangeDataAsync(string folderId, CancellationToken cancellationToken = default)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "CanChangeData?");
            urlBuilder_.Append("folderId=").Append(Uri.EscapeDataString(ConvertToString(folderId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Same GET shape as CanManageAssignedContactsAsync, aimed at the CanRead endpoint.
        /// </summary>
        public async Task<MessageResponse> CanReadAsync(string folderId, CancellationToken cancellationToken = default)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "CanRead?");
            urlBuilder_.Append("folderId=").Append(Uri.EscapeDataString(ConvertToString(folderId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Clones a folder by POST with the source id in the query string and returns the
        /// EAFolderModel the server sends back.
        /// </summary>
        public virtual async Task<ValueResponse<EAFolderModel>> CloneAsync(string sourceFolderId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(sourceFolderId))
                throw new ArgumentNullException(nameof(sourceFolderId));

            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Clone?");
            urlBuilder_.Append("sourceFolderId=").Append(Uri.EscapeDataString(ConvertToString(sourceFolderId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // A POST with no content; only the query string carries the id.
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync<EAFolderModel>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Sends a CopyModel as the JSON body of a POST and returns an EAFolderModel. Unlike the
        /// other body-taking methods it has no null check, so a null model goes to JsonHelper as it
        /// is.
        /// </summary>
        public virtual async Task<ValueResponse<EAFolderModel>> CopyAsync(CopyModel sourceFolderData, CancellationToken cancellationToken = default)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Copy");
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content_ = new StringContent(JsonHelper.SerializeToString(sourceFolderData), System.Text.Encoding.UTF8, "application/json");

                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync<EAFolderModel>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Deletes several folders in one POST whose body is the serialized id array, returning a
        /// single MessageResponse for the whole set.
        /// </summary>
        public virtual async Task<MessageResponse> DeleteRangeAsync(string[] ids, CancellationToken cancellationToken = default)
        {
            // The null-conditional and ?? fold null and empty into a length of 0, so both throw
            // ArgumentNullException. An array with one or more entries passes even if those
            // entries are blank.
            if ((ids?.Length ?? 0) == 0)
                throw new ArgumentNullException(nameof(ids));

            StringBuilder urlBuilder_ = new StringBuilder();
            // The URL ends in a bare "?" with no parameters; every id goes in the body instead.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "DeleteRange?");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    // The whole array is serialized by JsonHelper into one UTF-8 JSON body, so one
                    // request covers all ids.
                    var content_ = new StringContent(JsonHelper.SerializeToString(ids), System.Text.Encoding.UTF8, "application/json");

                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;

            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", (int)HttpStatusCode.ExpectationFailed, "Error", null, exception);
            }
        }
    }
}
