/*
 * Exposes the server routes under /api/EsmRevisionZip/ as typed async methods built on the shared
 * Client base. Each method checks its arguments and builds an absolute URL from BaseUrl, the route
 * name and at most one escaped query parameter. It then creates an HttpRequestMessage, which may
 * carry a JSON or multipart body, passes it through PrepareRequest and awaits one of the base
 * SendAsync overloads. Calls that return data yield ValueResponse<T>; status-style calls yield
 * MessageResponse. An ApiException raised inside the try passes through unchanged, and any other
 * exception becomes an ApiException with status 417 that wraps the original.
 */
using MivoLia.Global;
using MivoLia.Models;

using System.IO;
using System.Net.Http.Headers;

namespace MivoLia
{
    
	/// <summary>
	/// Route-specific client for revision ZIP archives. It declares no fields of its own, so all
	/// connection state, such as BaseUrl, the current HttpClient and the token, lives in the Client
	/// base.
	/// </summary>
	public class EsmRevisionZipClient : Client
    {
        /// <summary>
        /// Route prefix with a leading and trailing slash. Because every method trims trailing
        /// slashes from BaseUrl before appending this, a BaseUrl of "X/" and one of "X" both give
        /// "X/api/EsmRevisionZip/Add" with no doubled slash.
        /// </summary>
        private const string APIURL = "/api/EsmRevisionZip/";

        /// <summary>
        /// Delegates entirely to the base constructor that takes another Client, so this type adds
        /// nothing beyond what that constructor sets up from source.
        /// </summary>
        public EsmRevisionZipClient(Client source)
			: base(source)
        {
        }

        /// <summary>
        /// Delegates the base URL, an externally supplied HttpClient and the JWT token to the base
        /// constructor with no extra logic.
        /// </summary>
        public EsmRevisionZipClient(string baseUrl, System.Net.Http.HttpClient httpClient, string jwtToken)
            : base(baseUrl, httpClient, jwtToken)
        {
        }

        /// <summary>
        /// Same as the constructor above but without an HttpClient argument, leaving its choice to
        /// the base constructor.
        /// </summary>
        public EsmRevisionZipClient(string baseUrl, string jwtToken)
            : base(baseUrl, jwtToken)
        {
        }

