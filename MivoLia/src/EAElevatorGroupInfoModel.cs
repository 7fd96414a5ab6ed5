using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// An elevator group's full information; also stored as JSON in the Revit family.
    /// </summary>
    [DataContract]
    public class EAElevatorGroupInfoModel
    {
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

        /// <summary>
        /// The wire name is standardUsed, as in the create model, while the returned group model
        /// uses standardUsedId.
        /// </summary>
        [DataMember(Name = "standardUsed")]
        public string StandardUsed { get; set; }

        [DataMember(Name = "supplierId")]
        public string SupplierId { get; set; }

        /// <summary>
        /// Settings is held as a string here rather than the settings object used by the create and
        /// returned group models.
        /// </summary>
        [DataMember(Name = "settings")]
        public string Settings { get; set; }

        [DataMember(Name = "requirements")]
        public Requirements[] Requirements { get; set; }

        public string ToJson()
        {
            return JsonHelper.SerializeToString(this);
        }
    }
}
