/*
 * Holds one elevator supplier model entry for the duty table as a mutable data-contract record. It
 * has string identifiers, image keys, a title and a status flag, plus a passenger count serialised
 * as "passengers", double payload and car sizes, and a decimal SX. ToString gives a debug dump,
 * and ToJson serialises through Json.NET using the DataMember names. Equals and GetHashCode
 * compare and fold the same eleven properties, so records behave as value-like keys as long as
 * they are not modified while stored.
 */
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
    /// Elevator supplier and model used in Elevator Duty table
    /// </summary>
    [DataContract]
    public class SupplierShortDutyRecord :  IEquatable<SupplierShortDutyRecord>, IValidatableObject
    {
        // <summary>
        // Initializes a new instance of the <see cref="SupplierShortDutyRecord" /> class.
        // </summary>
        public SupplierShortDutyRecord()
        {
        }
        
        /// <summary>
        /// Gets or Sets ElevatorSupplierModelId
        /// </summary>
        [DataMember(Name="elevatorSupplierModelId")]
        public string ElevatorSupplierModelId { get; set; }

        /// <summary>
        /// Gets or Sets EaLD3TemplateId
        /// </summary>
        [DataMember(Name="eaLD3TemplateId")]
        public string EaLD3TemplateId { get; set; }
        
        /// <summary>
        /// Gets or Sets ElevatorSupplierModelImageKey
        /// </summary>
        [DataMember(Name="elevatorSupplierModelImageKey")]
        public string ElevatorSupplierModelImageKey { get; set; }
        
        /// <summary>
        /// Gets or Sets ElevatorSupplierModelTitle
        /// </summary>
        [DataMember(Name="elevatorSupplierModelTitle")]
        public string ElevatorSupplierModelTitle { get; set; }

        /// <summary>
        /// Gets or Sets PlanViewImageKey
        /// </summary>
        [DataMember(Name="planViewImageKey")]
        public string PlanViewImageKey { get; set; }

        /// <summary>
        /// Gets or Sets Passengers
        /// </summary>
        [DataMember(Name="passengers")]
        public int? Passengers { get; set; }
        
        /// <summary>
        /// Gets or Sets Payload
        /// </summary>
        [DataMember(Name="Payload")]
        public double? Payload { get; set; }
        
        /// <summary>
        /// Gets or Sets CarWidth
        /// </summary>
        [DataMember(Name="carWidth")]
        public double? CarWidth { get; set; }
        
        /// <summary>
        /// Gets or Sets CarDepth
        /// </summary>
        [DataMember(Name="carDepth")]
        public double? CarDepth { get; set; }
        
        /// <summary>
        /// Gets or Sets SX
        /// </summary>
        [DataMember(Name="sx")]
        public decimal? SX { get; set; }
        
        /// <summary>
        /// Gets or Sets StatusFlag
        /// </summary>
        [DataMember(Name="statusFlag")]
        public string StatusFlag { get; set; }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a human-readable listing of all fields; it is meant for logs, not for
            // parsing.
            StringBuilder sb = new StringBuilder();
            sb.Append("class SupplierShortDutyRecord {\n");
            sb.Append("  ElevatorSupplierModelId: ").Append(ElevatorSupplierModelId).Append("\n");
            sb.Append("  EaLD3TemplateId: ").Append(EaLD3TemplateId).Append("\n");
            // ElevatorSupplierModelTitle is listed ahead of ElevatorSupplierModelImageKey, the
            // reverse of their declaration order.
            sb.Append("  ElevatorSupplierModelTitle: ").Append(ElevatorSupplierModelTitle).Append("\n");
            sb.Append("  ElevatorSupplierModelImageKey: ").Append(ElevatorSupplierModelImageKey).Append("\n");
            sb.Append("  PlanViewImageKey: ").Append(PlanViewImageKey).Append("\n");
            // When Passengers is null, the boxed value appends nothing, leaving the line as
            // "Passengers: " followed directly by the newline.
            sb.Append("  Passengers: ").Append(Passengers).Append("\n");
            // Doubles are formatted with the current culture, so a payload of 1.5 may appear as
            // "1,5" on some systems.
            sb.Append("  Payload: ").Append(Payload).Append("\n");
            sb.Append("  CarWidth: ").Append(CarWidth).Append("\n");
            sb.Append("  CarDepth: ").Append(CarDepth).Append("\n");
            // The label is "Sx" while the property is named SX.
            sb.Append("  Sx: ").Append(SX).Append("\n");
            sb.Append("  StatusFlag: ").Append(StatusFlag).Append("\n");
            sb.Append("}\n");
            // Each field line is indented by two spaces and ends with "\n", and the whole text is
            // closed by "}\n".
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Json.NET picks up the DataMember names because the class carries DataContract, so
            // the keys are "passengers", "Payload", "sx" and so on, written with indentation.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null argument or one of another type becomes null through the as cast, and the
            // typed overload returns false for it.
            return this.Equals(input as SupplierShortDutyRecord);
        }

        /// <summary>
        /// Returns true if SupplierShortDutyRecord instances are equal
        /// </summary>
        /// <param name="input">Instance of SupplierShortDutyRecord to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SupplierShortDutyRecord input)
        {
            // Comparing with null gives false instead of an exception.
            if (input == null)
                return false;
            // Every field must match for true. Null equals null, null never equals a value, and
            // non-null strings compare exactly, including case. Two NaN payloads fail the == test
            // but succeed through Equals, so they count as equal. The && chain stops at the first
            // mismatch, so field order only affects speed.
            return 
                (
                    this.ElevatorSupplierModelId == input.ElevatorSupplierModelId ||
                    (this.ElevatorSupplierModelId != null &&
                    this.ElevatorSupplierModelId.Equals(input.ElevatorSupplierModelId))
                ) && 
                (
                    this.EaLD3TemplateId == input.EaLD3TemplateId ||
                    (this.EaLD3TemplateId != null &&
                    this.EaLD3TemplateId.Equals(input.EaLD3TemplateId))
                ) && 
                (
                    this.ElevatorSupplierModelImageKey == input.ElevatorSupplierModelImageKey ||
                    (this.ElevatorSupplierModelImageKey != null &&
                    this.ElevatorSupplierModelImageKey.Equals(input.ElevatorSupplierModelImageKey))
                ) && 
                (
                    this.ElevatorSupplierModelTitle == input.ElevatorSupplierModelTitle ||
                    (this.ElevatorSupplierModelTitle != null &&
                    this.ElevatorSupplierModelTitle.Equals(input.ElevatorSupplierModelTitle))
                ) && 
                (
                    this.PlanViewImageKey == input.PlanViewImageKey ||
                    (this.PlanViewImageKey != null &&
                    this.PlanViewImageKey.Equals(input.PlanViewImageKey))
                ) && 
                (
                    this.Passengers == input.Passengers ||
                    (this.Passengers != null &&
                    this.Passengers.Equals(input.Passengers))
                ) && 
                (
                    this.Payload == input.Payload ||
                    (this.Payload != null &&
                    this.Payload.Equals(input.Payload))
                ) && 
                (
                    this.CarWidth == input.CarWidth ||
                    (this.CarWidth != null &&
                    this.CarWidth.Equals(input.CarWidth))
                ) && 
                (
                    this.CarDepth == input.CarDepth ||
                    (this.CarDepth != null &&
                    this.CarDepth.Equals(input.CarDepth))
                ) && 
                (
                    this.SX == input.SX ||
                    (this.SX != null &&
                    this.SX.Equals(input.SX))
                ) && 
                (
                    this.StatusFlag == input.StatusFlag ||
                    (this.StatusFlag != null &&
                    this.StatusFlag.Equals(input.StatusFlag))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // unchecked lets the running product wrap past int.MaxValue instead of raising
            // OverflowException under a checked build setting.
            unchecked // Overflow is fine, just wrap
            {
                // The seed is 41 and the multiplier 59. With only Passengers = 4 set, the result
                // is 41*59+4 = 2423.
                int hashCode = 41;
                // Fields that are null are skipped rather than hashed as zero, so an empty record
                // hashes to 41.
                if (this.ElevatorSupplierModelId != null)
                    hashCode = hashCode * 59 + this.ElevatorSupplierModelId.GetHashCode();
                if (this.EaLD3TemplateId != null)
                    hashCode = hashCode * 59 + this.EaLD3TemplateId.GetHashCode();
                if (this.ElevatorSupplierModelImageKey != null)
                    hashCode = hashCode * 59 + this.ElevatorSupplierModelImageKey.GetHashCode();
                if (this.ElevatorSupplierModelTitle != null)
                    hashCode = hashCode * 59 + this.ElevatorSupplierModelTitle.GetHashCode();
                if (this.PlanViewImageKey != null)
                    hashCode = hashCode * 59 + this.PlanViewImageKey.GetHashCode();
                // A nullable int hashes to its underlying value, so Passengers contributes its
                // count directly.
                if (this.Passengers != null)
                    hashCode = hashCode * 59 + this.Passengers.GetHashCode();
                // The double payload and the car sizes use their own type's hash; editing any of
                // them while the record sits in a HashSet or Dictionary leaves it under a stale
                // hash.
                if (this.Payload != null)
                    hashCode = hashCode * 59 + this.Payload.GetHashCode();
                if (this.CarWidth != null)
                    hashCode = hashCode * 59 + this.CarWidth.GetHashCode();
                if (this.CarDepth != null)
                    hashCode = hashCode * 59 + this.CarDepth.GetHashCode();
                // Equal decimals such as 2.0m and 2.00m give the same hash, matching how Equals
                // treats SX.
                if (this.SX != null)
                    hashCode = hashCode * 59 + this.SX.GetHashCode();
                if (this.StatusFlag != null)
                    hashCode = hashCode * 59 + this.StatusFlag.GetHashCode();
                // This uses the same eleven fields as Equals; both methods must change together
                // when properties are added or removed.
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
            // Returns an empty sequence, so DataAnnotations validation raises no object-level
            // errors. It is reachable only through an IValidatableObject reference because it is
            // an explicit implementation.
            yield break;
        }
    }
}
