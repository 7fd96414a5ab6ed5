using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using MivoLia.Models;

namespace MivoLia
{
    /// <summary>
    /// Base of the typed clients: holds the service URL, the HttpClient and the user's JWT, adds
    /// the bearer token to each request and turns each response into a MessageResponse or
    /// ValueResponse.
    /// </summary>
    public abstract class Client
    {
        private string m_JwtToken;

        protected Client(Client source) : this(source.BaseUrl, source.CurrentHttpClient, source.m_JwtToken)
        {
        }

        protected Client(string baseUrl, HttpClient httpClient, string jwtToken)
        {
            BaseUrl = baseUrl;
            CurrentHttpClient = httpClient;
            m_JwtToken = jwtToken;
        }

        protected Client(string baseUrl, string jwtToken) : this(baseUrl, new HttpClient(), jwtToken)
        {
        }

        public string BaseUrl { get; }

        public HttpClient CurrentHttpClient { get; }

        public void SetJwtToken(string jwtToken)
        {
            m_JwtToken = jwtToken;
        }

        protected virtual void PrepareRequest(HttpClient client, HttpRequestMessage request, string url)
        {
            if (!string.IsNullOrEmpty(m_JwtToken))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", m_JwtToken);
        }

        /// <summary>
        /// Sends the request; a success gives the status and the body as Message, any other status
        /// raises ApiException with the status and the body.
        /// </summary>
        protected async Task<MessageResponse> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            using var response = await CurrentHttpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            var body = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                throw CreateException(response, body);
            return new MessageResponse { HttpStatusCode = response.StatusCode, Message = string.IsNullOrEmpty(body) ? response.ReasonPhrase : body };
        }

        /// <summary>
        /// Sends the request and reads the body as T: the raw text for string, a detached stream for
        /// Stream, else JSON through JsonHelper. A failed status raises ApiException, unless
        /// returnNullIfNotSuccessStatusCode is set (then Value stays null), which ensureSuccess
        /// overrides.
        /// </summary>
        protected async Task<ValueResponse<T>> SendAsync<T>(HttpRequestMessage request, CancellationToken cancellationToken, bool returnNullIfNotSuccessStatusCode = false, bool ensureSuccess = false)
        {
            using var response = await CurrentHttpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            var result = new ValueResponse<T> { HttpStatusCode = response.StatusCode, Message = response.ReasonPhrase };
            if (!response.IsSuccessStatusCode)
            {
                var error = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                if (returnNullIfNotSuccessStatusCode && !ensureSuccess)
                {
                    result.Message = string.IsNullOrEmpty(error) ? response.ReasonPhrase : error;
                    return result;
                }
                throw CreateException(response, error);
            }
            if (typeof(T) == typeof(Stream))
            {
                var stream = new MemoryStream();
                await response.Content.CopyToAsync(stream, cancellationToken).ConfigureAwait(false);
                stream.Position = 0;
                result.Value = (T)(object)stream;
            }
            else if (typeof(T) == typeof(string))
                result.Value = (T)(object)await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            else
                result.Value = await JsonHelper.Deserialize<T>(response).ConfigureAwait(false);
            return result;
        }

        private static ApiException CreateException(HttpResponseMessage response, string body)
        {
            return new ApiException("The HTTP status code of the response was not expected (" + (int)response.StatusCode + ").", (int)response.StatusCode, body, null, null);
        }

        /// <summary>
        /// Query-string form of a value: null gives "", an enum its EnumMember value (else its
        /// name), a bool lower case, anything else Convert.ToString in the given culture.
        /// </summary>
        protected string ConvertToString(object value, CultureInfo cultureInfo)
        {
            if (value == null)
                return "";
            if (value is Enum)
            {
                // An alias member (same value, no EnumMember) gives the wire value of the member it
                // stands for.
                foreach (var field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var member = field.GetCustomAttribute<EnumMemberAttribute>();
                    if (member != null && Equals(field.GetValue(null), value))
                        return member.Value;
                }
                var name = Enum.GetName(value.GetType(), value);
                if (name != null)
                    return name;
            }
            if (value is bool b)
                return b ? "true" : "false";
            return Convert.ToString(value, cultureInfo) ?? "";
        }
    }
}
