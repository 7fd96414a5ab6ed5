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
    /// Data contract for the hall button options of one entrance side and floor type. Only
    /// EntranceSide, X0, DZ0 and Active may be null; the four mode fields are non-nullable and
    /// always carry a value.
    /// </summary>
    [DataContract]
    public class HallButtonOptionsModel : IEquatable<HallButtonOptionsModel>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HallButtonOptionsModel" /> class.
        /// </summary>
        public HallButtonOptionsModel()
        { }


        /// <summary>
        /// Gets or Sets EntranceSide
        /// </summary>
        [DataMember(Name = "entranceSide")]
        public MivoLia.Models.ServiceValues? EntranceSide { get; set; }

        /// <summary>
        /// Gets or Sets HallButtonType
        /// </summary>
        [DataMember(Name = "hallButtonType")]
        public MivoLia.Models.JambType HallButtonType { get; set; }

        /// <summary>
        /// Gets or Sets FloorType
        /// </summary>
        [DataMember(Name = "floorType")]
        public MivoLia.Models.FloorLevelModes FloorType { get; set; }

        /// <summary>
        /// Gets or Sets HallButtonPosition
        /// </summary>
        [DataMember(Name = "hallButtonPosition")]
        public MivoLia.Models.HallButtonPositionModes HallButtonPosition { get; set; }

        /// <summary>
        /// Gets or Sets HallButtonMode
        /// </summary>
        [DataMember(Name = "hallButtonMode")]
        public MivoLia.Models.HallButtonModes HallButtonMode { get; set; }

        /// <summary>
        /// Gets or Sets HallButtonModel
        /// </summary>
        [DataMember(Name = "hallButtonModel")]
        public string HallButtonModel { get; set; }

        /// <summary>
        /// Gets or Sets X0
        /// </summary>
        [DataMember(Name = "x0")]
        public double? X0 { get; set; }

        /// <summary>
        /// Gets or Sets DZ0
        /// </summary>
        [DataMember(Name = "dZ0")]
        public double? DZ0 { get; set; }

        /// <summary>
        /// Gets or Sets Active
        /// </summary>
        [DataMember(Name = "active")]
        public bool? Active { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null fields append nothing, leaving the label with an empty value.
            StringBuilder sb = new StringBuilder();
            sb.Append("class HallButtonOptionsModel {\n");
            sb.Append("  EntranceSide: ").Append(EntranceSide).Append("\n");
            sb.Append("  HallButtonType: ").Append(HallButtonType).Append("\n");
            sb.Append("  FloorType: ").Append(FloorType).Append("\n");
            sb.Append("  HallButtonPosition: ").Append(HallButtonPosition).Append("\n");
            sb.Append("  HallButtonMode: ").Append(HallButtonMode).Append("\n");
            sb.Append("  HallButtonModel: ").Append(HallButtonModel).Append("\n");
            sb.Append("  X0: ").Append(X0).Append("\n");
            sb.Append("  DZ0: ").Append(DZ0).Append("\n");
            sb.Append("  Active: ").Append(Active).Append("\n");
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
            return this.Equals(input as HallButtonOptionsModel);
        }

        /// <summary>
        /// Returns true if HallButtonOptionsModel instances are equal
        /// </summary>
        /// <param name="input">Instance of HallButtonOptionsModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(HallButtonOptionsModel? input)
        {
            if (input == null)
                return false;

            // Each clause accepts either both sides equal by == or a non-null left side whose
            // Equals agrees, so two nulls compare equal and a null against a value does not.
            return
                (
                    this.EntranceSide == input.EntranceSide ||
                    (this.EntranceSide != null &&
                    this.EntranceSide.Equals(input.EntranceSide))
                ) &&
                (
                    this.HallButtonType == input.HallButtonType ||
                    (this.HallButtonType.Equals(input.HallButtonType))
                ) &&
                (
                    this.FloorType == input.FloorType ||
                    (this.FloorType.Equals(input.FloorType))
                ) &&
                (
                    this.HallButtonPosition == input.HallButtonPosition ||
                    (this.HallButtonPosition.Equals(input.HallButtonPosition))
                ) &&
                (
                    this.HallButtonMode == input.HallButtonMode ||
                    (this.HallButtonMode.Equals(input.HallButtonMode))
                ) &&
                (
                    this.HallButtonModel == input.HallButtonModel ||
                    (this.HallButtonModel != null &&
                    this.HallButtonModel.Equals(input.HallButtonModel))
                ) &&
                (
                    this.X0 == input.X0 ||
                    (this.X0 != null &&
                    this.X0.Equals(input.X0))
                ) &&
                (
                    this.DZ0 == input.DZ0 ||
                    (this.DZ0 != null &&
                    this.DZ0.Equals(input.DZ0))
                ) &&
                (
                    this.Active == input.Active ||
                    (this.Active != null &&
                    this.Active.Equals(input.Active))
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
                // Each present field folds in as hashCode * 59 + fieldHash. A null field is
                // skipped rather than hashed, which keeps equal instances with the same nulls on
                // the same hash.
                int hashCode = 735;

                if (this.EntranceSide != null)
                    hashCode = (hashCode * 59) + this.EntranceSide.GetHashCode();

                // The non-nullable fields are always folded in, so the order here fixes the hash
                // and must match the order in Equals for any change to stay consistent.
                hashCode = (hashCode * 59) + this.HallButtonType.GetHashCode();

                hashCode = (hashCode * 59) + this.FloorType.GetHashCode();

                hashCode = (hashCode * 59) + this.HallButtonPosition.GetHashCode();

                hashCode = (hashCode * 59) + this.HallButtonMode.GetHashCode();

                if (this.HallButtonModel != null)
                    hashCode = (hashCode * 59) + this.HallButtonModel.GetHashCode();

                if (this.X0 != null)
                    hashCode = (hashCode * 59) + this.X0.GetHashCode();

                if (this.DZ0 != null)
                    hashCode = (hashCode * 59) + this.DZ0.GetHashCode();

                if (this.Active != null)
                    hashCode = (hashCode * 59) + this.Active.GetHashCode();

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
            // No rules are checked, so validation always passes and yields an empty result set.
            yield break;
        }
    }

}
