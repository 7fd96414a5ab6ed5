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
    /// Request body to create an elevator unit. All four members are marked Required; validation of
    /// those attributes depends on the caller running a validator.
    /// </summary>
    [DataContract]
    public class EAElevatorUnitCreateModel : IEquatable<EAElevatorUnitCreateModel>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EAElevatorUnitCreateModel" /> class.
        /// </summary>
        public EAElevatorUnitCreateModel()
        { }


        /// <summary>
        /// Gets or Sets SX
        /// </summary>
        [Required]
        [DataMember(Name = "sx")]
        public int SX { get; set; }

        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        [Required]
        [DataMember(Name = "title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or Sets Requirements
        /// </summary>
        [Required]
        [DataMember(Name = "requirements")]
        public Requirements Requirements { get; set; }

        /// <summary>
        /// Gets or Sets Settings
        /// </summary>
        [Required]
        [DataMember(Name = "settings")]
        public MivoLia.Models.EAElevatorUnitSettings Settings { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EAElevatorUnitCreateModel {\n");
            sb.Append("  SX: ").Append(SX).Append("\n");
            sb.Append("  Title: ").Append(Title).Append("\n");
            sb.Append("  Requirements: ").Append(Requirements).Append("\n");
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
            return this.Equals(input as EAElevatorUnitCreateModel);
        }

        /// <summary>
        /// Returns true if EAElevatorUnitCreateModel instances are equal
        /// </summary>
        /// <param name="input">Instance of EAElevatorUnitCreateModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EAElevatorUnitCreateModel? input)
        {
            if (input == null)
                return false;

            return
                (
                    this.SX == input.SX ||
                    (this.SX.Equals(input.SX))
                ) &&
                (
                    this.Title == input.Title ||
                    (this.Title != null &&
                    this.Title.Equals(input.Title))
                ) &&
                (
                    this.Requirements == input.Requirements ||
                    (this.Requirements != null &&
                    input.Requirements != null &&
                    this.Requirements.SequenceEqual(input.Requirements))
                ) &&
                (
                    this.Settings == input.Settings ||
                    (this.Settings != null &&
                    input.Settings != null &&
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
                // Seed 841, then each present field folds in as hashCode * 59 + fieldHash,
                // wrapping on overflow.
                int hashCode = 841;

                hashCode = (hashCode * 59) + this.SX.GetHashCode();

                if (this.Title != null)
                    hashCode = (hashCode * 59) + this.Title.GetHashCode();

                // Requirements is hashed by its entries, as Equals compares it by sequence.
                if (this.Requirements != null)
                    hashCode = (hashCode * 59) + this.Requirements.SequenceHashCode();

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
            // Required attributes are not checked here, so this method always yields no results.
            yield break;
        }
    }

}
