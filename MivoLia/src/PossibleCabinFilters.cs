using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using MivoLia.Global;
namespace MivoLia
{
    /// <summary>
    /// Represents the possible cabin filters in RENRAROService.
    /// </summary>
    [DataContract]
    public class PossibleCabinFilters : System.IEquatable<PossibleCabinFilters>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleCabinFilters" /> class.
        /// </summary>
        public PossibleCabinFilters() {}
        /// <summary>
        /// Gets or Sets PossibleCarWidths
        /// </summary>
        [DataMember(Name="possibleCarWidths")]
        public List<EAPossibleValueModel> PossibleCarWidths { get; set; }

        /// <summary>
        /// Gets or Sets PossibleCarHeights
        /// </summary>
        [DataMember(Name="possibleCarHeights")]
        public List<EAPossibleValueModel> PossibleCarHeights { get; set; }

        /// <summary>
        /// Gets or Sets PossibleCarDepths
        /// </summary>
        [DataMember(Name="possibleCarDepths")]
        public List<EAPossibleValueModel> PossibleCarDepths { get; set; }

        /// <summary>
        /// Gets or Sets PossibleWideCars
        /// </summary>
        [DataMember(Name="possibleWideCars")]
        public List<EAPossibleValueModel> PossibleWideCars { get; set; }

        /// <summary>
        /// Gets or Sets PossibleWheelChairs
        /// </summary>
        [DataMember(Name="possibleWheelChairs")]
        public List<EAPossibleValueModel> PossibleWheelChairs { get; set; }

        /// <summary>
        /// Gets or Sets PossibleBeds
        /// </summary>
        [DataMember(Name="possibleBeds")]
        public List<EAPossibleValueModel> PossibleBeds { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each list prints as its type name, not its items.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("class PossibleCabinFilters {\n");
            sb.Append("  PossibleCarWidths: ").Append(PossibleCarWidths).Append("\n");
            sb.Append("  PossibleCarHeights: ").Append(PossibleCarHeights).Append("\n");
            sb.Append("  PossibleCarDepths: ").Append(PossibleCarDepths).Append("\n");
            sb.Append("  PossibleWideCars: ").Append(PossibleWideCars).Append("\n");
            sb.Append("  PossibleWheelChairs: ").Append(PossibleWheelChairs).Append("\n");
            sb.Append("  PossibleBeds: ").Append(PossibleBeds).Append("\n");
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
            return this.Equals(input as PossibleCabinFilters);
        }
                
        /// <summary>
        /// Returns true if PossibleCabinFilters instances are equal
        /// </summary>
        /// <param name="input">Instance of PossibleCabinFilters to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PossibleCabinFilters input)
        {
            if (input == null) return false;
            // All six lists must match. Each one matches when both are null, are the same list, or
            // hold equal items in the same order. A null list never equals an empty one.
            return 
			(
				this.PossibleCarWidths == input.PossibleCarWidths ||
				this.PossibleCarWidths != null &&
				input.PossibleCarWidths != null &&
				this.PossibleCarWidths.SequenceEqual(input.PossibleCarWidths)
			) && 
			(
				this.PossibleCarHeights == input.PossibleCarHeights ||
				this.PossibleCarHeights != null &&
				input.PossibleCarHeights != null &&
				this.PossibleCarHeights.SequenceEqual(input.PossibleCarHeights)
			) && 
			(
				this.PossibleCarDepths == input.PossibleCarDepths ||
				this.PossibleCarDepths != null &&
				input.PossibleCarDepths != null &&
				this.PossibleCarDepths.SequenceEqual(input.PossibleCarDepths)
			) && 
			(
				this.PossibleWideCars == input.PossibleWideCars ||
				this.PossibleWideCars != null &&
				input.PossibleWideCars != null &&
				this.PossibleWideCars.SequenceEqual(input.PossibleWideCars)
			) && 
			(
				this.PossibleWheelChairs == input.PossibleWheelChairs ||
				this.PossibleWheelChairs != null &&
				input.PossibleWheelChairs != null &&
				this.PossibleWheelChairs.SequenceEqual(input.PossibleWheelChairs)
			) && 
			(
				this.PossibleBeds == input.PossibleBeds ||
				this.PossibleBeds != null &&
				input.PossibleBeds != null &&
				this.PossibleBeds.SequenceEqual(input.PossibleBeds)
			);
        }
        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Each non-null list is folded in as hash*59 + list hash, in declaration order. Null
            // lists are skipped.
            int hashCode = 41;
            if (this.PossibleCarWidths != null)
                hashCode = hashCode * 59 + this.PossibleCarWidths.SequenceHashCode();
            if (this.PossibleCarHeights != null)
                hashCode = hashCode * 59 + this.PossibleCarHeights.SequenceHashCode();
            if (this.PossibleCarDepths != null)
                hashCode = hashCode * 59 + this.PossibleCarDepths.SequenceHashCode();
            if (this.PossibleWideCars != null)
                hashCode = hashCode * 59 + this.PossibleWideCars.SequenceHashCode();
            if (this.PossibleWheelChairs != null)
                hashCode = hashCode * 59 + this.PossibleWheelChairs.SequenceHashCode();
            if (this.PossibleBeds != null)
                hashCode = hashCode * 59 + this.PossibleBeds.SequenceHashCode();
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
