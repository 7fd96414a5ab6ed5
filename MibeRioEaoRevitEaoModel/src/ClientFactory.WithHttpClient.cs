using System.Net.Http;
using MivoLia;

namespace MibeRio.EaoRevit.EaoModel
{
    internal partial class ClientFactory
    {
        /// <summary>
        /// Builds a client of type T through the token-taking lookup table.
        /// </summary>
        public static T CreateClient<T>(string baseUrl, HttpClient httpClient, string token) where T : Client
        {
            return (T)_constructors[typeof(T)](baseUrl, httpClient, token);
        }

        /// <summary>
        /// Builds a client of type T through the token-free lookup table.
        /// </summary>
        public static T CreateClient<T>(string baseUrl, HttpClient httpClient) where T : Client
        {
            return (T)_constructors1[typeof(T)](baseUrl, httpClient);
        }
    }
}
