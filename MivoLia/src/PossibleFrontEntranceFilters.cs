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
    /// The possible front entrance filters.
    /// </summary>
    [DataContract]
    public class PossibleFrontEntranceFilters :  IEquatable<PossibleFrontEntranceFilters>, IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleFrontEntranceFilters" /> class
        /// using the parameterless constructor.
        /// </summary>
        public PossibleFrontEntranceFilters() {
        }

        /// <summary>
        /// Gets or Sets PossibleShaftDoor1Widths
        /// </summary>
        [DataMember(Name="possibleShaftDoor1Widths")]
        public List<EAPossibleValueModel> PossibleShaftDoor1Widths { get; set; }
    
        /// <summary>
        /// Gets or Sets PossibleShaftDoor1Panels
        /// </summary>
        [DataMember(Name="possibleShaftDoor1Panels")]
        public List<EAPossibleValueModel> PossibleShaftDoor1Panels { get; set; }
    
        /// <summary>
        /// Gets or Sets PossibleShaftDoor1Types
        /// </summary>
        [DataMember(Name="possibleShaftDoor1Types")]
        public List<EAPossibleValueModel> PossibleShaftDoor1Types { get; set; }
    
        /// <summary>
        /// Gets or Sets PossibleShaftDoor1Models
        /// </summary>
        [DataMember(Name="possibleShaftDoor1Models")]
        public List<EAPossibleValueModel> PossibleShaftDoor1Models { get; set; }
    
        /// <summary>
        /// Gets or Sets PossibleShaftDoor1Pockets
        /// </summary>
        [DataMember(Name="possibleShaftDoor1Pockets")]
        public List<EAPossibleValueModel> PossibleShaftDoor1Pockets { get; set; }
    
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
            // Null lists append nothing, leaving "Name: " with an empty value. A non-null list
            // prints its type name, not its elements, so use ToJson to see the values.
            StringBuilder sb = new StringBuilder();
            sb.Append("class PossibleFrontEntranceFilters {\n");
            sb.Append("  PossibleShaftDoor1Widths: ").Append(PossibleShaftDoor1Widths).Append("\n");
            sb.Append("  PossibleShaftDoor1Panels: ").Append(PossibleShaftDoor1Panels).Append("\n");
            sb.Append("  PossibleShaftDoor1Types: ").Append(PossibleShaftDoor1Types).Append("\n");
            sb.Append("  PossibleShaftDoor1Models: ").Append(PossibleShaftDoor1Models).Append("\n");
            sb.Append("  PossibleShaftDoor1Pockets: ").Append(PossibleShaftDoor1Pockets).Append("\n");
            sb.Append("  PossibleDoorHeights: ").Append(PossibleDoorHeights).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Newtonsoft honours the DataContract and DataMember attributes, so the keys are the
            // camel-case names given there, not the property names. Null lists are written as
            // null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input) {
            // Any other type, including a subclass seen through a base reference, becomes null
            // through "as" and so compares unequal.
            return this.Equals(input as PossibleFrontEntranceFilters);
        }

        /// <summary>
        /// Returns true if PossibleFrontEntranceFilters instances are equal
        /// </summary>
        /// <param name="input">Instance of PossibleFrontEntranceFilters to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PossibleFrontEntranceFilters input) {
            // A null input is never equal, even to an instance whose lists are all null.
            if (input == null)
                return false;

            // For each list, two nulls are equal, but null and an empty list are not. Non-null
            // lists must hold equal elements in the same order, using each element's own Equals,
            // so a reordered list compares unequal.
            return 
                (
                    this.PossibleShaftDoor1Widths == input.PossibleShaftDoor1Widths ||
                    this.PossibleShaftDoor1Widths != null &&
                    input.PossibleShaftDoor1Widths != null &&
                    this.PossibleShaftDoor1Widths.SequenceEqual(input.PossibleShaftDoor1Widths)
                ) && 
                (
                    this.PossibleShaftDoor1Panels == input.PossibleShaftDoor1Panels ||
                    this.PossibleShaftDoor1Panels != null &&
                    input.PossibleShaftDoor1Panels != null &&
                    this.PossibleShaftDoor1Panels.SequenceEqual(input.PossibleShaftDoor1Panels)
                ) && 
                (
                    this.PossibleShaftDoor1Types == input.PossibleShaftDoor1Types ||
                    this.PossibleShaftDoor1Types != null &&
                    input.PossibleShaftDoor1Types != null &&
                    this.PossibleShaftDoor1Types.SequenceEqual(input.PossibleShaftDoor1Types)
                ) && 
                (
                    this.PossibleShaftDoor1Models == input.PossibleShaftDoor1Models ||
                    this.PossibleShaftDoor1Models != null &&
                    input.PossibleShaftDoor1Models != null &&
                    this.PossibleShaftDoor1Models.SequenceEqual(input.PossibleShaftDoor1Models)
                ) && 
                (
                    this.PossibleShaftDoor1Pockets == input.PossibleShaftDoor1Pockets ||
                    this.PossibleShaftDoor1Pockets != null &&
                    input.PossibleShaftDoor1Pockets != null &&
                    this.PossibleShaftDoor1Pockets.SequenceEqual(input.PossibleShaftDoor1Pockets)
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
        public override int GetHashCode() {
            // The multiply-and-add chain can pass int.MaxValue. Unchecked lets it wrap instead of
            // throwing, even in a checked build.
            unchecked // Overflow is fine, just wrap
            {
                // The seed is 41, and each non-null list folds in as hash * 59 + its element hash.
                // With only the first list set, element hash 7, the result is 41 * 59 + 7 = 2426.
                int hashCode = 41;
                // A null list is skipped, not folded in as zero. Field order still matters,
                // because every step multiplies the running value by 59.
                if (this.PossibleShaftDoor1Widths != null)
                    hashCode = hashCode * 59 + this.PossibleShaftDoor1Widths.SequenceHashCode();
                if (this.PossibleShaftDoor1Panels != null)
                    hashCode = hashCode * 59 + this.PossibleShaftDoor1Panels.SequenceHashCode();
                if (this.PossibleShaftDoor1Types != null)
                    hashCode = hashCode * 59 + this.PossibleShaftDoor1Types.SequenceHashCode();
                if (this.PossibleShaftDoor1Models != null)
                    hashCode = hashCode * 59 + this.PossibleShaftDoor1Models.SequenceHashCode();
                if (this.PossibleShaftDoor1Pockets != null)
                    hashCode = hashCode * 59 + this.PossibleShaftDoor1Pockets.SequenceHashCode();
                if (this.PossibleDoorHeights != null)
                    hashCode = hashCode * 59 + this.PossibleDoorHeights.SequenceHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // There are no rules to check, so every instance validates with no results, whatever
            // lists it holds or lacks.
            yield break;
        }
    }

}
