using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace MivoLia.Models
{
    /// <summary>
    /// Parameter model serialized by the DataMember names. Value and DefaultValue are untyped
    /// objects.
    /// </summary>
    [DataContract]
        public class AdjustmentParameter : IEquatable<AdjustmentParameter>, IValidatableObject
    {
        /// <summary>
        /// Defines SetOperation
        /// </summary>
        public enum SetOperations
        {
            /// <summary>
            /// Enum SetValue for value: 1
            /// </summary>
            SetValue = 1,

            /// <summary>
            /// Enum SetUserVariableText for value: 2
            /// </summary>
            SetUserVariableText = 2,

            /// <summary>
            /// Enum SetUserVariableNumber for value: 3
            /// </summary>
            SetUserVariableNumber = 3,

            /// <summary>
            /// Enum CalculateModel for value: 32
            /// </summary>
            CalculateModel = 32
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AdjustmentParameter" /> class.
        /// </summary>
        public AdjustmentParameter()
        {
        }
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
                [DataMember(Name="name")]
        public string Name { get; set; }
        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name="value")]
        public Object Value { get; set; }
        /// <summary>
        /// Gets or Sets DefaultValue
        /// </summary>
        [DataMember(Name="defaultValue")]
        public Object DefaultValue { get; set; }

        /// <summary>
        /// Gets or Sets SetOperation
        /// </summary>
        [DataMember(Name="setOperation")]
        public SetOperations? SetOperation { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class AdjustmentParameter {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Value: ").Append(Value).Append("\n");
            sb.Append("  DefaultValue: ").Append(DefaultValue).Append("\n");
            sb.Append("  SetOperation: ").Append(SetOperation).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Uses default Newtonsoft settings, not JsonHelper's, so null members are written
            // here.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as AdjustmentParameter);
        }

        /// <summary>
        /// Returns true if AdjustmentParameter instances are equal
        /// </summary>
        /// <param name="input">Instance of AdjustmentParameter to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AdjustmentParameter input)
        {
            if (input == null)
                return false;

            // Each pair matches when the values are equal by ==, or both are null. Value and
            // DefaultValue otherwise fall back to their own Equals, so boxed numbers compare by
            // value.
            return 
                (
                    this.Name == input.Name ||
                    (this.Name != null && this.Name.Equals(input.Name))
                ) && 
                (
                    this.Value == input.Value ||
                    (this.Value != null && this.Value.Equals(input.Value))
                ) && 
                (
                    this.DefaultValue == input.DefaultValue ||
                    (this.DefaultValue != null && this.DefaultValue.Equals(input.DefaultValue))
                ) && 
                (
                    this.SetOperation == input.SetOperation ||
                    (this.SetOperation != null && this.SetOperation.Equals(input.SetOperation))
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
                // Null members are skipped, so two instances that differ only by which field is
                // null can still hash alike. That is allowed because Equals still tells them
                // apart.
                int hashCode = 418;
                if (this.Name != null)
                    hashCode = hashCode * 59 + this.Name.GetHashCode();
                if (this.Value != null)
                    hashCode = hashCode * 59 + this.Value.GetHashCode();
                if (this.DefaultValue != null)
                    hashCode = hashCode * 59 + this.DefaultValue.GetHashCode();
                if (this.SetOperation != null)
                    hashCode = hashCode * 59 + this.SetOperation.GetHashCode();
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
            // There are no validation rules, so any instance passes.
            yield break;
        }
    }

}
