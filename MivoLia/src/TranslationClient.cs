/*
 * Fetches translations from the /api/Translation/ routes: one string by language and key, one
 * string by numeric lcid and key, or every translation for a language. The two single-string
 * methods call SendAsync for a string and then pass the value through DecodeJsonString, while the
 * list method returns its typed collection directly. Inputs go in the escaped query string of a
 * GET. Argument checks run before the try, so they are not turned into ApiException.
 */
using MivoLia.Models;
using System.Net.Http.Headers;
using System.Text;

namespace MivoLia;


public class TranslationClient : Client
{
    private const string APIURL = "/api/Translation/";

    #region Constructors

    public TranslationClient(Client source) : base(source)
    {
    }

    public TranslationClient(string baseUrl, HttpClient httpClient, string jwtToken) : base(baseUrl, httpClient, jwtToken)
    {
    }

    public TranslationClient(string baseUrl, string jwtToken) : base(baseUrl, jwtToken)
    {
    }

    #endregion

    /// <summary>
    /// Decodes only a value at least two characters long that starts and ends with a double quote;
    /// a lone quote or unquoted text is returned unchanged. Two quote characters alone decode to an
    /// empty string. Malformed input such as "a"b" makes the JSON deserializer throw, and the
    /// callers wrap that as ApiException. The value must be non-null, and both callers check for
    /// null first.
    /// </summary>
    private static string DecodeJsonString(string value)
    {
        // The ?? keeps the raw text if the deserializer returns null.
        if (value.Length >= 2 && value[0] == '\"' && value[^1] == '\"')
            return System.Text.Json.JsonSerializer.Deserialize<string>(value) ?? value;
        return value;
    }

    /// <summary>
    /// Gets a translation result
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public async Task<ValueResponse<string>> GetTranslationAsync(string language, string key, CancellationToken cancellationToken = default)
    {
        // Both arguments are required; null, empty or whitespace-only values raise
        // ArgumentNullException naming the failing argument.
        if (string.IsNullOrWhiteSpace(language))
        {
            throw new ArgumentNullException(nameof(language));
        }

        if (string.IsNullOrWhiteSpace(key))
        {
            throw new ArgumentNullException(nameof(key));
        }

        string apiURL = APIURL + "GetTranslation";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        // language and key are escaped separately and joined by "&", so a key such as "a&b" is
        // sent as "a%26b" and stays one value.
        urlBuilder_.Append("language=").Append(Uri.EscapeDataString(ConvertToString(language, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
        urlBuilder_.Append("key=").Append(Uri.EscapeDataString(ConvertToString(key, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            var returnedModel = await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
            // A JSON string arrives wrapped in double quotes, so it is decoded as a JSON string.
            // For example "\"Door open\"" becomes "Door open". Quotes that belong to the text
            // itself and escaped characters are kept and decoded.
            if(returnedModel.Value != null)
                returnedModel.Value = DecodeJsonString(returnedModel.Value);

            // The same ValueResponse is returned with its Value replaced by the decoded text; a
            // null Value is left as it is.
            return returnedModel;
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            // A JsonException from DecodeJsonString lands here too and becomes ApiException with
            // code 417.
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }

    /// <summary>
    /// Gets a gets all the translations for a given language
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public async Task<ValueResponse<ICollection<TranslationModel>>> GetTranslationsAsync(string language, CancellationToken cancellationToken = default)
    {
        // Only language is needed; no key narrows the result.
        if (string.IsNullOrWhiteSpace(language))
        {
            throw new ArgumentNullException(nameof(language));
        }

        string apiURL = APIURL + "GetTranslations";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        urlBuilder_.Append("language=").Append(Uri.EscapeDataString(ConvertToString(language, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            // The list is returned as read, with no decoding step like the single-string methods.
            return  await SendAsync<ICollection<TranslationModel>>(request, cancellationToken).ConfigureAwait(false);
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }

    /// <summary>
    /// Gets the translation for the given key and lcid
    /// </summary>
    /// <remarks>
    /// </remarks>
    /// <exception cref="ApiException">A server side error occurred.</exception>
    public async Task<ValueResponse<string>> FindTranslationAsync(int lcid, string key, CancellationToken cancellationToken = default)
    {
        // lcid is an int and is not checked, so 0 or a negative number is sent as given; only key
        // is validated.
        if (string.IsNullOrWhiteSpace(key))
        {
            throw new ArgumentNullException(nameof(key));
        }

        string apiURL = APIURL + "FindTranslation";

        var urlBuilder_ = new StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(apiURL + "?");
        // The numeric lcid goes through ConvertToString with the invariant culture and is escaped
        // like the key.
        urlBuilder_.Append("lcid=").Append(Uri.EscapeDataString(ConvertToString(lcid, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
        urlBuilder_.Append("key=").Append(Uri.EscapeDataString(ConvertToString(key, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = CurrentHttpClient;

        try
        {
            var url_ = urlBuilder_.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, url_);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            PrepareRequest(client_, request, url_);

            var returnedModel = await SendAsync<string>(request, cancellationToken, true).ConfigureAwait(false);
            // Same decoding as in GetTranslationAsync, skipped when the reply has no value.
            if(returnedModel.Value != null)
                returnedModel.Value = DecodeJsonString(returnedModel.Value);

            return returnedModel;
        }
        catch (ApiException) { throw; }
        catch (Exception exception)
        {
            throw new ApiException("An exception was thrown.", 417, "Error", null, exception);
        }
    }
}
