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
    /// The possible model selection filters
    /// </summary>
    [DataContract]
    public class PossibleModelSelectionFilters :  IEquatable<PossibleModelSelectionFilters>, IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleModelSelectionFilters" /> class
        /// using the parameterless constructor.
        /// </summary>
        public PossibleModelSelectionFilters() {
        }

        /// <summary>
        /// Gets or Sets PossibleElevatorSupplierModels
        /// </summary>
        [DataMember(Name="possibleElevatorSupplierModels")]
        public List<EAPossibleESMModel> PossibleElevatorSupplierModels { get; set; }
    
        /// <summary>
        /// Gets or Sets PossibleMRLess
        /// </summary>
        [DataMember(Name="possibleMRLess")]
        public List<EAPossibleValueModel> PossibleMRLess { get; set; }
    
        /// <summary>
        /// Gets or Sets PossibleElevatorSystemTypes
        /// </summary>
        [DataMember(Name="possibleElevatorSystemTypes")]
        public List<EAPossibleValueModel> PossibleElevatorSystemTypes { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Lists print their type name, not their elements. The first list holds
            // EAPossibleESMModel entries, while the other two hold EAPossibleValueModel entries.
            StringBuilder sb = new StringBuilder();
            sb.Append("class PossibleModelSelectionFilters {\n");
            sb.Append("  PossibleElevatorSupplierModels: ").Append(PossibleElevatorSupplierModels).Append("\n");
            sb.Append("  PossibleMRLess: ").Append(PossibleMRLess).Append("\n");
            sb.Append("  PossibleElevatorSystemTypes: ").Append(PossibleElevatorSystemTypes).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // The keys come from the DataMember names, for example "possibleMRLess". Null lists
            // are written as null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input) {
            // An object of another type casts to null and compares unequal.
            return this.Equals(input as PossibleModelSelectionFilters);
        }

        /// <summary>
        /// Returns true if PossibleModelSelectionFilters instances are equal
        /// </summary>
        /// <param name="input">Instance of PossibleModelSelectionFilters to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PossibleModelSelectionFilters input) {
            if (input == null)
                return false;

            // Both lists null counts as a match. Otherwise both must be non-null with equal
            // elements in the same order. For the first list, that relies on EAPossibleESMModel's
            // Equals.
            return 
                (
                    this.PossibleElevatorSupplierModels == input.PossibleElevatorSupplierModels ||
                    this.PossibleElevatorSupplierModels != null &&
                    input.PossibleElevatorSupplierModels != null &&
                    this.PossibleElevatorSupplierModels.SequenceEqual(input.PossibleElevatorSupplierModels)
                ) && 
                (
                    this.PossibleMRLess == input.PossibleMRLess ||
                    this.PossibleMRLess != null &&
                    input.PossibleMRLess != null &&
                    this.PossibleMRLess.SequenceEqual(input.PossibleMRLess)
                ) && 
                (
                    this.PossibleElevatorSystemTypes == input.PossibleElevatorSystemTypes ||
                    this.PossibleElevatorSystemTypes != null &&
                    input.PossibleElevatorSystemTypes != null &&
                    this.PossibleElevatorSystemTypes.SequenceEqual(input.PossibleElevatorSystemTypes)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Overflow in the combining arithmetic wraps silently.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 41, then hash * 59 + list hash for each non-null list in declared order.
                // Two set lists give (2419 + a) * 59 + b.
                int hashCode = 41;
                if (this.PossibleElevatorSupplierModels != null)
                    hashCode = hashCode * 59 + this.PossibleElevatorSupplierModels.SequenceHashCode();
                if (this.PossibleMRLess != null)
                    hashCode = hashCode * 59 + this.PossibleMRLess.SequenceHashCode();
                if (this.PossibleElevatorSystemTypes != null)
                    hashCode = hashCode * 59 + this.PossibleElevatorSystemTypes.SequenceHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Nothing is validated, so every instance passes.
            yield break;
        }
    }

}
