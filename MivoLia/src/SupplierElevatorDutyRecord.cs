/*
 * Carries one elevator supplier model entry for the duty table as a plain data-contract object
 * with five string identifiers and labels, a passenger count, three double measurements, a decimal
 * SX and a status flag. Json.NET honours the DataContract and DataMember attributes, so ToJson
 * writes each property under its DataMember name, including the capitalised "Payload". Equals and
 * GetHashCode both walk all eleven properties. Two records therefore act as the same dictionary
 * key or set member only when every field matches, with null matching null. The validation hook
 * reports nothing, and no state is shared between instances.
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
    public class SupplierElevatorDutyRecord :  IEquatable<SupplierElevatorDutyRecord>, IValidatableObject
    {
        // <summary>
        // Initializes a new instance of the <see cref="SupplierElevatorDutyRecord" /> class.
        // </summary>
        public SupplierElevatorDutyRecord()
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
        /// Gets or Sets NoOfPassengers
        /// </summary>
        [DataMember(Name="noOfPassengers")]
        public int? NoOfPassengers { get; set; }
        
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
            // Produces a readable multi-line dump for logs and debugging; the wire format comes
            // from ToJson, not from this text.
            StringBuilder sb = new StringBuilder();
            sb.Append("class SupplierElevatorDutyRecord {\n");
            sb.Append("  ElevatorSupplierModelId: ").Append(ElevatorSupplierModelId).Append("\n");
            sb.Append("  EaLD3TemplateId: ").Append(EaLD3TemplateId).Append("\n");
            // Title is printed before ImageKey here, unlike the property declaration order, so
            // this text order says nothing about JSON or hash order.
            sb.Append("  ElevatorSupplierModelTitle: ").Append(ElevatorSupplierModelTitle).Append("\n");
            sb.Append("  ElevatorSupplierModelImageKey: ").Append(ElevatorSupplierModelImageKey).Append("\n");
            sb.Append("  PlanViewImageKey: ").Append(PlanViewImageKey).Append("\n");
            // A null nullable value goes through StringBuilder.Append(object) and adds nothing, so
            // a missing passenger count prints as "NoOfPassengers: " with an empty value.
            sb.Append("  NoOfPassengers: ").Append(NoOfPassengers).Append("\n");
            sb.Append("  Payload: ").Append(Payload).Append("\n");
            sb.Append("  CarWidth: ").Append(CarWidth).Append("\n");
            sb.Append("  CarDepth: ").Append(CarDepth).Append("\n");
            // The label reads "Sx" although the property is SX and its JSON name is "sx".
            sb.Append("  Sx: ").Append(SX).Append("\n");
            sb.Append("  StatusFlag: ").Append(StatusFlag).Append("\n");
            sb.Append("}\n");
            // The result starts with "class SupplierElevatorDutyRecord {", then has one indented
            // "Name: value" line per field and a closing brace, each line ending in "\n" on every
            // platform.
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented formatting adds line breaks and spaces. Null properties are still written
            // as JSON null, because no NullValueHandling setting is passed.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as cast yields null for a null argument or for any other type, and the typed
            // overload then returns false. So a record never equals a SupplierShortDutyRecord,
            // even one holding identical values.
            return this.Equals(input as SupplierElevatorDutyRecord);
        }

        /// <summary>
        /// Returns true if SupplierElevatorDutyRecord instances are equal
        /// </summary>
        /// <param name="input">Instance of SupplierElevatorDutyRecord to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SupplierElevatorDutyRecord input)
        {
            // A null argument makes the result false rather than throwing.
            if (input == null)
                return false;
            // Each clause treats two nulls as equal through ==, treats null against a value as
            // unequal, and otherwise compares the values. Strings compare ordinally and
            // case-sensitively, so "Model A" and "model a" differ. For Payload, two NaN values
            // fail == but pass the Equals branch, so they count as equal. Evaluation stops at the
            // first field that differs.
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
                    this.NoOfPassengers == input.NoOfPassengers ||
                    (this.NoOfPassengers != null &&
                    this.NoOfPassengers.Equals(input.NoOfPassengers))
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
            // unchecked keeps the multiply-and-add from throwing OverflowException even in a
            // checked build; large products wrap around the 32-bit range.
            unchecked // Overflow is fine, just wrap
            {
                // Starts from the seed 41, then each non-null field folds in as hash*59+fieldHash
                // in declaration order. With only ElevatorSupplierModelId set and its hash h, the
                // result is 41*59+h = 2419+h.
                int hashCode = 41;
                // A null field is skipped entirely rather than contributing zero, so a record with
                // every field null hashes to exactly 41.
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
                // An int's hash is the int itself, so NoOfPassengers = 8 multiplies the running
                // total by 59 and then adds 8.
                if (this.NoOfPassengers != null)
                    hashCode = hashCode * 59 + this.NoOfPassengers.GetHashCode();
                // Changing any hashed field after the record has gone into a Dictionary or HashSet
                // leaves it filed under its old hash, so later lookups miss it.
                if (this.Payload != null)
                    hashCode = hashCode * 59 + this.Payload.GetHashCode();
                if (this.CarWidth != null)
                    hashCode = hashCode * 59 + this.CarWidth.GetHashCode();
                if (this.CarDepth != null)
                    hashCode = hashCode * 59 + this.CarDepth.GetHashCode();
                // Decimals that compare equal, such as 1.0m and 1.00m, also hash alike, which
                // keeps this step in line with the SX clause in Equals.
                if (this.SX != null)
                    hashCode = hashCode * 59 + this.SX.GetHashCode();
                if (this.StatusFlag != null)
                    hashCode = hashCode * 59 + this.StatusFlag.GetHashCode();
                // Equals and this method read the same eleven fields, which keeps them consistent.
                // Adding a property to one without the other breaks lookups in hash-based
                // collections.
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
            // yield break returns an empty sequence, so Validator.TryValidateObject finds no
            // object-level errors. This is an explicit interface implementation, reachable only
            // through an IValidatableObject reference.
            yield break;
        }
    }
}
