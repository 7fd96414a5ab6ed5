/*
 * Implements IEaoBuildings by forwarding site and building operations to
 * OperationsStructureService. Every method builds a new service from the credentials captured in
 * the constructor. Site calls wrap their arguments in EASiteNewModel or EASiteModelBase. Building
 * create and change calls first turn Revit floor levels into FloorLevelModel lists. They convert
 * elevations from feet to inches or to rounded millimetres, sort the list, and derive each floor's
 * height (DZ) and index (IX). All awaits use ConfigureAwait(false), so continuations need not
 * resume on the caller's synchronization context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MibeRio.EaoRevit.Common;
using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MibeRio.EaoRevit.Common.XML;
using MibeRio.LDBIM.Import.Common.Async;
using MivoLia;

namespace MibeRio.EaoRevit.EaoModel
{
    internal class EaoBuildings : IEaoBuildings
    {
        /// <summary>
        /// Stored once and reused for every OperationsStructureService this class creates.
        /// </summary>
        private readonly EaoCredentials _credentials;

        public EaoBuildings(EaoCredentials credentials)
        {
            _credentials = credentials;
        }

        public async Task<EASiteModel> GetSite(AsyncContext context, string siteId)
        {
            var structureService = new OperationsStructureService(_credentials);
            return await structureService.GetSite(context, siteId).ConfigureAwait(false);
        }

        /// <summary>
        /// isImperial only sets Settings.IsImperial here; unlike the building methods, no values
        /// are unit-converted.
        /// </summary>
        public async Task<string> CreateSite(AsyncContext context, string parentFolderId, string title, double seismicZone, string geoRegion, bool isImperial, string projectUnitId)
        {
            var site = new EASiteNewModel
            {
                ParentFolderId = parentFolderId,
                SeismicZone = seismicZone,
                Title = title,
                GeoRegion = geoRegion,
                Settings = new EASiteSettings
                {
                    IsImperial = isImperial
                },
                ProjectUnitId = projectUnitId
            };
            var structureService = new OperationsStructureService(_credentials);
            return await structureService.CreateSite(context, site).ConfigureAwait(false);
        }

        /// <summary>
        /// ParentFolderId and ProjectUnitId are left unset on the model sent, so only title,
        /// seismic zone, region and the imperial setting are given.
        /// </summary>
        public async Task ChangeSite(AsyncContext context, string siteId, string title, double seismicZone, string geoRegion, bool isImperial)
        {
            var site = new EASiteModelBase
            {
                SiteId = siteId,
                SeismicZone = seismicZone,
                Title = title,
                GeoRegion = geoRegion,
                Settings = new EASiteSettings
                {
                    IsImperial = isImperial
                }
            };
            var structureService = new OperationsStructureService(_credentials);
            await structureService.ChangeSite(context, site).ConfigureAwait(false);
        }

        public async Task CalculateChangesSite(AsyncContext context, string siteId)
        {
            var structureService = new OperationsStructureService(_credentials);
            await structureService.CalculateChangesSite(context, siteId).ConfigureAwait(false);
        }

        public async Task RemoveSite(AsyncContext context, string siteId)
        {
            var structureService = new OperationsStructureService(_credentials);
            await structureService.RemoveSite(context, siteId).ConfigureAwait(false);
        }

        public async Task<EASiteBuildingModel> GetBuilding(AsyncContext context, string buildingId)
        {
            var structureService = new OperationsStructureService(_credentials);

            return await structureService.GetBuilding(context, buildingId).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the id string from the service. Null or empty floors leave FloorLevels null on
        /// the model sent.
        /// </summary>
        public async Task<string> CreateBuilding(AsyncContext context, string parentSiteId, string title, IEnumerable<FloorLevel> floors, double buildingType, bool isImperial)
        {
            List<FloorLevelModel> floorLevels = null;
            // True only for a non-null, non-empty sequence; otherwise floorLevels stays null.
            if (floors?.Any() == true)
            {
                // Elevations arrive in feet; inch mode converts them with ConvertFeetsToInch,
                // metric mode with RevitToMMRounded, so Z_POT and DZ share the building's unit.
                if (isImperial)
                    floorLevels = floors.Select(l => new FloorLevelModel
                    {
                        DESC = l.Name,
                        Id = l.Id,
                        Z_POT = ConvertHelper.ConvertFeetsToInch(l.ElevationInFeet)
                    }).ToList();
                else
                    floorLevels = floors.Select(l => new FloorLevelModel
                    {
                        DESC = l.Name,
                        Id = l.Id,
                        Z_POT = ConvertHelper.RevitToMMRounded(l.ElevationInFeet)
                    }).ToList();

                // Uses FloorLevelModel's own comparison; DZ and IX below follow this order, so it
                // decides which floor counts as next and which is top.
                floorLevels.Sort();

                // Example in mm: floors at 0 and 3500 give DZ 3500 and IX 0 for the first, and DZ
                // 4000 and IX 1 for the last.
                for (var index = 0; index < floorLevels.Count; index++)
                {
                    var floor = floorLevels[index];
                    FloorLevelModel nextFloor = null;
                    if (index < floorLevels.Count - 1)
                        nextFloor = floorLevels[index + 1];

                    // The top floor has no floor above, so it gets a fixed 4000 mm, converted to
                    // inches in inch mode.
                    var dz = isImperial ? Math.Round(4000.0 / 25.4, 1) : 4000.0;
                    // A missing Z_POT counts as 0 through GetValueOrDefault, and the gap is
                    // rounded to one decimal; for the top floor in inch mode dz stays at 4000 /
                    // 25.4 = 157.48, rounded to 157.5.
                    if (nextFloor != null)
                        dz = Math.Round(nextFloor.Z_POT.GetValueOrDefault() - floor.Z_POT.GetValueOrDefault(), 1);

                    floor.DZ = dz;
                    floor.IX = index;
                    // Only CreateBuilding sets Flags to a single 1; ChangeBuilding does not set
                    // Flags.
                    floor.Flags = new List<int> { 1 };
                    nextFloor = null;
                }
            }

            var building = new EASiteBuildingNewModel
            {
                ParentSiteId = parentSiteId,
                BuildingType = buildingType,
                Title = title,
                FloorLevels = floorLevels
            };
            var structureService = new OperationsStructureService(_credentials);

            return await structureService.CreateBuilding(context, building).ConfigureAwait(false);
        }

        public async Task CalculateChangesSiteBuilding(AsyncContext context, string siteBuildingId)
        {
            var structureService = new OperationsStructureService(_credentials);
            await structureService.CalculateChangesSiteBuilding(context, siteBuildingId).ConfigureAwait(false);
        }

        /// <summary>
        /// Same conversion, sort, DZ and IX steps as CreateBuilding, without Flags; the result goes
        /// into an EASiteBuildingModelBase keyed by buildingId.
        /// </summary>
        public async Task ChangeBuilding(AsyncContext context, string buildingId, string title, IEnumerable<FloorLevel> floors, double buildingType, bool isImperial)
        {
            List<FloorLevelModel> floorLevels = null;
            if (floors?.Any() == true)
            {
                if (isImperial)
                    floorLevels = floors.Select(l => new FloorLevelModel
                    {
                        DESC = l.Name,
                        Id = l.Id,
                        Z_POT = ConvertHelper.ConvertFeetsToInch(l.ElevationInFeet)
                    }).ToList();
                else
                    floorLevels = floors.Select(l => new FloorLevelModel
                    {
                        DESC = l.Name,
                        Id = l.Id,
                        Z_POT = ConvertHelper.RevitToMMRounded(l.ElevationInFeet)
                    }).ToList();

                // As in CreateBuilding, this order fixes which floor is treated as next above and
                // which is top.
                floorLevels.Sort();

                for (var index = 0; index < floorLevels.Count; index++)
                {
                    var floor = floorLevels[index];
                    FloorLevelModel nextFloor = null;
                    if (index < floorLevels.Count - 1)
                        nextFloor = floorLevels[index + 1];

                    // Topmost floor gets the fixed 4000 mm height, converted to inches in inch mode.
                    var dz = isImperial ? Math.Round(4000.0 / 25.4, 1) : 4000.0;
                    if (nextFloor != null)
                        dz = Math.Round(nextFloor.Z_POT.GetValueOrDefault() - floor.Z_POT.GetValueOrDefault(), 1);

                    floor.DZ = dz;
                    floor.IX = index;
                    nextFloor = null;
                }
            }

            // FloorLevels is sent as null when no floors were given.
            var building = new EASiteBuildingModelBase
            {
                SiteBuildingId = buildingId,
                BuildingType = buildingType,
                Title = title,
                FloorLevels = floorLevels
            };
            var structureService = new OperationsStructureService(_credentials);
            await structureService.ChangeBuilding(context, building).ConfigureAwait(false);
        }

        /// <summary>
        /// Unlike RemoveSite, this takes a contractId, which is passed through with the site id.
        /// </summary>
        public async Task PermanentlyDeleteSite(AsyncContext context, string siteId, string contractId)
        {
            var structureService = new OperationsStructureService(_credentials);
            await structureService.PermanentlyDeleteSite(context, siteId, contractId).ConfigureAwait(false);
        }

        public async Task RemoveSiteBuilding(AsyncContext context, string siteBuildingId)
        {
            var structureService = new OperationsStructureService(_credentials);
            await structureService.RemoveSiteBuilding(context, siteBuildingId).ConfigureAwait(false);
        }

        /// <summary>
        /// Like PermanentlyDeleteSite, this forwards the contractId with the building id, whereas
        /// RemoveSiteBuilding takes only the id.
        /// </summary>
        public async Task PermanentlyDeleteSiteBuilding(AsyncContext context, string siteBuildingId, string contractId)
        {
            var structureService = new OperationsStructureService(_credentials);
            await structureService.PermanentlyDeleteSiteBuilding(context, siteBuildingId, contractId).ConfigureAwait(false);
        }

    }
}
