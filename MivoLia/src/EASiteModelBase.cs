using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Request body to change a site.
    /// </summary>
    [DataContract]
    public class EASiteModelBase
    {
        /// <summary>
        /// These are the members of EASiteModel minus ParentFolderId; keep the Name strings in step
        /// with that class.
        /// </summary>
        [DataMember(Name = "siteId")]
        public string SiteId { get; set; }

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
