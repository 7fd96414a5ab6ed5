/*
 * Calls the white-label endpoints of a web API, one async method per endpoint, on top of the
 * shared Client base. Every method follows the same path: it rejects a null, empty or whitespace
 * argument with ArgumentNullException, builds the URL from BaseUrl plus a fixed path and escaped
 * query values, adds a JSON Accept header, lets PrepareRequest adjust the request, then sends it
 * through the base SendAsync. Calls that return a bare string strip surrounding quotes from the
 * value. ApiException passes through unchanged; any other failure is wrapped in an ApiException
 * with status 417 and the original as inner exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

using MivoLia.Models;

#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 1573 // Disable "CS1573 Parameter '...' has no matching param tag in the XML comment for ...
#pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member ..."

namespace MivoLia
{
    /// <summary>
    /// Holds no instance fields of its own. BaseUrl, CurrentHttpClient, PrepareRequest,
    /// ConvertToString and both SendAsync forms are members of Client, so changes to sending,
    /// headers or error reporting belong there.
    /// </summary>
    public class WhiteLabelClient : Client
    {
        private const string APIURL = "/api/WhiteLabel/";

        /// <summary>
        /// Hands an existing Client to the base constructor, so this endpoint group can be opened
        /// on a client built elsewhere; Client decides which settings carry over.
        /// </summary>
        public WhiteLabelClient(Client source) : base(source)
        {       }

        /// <summary>
        /// Uses the HttpClient the caller supplies; the overload below takes only the base URL and
        /// token and leaves the choice of client to the base.
        /// </summary>
        public WhiteLabelClient(string baseUrl, HttpClient httpClient, string jwtToken) : base(baseUrl,httpClient,jwtToken)
        {      }

        public WhiteLabelClient(string baseUrl, string jwtToken) : base(baseUrl, jwtToken)
        {        }

        /// <summary>
        /// returns the Google Drive folder id for the give whitelabel id
        /// </summary>
        public virtual async Task<ValueResponse<string>> GetFolderIdAsync(string whiteLabelId, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null, empty and whitespace-only IDs all raise ArgumentNullException. The check sits
            // before the try block, so the exception reaches the caller as is instead of being
            // wrapped into an ApiException.
            if (string.IsNullOrWhiteSpace(whiteLabelId))
                throw new System.ArgumentNullException("whiteLabelId");

            var urlBuilder_ = new System.Text.StringBuilder();
            // TrimEnd removes every trailing slash, so a BaseUrl ending in "//" still joins the
            // fixed path with a single slash. A null BaseUrl leaves a relative URL that starts at
            // "/api".
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/GetFolderId?");
            // EscapeDataString keeps the ID as one query value: an ID of "a b&c" is sent as
            // "a%20b%26c", so the ampersand cannot start a new parameter.
            urlBuilder_.Append("whiteLabelId=" + System.Uri.EscapeDataString(ConvertToString(whiteLabelId, System.Globalization.CultureInfo.InvariantCulture)));

            // Read once before the try block and passed only to PrepareRequest; the send itself
            // goes through the base SendAsync.
            var httpClient = CurrentHttpClient;
            // Everything after validation that can fail, including URL and request setup, sits
            // inside this try and is handled by the catches below.
            try
            {
                var url_ = urlBuilder_.ToString();
                // The using block disposes the request, and any content attached to it, once the
                // awaited send has finished or thrown.
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    // Every method here asks for JSON, including those that return only a message.
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // Called after the Accept header is set and just before sending, so whatever
                    // it adds or changes is on the request that goes out.
                    PrepareRequest(httpClient, request_, url_);

                    // Each call that expects a bare string passes true here, while calls that
                    // expect a model pass false; only the string results are trimmed afterwards.
                    var response = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);

                    // Trim drops every leading and trailing double quote, so a quoted abc becomes
                    // abc and a value made only of quotes becomes empty. A null value is returned
                    // unchanged.
                    if (response.Value != null)
                        response.Value = response.Value.Trim('"');

                    // The same response object is returned, changed in place.
                    return response;
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                // Anything else, such as a failure in PrepareRequest or an
                // OperationCanceledException that reaches this block, is rethrown as ApiException
                // with status 417 and the original as inner exception, so callers catch one type.
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Follows the same request path as GetFolderIdAsync, but the typed result is returned as
        /// SendAsync gives it, with no quote trimming.
        /// </summary>
        public async Task<ValueResponse<DPWhiteLabelSkinningModel>> GetSkinningAsync(string whiteLabelId, System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(whiteLabelId))
                throw new System.ArgumentNullException("whiteLabelId");

            var urlBuilder_ = new System.Text.StringBuilder();
            // Only the fixed path differs from the other single-ID lookups; the query parameter is
            // still named whiteLabelId.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/GetSkinning?");
            urlBuilder_.Append("whiteLabelId=" + System.Uri.EscapeDataString(ConvertToString(whiteLabelId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url_);

                    // Returns the base result directly; with false and a model type there is no
                    // post-processing in this method.
                    return await SendAsync<DPWhiteLabelSkinningModel>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                // Status 417 is set by this client, not taken from a server reply, so it marks a
                // local wrapping rather than an HTTP result.
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// returns a white label object
        /// </summary>
        public async Task<ValueResponse<DPWhiteLabelModel>> GetAsync(string whiteLabelId, System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(whiteLabelId))
                throw new System.ArgumentNullException("whiteLabelId");

            var urlBuilder_ = new System.Text.StringBuilder();
            // Builds the Get path with a whiteLabelId query, the same shape as GetSkinningAsync;
            // the ID is validated and escaped exactly as there.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/Get?");
            urlBuilder_.Append("whiteLabelId=" + System.Uri.EscapeDataString(ConvertToString(whiteLabelId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url_);

                    return await SendAsync<DPWhiteLabelModel>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// adds a new white label object and returns the ID of the new object
        /// </summary>
        /// <returns>whiteLabelId</returns>
        public virtual async Task<ValueResponse<string>> AddAsync(DPWhiteLabelNewModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only a null body is rejected. An object whose properties are all null is still sent,
            // as {} once null values are dropped.
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new StringBuilder();
            // No query string here: unlike the lookups, the data travels in the request body, so
            // the path ends without a question mark.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/Add");

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // POST creates the white label, and the reply carries the new ID as a string.
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // SerializeToString uses its own settings: null properties are left out and
                    // reference loops are skipped, and the shared settings behind
                    // JsonHelper.Serialize are not used.
                    var json_ = JsonHelper.SerializeToString(body);
                    // The body is sent as UTF-8 with media type application/json, matching the
                    // Accept header.
                    var content_ = new StringContent(json_, Encoding.UTF8, "application/json");
                    // Content is attached before PrepareRequest runs, so that step sees the body
                    // too.
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url_);

                    // String result, so true is passed and the ID is quote-trimmed below just as
                    // in GetFolderIdAsync.
                    var response = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);

                    if (response.Value != null)
                        response.Value = response.Value.Trim('"');

                    return response;
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                // Serialization errors from SerializeToString also land here and are reported with
                // the same 417 status.
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Sends the changed model with PUT and returns the base MessageResponse instead of a
        /// value.
        /// </summary>
        public virtual async Task<MessageResponse> ChangeAsync(DPWhiteLabelChangeModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/Change");

            // As in every method, the client is fetched before the try, so a failure while getting
            // it is not wrapped into ApiException.
            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // Serialized the same way as in AddAsync, so properties left null are omitted
                    // from the JSON rather than sent as null.
                    var json_ = JsonHelper.SerializeToString(body);
                    var content_ = new StringContent(json_, Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(httpClient, request_, url_);

                    // The non-generic SendAsync takes no flag, and its MessageResponse is returned
                    // as is.
                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Deletes the white label and all subordinate white labels. The deletion does not remove any users/data, but detaches them from the white label.
        /// </summary>
        public virtual async Task<MessageResponse> DeleteAsync(string whiteLabelId, System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(whiteLabelId))
                throw new System.ArgumentNullException("whiteLabelId");

            var urlBuilder_ = new System.Text.StringBuilder();
            // The ID goes in the query string, because this DELETE request carries no body.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/Delete?");
            urlBuilder_.Append("whiteLabelId=" + System.Uri.EscapeDataString(ConvertToString(whiteLabelId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // Only the HTTP method and path set this apart from the GET lookups; no content is
                // attached.
                using (var request_ = new HttpRequestMessage(HttpMethod.Delete, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Looks up by contract rather than by white label: the argument is sent as contractId, and
        /// the result is a collection of DPWhiteLabelModel.
        /// </summary>
        public async Task<ValueResponse<ICollection<DPWhiteLabelModel>>> GetAllEAWhiteLabelsByContractAsync(string contractId, System.Threading.CancellationToken cancellationToken = default)
        {
            // The exception names contractId, so a blank value reports that parameter.
            if (string.IsNullOrWhiteSpace(contractId))
                throw new System.ArgumentNullException("contractId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/GetAllEAWhiteLabelsByContract?");
            urlBuilder_.Append("contractId=" + System.Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url_);

                    // The collection comes back untouched; whether an empty result arrives as an
                    // empty collection or as null is left to the base SendAsync and the server.
                    return await SendAsync<ICollection<DPWhiteLabelModel>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// returns all the EA contracts assigned to a whitelabel
        /// </summary>
        /// <returns>a collection of assigned EA contracts</returns>
        public async Task<ValueResponse<ICollection<DPWLAssignedEAContractModel>>> GetAllAssignedEAContractsAsync(string whiteLabelId, System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(whiteLabelId))
                throw new System.ArgumentNullException("whiteLabelId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/GetAllAssignedEAContracts?");
            urlBuilder_.Append("whiteLabelId=" + System.Uri.EscapeDataString(ConvertToString(whiteLabelId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url_);

                    // Same flow as GetAllEAWhiteLabelsByContractAsync, with whiteLabelId as the
                    // key and DPWLAssignedEAContractModel as the element type.
                    return await SendAsync<ICollection<DPWLAssignedEAContractModel>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Adds an assigned EA contract to a whitelabel. Contract can be System or any other white labels. Requires super white user license.
        /// </summary>
        /// <returns>EAContractId</returns>
        public virtual async Task<ValueResponse<string>> AddAssignedEAContractAsync(string whiteLabelId, string eaContractId, System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(whiteLabelId))
                throw new System.ArgumentNullException("whiteLabelId");
            // Both IDs are checked in order, so when both are blank the exception names
            // whiteLabelId.
            if (string.IsNullOrWhiteSpace(eaContractId))
                throw new System.ArgumentNullException("eaContractId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/AddAssignedEAContract?");
            urlBuilder_.Append("whiteLabelId=" + System.Uri.EscapeDataString(ConvertToString(whiteLabelId, System.Globalization.CultureInfo.InvariantCulture)));
            // The second parameter starts with "&" because the first already follows the "?". Each
            // value is escaped on its own, giving for example whiteLabelId=a&eaContractId=b.
            urlBuilder_.Append("&eaContractId=" + System.Uri.EscapeDataString(ConvertToString(eaContractId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // PUT with no content: both values travel only in the query string.
                using (var request_ = new HttpRequestMessage(HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url_);

                    // The contract ID comes back as a string, so true is passed and the value is
                    // quote-trimmed as in the other string results.
                    var response = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);

                    if (response.Value != null)
                        response.Value = response.Value.Trim('"');

                    return response;
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Delete an assigned contract from a whitelabel. Contract can be System or any other white labels. Requires super white user license.
        /// </summary>
        /// <param name="whiteLabelId">The white label ID</param>
        public virtual async Task<MessageResponse> DeleteAssignedEAContractAsync(string whiteLabelId, string assignmentEaContractId, System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(whiteLabelId))
                throw new System.ArgumentNullException("whiteLabelId");
            // The second ID is named assignmentEaContractId here, and the query key below uses the
            // same name.
            if (string.IsNullOrWhiteSpace(assignmentEaContractId))
                throw new System.ArgumentNullException("assignmentEaContractId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/DeleteAssignedEAContract?");
            urlBuilder_.Append("whiteLabelId=" + System.Uri.EscapeDataString(ConvertToString(whiteLabelId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append("&assignmentEaContractId=" + System.Uri.EscapeDataString(ConvertToString(assignmentEaContractId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // DELETE with both IDs in the query and no body; the result is the base
                // MessageResponse.
                using (var request_ = new HttpRequestMessage(HttpMethod.Delete, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// returns a list of all iFrame domains for a whitelabel
        /// </summary>
        public async Task<ValueResponse<ICollection<DPWLIFrameDomainModel>>> GetAllIFrameDomainsAsync(string whiteLabelId, System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(whiteLabelId))
                throw new System.ArgumentNullException("whiteLabelId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/GetAllIFrameDomains?");
            urlBuilder_.Append("whiteLabelId=" + System.Uri.EscapeDataString(ConvertToString(whiteLabelId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url_);

                    // Returns the domain collection from SendAsync unchanged, passing false as for
                    // every model result.
                    return await SendAsync<ICollection<DPWLIFrameDomainModel>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Adds an iFrame domain to a whitelabel.
        /// </summary>
        /// <returns>iFrameDomainId</returns>
        public virtual async Task<ValueResponse<string>> AddIFrameDomainAsync(string whiteLabelId, string domainUrl, System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(whiteLabelId))
                throw new System.ArgumentNullException("whiteLabelId");
            // domainUrl must be non-blank, but its form is not checked here.
            if (string.IsNullOrWhiteSpace(domainUrl))
                throw new System.ArgumentNullException("domainUrl");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/AddIFrameDomain?");
            urlBuilder_.Append("whiteLabelId=" + System.Uri.EscapeDataString(ConvertToString(whiteLabelId, System.Globalization.CultureInfo.InvariantCulture)));
            // A URL passed as domainUrl is fully escaped, so "/" becomes %2F and ":" becomes %3A,
            // which keeps the whole address inside one query value.
            urlBuilder_.Append("&domainUrl=" + System.Uri.EscapeDataString(ConvertToString(domainUrl, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // PUT with no content, as in AddAssignedEAContractAsync.
                using (var request_ = new HttpRequestMessage(HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url_);

                    // The new domain's ID comes back as a string, so true is passed and quotes are
                    // trimmed below.
                    var response = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);

                    if (response.Value != null)
                        response.Value = response.Value.Trim('"');

                    return response;
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Delete iFrame domain from a whitelabel.
        /// </summary>
        /// <param name="whiteLabelId">The white label ID</param>
        /// <param name="iframeDomainId">The iframeDomain ID</param>
        public virtual async Task<MessageResponse> DeleteIFrameDomainAsync(string whiteLabelId, string iframeDomainId, System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(whiteLabelId))
                throw new System.ArgumentNullException("whiteLabelId");
            // Both IDs are checked before any URL is built, whiteLabelId first.
            if (string.IsNullOrWhiteSpace(iframeDomainId))
                throw new System.ArgumentNullException("iframeDomainId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/DeleteIFrameDomain?");
            urlBuilder_.Append("whiteLabelId=" + System.Uri.EscapeDataString(ConvertToString(whiteLabelId, System.Globalization.CultureInfo.InvariantCulture)));
            // The query keys are whiteLabelId and iframeDomainId, joined by "&" and each escaped.
            urlBuilder_.Append("&iframeDomainId=" + System.Uri.EscapeDataString(ConvertToString(iframeDomainId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Delete, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Allows a whitelabel manager to log in as any of the white label users. This method will turn the users anonymous account into a regular user account and return the JWT token. Requires super white user license.
        /// </summary>
        /// <param name="whiteLabelUserId">The WL user to be changed into a named user. The ID can be the white label user ID or the anonymous user ID.</param>
        public virtual async Task<ValueResponse<TokenModel>> SwitchToNamedUserAsync(string whiteLabelUserId, System.Threading.CancellationToken cancellationToken = default)
        {
            // A white label user ID and an anonymous user ID pass the same non-blank check;
            // nothing in this method tells them apart.
            if (string.IsNullOrWhiteSpace(whiteLabelUserId))
                throw new System.ArgumentNullException("whiteLabelUserId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/SwitchToNamedUser?");
            urlBuilder_.Append("whiteLabelUserId=" + System.Uri.EscapeDataString(ConvertToString(whiteLabelUserId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // POST with the user ID only in the query string and no content attached.
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url_);

                    // The TokenModel result goes back without trimming; false is passed as for the
                    // other model results.
                    return await SendAsync<TokenModel>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                // Any failure other than ApiException surfaces as ApiException 417, as everywhere
                // else, so callers cannot tell a local setup error from another wrapped failure by
                // status alone.
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Merges the data of the anonymous user used in this call into the account of the anonymous user given as a parameter. The anonymous user used to call this method will remain as it is. This method is typically used when a white label has a login solution separate from SelvoDor's login solution.
        /// </summary>
        public virtual async Task<MessageResponse> ImportDataFromAnonymousAsync(string anonymousUserId, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only the target user ID is sent; the method adds nothing else that names the calling
            // user.
            if (string.IsNullOrWhiteSpace(anonymousUserId))
                throw new System.ArgumentNullException("anonymousUserId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/WhiteLabel/ImportDataFromAnonymous?");
            urlBuilder_.Append("anonymousUserId=" + System.Uri.EscapeDataString(ConvertToString(anonymousUserId, System.Globalization.CultureInfo.InvariantCulture)));

            var httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // POST with no body, returning the base MessageResponse.
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(httpClient, request_, url_);

                    return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;  //don't log those again - already logged inside the HTTP client
            }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }
    }
}

#pragma warning restore 1591
