/*
 * Wraps the server's LD3Template endpoints as async methods on a Client subclass. Each method
 * checks its arguments, builds a URL from BaseUrl and the shared APIURL prefix, and creates one
 * HttpRequestMessage, with a JSON or multipart body where needed. The inherited PrepareRequest
 * then adjusts the request, and the inherited SendAsync sends it. Methods that read data use the
 * generic SendAsync<T> and return a ValueResponse, while the rest return a MessageResponse.
 * Argument checks run before the try block, so they reach the caller unwrapped; inside it, an
 * ApiException passes through and any other exception becomes a new ApiException with code 417.
 */
using MivoLia.Models;
using System.Net.Http.Headers;
using System.Text;
using MivoLia.Global;

namespace MivoLia
{
	/// <summary>
	/// Declares no fields of its own; every request relies on the base members BaseUrl,
	/// CurrentHttpClient, PrepareRequest, SendAsync and ConvertToString.
	/// </summary>
	public class LD3TemplateClient : Client
	{
		/// <summary>
		/// Starts and ends with a slash: BaseUrl has its trailing slashes stripped before this is
		/// appended, so a base of "X/" or "X" both give "X/api/LD3Template/" and each method only
		/// adds its action name.
		/// </summary>
		private const string APIURL = "/api/LD3Template/";

		/// <summary>
		/// Passes an existing Client to the base constructor; what is carried over from it is
		/// decided there.
		/// </summary>
		public LD3TemplateClient(Client source)
			: base(source)
		{
		}

		/// <summary>
		/// httpClient may be null; the base constructor decides what CurrentHttpClient then refers
		/// to.
		/// </summary>
		public LD3TemplateClient(string baseUrl, HttpClient? httpClient, string jwtToken)
			: base(baseUrl, httpClient, jwtToken)
		{
		}
		
		/// <summary>
		/// Forwards to the base constructor that takes no HttpClient argument.
		/// </summary>
		public LD3TemplateClient(string baseUrl, string jwtToken)
			: base(baseUrl, jwtToken)
		{
		}


		/// <summary>
		/// Get ld1/ld2/ld3 template
		/// </summary>
		/// <returns>Success</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async Task<ValueResponse<EALd3TemplateModel>> GetAsync(string templateId, CancellationToken cancellationToken = default)
		{
			// Rejects null, empty and whitespace-only ids, all with ArgumentNullException; this
			// runs outside the try block, so it is never turned into an ApiException.
			if (string.IsNullOrWhiteSpace(templateId))
			{
				throw new ArgumentNullException(nameof(templateId));
			}

			var urlBuilder_ = new StringBuilder();
			// TrimEnd removes every trailing slash, so "X//" becomes "X"; a null BaseUrl leaves a
			// relative URL that starts with APIURL.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Get?");
			// Uri.EscapeDataString percent-encodes the id, so an id "a b&c" is sent as "a%20b%26c"
			// and cannot add query parameters of its own.
			urlBuilder_.Append("templateId=" + Uri.EscapeDataString(ConvertToString(templateId, System.Globalization.CultureInfo.InvariantCulture)));

			// Read once here and passed to PrepareRequest together with the request and its URL.
			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				// The using declaration disposes the request when the method exits, after
				// SendAsync has been awaited, whether it returned or threw.
				using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				// Called after headers and body are set and just before sending, so anything it
				// changes applies to the finished request.
				PrepareRequest(client_, request_, url_);

				// The generic overload yields the template model in a ValueResponse;
				// ConfigureAwait(false) resumes without the captured synchronization context.
				return await SendAsync<EALd3TemplateModel>(request_, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				// Rethrown unchanged so that an ApiException raised inside the try is not wrapped
				// a second time; this clause has to stay ahead of the general catch.
				throw;
			}
			catch (Exception exception)
			{
				// Any other exception, including a cancellation exception if one is thrown,
				// becomes an ApiException with code 417, the fixed message and the original as
				// inner exception.
				throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
			}
		}
		
