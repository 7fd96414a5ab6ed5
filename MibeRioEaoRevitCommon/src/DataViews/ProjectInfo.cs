/*
 * Serializable project settings; the nullable level of detail, seismic zone and unit-system fields
 * stay null until a value is known.
 */
namespace MibeRio.EaoRevit.Common.DataViews
{
    [System.Serializable]
    public class ProjectInfo
    {
        public string Sitename { get; set; }
        public string Buildingname { get; set; }
        public string Georegion { get; set; }
        public int? Lod { get; set; }
        public int? Seismiczone { get; set; }
        public bool? IsImperial { get; set; }
    }
}
