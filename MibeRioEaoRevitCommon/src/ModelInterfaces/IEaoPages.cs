using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.LDBIM.Import.Common.Async;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.Common.ModelInterfaces
{
    /// <summary>
    /// Maps between the web client's addresses and the entities they show.
    /// </summary>
    public interface IEaoPages
    {
        /// <summary>
        /// Page types
        /// </summary>
        enum PageType { HOME, LOGIN, SITE, BUILDING, ELEVATORGROUP,
            Index = HOME, Login = LOGIN, Site = SITE, Building = BUILDING, Elevator = ELEVATORGROUP,
            // The start page of the web client, under the names the UI uses.
            Home = HOME, Base = HOME, Start = HOME, Dashboard = HOME }

        /// <summary>
        /// Gets information about a remote uri.
        /// </summary>
        /// <param name="uri">An uri of an iLevel web client.</param>
        /// <returns>Page info for the given uri.</returns>
        PageInfo GetPageInfo(AsyncContext context, string uri);
        /// <summary>
        /// Gets entity sets containing the ids of site, site building, and elevator group.
        /// </summary>
        /// <param name="elevatorGroupIds">Identifier for the elevator group.</param>
        /// <returns>An array of EntitySets.</returns>
        Task<EntitySets> GetEntitySets(AsyncContext context, IEnumerable<string> elevatorGroupIds);
        /// <summary>
        /// Gets an URI for a specific page on iLevel web client.
        /// </summary>
        /// <param name="pageType">Type of the page.</param>
        /// <param name="parameters">Parameters for the specific page.</param>
        /// <returns></returns>
        string GetUri(PageType pageType, params string[] parameters);
        /// <summary>
        /// Gets an URI for a user registration.
        /// </summary>
        /// <returns></returns>
        string GetSignUpUri();
        /// <summary>
        /// Gets an URI for a user forgot password notification.
        /// </summary>
        /// <returns></returns>
        string GetForgotPasswordUri();
        /// <summary>
        /// Check the elevator group exists on the iLevel 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="elevatorGroupId"></param>
        /// <returns>bool = (true: Exists, false: Not exists)</returns>
        Task<bool> CheckElevaorExists(AsyncContext context, string elevatorGroupId);
    }
}
