using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Request body to create a site.
    /// </summary>
    [DataContract]
    public class EASiteNewModel
    {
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

        /// <summary>
        /// Only the create body has ProjectUnitId; EASiteModel has no such member, so a returned
        /// site does not carry it.
        /// </summary>
        [DataMember(Name = "projectUnitId")]
        public string ProjectUnitId { get; set; }
    }
}
