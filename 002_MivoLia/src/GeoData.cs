using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// The world's continents as the service returns them.
    /// </summary>
    [DataContract]
    public class GeoData
    {
        [DataMember(Name = "continents")]
        public GeoRegionBase[] Continents { get; set; }
    }

    /// <summary>
    /// A continent, country or state; two regions are equal when code and name are.
    /// </summary>
    [DataContract]
    public class GeoRegionBase
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "code")]
        public string Code { get; set; }

        [DataMember(Name = "shortCode")]
        public string ShortCode { get; set; }

        public override bool Equals(object obj)
        {
            return obj is GeoRegionBase other && Code == other.Code && Name == other.Name;
        }

        public override int GetHashCode()
        {
            return (Code?.GetHashCode() ?? 0) + (Name?.GetHashCode() ?? 0);
        }
    }

    /// <summary>
    /// A state or province of a country.
    /// </summary>
    [DataContract]
    public class State
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "shortCode")]
        public string ShortCode { get; set; }
    }
}
