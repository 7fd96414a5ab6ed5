using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using MivoLia.Global;

namespace MivoLia
{
    /// <summary>
    /// Summary of an elevator unit as returned by the service. Every member is nullable. Sx is a
    /// double here, while the create model's SX is an int, and Settings is a string rather than a
    /// settings object.
    /// </summary>
    [DataContract]
    public class EAElevatorUnitInfoModel : IEquatable<EAElevatorUnitInfoModel>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EAElevatorUnitInfoModel" /> class.
        /// </summary>
        public EAElevatorUnitInfoModel()
        { }


        /// <summary>
        /// Gets or Sets ElevatorUnitId
        /// </summary>
        [DataMember(Name = "elevatorUnitId")]
        public string? ElevatorUnitId { get; set; }

        /// <summary>
        /// Gets or Sets Sx
        /// </summary>
        [DataMember(Name = "sx")]
        public double? Sx { get; set; }

        /// <summary>
        /// Gets or Sets Requirements
        /// </summary>
        [DataMember(Name = "requirements")]
        public Requirements? Requirements { get; set; }

        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        [DataMember(Name = "title")]
        public string? Title { get; set; }

        /// <summary>
        /// Gets or Sets Settings
        /// </summary>
        [DataMember(Name = "settings")]
        public string? Settings { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EAElevatorUnitInfoModel {\n");
            sb.Append("  ElevatorUnitId: ").Append(ElevatorUnitId).Append("\n");
            sb.Append("  Sx: ").Append(Sx).Append("\n");
            sb.Append("  Requirements: ").Append(Requirements).Append("\n");
            sb.Append("  Title: ").Append(Title).Append("\n");
            sb.Append("  Settings: ").Append(Settings).Append("\n");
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
            return this.Equals(input as EAElevatorUnitInfoModel);
        }

        /// <summary>
        /// Returns true if EAElevatorUnitInfoModel instances are equal
        /// </summary>
        /// <param name="input">Instance of EAElevatorUnitInfoModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EAElevatorUnitInfoModel? input)
        {
            if (input == null)
                return false;

            // Two nulls count as equal for every field, and a null against a value does not.
            return
                (
                    this.ElevatorUnitId == input.ElevatorUnitId ||
                    (this.ElevatorUnitId != null &&
                    this.ElevatorUnitId.Equals(input.ElevatorUnitId))
                ) &&
                (
                    this.Sx == input.Sx ||
                    (this.Sx != null &&
                    this.Sx.Equals(input.Sx))
                ) &&
                (
                    this.Requirements == input.Requirements ||
                    (this.Requirements != null &&
                    input.Requirements != null &&
                    this.Requirements.SequenceEqual(input.Requirements))
                ) &&
                (
                    this.Title == input.Title ||
                    (this.Title != null &&
                    this.Title.Equals(input.Title))
                ) &&
                (
                    this.Settings == input.Settings ||
                    (this.Settings != null &&
                    this.Settings.Equals(input.Settings))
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
                // Seed 541, and null fields are skipped, so an all-null instance hashes to 541.
                int hashCode = 541;

                if (this.ElevatorUnitId != null)
                    hashCode = (hashCode * 59) + this.ElevatorUnitId.GetHashCode();

                if (this.Sx != null)
                    hashCode = (hashCode * 59) + this.Sx.GetHashCode();

                // Hashes Requirements by its items, as Equals compares them.
                if (this.Requirements != null)
                    hashCode = (hashCode * 59) + this.Requirements.SequenceHashCode();

                if (this.Title != null)
                    hashCode = (hashCode * 59) + this.Title.GetHashCode();

                if (this.Settings != null)
                    hashCode = (hashCode * 59) + this.Settings.GetHashCode();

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
