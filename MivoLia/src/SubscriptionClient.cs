/*
 * Wraps the /api/Subscription/ routes that list plans, read plans and subscriptions, preview and
 * apply a plan change, pause, restart or cancel a subscription and list transactions for a
 * contract. Each method appends its route and escaped query parameters to the trimmed base URL,
 * builds a request that accepts JSON, hands it to PrepareRequest with the current HTTP client,
 * then awaits SendAsync. Reads use GET and return a ValueResponse of the model. Pause, restart and
 * cancel POST with no body and return a MessageResponse, while ModifyContractSubscriptionAsync
 * POSTs but returns a ValueResponse. The class holds no fields of its own apart from the route
 * constant.
 */
using MivoLia.Models;
using System.Net.Http.Headers;
using System.Text;

namespace MivoLia;


public class SubscriptionClient : Client
{
    /// <summary>
    /// Route prefix joined after the base URL; each method appends its own segment and a "?" before
    /// the query.
    /// </summary>
    private const string APIURL = "/api/Subscription/";

    #region Constructors

    /// <summary>
    /// Creates a subscription client from an existing Client; which settings carry over is up to
    /// the base constructor.
    /// </summary>
    public SubscriptionClient(Client source) : base(source)
    {
    }

    /// <summary>
    /// Here the token is a required string, where the statistics and token clients make it
    /// optional.
    /// </summary>
    public SubscriptionClient(string baseUrl, HttpClient httpClient, string jwtToken) : base(baseUrl, httpClient, jwtToken)
    {
    }

    public SubscriptionClient(string baseUrl, string jwtToken) : base(baseUrl, jwtToken)
    {
    }

    #endregion


