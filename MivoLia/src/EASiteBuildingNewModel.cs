using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Request body to create a building.
    /// </summary>
    [DataContract]
    public class EASiteBuildingNewModel
    {
        /// <summary>
        /// There is no siteBuildingId member; the body names only the parent site and any floor
        /// levels sent with it.
        /// </summary>
        [DataMember(Name = "parentSiteId")]
        public string ParentSiteId { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "buildingType")]
        public double? BuildingType { get; set; }

        [DataMember(Name = "floorLevels")]
        public List<FloorLevelModel> FloorLevels { get; set; }
    }
}