		/// <summary>
		/// Get all template
		/// </summary>
		/// <returns>Success</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async Task<ValueResponse<ICollection<EALd3TemplateModel>>> GetSortedByZipAsync(TableSortingModel body, CancellationToken cancellationToken = default)
		{
			// Only null is rejected; the sorting model is otherwise sent as given.
			if (body == null)
				throw new ArgumentNullException(nameof(body));

			var urlBuilder_ = new StringBuilder();
			// No query string here: the sorting criteria travel in the POST body instead.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetSortedByZip");

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using var request_ = new HttpRequestMessage(HttpMethod.Post, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				// JsonHelper turns the model into the UTF-8 JSON body; once assigned to the
				// request, the content is disposed together with it.
				var content_ = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
				request_.Content = content_;

				PrepareRequest(client_, request_, url_);

				// Returns a collection of template models wrapped in a ValueResponse.
				return await SendAsync<ICollection<EALd3TemplateModel>>(request_, cancellationToken).ConfigureAwait(false);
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
		/// Delete Template
		/// </summary>
		/// <returns>Success</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async Task<MessageResponse> DeleteAsync(string templateId, CancellationToken cancellationToken = default)
		{
			if (string.IsNullOrWhiteSpace(templateId))
			{
				throw new ArgumentNullException(nameof(templateId));
			}

			var urlBuilder_ = new StringBuilder();
			// Same URL pattern as GetAsync, but for the Delete action.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "Delete?");
			urlBuilder_.Append("templateId=" + Uri.EscapeDataString(ConvertToString(templateId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				// Uses the HTTP DELETE verb with the id in the query string and no body.
				using var request_ = new HttpRequestMessage(HttpMethod.Delete, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				PrepareRequest(client_, request_, url_);

				// The non-generic SendAsync returns a MessageResponse, as no data payload is read
				// here.
				return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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
		/// Sends all files as one multipart PUT request; unlike most methods here it is not
		/// virtual, so subclasses cannot override it.
		/// </summary>
		public async Task<MessageResponse> UploadFilesAsync(string templateId, List<PutFileRequest>? files, CancellationToken cancellationToken = default)
		{
			if (string.IsNullOrWhiteSpace(templateId))
			{
				throw new ArgumentNullException(nameof(templateId));
			}

			// A null list and an empty list are both rejected with ArgumentNullException before
			// any URL is built.
			if ((files?.Count ?? 0) == 0)
			{
				throw new ArgumentNullException(nameof(files), "files is not valid");
			}

			var urlBuilder_ = new StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "UploadFiles?");
			urlBuilder_.Append("templateId=" + Uri.EscapeDataString(ConvertToString(templateId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using var request_ = new HttpRequestMessage(HttpMethod.Put, url_);
				using MultipartFormDataContent multipartContent = new MultipartFormDataContent();

				if (files?.Count > 0)
				{
					foreach (var file in files)
					{
						var content = file?.InputStream;
						// Entries that are null, have no stream, or have a zero-length stream are
						// skipped without error; if every entry is skipped, the request still goes
						// out with an empty multipart body.
						if (content == null || content.Length == 0) continue;

						var fileName = file?.FileName;
						if (string.IsNullOrWhiteSpace(fileName))
						{
							// A missing or blank name falls back to "file", so each part still
							// carries a file name.
							fileName = "file";
						}

						// Each part's body is the byte array that ToByteArray returns for the
						// stream, wrapped in ByteArrayContent.
						var valueContent = new ByteArrayContent(content.ToByteArray());

						// Every part uses the same form field name "files", so the server receives
						// them as one repeated field; duplicate file names are not checked.
						multipartContent.Add(valueContent, "files", fileName);
					}
				}

				// The parts added above are sent together as the single request body.
				request_.Content = multipartContent;

				// Unlike the other methods, the Accept header here names multipart/form-data
				// instead of JSON.
				request_.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));
				PrepareRequest(client_, request_, url_);

				return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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
		/// Get ld1/ld2/ld3 duties csv
		/// </summary>
		/// <returns>Success</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async Task<ValueResponse<Stream>> GetDutyCsvAsync(string templateId, CancellationToken cancellationToken = default)
		{
			// Same id check as the other templateId methods: blank ids fail before any request is
			// built.
			if (string.IsNullOrWhiteSpace(templateId))
			{
				throw new ArgumentNullException(nameof(templateId));
			}

			var urlBuilder_ = new StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "GetDutyCsv?");
			urlBuilder_.Append("templateId=" + Uri.EscapeDataString(ConvertToString(templateId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				PrepareRequest(client_, request_, url_);

				// The body is requested as a Stream through the generic SendAsync even though
				// Accept names JSON; how the response becomes that stream is decided by SendAsync.
				return await SendAsync<Stream>(request_, cancellationToken).ConfigureAwait(false);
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
		/// Переименовка шаблона
		/// </summary>
		public virtual async Task<MessageResponse> ChangeTitleAsync(NewTitleModel body, CancellationToken cancellationToken = default)
		{
			var urlBuilder_ = new StringBuilder();
			// The new title travels in the JSON body of a PUT, so this URL has no query string.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "ChangeTitle");

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using var request_ = new HttpRequestMessage(HttpMethod.Put, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				// The whole NewTitleModel is serialized by JsonHelper into the UTF-8 JSON body.
				var content_ = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
				request_.Content = content_;

				PrepareRequest(client_, request_, url_);

				return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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
		/// Prepare LD3 document to download
		/// </summary>
		/// <returns>Success</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async Task<ValueResponse<DtoDownloadToken>> PrepareLd3DownloadAsync(string templateId, CancellationToken cancellationToken = default)
		{
			// Blank ids are rejected before the URL is built, as in the other templateId methods.
			if (string.IsNullOrWhiteSpace(templateId))
			{
				throw new ArgumentNullException(nameof(templateId));
			}

			var urlBuilder_ = new StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "PrepareLd3Download?");
			urlBuilder_.Append("templateId=" + Uri.EscapeDataString(ConvertToString(templateId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				PrepareRequest(client_, request_, url_);

				// Returns a DtoDownloadToken instead of the document itself; the download methods
				// below take an accessId, not a templateId.
				return await SendAsync<DtoDownloadToken>(request_, cancellationToken).ConfigureAwait(false);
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
		/// Download ready ld3 document
		/// </summary>
		/// <returns>Success</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async Task<ValueResponse<Stream>> DownloadLd3Async(string accessId, CancellationToken cancellationToken = default)
		{
			// accessId gets the same check as templateId elsewhere: null, empty or whitespace is
			// rejected before any request.
			if (string.IsNullOrWhiteSpace(accessId))
			{
				throw new ArgumentNullException(nameof(accessId));
			}

			var urlBuilder_ = new StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "DownloadLd3?");
			// The query parameter here is accessId, escaped the same way as templateId.
			urlBuilder_.Append("accessId=" + Uri.EscapeDataString(ConvertToString(accessId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				PrepareRequest(client_, request_, url_);

				// Returns the document body as a Stream inside a ValueResponse.
				return await SendAsync<Stream>(request_, cancellationToken).ConfigureAwait(false);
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
		/// Prepare LD3 info document to download
		/// </summary>
		/// <returns>Success</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async Task<ValueResponse<DtoDownloadToken>> PrepareLd3InfoDownloadAsync(string templateId, CancellationToken cancellationToken = default)
		{
			if (string.IsNullOrWhiteSpace(templateId))
			{
				throw new ArgumentNullException(nameof(templateId));
			}

			var urlBuilder_ = new StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "PrepareLd3InfoDownload?");
			urlBuilder_.Append("templateId=" + Uri.EscapeDataString(ConvertToString(templateId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				PrepareRequest(client_, request_, url_);

				// Same flow as PrepareLd3DownloadAsync, but against the PrepareLd3InfoDownload
				// action.
				return await SendAsync<DtoDownloadToken>(request_, cancellationToken).ConfigureAwait(false);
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
		/// Download ready ld3 info document
		/// </summary>
		/// <returns>Success</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async Task<ValueResponse<Stream>> DownloadLd3InfoAsync(string accessId, CancellationToken cancellationToken = default)
		{
			if (string.IsNullOrWhiteSpace(accessId))
			{
				throw new ArgumentNullException(nameof(accessId));
			}

			var urlBuilder_ = new StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "DownloadLd3Info?");
			// Same accessId query pattern as DownloadLd3Async, for the DownloadLd3Info action.
			urlBuilder_.Append("accessId=" + Uri.EscapeDataString(ConvertToString(accessId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				PrepareRequest(client_, request_, url_);

				// Returns the info document body as a Stream inside a ValueResponse.
				return await SendAsync<Stream>(request_, cancellationToken).ConfigureAwait(false);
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

		public virtual async Task<MessageResponse> DeleteLd3InfoAsync(string templateId, CancellationToken cancellationToken = default)
		{
			if (string.IsNullOrWhiteSpace(templateId))
			{
				throw new ArgumentNullException(nameof(templateId));
			}

			var urlBuilder_ = new StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "DeleteLd3Info?");
			urlBuilder_.Append("templateId=" + Uri.EscapeDataString(ConvertToString(templateId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				// Sent as PUT, not DELETE, to the DeleteLd3Info action, and carries no body.
				using var request_ = new HttpRequestMessage(HttpMethod.Put, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				PrepareRequest(client_, request_, url_);

				return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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
		/// Check whether the template is scanned
		/// </summary>
		/// <returns>Success</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async Task<MessageResponse> CheckTemplateIsScannedAsync(string templateId, CancellationToken cancellationToken = default)
		{
			if (string.IsNullOrWhiteSpace(templateId))
			{
				throw new ArgumentNullException(nameof(templateId));
			}

			var urlBuilder_ = new StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "CheckTemplateIsScanned?");
			urlBuilder_.Append("templateId=" + Uri.EscapeDataString(ConvertToString(templateId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				PrepareRequest(client_, request_, url_);

				// The outcome comes back only as a MessageResponse; no typed value is read from
				// the response.
				return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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
		/// запрос на право изменить шаблон
		/// </summary>
		public async Task<MessageResponse> CanChangeAsync(string templateId, CancellationToken cancellationToken = default)
		{
			var urlBuilder_ = new StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "CanChange?");
			urlBuilder_.Append("templateId=" + Uri.EscapeDataString(ConvertToString(templateId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				PrepareRequest(client_, request_, url_);

				// The permission outcome is whatever the MessageResponse carries; this method does
				// not interpret it.
				return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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
		/// запрос на право просмотр шаблона
		/// </summary>
		public async Task<MessageResponse> CanReadAsync(string templateId, CancellationToken cancellationToken = default)
		{
			var urlBuilder_ = new StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "CanRead?");
			urlBuilder_.Append("templateId=" + Uri.EscapeDataString(ConvertToString(templateId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using var request_ = new HttpRequestMessage(HttpMethod.Get, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				PrepareRequest(client_, request_, url_);

				// As with CanChangeAsync, the result is passed back as the MessageResponse without
				// interpretation.
				return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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
		/// Групповое удаление шаблонов
		/// </summary>
		public virtual async Task<MessageResponse> DeleteRangeAsync(string[] ids, CancellationToken cancellationToken = default)
		{
			// A null or empty array is rejected; blank or duplicate ids inside it are not checked
			// and reach the server as given.
			if ((ids?.Length ?? 0) == 0)
				throw new ArgumentNullException(nameof(ids));

			var urlBuilder_ = new StringBuilder();
			// The URL ends with a bare "?" and carries no parameters; the ids go in the body.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(APIURL + "DeleteRange?");

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using var request_ = new HttpRequestMessage(HttpMethod.Post, url_);
				request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

				// The whole ids array is serialized by JsonHelper as the UTF-8 JSON body of the
				// POST.
				var content_ = new StringContent(JsonHelper.SerializeToString(ids), Encoding.UTF8, "application/json");
				request_.Content = content_;

				PrepareRequest(client_, request_, url_);

				return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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
