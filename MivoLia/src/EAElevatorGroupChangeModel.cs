using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Request body to change an elevator group.
    /// </summary>
    [DataContract]
    public class EAElevatorGroupChangeModel
    {
        [DataMember(Name = "elevatorGroupId")]
        public string ElevatorGroupId { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        /// <summary>
        /// The coordinates and the angle are nullable so a caller can leave them unset. Whether an
        /// unset value is sent as null or left out depends on the serializer settings used.
        /// </summary>
        [DataMember(Name = "x0")]
        public double? X0 { get; set; }

        [DataMember(Name = "y0")]
        public double? Y0 { get; set; }

        [DataMember(Name = "alpha")]
        public double? Alpha { get; set; }

        [DataMember(Name = "separatorBeamDX")]
        public double? SeparatorBeamDX { get; set; }

        [DataMember(Name = "separatorBeamDZ")]
        public double? SeparatorBeamDZ { get; set; }

        [DataMember(Name = "standardUsedId")]
        public string StandardUsedId { get; set; }

        [DataMember(Name = "settings")]
        public EAElevatorGroupSettings Settings { get; set; }
    }
}
