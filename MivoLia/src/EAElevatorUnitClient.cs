/*
 * Wraps the server's ElevatorUnit HTTP endpoints as typed asynchronous calls on top of the Client
 * base class. Most methods check their required arguments first, outside any try block, and then
 * build an absolute URL from BaseUrl, the fixed route prefix, an action name and escaped query
 * parameters. Each then creates an HttpRequestMessage with a JSON Accept header, adds a JSON body
 * where the action needs one, passes it with CurrentHttpClient to PrepareRequest, and awaits
 * SendAsync. Calls that return data use the generic SendAsync and yield ValueResponse of the model
 * type, while status-only calls use the non-generic SendAsync and yield MessageResponse. Inside
 * the try, an ApiException passes through unchanged and any other exception is rewrapped as an
 * ApiException with code 417. The class holds no state beyond the route constant; base url, HTTP
 * client and token are handed to the base constructors.
 */
using MivoLia.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MivoLia;



/// <summary>
/// Takes all connection details from Client. Every public call is virtual, so a subclass or test
/// double can override a single endpoint and leave the others alone.
/// </summary>
public class EAElevatorUnitClient: Client
{
    
    /// <summary>
    /// Starts and ends with a slash. Trailing slashes are stripped from the base url before this is
    /// appended, and each action name follows the final slash directly, so a base of host plus Get?
    /// gives host/api/ElevatorUnit/Get?.
    /// </summary>
    private const string APIURL = "/api/ElevatorUnit/";
    
    
    // Obtains an instance of an API Client using information from an existing instance
    public EAElevatorUnitClient(Client source): base(source)
    {}
    
    // Creates an API Client instance using the specified HttpClient
    public EAElevatorUnitClient(string baseUrl, HttpClient httpClient, string jwtToken): base(baseUrl, httpClient, jwtToken)
    {}
    
