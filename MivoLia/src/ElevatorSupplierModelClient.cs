/*
 * Wraps the server's ElevatorSupplierModel endpoints in typed async calls. Most methods first
 * check their arguments, then build a URL from BaseUrl, the fixed APIURL prefix, an action name
 * and escaped query values. Each then creates an HttpRequestMessage, passes it to PrepareRequest
 * together with CurrentHttpClient, and awaits SendAsync. Calls that yield data return a
 * ValueResponse of the expected type, and the rest return a MessageResponse. AddAsync and
 * ChangeAsync send a multipart form holding the model as JSON plus an optional file, while
 * UploadImageAsync sends only a file; any failure inside the try that is not already an
 * ApiException is rethrown as one with status 417.
 */
using MivoLia.Global;
using MivoLia.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MivoLia
{
	/// <summary>
	/// Declares no instance fields of its own; every call reads BaseUrl and CurrentHttpClient from
	/// Client at the moment it runs.
	/// </summary>
	public class ElevatorSupplierModelClient : Client
	{
		/// <summary>
		/// Route prefix with a slash on both sides. BaseUrl has its trailing slashes trimmed first,
		/// so a base of "x/" or "x" both give "x/api/ElevatorSupplierModel/" without a doubled
		/// slash. A null BaseUrl leaves only this relative path.
		/// </summary>
		private const string APIURL = "/api/ElevatorSupplierModel/";

		public ElevatorSupplierModelClient(Client source) : base(source)
		{
		}

		/// <summary>
		/// Takes an explicit HttpClient and token; the overload below passes only the base URL and
		/// token to Client.
		/// </summary>
		public ElevatorSupplierModelClient(string baseUrl, HttpClient httpClient, string jwtToken) : base(baseUrl, httpClient, jwtToken)
		{
		}

		public ElevatorSupplierModelClient(string baseUrl, string jwtToken) : base(baseUrl, jwtToken)
		{
		}

		public virtual async Task<ValueResponse<ElevatorSupplierModel>> GetAsync(string elevatorSupplierModelId, CancellationToken cancellationToken = default)
		{
			// Null, empty or whitespace ids are rejected before any request is built. Because this
			// throw sits outside the try, callers get the ArgumentNullException itself, not an
			// ApiException.
			if (String.IsNullOrWhiteSpace(elevatorSupplierModelId))
			{
				throw new ArgumentNullException(nameof(elevatorSupplierModelId));
			}
			StringBuilder urlBuilder = new StringBuilder();
			// Example: a BaseUrl of "x///" is trimmed to "x", giving
			// "x/api/ElevatorSupplierModel/Get?".
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("Get?");
			// EscapeDataString percent-encodes the value so characters such as space or & cannot
			// break the query: "a b&c" is sent as "a%20b%26c".
			urlBuilder.Append("elevatorSupplierModelId=" + Uri.EscapeDataString(ConvertToString(elevatorSupplierModelId, CultureInfo.InvariantCulture)));

			// Read once before the try so the same HttpClient instance is the one handed to
			// PrepareRequest.
			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Get, url);
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				// Runs after the Accept header is added and, in the methods that send a body,
				// after Content is set, so it receives the complete request just before SendAsync.
				PrepareRequest(client, request, url);
				return await SendAsync<ElevatorSupplierModel>(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				// An ApiException is rethrown unchanged, keeping whatever status and details it
				// carries, so the general catch below does not wrap it a second time.
				throw;
			}
			catch (Exception ex)
			{
				// Any other exception, including an OperationCanceledException raised through the
				// token, becomes an ApiException with status 417 (ExpectationFailed) and the
				// original as inner exception. Past the argument checks, callers therefore only
				// need to catch ApiException.
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public virtual async Task<ValueResponse<ICollection<ElevatorSupplierModel>>> GetAllByFolderAsync(string folderId, CancellationToken cancellationToken = default)
		{
			// Same guard as GetAsync, applied to the folder id that goes into the query as
			// folderId.
			if (String.IsNullOrWhiteSpace(folderId))
			{
				throw new ArgumentNullException(nameof(folderId));
			}
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("GetAllByFolder?");
			urlBuilder.Append("folderId=" + Uri.EscapeDataString(ConvertToString(folderId, CultureInfo.InvariantCulture)));

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Get, url);
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				PrepareRequest(client, request, url);
				return await SendAsync<ICollection<ElevatorSupplierModel>>(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public virtual async Task<ValueResponse<string>> AddAsync(ElevatorSupplierModelNew body, PutFileRequest file, CancellationToken cancellationToken = default)
		{
			// Only the model is required; the file argument may be null.
			if (body == null)
			{
				throw new ArgumentNullException(nameof(body));
			}
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("Add");

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Post, url);
				// Accept names multipart/form-data here, unlike the JSON Accept used by the calls
				// that send only query values.
				request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

				// The using disposes the form and its parts when the method exits, after SendAsync
				// has been awaited.
				using var multipartContent = new MultipartFormDataContent();
				// The model travels as a JSON text part named "elevatorSupplierModel", built from
				// SerializeToString.
				multipartContent.Add(new StringContent(body.SerializeToString(), Encoding.UTF8, "application/json"), "elevatorSupplierModel");
				var stream = file?.InputStream;
				// A null file, a null stream or a zero-length stream just leaves out the "file"
				// part, so the form then carries only the JSON part. Reading Length on a stream
				// that cannot seek throws; that happens inside the try, so it comes out as an
				// ApiException.
				if (stream != null && stream.Length > 0)
				{
					var filename = file.FileName;
					if (String.IsNullOrWhiteSpace(filename))
					{
						// A blank file name is replaced by "file", so the part always has a
						// non-empty filename.
						filename = "file";
					}
					// The stream's bytes, obtained through ToByteArray, are added as the form part
					// named "file".
					multipartContent.Add(new ByteArrayContent(stream.ToByteArray()), "file", filename);
				}

				request.Content = multipartContent;
				PrepareRequest(client, request, url);
				// The extra true argument is passed only by the two calls that read back a string
				// value, AddAsync and UploadImageAsync.
				var response = await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);

				if (response.Value != null)
				{
					// The value can arrive wrapped in JSON quotes. Trim removes every leading and
					// trailing double quote, so "\"abc\"" becomes abc, while quotes inside the
					// text stay.
					response.Value = response.Value.Trim('\"');
				}
				return response;
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		/// <summary>
		/// Builds the same form as AddAsync, but with an ElevatorSupplierModelBase sent by PUT, and
		/// reads back only a MessageResponse.
		/// </summary>
		public virtual async Task<MessageResponse> ChangeAsync(ElevatorSupplierModelBase body, PutFileRequest file, CancellationToken cancellationToken = default)
		{
			if (body == null)
			{
				throw new ArgumentNullException(nameof(body));
			}
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("Change");

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Put, url);
				request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));

				using var multipartContent = new MultipartFormDataContent();
				multipartContent.Add(new StringContent(body.SerializeToString(), Encoding.UTF8, "application/json"), "elevatorSupplierModel");
				var stream = file?.InputStream;
				// Same rule as in AddAsync: without a non-empty stream, only the JSON part is
				// sent.
				if (stream != null && stream.Length > 0)
				{
					var filename = file.FileName;
					if (String.IsNullOrWhiteSpace(filename))
					{
						filename = "file";
					}
					multipartContent.Add(new ByteArrayContent(stream.ToByteArray()), "file", filename);
				}

				request.Content = multipartContent;
				PrepareRequest(client, request, url);
				// The non-generic SendAsync is used, so no value is read back, only the
				// MessageResponse.
				return await SendAsync(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public virtual async Task<MessageResponse> DeleteAsync(string elevatorSupplierModelId, CancellationToken cancellationToken = default)
		{
			if (String.IsNullOrWhiteSpace(elevatorSupplierModelId))
			{
				throw new ArgumentNullException(nameof(elevatorSupplierModelId));
			}
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("Delete?");
			urlBuilder.Append("elevatorSupplierModelId=" + Uri.EscapeDataString(ConvertToString(elevatorSupplierModelId, CultureInfo.InvariantCulture)));

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Delete, url);
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				PrepareRequest(client, request, url);
				return await SendAsync(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public async Task<ValueResponse<string>> UploadImageAsync(string elevatorSupplierModelId, PutFileRequest file, CancellationToken cancellationToken = default)
		{
			if (String.IsNullOrWhiteSpace(elevatorSupplierModelId))
			{
				throw new ArgumentNullException(nameof(elevatorSupplierModelId));
			}
			var stream = file?.InputStream;
			// Here the file is required. A null file, null stream or empty stream throws before
			// the URL is built. Because this check is outside the try, a stream whose Length is
			// unsupported throws its own exception directly rather than an ApiException.
			if (stream == null || stream.Length == 0)
			{
				throw new ArgumentNullException(nameof(file), "stream is not valid");
			}
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("UploadImage?");
			urlBuilder.Append("elevatorSupplierModelId=" + Uri.EscapeDataString(ConvertToString(elevatorSupplierModelId, CultureInfo.InvariantCulture)));

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Put, url);
				var filename = file.FileName;
				if (String.IsNullOrWhiteSpace(filename))
				{
					filename = "file";
				}
				// The form holds a single part named "file", and the id travels in the query
				// string. It has no using of its own: disposing the request at method exit also
				// disposes its Content.
				request.Content = new MultipartFormDataContent
				{
					{ new ByteArrayContent(stream.ToByteArray()), "file", filename}
				};
				// Accept is added after Content here, unlike AddAsync. The order makes no
				// difference, since both are set before PrepareRequest.
				request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));
				PrepareRequest(client, request, url);
				var response = await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);

				if (response.Value != null)
				{
					// Same quote trimming as in AddAsync.
					response.Value = response.Value.Trim('\"');
				}
				return response;
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public virtual async Task<MessageResponse> DeleteImageAsync(string elevatorSupplierModelId, CancellationToken cancellationToken = default)
		{
			if (String.IsNullOrWhiteSpace(elevatorSupplierModelId))
			{
				throw new ArgumentNullException(nameof(elevatorSupplierModelId));
			}
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("DeleteImage?");
			urlBuilder.Append("elevatorSupplierModelId=" + Uri.EscapeDataString(ConvertToString(elevatorSupplierModelId, CultureInfo.InvariantCulture)));

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Put, url);
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				PrepareRequest(client, request, url);
				return await SendAsync(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public virtual async Task<MessageResponse> SetGeoRegionAsync(string elevatorSupplierModelId, string georegion, CancellationToken cancellationToken = default)
		{
			if (String.IsNullOrWhiteSpace(elevatorSupplierModelId))
			{
				throw new ArgumentNullException(nameof(elevatorSupplierModelId));
			}
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("SetGeoRegion?");
			urlBuilder.Append("elevatorSupplierModelId=" + Uri.EscapeDataString(ConvertToString(elevatorSupplierModelId, CultureInfo.InvariantCulture)));
			// georegion is optional. Null leaves the parameter out entirely, while an empty string
			// still sends "&georegion=" with an empty value.
			if (georegion != null)
			{
				// Prefixed with & because the id parameter always comes first after the "?".
				urlBuilder.Append("&georegion=" + Uri.EscapeDataString(ConvertToString(georegion, CultureInfo.InvariantCulture)));
			}

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Put, url);
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				PrepareRequest(client, request, url);
				return await SendAsync(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public virtual async Task<ValueResponse<Stream>> GetDutyCsvAsync(string elevatorSupplierModelId, CancellationToken cancellationToken = default)
		{
			if (String.IsNullOrWhiteSpace(elevatorSupplierModelId))
			{
				throw new ArgumentNullException(nameof(elevatorSupplierModelId));
			}
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("GetDutyCsv?");
			urlBuilder.Append("elevatorSupplierModelId=" + Uri.EscapeDataString(ConvertToString(elevatorSupplierModelId, CultureInfo.InvariantCulture)));

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Get, url);
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				PrepareRequest(client, request, url);
				return await SendAsync<Stream>(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public virtual async Task<MessageResponse> ChangeTitleAsync(NewTitleModel body, CancellationToken cancellationToken = default)
		{
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("ChangeTitle");

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Put, url);
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				// The whole NewTitleModel goes as a JSON body on PUT; the URL carries no query
				// parameters.
				var content = new StringContent(body.SerializeToString(), Encoding.UTF8, "application/json");
				request.Content = content;
				PrepareRequest(client, request, url);
				return await SendAsync(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public virtual async Task<MessageResponse> SetPromoteAsync(string elevatorSupplierModelId, bool? promote, CancellationToken cancellationToken = default)
		{
			if (String.IsNullOrWhiteSpace(elevatorSupplierModelId))
			{
				throw new ArgumentNullException(nameof(elevatorSupplierModelId));
			}
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("SetPromote?");
			urlBuilder.Append("elevatorSupplierModelId=" + Uri.EscapeDataString(ConvertToString(elevatorSupplierModelId, CultureInfo.InvariantCulture)));
			// A null promote leaves the parameter out of the URL. Only an actual true or false
			// value is converted and appended.
			if (promote != null)
			{
				urlBuilder.Append("&promote=" + Uri.EscapeDataString(ConvertToString(promote, CultureInfo.InvariantCulture)));
			}

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Put, url);
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				PrepareRequest(client, request, url);
				return await SendAsync(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public virtual async Task<MessageResponse> CheckIsExtractedOrScannedAsync(string elevatorSupplierModelId, CancellationToken cancellationToken = default)
		{
			if (String.IsNullOrWhiteSpace(elevatorSupplierModelId))
			{
				throw new ArgumentNullException(nameof(elevatorSupplierModelId));
			}
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("CheckIsExtractedOrScanned?");
			urlBuilder.Append("elevatorSupplierModelId=" + Uri.EscapeDataString(ConvertToString(elevatorSupplierModelId, CultureInfo.InvariantCulture)));

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Get, url);
				// A GET with only the id in the query, answered through a MessageResponse rather
				// than a typed value.
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				PrepareRequest(client, request, url);
				return await SendAsync(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public async Task<MessageResponse> CanChangeAsync(string elevatorSupplierModelId, CancellationToken cancellationToken = default)
		{
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("CanChange?");
			// No guard precedes this line, so the id goes straight to ConvertToString and
			// EscapeDataString.
			urlBuilder.Append("elevatorSupplierModelId=" + Uri.EscapeDataString(ConvertToString(elevatorSupplierModelId, CultureInfo.InvariantCulture)));

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Get, url);
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				PrepareRequest(client, request, url);
				return await SendAsync(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public async Task<MessageResponse> CanReadAsync(string elevatorSupplierModelId, CancellationToken cancellationToken = default)
		{
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("CanRead?");
			// Built the same way as CanChangeAsync, differing only in the "CanRead" action name.
			urlBuilder.Append("elevatorSupplierModelId=" + Uri.EscapeDataString(ConvertToString(elevatorSupplierModelId, CultureInfo.InvariantCulture)));

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Get, url);
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				PrepareRequest(client, request, url);
				return await SendAsync(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public virtual async Task<ValueResponse<List<EaFeatureModel>>> GetPossibleFeaturesAsync(string elevatorSupplierModelId, CancellationToken cancellationToken = default)
		{
			if (String.IsNullOrWhiteSpace(elevatorSupplierModelId))
			{
				throw new ArgumentNullException(nameof(elevatorSupplierModelId));
			}

			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("GetPossibleFeatures?");
			urlBuilder.Append("elevatorSupplierModelId=" + Uri.EscapeDataString(ConvertToString(elevatorSupplierModelId, CultureInfo.InvariantCulture)));

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Get, url);
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				PrepareRequest(client, request, url);
				// The type argument is List, where GetAllByFolderAsync asks for an ICollection.
				return await SendAsync<List<EaFeatureModel>>(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}

		public virtual async Task<MessageResponse> DeleteRangeAsync(string[] ids, CancellationToken cancellationToken = default)
		{
			// Both null and an empty array are rejected with ArgumentNullException, so a request
			// always carries at least one id. Duplicate or blank entries are not checked and are
			// sent as given.
			if (ids == null || ids.Length == 0)
			{
				throw new ArgumentNullException(nameof(ids));
			}
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL).Append("DeleteRange?");

			HttpClient client = CurrentHttpClient;
			try
			{
				var url = urlBuilder.ToString();
				using HttpRequestMessage request = new(HttpMethod.Post, url);
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
				// The ids go as a JSON array in the POST body, not in the query, so the URL ends
				// in a bare "DeleteRange?" with no parameters.
				var content = new StringContent(ids.SerializeToString(), Encoding.UTF8, "application/json");
				request.Content = content;
				PrepareRequest(client, request, url);
				return await SendAsync(request, cancellationToken).ConfigureAwait(false);
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var apiEx = new ApiException("An exception was thrown.", (int)System.Net.HttpStatusCode.ExpectationFailed, "Error", null, ex);
				throw apiEx;
			}
		}
	}
}
