using System.Runtime.Serialization;

namespace MivoLia
{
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

        public override bool Equals(object obj)
        {
            return obj is GeoRegionBase other && Code == other.Code && Name == other.Name;
        }

        public override int GetHashCode()
        {
            return (Code?.GetHashCode() ?? 0) + (Name?.GetHashCode() ?? 0);
        }
    }
}
