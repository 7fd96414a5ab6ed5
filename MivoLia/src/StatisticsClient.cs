/*
 * Posts analytics data to the /api/Statistics/ routes and reads analytics back, sending each
 * argument as a JSON body. Both methods check the body, join the base URL with the route, build a
 * POST that accepts JSON, pass it through PrepareRequest with the current HTTP client and await
 * the base class SendAsync.
 */
using MivoLia.Models;
using System.Net.Http.Headers;
using System.Text;

namespace MivoLia;
public class StatisticsClient : Client
{
    /// <summary>
    /// The leading slash pairs with the trimmed base URL, so one slash separates them when a base
    /// is set.
    /// </summary>
    private const string APIURL = "/api/Statistics/";

    #region Constructors

    public StatisticsClient(Client source) : base(source)
    {
    }

    public StatisticsClient(string baseUrl, HttpClient httpClient, string? jwtStatistics = null) : base(baseUrl, httpClient, jwtStatistics)
    {
    }

    public StatisticsClient(string baseUrl, string? jwtStatistics = null) : base(baseUrl, jwtStatistics)
    {
    }

    #endregion


	/// <summary>
	/// Add an Analytics record to the database (using a static site token) This is the EV-Link method
	/// </summary>
	/// <remarks>
	/// </remarks>
	/// <exception cref="ApiException">A server side error occurred.</exception>
	public virtual async Task<MessageResponse> AddAnalyticsAsync(EAElevatorGroupAnalyticsRecord body, CancellationToken cancellationToken = default)
	{
		// Checked outside the try block, so a null body reaches the caller as
		// ArgumentNullException, not ApiException.
		if (body == null)
		{
			throw new ArgumentNullException("body");
		}

		string apiURL = APIURL + "AddAnalytics";

		var urlBuilder_ = new StringBuilder();
		// TrimEnd drops every trailing slash, so a base of "host//" gives
		// "host/api/Statistics/AddAnalytics"; a null BaseUrl leaves only the relative path.
		urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL);

		var client_ = CurrentHttpClient;

		try
		{
			var url_ = urlBuilder_.ToString();
			using var request = new HttpRequestMessage(HttpMethod.Post, url_);
			request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));			
            var content_ = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
			request.Content = content_;

			PrepareRequest(client_, request, url_);

			return await SendAsync(request, cancellationToken).ConfigureAwait(false);			
		}
		catch (ApiException) { throw; }
		catch (Exception exception)
		{
			// Serialization, request preparation, transport failures and cancellation all end here
			// and are rethrown as ApiException with code 417 and the original as inner exception;
			// an ApiException is passed on unchanged by the catch above.
			throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
		}
	}


    /// <summary>
    /// Get a list of AnalyticsRecords for the user
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public async Task<ValueResponse<ICollection<EAAnalyticsModel>>> GetAnalyticsAsync(AnalyticsRequestModel body, CancellationToken cancellationToken = default)
    {
        if (body == null)
        {
            throw new ArgumentNullException("body");
        }

        string apiURL = APIURL + "GetAnalytics";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL);

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Post, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
            var content_ = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content_;

            PrepareRequest(client_, request, url_);

            // Read as a typed collection inside a ValueResponse, where AddAnalyticsAsync gets a
            // plain MessageResponse.
            return await SendAsync<ICollection<EAAnalyticsModel>>(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }
}
