/*
 * Exposes a single GET call that lists the supported standards, using the same Client base, URL
 * joining and error wrapping as the selections client.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using MivoLia.Models;
using System.Net.Http;
using System.Threading.Tasks;

namespace MivoLia
{
    public class StandardsClient : Client
    {
        /// <summary>
        /// Unlike the lower-case selections prefix, this one starts with a capital S, and the path
        /// is sent exactly as written.
        /// </summary>
        private const string APIURL = "/api/Standards/";

        public StandardsClient(Client source) : base(source)
        {
        }

        public StandardsClient(string baseUrl, HttpClient httpClient, string jwtToken) : base(baseUrl, httpClient, jwtToken)
        {
        }

        public StandardsClient(string baseUrl, string jwtToken)
            : base(baseUrl, jwtToken)
        {
        }

        /// <summary>
        /// Get what standards are supported
        /// </summary>
        public async System.Threading.Tasks.Task<ValueResponse<ICollection<EAStandardModel>>> GetAllStandardsAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var urlBuilder_ = new System.Text.StringBuilder();

            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("GetAllStandards");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // A GET with no content, so there is no body to default, serialize or dispose.
                using (var request_ = new HttpRequestMessage(HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, url_);
                    return await this.SendAsync<ICollection<EAStandardModel>>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                // An ApiException passes through unchanged; any other error becomes a new
                // ApiException with status 417.
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

    }
}
