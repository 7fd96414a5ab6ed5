using MivoLia.Global;
using MivoLia.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

#pragma warning disable 108
#pragma warning disable 114
#pragma warning disable 472
#pragma warning disable 1573
#pragma warning disable 1591

// ReSharper disable InconsistentNaming

// ReSharper disable InconsistentNaming

namespace MivoLia
{
    /// <summary>
    /// This client builds the URLs for the "/api/Contract/" endpoints and sends the requests
    /// through the base Client's PrepareRequest and SendAsync. Every method follows the same
    /// pattern: check the arguments, build the URL, build the request, prepare it, then send it. An
    /// ApiException is passed through unchanged, and any other exception is wrapped into an
    /// ApiException with status 417 and the original exception as its inner exception.
    /// </summary>
    public class EAContractClient : Client
    {
        #region Constants
        /// <summary>
        /// Every route in this class is this prefix followed by the action name. The leading slash
        /// is why BaseUrl is trimmed before the two are joined.
        /// </summary>
        private const string APIURL = "/api/Contract/";

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="source">source client</param>
        public EAContractClient(Client source) : base(source)
        {
        }

        /// <summary>
        /// Conrstructor
        /// <param name="baseUrl">API Base URL</param>
        /// <param name="httpClient"> HTTP client</param>
        ///  <param name="jwtToken">JWT Token</param>
        /// </summary>
        public EAContractClient(string baseUrl, HttpClient httpClient, string jwtToken) : base(baseUrl, httpClient, jwtToken)
        {
        }

        /// <summary>
        /// Conrstructor
        /// <param name="baseUrl">API Base URL</param>
        /// <param name="jwtToken">JWT Token</param>
        /// </summary>
        public EAContractClient(string baseUrl, string jwtToken) : base(baseUrl, jwtToken)
        {
        }

        #endregion

        /// <summary>
        /// Get Async
        /// </summary>
        /// <remarks>
        /// Gets the contract
        /// </remarks>
        /// <param name="contractId"> contract id</param>
        /// <returns> Contract</returns>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> contractId param cannot be null.</exception>
        public async System.Threading.Tasks.Task<ValueResponse<EAContractModel>> GetAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Empty and whitespace-only ids are rejected as well as null. The check runs before
            // the try block, so the ArgumentNullException reaches the caller as it is and is not
            // wrapped into an ApiException.
            if (string.IsNullOrWhiteSpace(contractId)) throw new ArgumentNullException(nameof(contractId));

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}Get?");
            // The id is escaped as one query value, so reserved characters cannot split or end the
            // query. For example, "a b&c" is sent as "a%20b%26c".
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;
            var url = uriBuilder_.ToString();
            try
            {
                // The request is disposed when the method returns, after SendAsync has been
                // awaited. Nothing from the request may be used after that.
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                // PrepareRequest runs after the method, URL, Accept header and content are set, so
                // it sees the finished request just before sending.
                PrepareRequest(client_, request_, url);
                return await SendAsync<EAContractModel>(request_, cancellationToken, false)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

}

