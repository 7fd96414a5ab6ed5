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
    /// The possible filters for on the main settings page.
    /// </summary>
    [DataContract]
    public class PossibleMainSettingsFilters :  IEquatable<PossibleMainSettingsFilters>, IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleMainSettingsFilters" /> class
        /// using the parameterless constructor.
        /// </summary>
        public PossibleMainSettingsFilters() {
        }

        /// <summary>
        /// Gets or Sets PossibleNoOfPassengers
        /// </summary>
        [DataMember(Name="possibleNoOfPassengers")]
        public List<EAPossibleValueModel> PossibleNoOfPassengers { get; set; }
    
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
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null list prints as an empty value, and a non-null list prints its type name, not
            // its entries.
            StringBuilder sb = new StringBuilder();
            sb.Append("class PossibleMainSettingsFilters {\n");
            sb.Append("  PossibleNoOfPassengers: ").Append(PossibleNoOfPassengers).Append("\n");
            sb.Append("  PossiblePayLoads: ").Append(PossiblePayLoads).Append("\n");
            sb.Append("  PossibleSpeeds: ").Append(PossibleSpeeds).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Keys follow the DataMember names, such as "possiblePayLoads", and lists that were
            // never set are written as null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input) {
            // The "as" cast makes objects of any other type unequal instead of throwing.
            return this.Equals(input as PossibleMainSettingsFilters);
        }

        /// <summary>
        /// Returns true if PossibleMainSettingsFilters instances are equal
        /// </summary>
        /// <param name="input">Instance of PossibleMainSettingsFilters to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PossibleMainSettingsFilters input) {
            if (input == null)
                return false;

            // Two null lists are equal, and a null list never equals an empty one. Entries are
            // compared pairwise in order, so the same values in a different order do not match.
            return 
                (
                    this.PossibleNoOfPassengers == input.PossibleNoOfPassengers ||
                    this.PossibleNoOfPassengers != null &&
                    input.PossibleNoOfPassengers != null &&
                    this.PossibleNoOfPassengers.SequenceEqual(input.PossibleNoOfPassengers)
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
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Wrapping on overflow is intended here, so no OverflowException is raised.
            unchecked // Overflow is fine, just wrap
            {
                // Start at 41 and fold each non-null list in as hash * 59 + the hash of its entries. If only
                // PossibleSpeeds is set, with entry hash 3, the result is 2419 + 3 = 2422.
                int hashCode = 41;
                if (this.PossibleNoOfPassengers != null)
                    hashCode = hashCode * 59 + this.PossibleNoOfPassengers.SequenceHashCode();
                if (this.PossiblePayLoads != null)
                    hashCode = hashCode * 59 + this.PossiblePayLoads.SequenceHashCode();
                if (this.PossibleSpeeds != null)
                    hashCode = hashCode * 59 + this.PossibleSpeeds.SequenceHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // No property is checked, so validation always succeeds.
            yield break;
        }
    }

}
