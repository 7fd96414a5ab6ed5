/*
 * Groups a project's identifier, name, site and building ids with the models inserted into it; the
 * model list starts empty so it can be added to at once.
 */
using MibeRio.EaoRevit.Common.XML;
using System.Collections.Generic;

namespace MibeRio.EaoRevit.Common.DataViews
{
    public class ProjectEntity
    {
        public string CreationGuid { get; set; }
        public string Name { get; set; }
        public string SiteId { get; set; }
        public string BuildingId { get; set; }
        public List<InsertedModel> InsertedModels { get; set; } = new List<InsertedModel>();

    }
}