        /// <summary>
        /// EsmRevisionZip/Get - Отримати запис за його Id
        /// </summary>
        /// <param name="zipId"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<EAESMRevisionZipModel>> GetAsync(string zipId, System.Threading.CancellationToken cancellationToken = default)
        {
            // IsNullOrWhiteSpace rejects "", "   " and null alike, all reported as
            // ArgumentNullException. The check sits before the try, so this exception reaches the
            // caller as is and is not wrapped into the 417 ApiException.
            if (string.IsNullOrWhiteSpace(zipId))
            {
                throw new System.ArgumentNullException(nameof(zipId));
            }

            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            // When BaseUrl is null the result is the relative "/api/EsmRevisionZip/Get?", and
            // whatever PrepareRequest or SendAsync do with a relative URL decides the outcome. The
            // trailing "?" is completed by the parameter appended next.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}Get?");
            // EscapeDataString percent-encodes reserved characters, so an id like "a b&c" is sent
            // as "a%20b%26c" and cannot split into extra query parameters.
            urlBuilder_.Append("zipId=" + System.Uri.EscapeDataString(ConvertToString(zipId, System.Globalization.CultureInfo.InvariantCulture)));

            // Read once, before the try, so the same HttpClient instance is the one handed to
            // PrepareRequest for this request.
            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // The using block disposes the request message when it exits, which happens only
                // after SendAsync has been awaited and its response object obtained.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    // Accept is added before PrepareRequest runs, so PrepareRequest sees a request
                    // whose headers and content are already set.
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(_httpClient, request_, url_);
                    // The flag is false here, unlike AddAsync, which passes true; its effect on
                    // non-success status codes is decided inside the base SendAsync.
                    var response_ = await SendAsync<EAESMRevisionZipModel>(request_, cancellationToken, returnNullIfNotSuccessStatusCode: false).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                // This catch precedes the general one so that API errors raised by SendAsync keep
                // their own status and message. A bare throw keeps the original stack trace.
                throw;
            }
            catch (System.Exception exception_)
            {
                // Every other failure, including a cancellation exception from the token if
                // SendAsync lets it escape, turns into ApiException with status 417, message
                // "Error" and the original exception as inner exception.
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

        /// <summary>
        /// EsmRevisionZip/GetAllByRevision - Отримати список по ревізії
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<System.Collections.Generic.ICollection<EAESMRevisionZipModel>>> GetAllByRevisionAsync(TableSortingModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only a null model is rejected; the contents of TableSortingModel are not checked
            // before sending.
            if (body == null)
            {
                throw new System.ArgumentNullException(nameof(body));
            }

            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            // No query string is built: all selection and sorting data travels in the JSON body,
            // which is why this read uses POST.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}GetAllByRevision");

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();

                // POST lets the sorting model go in the body. The server picks the revision from
                // that model, not from the URL.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // The model is serialized to text by JsonHelper and then wrapped as UTF-8
                    // content labelled application/json, the same pattern used by every JSON-body
                    // method here.
                    var bodyJsonString_ = JsonHelper.SerializeToString(body);
                    var content_ = new System.Net.Http.StringContent(bodyJsonString_, System.Text.Encoding.UTF8, "application/json");

                    request_.Content = content_;

                    PrepareRequest(_httpClient, request_, url_);
                    // The typed overload returns the deserialized list inside ValueResponse; the
                    // list may be empty when the server finds no archives.
                    var response_ = await SendAsync<System.Collections.Generic.ICollection<EAESMRevisionZipModel>>(request_, cancellationToken, returnNullIfNotSuccessStatusCode: false).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

        /// <summary>
        /// EsmRevisionZip/Add - Додати запис
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<string>> AddAsync(EAESMRevisionZipNewModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            // A null model is rejected before any URL work; field-level validity of
            // EAESMRevisionZipNewModel is left to the server.
            if (body == null)
            {
                throw new System.ArgumentNullException(nameof(body));
            }

            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}Add");

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();

                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var bodyJsonString_ = JsonHelper.SerializeToString(body);
                    var content_ = new System.Net.Http.StringContent(bodyJsonString_, System.Text.Encoding.UTF8, "application/json");

                    request_.Content = content_;

                    PrepareRequest(_httpClient, request_, url_);
                    // This is the only call here that passes true for
                    // returnNullIfNotSuccessStatusCode, so the null check on Value below is the
                    // expected path for a failed add.
                    var response_ = await SendAsync<string>(request_, cancellationToken, returnNullIfNotSuccessStatusCode: true).ConfigureAwait(false);
                    // When Value is null, the response is returned untouched and no trimming
                    // happens.
                    if (response_.Value != null)
                    {
                        // Trim('"') strips all leading and trailing double-quote characters but
                        // keeps inner ones. For example, a raw value "\"7f3a\"" becomes 7f3a, and
                        // "\"\"x\"" becomes x.
                        response_.Value = response_.Value!.Trim('"');
                    }
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

        /// <summary>
        /// EsmRevisionZip/Change - Змінити запис
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> ChangeAsync(EAESMRevisionZipModelBase body, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only null is rejected; an EAESMRevisionZipModelBase with empty fields is still sent.
            if (body == null)
            {
                throw new System.ArgumentNullException(nameof(body));
            }
            System.Text.StringBuilder urlBuilder_ = new();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}Change");

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // PUT carries the changed record in the body; the record's identity comes from the
                // model, as no id goes into the URL.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var bodyJsonString_ = JsonHelper.SerializeToString(body);
                    var content_ = new System.Net.Http.StringContent(bodyJsonString_, System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(_httpClient, request_, url_);
                    // The non-generic SendAsync yields a MessageResponse with no typed value and
                    // takes no null-on-failure flag.
                    var response_ = await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

        /// <summary>
        /// EsmRevisionZip/Delete - Видалити запис
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> DeleteAsync(string zipId, System.Threading.CancellationToken cancellationToken = default)

        {
            // Blank or null ids are rejected before the request is built, just as in GetAsync.
            if (string.IsNullOrWhiteSpace(zipId))
            {
                throw new System.ArgumentNullException(nameof(zipId));
            }

            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}Delete?");
            // The id is escaped exactly as in GetAsync, so ids containing '&', '=' or spaces stay
            // one query value.
            urlBuilder_.Append("zipId=" + System.Uri.EscapeDataString(ConvertToString(zipId, System.Globalization.CultureInfo.InvariantCulture)));

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // DELETE carries no body; the id reaches the server only through the zipId query
                // parameter.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(_httpClient, request_, url_);
                    var response_ = await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

        /// <summary>
        /// Сохранить выбранные файлы в базе EAO
        /// </summary>
        /// <param name="revisionId">ID ревизии</param>
        /// <param name="files">Файлы zip архива выбранной ревизии</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Архивы загрузчика</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public async System.Threading.Tasks.Task<ValueResponse<System.Collections.Generic.ICollection<EAESMRevisionZipModel>>> UploadZipFilesAsync(string revisionId, System.Collections.Generic.List<PutFileRequest> files, System.Threading.CancellationToken cancellationToken = default)
        {
            // The revision id becomes a query parameter, so blank values are rejected here rather
            // than producing "revisionId=" on the wire.
            if (string.IsNullOrWhiteSpace(revisionId))
            {
                throw new System.ArgumentNullException(nameof(revisionId));
            }

            // A null list and an empty list are both rejected with the message "files is not
            // valid". A list whose entries all have null or zero-length streams passes this check
            // and produces a request with no file parts.
            if ((files?.Count ?? 0) == 0)
            {
                throw new System.ArgumentNullException(nameof(files), "files is not valid");
            }

            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}UploadZipFiles?");
            // revisionId goes in the query, while the files go in the multipart body.
            urlBuilder_.Append("revisionId=" + System.Uri.EscapeDataString(ConvertToString(revisionId, System.Globalization.CultureInfo.InvariantCulture)));

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();

                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
                {
                    // The multipart container is disposed when this block exits, after SendAsync
                    // has completed.
                    using (var multipartContent = new System.Net.Http.MultipartFormDataContent())
                    {
                        if ((files?.Count) > 0)
                        {
                            foreach (PutFileRequest file in files)
                            {
                                // A null entry or a null InputStream is skipped silently instead
                                // of failing the whole upload.
                                var strm = file?.InputStream;
                                // Zero-length streams are skipped too. Reading Length on a stream
                                // that does not support seeking throws NotSupportedException,
                                // which the general catch turns into ApiException 417.
                                if (strm != null && strm.Length > 0)
                                {
                                    // The null-forgiving operator is sound here, because a
                                    // non-null stream implies a non-null file.
                                    var fileName = file!.FileName;
                                    if (string.IsNullOrWhiteSpace(fileName))
                                    {
                                        // Blank names fall back to "file", so several unnamed
                                        // uploads reach the server under the same file name.
                                        fileName = "file";
                                    }
                                    // Each stream's bytes become one part under the form field
                                    // name "files"; three valid files give three parts sharing
                                    // that field name, and the order follows the list.
                                    multipartContent.Add(new System.Net.Http.ByteArrayContent(strm.ToByteArray()), "files", fileName);
                                }
                            }
                        }

                        // The content is attached after the loop, so the request carries every
                        // part added above.
                        request_.Content = multipartContent;
                        // Unlike the JSON-body methods, this request lists multipart/form-data in
                        // Accept; the response is still read as a collection of models.
                        request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

                        PrepareRequest(_httpClient, request_, url_);
                        // The result holds the archive models the server created for the uploaded
                        // files.
                        var response_ = await SendAsync<System.Collections.Generic.ICollection<EAESMRevisionZipModel>>(request_, cancellationToken, returnNullIfNotSuccessStatusCode: false).ConfigureAwait(false);
                        return response_;
                    }
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

        /// <summary>
        /// Сохранить выбранные файлы в базе EAO
        /// </summary>
        /// <param name="zipId">ID ZIP-архива</param>
        /// <param name="files">Описания ЛД-3</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Oписания ЛД-3</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public async System.Threading.Tasks.Task<ValueResponse<System.Collections.Generic.ICollection<EALd3TemplateModel>>> UploadLd3FilesAsync(string zipId, System.Collections.Generic.List<PutFileRequest> files, System.Threading.CancellationToken cancellationToken = default)
        {
            // The target archive id travels in the query, so blank values are rejected before any
            // content is built.
            if (string.IsNullOrWhiteSpace(zipId))
            {
                throw new System.ArgumentNullException(nameof(zipId));
            }

            if ((files?.Count ?? 0) == 0)
            {
                // Same rule as UploadZipFilesAsync: a null or empty list fails here, but a list of
                // only empty or null streams does not.
                throw new System.ArgumentNullException(nameof(files), "files is not valid");
            }

            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}UploadLd3Files?");
            // zipId is escaped into the query, while the template files go in the multipart body
            // under the field name "files".
            urlBuilder_.Append("zipId=" + System.Uri.EscapeDataString(ConvertToString(zipId, System.Globalization.CultureInfo.InvariantCulture)));

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();

                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
                {
                    using (var multipartContent = new System.Net.Http.MultipartFormDataContent())
                    {
                        if ((files?.Count) > 0)
                        {
                            foreach (PutFileRequest file in files)
                            {
                                // The same skipping rules apply as in UploadZipFilesAsync: null
                                // entries, null streams and zero-length streams add no part.
                                var strm = file?.InputStream;
                                if (strm != null && strm.Length > 0)
                                {
                                    var fileName = file!.FileName;
                                    if (string.IsNullOrWhiteSpace(fileName))
                                    {
                                        // Unnamed files all share the fallback name "file".
                                        fileName = "file";
                                    }
                                    multipartContent.Add(new System.Net.Http.ByteArrayContent(strm.ToByteArray()), "files", fileName);
                                }
                            }
                        }

                        request_.Content = multipartContent;
                        request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

                        PrepareRequest(_httpClient, request_, url_);
                        // Unlike UploadZipFilesAsync, the result is read as EALd3TemplateModel
                        // items rather than archive models.
                        var response_ = await SendAsync<System.Collections.Generic.ICollection<EALd3TemplateModel>>(request_, cancellationToken, returnNullIfNotSuccessStatusCode: false).ConfigureAwait(false);
                        return response_;
                    }
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

		
        /// <summary>
        /// EsmRevisionZip/GetDutyCsv - Получить реестра деклараций CSV
        /// </summary>
        /// <param name="zipId"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<System.IO.Stream>> GetDutyCsvAsync(string zipId, System.Threading.CancellationToken cancellationToken = default)
        {
            // Blank ids are rejected before the request is built, as in the other zipId lookups.
            if (string.IsNullOrWhiteSpace(zipId))
            {
                throw new System.ArgumentNullException(nameof(zipId));
            }

            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}GetDutyCsv?");
            urlBuilder_.Append("zipId=" + System.Uri.EscapeDataString(ConvertToString(zipId, System.Globalization.CultureInfo.InvariantCulture)));

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(_httpClient, request_, url_);
                    // The typed overload is asked for a Stream, so the CSV arrives as a stream
                    // inside ValueResponse instead of a parsed object; how the base produces that
                    // stream is up to SendAsync.
                    var response_ = await SendAsync<Stream>(request_, cancellationToken, returnNullIfNotSuccessStatusCode: false).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

        
        /// <summary>
        /// EsmRevisionZip/ChangeTitle - Изменить название
        /// </summary>
        /// <returns></returns>
        public virtual async System.Threading.Tasks.Task<MessageResponse> ChangeTitleAsync(NewTitleModel body, System.Threading.CancellationToken cancellationToken = default)
        {
            // No argument check: whatever body is given, null included, goes to
            // JsonHelper.SerializeToString. That call sits inside the try, so any exception it
            // throws comes out as ApiException 417.
            System.Text.StringBuilder urlBuilder_ = new();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}ChangeTitle");

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // PUT with a JSON body, the same shape as ChangeAsync but aimed at the ChangeTitle
                // route.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var bodyJsonString_ = JsonHelper.SerializeToString(body);
                    var content_ = new System.Net.Http.StringContent(bodyJsonString_, System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(_httpClient, request_, url_);
                    var response_ = await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

        /// <summary>
        /// EsmRevisionZip/PrepareDownloadZipFile - Подготовит ссылку для скачивания ZIP
        /// </summary>
        /// <param name="zipId"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<DtoDownloadToken>> PrepareDownloadZipFileAsync(string zipId, System.Threading.CancellationToken cancellationToken = default)
        {
            // Blank ids are rejected before the request is built; the token for the archive is
            // requested in the next steps.
            if (string.IsNullOrWhiteSpace(zipId))
            {
                throw new System.ArgumentNullException(nameof(zipId));
            }

            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}PrepareDownloadZipFile?");
            urlBuilder_.Append("zipId=" + System.Uri.EscapeDataString(ConvertToString(zipId, System.Globalization.CultureInfo.InvariantCulture)));

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(_httpClient, request_, url_);
                    // The result is a DtoDownloadToken wrapped in ValueResponse rather than the
                    // archive bytes themselves.
                    var response_ = await SendAsync<DtoDownloadToken>(request_, cancellationToken, returnNullIfNotSuccessStatusCode: false).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

        /// <summary>
        /// EsmRevisionZip/DownloadZipFile - Скачать ZIP-файл
        /// </summary>
        /// <param name="accessId"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public virtual async System.Threading.Tasks.Task<ValueResponse<Stream>> DownloadZipFileAsync(string accessId, System.Threading.CancellationToken cancellationToken = default)
        {
            // The parameter is accessId, not zipId, so this call addresses the file through a
            // separately issued value rather than the archive id.
            if (string.IsNullOrWhiteSpace(accessId))
            {
                throw new System.ArgumentNullException(nameof(accessId));
            }

            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}DownloadZipFile?");
            // accessId is escaped like the other ids, so characters such as '+' or '/' inside it
            // survive the query string intact.
            urlBuilder_.Append("accessId=" + System.Uri.EscapeDataString(ConvertToString(accessId, System.Globalization.CultureInfo.InvariantCulture)));

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(_httpClient, request_, url_);
                    // The archive arrives as a Stream inside ValueResponse, the same mechanism as
                    // GetDutyCsvAsync.
                    var response_ = await SendAsync<Stream>(request_, cancellationToken, returnNullIfNotSuccessStatusCode: false).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

        
        /// <summary>
        /// EsmRevisionZip/CheckCanLoadLD3Template - Можно ли загружать ЛД-3
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> CheckCanLoadLD3TemplateAsync(string zipId, System.Threading.CancellationToken cancellationToken = default)
        {
            // Blank ids are rejected; the answer comes back only as a MessageResponse, with no
            // typed value.
            if (string.IsNullOrWhiteSpace(zipId))
            {
                throw new System.ArgumentNullException(nameof(zipId));
            }

            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}CheckCanLoadLD3Template?");
            urlBuilder_.Append("zipId=" + System.Uri.EscapeDataString(ConvertToString(zipId, System.Globalization.CultureInfo.InvariantCulture)));

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(_httpClient, request_, url_);
                    // The non-generic overload means the server's verdict is read from the
                    // MessageResponse, not from a typed payload.
                    var response_ = await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }
        
        /// <summary>
        /// EsmRevisionZip/CheckIsExtractedOrScanned - Архив уже распакован или просканирован на вирусы
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public virtual async System.Threading.Tasks.Task<MessageResponse> CheckIsExtractedOrScannedAsync(string zipId, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same validation and request shape as CheckCanLoadLD3TemplateAsync, aimed at the
            // CheckIsExtractedOrScanned route.
            if (string.IsNullOrWhiteSpace(zipId))
            {
                throw new System.ArgumentNullException(nameof(zipId));
            }

            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}CheckIsExtractedOrScanned?");
            urlBuilder_.Append("zipId=" + System.Uri.EscapeDataString(ConvertToString(zipId, System.Globalization.CultureInfo.InvariantCulture)));

            var _httpClient = CurrentHttpClient; 
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(_httpClient, request_, url_);
                    // The result is again a MessageResponse, so callers read the server's answer
                    // from it rather than from a boolean.
                    var response_ = await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

        /// <summary>
        /// EsmRevisionZip/CanChange - Можно ли менять
        /// </summary>
        /// <param name="zipId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<MessageResponse> CanChangeAsync(string zipId, System.Threading.CancellationToken cancellationToken = default)
        {
            // Unlike the other zipId methods, there is no blank check here: whatever
            // ConvertToString returns for zipId is escaped and sent as is.
            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}CanChange?");
            urlBuilder_.Append("zipId=" + System.Uri.EscapeDataString(ConvertToString(zipId, System.Globalization.CultureInfo.InvariantCulture)));

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(_httpClient, request_, url_);
                    // A failure to reach the server surfaces as ApiException 417, not as a
                    // MessageResponse.
                    var response_ = await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }
        
        /// <summary>
        /// EsmRevisionZip/CanRead - Можно ли читать
        /// </summary>
        /// <param name="zipId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<MessageResponse> CanReadAsync(string zipId, System.Threading.CancellationToken cancellationToken = default)
        {
            // Like CanChangeAsync, zipId is not validated before it is put into the query.
            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}CanRead?");
            urlBuilder_.Append("zipId=" + System.Uri.EscapeDataString(ConvertToString(zipId, System.Globalization.CultureInfo.InvariantCulture)));

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(_httpClient, request_, url_);
                    // The answer comes back as a MessageResponse from the non-generic SendAsync.
                    var response_ = await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }


        }

        /// <summary>
        /// EsmRevisionZip/DeleteRange - Удалить несколько
        /// </summary>
        /// <returns></returns>
        public virtual async System.Threading.Tasks.Task<MessageResponse> DeleteRangeAsync(string[] ids, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null and zero-length arrays are both rejected; duplicate or blank ids inside a
            // non-empty array are not checked and go to the server as given.
            if ((ids?.Length ?? 0) == 0)
            {
                throw new System.ArgumentNullException(nameof(ids));
            }

            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            // The trailing "?" leaves an empty query string; the ids are carried only in the body.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append($"{APIURL}DeleteRange?");

            var _httpClient = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                // POST is used so that the whole id array can travel as JSON in the body rather
                // than as many query parameters.
                using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // The array itself is the body, so two ids produce a JSON payload holding
                    // exactly those two strings in the given order.
                    var bodyJsonString_ = JsonHelper.SerializeToString(ids);
                    var content_ = new System.Net.Http.StringContent(bodyJsonString_, System.Text.Encoding.UTF8, "application/json");

                    request_.Content = content_;

                    PrepareRequest(_httpClient, request_, url_);
                    var response_ = await SendAsync(request_, cancellationToken).ConfigureAwait(false);
                    return response_;
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (System.Exception exception_)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, exception_);
            }
        }

    }
}
