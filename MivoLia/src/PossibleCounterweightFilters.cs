using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using MivoLia.Global;
namespace MivoLia
{
    /// <summary>
    /// Represents a model for possible counterweight filters in the RENRAROService.
    /// </summary>
    [DataContract]
    public class PossibleCounterweightFilters : System.IEquatable<PossibleCounterweightFilters>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleCounterweightFilters" /> class.
        /// </summary>
        public PossibleCounterweightFilters() {}
        /// <summary>
        /// Gets or Sets PossibleCounterweightSides
        /// </summary>
        [DataMember(Name="possibleCounterweightSides")]
        public List<EAPossibleValueModel> PossibleCounterweightSides { get; set; }

        /// <summary>
        /// Gets or Sets PossibleCounterweightPositions
        /// </summary>
        [DataMember(Name="possibleCounterweightPositions")]
        public List<EAPossibleValueModel> PossibleCounterweightPositions { get; set; }

        /// <summary>
        /// Gets or Sets PossibleWithSafetyGears
        /// </summary>
        [DataMember(Name="possibleWithSafetyGears")]
        public List<EAPossibleValueModel> PossibleWithSafetyGears { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Lists print as type names. The label on the third line differs from the property it
            // prints, PossibleWithSafetyGears.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("class PossibleCounterweightFilters {\n");
            sb.Append("  PossibleCounterweightSides: ").Append(PossibleCounterweightSides).Append("\n");
            sb.Append("  PossibleCounterweightPositions: ").Append(PossibleCounterweightPositions).Append("\n");
            sb.Append("  PossibleWideCounterweights: ").Append(PossibleWithSafetyGears).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Output is indented JSON built by Newtonsoft.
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
            return this.Equals(input as PossibleCounterweightFilters);
        }
                
        /// <summary>
        /// Returns true if PossibleCounterweightFilters instances are equal
        /// </summary>
        /// <param name="input">Instance of PossibleCounterweightFilters to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PossibleCounterweightFilters input)
        {
            if (input == null) return false;
            // All three lists must match. Each matches when both are null, are the same list, or
            // hold equal items in the same order.
            return 
			(
				this.PossibleCounterweightSides == input.PossibleCounterweightSides ||
				this.PossibleCounterweightSides != null &&
				input.PossibleCounterweightSides != null &&
				this.PossibleCounterweightSides.SequenceEqual(input.PossibleCounterweightSides)
			) && 
			(
				this.PossibleCounterweightPositions == input.PossibleCounterweightPositions ||
				this.PossibleCounterweightPositions != null &&
				input.PossibleCounterweightPositions != null &&
				this.PossibleCounterweightPositions.SequenceEqual(input.PossibleCounterweightPositions)
			) && 
			(
				this.PossibleWithSafetyGears == input.PossibleWithSafetyGears ||
				this.PossibleWithSafetyGears != null &&
				input.PossibleWithSafetyGears != null &&
				this.PossibleWithSafetyGears.SequenceEqual(input.PossibleWithSafetyGears)
			);
        }
        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The seed is 641, unlike the 41 used in the other models. Each non-null list then
            // adds hash*59 + list hash.
            int hashCode = 641;
            if (this.PossibleCounterweightSides != null)
                hashCode = hashCode * 59 + this.PossibleCounterweightSides.SequenceHashCode();
            if (this.PossibleCounterweightPositions != null)
                hashCode = hashCode * 59 + this.PossibleCounterweightPositions.SequenceHashCode();
            if (this.PossibleWithSafetyGears != null)
                hashCode = hashCode * 59 + this.PossibleWithSafetyGears.SequenceHashCode();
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
