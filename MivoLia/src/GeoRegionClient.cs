/*
 * Wraps a set of GET endpoints under /api/GeoRegion/ as typed async calls on top of the Client
 * base class. Each method checks its string arguments, builds a URL from BaseUrl plus a fixed path
 * and escaped query values, and asks for JSON. It then lets PrepareRequest adjust the request and
 * hands it to the inherited SendAsync, which returns a ValueResponse of the expected model type.
 * The class keeps no state of its own beyond what the base holds, such as BaseUrl and
 * CurrentHttpClient, so the methods need no call order. Errors while building or sending a request
 * reach the caller as ApiException, while argument checks throw before that wrapping.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using MivoLia.Models;
using Newtonsoft.Json;

namespace MivoLia
{
    public class GeoRegionClient : Client
    {
        private const string APIURL = "/api/GeoRegion/";
        
        /// <summary>
        /// All three constructors only forward to the matching base constructors, so which
        /// HttpClient, base URL and token a call uses is decided there.
        /// </summary>
        public GeoRegionClient(Client source)
            : base(source)
        {
        }

        public GeoRegionClient(string baseUrl, HttpClient httpClient, string jwtToken)
            : base(baseUrl, httpClient, jwtToken)
        {
        }

        public GeoRegionClient(string baseUrl, string jwtToken)
            : base(baseUrl, jwtToken)
        {
        }

        /// <summary>
        /// Shows the pattern every method here follows: the URL is built outside the try, the
        /// request is built and sent inside it, and each failure path ends in an ApiException.
        /// </summary>
        public async Task<ValueResponse<GeoData>> GetGeoDataAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var urlBuilder_ = new StringBuilder();
            // TrimEnd strips any trailing slashes so the fixed path, which starts with '/', never
            // yields a doubled slash; a base of "host//" becomes "host/api/GeoRegion/GetGeoData".
            // A null BaseUrl leaves only the relative path.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/GeoRegion/GetGeoData");

            // Captured once before the try so the request is prepared against a single client
            // instance for the whole call.
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // The return happens inside this using block, so the request is disposed only
                // after the awaited SendAsync result has been produced.
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // Runs after the Accept header is set and before sending, so anything
                    // PrepareRequest adds to or changes on the request goes out with it.
                    PrepareRequest(client_, request_, url_);
                    return await SendAsync<GeoData>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception ex)
            {
                // Reached for anything thrown inside the try that is not already an ApiException,
                // including exceptions from PrepareRequest or SendAsync, and keeps the original as
                // the inner exception. The ApiException clause above must stay first, or
                // ApiExceptions would be wrapped a second time.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        public async Task<ValueResponse<ICollection<GeoRegionBase>>> GetContinentsAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/GeoRegion/GetContinents");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);
                    return await SendAsync<ICollection<GeoRegionBase>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        public async Task<ValueResponse<ICollection<GeoRegionBase>>> GetCountriesAsync(string continentCode, CancellationToken cancellationToken = default(CancellationToken))
        {
            // IsNullOrWhiteSpace means an empty or blank code such as "  " also throws
            // ArgumentNullException. The check sits before the try, so the exception reaches the
            // caller unwrapped.
            if (string.IsNullOrWhiteSpace(continentCode))
                throw new ArgumentNullException("continentCode");

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/GeoRegion/GetCountries?");
            // Uri.EscapeDataString escapes the value, so a code like "a b&c" is sent as a%20b%26c
            // and cannot add extra query parameters.
            urlBuilder_.Append("continentCode=" + Uri.EscapeDataString(ConvertToString(continentCode, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);
                    return await SendAsync<ICollection<GeoRegionBase>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        public async Task<ValueResponse<ICollection<State>>> GetStatesAsync(string geoRegions, string countryCode, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Both arguments must be non-blank. geoRegions is checked first, so when both are
            // blank the exception names geoRegions.
            if (string.IsNullOrWhiteSpace(geoRegions))
                throw new ArgumentNullException("geoRegions");

            if (string.IsNullOrWhiteSpace(countryCode))
                throw new ArgumentNullException("countryCode");
                
            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/GeoRegion/GetStates?");
            // The geoRegions argument is sent under the continentCode key, and countryCode follows
            // after '&', giving GetStates?continentCode=X&countryCode=Y.
            urlBuilder_.Append("continentCode=" + Uri.EscapeDataString(ConvertToString(geoRegions, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append("&countryCode=" + Uri.EscapeDataString(ConvertToString(countryCode, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);
                    return await SendAsync<ICollection<State>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Same request shape as GetContinentsAsync, with no query string and therefore no argument
        /// checks.
        /// </summary>
        public async Task<ValueResponse<ICollection<GeoRegionBase>>> GetAllCountriesAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/GeoRegion/GetAllCountries");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);
                    return await SendAsync<ICollection<GeoRegionBase>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Builds the same request as GetSingleGeoRegionsForCodeAsync below, with the escaped
        /// geoRegions value sent under a key of the same name. Only the path segment differs.
        /// </summary>
        public async Task<ValueResponse<ICollection<GeoRegionBase>>> GetAllGeoRegionsForCodeAsync(string geoRegions, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(geoRegions))
                throw new ArgumentNullException("geoRegions");

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/GeoRegion/GetAllGeoRegionsForCode?");
            urlBuilder_.Append("geoRegions=" + Uri.EscapeDataString(ConvertToString(geoRegions, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);
                    return await SendAsync<ICollection<GeoRegionBase>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Matches GetAllGeoRegionsForCodeAsync in argument handling and result type, so any
        /// difference between the two results comes from the endpoint the request is sent to.
        /// </summary>
        public async Task<ValueResponse<ICollection<GeoRegionBase>>> GetSingleGeoRegionsForCodeAsync(string geoRegions, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(geoRegions))
                throw new ArgumentNullException("geoRegions");

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/GeoRegion/GetSingleGeoRegionsForCode?");
            urlBuilder_.Append("geoRegions=" + Uri.EscapeDataString(ConvertToString(geoRegions, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);
                    return await SendAsync<ICollection<GeoRegionBase>>(request_, cancellationToken, false).ConfigureAwait(false);
                }
            }
            catch (ApiException) { throw; }
            catch (Exception ex)
            {
                // A cancellation exception thrown during the send is not an ApiException, so it is
                // also wrapped here. Callers looking for OperationCanceledException have to
                // inspect the inner exception.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }
    }
}
