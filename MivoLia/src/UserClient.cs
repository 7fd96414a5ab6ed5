/*
 * Wraps the user endpoints under /api/User/ of one HTTP service, with one async method per
 * endpoint. Every method follows the same path: check its arguments, build the URL from BaseUrl
 * plus the shared route prefix, and create a request whose body is a JSON body, multipart form
 * data, query parameters or nothing. It then hands the request to PrepareRequest, sends it through
 * SendAsync, and may post-process the result. The base-class state (BaseUrl, CurrentHttpClient,
 * the token given to the constructors) is shared by all calls. No call depends on another having
 * run first. Errors other than ApiException are wrapped in an ApiException with 417 and the
 * original as inner exception.
 */
using System;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using MivoLia.Models;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MivoLia.Global;

namespace MivoLia
{
    /// <summary>
    /// Adds no state of its own beyond the route constant, so each instance can be built from an
    /// existing Client and reuse its base URL and HTTP setup.
    /// </summary>
    public class UserClient : Client
    {
        /// <summary>
        /// Starts and ends with '/', so appending it to a base URL with trailing slashes trimmed
        /// gives one slash on each side. For example, a base of "srv/" gives "srv/api/User/Login".
        /// </summary>
        private const string APIURL = "/api/User/";

        /// <summary>
        /// Forwards to the base copy constructor, so a UserClient can share the configuration of
        /// any other Client subclass.
        /// </summary>
        public UserClient(Client source) : base(source)
        {
        }

        /// <summary>
        /// Takes an explicit HttpClient, which the base class keeps; the token is optional and may
        /// be null.
        /// </summary>
        public UserClient(string baseUrl, HttpClient httpClient, string? jwtToken = null) : base(baseUrl, httpClient, jwtToken)
        {
        }

        /// <summary>
        /// Takes no HttpClient, so which client is used is left to the base constructor.
        /// </summary>
        public UserClient(string baseUrl, string? jwtToken = null) : base(baseUrl, jwtToken)
        {
        }

        /// <summary>
        /// Neue Anmeldungsroute.
        /// </summary>
        /// <param name="body">Benutzer Login</param>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<string>> LoginAsync(UserLoginModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            // Argument checks sit before the try block, so the ArgumentNullException reaches the
            // caller as-is and is not wrapped into an ApiException like failures inside the try.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder = new StringBuilder();
            // TrimEnd removes every trailing slash from BaseUrl, so "srv//" and "srv" both give
            // "srv/api/User/Login". A null BaseUrl leaves the relative path "/api/User/Login".
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("Login");

