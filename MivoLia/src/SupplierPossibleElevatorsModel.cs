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
    /// The supplier possible elevators model
    /// </summary>
    [DataContract]
    public class SupplierPossibleElevatorsModel :  IEquatable<SupplierPossibleElevatorsModel>, IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="SupplierPossibleElevatorsModel" /> class
        /// using the parameterless constructor.
        /// </summary>
        public SupplierPossibleElevatorsModel() {
        }

        /// <summary>
        /// Gets or Sets SupplierId
        /// </summary>
        [DataMember(Name="supplierId")]
        public string SupplierId { get; set; }
    
        /// <summary>
        /// Gets or Sets Requirements
        /// </summary>
        [DataMember(Name="requirements")]
        public List<Requirements> Requirements { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // SupplierId prints as-is, and a null ID leaves the value empty. The requirements list
            // prints its type name, not its entries.
            StringBuilder sb = new StringBuilder();
            sb.Append("class SupplierPossibleElevatorsModel {\n");
            sb.Append("  SupplierId: ").Append(SupplierId).Append("\n");
            sb.Append("  Requirements: ").Append(Requirements).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // The keys are "supplierId" and "requirements", from the DataMember names. Null values
            // are written as null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input) {
            // Objects of other types cast to null and compare unequal.
            return this.Equals(input as SupplierPossibleElevatorsModel);
        }

        /// <summary>
        /// Returns true if SupplierPossibleElevatorsModel instances are equal
        /// </summary>
        /// <param name="input">Instance of SupplierPossibleElevatorsModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SupplierPossibleElevatorsModel input) {
            if (input == null)
                return false;

            // String Equals is ordinal and case-sensitive, so IDs differing only in case are
            // unequal. A null ID matches only another null ID.
            return 
                (
                    this.SupplierId == input.SupplierId ||
                    (this.SupplierId != null &&
                    this.SupplierId.Equals(input.SupplierId))
                ) && 
                (
                    this.Requirements == input.Requirements ||
                    this.Requirements != null &&
                    input.Requirements != null &&
                    this.Requirements.SequenceEqual(input.Requirements)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            unchecked // Overflow is fine, just wrap
            {
                // Seed 41, then the ID and then the requirements are folded in with * 59 when
                // non-null. With only SupplierId set, the result is 2419 + the string hash.
                int hashCode = 41;
                if (this.SupplierId != null)
                    hashCode = hashCode * 59 + this.SupplierId.GetHashCode();
                if (this.Requirements != null)
                    hashCode = hashCode * 59 + this.Requirements.SequenceHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // No rules are checked, so every instance is valid.
            yield break;
        }
    }

}
