using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// A building as the service returns it; also stored in the Revit document.
    /// </summary>
    [DataContract]
    public class EASiteBuildingModel
    {
        [DataMember(Name = "siteBuildingId")]
        public string SiteBuildingId { get; set; }

        [DataMember(Name = "parentSiteId")]
        public string ParentSiteId { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "buildingType")]
        public double? BuildingType { get; set; }
    }
}
