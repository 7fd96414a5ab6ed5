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
    /// The posible site filters
    /// </summary>
    [DataContract]
    public class PossibleSiteFilters :  IEquatable<PossibleSiteFilters>, IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleSiteFilters" /> class
        /// using the parameterless constructor.
        /// </summary>
        public PossibleSiteFilters() {
        }

        /// <summary>
        /// Gets or Sets PossibleSeismicZones
        /// </summary>
        [DataMember(Name="possibleSeismicZones")]
        public List<EAPossibleValueModel> PossibleSeismicZones { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // An unset list prints as an empty value.
            StringBuilder sb = new StringBuilder();
            sb.Append("class PossibleSiteFilters {\n");
            sb.Append("  PossibleSeismicZones: ").Append(PossibleSeismicZones).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // The key is "possibleSeismicZones", and a null list is serialised as null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input) {
            // Any other type compares unequal through the null cast.
            return this.Equals(input as PossibleSiteFilters);
        }

        /// <summary>
        /// Returns true if PossibleSiteFilters instances are equal
        /// </summary>
        /// <param name="input">Instance of PossibleSiteFilters to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PossibleSiteFilters input) {
            if (input == null)
                return false;

            // Null equals only null. Otherwise the zones must match element by element in the same
            // order.
            return 
                (
                    this.PossibleSeismicZones == input.PossibleSeismicZones ||
                    this.PossibleSeismicZones != null &&
                    input.PossibleSeismicZones != null &&
                    this.PossibleSeismicZones.SequenceEqual(input.PossibleSeismicZones)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            unchecked // Overflow is fine, just wrap
            {
                // When the list is null, the hash is 41. Otherwise it is 2419 plus the hash of the
                // list's entries.
                int hashCode = 41;
                if (this.PossibleSeismicZones != null)
                    hashCode = hashCode * 59 + this.PossibleSeismicZones.SequenceHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // No checks, so validation always succeeds.
            yield break;
        }
    }

}
