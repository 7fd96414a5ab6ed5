using System.Text;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json.Converters;
using System;
using System.Linq;
using System.Collections.Generic;
using MivoLia.Global;

namespace MivoLia {
    /// <summary>
    /// The possible shaft filters
    /// </summary>
    [DataContract]
    public class PossibleShaftFilters :  IEquatable<PossibleShaftFilters>, IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleShaftFilters" /> class
        /// using the parameterless constructor.
        /// </summary>
        public PossibleShaftFilters() {
        }

        /// <summary>
        /// Gets or Sets PossibleShaftWidths
        /// </summary>
        [DataMember(Name="possibleShaftWidths")]
        public List<EAPossibleValueModel> PossibleShaftWidths { get; set; }
    
        /// <summary>
        /// Gets or Sets PossibleShaftDepths
        /// </summary>
        [DataMember(Name="possibleShaftDepths")]
        public List<EAPossibleValueModel> PossibleShaftDepths { get; set; }
    
        /// <summary>
        /// Gets or Sets PossibleReducedPits
        /// </summary>
        [DataMember(Name="possibleReducedPits")]
        public List<EAPossibleValueModel> PossibleReducedPits { get; set; }
    
        /// <summary>
        /// Gets or Sets PossibleReducedHeads
        /// </summary>
        [DataMember(Name="possibleReducedHeads")]
        public List<EAPossibleValueModel> PossibleReducedHeads { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null lists leave the value after the colon empty.
            StringBuilder sb = new StringBuilder();
            sb.Append("class PossibleShaftFilters {\n");
            sb.Append("  PossibleShaftWidths: ").Append(PossibleShaftWidths).Append("\n");
            sb.Append("  PossibleShaftDepths: ").Append(PossibleShaftDepths).Append("\n");
            sb.Append("  PossibleReducedPits: ").Append(PossibleReducedPits).Append("\n");
            sb.Append("  PossibleReducedHeads: ").Append(PossibleReducedHeads).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // The JSON keys use the DataMember names such as "possibleShaftWidths". Null lists
            // appear as null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input) {
            // The "as" cast makes different types unequal without an exception.
            return this.Equals(input as PossibleShaftFilters);
        }

        /// <summary>
        /// Returns true if PossibleShaftFilters instances are equal
        /// </summary>
        /// <param name="input">Instance of PossibleShaftFilters to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PossibleShaftFilters input) {
            if (input == null)
                return false;

            // Each of the four lists must be both null, or both non-null with the same elements in
            // the same order. An empty list never equals null.
            return 
                (
                    this.PossibleShaftWidths == input.PossibleShaftWidths ||
                    this.PossibleShaftWidths != null &&
                    input.PossibleShaftWidths != null &&
                    this.PossibleShaftWidths.SequenceEqual(input.PossibleShaftWidths)
                ) && 
                (
                    this.PossibleShaftDepths == input.PossibleShaftDepths ||
                    this.PossibleShaftDepths != null &&
                    input.PossibleShaftDepths != null &&
                    this.PossibleShaftDepths.SequenceEqual(input.PossibleShaftDepths)
                ) && 
                (
                    this.PossibleReducedPits == input.PossibleReducedPits ||
                    this.PossibleReducedPits != null &&
                    input.PossibleReducedPits != null &&
                    this.PossibleReducedPits.SequenceEqual(input.PossibleReducedPits)
                ) && 
                (
                    this.PossibleReducedHeads == input.PossibleReducedHeads ||
                    this.PossibleReducedHeads != null &&
                    input.PossibleReducedHeads != null &&
                    this.PossibleReducedHeads.SequenceEqual(input.PossibleReducedHeads)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Wrap-around on overflow is allowed.
            unchecked // Overflow is fine, just wrap
            {
                // Each non-null list multiplies the running value by 59 and adds the hash of its entries.
                // With only the widths list set, the result is 2419 + its hash.
                int hashCode = 41;
                if (this.PossibleShaftWidths != null)
                    hashCode = hashCode * 59 + this.PossibleShaftWidths.SequenceHashCode();
                if (this.PossibleShaftDepths != null)
                    hashCode = hashCode * 59 + this.PossibleShaftDepths.SequenceHashCode();
                if (this.PossibleReducedPits != null)
                    hashCode = hashCode * 59 + this.PossibleReducedPits.SequenceHashCode();
                if (this.PossibleReducedHeads != null)
                    hashCode = hashCode * 59 + this.PossibleReducedHeads.SequenceHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // There are no validation rules, so the result is always empty.
            yield break;
        }
    }

}
