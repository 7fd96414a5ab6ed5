/*
 * A typed HTTP client for the sales rep endpoints, built on the shared Client base class, which
 * supplies BaseUrl, CurrentHttpClient, PrepareRequest, ConvertToString and the SendAsync
 * overloads. Every operation follows the same path: check its arguments, build an absolute or
 * relative URL under /api/SalesRep/, create a request with an Accept header and optional JSON or
 * multipart content, let PrepareRequest adjust it, then await SendAsync. Read calls return a
 * ValueResponse of a model or a collection, and write calls return a MessageResponse or a
 * ValueResponse of string. Any failure inside the request block that is not already an
 * ApiException is rethrown as an ApiException with status 417.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MivoLia.Global;
using MivoLia.Models;
using Microsoft.AspNetCore.Http;

namespace MivoLia
{
    /// <summary>
    /// Each operation is virtual except UploadImageAsync, CanChangeAsync and CanReadAsync, so only
    /// the virtual ones can be overridden in a subclass or a test double.
    /// </summary>
    public class SalesRepClient : Client
    {
        private const string APIURL = "/api/SalesRep/";

        /// <summary>
        /// Builds this client from an existing Client instance; what carries over is decided by the
        /// base constructor.
        /// </summary>
        public SalesRepClient(MivoLia.Client source) : base(source) { }

        /// <summary>
        /// Uses the given HttpClient and JWT token against baseUrl; all three values go straight to
        /// the base constructor.
        /// </summary>
        public SalesRepClient(string baseUrl, System.Net.Http.HttpClient httpClient, string jwtToken) : base(baseUrl, httpClient, jwtToken) { }

        public SalesRepClient(string baseUrl, string jwtToken) : base(baseUrl, jwtToken) { }

        /// <summary>
        /// Fetches one assigned sales rep by id. A null, empty or whitespace-only id such as "  "
        /// throws ArgumentNullException before any URL is built, and this exception is never
        /// wrapped because it is raised outside the try block.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<EaContractAssignedSalesRepModel>> GetAsync(string salesRepId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(salesRepId)) throw new System.ArgumentNullException("salesRepId");

            var urlBuilder_ = new System.Text.StringBuilder();
            // A trailing slash on BaseUrl is trimmed so the fixed path does not produce a double
            // slash; with BaseUrl "x/" the result starts "x/api/SalesRep/Get?". A null BaseUrl
            // yields a relative URL that begins with the path.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/Get?");
            // The id is formatted with the invariant culture and then percent-escaped, so "a/b" is
            // sent as "salesRepId=a%2Fb" and cannot break the query string.
            urlBuilder_.Append("salesRepId=" + System.Uri.EscapeDataString(ConvertToString(salesRepId, CultureInfo.InvariantCulture)));
            // The HttpClient is read once here and handed to PrepareRequest, so every step of this
            // call works with the same instance.
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    // The server is asked for JSON, which SendAsync is expected to deserialize
                    // into the requested model type.
                    request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    // PrepareRequest runs after the URL, method and headers are set and before
                    // sending, so anything it adds or changes is what goes on the wire.
                    PrepareRequest(client_, request, url_);
                    // ConfigureAwait(false) avoids resuming on the caller's synchronization
                    // context, which keeps blocking callers from deadlocking on this await.
                    var status = await SendAsync<EaContractAssignedSalesRepModel>(request, cancellationToken).ConfigureAwait(false);
                    return status;
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                // Any other failure in the try block, such as a network or serialization error,
                // becomes an ApiException with status 417 and the original exception attached as
                // the inner exception.
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Lists every sales rep assigned to one contract. It follows the same id check, URL
        /// escaping and error wrapping as GetAsync but deserializes into a collection.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<ICollection<EaContractAssignedSalesRepModel>>> GetAllByContractIdAsync(string contractId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(contractId)) throw new System.ArgumentNullException("contractId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/GetAllByContractId?");
            urlBuilder_.Append("contractId=" + System.Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request, url_);
                    var status = await SendAsync<ICollection<EaContractAssignedSalesRepModel>>(request, cancellationToken).ConfigureAwait(false);
                    return status;
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Searches sales reps using a filter object. Unlike the other reads, the criteria travel
        /// in a JSON request body rather than in the query string, and the URL has no query part at
        /// all.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<ICollection<EaContractAssignedSalesRepModel>>> GetAllByFiltersAsync(SalesRepsFilterModel body, CancellationToken cancellationToken = default)
        {
            // Only null is rejected here; an empty filter object is serialized and sent as is.
            if (body == null) throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/GetAllByFilters");
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // The filter is serialized with JsonHelper and sent as UTF-8 with content type
                    // application/json; the content is attached before PrepareRequest runs, so
                    // PrepareRequest sees the complete request.
                    var content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");

                    request.Content = content;
                    PrepareRequest(client_, request, url_);
                    var status = await SendAsync<ICollection<EaContractAssignedSalesRepModel>>(request, cancellationToken).ConfigureAwait(false);
                    return status;
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Creates a sales rep assignment through a multipart POST and returns the new record's
        /// value as a string. The file is optional: body is required, but a null file, a file with
        /// a null stream or a zero-length stream simply omits the file part.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<string>> AddAsync(EaContractAssignedSalesRepNewModel body, PutFileRequest file, CancellationToken cancellationToken = default)
        {
            if (body == null) throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/Add");
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("multipart/form-data"));

                    // The multipart content is disposed when this block ends, which happens only
                    // after SendAsync has completed.
                    using (var multipartContent = new MultipartFormDataContent())
                    {
                        var json = JsonHelper.SerializeToString(body);
                        // The JSON form of the model goes in a part named "salesRep"; the server
                        // reads the parts by these names, so renaming "salesRep" or "file" changes
                        // what it receives.
                        multipartContent.Add(new StringContent(json, Encoding.UTF8, "application/json"), "salesRep");
                        var stream = file?.InputStream;
                        // Stream.Length throws NotSupportedException on streams that cannot seek;
                        // here that happens inside the try block, so it reaches the caller as an
                        // ApiException with status 417.
                        if (stream != null && stream.Length > 0)
                        {
                            var filename = file.FileName;
                            // A blank or whitespace-only file name is replaced with "file", so the
                            // part always carries a non-empty file name.
                            if (string.IsNullOrWhiteSpace(filename))
                            {
                                filename = "file";
                            }
                            multipartContent.Add(new ByteArrayContent(stream.ToByteArray()), "file", filename);
                        }
                        request.Content = multipartContent;
                        PrepareRequest(client_, request, url_);
                        // The extra true argument selects a SendAsync overload or mode in the base
                        // class; its exact effect is defined there.
                        var status = await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
                        // Surrounding double quotes are stripped from the returned value, so a raw
                        // JSON string such as "\"abc\"" becomes abc. Trim removes every leading
                        // and trailing quote character, and a null value is left untouched.
                        if (status.Value != null)
                        {
                            status.Value = status.Value.Trim('"');
                        }
                        return status;
                    }
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Updates an existing assignment through a multipart PUT that has the same "salesRep" and
        /// optional "file" parts as AddAsync. It returns the base class's MessageResponse rather
        /// than a value.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> ChangeAsync(EaContractAssignedSalesRepChangeModel body, PutFileRequest file, CancellationToken cancellationToken = default)
        {
            if (body == null) throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/Change");
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
                {
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("multipart/form-data"));

                    using (var multipartContent = new MultipartFormDataContent())
                    {
                        var json = JsonHelper.SerializeToString(body);
                        multipartContent.Add(new StringContent(json, Encoding.UTF8, "application/json"), "salesRep");
                        var stream = file?.InputStream;
                        // The same rule as in AddAsync applies: the file part is added only for a
                        // non-null stream with a length above zero, and the name falls back to
                        // "file" when blank.
                        if (stream != null && stream.Length > 0)
                        {
                            var filename = file.FileName;
                            if (string.IsNullOrWhiteSpace(filename))
                            {
                                filename = "file";
                            }
                            multipartContent.Add(new ByteArrayContent(stream.ToByteArray()), "file", filename);
                        }

                        request.Content = multipartContent;

                        PrepareRequest(client_, request, url_);
                        // The non-generic SendAsync is used because this endpoint returns only a
                        // message, not a typed value.
                        var status = await SendAsync(request, cancellationToken).ConfigureAwait(false);
                        return status;
                    }
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Removes an assignment by id using HTTP DELETE, with the id passed in the query string
        /// and the same blank-id check as the read methods.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> DeleteAsync(string salesRepId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(salesRepId)) throw new System.ArgumentNullException("salesRepId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/Delete?");
            urlBuilder_.Append("salesRepId=" + System.Uri.EscapeDataString(ConvertToString(salesRepId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url_))
                {
                    request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request, url_);
                    var status = await SendAsync(request, cancellationToken).ConfigureAwait(false);
                    return status;
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Replaces a sales rep's image through a multipart PUT and returns the server's string
        /// value with surrounding quotes trimmed. Here the file is required, and both checks run
        /// before the try block, so their exceptions are never wrapped.
        /// </summary>
        public async System.Threading.Tasks.Task<ValueResponse<string>> UploadImageAsync(string salesRepId, PutFileRequest file, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(salesRepId)) throw new System.ArgumentNullException("salesRepId");
            var stream = file?.InputStream;
            // A null file, a null stream and an empty stream all throw ArgumentNullException. On a
            // stream that cannot seek, Length throws NotSupportedException here, and that also
            // reaches the caller unwrapped.
            if (stream == null || stream.Length == 0)
            {
                throw new System.ArgumentNullException(nameof(file), "file is not valid");
            }

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/UploadImage?");
            urlBuilder_.Append("salesRepId=" + System.Uri.EscapeDataString(ConvertToString(salesRepId, CultureInfo.InvariantCulture)));

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
                {
                    var filename = file.FileName;
                    if (string.IsNullOrWhiteSpace(filename))
                    {
                        filename = "file";
                    }
                    // The only part is the image bytes, under the name "file"; no JSON model is
                    // sent, and the id travels only in the query string.
                    var multipartContent = new MultipartFormDataContent { { new ByteArrayContent(stream.ToByteArray()), "file", filename } };

                    request.Content = multipartContent;
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("multipart/form-data"));

                    PrepareRequest(client_, request, url_);
                    var status = await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
                    if (status.Value != null)
                    {
                        // The same trimming as in AddAsync applies: every leading and trailing
                        // double quote is removed when the value is not null.
                        status.Value = status.Value.Trim('"');
                    }
                    return status;
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Removes a sales rep's image. The request uses PUT with no content, so only the method,
        /// URL and Accept header reach PrepareRequest.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<MessageResponse> DeleteImageAsync(string salesRepId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(salesRepId)) throw new System.ArgumentNullException("salesRepId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/DeleteImage?");
            urlBuilder_.Append("salesRepId=" + System.Uri.EscapeDataString(ConvertToString(salesRepId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
                {
                    request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request, url_);
                    var status = await SendAsync(request, cancellationToken).ConfigureAwait(false);
                    return status;
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Asks the server whether the sales rep with this id may be changed, and returns the
        /// answer as a MessageResponse. Unlike the other id-based calls, it makes no blank-id check
        /// before building the URL.
        /// </summary>
        public async System.Threading.Tasks.Task<MessageResponse> CanChangeAsync(string salesRepId, CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/CanChange?");
            urlBuilder_.Append("salesRepId=" + System.Uri.EscapeDataString(ConvertToString(salesRepId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request, url_);
                    var status = await SendAsync(request, cancellationToken).ConfigureAwait(false);
                    return status;
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Asks the server whether the sales rep with this id may be read, the read counterpart of
        /// CanChangeAsync. It likewise skips the blank-id check.
        /// </summary>
        public async System.Threading.Tasks.Task<MessageResponse> CanReadAsync(string salesRepId, CancellationToken cancellationToken = default)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/CanRead?");
            urlBuilder_.Append("salesRepId=" + System.Uri.EscapeDataString(ConvertToString(salesRepId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request, url_);
                    var status = await SendAsync(request, cancellationToken).ConfigureAwait(false);
                    return status;
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Fetches the sales rep for an elevator group and deserializes it into the show model
        /// rather than the assigned model.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<EaContractAssignedSalesRepShowModel>> GetSalesRepForElevatorGroupAsync(string elevaotrGroupId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(elevaotrGroupId)) throw new System.ArgumentNullException("elevaotrGroupId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/GetSalesRepForElevatorGroup?");
            // The query key is spelled exactly like the parameter, "elevaotrGroupId", and the
            // server reads it under that name, so correcting the spelling here alone would change
            // the request.
            urlBuilder_.Append("elevaotrGroupId=" + System.Uri.EscapeDataString(ConvertToString(elevaotrGroupId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request, url_);
                    var status = await SendAsync<EaContractAssignedSalesRepShowModel>(request, cancellationToken).ConfigureAwait(false);
                    return status;
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Lists the supplier-model entries for one contract, with the same contract-id check and
        /// escaping as GetAllByContractIdAsync but a different endpoint and result type.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<ICollection<EaContractAssignedSalesRepSuppliersModel>>> GetAllSupplierModelsByContractAsync(string contractId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(contractId)) throw new System.ArgumentNullException("contractId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/GetAllSupplierModelsByContract?");
            urlBuilder_.Append("contractId=" + System.Uri.EscapeDataString(ConvertToString(contractId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request, url_);
                    var status = await SendAsync<ICollection<EaContractAssignedSalesRepSuppliersModel>>(request, cancellationToken).ConfigureAwait(false);
                    return status;
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }

        /// <summary>
        /// Looks up a single supplier-model entry by its id and returns it in a ValueResponse. A
        /// blank id throws ArgumentNullException before any request is made.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<ValueResponse<EaContractAssignedSalesRepSuppliersModel>> CheckSupplierModelIdAsync(string supplierModelId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(supplierModelId)) throw new System.ArgumentNullException("supplierModelId");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/SalesRep/CheckSupplierModelId?");
            urlBuilder_.Append("supplierModelId=" + System.Uri.EscapeDataString(ConvertToString(supplierModelId, CultureInfo.InvariantCulture)));
            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    PrepareRequest(client_, request, url_);
                    var status = await SendAsync<EaContractAssignedSalesRepSuppliersModel>(request, cancellationToken).ConfigureAwait(false);
                    return status;
                }
            }
            catch (ApiException) { throw; }
            catch (System.Exception exception)
            {
                throw new ApiException("An exception was thrown.", StatusCodes.Status417ExpectationFailed, "Error", null, exception);
            }
        }
    }
}
