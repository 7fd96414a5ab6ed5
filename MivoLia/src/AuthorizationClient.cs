using MivoLia.Models;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MivoLia
{
    /// <summary>
    /// Client for the OAuth2 endpoints of the gateway. Every method builds its own absolute URL
    /// from BaseUrl and APIURL, sends it through the shared SendAsync, and reports failures only as
    /// ApiException, apart from argument checks.
    /// </summary>
    public class AuthorizationClient : Client
    {
        /// <summary>
        /// The leading slash is why BaseUrl has its trailing slashes trimmed first. A base of
        /// "base/" then gives "base/api/Oauth2/Token" and not "base//api/Oauth2/Token".
        /// </summary>
        private const string APIURL = "/api/Oauth2/";

        /// <summary>Initializes a client to gateway API. Overwrites the connection settings.</summary>
        public AuthorizationClient(Client source) : base(source)
        {
        }

        /// <summary>Initializes a client to gateway API</summary>
        /// <param name="baseUrl">A base url for all API request.</param>
        /// <param name="httpClient">An external instance of System.Net.Http.HttpClient. Implements a base HTTP agent</param>
        /// <param name="jwtToken">An user jwt token to identify requests on server side.</param>
        public AuthorizationClient(string baseUrl, HttpClient httpClient, string? jwtToken = null) : base(baseUrl, httpClient, jwtToken)
        {
        }

        /// <summary>Initializes a client to gateway API</summary>
        /// <param name="baseUrl">A base url for all API request.</param>
        /// <param name="jwtToken">An user jwt token to identify requests on server side.</param>
        public AuthorizationClient(string baseUrl, string? jwtToken = null) : base(baseUrl, jwtToken)
        {
        }

        /// <summary>Implements oauth2 token endpoint.</summary>
        /// <param name="code">form parameter. Mandatory implicit token, code, password and client_credential grant types.</param>
        /// <param name="grant_type">form parameter. Mandatory for all cases.</param>
        /// <param name="client_id">form parameter. Mandatory for all cases.</param>
        /// <param name="client_secret">form parameter. Mandatory for all cases.</param>
        /// <param name="redirect_uri">form parameter. Mandatory implicit token, code and client_credential grant types.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async Task<ValueResponse<OAuth2APIToken>> TokenAsync(string code, string grant_type, string client_id, string client_secret, string redirect_uri, CancellationToken cancellationToken = default(CancellationToken))
        {
            // These checks run before the try block, so they throw ArgumentNullException directly
            // and are not wrapped into ApiException. An empty or whitespace-only value is rejected
            // the same way as null.
            if (string.IsNullOrWhiteSpace(code))
                throw new ArgumentNullException(nameof(code));
            if (string.IsNullOrWhiteSpace(grant_type))
                throw new ArgumentNullException(nameof(grant_type));
            if (string.IsNullOrWhiteSpace(client_id))
                throw new ArgumentNullException(nameof(client_id));
            if (string.IsNullOrWhiteSpace(client_secret))
                throw new ArgumentNullException(nameof(client_secret));
            if (string.IsNullOrWhiteSpace(redirect_uri))
                throw new ArgumentNullException(nameof(redirect_uri));

            var urlBuilder_ = new StringBuilder();
            // When BaseUrl is null the URL is only the relative path "/api/Oauth2/Token". The
            // request then depends on how the HttpClient resolves relative addresses.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Token");

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Post, uri_);

                // The token endpoint takes form fields and not a JSON body, so each value below is
                // sent as its own multipart part under the exact OAuth2 field name.
                request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));
                using var multipartContent_ = new MultipartFormDataContent();
                multipartContent_.Add(new StringContent(code, Encoding.UTF8), "code");
                multipartContent_.Add(new StringContent(grant_type, Encoding.UTF8), "grant_type");
                multipartContent_.Add(new StringContent(client_id, Encoding.UTF8), "client_id");
                multipartContent_.Add(new StringContent(client_secret, Encoding.UTF8), "client_secret");
                multipartContent_.Add(new StringContent(redirect_uri, Encoding.UTF8), "redirect_uri");
                // The multipart content is disposed by its using declaration only when the method
                // exits, which is after the awaited send. It must stay alive until the response
                // has been received.
                request_.Content = multipartContent_;

                // Called after the content is attached and before sending, so it sees the finished
                // request.
                PrepareRequest(client_, request_, uri_);

                // Unlike the message-only endpoints, this one uses the typed overload so that the
                // token model is deserialized into ValueResponse.Value.
                var result_ = await SendAsync<OAuth2APIToken>(request_, cancellationToken, false).ConfigureAwait(false);

                return result_;
            }
            catch (MivoLia.Models.ApiException)
            {
                // An ApiException from SendAsync already carries the server's status and message.
                // It is rethrown as is so that the generic wrapper below does not replace it.
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure, such as a network error, cancellation or serialization
                // problem, becomes an ApiException with status 417. The original exception is kept
                // as the inner exception, so callers need to catch only one exception type.
                throw new MivoLia.Models.ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>Allows or not an oauth token request.</summary>
        /// <param name="code">query parameter. Oauth2 token grant code.</param>
        /// <param name="isAllowed">query parameter. Confirmation of the credentials is true.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async Task<MessageResponse> AllowOAuth2Async(string code, bool isAllowed, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The grant code is the only required argument. isAllowed is a bool and always has a
            // value.
            if (string.IsNullOrWhiteSpace(code))
                throw new ArgumentNullException(nameof(code));

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "AllowOAuth2?");
            // The value is escaped so that characters such as '&', '=' or '+' in the code cannot
            // split or alter the query string.
            urlBuilder_.Append("code=" + Uri.EscapeDataString(ConvertToString(code, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            // The lowercase literals are written explicitly because bool.ToString gives "True" or
            // "False".
            urlBuilder_.Append("isAllowed=" + Uri.EscapeDataString(isAllowed ? "true" : "false"));

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                // A POST with no body. Both values travel only in the query string.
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

        /// <summary>Implements the authentications before a token code. Invoked at start of the token authentication.</summary>
        /// <param name="response_type">form parameter. Token grant type.</param>
        /// <param name="client_id">form parameter.</param>
        /// <param name="client_secret">form parameter.</param>
        /// <param name="redirect_uri">form parameter.</param>
        /// <param name="state">form parameter. Unique identification of the process request.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async Task<MessageResponse> AuthorizeAsync(string response_type, string client_id, string client_secret, string redirect_uri, string state, CancellationToken cancellationToken = default(CancellationToken))
        {
            // All five form fields are required here, including state, which identifies this
            // authorization process.
            if (string.IsNullOrWhiteSpace(response_type))
                throw new ArgumentNullException(nameof(response_type));
            if (string.IsNullOrWhiteSpace(client_id))
                throw new ArgumentNullException(nameof(client_id));
            if (string.IsNullOrWhiteSpace(client_secret))
                throw new ArgumentNullException(nameof(client_secret));
            if (string.IsNullOrWhiteSpace(redirect_uri))
                throw new ArgumentNullException(nameof(redirect_uri));
            if (string.IsNullOrWhiteSpace(state))
                throw new ArgumentNullException(nameof(state));

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Authorize");

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Post, uri_);

                // This is the same multipart form layout as TokenAsync, with response_type and
                // state in place of code and grant_type.
                request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));
                using var multipartContent_ = new MultipartFormDataContent();
                multipartContent_.Add(new StringContent(response_type, Encoding.UTF8), "response_type");
                multipartContent_.Add(new StringContent(client_id, Encoding.UTF8), "client_id");
                multipartContent_.Add(new StringContent(client_secret, Encoding.UTF8), "client_secret");
                multipartContent_.Add(new StringContent(redirect_uri, Encoding.UTF8), "redirect_uri");
                multipartContent_.Add(new StringContent(state, Encoding.UTF8), "state");
                request_.Content = multipartContent_;

                PrepareRequest(client_, request_, uri_);

                // The untyped SendAsync returns only a MessageResponse, so no payload is read from
                // this endpoint.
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

        /// <summary>External Api Token process.</summary>
        /// <param name="grant_type">form parameter. Mandatory for all cases.</param>
        /// <param name="client_id">form parameter. Mandatory for all cases.</param>
        /// <param name="client_secret">form parameter. Mandatory for all cases.</param>
        /// <param name="username">form parameter. Mandatory for all cases.</param>
        /// <param name="password">form parameter. Mandatory for all cases.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async Task<ValueResponse<OAuth2APIToken>> ApiTokenAsync(string grant_type, string client_id, string client_secret, string username, string password, CancellationToken cancellationToken = default(CancellationToken))
        {
            // This is the username and password variant of the token request. Every field is
            // required, and there is no code or redirect_uri.
            if (string.IsNullOrWhiteSpace(grant_type))
                throw new ArgumentNullException(nameof(grant_type));
            if (string.IsNullOrWhiteSpace(client_id))
                throw new ArgumentNullException(nameof(client_id));
            if (string.IsNullOrWhiteSpace(client_secret))
                throw new ArgumentNullException(nameof(client_secret));
            if (string.IsNullOrWhiteSpace(username))
                throw new ArgumentNullException(nameof(username));
            if (string.IsNullOrWhiteSpace(password))
                throw new ArgumentNullException(nameof(password));

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "ApiToken");

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Post, uri_);

                request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));
                using var multipartContent_ = new MultipartFormDataContent();
                multipartContent_.Add(new StringContent(grant_type, Encoding.UTF8), "grant_type");
                multipartContent_.Add(new StringContent(client_id, Encoding.UTF8), "client_id");
                multipartContent_.Add(new StringContent(client_secret, Encoding.UTF8), "client_secret");
                multipartContent_.Add(new StringContent(username, Encoding.UTF8), "username");
                multipartContent_.Add(new StringContent(password, Encoding.UTF8), "password");
                request_.Content = multipartContent_;

                PrepareRequest(client_, request_, uri_);

                // The token model comes back in ValueResponse.Value, just as in TokenAsync.
                var result_ = await SendAsync<OAuth2APIToken>(request_, cancellationToken, false).ConfigureAwait(false);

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

        /// <summary>Finds if an Oauth2 token code is allowed.</summary>
        /// <param name="code">query parameter.</param>
        /// <exception cref="T:MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async Task<MessageResponse> CheckOAuth2AllowedAsync(string code, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(code))
                throw new ArgumentNullException(nameof(code));

            var urlBuilder_ = new StringBuilder();
            // The endpoint is queried with a POST even though it only reads state. The code goes
            // in the query string and there is no body.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "CheckOAuth2Allowed?");
            urlBuilder_.Append("code=" + Uri.EscapeDataString(ConvertToString(code, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var uri_ = urlBuilder_.ToString();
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
    }
}
