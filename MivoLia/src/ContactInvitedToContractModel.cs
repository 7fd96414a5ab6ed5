using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace MivoLia
{
    /// <summary>
    /// ContactInvitedToContractModel
    /// </summary>
    [DataContract]
    public class ContactInvitedToContractModel :  IEquatable<ContactInvitedToContractModel>, IValidatableObject
    {
        // <summary>
        // Initializes a new instance of the <see cref="ContactInvitedToContractModel" /> class.
        // </summary>
        public ContactInvitedToContractModel()
        {
        }
        
        /// <summary>
        /// Gets or Sets FirstName
        /// </summary>
        [DataMember(Name="firstName")]
        public string FirstName { get; set; }
        
        /// <summary>
        /// Gets or Sets LastName
        /// </summary>
        [DataMember(Name="lastName")]
        public string LastName { get; set; }
        
        /// <summary>
        /// Gets or Sets Email
        /// </summary>
        [DataMember(Name="email")]
        public string Email { get; set; }
        
        /// <summary>
        /// Gets or Sets Roles
        /// </summary>
        [DataMember(Name="roles")]
        public string Roles { get; set; }
        
        /// <summary>
        /// Gets or Sets ParentContractId
        /// </summary>
        [DataMember(Name="parentContractId")]
        public decimal? ParentContractId { get; set; }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null field appends nothing, so an unset value prints as "Label: ". The order here,
            // with Roles before Email, differs from the declaration order.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ContactInvitedToContractModel {\n");
            sb.Append("  FirstName: ").Append(FirstName).Append("\n");
            sb.Append("  LastName: ").Append(LastName).Append("\n");
            sb.Append("  Roles: ").Append(Roles).Append("\n");
            sb.Append("  Email: ").Append(Email).Append("\n");
            sb.Append("  ParentContractId: ").Append(ParentContractId).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Keys follow the DataMember names: firstName, lastName, email, roles and
            // parentContractId. Unset fields appear as JSON null by default.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Any other type, or null, becomes null via "as" and so compares false.
            return this.Equals(input as ContactInvitedToContractModel);
        }

        /// <summary>
        /// Returns true if ContactInvitedToContractModel instances are equal
        /// </summary>
        /// <param name="input">Instance of ContactInvitedToContractModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ContactInvitedToContractModel input)
        {
            // Null input returns false.
            if (input == null)
                return false;
            // Per field, == covers both-null and equal values, and Equals covers the rest. Strings
            // compare ordinal and case-sensitive, so emails differing only in letter case are
            // unequal. ParentContractId compares by decimal value, so 1.0m equals 1m.
            return 
                (
                    this.FirstName == input.FirstName ||
                    (this.FirstName != null &&
                    this.FirstName.Equals(input.FirstName))
                ) && 
                (
                    this.LastName == input.LastName ||
                    (this.LastName != null &&
                    this.LastName.Equals(input.LastName))
                ) && 
                (
                    this.Roles == input.Roles ||
                    (this.Roles != null &&
                    this.Roles.Equals(input.Roles))
                ) && 
                (
                    this.LastName == input.LastName ||
                    (this.LastName != null &&
                    this.LastName.Equals(input.LastName))
                ) && 
                (
                    this.Email == input.Email ||
                    (this.Email != null &&
                    this.Email.Equals(input.Email))
                ) && 
                (
                    this.ParentContractId == input.ParentContractId ||
                    (this.ParentContractId != null &&
                    this.ParentContractId.Equals(input.ParentContractId))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Overflow in the *59 chain wraps on purpose instead of throwing.
            unchecked // Overflow is fine, just wrap
            {
                // The seed is 41, folding each non-null field as hash*59+fieldHash. The fold order
                // (FirstName, Roles, LastName, Email, ParentContractId) fixes the result, and any
                // reorder changes every hash.
                int hashCode = 41;
                // All properties are settable. A contact changed while held in a HashSet or as a
                // dictionary key can no longer be found. String hashes vary per process, so never
                // store this value.
                if (this.FirstName != null)
                    hashCode = hashCode * 59 + this.FirstName.GetHashCode();
                if (this.Roles != null)
                    hashCode = hashCode * 59 + this.Roles.GetHashCode();
                if (this.LastName != null)
                    hashCode = hashCode * 59 + this.LastName.GetHashCode();
                if (this.Email != null)
                    hashCode = hashCode * 59 + this.Email.GetHashCode();
                if (this.ParentContractId != null)
                    hashCode = hashCode * 59 + this.ParentContractId.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No validation rules apply; an empty or malformed email still passes.
            yield break;
        }
    }
}
