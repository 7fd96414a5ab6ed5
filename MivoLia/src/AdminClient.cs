/*
 * Wraps the server's administrative HTTP endpoints under /api/Admin/ as async methods on a Client
 * subclass. Each method follows the same path: build the URL from BaseUrl, the shared APIURL
 * prefix and an endpoint name plus any escaped query value, create an HttpRequestMessage, hand it
 * with CurrentHttpClient to PrepareRequest, then await SendAsync for the result. Commands go out
 * as POST with an empty JSON body; status checks and reads go out as GET. The class declares no
 * fields beyond a constant, so the client itself imposes no call order. Any failure other than
 * ApiException reaches the caller as an ApiException with code 417 that wraps the original.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using MivoLia.Models;

namespace MivoLia
{
    /// <summary>
    /// Adds the admin endpoints to Client, reusing the base's BaseUrl, CurrentHttpClient,
    /// PrepareRequest, SendAsync and ConvertToString rather than holding connection state of its
    /// own.
    /// </summary>
    public class AdminClient : Client
    {
        /// <summary>
        /// Builds an admin client from an existing Client by passing it to the base constructor, so
        /// a configured client can be reused without supplying the URL or token again.
        /// </summary>
        public AdminClient(Client source) : base(source)
        {
        }

        /// <summary>
        /// Forwards an explicit HttpClient, the base URL and an optional JWT (null by default) to
        /// the matching base constructor.
        /// </summary>
        public AdminClient(string baseUrl, HttpClient httpClient, string jwtToken = null)
            : base(baseUrl, httpClient, jwtToken)
        {
        }

        /// <summary>
        /// Same as the overload above but without an HttpClient, leaving it to the base constructor
        /// to obtain one.
        /// </summary>
        public AdminClient(string baseUrl, string jwtToken = null)
            : base(baseUrl, jwtToken)
        {
        }

        /// <summary>
        /// Path prefix shared by every endpoint. It starts and ends with '/', so appending it to a
        /// BaseUrl stripped of trailing slashes gives exactly one separator on each side. For
        /// example, a BaseUrl of "srv/" becomes "srv" + "/api/Admin/" + "HealthCheck".
        /// </summary>
        private const string APIURL = "/api/Admin/" ;

        /// <exception cref="ApiException">A server side error occurred.</exception>
        public async Task<MessageResponse> HealthCheckAsync(CancellationToken cancellationToken = default)
        {
            // URL assembly: a null BaseUrl gives an empty prefix, which leaves the relative path
            // "/api/Admin/HealthCheck". TrimEnd removes every trailing slash, so "srv//" also
            // becomes "srv".
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "HealthCheck");

            // Read once into a local so that this same HttpClient instance is what PrepareRequest
            // receives for this request.
            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                // Declared with using, so the request is disposed when the method exits, after
                // SendAsync has completed or thrown.
                using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("text/plain"));

                // Runs after the Accept header is set and before sending, so whatever it changes
                // on the request is in place when SendAsync sends it.
                PrepareRequest(client_, request_, url_);

                // The untyped SendAsync overload yields a MessageResponse. ConfigureAwait(false)
                // keeps the continuation from resuming on the caller's synchronization context.
                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                // Every failure that is not an ApiException is rethrown as an ApiException with
                // status 417, kind "Error", a null fourth argument and the original as inner
                // exception. This includes an OperationCanceledException raised for a cancelled
                // token, so callers need only catch ApiException.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }
        /// <summary>
        /// Command endpoint, sent as POST with an empty body. By endpoint name, its GET counterpart
        /// is CheckrescanusedbonlyAsync.
        /// </summary>
        public async Task<MessageResponse> RescanusedbonlyAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "Rescanusedbonly");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Post, url_);
                request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The body is an empty string with content type application/json, and the UTF-8
                // encoding adds charset=utf-8 to the Content-Type header. No parameters travel in
                // the body.
                request_.Content = new StringContent(string.Empty, Encoding.UTF8, "application/json");

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                // Same wrapping as every method here: ApiException passes through, and anything
                // else becomes an ApiException with code 417.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// GET status read whose path segment "checkrescanusedbonly" is sent in lower case, exactly
        /// as written, unlike the POST route "Rescanusedbonly".
        /// </summary>
        public async Task<MessageResponse> CheckrescanusedbonlyAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "checkrescanusedbonly");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("text/plain"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Parameterless GET with Accept text/plain, returning the untyped MessageResponse like the
        /// other checks.
        /// </summary>
        public async Task<MessageResponse> Checkscanld3Async(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "checkscanld3");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("text/plain"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// POST command whose path keeps the spelling "startsynchonizesf", while its GET check uses
        /// "checksynchronizesf". Each string is sent as written, so editing one does not change the
        /// other route.
        /// </summary>
        public async Task<MessageResponse> StartsynchonizesfAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "startsynchonizesf");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Post, url_);
                request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request_.Content = new StringContent(string.Empty, Encoding.UTF8, "application/json");

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// GET check paired by name with StartsynchonizesfAsync; it sends no body and asks for
        /// text/plain.
        /// </summary>
        public async Task<MessageResponse> ChecksynchronizesfAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "checksynchronizesf");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("text/plain"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// POST command with an empty body. UndoPrepareShutdownAsync posts to a separate endpoint,
        /// and CheckPrepareShutdownAsync reads back a number rather than a message.
        /// </summary>
        public async Task<MessageResponse> PrepareShutdownAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "PrepareShutdown");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Post, url_);
                request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request_.Content = new StringContent(string.Empty, Encoding.UTF8, "application/json");

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Built the same way as PrepareShutdownAsync; only the path segment "UndoPrepareShutdown"
        /// differs.
        /// </summary>
        public async Task<MessageResponse> UndoPrepareShutdownAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "UndoPrepareShutdown");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Post, url_);
                request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request_.Content = new StringContent(string.Empty, Encoding.UTF8, "application/json");

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Unlike the other checks, this one calls the generic SendAsync&lt;double&gt; with false
        /// as its third argument and returns a ValueResponse&lt;double&gt; instead of a
        /// MessageResponse.
        /// </summary>
        public async Task<ValueResponse<double>> CheckPrepareShutdownAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "CheckPrepareShutdown");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("text/plain"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync<double>(request_, cancellationToken, false).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// POST command spelled "StartSynchonizeDB" in the path, paired by name with
        /// CheckSynchronizeDBAsync, which uses "CheckSynchronizeDB".
        /// </summary>
        public async Task<MessageResponse> StartSynchonizeDBAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "StartSynchonizeDB");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Post, url_);
                request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request_.Content = new StringContent(string.Empty, Encoding.UTF8, "application/json");

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// GET check in PascalCase, whereas the similar check for the other synchronisation uses
        /// the lower-case "checksynchronizesf"; both strings are sent exactly as written.
        /// </summary>
        public async Task<MessageResponse> CheckSynchronizeDBAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "CheckSynchronizeDB");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("text/plain"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Parameterless GET returning a MessageResponse, built like the other checks.
        /// </summary>
        public async Task<MessageResponse> CheckReadOnlyAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "CheckReadOnly");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("text/plain"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// The only check that takes a parameter: the Guid travels in the query string as
        /// poolSpecificationId.
        /// </summary>
        public async Task<MessageResponse> CheckUpdatePoolRunningAsync(Guid poolSpecificationId, CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            // The path ends in '?', so the next Append starts the query string directly with no
            // separator of its own.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "CheckUpdatePoolRunning?");
            // ConvertToString with the invariant culture turns the Guid into text, and
            // EscapeDataString then percent-encodes the result, so characters such as '&' or '='
            // cannot split the query.
            urlBuilder_.Append("poolSpecificationId=").Append(System.Uri.EscapeDataString(ConvertToString(poolSpecificationId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("text/plain"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// POST with an empty JSON body, the same shape as the other commands, returning a
        /// MessageResponse.
        /// </summary>
        public async Task<MessageResponse> RefreshFrontEndAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "RefreshFrontEnd");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Post, url_);
                request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request_.Content = new StringContent(string.Empty, Encoding.UTF8, "application/json");

                PrepareRequest(client_, request_, url_);

                return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// GET whose result is read as IEnumerable&lt;string&gt; through SendAsync&lt;T&gt; with a
        /// false flag, even though the request still advertises Accept text/plain.
        /// </summary>
        public async Task<ValueResponse<IEnumerable<string>>> GetErrorLogsAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "GetErrorLogs");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("text/plain"));

                PrepareRequest(client_, request_, url_);

                return await SendAsync<IEnumerable<string>>(request_, cancellationToken, false).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Requests a download token for the provided file name.
        /// </summary>
        /// <param name="fileName">Name of the file to download</param>
        /// <returns>Download token.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async Task<ValueResponse<DtoDownloadToken>> PrepareFileDownloadAsync(string fileName, CancellationToken cancellationToken = default)
        {
            // IsNullOrWhiteSpace rejects null, "" and "   " alike, each with
            // ArgumentNullException. The check sits outside the try, so this exception reaches the
            // caller as is rather than wrapped as ApiException 417.
            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentNullException(nameof(fileName));

            var urlBuilder_ = new System.Text.StringBuilder();
            // The endpoint segment ends in '?', so the fileName pair below forms the whole query
            // string.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "PrepareFileDownload?");
            // The file name is escaped, so "a b.log" is sent as a%20b.log, and a '/' becomes %2F
            // instead of adding a path segment.
            urlBuilder_.Append("fileName=").Append(System.Uri.EscapeDataString(ConvertToString(fileName, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request = new HttpRequestMessage(HttpMethod.Get, url_);
                // Accept is application/json here because the result is a DtoDownloadToken object,
                // while the parameterless checks ask for text/plain.
                request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request, url_);

                // The token type is the type argument, and false is the third argument, as for
                // every non-string typed result in this class.
                return await SendAsync<DtoDownloadToken>(request, cancellationToken, false).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Retrieves a file (or folder content) by the provided DownloadToken.
        /// </summary>
        /// <param name="accessId">Download token value</param>
        /// <returns>File (or a .zip flle with folder content).</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async Task<ValueResponse<System.IO.Stream>> DownloadFileAsync(string accessId, CancellationToken cancellationToken = default)
        {
            // Same guard as for fileName: a blank token fails with ArgumentNullException before
            // any URL is built, outside the ApiException wrapping.
            if (string.IsNullOrWhiteSpace(accessId))
                throw new ArgumentNullException(nameof(accessId));

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "DownloadFile?");
            // The token value goes in as accessId and is escaped like any other query value.
            urlBuilder_.Append("accessId=").Append(System.Uri.EscapeDataString(ConvertToString(accessId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                // No Accept header is added here, unlike the JSON and text/plain requests
                // elsewhere in the class.
                using var request = new HttpRequestMessage(HttpMethod.Get, url_);
                PrepareRequest(client_, request, url_);

                // The result is typed as Stream with a false flag. The request object itself is
                // disposed when this method returns.
                return await SendAsync<Stream>(request, cancellationToken, false).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Text counterpart of GetLogFileAsync: it uses the same fileName guard and escaping but
        /// hits GetLogFileText and reads the body as a string.
        /// </summary>
        public virtual async Task<ValueResponse<string>> GetLogFileTextAsync(string fileName, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentNullException(nameof(fileName));

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "GetLogFileText?");
            urlBuilder_.Append("fileName=").Append(System.Uri.EscapeDataString(ConvertToString(fileName, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request = new HttpRequestMessage(HttpMethod.Get, url_);
                PrepareRequest(client_, request, url_);

                // Every string-typed call in this class (this one, GetStatsAsync and
                // GetCurrentPoolSignatureAsync) passes true as the third SendAsync argument. The
                // double, list, token and stream calls pass false.
                return await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Stream variant of GetLogFileTextAsync: it hits GetLogFile with the same escaped fileName
        /// and sends no Accept header.
        /// </summary>
        public virtual async Task<ValueResponse<System.IO.Stream>> GetLogFileAsync(string fileName, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentNullException(nameof(fileName));

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "GetLogFile?");
            // Same escaping as in the other file-name methods, so a name with spaces or slashes
            // stays a single query value.
            urlBuilder_.Append("fileName=").Append(System.Uri.EscapeDataString(ConvertToString(fileName, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request = new HttpRequestMessage(HttpMethod.Get, url_);
                PrepareRequest(client_, request, url_);

                return await SendAsync<Stream>(request, cancellationToken, false).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Parameterless GET read as a string with the true flag; as with the log and download
        /// reads, no Accept header is set.
        /// </summary>
        public virtual async Task<ValueResponse<string>> GetStatsAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "GetStats");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request = new HttpRequestMessage(HttpMethod.Get, url_);
                PrepareRequest(client_, request, url_);

                // Uses the string overload in the same way as GetLogFileTextAsync; only the path
                // and the lack of a query string differ.
                return await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Same shape as GetStatsAsync; only the endpoint name "GetCurrentPoolSignature" differs.
        /// </summary>
        public virtual async Task<ValueResponse<string>> GetCurrentPoolSignatureAsync(CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(AdminClient.APIURL + "GetCurrentPoolSignature");

            var client_ = CurrentHttpClient;

            try
            {
                var url_ = urlBuilder_.ToString();
                using var request = new HttpRequestMessage(HttpMethod.Get, url_);
                PrepareRequest(client_, request, url_);

                return await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // pass along ApiException as-is
                throw;
            }
            catch (Exception ex)
            {
                // With no argument checks before the try, every exception this method produces
                // either passes through as ApiException or is wrapped with code 417.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }
    }

}
