/*
 * Wraps the gateway's connected-API endpoints as async HTTP calls, built on the connection state
 * inherited from Client: its base URL, its current HttpClient, PrepareRequest and the SendAsync
 * helpers. Every method follows one path. It rejects missing arguments, joins the base URL, the
 * route prefix, the action name and any escaped query values into one address, and builds a
 * request with a JSON Accept header plus a JSON body for the calls that take a model. It then
 * passes the request through PrepareRequest and awaits SendAsync. An ApiException passes through
 * unchanged; any other failure is wrapped as ApiException with status 417.
 */
using MivoLia.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MivoLia
{
    /// <summary>
    /// Each instance sends every call through the base URL, HttpClient and token given to the
    /// Client base constructor, so one instance talks to one gateway with one set of settings.
    /// </summary>
    public class ConnectedApiClient : Client
    {
        /// <summary>
        /// Route prefix placed between the trimmed base URL and each action name. It starts and
        /// ends with a slash, so action names are appended directly: a base URL of 'gw/' and the
        /// action 'Delete?' give 'gw/api/ConnectedAPI/Delete?'.
        /// </summary>
        private const string APIURL = "/api/ConnectedAPI/";

        /// <summary>Initializes a client to gateway API. Overwrites the connection settings.</summary>
        public ConnectedApiClient(Client source) : base(source)
        {
        }

        /// <summary>Initializes a client to gateway API</summary>
        /// <param name="baseUrl">A base url for all API request.</param>
        /// <param name="httpClient">An external instance of System.Net.Http.HttpClient. Implements a base HTTP agent</param>
        /// <param name="jwtToken">An user jwt token to identify requests on server side.</param>
        public ConnectedApiClient(string baseUrl, HttpClient httpClient, string jwtToken) : base(baseUrl, httpClient, jwtToken)
        {
        }

        /// <summary>Initializes a client to gateway API</summary>
        /// <param name="baseUrl">A base url for all API request.</param>
        /// <param name="jwtToken">An user jwt token to identify requests on server side.</param>
        public ConnectedApiClient(string baseUrl, string jwtToken) : base(baseUrl, jwtToken)
        {
        }

        /// <summary>Gets all information from a Connected API.</summary>
        /// <param name="connectedAPIId">query parameter.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public async Task<ValueResponse<DPConnectedAPIModel>> GetAsync(string connectedAPIId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // IsNullOrWhiteSpace also rejects whitespace-only ids, still with
            // ArgumentNullException. The check sits before the try block, so the exception reaches
            // the caller as is, not wrapped as ApiException 417.
            if (string.IsNullOrWhiteSpace(connectedAPIId))
                throw new ArgumentNullException(nameof(connectedAPIId));

            var urlBuilder_ = new StringBuilder();
            // TrimEnd removes every trailing slash so the join yields exactly one: both 'gw//' and
            // 'gw' give 'gw/api/ConnectedAPI/Get?'. A null BaseUrl leaves a relative address that
            // starts at '/api'.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Get?");
            // The id is converted with the invariant culture and percent-escaped, so spaces, '&'
            // or '=' cannot split the query. For example, 'a b&c' is sent as
            // 'connectedAPIId=a%20b%26c'.
            urlBuilder_.Append("connectedAPIId=" + Uri.EscapeDataString(ConvertToString(connectedAPIId, System.Globalization.CultureInfo.InvariantCulture)));

            // The client is read once and handed to PrepareRequest together with the finished
            // request and its address.
            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                // The using declaration disposes the request, and any content attached to it, when
                // the method returns, which is only after SendAsync has completed.
                using var request_ = new HttpRequestMessage(HttpMethod.Get, uri_);

                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                // Called after the Accept header and any body are set, so it receives the request
                // in its final form just before sending.
                PrepareRequest(client_, request_, uri_);

                // Yields a ValueResponse typed to the connected API model. The third argument is
                // false here, as in every typed call in this file except the two that return plain
                // strings.
                var result_ = await SendAsync<DPConnectedAPIModel>(request_, cancellationToken, false).ConfigureAwait(false);

                return result_;
            }
            catch (MivoLia.Models.ApiException)
            {
                // An ApiException is rethrown with its original status and details, so the general
                // handler below does not wrap it a second time.
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure becomes ApiException with status 417 and the original as the
                // inner exception. This includes an OperationCanceledException raised through the
                // cancellation token and transport errors, so once validation passes, callers only
                // need to catch ApiException.
                throw new MivoLia.Models.ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>Adds a connected API.</summary>
        /// <param name="body">A model to create a new connected API.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async Task<ValueResponse<string>> AddAsync(DPConnectedAPINewModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only null is rejected here; a body with empty fields is still serialized and sent.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Add");

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Post, uri_);

                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                // The model is serialized by JsonHelper and sent as a UTF-8 body whose
                // Content-Type comes from the media type given here.
                var content_ = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, uri_);

                // The third argument is true only in the two string-returning calls of this file.
                // The string that comes back is stripped of surrounding quotes by the next step.
                var result_ = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);
                // Trim removes every leading and trailing double quote but keeps inner ones, so a
                // value arriving as "abc" with its quotes becomes abc. The null check skips
                // responses that carry no value.
                if (result_.Value != null)
                    result_.Value = result_.Value.Trim('\"');

                return result_;
            }
            catch (MivoLia.Models.ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new MivoLia.Models.ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>Changes a connected API.</summary>
        /// <param name="body">A model to change a new connected API.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async Task<MessageResponse> ChangeAsync(DPConnectedAPIChangeModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // As in AddAsync, only a null body is rejected before sending.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Change");

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                // Changes go out as PUT with the serialized model as the body. The result is a
                // MessageResponse with no typed value.
                using var request_ = new HttpRequestMessage(HttpMethod.Put, uri_);

                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                var content_ = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, uri_);

                // The two-argument SendAsync overload serves every call here that returns a
                // MessageResponse rather than a typed value.
                var result_ = await SendAsync(request_, cancellationToken).ConfigureAwait(false);

                return result_;
            }
            catch (MivoLia.Models.ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new MivoLia.Models.ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>Deletes a connected API.</summary>
        /// <param name="connectedAPIId">query parameter.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async Task<MessageResponse> DeleteAsync(string connectedAPIId, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(connectedAPIId))
                throw new ArgumentNullException(nameof(connectedAPIId));

            var urlBuilder_ = new StringBuilder();
            // The id travels in the query string even for this DELETE, and the request carries no
            // body.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Delete?");
            urlBuilder_.Append("connectedAPIId=" + Uri.EscapeDataString(ConvertToString(connectedAPIId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Delete, uri_);

                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, uri_);

                var result_ = await SendAsync(request_, cancellationToken).ConfigureAwait(false);

                return result_;
            }
            catch (MivoLia.Models.ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new MivoLia.Models.ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>Gets all connected api.</summary>
        /// <param name="contractId">query parameter.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public async Task<ValueResponse<ICollection<DPConnectedAPIModel>>> GetAllConnectedAPIsByContractAsync(string contractId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same rule as for ids: null, empty or whitespace contract ids fail before any request
            // is built.
            if (string.IsNullOrWhiteSpace(contractId))
                throw new ArgumentNullException(nameof(contractId));

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetAllConnectedAPIsByContract?");
            urlBuilder_.Append("contractId=" + Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Get, uri_);

                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, uri_);

                // The whole collection comes back in one response; no paging or filter values are
                // sent.
                var result_ = await SendAsync<ICollection<DPConnectedAPIModel>>(request_, cancellationToken, false).ConfigureAwait(false);

                return result_;
            }
            catch (MivoLia.Models.ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new MivoLia.Models.ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>Gets all call back urls of a connected api.</summary>
        /// <param name="connectedAPIId">query parameter.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public async Task<ValueResponse<ICollection<DPCOAPICallBackUrlModel>>> GetAllCallBackUrlsAsync(string connectedAPIId, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(connectedAPIId))
                throw new ArgumentNullException(nameof(connectedAPIId));

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetAllCallBackUrls?");
            // Escaped the same way as in GetAsync; only the action name differs.
            urlBuilder_.Append("connectedAPIId=" + Uri.EscapeDataString(ConvertToString(connectedAPIId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Get, uri_);

                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, uri_);

                var result_ = await SendAsync<ICollection<DPCOAPICallBackUrlModel>>(request_, cancellationToken, false).ConfigureAwait(false);

                return result_;
            }
            catch (MivoLia.Models.ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new MivoLia.Models.ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>Adds a new call back url.</summary>
        /// <param name="connectedAPIId">query parameter.</param>
        /// <param name="callBackUrl">query parameter.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async Task<ValueResponse<string>> AddCallBackUrlAsync(string connectedAPIId, string callBackUrl, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(connectedAPIId))
                throw new ArgumentNullException(nameof(connectedAPIId));

            if (string.IsNullOrWhiteSpace(callBackUrl))
                throw new ArgumentNullException(nameof(callBackUrl));

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "AddCallBackUrl?");
            urlBuilder_.Append("connectedAPIId=" + Uri.EscapeDataString(ConvertToString(connectedAPIId, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            // Both values are escaped separately and joined by '&'. A callback 'x?a=1' is sent as
            // 'callBackUrl=x%3Fa%3D1', so its own query characters are not read as parameters of
            // this request.
            urlBuilder_.Append("callBackUrl=" + Uri.EscapeDataString(ConvertToString(callBackUrl, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                // Adding a callback uses PUT with all data in the query string and no body.
                using var request_ = new HttpRequestMessage(HttpMethod.Put, uri_);

                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, uri_);

                var result_ = await SendAsync<string>(request_, cancellationToken, true).ConfigureAwait(false);
                // As in AddAsync, surrounding quotes are trimmed from the returned string before
                // it reaches the caller.
                if (result_.Value != null)
                    result_.Value = result_.Value.Trim('\"');

                return result_;
            }
            catch (MivoLia.Models.ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new MivoLia.Models.ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>Deletes a call back url.</summary>
        /// <param name="connectedAPIId">query parameter.</param>
        /// <param name="callBackUrlId">query parameter.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async Task<MessageResponse> DeleteCallBackUrlAsync(string connectedAPIId, string callBackUrlId, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(connectedAPIId))
                throw new ArgumentNullException(nameof(connectedAPIId));

            if (string.IsNullOrWhiteSpace(callBackUrlId))
                throw new ArgumentNullException(nameof(callBackUrlId));

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "DeleteCallBackUrl?");
            urlBuilder_.Append("connectedAPIId=" + Uri.EscapeDataString(ConvertToString(connectedAPIId, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            // The entry to remove is named by callBackUrlId, not by the url text. Both ids are
            // escaped and joined by '&'.
            urlBuilder_.Append("callBackUrlId=" + Uri.EscapeDataString(ConvertToString(callBackUrlId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Delete, uri_);

                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, uri_);

                var result_ = await SendAsync(request_, cancellationToken).ConfigureAwait(false);

                return result_;
            }
            catch (MivoLia.Models.ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new MivoLia.Models.ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>Sends an email to request keys.</summary>
        /// <param name="connectedAPIId">query parameter.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async Task<MessageResponse> RequestSecretsAsync(string connectedAPIId, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(connectedAPIId))
                throw new ArgumentNullException(nameof(connectedAPIId));

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "RequestSecrets?");
            urlBuilder_.Append("connectedAPIId=" + Uri.EscapeDataString(ConvertToString(connectedAPIId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                // A POST with only the id in the query and no body; the reply is a MessageResponse
                // without a typed value.
                using var request_ = new HttpRequestMessage(HttpMethod.Post, uri_);

                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, uri_);

                var result_ = await SendAsync(request_, cancellationToken).ConfigureAwait(false);

                return result_;
            }
            catch (MivoLia.Models.ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new MivoLia.Models.ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>Gets the keys of a connected API for a secrets request.</summary>
        /// <param name="body">Model of a get request keys.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public async Task<ValueResponse<DPCOAPIClientModel>> GetSecretsAsync(DPCOAPIRequestSecretsModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetSecrets");

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                // Sent as PUT with the request model as a JSON body rather than as query values,
                // even though it returns data.
                using var request_ = new HttpRequestMessage(HttpMethod.Put, uri_);

                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                var content_ = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, uri_);

                // Unlike the string-returning calls, the typed result is returned without any
                // post-processing.
                var result_ = await SendAsync<DPCOAPIClientModel>(request_, cancellationToken, false).ConfigureAwait(false);


                return result_;
            }
            catch (MivoLia.Models.ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new MivoLia.Models.ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }
    }
}
