/*
 * Calls the /api/Token/ routes to refresh a token and to revoke one. RefreshAsync POSTs a
 * TokenModel as JSON and reads a TokenModel back, while RevokeAsync sends a PUT with no body and
 * returns only a MessageResponse. Both go through PrepareRequest and the base SendAsync with the
 * current HTTP client.
 */
using MivoLia.Models;
using System.Net.Http.Headers;
using System.Text;

namespace MivoLia;


public class TokenClient : Client
{
    private const string APIURL = "/api/Token/";

    #region Constructors

    public TokenClient(Client source) : base(source)
    {
    }

    /// <summary>
    /// The token is optional here, so a client can be built with no token at all.
    /// </summary>
    public TokenClient(string baseUrl, HttpClient httpClient, string? jwtToken = null) : base(baseUrl, httpClient, jwtToken)
    {
    }

    public TokenClient(string baseUrl, string? jwtToken = null) : base(baseUrl, jwtToken)
    {
    }

    #endregion



    /// <summary>
    /// refreshes the token
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public virtual async Task<ValueResponse<TokenModel>> RefreshAsync(TokenModel body, CancellationToken cancellationToken = default)
    {
        // A null model is rejected before the try and surfaces as ArgumentNullException.
        if (body == null)
        {
            throw new ArgumentNullException("body");
        }

        string apiURL = APIURL + "Refresh";

        var urlBuilder_ = new StringBuilder();
        // Trailing slashes are trimmed from BaseUrl so the route's leading slash is not doubled.
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL);

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Post, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
            // The model is serialized with JsonHelper and sent as UTF-8 application/json.
            var content_ = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content_;

            PrepareRequest(client_, request, url_);

            // The reply is read as a TokenModel inside a ValueResponse.
            return await SendAsync<TokenModel>(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }

    /// <summary>
    /// Revokes the token
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public virtual async Task<MessageResponse> RevokeAsync(CancellationToken cancellationToken = default)
    {
        // RevokeAsync takes no arguments and builds a URL with no query string.
        string apiURL = APIURL + "Revoke";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL);

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            // PUT with no content, the only PUT among these clients.
            using var request = new HttpRequestMessage(HttpMethod.Put, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            return await SendAsync(request, cancellationToken).ConfigureAwait(false);
           
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            // Failures other than ApiException, including cancellation, are rethrown as
            // ApiException with code 417 and the cause as inner exception.
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }
}
