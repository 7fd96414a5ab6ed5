using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace MivoLia
{
    /// <summary>
    /// class PossibleEntranceModel.
    /// </summary>
    [DataContract]
    public class PossibleEntranceModel : System.IEquatable<PossibleEntranceModel>, IValidatableObject
    {
        /// <summary>
        /// Gets or Sets ShaftDoorType
        /// </summary>
        [DataMember(Name="shaftDoorType")]
        public int? ShaftDoorType { get; set; } = 3;

        /// <summary>
        /// Gets or Sets DoorSite
        /// </summary>
        [DataMember(Name="doorSite")]
        public int? DoorSite { get; set; } = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleEntranceModel" /> class.
        /// </summary>
        public PossibleEntranceModel() {}

        /// <summary>
        /// Gets or Sets Requirements
        /// </summary>
        [DataMember(Name="requirements")]
        public Requirements Requirements { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Requirements prints through its own ToString, or as nothing when it is null.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("class PossibleEntranceModel {\n");
            sb.Append("  ShaftDoorType: ").Append(ShaftDoorType).Append("\n");
            sb.Append("  DoorSite: ").Append(DoorSite).Append("\n");
            sb.Append("  Requirements: ").Append(Requirements).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Newtonsoft builds the object through the parameterless constructor, so when a key is
            // missing on reading, ShaftDoorType keeps 3 and DoorSite keeps 1.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Other types and null give false.
            return this.Equals(input as PossibleEntranceModel);
        }
                
        /// <summary>
        /// Returns true if PossibleEntranceModel instances are equal
        /// </summary>
        /// <param name="input">Instance of PossibleEntranceModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PossibleEntranceModel input)
        {
            if (input == null) return false;
            // Nullable ints compare by value, and two nulls match. Requirements matches when both
            // are null or the same object, or through its own Equals.
            return 
			(
				this.ShaftDoorType == input.ShaftDoorType ||
				(this.ShaftDoorType != null &&
				this.ShaftDoorType.Equals(input.ShaftDoorType))
			) && 
			(
				this.DoorSite == input.DoorSite ||
				(this.DoorSite != null &&
				this.DoorSite.Equals(input.DoorSite))
			) && 
			(
				this.Requirements == input.Requirements ||
				(this.Requirements != null &&
				input.Requirements != null &&
				this.Requirements.Equals(input.Requirements))
			);
        }
        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Seed 41, then hash*59 + field hash for each non-null field. With the defaults 3 and
            // 1 and no Requirements, the result is (41*59 + 3)*59 + 1 = 142897.
            int hashCode = 41;
            if (this.ShaftDoorType != null)
                hashCode = hashCode * 59 + this.ShaftDoorType.GetHashCode();
            if (this.DoorSite != null)
                hashCode = hashCode * 59 + this.DoorSite.GetHashCode();
            if (this.Requirements != null)
                hashCode = hashCode * 59 + this.Requirements.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validation always passes.
            yield break;
        }
    }
}
