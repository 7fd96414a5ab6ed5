/*
 * Builds typed API clients for the operations service. Two static tables map client types to
 * lambdas that call their constructors. The first table's lambdas take a base URL, an HttpClient
 * and a token. The second table's lambdas take only a base URL and an HttpClient and pass a null
 * token, and that table lists just UserClient and StatisticsClient. The two public overloads fill
 * in Service.OperationsBaseURI and an HttpClient from Service.CreateNewHttpClient, then hand them,
 * with or without a token, to the matching CreateClient<T> overload.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using MivoLia;

namespace MibeRio.EaoRevit.EaoModel
{
    internal partial class ClientFactory
    {
        /// <summary>
        /// Shared lambda signature that returns the base Client type, which lets one dictionary
        /// hold constructors for every listed client type.
        /// </summary>
        private delegate Client BaseTypeConstructor(string baseUrl, HttpClient httpClient, string token);
        private static readonly Dictionary<Type, BaseTypeConstructor> _constructors = new Dictionary<Type, BaseTypeConstructor>
        {
            { typeof(EAElevatorGroupClient), (baseUrl, httpClient, token) => new EAElevatorGroupClient(baseUrl, httpClient, token) },
            { typeof(EASiteBuildingClient), (baseUrl, httpClient, token) => new EASiteBuildingClient(baseUrl, httpClient, token) },
            { typeof(EASiteClient), (baseUrl, httpClient, token) => new EASiteClient(baseUrl, httpClient, token) },
            { typeof(EAFolderClient), (baseUrl, httpClient, token) => new EAFolderClient(baseUrl, httpClient, token) },
            { typeof(TokenClient), (baseUrl, httpClient, token) => new TokenClient(baseUrl, httpClient, token) },
            { typeof(UserClient), (baseUrl, httpClient, token) => new UserClient(baseUrl, httpClient, token) },
            { typeof(EAContractClient), (baseUrl, httpClient, token) => new EAContractClient(baseUrl, httpClient, token) },
            { typeof(EAElevatorUnitClient), (baseUrl, httpClient, token) => new EAElevatorUnitClient(baseUrl, httpClient, token) },
            { typeof(TrashClient), (baseUrl, httpClient, token) => new TrashClient(baseUrl, httpClient, token) },
            { typeof(StatisticsClient), (baseUrl, httpClient, token) => new StatisticsClient(baseUrl, httpClient, token) },
            { typeof(StandardsClient), (baseUrl, httpClient, token) => new StandardsClient(baseUrl, httpClient, token) }
        };

        /// <summary>
        /// Each call makes its own Service.CreateNewHttpClient call, so every client built through
        /// this overload gets the HttpClient from that separate call.
        /// </summary>
        public static T CreateClient<T>(string token) where T : Client
        {
            return CreateClient<T>(Service.OperationsBaseURI, Service.CreateNewHttpClient(), token);
        }

        /// <summary>
        /// Two-argument variant used by the token-less table below.
        /// </summary>
        private delegate Client BaseTypeConstructor1(string baseUrl, HttpClient httpClient);
        /// <summary>
        /// Only UserClient and StatisticsClient have entries here, and each is constructed with a
        /// null token.
        /// </summary>
        private static readonly Dictionary<Type, BaseTypeConstructor1> _constructors1 = new Dictionary<Type, BaseTypeConstructor1>
        {
            { typeof(UserClient), (baseUrl, httpClient) => new UserClient(baseUrl, httpClient, null) },
            { typeof(StatisticsClient), (baseUrl, httpClient) => new StatisticsClient(baseUrl, httpClient, null) }
        };

        /// <summary>
        /// Token-less overload: base URL and HttpClient are filled in the same way as in the token
        /// overload above.
        /// </summary>
        public static T CreateClient<T>() where T : Client
        {
            return CreateClient<T>(Service.OperationsBaseURI, Service.CreateNewHttpClient());
        }
    }
}