        /// <summary>
        /// GetAll Async
        /// </summary>
        /// <summary>
        ///Get contractes
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <returns>List of EAContract</returns>
        public async System.Threading.Tasks.Task<ValueResponse<System.Collections.Generic.ICollection<EAContractModel>>> GetAllAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var uriBuilder_ = new System.Text.StringBuilder();
            // There is no query string here. The URL ends at the action name, so no "?" is
            // appended.
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}GetAll");

            var client = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                // Any exception other than ApiException raised while sending, including one caused
                // by the cancellation token, reaches the caller as an ApiException with status
                // 417. The original exception is kept as the inner exception.
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                PrepareRequest(client, request_, url);

                return await SendAsync<System.Collections.Generic.ICollection<EAContractModel>>(request_, cancellationToken, false)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }





        /// <summary>
        /// GetAllAssignedContacts Async
        /// </summary>
        /// <summary>
        /// Gets all assigned contacts of the given contract
        /// </summary>
        /// <returns>All assigned contacts of the given contract</returns>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> contractId param cannot be null.</exception>
        public async System.Threading.Tasks.Task<ValueResponse<System.Collections.Generic.ICollection<ContractAssignedContactModel>>> GetAllAssignedContactsAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            // verify if the given id is null or empty, if so throw an exception.
            if (string.IsNullOrWhiteSpace(contractId)) throw new ArgumentNullException(nameof(contractId));

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}GetAllAssignedContacts?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync<System.Collections.Generic.ICollection<ContractAssignedContactModel>>(request_, cancellationToken, false)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }

        /// <summary>
        /// UploadImage Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> contractId param cannot be null.</exception>
        public async System.Threading.Tasks.Task<ValueResponse<string>> UploadImageAsync(string contractId, PutFileRequest file, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            // verify if the given id is null or empty, if so throw an exception.
            if (string.IsNullOrWhiteSpace(contractId)) throw new ArgumentNullException(nameof(contractId));
            // The file must be present and have a stream of at least one byte. Reading Length
            // needs a seekable stream, and any exception from that read happens before the try
            // block, so it is not wrapped into an ApiException.
            if (file == null || file.InputStream == null || file.InputStream.Length < 1) throw new ArgumentNullException(nameof(file), $"{nameof(file)} is not valid. {nameof(file.InputStream)} is null or empty.");

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}UploadImage?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url);

                string filename = file.FileName;
                // A blank file name falls back to "file" so the multipart part always carries a
                // file name.
                if (string.IsNullOrWhiteSpace(filename)) filename = "file";

                // The whole stream is read into a byte array and sent as a single form part named
                // "file". Memory use therefore grows with the file size.
                request_.Content = new MultipartFormDataContent() { { new ByteArrayContent(file.InputStream.ToByteArray()), "file", filename } };
                // Unlike the other calls, this one asks for a multipart/form-data response.
                request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

                PrepareRequest(client_, request_, url);

                // The string result goes through the generic SendAsync with true as its last
                // argument, while the model reads pass false.
                var retVal = await SendAsync<string>(request_, cancellationToken, true)
                                                            .ConfigureAwait(false);
                // The server's string reply may come back still wrapped in JSON quotes, so the
                // surrounding quotes are removed. For example, "\"abc\"" becomes "abc". A null
                // value is left as it is.
                if (retVal.Value != null) retVal.Value = retVal.Value.Trim('"');

                return retVal;
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// DeleteImage Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> contractId param cannot be null.</exception>
        public async System.Threading.Tasks.Task<MessageResponse> DeleteImageAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            // verify if the given id is null or empty, if so throw an exception.
            if (string.IsNullOrWhiteSpace(contractId)) throw new ArgumentNullException(nameof(contractId));

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}DeleteImage?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                // This DELETE carries no body. The contract is identified only by the query
                // string.
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                                     .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// AddAssignedContact Async
        /// </summary>
        /// <summary>
        /// Adds a contact to the given contract
        /// </summary>
        ///  
        /// <param name="body">Used for creating new assigned contact objects. </param>
        /// 
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> body param cannot be null.</exception>
        public async System.Threading.Tasks.Task<ValueResponse<string>> AddAssignedContactAsync(ContractAssignedContactNewMode body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            // Only null is checked here. The fields of the body go to the server without
            // validation.
            if (body == null) throw new ArgumentNullException(nameof(body));

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}AddAssignedContact");

            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                // The body is serialized with JsonHelper and sent as UTF-8 JSON. The server reads
                // every field from this payload, since the URL carries no query string.
                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url);

                var retVal = await SendAsync<string>(request_, cancellationToken, true)
                                                            .ConfigureAwait(false);
                // Surrounding JSON quotes are removed from the returned string in the same way as
                // in UploadImageAsync.
                if (retVal.Value != null) retVal.Value = retVal.Value.Trim('"');
                return retVal;
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// RemoveAssignedContact Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> contractId param cannot be null.</exception>
        public async System.Threading.Tasks.Task<MessageResponse> RemoveAssignedContactAsync(string contractId, string contactId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            // verify if the given id is null or empty, if so throw an exception.
            if (string.IsNullOrWhiteSpace(contractId)) throw new ArgumentNullException(nameof(contractId));
            // Both ids are required. Either one being blank throws before any request is built.
            if (string.IsNullOrWhiteSpace(contactId)) throw new ArgumentNullException(nameof(contactId));

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}RemoveAssignedContact?");
            // "&" separates the two parameters. Each value is escaped on its own, so a "&" inside
            // an id cannot add a parameter.
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture))).Append("&");
            uriBuilder_.Append("contactId=").Append(Uri.EscapeDataString(ConvertToString(contactId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                                     .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// UpdateAssignedContact Async
        /// </summary>
        /// <param name="body">Used for updating assigned contact objects. </param>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> body param cannot be null.</exception>
        public async System.Threading.Tasks.Task<ValueResponse<string>> UpdateAssignedContactAsync(ContractAssignedContactModelBase body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            if (body == null) throw new ArgumentNullException(nameof(body));

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}UpdateAssignedContact");

            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url);

                var retVal = await SendAsync<string>(request_, cancellationToken, true)
                                                            .ConfigureAwait(false);

                // Surrounding JSON quotes are removed from the returned string in the same way as
                // in UploadImageAsync.
                if (retVal.Value != null) retVal.Value = retVal.Value.Trim('"');
                return retVal;
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// ChangeTitle Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> body param cannot be null.</exception>
        public async System.Threading.Tasks.Task<MessageResponse> ChangeTitleAsync(NewTitleModel body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            if (body == null) throw new ArgumentNullException(nameof(body));

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}ChangeTitle");

            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                // Like the other untyped calls, the title change returns only a MessageResponse
                // and no value.
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                                     .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }



        /// <summary>
        /// GetDutyCsv Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> contractId param cannot be null.</exception>
        public async System.Threading.Tasks.Task<ValueResponse<Stream>> GetDutyCsvAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            // verify if the given id is null or empty, if so throw an exception.
            if (string.IsNullOrWhiteSpace(contractId)) throw new ArgumentNullException(nameof(contractId));

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}GetDutyCsv?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                // The CSV comes back as a Stream inside the ValueResponse. The request still asks
                // for JSON in its Accept header.
                return await SendAsync<Stream>(request_, cancellationToken, false)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// AddToPreferred Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> contractId param cannot be null.</exception>
        public async System.Threading.Tasks.Task<MessageResponse> AddToPreferredAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            // verify if the given id is null or empty, if so throw an exception.
            if (string.IsNullOrWhiteSpace(contractId)) throw new ArgumentNullException(nameof(contractId));

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}AddToPreferred?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                // This PUT carries no body. The contract id in the query string is the whole
                // input.
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                                     .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// RemoveFromPreferred Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> contractId param cannot be null.</exception>
        public async System.Threading.Tasks.Task<MessageResponse> RemoveFromPreferredAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            // verify if the given id is null or empty, if so throw an exception.
            if (string.IsNullOrWhiteSpace(contractId)) throw new ArgumentNullException(nameof(contractId));

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}RemoveFromPreferred?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                                     .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// GetSubscriptionInformations Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        public async System.Threading.Tasks.Task<ValueResponse<EAContractSubscriptionModel>> GetSubscriptionInformationsAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Unlike GetAsync, this method does not check contractId before placing it in the
            // query string.
            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}GetSubscriptionInformations?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync<EAContractSubscriptionModel>(request_, cancellationToken, false)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// Invites the contact to the contract.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> InviteContactToContractAsync(ContactInvitedToContractModel body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            if (body == null) throw new ArgumentNullException(nameof(body));

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}InviteContactToContract");

            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                // This is the only call in this class that uses POST. The other write calls use
                // PUT or DELETE.
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                                     .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }

            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        #region Right calls


        /// <summary>
        /// GetContractRoles Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        public async System.Threading.Tasks.Task<ValueResponse<System.Collections.Generic.ICollection<FeatureModel>>> GetContractRolesAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            // This call takes no contract id and returns the whole role collection from one GET.
            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}GetContractRoles");

            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync<System.Collections.Generic.ICollection<FeatureModel>>(request_, cancellationToken, false)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }




        /// <summary>
        /// CanManageAssignedContacts Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        public async System.Threading.Tasks.Task<MessageResponse> CanManageAssignedContactsAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The permission checks return only a MessageResponse, so the answer is carried by
            // that response and not by a typed value. contractId is not checked before it goes
            // into the query string.
            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}CanManageAssignedContacts?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// CanManageSitesBuildingsAndElevators Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        public async System.Threading.Tasks.Task<MessageResponse> CanManageSitesBuildingsAndElevatorsAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}CanManageSitesBuildingsAndElevators?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// CanManageElevatorSupplierModels Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        public async System.Threading.Tasks.Task<MessageResponse> CanManageElevatorSupplierModelsAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}CanManageElevatorSupplierModels?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// CanManagePromoteToEverybody Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        public async System.Threading.Tasks.Task<MessageResponse> CanManagePromoteToEverybodyAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}CanManagePromoteToEverybody?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;


            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// CanManagePromoteToOwnContract Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        public async System.Threading.Tasks.Task<MessageResponse> CanManagePromoteToOwnContractAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}CanManagePromoteToOwnContract?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// CanChange Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        public async System.Threading.Tasks.Task<MessageResponse> CanChangeAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}CanChange?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// CanRead Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        public async System.Threading.Tasks.Task<MessageResponse> CanReadAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}CanRead?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }

        #endregion

        /// <summary>
        /// ChangeSettings Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> contractId param cannot be null.</exception>
        /// <exception cref="System.ArgumentNullException"> settings param cannot be null.</exception>
        public async System.Threading.Tasks.Task<MessageResponse> ChangeSettingsAsync(string contractId, EAContractSettings settings, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(contractId)) throw new ArgumentNullException(nameof(contractId));
            // The settings go in the JSON body while the contract id goes in the query string.
            // Both must be present before the request is built.
            if (settings == null) throw new ArgumentNullException(nameof(settings), "settings is not valid");

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}ChangeSettings?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                // The settings object is serialized as the whole request body.
                var content_ = new System.Net.Http.StringContent(JsonHelper.SerializeToString(settings), System.Text.Encoding.UTF8, "application/json");
                request_.Content = content_;

                PrepareRequest(client_, request_, url);

                return await SendAsync(request_, cancellationToken)
                                                     .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }


        /// <summary>
        /// GetSettingsById Async
        /// </summary>
        /// <exception cref="MivoLia.Models.ApiException"> A server side error occurred. </exception>
        /// <exception cref="System.ArgumentNullException"> contractId param cannot be null.</exception>
        public async System.Threading.Tasks.Task<ValueResponse<EAContractSettings>> GetSettingsByIdAsync(string contractId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(contractId)) throw new ArgumentNullException(nameof(contractId));

            var uriBuilder_ = new System.Text.StringBuilder();
            uriBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}GetSettingsById?");
            uriBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;

            var url = uriBuilder_.ToString();
            try
            {
                using var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                PrepareRequest(client_, request_, url);

                return await SendAsync<EAContractSettings>(request_, cancellationToken, false)
                                           .ConfigureAwait(false);
            }
            catch (ApiException)
            {
                // ApiExceptions are intentionally not stored, as applications only need to read the errors in the response
                throw;
            }
            catch (Exception ex)
            {

                // Client side exceptions are stored
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }

        }



    }
}

#pragma warning restore  1591
#pragma warning restore  1573
#pragma warning restore  472
#pragma warning restore  114
#pragma warning restore  108
