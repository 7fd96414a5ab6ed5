using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.EaoRevit.Common.ModelInterfaces;
using static MibeRio.EaoRevit.Common.Xml.Configuration;
using MivoLia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.EaoModel
{
    internal class EaoPages : IEaoPages
    {
        private readonly EaoCredentials _credentials;

        /// <summary>
        /// Read once when the type is first used, so configuration changes after that are not seen
        /// by AppBaseURI or the sign-up links.
        /// </summary>
        static private readonly string _prefix = TheConfiguration.ServicePrefix;
        static private readonly string _eaPrefix = TheConfiguration.ServiceEaPrefix;

        static public string AppBaseURI
        {
            get
            {
                return "https://" + _prefix + "app.liftplanner.example/";
            }
        }

        static public string AppSignUpURI
        {
            get
            {
                return "https://www.liftplanner.example/";
            }
        }

        static public string AppForgotPasswordURI
        {
            get
            {
                return "https://www.liftplanner.example/";
            }
        }

        public EaoPages(EaoCredentials credentials)
        {
            _credentials = credentials;
        }

        static private string StripUriSuffices(string uriPart)
        {
            // Drops any query string; a part that is empty or whitespace before the '?' is
            // returned as null so lookups are skipped.
            var ret = uriPart.Split('?').FirstOrDefault();
            
            if (string.IsNullOrWhiteSpace(ret))
                return null;
            return ret;
        }
        
        /// <summary>
        /// Parses the given URI (by stripping the beginning) and creates an object holding the IDs.
        /// It parses the group, elevator, building and site id's and also tries fetching the names of them.
        /// If something could not be parsed, it remains null.
        /// If might recieve special red "help" pages, which are indcated by not being logged in.
        /// Important: this is a synchoronuos method! Some of the web services called seem to return a Task
        /// and then block until it is finished.This is why this must not be async itself.
        /// </summary>
        public PageInfo GetPageInfo(LDBIM.Import.Common.Async.AsyncContext context, string uri)
        {
            PageInfo ret = new PageInfo();

            string sitePart = uri;
            // Only a lowercase scheme is stripped; both are tried, but at most one can match.
            foreach (string pf in new string[] { "http://", "https://" }) // following the organisation (http:// or https://)
            {
                if (sitePart.StartsWith(pf))
                    sitePart = sitePart.Substring(pf.Length);
            }

            // Skips the host, so for "app.x/site/42?tab=1" the remainder is "site", "42?tab=1".
            var remainder = sitePart.Split('/').Skip(1);

            ret.LoggedIn = true;

            string siteId = null;
            string buildingId = null;
            string elevatorGroupId = null;

            // First() throws when the address has no '/' after the host. The id is taken from the
            // last segment, whatever the depth of the path.
            switch (remainder.First().ToLower())
            {
                case "folder":
                    break;

                case "site":
                    siteId = StripUriSuffices(remainder.Last());
                    break;

                case "building":
                    buildingId = StripUriSuffices(remainder.Last());
                    break;

                case "elevator":
                    elevatorGroupId = StripUriSuffices(remainder.Last());
                    break;

                default:
                    // Any other first segment is treated as a page shown when the user is not
                    // logged in; all ids stay null.
                    ret.LoggedIn = false; // not logged in!
                    break;
            }

            // The returned task is not awaited; callers read results through the individual tasks
            // on PageInfo.
            ret.All = CompletePageInfo(context, ret, siteId, buildingId, elevatorGroupId);

            return ret;
        }

        /// <summary>
        /// Retrieves all additional data (like the site's name) asyncronously.
        /// No data is expected to fail, because this method is optional and inet errors must not be fatal.
        /// </summary>
        public async Task CompletePageInfo(LDBIM.Import.Common.Async.AsyncContext context, PageInfo ret, string siteId, string buildingId, string elevatorGroupId)
        {
            // The group id is known directly from the address, so it is completed at once; all
            // other fields are filled as lookups finish.
            ret.ElevatorGroupId = Task.FromResult(elevatorGroupId);

            OperationsStructureService structureService = new OperationsStructureService(_credentials);

            // tells the system that these are the results for the requests
            var elevatorGroupNameSource = new TaskCompletionSource<string>();
            var buldingIdSource = new TaskCompletionSource<string>();
            var buildingNameSource = new TaskCompletionSource<string>();
            var siteIdSource = new TaskCompletionSource<string>();
            var siteNameSource = new TaskCompletionSource<string>();
            var siteRegionSource = new TaskCompletionSource<string>();
            var siteSeismiczoneSource = new TaskCompletionSource<double?>();
            var siteIsImperialSource = new TaskCompletionSource<bool?>();

            // ... and what the results actuall are
            ret.ElevatorGroupName = elevatorGroupNameSource.Task;
            ret.BuildingId = buldingIdSource.Task;
            ret.BuildingName = buildingNameSource.Task;
            ret.SiteId = siteIdSource.Task;
            ret.SiteName = siteNameSource.Task;
            ret.SiteRegion = siteRegionSource.Task;
            ret.SiteSeismiczone = siteSeismiczoneSource.Task;
            ret.SiteIsImperial = siteIsImperialSource.Task;

            try
            {
                if (elevatorGroupId != null)
                {
                    // A group id leads to its building, which then overrides any building id from
                    // the address.
                    var elevatorGroup = await structureService.GetElevatorGroup(context, elevatorGroupId); // loads the model at the root (no tree)
                    elevatorGroupNameSource.SetResult(elevatorGroup.Title);

                    // The lookups run group, building, site in order because each parent id comes
                    // from the previous result.
                    buildingId = elevatorGroup.ParentSiteBuilding;
                }
                else
                {
                    elevatorGroupNameSource.SetResult(null);
                }

                if (buildingId != null)
                {
                    buldingIdSource.SetResult(buildingId);

                    var building = await structureService.GetBuilding(context, buildingId); // loads the model at the root (no tree)
                    buildingNameSource.SetResult(building.Title);

                    // Replaces the site id from the address with the building's parent site.
                    siteId = building.ParentSiteId;
                }
                else
                {
                    buldingIdSource.SetResult(null);
                    buildingNameSource.SetResult(null);
                }

                if (siteId != null)
                {
                    siteIdSource.SetResult(siteId);

                    var site = await structureService.GetSite(context, siteId); // loads the model at the root (no tree)
                    siteNameSource.SetResult(site.Title);
                    siteRegionSource.SetResult(site.GeoRegion);
                    siteSeismiczoneSource.SetResult(site.SeismicZone);

                    // Sites without settings report null for imperial units rather than failing.
                    if (site.Settings != null)
                        siteIsImperialSource.SetResult(site.Settings.IsImperial);
                    else
                        siteIsImperialSource.SetResult(null);
                }
                else
                {
                    siteNameSource.SetResult(null);
                    siteIdSource.SetResult(null);
                    siteRegionSource.SetResult(null);
                    siteSeismiczoneSource.SetResult(null);
                    siteIsImperialSource.SetResult(null);
                }
            }
            finally // cancel all pending tasks (can happen in certain failure paths)
            {
                // Any source left unset because an earlier lookup threw is cancelled, so nothing
                // waiting on PageInfo hangs forever. The exception itself still ends this task.
                Action<TaskCompletionSource<string>> cancelSource = (source) =>
                {
                    if (!source.Task.IsCompleted)
                        source.SetCanceled();
                };

                cancelSource(elevatorGroupNameSource);
                cancelSource(buldingIdSource);
                cancelSource(buildingNameSource);
                cancelSource(siteIdSource);
                cancelSource(siteNameSource);
                cancelSource(siteRegionSource);

                Action<TaskCompletionSource<double?>> cancelDoubleSource = (source) =>
                {
                    if (!source.Task.IsCompleted)
                        source.SetCanceled();
                };
                cancelDoubleSource(siteSeismiczoneSource);


                Action<TaskCompletionSource<bool?>> cancelBoolSource = (source) =>
                {
                    if (!source.Task.IsCompleted)
                        source.SetCanceled();
                };
                cancelBoolSource(siteIsImperialSource);
            }
        }

        /// <summary>
        /// Page resolution coded in an enum.
        /// </summary>
        static private string GetUriCore(IEaoPages.PageType pageType)
        {
            switch (pageType)
            {
                // Unknown page types fall back to the index page, which takes no parameters.
                default:
                case IEaoPages.PageType.Index:
                    return "";

                case IEaoPages.PageType.Login:
                    return "login1";

                case IEaoPages.PageType.Site:
                    return "site/{0}";

                case IEaoPages.PageType.Building:
                    return "building/{0}";

                case IEaoPages.PageType.Elevator:
                    return "elevator/{0}";
            }
        }

        /// <summary>
        /// Constructs URI of given standard page, passing IDs like
        /// GetUriCore(PageType.Site, siteId)
        /// </summary>
        public string GetUri(IEaoPages.PageType pageType, params string[] parameters)
        {
            // Each {0} in the pattern takes the first parameter, e.g. Site with "42" gives
            // ".../site/42". Built from the configuration on each call rather than the cached
            // prefix.
            string baseUri = TheConfiguration.Environment == ServiceEnvironment.LocalDev ? TheConfiguration.LocalDevServiceURI
                : "https://" + TheConfiguration.ServicePrefix + "app.liftplanner.example/";
            return baseUri + string.Format(GetUriCore(pageType), parameters);
        }

        /// <summary>
        /// URI to Sign up which points depending on the COE licence configuration.
        /// </summary>
        public string GetSignUpUri()
        {
            // Without a licence prefix the link goes to the plain sign-up page; otherwise the
            // prefix is put before it as a path segment.
            if (string.IsNullOrWhiteSpace(_eaPrefix))
                return AppSignUpURI + "signup";

            return AppSignUpURI + _eaPrefix + "/signup";
        }

        /// <summary>
        /// URI to forgot password which points depending on the COE licence configuration.
        /// </summary>
        public string GetForgotPasswordUri()
        {
            // Same prefix rule as the sign-up link.
            if (string.IsNullOrWhiteSpace(_eaPrefix))
                return AppForgotPasswordURI + "resetpassword";

            return AppForgotPasswordURI + _eaPrefix + "/resetpassword";
        }

        public async Task<EntitySets> GetEntitySets(LDBIM.Import.Common.Async.AsyncContext context, IEnumerable<string> elevatorGroupIds)
        {
            var ret = new EntitySets();
            // Sets de-duplicate parents, so groups that share a building fetch that building only
            // once.
            HashSet<string> buildingIds = new HashSet<string>();

            OperationsStructureService structureService = new OperationsStructureService(_credentials);

            foreach (var elevatorGroupId in elevatorGroupIds)
            {
                // A failed group is logged and skipped; the rest of the groups are still resolved.
                try
                {
                    var elevatorGroup = await structureService.GetElevatorGroup(context, elevatorGroupId); // loads the model at the root (no tree)
                    ret.ElevatorGroups[elevatorGroupId] = elevatorGroup.Title;
                    // A null parent id added here would be looked up in the next loop, fail and be
                    // logged.
                    buildingIds.Add(elevatorGroup.ParentSiteBuilding);
                }
                catch (Exception ex)
                {
                    context.Log($"Error while fetching parent buildings: {ex.Message}");
                }
            }

            HashSet<string> siteIds = new HashSet<string>();

            // Only buildings of groups that resolved are visited, and only their sites after that.
            foreach(var buildingId in buildingIds)
            {
                try
                {
                    var building = await structureService.GetBuilding(context, buildingId); // loads the model at the root (no tree)
                    ret.Buildings[buildingId] = building.Title;
                    siteIds.Add(building.ParentSiteId);
                }
                catch (Exception ex)
                {
                    context.Log($"Error while fetching parent sites: {ex.Message}");
                }
            }

            foreach (var siteId in siteIds)
            {
                try
                {
                    var site = await structureService.GetSite(context, siteId); // loads the model at the root (no tree)
                    // Failed lookups leave their ids out of the result maps instead of failing the
                    // whole call.
                    ret.Sites[siteId] = site.Title;
                }
                catch (Exception ex)
                {
                    context.Log($"Error while fetching site: {ex.Message}");
                }
            }

            return ret;
        }

        public async Task<bool> CheckElevaorExists(LDBIM.Import.Common.Async.AsyncContext context, string elevatorGroupId)
        {
            OperationsStructureService structureService = new OperationsStructureService(_credentials);

            try
            {
                // GetElevatorGroup is valid only upon existing Elevator Group 
                var elevatorGroup = await structureService.GetElevatorGroup(context, elevatorGroupId); 
                // Any failure, including a missing group, makes the method return false rather
                // than throw.
                return !string.IsNullOrWhiteSpace(elevatorGroup.ElevatorGroupId);
            }
            catch (Exception ex)
            {
                context.Log($"Error while fetching parent buildings: {ex.Message}");
                return false;
            }
        }
    }
}
