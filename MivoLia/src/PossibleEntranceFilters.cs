using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using MivoLia.Global;
namespace MivoLia
{
    /// <summary>
    /// class PossibleEntranceFilters.
    /// </summary>
    [DataContract]
    public class PossibleEntranceFilters : System.IEquatable<PossibleEntranceFilters>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleEntranceFilters" /> class.
        /// </summary>
        public PossibleEntranceFilters() {}
        /// <summary>
        /// Gets or Sets PossibleShaftDoorWidths
        /// </summary>
        [DataMember(Name="possibleShaftDoorWidths")]
        public List<EAPossibleValueModel> PossibleShaftDoorWidths { get; set; }

        /// <summary>
        /// Gets or Sets PossibleShaftDoorPanels
        /// </summary>
        [DataMember(Name="possibleShaftDoorPanels")]
        public List<EAPossibleValueModel> PossibleShaftDoorPanels { get; set; }

        /// <summary>
        /// Gets or Sets PossibleShaftDoorTypes
        /// </summary>
        [DataMember(Name="possibleShaftDoorTypes")]
        public List<EAPossibleValueModel> PossibleShaftDoorTypes { get; set; }

        /// <summary>
        /// Gets or Sets PossibleShaftDoorModels
        /// </summary>
        [DataMember(Name="possibleShaftDoorModels")]
        public List<EAPossibleValueModel> PossibleShaftDoorModels { get; set; }

        /// <summary>
        /// Gets or Sets PossibleShaftDoorPockets
        /// </summary>
        [DataMember(Name="possibleShaftDoorPockets")]
        public List<EAPossibleValueModel> PossibleShaftDoorPockets { get; set; }

        /// <summary>
        /// Gets or Sets PossibleDoorHeights
        /// </summary>
        [DataMember(Name="possibleDoorHeights")]
        public List<EAPossibleValueModel> PossibleDoorHeights { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each list prints as its type name, not its items.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("class PossibleEntranceFilters {\n");
            sb.Append("  PossibleShaftDoorWidths: ").Append(PossibleShaftDoorWidths).Append("\n");
            sb.Append("  PossibleShaftDoorPanels: ").Append(PossibleShaftDoorPanels).Append("\n");
            sb.Append("  PossibleShaftDoorTypes: ").Append(PossibleShaftDoorTypes).Append("\n");
            sb.Append("  PossibleShaftDoorModels: ").Append(PossibleShaftDoorModels).Append("\n");
            sb.Append("  PossibleShaftDoorPockets: ").Append(PossibleShaftDoorPockets).Append("\n");
            sb.Append("  PossibleDoorHeights: ").Append(PossibleDoorHeights).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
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
            return this.Equals(input as PossibleEntranceFilters);
        }
                
        /// <summary>
        /// Returns true if PossibleEntranceFilters instances are equal
        /// </summary>
        /// <param name="input">Instance of PossibleEntranceFilters to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PossibleEntranceFilters input)
        {
            if (input == null) return false;
            // All six lists must match. Each matches when both are null, are the same list, or
            // hold equal items in the same order. A null list never equals an empty list.
            return 
			(
				this.PossibleShaftDoorWidths == input.PossibleShaftDoorWidths ||
				this.PossibleShaftDoorWidths != null &&
				input.PossibleShaftDoorWidths != null &&
				this.PossibleShaftDoorWidths.SequenceEqual(input.PossibleShaftDoorWidths)
			) && 
			(
				this.PossibleShaftDoorPanels == input.PossibleShaftDoorPanels ||
				this.PossibleShaftDoorPanels != null &&
				input.PossibleShaftDoorPanels != null &&
				this.PossibleShaftDoorPanels.SequenceEqual(input.PossibleShaftDoorPanels)
			) && 
			(
				this.PossibleShaftDoorTypes == input.PossibleShaftDoorTypes ||
				this.PossibleShaftDoorTypes != null &&
				input.PossibleShaftDoorTypes != null &&
				this.PossibleShaftDoorTypes.SequenceEqual(input.PossibleShaftDoorTypes)
			) && 
			(
				this.PossibleShaftDoorModels == input.PossibleShaftDoorModels ||
				this.PossibleShaftDoorModels != null &&
				input.PossibleShaftDoorModels != null &&
				this.PossibleShaftDoorModels.SequenceEqual(input.PossibleShaftDoorModels)
			) && 
			(
				this.PossibleShaftDoorPockets == input.PossibleShaftDoorPockets ||
				this.PossibleShaftDoorPockets != null &&
				input.PossibleShaftDoorPockets != null &&
				this.PossibleShaftDoorPockets.SequenceEqual(input.PossibleShaftDoorPockets)
			) && 
			(
				this.PossibleDoorHeights == input.PossibleDoorHeights ||
				this.PossibleDoorHeights != null &&
				input.PossibleDoorHeights != null &&
				this.PossibleDoorHeights.SequenceEqual(input.PossibleDoorHeights)
			);
        }
        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Seed 41, then hash*59 + list hash for each non-null list in declaration order.
            int hashCode = 41;
            if (this.PossibleShaftDoorWidths != null)
                hashCode = hashCode * 59 + this.PossibleShaftDoorWidths.SequenceHashCode();
            if (this.PossibleShaftDoorPanels != null)
                hashCode = hashCode * 59 + this.PossibleShaftDoorPanels.SequenceHashCode();
            if (this.PossibleShaftDoorTypes != null)
                hashCode = hashCode * 59 + this.PossibleShaftDoorTypes.SequenceHashCode();
            if (this.PossibleShaftDoorModels != null)
                hashCode = hashCode * 59 + this.PossibleShaftDoorModels.SequenceHashCode();
            if (this.PossibleShaftDoorPockets != null)
                hashCode = hashCode * 59 + this.PossibleShaftDoorPockets.SequenceHashCode();
            if (this.PossibleDoorHeights != null)
                hashCode = hashCode * 59 + this.PossibleDoorHeights.SequenceHashCode();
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