    // Creates an API Client instance to the specified Base URL
    public EAElevatorUnitClient(string baseUrl, string jwtToken): base(baseUrl, jwtToken)
    {}
    
    
    /// <summary>
    /// Fetches one unit by id with a GET and reads the body as EAElevatorUnitModel inside a
    /// ValueResponse. Null, empty and whitespace-only ids such as "  " are rejected with
    /// ArgumentNullException, not ArgumentException. That throw sits outside the try, so it reaches
    /// the caller as is and is never turned into an ApiException.
    /// </summary>
    public virtual async Task<ValueResponse<EAElevatorUnitModel>> GetAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        // URL assembly runs before the try, so an exception raised by ConvertToString or
        // EscapeDataString reaches the caller unwrapped rather than as a 417 ApiException.
        var urlBuilder = new StringBuilder();
        // TrimEnd removes every trailing slash, so a base ending in one or two slashes still joins
        // with exactly one slash before api. If BaseUrl is null, the empty string is used and the
        // URL stays relative, starting at /api.
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "Get?");
        // The id goes through ConvertToString with the invariant culture and then
        // Uri.EscapeDataString, so reserved characters cannot break the query. For example, an id
        // of a b/c is sent as elevatorUnitId=a%20b%2Fc.
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        // The HTTP client is read once, outside the try, and that same instance is handed to
        // PrepareRequest. An exception thrown by this getter is therefore not converted into
        // ApiException.
        var client = CurrentHttpClient;
        try
        {
            // The URL string is built once and that one string is used for both the request and
            // PrepareRequest, so both see an identical url.
            var url = urlBuilder.ToString();
            // The using declaration disposes the request, together with any content attached to
            // it, when the method returns. That happens only after SendAsync has completed, so the
            // message must not be kept beyond this call.
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            // Asks for JSON. Every method in this class sends this same Accept header, including
            // the ones that return a Stream.
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            // Runs after the method, headers and any body are set and just before sending, so
            // PrepareRequest receives the finished request together with the exact url string.
            PrepareRequest(client, request, url);
            
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context. The third argument, false, is passed by every typed call in
            // this class.
            return await SendAsync<EAElevatorUnitModel>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            // Rethrows ApiException untouched so its original status and details survive. C#
            // requires this catch ahead of catch (Exception), and without it such errors would be
            // wrapped a second time.
            throw;
        }
        catch (Exception ex)
        {
            // Any other exception raised inside the try becomes an ApiException with code 417 and
            // the text Error. This covers creating the message, PrepareRequest and SendAsync, and
            // the original exception is kept as the inner exception.
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Lists the units under one parent elevator group with a GET and reads the reply as a
    /// collection of EAElevatorUnitModel. The group id is validated the same way as a unit id, so
    /// blank input throws ArgumentNullException before any request exists.
    /// </summary>
    public virtual async Task<ValueResponse<ICollection<EAElevatorUnitModel>>> GetAllAsync(string parentElevatorGroupId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(parentElevatorGroupId))
            throw new ArgumentNullException(nameof(parentElevatorGroupId));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetAll?");
        // There is a single query parameter, so no ampersand is appended. A group id of g1 gives
        // GetAll?parentElevatorGroupId=g1.
        urlBuilder.Append($"parentElevatorGroupId={Uri.EscapeDataString(ConvertToString(parentElevatorGroupId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            // The type argument tells SendAsync what to read from the body. Here it is the
            // collection interface rather than a single model.
            return await SendAsync<ICollection<EAElevatorUnitModel>>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    

    /// <summary>
    /// Creates a unit by POSTing an EAElevatorUnitNewModel as JSON and returns the reply as an
    /// EAElevatorUnitModel. Only a null body is rejected locally; the model's fields are passed
    /// through unchecked.
    /// </summary>
    public virtual async Task<ValueResponse<EAElevatorUnitModel>> AddAsync(EAElevatorUnitNewModel body, CancellationToken cancellationToken = default)
    {
        // Checked before the try, so a null body surfaces as ArgumentNullException and not as a
        // wrapped ApiException.
        if (body == null)
            throw new ArgumentNullException(nameof(body));

        var urlBuilder = new StringBuilder();
        // The action name has no question mark because this call sends all its input in the body,
        // not the query.
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "Add");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            // JsonHelper serializes the body, which is then wrapped as UTF-8 text with the
            // application/json content type. Content-Type and Accept therefore both name JSON.
            HttpContent content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            // The content is attached before PrepareRequest runs, so that step sees the body along
            // with the headers.
            request.Content = content;

            PrepareRequest(client, request, url);
            
            return await SendAsync<EAElevatorUnitModel>(request, cancellationToken, false).ConfigureAwait(false);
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
    /// Bulk form of AddAsync. A single POST carries one EAElevatorUnitsNewModel, and the reply is
    /// read as a collection of EAElevatorUnitModel. Only the container object is null-checked
    /// before sending.
    /// </summary>
    public virtual async Task<ValueResponse<ICollection<EAElevatorUnitModel>>> AddElevatorUnitsAsync(EAElevatorUnitsNewModel body, CancellationToken cancellationToken = default)
    {
        if (body == null)
            throw new ArgumentNullException(nameof(body));

        var urlBuilder = new StringBuilder();
        // The action is AddElevatorUnits with no query string. Unlike AddAsync, the reply is typed
        // as a collection.
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "AddElevatorUnits");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();

            using var request = new HttpRequestMessage(HttpMethod.Post, url);
            
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            HttpContent content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content;

            PrepareRequest(client, request, url);
            
            return await SendAsync<ICollection<EAElevatorUnitModel>>(request, cancellationToken, false).ConfigureAwait(false);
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
    /// Sends a Requirements object for one unit with a PUT. The unit id goes in the query, the
    /// requirements go in the JSON body, and the reply is read as EAElevatorUnitModel.
    /// </summary>
    public virtual async Task<ValueResponse<EAElevatorUnitModel>> ApplyAsync(string elevatorUnitId, Requirements body, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        // The body is checked only after the id passes, so a call with both missing reports
        // elevatorUnitId.
        if (body == null)
            throw new ArgumentNullException(nameof(body));

        var urlBuilder = new StringBuilder();
        // The trailing question mark is part of the action string, and the query parameter is
        // appended directly after it.
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "Apply?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            // This PUT carries both a query string and a body. The id is sent only in the query;
            // this method does not add it to the body.
            using var request = new HttpRequestMessage(HttpMethod.Put, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            // The Requirements object is serialized whole; this method adds nothing to it and
            // removes nothing from it.
            HttpContent content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content;

            PrepareRequest(client, request, url);
            
            return await SendAsync<EAElevatorUnitModel>(request, cancellationToken, false).ConfigureAwait(false);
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
    /// Has the same shape as ApplyAsync, but targets the ApplyFilter action. The body is declared
    /// as the base type DutyFilterBase and is handed to JsonHelper exactly as passed. Validation
    /// order is id first, then body.
    /// </summary>
    public virtual async Task<ValueResponse<EAElevatorUnitModel>> ApplyFilterAsync(string elevatorUnitId, DutyFilterBase body, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
      
        if (body == null)
            throw new ArgumentNullException(nameof(body));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "ApplyFilter?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Put, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            HttpContent content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content;

            PrepareRequest(client, request, url);
        
            return await SendAsync<EAElevatorUnitModel>(request, cancellationToken, false).ConfigureAwait(false);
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
    /// PUTs a DutyFilterChangeValue for one unit to the ApplyFilterValue action and reads the reply
    /// as EAElevatorUnitModel. A blank id or a null body throws before any URL is built.
    /// </summary>
    public virtual async Task<ValueResponse<EAElevatorUnitModel>> ApplyFilterValueAsync(string elevatorUnitId, DutyFilterChangeValue body, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        if (body == null)
            throw new ArgumentNullException(nameof(body));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "ApplyFilterValue?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Put, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            HttpContent content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content;
            
            PrepareRequest(client, request, url);
            
            return await SendAsync<EAElevatorUnitModel>(request, cancellationToken, false).ConfigureAwait(false);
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
    /// Removes one filter from a unit with a DELETE that has no body. Both the unit id and the
    /// filter column value go in the query, and both must be non-blank.
    /// </summary>
    public virtual async Task<ValueResponse<EAElevatorUnitModel>> RemoveFilterAsync(string elevatorUnitId, string filterColumnValue, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        // The filter value is validated like an id. Empty or whitespace-only values throw
        // ArgumentNullException, so a filter whose value is blank cannot be removed through this
        // call.
        if (string.IsNullOrWhiteSpace(filterColumnValue))
            throw new ArgumentNullException(nameof(filterColumnValue));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "RemoveFilter?");
        // The ampersand is appended right after the first value so the second parameter can
        // follow. For unit u1 and column value Load Class, the query becomes
        // elevatorUnitId=u1&filterColumnValue=Load%20Class.
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}&");
        urlBuilder.Append($"filterColumnValue={Uri.EscapeDataString(ConvertToString(filterColumnValue, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            // This DELETE reads a typed reply. The result is parsed as the unit model, unlike
            // DeleteAsync, which uses the message-only send.
            using var request = new HttpRequestMessage(HttpMethod.Delete, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<EAElevatorUnitModel>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    
    /// <summary>
    /// Calls the Clone action for an existing unit with a PUT and reads the reply as an
    /// EAElevatorUnitModel. The query key is sourceElevatorUnitId, matching the parameter name.
    /// </summary>
    public virtual async Task<ValueResponse<EAElevatorUnitModel>> CloneAsync(string sourceElevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(sourceElevatorUnitId))
            throw new ArgumentNullException(nameof(sourceElevatorUnitId));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "Clone?");
        urlBuilder.Append($"sourceElevatorUnitId={Uri.EscapeDataString(ConvertToString(sourceElevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            // No Content is set, so the PUT goes out without a body; the query holds the only
            // input.
            using var request = new HttpRequestMessage(HttpMethod.Put, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<EAElevatorUnitModel>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Deletes a unit by id with a DELETE. It uses the non-generic SendAsync, so the caller gets a
    /// MessageResponse and no model.
    /// </summary>
    public virtual async Task<MessageResponse> DeleteAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "Delete?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Delete, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            // The two-argument SendAsync has no type parameter and no third flag. Every method in
            // this class that returns MessageResponse uses this form.
            return await SendAsync(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    
    /// <summary>
    /// Triggers the ApplyShaftBimModelChanges action for one unit with a POST that has no body, and
    /// returns only a MessageResponse.
    /// </summary>
    public virtual async Task<MessageResponse> ApplyShaftBimModelChangesAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "ApplyShaftBimModelChanges?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            // This POST has no Content; the unit id in the query is the whole payload.
            using var request = new HttpRequestMessage(HttpMethod.Post, url);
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
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    
    /// <summary>
    /// Fetches the GetDutyCsv result for a unit. Blank ids throw before the request is built, as in
    /// the other id-based calls.
    /// </summary>
    public virtual async Task<ValueResponse<Stream>> GetDutyCsvAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));

        var urlBuilder = new StringBuilder();
        // A unit id of u1 gives GetDutyCsv?elevatorUnitId=u1.
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetDutyCsv?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            // The Accept header still names JSON, exactly as in the model-returning calls.
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            // The type argument Stream makes the result a ValueResponse<Stream> rather than a
            // deserialized model.
            return await SendAsync<Stream>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Moves a unit to a new index with a PUT that has two query parameters and no body, and
    /// returns a MessageResponse. Although the parameter is named sourceElevatorUnitId, it is sent
    /// under the query key elevatorUnitId. newIndex is not range-checked here, so any int,
    /// including zero and negative values, goes to the server.
    /// </summary>
    public virtual async Task<MessageResponse> MoveAsync(string sourceElevatorUnitId, int newIndex, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(sourceElevatorUnitId))
            throw new ArgumentNullException(nameof(sourceElevatorUnitId));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "Move?");
        // The ampersand appended here separates the id from newIndex, so the query reads
        // elevatorUnitId=...&newIndex=....
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(sourceElevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}&");
        // The int goes through the same ConvertToString and EscapeDataString steps as the string
        // ids, with the invariant culture passed in.
        urlBuilder.Append($"newIndex={Uri.EscapeDataString(ConvertToString(newIndex, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            // A PUT with no Content; both values travel in the query string.
            using var request = new HttpRequestMessage(HttpMethod.Put, url);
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
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Reads model-selection filter options for a unit with a GET and parses them as
    /// PossibleModelSelectionFilters. This method and every other GetPossible... method share one
    /// shape: a single elevatorUnitId query parameter, no body, and a result type specific to the
    /// action.
    /// </summary>
    public virtual async Task<ValueResponse<PossibleModelSelectionFilters>> GetPossibleModelSelectionFiltersAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetPossibleModelSelectionFilters?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<PossibleModelSelectionFilters>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    /// <summary>
    /// GETs the GetPossibleFrontEntranceFilters action and reads the reply as
    /// PossibleFrontEntranceFilters. The rear, left and right entrance methods below all share
    /// PossibleEntranceFilters instead.
    /// </summary>
    public virtual async Task<ValueResponse<PossibleFrontEntranceFilters>> GetPossibleFrontEntranceFiltersAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetPossibleFrontEntranceFilters?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<PossibleFrontEntranceFilters>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Returns PossibleMainSettingsFilters for a unit from the GetPossibleMainSettingsFilters
    /// action. A blank id throws before any request object is created.
    /// </summary>
    public virtual async Task<ValueResponse<PossibleMainSettingsFilters>> GetPossibleMainSettingsFiltersAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetPossibleMainSettingsFilters?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<PossibleMainSettingsFilters>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Returns PossibleCabinFilters for a unit. Apart from the action name and result type, the
    /// request is built exactly like the other GetPossible... calls.
    /// </summary>
    public virtual async Task<ValueResponse<PossibleCabinFilters>> GetPossibleCabinFiltersAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetPossibleCabinFilters?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<PossibleCabinFilters>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Returns PossibleSiteFilters from the GetPossibleSiteFilters action, keyed only by
    /// elevatorUnitId.
    /// </summary>
    public virtual async Task<ValueResponse<PossibleSiteFilters>> GetPossibleSiteFiltersAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetPossibleSiteFilters?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<PossibleSiteFilters>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Returns PossibleBuildingFilters for a unit through a GET without a body.
    /// </summary>
    public virtual async Task<ValueResponse<PossibleBuildingFilters>> GetPossibleBuildingFiltersAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetPossibleBuildingFilters?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<PossibleBuildingFilters>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Returns PossibleManufacturerFilters. A failure inside the try reaches the caller as an
    /// ApiException, either the original one or a 417 wrapper.
    /// </summary>
    public virtual async Task<ValueResponse<PossibleManufacturerFilters>> GetPossibleManufacturerFiltersAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetPossibleManufacturerFilters?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<PossibleManufacturerFilters>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Returns rear-entrance options as the shared PossibleEntranceFilters type. Callers can tell
    /// rear, left and right apart only by which method they called.
    /// </summary>
    public virtual async Task<ValueResponse<PossibleEntranceFilters>> GetPossibleRearEntranceFiltersAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetPossibleRearEntranceFilters?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<PossibleEntranceFilters>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Reads left-entrance options from the GetPossiblelLeftEntranceFilters action, as the same
    /// PossibleEntranceFilters type used for rear and right.
    /// </summary>
    public virtual async Task<ValueResponse<PossibleEntranceFilters>> GetPossiblelLeftEntranceFiltersAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetPossiblelLeftEntranceFilters?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<PossibleEntranceFilters>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Right-entrance form of the two methods above, sending the GetPossibleRightEntranceFilters
    /// action and returning the same PossibleEntranceFilters type.
    /// </summary>
    public virtual async Task<ValueResponse<PossibleEntranceFilters>> GetPossibleRightEntranceFiltersAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetPossibleRightEntranceFilters?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<PossibleEntranceFilters>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// POSTs an EAElevatorUnitNewModel to the FindFirstPossibleTemplate action and reads the reply
    /// as an EAElevatorUnitModel. Only a null body is rejected locally.
    /// </summary>
    public virtual async Task<ValueResponse<EAElevatorUnitModel>> FindFirstPossibleTemplateAsync(EAElevatorUnitNewModel body, CancellationToken cancellationToken = default)
    {
        if (body == null)
            throw new ArgumentNullException(nameof(body));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "FindFirstPossibleTemplate");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            // The body has the same model type AddAsync sends, so a value prepared for AddAsync
            // can be passed here unchanged.
            HttpContent content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content;

            PrepareRequest(client, request, url);
            
            return await SendAsync<EAElevatorUnitModel>(request, cancellationToken, false).ConfigureAwait(false);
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
    /// Sends a NewTitleModel with a PUT and returns a MessageResponse. No argument guard precedes
    /// the request, so a null body goes straight to JsonHelper, and any non-ApiException that
    /// results is wrapped as a 417 ApiException.
    /// </summary>
    public virtual async Task<MessageResponse> ChangeTitleAsync(NewTitleModel body, CancellationToken cancellationToken = default)
    {
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "ChangeTitle");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Put, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            // Serialization runs inside the try, here and in every body-taking method, so a
            // serializer failure is wrapped into ApiException instead of escaping raw.
            HttpContent content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content;

            PrepareRequest(client, request, url);
            
            return await SendAsync(request, cancellationToken).ConfigureAwait(false);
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
    /// GETs a DtoDownloadToken for one unit from the PrepareTemplateFileDownload action. The file
    /// itself is fetched by DownloadTemplateFileAsync, which takes an accessId instead of a unit
    /// id.
    /// </summary>
    public virtual async Task<ValueResponse<DtoDownloadToken>> PrepareTemplateFileDownloadAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));

        var urlBuilder = new StringBuilder();
        // A unit id of u1 gives PrepareTemplateFileDownload?elevatorUnitId=u1.
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "PrepareTemplateFileDownload?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<DtoDownloadToken>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// GETs the template file as a ValueResponse&lt;Stream&gt;. The only query parameter is
    /// accessId, blank values are rejected, and no unit id is sent.
    /// </summary>
    public virtual async Task<ValueResponse<Stream>> DownloadTemplateFileAsync(string accessId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(accessId))
            throw new ArgumentNullException(nameof(accessId));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "DownloadTemplateFile?");
        // accessId is escaped like every other parameter. A value containing + or = is sent with
        // %2B and %3D in their place.
        urlBuilder.Append($"accessId={Uri.EscapeDataString(ConvertToString(accessId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<Stream>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Sends a POST without a body to the CalculateChanges action for one unit. The outcome is
    /// reported only through the MessageResponse.
    /// </summary>
    public virtual async Task<MessageResponse> CalculateChangesAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "CalculateChanges?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Post, url);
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
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    
    /// <summary>
    /// Queries the CheckIsCalculating action for a unit. Because there is no typed payload, it
    /// returns the MessageResponse from the non-generic SendAsync.
    /// </summary>
    public virtual async Task<MessageResponse> CheckIsCalculatingAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "CheckIsCalculating?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            // Uses GET, whereas CalculateChangesAsync posts; neither call sends a body.
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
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
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Builds the same request shape as GetAsync but aimed at the Find action: a GET with
    /// elevatorUnitId, with the reply read as EAElevatorUnitModel.
    /// </summary>
    public virtual async Task<ValueResponse<EAElevatorUnitModel>> FindAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "Find?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<EAElevatorUnitModel>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Builds the same request shape as GetAllAsync but aimed at the FindAll action. A group id of
    /// g1 gives FindAll?parentElevatorGroupId=g1, and the reply is read as a collection of
    /// EAElevatorUnitModel.
    /// </summary>
    public virtual async Task<ValueResponse<ICollection<EAElevatorUnitModel>>> FindAllAsync(string parentElevatorGroupId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(parentElevatorGroupId))
            throw new ArgumentNullException(nameof(parentElevatorGroupId));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "")
            .Append(APIURL + "FindAll?");
        urlBuilder.Append($"parentElevatorGroupId={Uri.EscapeDataString(ConvertToString(parentElevatorGroupId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<ICollection<EAElevatorUnitModel>>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Returns PossibleShaftFilters for a unit, using the same single-parameter GET as the other
    /// GetPossible... calls.
    /// </summary>
    public virtual async Task<ValueResponse<PossibleShaftFilters>> GetPossibleShaftFiltersAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetPossibleShaftFilters?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<PossibleShaftFilters>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Reads adjustment parameters by POSTing the requested names as AdjustmentParameterNames and
    /// receiving AdjustmentParameters. A null names object throws before the request is built.
    /// </summary>
    public virtual async Task<ValueResponse<AdjustmentParameters>> ReadAdjustmentParametersAsync(AdjustmentParameterNames body, CancellationToken cancellationToken = default)
    {
        if (body == null)
            throw new ArgumentNullException(nameof(body));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "ReadAdjustmentParameters");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            // This method reads data but still uses POST, because the parameter names travel in a
            // JSON body, which none of the GET calls in this class carry.
            using var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            HttpContent content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content;
            
            PrepareRequest(client, request, url);
            
            return await SendAsync<AdjustmentParameters>(request, cancellationToken, false).ConfigureAwait(false);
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
    /// Takes the same AdjustmentParameters type that ReadAdjustmentParametersAsync returns, so a
    /// value that was read can be edited and posted back. The reply is read as TweakResponses.
    /// </summary>
    public virtual async Task<ValueResponse<TweakResponses>> WriteAdjustmentParametersAsync(AdjustmentParameters body, CancellationToken cancellationToken = default)
    {
        if (body == null)
            throw new ArgumentNullException(nameof(body));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "WriteAdjustmentParameters");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            // The whole parameter set is serialized; this method does not filter it or compare it
            // with values read earlier.
            HttpContent content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content;
            
            PrepareRequest(client, request, url);
            
            // The result type differs from the input: TweakResponses, not AdjustmentParameters.
            return await SendAsync<TweakResponses>(request, cancellationToken, false).ConfigureAwait(false);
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
    /// GETs the EAElevatorUnitSettings of one unit, keyed by elevatorUnitId. A blank id throws
    /// ArgumentNullException before any request is made.
    /// </summary>
    public virtual async Task<ValueResponse<EAElevatorUnitSettings>> GetSettingsAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetSettings?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<EAElevatorUnitSettings>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    
    /// <summary>
    /// GETs DialogSettings for a unit and a dialog key. Both must be non-blank, and they are
    /// checked in parameter order.
    /// </summary>
    public virtual async Task<ValueResponse<DialogSettings>> GetDialogSettingsAsync(string elevatorUnitId, string dialogKey, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        // Runs only after elevatorUnitId passes, so a call with both blank reports elevatorUnitId.
        if (string.IsNullOrWhiteSpace(dialogKey))
            throw new ArgumentNullException(nameof(dialogKey));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetDialogSettings?");
        // The ampersand joins the two parameters. For unit u1 and key cabin/door, the query is
        // elevatorUnitId=u1&dialogKey=cabin%2Fdoor.
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}&");
        urlBuilder.Append($"dialogKey={Uri.EscapeDataString(ConvertToString(dialogKey, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<DialogSettings>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }

    /// <summary>
    /// Saves unit settings by POSTing a SaveElevatorUnitSettingsModel and returns a
    /// MessageResponse. No unit id appears in the URL; everything the server receives is in the
    /// JSON body.
    /// </summary>
    public virtual async Task<MessageResponse> SaveSettingsAsync(SaveElevatorUnitSettingsModel body, CancellationToken cancellationToken = default)
    {
        if (body == null)
            throw new ArgumentNullException(nameof(body));

        var urlBuilder = new StringBuilder();
        // There is no query string; the action name ends the URL.
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "SaveSettings");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            
            using var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            HttpContent content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content;

            PrepareRequest(client, request, url);

            // Message-only send: the saved settings are not returned as a model.
            return await SendAsync(request, cancellationToken).ConfigureAwait(false);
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
    /// POSTs a SaveDialogSettingsModel to the SaveDialogSettings action and returns a
    /// MessageResponse. As with SaveSettingsAsync, the URL carries only the action name and a null
    /// body throws before the try.
    /// </summary>
    public virtual async Task<MessageResponse> SaveDialogSettingsAsync(SaveDialogSettingsModel body, CancellationToken cancellationToken = default)
    {
        if (body == null)
            throw new ArgumentNullException(nameof(body));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "SaveDialogSettings");

        var client = CurrentHttpClient;
        
        try
        {
            var url = urlBuilder.ToString();
            
            using var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            HttpContent content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content;

            PrepareRequest(client, request, url);
            
            return await SendAsync(request, cancellationToken).ConfigureAwait(false);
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
    /// POSTs a SaveDoorFrontOptionsModel to the SaveDoorFrontOptionsSettings action and returns a
    /// MessageResponse. The body type differs from the DoorFrontOptionsModel list that
    /// GetDoorFrontOptionsAsync returns.
    /// </summary>
    public virtual async Task<MessageResponse> SaveDoorFrontOptionsSettingsAsync(SaveDoorFrontOptionsModel body, CancellationToken cancellationToken = default)
    {
        if (body == null)
            throw new ArgumentNullException(nameof(body));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "SaveDoorFrontOptionsSettings");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            
            using var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            HttpContent content = new StringContent(JsonHelper.SerializeToString(body), Encoding.UTF8, "application/json");
            request.Content = content;

            PrepareRequest(client, request, url);

            return await SendAsync(request, cancellationToken).ConfigureAwait(false);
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
    /// GETs the door front options for a unit and reads them into a concrete List rather than the
    /// ICollection interface used by the list calls above.
    /// </summary>
    public virtual async Task<ValueResponse<List<DoorFrontOptionsModel>>> GetDoorFrontOptionsAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetDoorFrontOptions?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;
        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);

            // List<T> here rather than ICollection<T>, so the caller gets index access without
            // converting.
            return await SendAsync<List<DoorFrontOptionsModel>>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Returns PossibleCounterweightFilters for a unit through the usual single-parameter GET.
    /// </summary>
    public virtual async Task<ValueResponse<PossibleCounterweightFilters>> GetPossibleCounterweightFiltersAsync(string elevatorUnitId, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "GetPossibleCounterweightFilters?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            return await SendAsync<PossibleCounterweightFilters>(request, cancellationToken, false).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
    
    /// <summary>
    /// Deletes stored dialog settings for a unit with a DELETE that has no body. The query key here
    /// is dialogSettingsKey, whereas GetDialogSettingsAsync sends dialogKey.
    /// </summary>
    public virtual async Task<MessageResponse> RemoveDialogSettingsAsync(string elevatorUnitId, string dialogSettingsKey, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(elevatorUnitId))
            throw new ArgumentNullException(nameof(elevatorUnitId));
        
        // Blank keys are refused in the same way as blank ids, and this check runs second.
        if (string.IsNullOrWhiteSpace(dialogSettingsKey))
            throw new ArgumentNullException(nameof(dialogSettingsKey));

        var urlBuilder = new StringBuilder();
        urlBuilder.Append(BaseUrl?.TrimEnd('/') ?? "").Append(APIURL + "RemoveDialogSettings?");
        urlBuilder.Append($"elevatorUnitId={Uri.EscapeDataString(ConvertToString(elevatorUnitId, System.Globalization.CultureInfo.InvariantCulture))}&");
        // For unit u1 and key cabin/door, the query is
        // elevatorUnitId=u1&dialogSettingsKey=cabin%2Fdoor.
        urlBuilder.Append($"dialogSettingsKey={Uri.EscapeDataString(ConvertToString(dialogSettingsKey, System.Globalization.CultureInfo.InvariantCulture))}");

        var client = CurrentHttpClient;

        try
        {
            var url = urlBuilder.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Delete, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client, request, url);
            
            // Returns only the message; no model of the remaining settings comes back.
            return await SendAsync(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
        }
    }
}