	/// <summary>
	/// Get all the plans available for a contract based on the buildings in the contract
	/// </summary>
	/// <remarks>
	/// </remarks>
	/// <exception cref="ApiException">A server side error occurred.</exception>
	public async Task<ValueResponse<ICollection<PlanModel>>> GetPlansAsync(string contractId, CancellationToken cancellationToken = default)
	{
		string apiURL = APIURL + "GetPlans";

		var urlBuilder_ = new StringBuilder();
		urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
		// EscapeDataString percent-encodes reserved characters, so an id "a b/c" travels as
		// "contractId=a%20b%2Fc" and cannot split the query.
		urlBuilder_.Append("contractId=").Append(System.Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

		// The client is read once before the try, and that same instance is passed to
		// PrepareRequest.
		var client_ = CurrentHttpClient;

		try
		{
			var url_ = urlBuilder_.ToString();
			// GET with no content; the contract id is the only input and it rides in the query
			// string.
			using var request = new HttpRequestMessage(HttpMethod.Get, url_);
			request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

			PrepareRequest(client_, request, url_);

			// The server reply is read as a collection of PlanModel wrapped in a ValueResponse.
			return await SendAsync<ICollection<PlanModel>>(request, cancellationToken).ConfigureAwait(false);
		}
		catch (ApiException) { throw; }
		catch (Exception exception)
		{
			// Anything other than ApiException thrown while building or sending, cancellation
			// included, becomes ApiException with code 417 and keeps the cause as inner exception;
			// the same wrapping closes every method in this class.
			throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
		}
	}

    /// <summary>
    /// Gets the plan that in effect for the contract.
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public async Task<ValueResponse<PlanModel>> GetPlanForContractAsync(string contractId, CancellationToken cancellationToken = default)
    {
        // Null, empty and whitespace-only ids all fail here, before the try, so the caller sees
        // ArgumentNullException and never ApiException; "  " is rejected just like null.
        if (string.IsNullOrWhiteSpace(contractId))
        {
            throw new ArgumentNullException(nameof(contractId));
        }

        string apiURL = APIURL + "GetPlanForContract";

        var urlBuilder_ = new StringBuilder();
        // BaseUrl is trimmed of trailing slashes so the route's leading slash is not doubled; with
        // a null BaseUrl the URL stays relative.
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        urlBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            // The using declaration disposes the request only after SendAsync has been awaited,
            // when the method leaves this scope.
            using var request = new HttpRequestMessage(HttpMethod.Get, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            // A single PlanModel comes back, not a list as in GetPlansAsync.
            return await SendAsync<PlanModel>(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }

    /// <summary>
    /// Gets a plan by its Id. Independent to a contract
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public async Task<ValueResponse<PlanModel>> GetPlanByIdAsync(string planId, CancellationToken cancellationToken = default)
    {
        // The plan id is a string here, while ModifyContractSubscriptionAsync and
        // GetSubscriptionPreviewUpdateAsync take an int.
        if (string.IsNullOrWhiteSpace(planId))
        {
            throw new ArgumentNullException(nameof(planId));
        }

        string apiURL = APIURL + "GetPlanById";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        // The query key is planId instead of contractId, and no contract id is sent with this
        // lookup.
        urlBuilder_.Append("planId=").Append(Uri.EscapeDataString(ConvertToString(planId, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            // Same PlanModel result type as GetPlanForContractAsync, so callers can treat both
            // replies alike.
            return await SendAsync<PlanModel>(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }

    /// <summary>
    /// Gets the active subscription for the contract
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public async Task<ValueResponse<SubscriptionModel>> GetSubscriptionForContractAsync(string contractId, CancellationToken cancellationToken = default)
    {
        // Rejects null, "" and "   " alike, so every contract id that reaches the query has at
        // least one non-space character.
        if (string.IsNullOrWhiteSpace(contractId))
        {
            throw new ArgumentNullException(nameof(contractId));
        }

        string apiURL = APIURL + "GetSubscriptionForContract";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        urlBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            return await SendAsync<SubscriptionModel>(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }

    /// <summary>
    /// Gets a subscription by its Id
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public async Task<ValueResponse<SubscriptionModel>> GeSubscriptionByIdAsync(string subscriptionId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(subscriptionId))
        {
            throw new ArgumentNullException(nameof(subscriptionId));
        }

        // The route segment is GeSubscriptionById, spelled exactly as the method name; the request
        // only resolves if the server route has that spelling.
        string apiURL = APIURL + "GeSubscriptionById";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        // The query key is subscriptionId, the only place in this class a subscription id is sent.
        urlBuilder_.Append("subscriptionId=").Append(Uri.EscapeDataString(ConvertToString(subscriptionId, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = CurrentHttpClient;

        try
        {
            // url_ is built once and passed both to the request and to PrepareRequest.
            var url_ = urlBuilder_.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            return await SendAsync<SubscriptionModel>(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }

    /// <summary>
    /// Changes the plan to a new one for a contract
    /// This needs to be called from  the ChargeBee APP site
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public virtual async Task<ValueResponse<SubscriptionUpdateModel>> ModifyContractSubscriptionAsync(string contractId, int planId, CancellationToken cancellationToken = default)
    {
        // Same guard as the read methods; planId, being an int, gets no check, so zero or a
        // negative value is sent as given.
        if (string.IsNullOrWhiteSpace(contractId))
        {
            throw new ArgumentNullException(nameof(contractId));
        }

        string apiURL = APIURL + "ModifyContractSubscription";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        // Two query parameters joined by "&": the escaped contract id, then the plan id passed
        // through ConvertToString with the invariant culture and escaped as well.
        urlBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
        urlBuilder_.Append("planId=").Append(Uri.EscapeDataString(ConvertToString(planId, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            // POST with no content: both inputs travel in the query string, not in a JSON body as
            // in the statistics and token clients.
            using var request = new HttpRequestMessage(HttpMethod.Post, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            // The reply is read as a SubscriptionUpdateModel inside a ValueResponse, unlike the
            // other POST methods here, which return a MessageResponse.
            return await SendAsync<SubscriptionUpdateModel>(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }

    /// <summary>
    /// pauses the active subscription for the contract
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public virtual async Task<MessageResponse> PauseContractSubscriptionAsync(string contractId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(contractId))
        {
            throw new ArgumentNullException(nameof(contractId));
        }

        // Pause, restart and cancel differ only in this route segment; the request shape and
        // result type are the same.
        string apiURL = APIURL + "PauseContractSubscription";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        urlBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            // POST with no body; the action is selected by the route alone.
            using var request = new HttpRequestMessage(HttpMethod.Post, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            // The non-generic SendAsync supplies the MessageResponse this method returns; no typed
            // value is read.
            return await SendAsync(request, cancellationToken).ConfigureAwait(false);  
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }

    /// <summary>
    /// Restarts the active subscription for the contract
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public virtual async Task<MessageResponse> RestartContractSubscriptionAsync(string contractId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(contractId))
        {
            throw new ArgumentNullException(nameof(contractId));
        }

        // Mirrors PauseContractSubscriptionAsync with only the route segment changed.
        string apiURL = APIURL + "RestartContractSubscription";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        urlBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Post, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            // Returns the MessageResponse from the non-generic SendAsync as it is.
            return await SendAsync(request, cancellationToken).ConfigureAwait(false);
           
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }


    /// <summary>
    /// Gets all the transactions for the contract
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public async Task<ValueResponse<ICollection<TransactionsModel>>> GetTransactionsForContractAsync(string contractId, CancellationToken cancellationToken = default)
    {
        // The guard runs before the URL is built, so a whitespace contract id never reaches the
        // server.
        if (string.IsNullOrWhiteSpace(contractId))
        {
            throw new ArgumentNullException(nameof(contractId));
        }

        string apiURL = APIURL + "GetTransactionsForContract";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        urlBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

        // Query building and the client lookup stay outside the try, so a failure there is not
        // converted to ApiException.
        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            // Transactions come back as a collection of TransactionsModel inside a ValueResponse.
            return await SendAsync<ICollection<TransactionsModel>>(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }

    /// <summary>
    /// Gets the impact of updating the plan to a new one for a contract
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public virtual async Task<ValueResponse<SubscriptionPreviewUpdateModel>> GetSubscriptionPreviewUpdateAsync(string contractId, int planId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(contractId))
        {
            throw new ArgumentNullException(nameof(contractId));
        }

        // Preview takes the same two parameters as ModifyContractSubscriptionAsync, but sends them
        // with GET instead of POST.
        string apiURL = APIURL + "GetSubscriptionPreviewUpdate";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        urlBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
        // Built the same way as in ModifyContractSubscriptionAsync, so both methods produce
        // identical query strings for the same arguments.
        urlBuilder_.Append("planId=").Append(Uri.EscapeDataString(ConvertToString(planId, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            return await SendAsync<SubscriptionPreviewUpdateModel>(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }

    /// <summary>
    /// cancels the active subscription for the contract
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public virtual async Task<MessageResponse>  CancelContractSubscriptionAsync(string contractId, CancellationToken cancellationToken = default)
    {
        // Like the other state-changing methods this one is virtual, so a subclass can override
        // it.
        if (string.IsNullOrWhiteSpace(contractId))
        {
            throw new ArgumentNullException(nameof(contractId));
        }

        string apiURL = APIURL + "CancelContractSubscription";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        // The contract id is escaped like every other query value; an id containing "&" has it
        // sent as "%26", so it cannot add a parameter.
        urlBuilder_.Append("contractId=").Append(Uri.EscapeDataString(ConvertToString(contractId, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            // POST with no body, like pause and restart; only the route segment differs.
            using var request = new HttpRequestMessage(HttpMethod.Post, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            // MessageResponse from the non-generic SendAsync, as for pause and restart.
            return await SendAsync(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            // Same 417 wrapping as every other method; an ApiException raised by SendAsync keeps
            // its own details.
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }
}
