/*
 * Wraps the selections endpoints of a remote service, one async method per endpoint, each posting
 * a JSON body built from the caller's filter model and returning the parsed reply. Every method
 * follows the same path: default or reject a null body, then join BaseUrl, the shared APIURL
 * prefix and an endpoint name into a URL. It then builds a POST with a JSON Accept header and
 * UTF-8 JSON content, passes it through PrepareRequest, and awaits SendAsync from the Client base.
 * The only shared state is what the base class holds, such as BaseUrl and CurrentHttpClient, so
 * calls are independent and need no particular order. Most methods wrap any exception in a new
 * ApiException with status 417, while a few let an ApiException pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MivoLia.Models;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;

namespace MivoLia
{
    /// <summary>
    /// Derives from Client, which supplies BaseUrl, CurrentHttpClient, PrepareRequest and
    /// SendAsync; this class adds only route names, body types and reply types on top of them.
    /// </summary>
    public class SelectionsClient : Client
    {
        /// <summary>
        /// Route prefix with a slash on both sides. BaseUrl is trimmed of trailing slashes before
        /// this is appended, and endpoint names are appended without a leading slash, so each joint
        /// in the URL gets exactly one slash.
        /// </summary>
        private const string APIURL = "/api/selections/";

        /// <summary>
        /// Builds from an existing Client; what is taken over from source is decided entirely by
        /// the base constructor.
        /// </summary>
        public SelectionsClient(Client source) : base(source)
        {
        }

        /// <summary>
        /// Uses the given HttpClient, base URL and token; like the other two constructors it only
        /// forwards to the base.
        /// </summary>
        public SelectionsClient(string baseUrl, HttpClient httpClient, string jwtToken) : base(baseUrl, httpClient, jwtToken)
        {
        }

        /// <summary>
        /// Variant without an explicit HttpClient; which instance CurrentHttpClient later returns
        /// is left to the base class.
        /// </summary>
        public SelectionsClient(string baseUrl, string jwtToken)
            : base(baseUrl, jwtToken)
        {
        }

        /// <summary>
        /// The input filters returned by other methods in this service are meant to be passed to this method
        /// and will check to see if any elevators exist.  
        /// Returns true if there is at least one elevator that exists.  
        /// Returns false otherwise.  
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<MessageResponse> CheckExistsAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body is replaced by a fresh Requirements rather than being sent as JSON null,
            // so the server always receives an object whose properties hold their default values.
            if(body == null)
            {
                body = new Requirements();
            }
            // The URL is rebuilt on every call, so a change to BaseUrl on the base class takes
            // effect on the next request.
            var urlBuilder_ = new System.Text.StringBuilder();

            // TrimEnd removes every trailing slash, not just one. Example: BaseUrl "svc//" becomes
            // "svc", giving "svc/api/selections/CheckExists"; a null BaseUrl falls back to "" and
            // yields the relative path "/api/selections/CheckExists".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("CheckExists");

            // Read once per call; this instance is handed only to PrepareRequest, while the send
            // itself goes through the base SendAsync.
            var client_ = CurrentHttpClient;
            // The try covers building the request, PrepareRequest and the send, so a failure in
            // any of them, such as a URL that HttpRequestMessage cannot parse, is turned into an
            // ApiException.
            try
            {
                var url_ = urlBuilder_.ToString();
                // The using block disposes the request together with its content. Because the send
                // is awaited inside it, disposal waits for the reply; returning the task without
                // awaiting would dispose the request while it is still in use.
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    // Declares that the reply is expected as application/json.
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // Serializes the whole body with JsonHelper and labels it as UTF-8 JSON; the
                    // content object belongs to the request and is disposed with it.
                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    // Called after headers and content are set, so it sees the finished request
                    // and can still change it before it is sent.
                    PrepareRequest(client_, request_, url_);
                    // Unlike every other method here, this uses the non-generic SendAsync, whose
                    // result is a MessageResponse instead of a ValueResponse.
                    return await this.SendAsync(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Any failure, whatever its type, becomes a new ApiException with status 417 that
                // carries the caught exception. This includes cancellation through
                // cancellationToken and any ApiException raised by SendAsync itself.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get count of possible elevators based on selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<long>> GetCountOfPossibleElevatorsAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same null handling as CheckExistsAsync: an empty Requirements is posted instead of
            // null.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route segment keeps the Get prefix here, giving
            // ".../api/selections/GetCountOfPossibleElevators".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("GetCountOfPossibleElevators");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // Typed send: the reply is read as a ValueResponse<long> that holds the count.
                    return await this.SendAsync<long>(request_,cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // This method has no separate ApiException clause, so even an ApiException thrown
                // by SendAsync reaches the caller inside a new one with status 417.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get what building types are still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<PossibleBuildingFilters>> GetPossibleBuildingTypesAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body becomes a default Requirements, the same request that an empty selection
            // would produce.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route drops the Get prefix of the method name:
            // ".../api/selections/PossibleBuildingTypes".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleBuildingTypes");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is parsed as PossibleBuildingFilters inside a ValueResponse.
                    return await this.SendAsync<PossibleBuildingFilters>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Cancellation and server errors alike arrive here and are rewrapped with status
                // 417.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get what seismic zones are still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<PossibleSiteFilters>> GetPossibleSeismicZonesAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body is defaulted rather than rejected, so callers may pass null to mean no
            // selections.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleSeismicZones", but the reply type is PossibleSiteFilters
            // rather than a zone-specific model.
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleSeismicZones");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // Deserializes into PossibleSiteFilters wrapped in ValueResponse.
                    return await this.SendAsync<PossibleSiteFilters>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get what standard car sizes are possible for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<PossibleManufacturerFilters>> GetPossibleIsStandardCarSizesAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body becomes a default Requirements before serializing.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleIsStandardCarSizes"; the Is segment is part of the
            // endpoint name as sent.
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleIsStandardCarSizes");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is read as PossibleManufacturerFilters, not a car-size-specific
                    // type.
                    return await this.SendAsync<PossibleManufacturerFilters>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Gets what cabin information is still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<PossibleCabinFilters>> GetPossibleCabinInformationAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body becomes an empty Requirements, so the request always has a JSON object
            // as its body.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleCabinInformation", without the Get prefix of the method
            // name.
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleCabinInformation");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // Reply type PossibleCabinFilters; the call awaits inside the using block so
                    // the request outlives the send.
                    return await this.SendAsync<PossibleCabinFilters>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Gets what main settings are still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<PossibleMainSettingsFilters>> GetPossibleMainSettingsAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body is defaulted, the same as in the other Requirements-based methods.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleMainSettings".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleMainSettings");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is parsed as PossibleMainSettingsFilters.
                    return await this.SendAsync<PossibleMainSettingsFilters>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get what entrance information is still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<PossibleEntranceFilters>> GetPossibleEntranceInformationAsync(PossibleEntranceModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Unlike the Requirements-based methods, a null PossibleEntranceModel is rejected
            // instead of defaulted. The throw sits before the try, so callers get the
            // ArgumentNullException itself rather than an ApiException.
            if (body == null)
            {
                throw new ArgumentNullException("body");
            }

            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleEntranceInformation".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleEntranceInformation");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // Serializes a PossibleEntranceModel, so this endpoint receives a different
                    // body shape from the Requirements-based routes.
                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is read as PossibleEntranceFilters.
                    return await this.SendAsync<PossibleEntranceFilters>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Only failures after the null check reach this wrapper.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }


        /// <summary>
        /// Get what model selections are still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<PossibleModelSelectionFilters>> GetPossibleModelSelectionAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body becomes a default Requirements.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleModelSelection".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleModelSelection");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is parsed as PossibleModelSelectionFilters.
                    return await this.SendAsync<PossibleModelSelectionFilters>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get what supplier models are still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<WizardPossibleSupplierModels>> GetPossibleSupplierModelsAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body is defaulted to an empty Requirements.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleSupplierModels".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleSupplierModels");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply type is WizardPossibleSupplierModels.
                    return await this.SendAsync<WizardPossibleSupplierModels>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get what elevators are still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<ICollection<EAElevatorUnitModel>>> GetPossibleSupplierElevatorsAsync(CheckSupplierPossibleElevatorsModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body becomes a default CheckSupplierPossibleElevatorsModel, not a
            // Requirements; this body type is used only by this route.
            if (body == null)
            {
                body = new CheckSupplierPossibleElevatorsModel();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleSupplierElevators".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleSupplierElevators");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is a collection of EAElevatorUnitModel wrapped in a ValueResponse.
                    return await this.SendAsync<ICollection<EAElevatorUnitModel>>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                // An ApiException from PrepareRequest or the send is rethrown untouched, keeping
                // its own status; only other exception types reach the 417 wrapper below. This
                // clause must stay above catch (Exception), because C# rejects a specific catch
                // placed after a general one.
                throw;
            }
            catch (Exception ex)
            {
                // Reached only for exceptions that are not ApiException.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get what suppliers are still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<WizardPossibleSuppliers>> GetPossibleSuppliersElevatorAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body is defaulted to an empty Requirements.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleSuppliersElevator". GetPossibleSuppliersAsync posts the
            // same body type to ".../PossibleSuppliers" and reads the same reply type.
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleSuppliersElevator");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is read as WizardPossibleSuppliers.
                    return await this.SendAsync<WizardPossibleSuppliers>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get what suppliers are still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<WizardPossibleSuppliers>> GetPossibleSuppliersAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body becomes a default Requirements.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // This differs from GetPossibleSuppliersElevatorAsync only in this route segment.
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleSuppliers");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // Same reply type, WizardPossibleSuppliers, as the Elevator variant.
                    return await this.SendAsync<WizardPossibleSuppliers>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get main requirements - derived from selected elevators
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<WizardMainRequirements>> GetPossibleMainRequirementsAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body is defaulted, so the request is never sent with JSON null.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleMainRequirements".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleMainRequirements");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is parsed as WizardMainRequirements.
                    return await this.SendAsync<WizardMainRequirements>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }


        /// <summary>
        /// Get the value "Continents" or "Continents/Eastern/Western/Worldwide" or null if it's unknown
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<PossibleContinentsModel>> GetPossibleContinentsAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body becomes an empty Requirements.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleContinents".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleContinents");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is read as PossibleContinentsModel; interpreting its value is left
                    // to the caller.
                    return await this.SendAsync<PossibleContinentsModel>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }


        /// <summary>
        /// Get what duty information is still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<ICollection<SupplierShortDutyRecord>>> GetSupplierShortElevatorsAsync(SupplierPossibleElevatorsModel body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body becomes an empty SupplierPossibleElevatorsModel, a body type used by no
            // other method in this class.
            if (body == null)
            {
                body = new SupplierPossibleElevatorsModel();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route keeps the Get prefix: ".../GetSupplierShortElevators".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("GetSupplierShortElevators");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is a collection of SupplierShortDutyRecord.
                    return await this.SendAsync<ICollection<SupplierShortDutyRecord>>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                // Rethrows an ApiException as is; everything else is wrapped with status 417
                // below.
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get what standards are supported by the possible suppliers and duty specification
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<ICollection<EAPossibleSupportedStandardModel>>> GetPossibleStandardsAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body is defaulted to an empty Requirements.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route keeps the Get prefix: ".../GetPossibleStandards".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("GetPossibleStandards");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is a collection of EAPossibleSupportedStandardModel.
                    return await this.SendAsync<ICollection<EAPossibleSupportedStandardModel>>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (ApiException)
            {
                // Lets an ApiException pass unchanged so its status is not replaced by 417.
                throw;
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Get what shaft information is still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<PossibleShaftFilters>> GetPossibleShaftInformationAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body becomes a default Requirements.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleShaftInformation".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleShaftInformation");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is parsed as PossibleShaftFilters.
                    return await this.SendAsync<PossibleShaftFilters>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }

        /// <summary>
        /// Gets what counterweight information is still available for the input selections
        /// </summary>
        /// <param name="body">The selected inputs that will be checked against.  Empty values are referted to as "null" or "default"</param>
        public async System.Threading.Tasks.Task<ValueResponse<PossibleCounterweightFilters>> GetPossibleCounterweightInformationAsync(Requirements body, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body is defaulted to an empty Requirements.
            if (body == null)
            {
                body = new Requirements();
            }
            var urlBuilder_ = new System.Text.StringBuilder();

            // The route is ".../PossibleCounterweightInformation".
            urlBuilder_.Append(BaseUrl?.TrimEnd('/') ?? "")
                .Append(APIURL)
                .Append("PossibleCounterweightInformation");

            var client_ = CurrentHttpClient;
            try
            {
                var url_ = urlBuilder_.ToString();
                using (var request_ = new HttpRequestMessage(HttpMethod.Post, url_))
                {
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var content_ = new StringContent(JsonHelper.SerializeToString(body), System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;

                    PrepareRequest(client_, request_, url_);
                    // The reply is read as PossibleCounterweightFilters.
                    return await this.SendAsync<PossibleCounterweightFilters>(request_, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including an ApiException from SendAsync, is rewrapped with
                // status 417.
                throw new ApiException("An exception was thrown.", 417, "Error", null, ex);
            }
        }
    }
}
