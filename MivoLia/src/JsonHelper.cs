/*
 * Wraps Newtonsoft.Json calls for HTTP bodies and plain strings. One static settings object is
 * shared by Serialize and every Deserialize overload; it drops null values on output and ignores
 * unknown JSON members on input. SerializeToString builds its own settings instance, which also
 * skips reference loops.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MivoLia
{
    public static class JsonHelper
    {
        /// <summary>
        /// Created once and reused by Serialize and every Deserialize overload, so changing it
        /// would affect all of them.
        /// </summary>
        private static readonly JsonSerializerSettings m_SerializerSettings = CreateJsonSerializerSettings();
        /// <summary>
        /// Returns a fresh instance on each call, so a caller can change it without touching the
        /// shared field.
        /// </summary>
        public static JsonSerializerSettings CreateJsonSerializerSettings()
        {
            return new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
        }

        public static string SerializeToString<T>(T t)
        {
            // This uses its own copy of the settings, so Serialize and Deserialize are not affected.
            // With Ignore, reference loops are skipped instead of throwing.
            var settings = CreateJsonSerializerSettings();
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            return JsonConvert.SerializeObject(t, settings);
        }

        /// <summary>
        /// Uses the shared settings, which keep the default loop handling, so a reference loop
        /// throws here instead of being skipped as in SerializeToString.
        /// </summary>
        public static StringContent Serialize<T>(T t)
        {
            return new StringContent(JsonConvert.SerializeObject(t, m_SerializerSettings), Encoding.UTF8, "application/json");
        }

        public static async Task<T> Deserialize<T>(System.IO.Stream stream)
        {
            // Disposing the reader also closes the stream that was passed in.
            using (System.IO.StreamReader reader = new System.IO.StreamReader(stream, Encoding.UTF8))
            {
                var text = await reader.ReadToEndAsync();
                return JsonConvert.DeserializeObject<T>(text, m_SerializerSettings);
            }
        }

        public static async Task<T> Deserialize<T>(HttpResponseMessage response)
        {
            return await Deserialize<T>(await response.Content.ReadAsStreamAsync()).ConfigureAwait(false);
        }

        /// <summary>
        /// error is empty on success. On any exception it holds the message and default(T) is
        /// returned, which is null for classes and 0 for int.
        /// </summary>
        public static T DeserializeFromString<T>(string data, out string error)
        {
            error = "";
            try
            {
                return JsonConvert.DeserializeObject<T>(data, m_SerializerSettings);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return default(T);
            }
        }

        /// <summary>
        /// Throws on bad JSON instead of reporting it through an out value.
        /// </summary>
        public static T DeserializeFromString<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(data, m_SerializerSettings);
        }
    }
}
