using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Request body to create an elevator group.
    /// </summary>
    [DataContract]
    public class EAElevatorGroupCreateModel
    {
        /// <summary>
        /// Only the create and returned group models carry parentSiteBuilding; the info model has
        /// no such member.
        /// </summary>
        [DataMember(Name = "parentSiteBuilding")]
        public string ParentSiteBuilding { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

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

        [DataMember(Name = "standardUsed")]
        public string StandardUsed { get; set; }

        [DataMember(Name = "supplierId")]
        public string SupplierId { get; set; }

        /// <summary>
        /// Settings is an object here, while the info model keeps it as a string.
        /// </summary>
        [DataMember(Name = "settings")]
        public EAElevatorGroupSettings Settings { get; set; }

        [DataMember(Name = "requirements")]
        public Requirements[] Requirements { get; set; }
    }
}
