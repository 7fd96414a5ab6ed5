using MibeRio.EaoRevit.Common.XML;
using MibeRio.LDBIM.Import.Common.Async;
using MivoLia;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.Common.ModelInterfaces
{
    /// <summary>
    /// Site and building operations on the elevator planning service; every call takes the async
    /// context it runs in.
    /// </summary>
    public interface IEaoBuildings
    {
        /// <summary>
        /// Returns a site for a given id.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns>The site.</returns>
        Task<EASiteModel> GetSite(AsyncContext context, string siteId);
        /// <summary>
        /// Create a new site.
        /// </summary>
        /// <param name="parentFolderId">He parent folder id.</param>
        /// <param name="title">The site title</param>
        /// <param name="seismicZone">The seismic zone.</param>
        /// <param name="geoRegion">The geograhic region.</param>
        /// <param name="isImperial">If true, the building is using imperial units and the unita should be changed.</param>
        /// <returns>The id of the newly created site.</returns>
        Task<string> CreateSite(
            AsyncContext context, 
            string parentFolderId, 
            string title,
            double seismicZone, 
            string geoRegion,
            bool isImperial,
            string projectUnitId);
        /// <summary>
        /// Change a given site.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <param name="title">The site title.</param>
        /// <param name="seismicZone">The seismic zone.</param>
        /// <param name="geoRegion">The geograhic region.</param>
        /// <param name="isImperial">If true, the building is using imperial units and the unita should be changed.</param>
        /// <returns>The execution task.</returns>
        Task ChangeSite(
            AsyncContext context, 
            string siteId,
            string title,
            double seismicZone,
            string geoRegion, 
            bool isImperial);
        /// <summary>
        /// Removes a site. It will be deleted on the next server consistency check.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns>The execution task.</returns>
        Task RemoveSite(AsyncContext context, string siteId);
        /// <summary>
        /// Explicitly and permanently remove a site.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <param name="contractId">The contract id in str format</param>
        /// <returns>The execution task.</returns>
        Task PermanentlyDeleteSite(AsyncContext context, string siteId, string contractId);
        /// <summary>
        /// Returns a specific site building.
        /// </summary>
        /// <param name="buildingId">The site building id.</param>
        /// <returns>The site building.</returns>
        Task<EASiteBuildingModel> GetBuilding(AsyncContext context, string buildingId);
        /// <summary>
        /// Create a new site building.
        /// </summary>
        /// <param name="parentSiteId">The parent site id.</param>
        /// <param name="title">The building title.</param>
        /// <param name="floors">The building floor levels.</param>
        /// <param name="buildingType">The building type.</param>
        /// <param name="isImperial">If true, the building is using imperial units and the unita should be changed.</param>
        /// <returns>The id of the newly created site.</returns>
        Task<string> CreateBuilding(
            AsyncContext context, 
            string parentSiteId,
            string title,
            IEnumerable<FloorLevel> floors,
            double buildingType,
            bool isImperial);
        /// <summary>
        /// Change a given building.
        /// </summary>
        /// <param name="buildingId">The building id.</param>
        /// <param name="title">he building title.</param>
        /// <param name="floors">The building floor levels.</param>
        /// <param name="buildingType">The building type.</param>
        /// <param name="isImperial">If true, the building is using imperial units and the unita should be changed.</param>
        /// <returns></returns>
        Task ChangeBuilding(
            AsyncContext context,
            string buildingId,
            string title,
            IEnumerable<FloorLevel> floors,
            double buildingType,
            bool isImperial);

        /// <summary>
        /// Calculate the new new seismic data for all buildings in a site
        /// Allow calculation HP & WL because of size changes on the buildings or floor levels..
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns>The execution task.</returns>
        Task CalculateChangesSite(AsyncContext context, string siteId);
        /// <summary>
        /// Calculate the new new seismic data for all floor levels in a site building.
        /// Allow calculation HP & WL because of size changes on the building or floor levels..
        /// </summary>
        /// <param name="siteBuildingId">The site building id.</param>
        /// <returns>The execution task.</returns>
        Task CalculateChangesSiteBuilding(AsyncContext context, string siteBuildingId);
        /// <summary>
        /// Removes a building. It will be deleted on the next server consistency check.
        /// </summary>
        /// <param name="siteBuildingId">The building id.</param>
        /// <returns>The execution task.</returns>
        Task RemoveSiteBuilding(AsyncContext context, string siteBuildingId);
        /// <summary>
        /// Explicitly and permanently remove a building.
        /// </summary>
        /// <param name="siteBuildingId">The site building id.</param>
        /// <param name="contractId">The contract id in str format</param>
        /// <returns>The execution task.</returns>
        Task PermanentlyDeleteSiteBuilding(AsyncContext context, string siteBuildingId, string contractId);
    }
}
