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
    /// The possible filters for on the manufaturer page. 
    /// </summary>
    [DataContract]
    public class PossibleManufacturerFilters :  IEquatable<PossibleManufacturerFilters>, IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleManufacturerFilters" /> class
        /// using the parameterless constructor.
        /// </summary>
        public PossibleManufacturerFilters() {
        }

        /// <summary>
        /// Gets or Sets PossibleIsStandardCarSizes
        /// </summary>
        [DataMember(Name="possibleIsStandardCarSizes")]
        public List<EAPossibleValueModel> PossibleIsStandardCarSizes { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // When the list is null, the line ends right after the colon.
            StringBuilder sb = new StringBuilder();
            sb.Append("class PossibleManufacturerFilters {\n");
            sb.Append("  PossibleIsStandardCarSizes: ").Append(PossibleIsStandardCarSizes).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // The key is "possibleIsStandardCarSizes", taken from the DataMember name. An unset
            // list is written as null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input) {
            // Non-matching types cast to null and so give false.
            return this.Equals(input as PossibleManufacturerFilters);
        }

        /// <summary>
        /// Returns true if PossibleManufacturerFilters instances are equal
        /// </summary>
        /// <param name="input">Instance of PossibleManufacturerFilters to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PossibleManufacturerFilters input) {
            if (input == null)
                return false;

            // Both null counts as equal. A null list and an empty list differ, and non-null lists
            // must match element by element in order.
            return 
                (
                    this.PossibleIsStandardCarSizes == input.PossibleIsStandardCarSizes ||
                    this.PossibleIsStandardCarSizes != null &&
                    input.PossibleIsStandardCarSizes != null &&
                    this.PossibleIsStandardCarSizes.SequenceEqual(input.PossibleIsStandardCarSizes)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            unchecked // Overflow is fine, just wrap
            {
                // With the single list present, the result is 41 * 59 + the combined hash of its
                // entries, that is 2419 + hash. With it null, the result stays 41.
                int hashCode = 41;
                if (this.PossibleIsStandardCarSizes != null)
                    hashCode = hashCode * 59 + this.PossibleIsStandardCarSizes.SequenceHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // No checks exist, so validation always returns an empty result set.
            yield break;
        }
    }

}
