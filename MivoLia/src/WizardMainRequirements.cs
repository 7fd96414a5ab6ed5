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
    /// The main requirements of the model wizard. 
    /// </summary>
    [DataContract]
    public class WizardMainRequirements : WizardModelBase, IEquatable<WizardMainRequirements>, IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="WizardMainRequirements" /> class
        /// using the parameterless constructor.
        /// </summary>
        public WizardMainRequirements() {
        }

        /// <summary>
        /// Gets or Sets PossibleEntranceSides
        /// </summary>
        [DataMember(Name="possibleEntranceSides")]
        public List<EAPossibleValueModel> PossibleEntranceSides { get; set; }
    
        /// <summary>
        /// Gets or Sets PossiblePayLoads
        /// </summary>
        [DataMember(Name="possiblePayLoads")]
        public List<EAPossibleValueModel> PossiblePayLoads { get; set; }
    
        /// <summary>
        /// Gets or Sets PossibleSpeeds
        /// </summary>
        [DataMember(Name="possibleSpeeds")]
        public List<EAPossibleValueModel> PossibleSpeeds { get; set; }
    
        /// <summary>
        /// Gets or Sets PossibleStandards
        /// </summary>
        [DataMember(Name="possibleStandards")]
        public List<EAPossibleSupportedStandardModel> PossibleStandards { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // FoundElevatorModels and FoundSuppliers are inherited from WizardModelBase and are
            // printed first, in the same form as the local lists.
            StringBuilder sb = new StringBuilder();
            sb.Append("class WizardMainRequirements {\n");
            sb.Append("  FoundElevatorModels: ").Append(FoundElevatorModels).Append("\n");
            sb.Append("  FoundSuppliers: ").Append(FoundSuppliers).Append("\n");
            sb.Append("  PossibleEntranceSides: ").Append(PossibleEntranceSides).Append("\n");
            sb.Append("  PossiblePayLoads: ").Append(PossiblePayLoads).Append("\n");
            sb.Append("  PossibleSpeeds: ").Append(PossibleSpeeds).Append("\n");
            sb.Append("  PossibleStandards: ").Append(PossibleStandards).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public override string ToJson() {
            // This overrides the base ToJson. The output is an indented serialisation of the whole
            // runtime object, inherited members included, as far as the serializer picks them up.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input) {
            // The "as" cast makes a plain WizardModelBase, or any other type, compare unequal.
            return this.Equals(input as WizardMainRequirements);
        }

        /// <summary>
        /// Returns true if WizardMainRequirements instances are equal
        /// </summary>
        /// <param name="input">Instance of WizardMainRequirements to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(WizardMainRequirements input) {
            if (input == null)
                return false;

            // The two inherited members are compared with their own Equals, not SequenceEqual. The
            // four local lists need the same elements in the same order, and null only equals
            // null.
            return 
                (
                    this.FoundElevatorModels == input.FoundElevatorModels ||
                    (this.FoundElevatorModels != null &&
                    this.FoundElevatorModels.Equals(input.FoundElevatorModels))
                ) && 
                (
                    this.FoundSuppliers == input.FoundSuppliers ||
                    (this.FoundSuppliers != null &&
                    this.FoundSuppliers.Equals(input.FoundSuppliers))
                ) && 
                (
                    this.PossibleEntranceSides == input.PossibleEntranceSides ||
                    this.PossibleEntranceSides != null &&
                    input.PossibleEntranceSides != null &&
                    this.PossibleEntranceSides.SequenceEqual(input.PossibleEntranceSides)
                ) && 
                (
                    this.PossiblePayLoads == input.PossiblePayLoads ||
                    this.PossiblePayLoads != null &&
                    input.PossiblePayLoads != null &&
                    this.PossiblePayLoads.SequenceEqual(input.PossiblePayLoads)
                ) && 
                (
                    this.PossibleSpeeds == input.PossibleSpeeds ||
                    this.PossibleSpeeds != null &&
                    input.PossibleSpeeds != null &&
                    this.PossibleSpeeds.SequenceEqual(input.PossibleSpeeds)
                ) && 
                (
                    this.PossibleStandards == input.PossibleStandards ||
                    this.PossibleStandards != null &&
                    input.PossibleStandards != null &&
                    this.PossibleStandards.SequenceEqual(input.PossibleStandards)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Overflow while combining the six members wraps silently.
            unchecked // Overflow is fine, just wrap
            {
                // The two inherited members are folded in first, then the local lists, each as
                // hash * 59 + member hash and skipped when null. If nothing is set, the result is
                // 41.
                int hashCode = 41;
                if (this.FoundElevatorModels != null)
                    hashCode = hashCode * 59 + this.FoundElevatorModels.GetHashCode();
                if (this.FoundSuppliers != null)
                    hashCode = hashCode * 59 + this.FoundSuppliers.GetHashCode();
                if (this.PossibleEntranceSides != null)
                    hashCode = hashCode * 59 + this.PossibleEntranceSides.SequenceHashCode();
                if (this.PossiblePayLoads != null)
                    hashCode = hashCode * 59 + this.PossiblePayLoads.SequenceHashCode();
                if (this.PossibleSpeeds != null)
                    hashCode = hashCode * 59 + this.PossibleSpeeds.SequenceHashCode();
                if (this.PossibleStandards != null)
                    hashCode = hashCode * 59 + this.PossibleStandards.SequenceHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Nothing is checked here, so validation always returns no results.
            yield break;
        }
    }

}
