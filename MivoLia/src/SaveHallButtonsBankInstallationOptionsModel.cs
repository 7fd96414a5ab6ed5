using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace MivoLia
{
    /// <summary>
    /// Request body that saves hall button bank settings for one elevator group. Both members may
    /// be null.
    /// </summary>
    [DataContract]
    public class SaveHallButtonsBankInstallationOptionsModel : IEquatable<SaveHallButtonsBankInstallationOptionsModel>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SaveHallButtonsBankInstallationOptionsModel" /> class.
        /// </summary>
        public SaveHallButtonsBankInstallationOptionsModel()
        { }


        /// <summary>
        /// Gets or Sets ElevatorGroupId
        /// </summary>
        [DataMember(Name = "elevatorGroupId")]
        public string? ElevatorGroupId { get; set; }

        /// <summary>
        /// Gets or Sets Options
        /// </summary>
        [DataMember(Name = "options")]
        public IEnumerable<HallButtonsBankInstallationModel>? Options { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class SaveHallButtonsBankInstallationOptionsModel {\n");
            sb.Append("  ElevatorGroupId: ").Append(ElevatorGroupId).Append("\n");
            // Appends the sequence object's own ToString, not its items.
            sb.Append("  Options: ").Append(Options).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object? input)
        {
            return this.Equals(input as SaveHallButtonsBankInstallationOptionsModel);
        }

        /// <summary>
        /// Returns true if SaveHallButtonsBankInstallationOptionsModel instances are equal
        /// </summary>
        /// <param name="input">Instance of SaveHallButtonsBankInstallationOptionsModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SaveHallButtonsBankInstallationOptionsModel? input)
        {
            if (input == null)
                return false;

            return
                (
                    this.ElevatorGroupId == input.ElevatorGroupId ||
                    (this.ElevatorGroupId != null &&
                    this.ElevatorGroupId.Equals(input.ElevatorGroupId))
                ) &&
                (
                    this.Options == input.Options ||
                    (this.Options != null &&
                    this.Options.Equals(input.Options))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 735;

                if (this.ElevatorGroupId != null)
                    hashCode = (hashCode * 59) + this.ElevatorGroupId.GetHashCode();

                // Hashes the sequence object itself, consistent with the reference comparison in
                // Equals.
                if (this.Options != null)
                    hashCode = (hashCode * 59) + this.Options.GetHashCode();

                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validation always passes.
            yield break;
        }
    }

}
