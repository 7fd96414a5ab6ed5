/*
 * Holds a page's login flag and its site, building and elevator-group details as tasks, so readers
 * can await each value while it is still being fetched.
 */
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.Common.DataViews
{
    public class PageInfo
    {
        public bool LoggedIn = false;
        
        /// <summary>
        /// Every task starts already completed, All with no result and the others with null, so
        /// awaiting a field that was never assigned returns at once.
        /// </summary>
        public Task All = Task.CompletedTask;

        public Task<string> SiteId = Task.FromResult<string>(null);
        
        public Task<string> SiteName = Task.FromResult<string>(null);
        
        public Task<string> BuildingId = Task.FromResult<string>(null);

        public Task<string> BuildingName = Task.FromResult<string>(null);
        
        public Task<string> ElevatorGroupId = Task.FromResult<string>(null);
        
        public Task<string> ElevatorGroupName = Task.FromResult<string>(null);
        
        public Task<string> SiteRegion = Task.FromResult<string>(null);
        
        public Task<double?> SiteSeismiczone = Task.FromResult<double?>(null);
        
        public Task<bool?> SiteIsImperial = Task.FromResult<bool?>(null);
    }
}
