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
    /// Door frame options for one entrance side and floor type. All three members are nullable, so
    /// a new instance has every field null.
    /// </summary>
    [DataContract]
    public class DoorFrontOptionsModel : IEquatable<DoorFrontOptionsModel>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoorFrontOptionsModel" /> class.
        /// </summary>
        public DoorFrontOptionsModel()
        { 
        }
        

        /// <summary>
        /// Gets or Sets EntranceSide
        /// </summary>
        [DataMember(Name = "entranceSide")]
        public MivoLia.Models.ServiceValues? EntranceSide { get; set; }

        /// <summary>
        /// Gets or Sets DoorFrontType
        /// </summary>
        [DataMember(Name = "doorFrontType")]
        public MivoLia.Models.JambType? DoorFrontType { get; set; }

        /// <summary>
        /// Gets or Sets FloorType
        /// </summary>
        [DataMember(Name = "floorType")]
        public MivoLia.Models.FloorLevelModes? FloorType { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class DoorFrontOptionsModel {\n");
            sb.Append("  EntranceSide: ").Append(EntranceSide).Append("\n");
            sb.Append("  DoorFrontType: ").Append(DoorFrontType).Append("\n");
            sb.Append("  FloorType: ").Append(FloorType).Append("\n");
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
            return this.Equals(input as DoorFrontOptionsModel);
        }

        /// <summary>
        /// Returns true if DoorFrontOptionsModel instances are equal
        /// </summary>
        /// <param name="input">Instance of DoorFrontOptionsModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(DoorFrontOptionsModel? input)
        {
            if (input == null)
                return false;

            // Two nulls compare equal, and a null against a value does not.
            return
                (
                    this.EntranceSide == input.EntranceSide ||
                    (this.EntranceSide != null &&
                    this.EntranceSide.Equals(input.EntranceSide))
                ) &&
                (
                    this.DoorFrontType == input.DoorFrontType ||
                    (this.DoorFrontType != null &&
                    this.DoorFrontType.Equals(input.DoorFrontType))
                ) &&
                (
                    this.FloorType == input.FloorType ||
                    (this.FloorType != null &&
                    this.FloorType.Equals(input.FloorType))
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
                // Starts from 535 rather than the 735 used by the hall button model, so the two
                // types' hashes diverge even when shared fields match.
                int hashCode = 535;

                // A null field is skipped, so an all-null instance hashes to the seed 535.
                if (this.EntranceSide != null)
                    hashCode = (hashCode * 59) + this.EntranceSide.GetHashCode();

                if (this.DoorFrontType != null)
                    hashCode = (hashCode * 59) + this.DoorFrontType.GetHashCode();

                if (this.FloorType != null)
                    hashCode = (hashCode * 59) + this.FloorType.GetHashCode();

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
