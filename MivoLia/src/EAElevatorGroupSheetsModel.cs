using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using MivoLia.Global;

namespace MivoLia
{
    /// <summary>
    /// Data contract for an elevator group and its sheet names. Serialized members use the
    /// camelCase names given in each DataMember attribute, so renaming a property does not change
    /// the wire name.
    /// </summary>
    [DataContract]
    public class EAElevatorGroupSheetsModel : IEquatable<EAElevatorGroupSheetsModel>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EAElevatorGroupSheetsModel" /> class.
        /// </summary>
        public EAElevatorGroupSheetsModel() { }

        /// <summary>
        /// Gets or Sets ElevatorGroupId
        /// </summary>
        [DataMember(Name = "elevatorGroupId")]
        public string ElevatorGroupId { get; set; }

        /// <summary>
        /// Gets or Sets SheetNames
        /// </summary>
        [DataMember(Name = "sheetNames")]
        public ICollection<string> SheetNames { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The header reads NewEAElevatorWizardModel, not this class's name, so logged text
            // cannot tell these models apart by header.
            sb.Append("class NewEAElevatorWizardModel {\n");
            sb.Append("  ElevatorGroupId: ").Append(ElevatorGroupId).Append("\n");
            // Appending an ICollection writes its type name, not the sheet names themselves.
            sb.Append("  SheetNames: ").Append(SheetNames).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented output; the DataContract and DataMember attributes decide which members
            // appear and under what names.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null or a different type becomes null through "as" and so compares unequal.
            return this.Equals(input as EAElevatorGroupSheetsModel);
        }

        /// <summary>
        /// Returns true if EAElevatorGroupSheetsModel instances are equal
        /// </summary>
        /// <param name="input">Instance of EAElevatorGroupSheetsModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EAElevatorGroupSheetsModel input)
        {
            if (input == null)
                return false;

            // Sheet names compare by element and in order, so the same names in another order are
            // not equal. Two null collections are equal, but null and an empty collection are not.
            return
                (
                    this.ElevatorGroupId == input.ElevatorGroupId ||
                    (this.ElevatorGroupId != null &&
                        this.ElevatorGroupId.Equals(input.ElevatorGroupId))
                ) &&
                (
                    this.SheetNames == input.SheetNames ||
                    (this.SheetNames != null &&
                        input.SheetNames != null &&
                        this.SheetNames.SequenceEqual(input.SheetNames))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Wrapping is allowed because only the bit pattern matters, and a checked context
            // would throw on overflow.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 41 with multiplier 59. With every member null the result is 41.
                int hashCode = 41;
                if (this.ElevatorGroupId != null)
                    hashCode = hashCode * 59 + this.ElevatorGroupId.GetHashCode();
                if (this.SheetNames != null)
                    hashCode = hashCode * 59 + this.SheetNames.SequenceHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // No rules are checked: every property may be null and validation always passes.
            yield break;
        }
    }
}