            // The client is read once per call and only handed to PrepareRequest; SendAsync is
            // given the request alone.
            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                // The using block disposes the request, and with it the content assigned below,
                // once SendAsync has returned.
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    // The model is serialized with the shared JsonHelper and sent as UTF-8 with an
                    // application/json content type.
                    var content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request.Content = content;
                    PrepareRequest(client, request, url);
                    // Every string-returning method in this class passes true here and then strips
                    // quotes. The typed calls pass false.
                    var response = await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
                    // Trim removes every leading and trailing double quote, so a raw value of
                    // "\"abc\"" becomes "abc". A null or empty value is left untouched, so callers
                    // can still see it as null or empty.
                    if (!string.IsNullOrEmpty(response.Value))
                        response.Value = response.Value.Trim('\"');
                    return response;
                }
            }
            catch (ApiException)
            {
                // An ApiException thrown inside the try, for example by SendAsync, is rethrown
                // unchanged so it is not wrapped a second time by the general handler below.
                throw;
            }
            catch (Exception exception)
            {
                // Any other exception is wrapped with 417 and the text "Error", keeping the
                // original as inner exception. An OperationCanceledException thrown in the try is
                // also caught here, so cancellation reaches the caller as an ApiException.
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Anmeldung eines Benutzers am EAO System.
        /// </summary>
        /// <param name="body">Benutzer Login</param>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<TokenModel>> Login1Async(UserLoginModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same request as LoginAsync, but against the "Login1" route and with a typed result
            // instead of a quoted string.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder = new StringBuilder();
            // The route names differ only by the suffix, so "Login" and "Login1" must stay
            // distinct strings; swapping them silently calls the other endpoint.
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("Login1");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request.Content = content;
                    PrepareRequest(client, request, url);
                    // The result is returned straight from SendAsync with no quote trimming, since
                    // TokenModel is not a string.
                    return await SendAsync<TokenModel>(request, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Neuer Benutzer wird angelegt.
        /// </summary>
        /// <param name="body">Kontaktdaten</param>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> RegisterAsync(UserModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            // Sends the whole UserModel as the JSON body; only null is rejected, and field
            // contents are left for the server to judge.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("Register");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request.Content = content;
                    PrepareRequest(client, request, url);
                    // The non-generic SendAsync overload yields a MessageResponse rather than a
                    // ValueResponse, so this call returns no payload value to the caller.
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Change user data
        /// </summary>
        /// <param name="body">User</param>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> ChangeAsync(UserModelBase body, PutFileRequest file, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only the body is required; file may be null, in which case the request carries just
            // the user part.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("Change");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                // Uses PUT, unlike the POST of the registration routes, so the HTTP method must
                // match the server route when this is changed.
                using (var request = new HttpRequestMessage(HttpMethod.Put, url))
                {
                    // The Accept value is built with the constructor rather than Parse, which
                    // takes the media type without quality parameters.
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

                    // The multipart content is both assigned to the request and wrapped in its own
                    // using, so it is disposed no later than the request block that holds it.
                    using (var multipartContent = new MultipartFormDataContent())
                    {
                        // The JSON of the model goes in a form part named "user", with its own
                        // application/json content type, next to the optional file part.
                        multipartContent.Add(new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json"), "user");

                        // The null-conditional read makes a null file and a file with a null
                        // stream take the same path: no file part is added.
                        var stream = file?.InputStream;
                        if (stream != null)
                        {
                            // An empty stream is skipped instead of sending a zero-byte part, so a
                            // call with an empty file behaves like one without a file.
                            if (stream.Length > 0)
                            {
                                var fileName = file.FileName;
                                // A null, empty or whitespace-only file name falls back to "file",
                                // so the part always carries a file name.
                                if (string.IsNullOrWhiteSpace(fileName))
                                    fileName = "file";

                                // The whole stream is read into memory through ToByteArray and
                                // added as the form field "file" with the chosen file name.
                                multipartContent.Add(new ByteArrayContent(stream.ToByteArray()), "file", fileName);
                            }
                        }

                        // Assigned after all parts are added, so the request sees the final part
                        // list.
                        request.Content = multipartContent;

                        PrepareRequest(client, request, url);
                        return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Change user password
        /// </summary>
        /// <param name="body">Change Password</param>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> ChangePasswordAsync(UserChangePasswordModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same JSON PUT pattern as the other update calls. The model is passed through
            // unchanged, and null is the only case rejected before sending.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("ChangePassword");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Put, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request.Content = content;
                    PrepareRequest(client, request, url);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <param name="email">E-Mail</param>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> ForgotPasswordAsync(string email, System.Threading.CancellationToken cancellationToken = default)
        {
            // Whitespace-only input is rejected like null, still as ArgumentNullException, so "
            // " never reaches the server.
            if (string.IsNullOrWhiteSpace(email))
                throw new ArgumentNullException(nameof(email));

            var urlBuilder = new StringBuilder();
            // The '?' is appended with the route, so the single parameter that follows needs no
            // separator of its own.
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("ForgotPassword?");
            // EscapeDataString percent-encodes reserved characters, so "a+b@c" is sent as
            // "a%2Bb%40c" and a '+' is not read as a space by the server.
            urlBuilder.Append("email=" + Uri.EscapeDataString(ConvertToString(email, CultureInfo.InvariantCulture)));

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                // A POST with no content; the only data the server gets is the query string built
                // above.
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Gets the logged in contact
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<ValueResponse<ContactModel>> GetAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            // Unlike most methods here this one is not virtual, so a subclass cannot override it.
            // It takes no arguments and so has no checks before the try.
            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("Get");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url);
                    // Returns the typed ContactModel with the false flag and no post-processing,
                    // as the other typed calls do.
                    return await SendAsync<ContactModel>(request, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Uploads a user image
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<string>> UploadImageAsync(PutFileRequest file, System.Threading.CancellationToken cancellationToken = default)
        {
            // Validation happens before the URL is built, and outside the try, so a bad file
            // throws ArgumentNullException with parameter name "file" directly.
            var stream = file?.InputStream;
            // Unlike ChangeAsync, which skips a missing or empty stream, this method rejects both:
            // a null file, a null stream or a zero-length stream.
            if (stream == null || stream.Length == 0)
                throw new ArgumentNullException("file", "file is not valid");

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("UploadImage");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();

                using (var request = new HttpRequestMessage(HttpMethod.Put, url))
                {
                    // A null, empty or whitespace-only name becomes "file", matching the fallback
                    // in ChangeAsync.
                    var fileName = file.FileName;
                    if (string.IsNullOrWhiteSpace(fileName))
                        fileName = "file";

                    // The collection initializer adds one part named "file" holding the whole
                    // stream as bytes; no JSON part is sent here.
                    request.Content = new MultipartFormDataContent
                    {
                        { new ByteArrayContent(stream.ToByteArray()), "file", fileName }
                    };

                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

                    PrepareRequest(client, request, url);

                    // Like the other string results, the value comes back possibly wrapped in
                    // quotes and is trimmed below before it is returned.
                    var response = await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(response.Value))
                        response.Value = response.Value.Trim('\"');

                    return response;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Deletes an user image
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> DeleteImageAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            // Takes no arguments; the route alone selects the action, so nothing is checked before
            // the try.
            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("DeleteImage");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                // Sent as DELETE with no body, so the server can only act on the route.
                using (var request = new HttpRequestMessage(HttpMethod.Delete, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Sets the preferred mode
        /// </summary>
        /// <param name="darkMode">Preference for dark mode</param>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> SetDarkModeAsync(bool darkMode, System.Threading.CancellationToken cancellationToken = default)
        {
            var urlBuilder = new StringBuilder();
            // The '?' belongs to the route string, and the single darkMode parameter follows
            // directly.
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("SetDarkMode?");
            // The bool goes through ConvertToString with the invariant culture before escaping, so
            // its text does not depend on the current culture of the thread.
            urlBuilder.Append("darkMode=" + Uri.EscapeDataString(ConvertToString(darkMode, CultureInfo.InvariantCulture)));

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                // A PUT with no body; the setting travels only in the query string.
                using (var request = new HttpRequestMessage(HttpMethod.Put, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Checks the provided E-Mail
        /// </summary>
        /// <param name="email">E-mail address to check</param>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<string>> CheckemailAsync(string email, System.Threading.CancellationToken cancellationToken = default)
        {
            // An empty or whitespace address is refused here before any network call, as
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(email))
                throw new ArgumentNullException(nameof(email));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("Checkemail?");
            // The address is escaped the same way as in ForgotPasswordAsync, so characters such as
            // '+' and '@' arrive intact.
            urlBuilder.Append("email=" + Uri.EscapeDataString(ConvertToString(email, CultureInfo.InvariantCulture)));

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url);
                    // Returns a string result, so it follows the true-flag-and-trim pattern used
                    // by LoginAsync.
                    var response =  await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(response.Value))
                        response.Value = response.Value.Trim('\"');

                    return response;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Registers a new contact to the EAO system with thin data
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<string>> RegistrationAsync(CreateContactModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            // Takes a CreateContactModel and returns a string value, unlike RegisterAsync, which
            // takes a UserModel and returns only a MessageResponse.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("Registration");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request.Content = content;
                    PrepareRequest(client, request, url);
                    // The returned string gets the same quote trimming as the other
                    // string-returning calls.
                    var response = await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(response.Value))
                        response.Value = response.Value.Trim('\"');

                    return response;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Initialize a New User
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> InitializeUserAsync(CreateNewUserModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            // JSON POST with a MessageResponse result; only a null body is rejected locally.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("InitializeUser");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request.Content = content;
                    PrepareRequest(client, request, url);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Reset User Password
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> ResetPasswordAsync(ResetPasswordModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            // Sends the model as the JSON body and returns only a MessageResponse, so success or
            // failure is read from that response.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("ResetPassword");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    var content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request.Content = content;
                    PrepareRequest(client, request, url);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Checks if given contactId can reset his password
        /// </summary>
        /// <param name="contactId" example="D7C2BFF3-114B-4130-B808-828EFE0928E8">Contact id guid string</param>
        /// <param name="eaoGuid" example="096A19F8-5AA4-4D57-8D9A-2185534B4E0E">eao guid string</param>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<ContacUltraShortModel>> CanCreatePasswordAsync(string contactId, string eaoGuid, System.Threading.CancellationToken cancellationToken = default)
        {
            // contactId is checked before eaoGuid, so when both are missing the exception names
            // contactId.
            if (string.IsNullOrWhiteSpace(contactId))
                throw new ArgumentNullException(nameof(contactId));

            // The strings are only checked for being present; they are not parsed as GUIDs, so a
            // malformed value reaches the server.
            if (string.IsNullOrWhiteSpace(eaoGuid))
                throw new ArgumentNullException(nameof(eaoGuid));

            var urlBuilder = new StringBuilder();
            // The first parameter follows the '?' on the route, and the second is joined with '&'
            // below.
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("CanCreatePassword?");
            urlBuilder.Append("contactId=" + Uri.EscapeDataString(ConvertToString(contactId, CultureInfo.InvariantCulture)));
            // For contactId "A" and eaoGuid "B" the query becomes
            // "CanCreatePassword?contactId=A&eaoGuid=B"; each value is escaped on its own, so an
            // '&' inside a value cannot split the query.
            urlBuilder.Append("&eaoGuid=" + Uri.EscapeDataString(ConvertToString(eaoGuid, CultureInfo.InvariantCulture)));

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url);
                    // Sent as a POST with no body and a typed ContacUltraShortModel result.
                    return await SendAsync<ContacUltraShortModel>(request, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Checks if can Reset the password with given token
        /// </summary>
        /// <param name="token" example="628CAB6C-044D-492E-822A-A9D7E74B327B">Reset Password token</param>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<ContacUltraShortModel>> CheckResetPasswordAsync(string token, System.Threading.CancellationToken cancellationToken = default)
        {
            // Whitespace-only tokens are rejected before the URL is built.
            if (string.IsNullOrWhiteSpace(token))
                throw new ArgumentNullException(nameof(token));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("CheckResetPassword?");
            // The token is escaped before being placed in the query, so reserved characters in it
            // arrive unchanged.
            urlBuilder.Append("token=" + Uri.EscapeDataString(ConvertToString(token, CultureInfo.InvariantCulture)));

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url);
                    // Returns the same ContacUltraShortModel type as CanCreatePasswordAsync, using
                    // the false flag with no post-processing.
                    return await SendAsync<ContacUltraShortModel>(request, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Check if a coupon code ist valid
        /// </summary>
        /// <param name="couponCode" example="DO20PROZ">Coupon code</param>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<EACouponModel>> CheckCouponCodeAsync(string couponCode, System.Threading.CancellationToken cancellationToken = default)
        {
            // A missing or blank code is refused locally as ArgumentNullException and is never
            // sent.
            if (string.IsNullOrWhiteSpace(couponCode))
                throw new ArgumentNullException(nameof(couponCode));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("CheckCouponCode?");
            // The code is escaped like the other query values, so spaces or symbols in user input
            // stay inside the parameter.
            urlBuilder.Append("couponCode=" + Uri.EscapeDataString(ConvertToString(couponCode, CultureInfo.InvariantCulture)));

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                // One of the two GET calls with a query string; the others here that send query
                // parameters use POST, PUT or DELETE.
                using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url);
                    return await SendAsync<EACouponModel>(request, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Checks if c Contact can registered at EAO service
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> ContactCanRegisteredAsync(string email, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same email check as the other email routes: null, empty and whitespace-only all
            // throw before any request.
            if (string.IsNullOrWhiteSpace(email))
                throw new ArgumentNullException(nameof(email));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("ContactCanRegistered?");
            // The email goes only in the query string; no request body is set for this POST.
            urlBuilder.Append("email=" + Uri.EscapeDataString(ConvertToString(email, CultureInfo.InvariantCulture)));

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Removes a connected api access
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> RemoveConnectedApiAccessAsync(string connectedAPIId, System.Threading.CancellationToken cancellationToken = default)
        {
            // The id is only checked for being present, not for format.
            if (string.IsNullOrWhiteSpace(connectedAPIId))
                throw new ArgumentNullException(nameof(connectedAPIId));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("RemoveConnectedApiAccess?");
            // The id is escaped into the single query parameter after the '?' on the route.
            urlBuilder.Append("connectedAPIId=" + Uri.EscapeDataString(ConvertToString(connectedAPIId, CultureInfo.InvariantCulture)));

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                // DELETE with the target chosen only by the query parameter.
                using (var request = new HttpRequestMessage(HttpMethod.Delete, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Returns all connected apis which the logged in user allows to request his data
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<ValueResponse<IEnumerable<DPConnectedAPIAllowedModel>>> GetAllConnectedApisAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            // Not virtual, like GetAsync, and takes no arguments, so the request is built straight
            // away.
            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("GetAllConnectedApis");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client, request, url);
                    // Deserialized as an enumerable of models; whether an empty list arrives as
                    // empty or null depends on SendAsync and the server response.
                    return await SendAsync<IEnumerable<DPConnectedAPIAllowedModel>>(request, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Changes if a connected api is allowed to get contact informations
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> SetConnectedApiAllowedAsync(DPConnectedAPICahngeAllowedModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            // A null model is rejected before the URL is built, so no request is made for it.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("SetConnectedApiAllowed");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Put, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    // The change model is sent as JSON in a PUT body.
                    var content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request.Content = content;
                    PrepareRequest(client, request, url);
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }

        /// <summary>
        /// Changes Analytics User Settings.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="MivoLia.Models.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> ChangeAnalyticsSettingsAsync(AnalyticsSettings body, System.Threading.CancellationToken cancellationToken = default)
        {
            // A null settings object is rejected locally instead of being serialized and sent.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            var urlBuilder = new StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL).Append("ChangeAnalyticsSettings");

            var client = CurrentHttpClient;
            try
            {
                var url = urlBuilder.ToString();
                using (var request = new HttpRequestMessage(HttpMethod.Put, url))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    // Serialized with the same JsonHelper as every other JSON body here, so the
                    // JSON settings match across all calls.
                    var content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
                    request.Content = content;
                    PrepareRequest(client, request, url);
                    // Returns a MessageResponse, like the other update calls in this class.
                    return await SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
            }
        }
    }
}
