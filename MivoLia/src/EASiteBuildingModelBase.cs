using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Request body to change a building.
    /// </summary>
    [DataContract]
    public class EASiteBuildingModelBase
    {
        /// <summary>
        /// There is no parentSiteId member, so this body names the building only by its own id.
        /// </summary>
        [DataMember(Name = "siteBuildingId")]
        public string SiteBuildingId { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "buildingType")]
        public double? BuildingType { get; set; }

        [DataMember(Name = "floorLevels")]
        public List<FloorLevelModel> FloorLevels { get; set; }
    }
}
