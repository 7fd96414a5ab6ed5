using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// A site as the service returns it; also stored in the Revit document.
    /// </summary>
    [DataContract]
    public class EASiteModel
    {
        [DataMember(Name = "siteId")]
        public string SiteId { get; set; }

        [DataMember(Name = "parentFolderId")]
        public string ParentFolderId { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "seismicZone")]
        public double? SeismicZone { get; set; }

        [DataMember(Name = "geoRegion")]
        public string GeoRegion { get; set; }

        [DataMember(Name = "settings")]
        public EASiteSettings Settings { get; set; }
    }
}
