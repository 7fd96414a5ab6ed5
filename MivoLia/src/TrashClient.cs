/*
 * Calls the trash endpoints of an HTTP API to list a contract's trashed entries and to delete or
 * restore one entry, a chosen set of entries, or all of them. Each method first checks its
 * arguments. It then builds the URL from BaseUrl, with trailing slashes trimmed, plus a fixed path
 * and escaped query values, and creates a request that asks for JSON. The inherited PrepareRequest
 * receives the request before the inherited SendAsync sends it. An ApiException passes through
 * unchanged, and any other exception raised while building or sending is wrapped in a new
 * ApiException that keeps it as the inner exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MivoLia.Models;

namespace MivoLia
{
    public class TrashClient : Client
	{
		/// <summary>
		/// Passes an already configured Client to the base constructor, and the base class decides
		/// what is taken from it.
		/// </summary>
		public TrashClient(Client source)
			: base(source)
		{
		}

        public TrashClient(string baseUrl, HttpClient httpClient, string jwtToken)
			: base(baseUrl, httpClient, jwtToken)
		{
		}

        public TrashClient(string baseUrl, string jwtToken)
            : base(baseUrl, jwtToken)
        {
        }

		/// <summary>Retrieves all trash entries for a given contract.</summary>
		/// <returns>Success</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public async System.Threading.Tasks.Task<ValueResponse<System.Collections.Generic.ICollection<TrashModel>>> GetAllAsync(string contractId, System.Threading.CancellationToken cancellationToken = default)
        {
			// A null, empty or whitespace-only contractId is rejected here, outside the try block,
			// so the ArgumentNullException reaches the caller without being wrapped.
			if (string.IsNullOrWhiteSpace(contractId))
				throw new System.ArgumentNullException("contractId");

			var urlBuilder_ = new System.Text.StringBuilder();
			// TrimEnd removes every trailing slash, so a base of "host/" or "host//" gives
			// "host/api/Trash/GetAll?". A null BaseUrl leaves a relative path.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Trash/GetAll?");
			// EscapeDataString percent-encodes the value, so an id such as "a&b" becomes "a%26b"
			// and cannot split the query string.
			urlBuilder_.Append("contractId=" + System.Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

			// The client is read once and passed to PrepareRequest, so this call keeps using that
			// instance.
			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url_))
				{
					request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

					PrepareRequest(client_, request_, url_);

					// The typed SendAsync overload returns the result as a ValueResponse around a
					// collection of TrashModel, while the other methods use the untyped overload
					// that returns a MessageResponse.
					return await SendAsync<System.Collections.Generic.ICollection<TrashModel>>(request_, cancellationToken, false).ConfigureAwait(false);
				}
			}
			catch (ApiException)
			{
				// The rethrow keeps API errors from being wrapped a second time by the handler
				// below.
				throw;
			}
			catch (Exception exception)
			{
				// Any failure that is not an ApiException, including one raised while building the
				// URL or sending, is reported as an ApiException with the fixed values passed
				// here.
				throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
			}
		}

		public async Task<MessageResponse> DeleteAsync(string deleteId, string contractId, ObjectType objectType, CancellationToken cancellationToken = default)
		{
			if (string.IsNullOrWhiteSpace(deleteId))
				throw new System.ArgumentNullException("deleteId");

			if (string.IsNullOrWhiteSpace(contractId))
				throw new System.ArgumentNullException("contractId");

			// The NULL member of ObjectType counts as a missing argument.
			if (objectType == ObjectType.NULL)
				throw new System.ArgumentNullException("objectType");

			var urlBuilder_ = new System.Text.StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Trash/Delete?");
			urlBuilder_.Append("deleteId=" + System.Uri.EscapeDataString(ConvertToString(deleteId, System.Globalization.CultureInfo.InvariantCulture)));
			urlBuilder_.Append("&contractId=" + System.Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));
			// The enum value goes through the same conversion and escaping as the string ids, so
			// all three query values are encoded the same way.
			urlBuilder_.Append("&objectType=" + System.Uri.EscapeDataString(ConvertToString(objectType, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				// This sends a DELETE that carries all three values in the query string and has no
				// body.
				using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url_))
				{
					request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

					PrepareRequest(client_, request_, url_);

			    	return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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

		public async Task<MessageResponse> DeleteAllAsync(string contractId, CancellationToken cancellationToken = default)
		{
			if (string.IsNullOrWhiteSpace(contractId))
				throw new System.ArgumentNullException("contractId");

			var urlBuilder_ = new System.Text.StringBuilder();
			// Only the contract id is sent, so the request covers the whole contract rather than a
			// single entry.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Trash/DeleteAll?");
			urlBuilder_.Append("contractId=" + System.Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url_))
				{
					request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

					PrepareRequest(client_, request_, url_);

			    	return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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
		/// This method is virtual so that a derived client can override it. The entry is sent in
		/// the request body rather than in the query string.
		/// </summary>
		public virtual async Task<MessageResponse> RestoreAsync(TrashModelBase body, CancellationToken cancellationToken = default)
		{
			if (body == null)
				throw new System.ArgumentNullException("body");

			var urlBuilder_ = new System.Text.StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Trash/Restore");

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
				{
					request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

					// The body is serialized as TrashModelBase and sent as UTF-8 JSON. Disposing
					// the request also disposes this content.
					var content_ = new StringContent(JsonHelper.SerializeToString<TrashModelBase>(body), System.Text.Encoding.UTF8, "application/json");
					request_.Content = content_;
				
					PrepareRequest(client_, request_, url_);

			    	return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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

        public async Task<MessageResponse> RestoreAllAsync(string contractId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(contractId))
				throw new System.ArgumentNullException("contractId");

			var urlBuilder_ = new System.Text.StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Trash/RestoreAll?");
			urlBuilder_.Append("contractId=" + System.Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				// This sends a PUT with no body, and only the contract id in the query selects
				// what is restored.
				using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url_))
				{
					request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
				
					PrepareRequest(client_, request_, url_);

			    	return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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

        public async Task<MessageResponse> DeleteItemsAsync(IEnumerable<TrashModelBase> items, CancellationToken cancellationToken = default)
        {
            // Both a null sequence and an empty sequence are rejected. Any() reads the start of
            // the sequence, and the serializer enumerates it again later.
            if (items == null || !items.Any())
				throw new System.ArgumentNullException("items");

			var urlBuilder_ = new System.Text.StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/Trash/DeleteItems");

			var client_ = CurrentHttpClient;
			try
			{
				var url_ = urlBuilder_.ToString();
				// This sends a POST that carries the whole list as a JSON array in the body,
				// unlike the single Delete, which puts its values in the query string.
				using (var request_ = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url_))
				{
					request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

					var content_ = new StringContent(JsonHelper.SerializeToString<IEnumerable<TrashModelBase>>(items), System.Text.Encoding.UTF8, "application/json");
					request_.Content = content_;
				
				    PrepareRequest(client_, request_, url_);

			    	return await SendAsync(request_, cancellationToken).ConfigureAwait(false);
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

        private const string APIURL = "/api/Trash/";
    }
}
