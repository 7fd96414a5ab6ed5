/*
 * Converts objects to and from JSON with Newtonsoft.Json, mainly for HTTP traffic. Serialize and
 * every deserializer share one settings object that drops null properties when writing and ignores
 * JSON members with no matching property when reading. The two string serializers build their own
 * settings instead: one skips reference loops, the other adds a fixed date format. Readers accept
 * a string, a stream or an HttpResponseMessage, and the response overload hands its content stream
 * on to the stream overload.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.EaoModel
{
    public static class JsonHelper
    {
        /// <summary>
        /// Built once, when the class is first used, and only read afterwards.
        /// </summary>
        static private readonly JsonSerializerSettings m_SerializerSettings = CreateJsonSerializerSettings();

        static private JsonSerializerSettings CreateJsonSerializerSettings()
        {
            JsonSerializerSettings ret = new JsonSerializerSettings();
            ret.NullValueHandling = NullValueHandling.Ignore;
            ret.MissingMemberHandling = MissingMemberHandling.Ignore;
            return ret;
        }

        static public string SerializeToString<T>(T t)
        {
            // This uses its own copy of the settings, so the shared ones are not affected.
            // With Ignore, reference loops are skipped instead of throwing.
            var settings = CreateJsonSerializerSettings();
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            return JsonConvert.SerializeObject(t, settings);
        }

        /// <summary>
        /// Serializes the given object as a Json string, using the date format needed for records.
        /// </summary>
        static public string SerializeToCreateSFString<T>(T t)
        {
            // These settings follow reference loops instead of skipping them. In the date format,
            // the colons are escaped so they are written literally rather than as the culture's
            // time separator.
            JsonSerializerSettings settings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                DateFormatString = "yyyy-MM-ddTHH\\:mm\\:ssZ" // Create SF date format needed for Record
            };

            var ret = JsonConvert.SerializeObject(t, settings);

            return ret;
        }

        static public StringContent Serialize<T>(T t)
        {
            // when transforming null values to JSON they get omitted. 
            var serializedObject = JsonConvert.SerializeObject(t, m_SerializerSettings);
 
            // Wraps the JSON as UTF-8 with content type application/json, ready to use as an HTTP
            // request body.
            return new StringContent(serializedObject, Encoding.UTF8, "application/json");
        }


        /// <summary>
        /// Blank or whitespace-only input returns default(T), null for reference types, instead of
        /// throwing; this string overload runs synchronously.
        /// </summary>
        static public T DeserializeAsync<T>(string data)
        {
            if (string.IsNullOrWhiteSpace(data))
                return default(T);

            return JsonConvert.DeserializeObject<T>(data, m_SerializerSettings);
        }

        static public async Task<T> DeserializeAsync<T>(Stream stream)
        {
            // Disposing the reader also closes the passed stream, so the caller can't read it
            // again after this returns.
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            { 
                var asString = await reader.ReadToEndAsync();
                return JsonConvert.DeserializeObject<T>(asString, m_SerializerSettings);
            }
        }

        static public async Task<T> DeserializeAsync<T>(HttpResponseMessage response)
        {
            // The content stream is disposed asynchronously once the stream overload has read it
            // to the end.
            await using (System.IO.Stream res = await response.Content.ReadAsStreamAsync())
                return await DeserializeAsync<T>(res).ConfigureAwait(false);
        }
        
        static public T DeserializeFromString<T>(string data, out string error)
        {
            // Parse failures don't throw: they return default(T) with the exception message in
            // error, while success leaves error empty.
            error = "";
            try
            {
                return JsonConvert.DeserializeObject<T>(data, m_SerializerSettings);
            }
            catch (Exception e)
            {
                error = e.Message;
                return default(T);
            }
        }

        /// <summary>
        /// Synchronous counterpart of the stream DeserializeAsync, and it closes the stream the
        /// same way.
        /// </summary>
        static public T Deserialize<T>(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                var asString = reader.ReadToEnd();
                return JsonConvert.DeserializeObject<T>(asString, m_SerializerSettings);
            }
        }
    }
}
