using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
namespace MivoLia
{
    /// <summary>
    /// Represents a model for possible values in the RENRAROService.
    /// </summary>
    [DataContract]
    public class EAPossibleValueModel : System.IComparable<EAPossibleValueModel>, System.IEquatable<EAPossibleValueModel>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EAPossibleValueModel" /> class.
        /// </summary>
        public EAPossibleValueModel() { }
        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name="value")]
        public object Value { get; set; }

        /// <summary>
        /// Gets or Sets IsValid
        /// </summary>
        [DataMember(Name="isValid")]
        public bool? IsValid { get; set; }

        /// <summary>
        /// Gets or Sets DisplayValue
        /// </summary>
        [DataMember(Name="displayValue")]
        public object DisplayValue { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null properties print as nothing after the label, because
            // StringBuilder.Append(object) appends nothing for null.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("class EAPossibleValueModel {\n");
            sb.Append("  Value: ").Append(Value).Append("\n");
            sb.Append("  IsValid: ").Append(IsValid).Append("\n");
            sb.Append("  DisplayValue: ").Append(DisplayValue).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented output puts each property on its own line; the keys come from Newtonsoft's
            // own naming, not from the DataMember names.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The "as" cast gives null for any other type, so Equals returns false for other types
            // as well as for null.
            return this.Equals(input as EAPossibleValueModel);
        }
                
        /// <summary>
        /// Returns true if EAPossibleValueModel instances are equal
        /// </summary>
        /// <param name="input">Instance of EAPossibleValueModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EAPossibleValueModel input)
        {
            // A null argument never equals an instance.
            if (input == null) return false;
            // A field matches when both sides hold the same reference, which covers both being
            // null, or when Equals agrees. Boxed numbers and bools therefore compare by value.
            return 
			(
				this.Value == input.Value ||
				(this.Value != null &&
				this.Value.Equals(input.Value))) && 
				(
				this.IsValid == input.IsValid ||
				(this.IsValid != null &&
				this.IsValid.Equals(input.IsValid))) && 
				(
				this.DisplayValue == input.DisplayValue ||
				(this.DisplayValue != null &&
				this.DisplayValue.Equals(input.DisplayValue)))
            ;
        }
        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Starts at 41 and folds in each non-null field as hash*59 + field hash, wrapping on
            // overflow. Example: with only IsValid set to true, the result is 41*59 + 1 = 2420.
            // Null fields are skipped, not mixed in.
            int hashCode = 41;
            if (this.Value != null)
                hashCode = hashCode * 59 + this.Value.GetHashCode();
            if (this.IsValid != null)
                hashCode = hashCode * 59 + this.IsValid.GetHashCode();
            if (this.DisplayValue != null)
                hashCode = hashCode * 59 + this.DisplayValue.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so every instance passes validation.
            yield break;
        }
        
        /// <summary>
        /// Compares this EAPossibleValueModel with another EAPossibleValueModel.
        /// </summary>
        /// <param name="other">The other EAPossibleValueModel to compare with.</param>
        /// <returns>An integer that indicates the relative order of the objects being compared.</returns>
        public int CompareTo(EAPossibleValueModel other)
        {
            // Null or DBNull values sort before real values. When both values are null, the two
            // compare as equal.
            if (other is null)
                return 1;
            if ((Value == null || Value is DBNull) && (other.Value == null || other.Value is DBNull))
                return 0;
            if (other.Value == null || other.Value is DBNull)
                return 1;
            if (Value == null || Value is DBNull)
                return -1;
            try
            {
                // A boxed nullable reports its underlying type, so the nullable half of each check
                // matches the same values as the plain type.
                var valType = Value.GetType();
                if (valType == typeof(Byte) || valType == typeof(Byte?))
                {
                    var z = Convert.ToByte(this.Value,System.Globalization.CultureInfo.InvariantCulture);
                    // CompareTo(object) throws ArgumentException when other.Value is not the same
                    // boxed type, for example Int32 5 against Int64 5. The catch below turns that
                    // into 1.
                    return z.CompareTo(other.Value);
                }
                else if (valType == typeof(Char) || valType == typeof(Char?))
                {   
                    var z = Convert.ToChar(this.Value,System.Globalization.CultureInfo.InvariantCulture);
                    return z.CompareTo(other.Value);
                }
                else if (valType == typeof(Int16) || valType == typeof(Int16?))
                {   
                    var z = Convert.ToInt16(this.Value,System.Globalization.CultureInfo.InvariantCulture);
                    return z.CompareTo(other.Value);
                }
                else if (valType == typeof(Int32) || valType == typeof(Int32?))
                {   
                    
                    var z = Convert.ToInt32(this.Value,System.Globalization.CultureInfo.InvariantCulture);
                    return z.CompareTo(other.Value);
                }
                else if (valType == typeof(Int64) || valType == typeof(Int64?))
                {   
                    var z = Convert.ToInt64(this.Value, System.Globalization.CultureInfo.InvariantCulture);
                    return z.CompareTo(other.Value);
                }
                else if (valType == typeof(decimal) || valType == typeof(decimal?))
                {   
                    var z = Convert.ToDecimal(this.Value, System.Globalization.CultureInfo.InvariantCulture);
                    return z.CompareTo(other.Value);
                }
                else if (valType == typeof(Single) || valType == typeof(Single?))
                {   
                    var z = Convert.ToSingle(this.Value,System.Globalization.CultureInfo.InvariantCulture);
                    return z.CompareTo(other.Value);
                }
                else if (valType == typeof(double) || valType == typeof(double?))
                {
                    var z = Convert.ToDouble(this.Value, System.Globalization.CultureInfo.InvariantCulture);
                    return z.CompareTo(other.Value);
                }
                else if (valType == typeof(string))
                {   
                    var z = Convert.ToString(this.Value,System.Globalization.CultureInfo.InvariantCulture);
                    // String comparison uses the current culture. A non-string other.Value throws
                    // here and ends up as 1.
                    return z.CompareTo(other.Value);
                }
                else if (valType == typeof(bool) || valType == typeof(bool?))
                {   
                    var z = Convert.ToBoolean(this.Value,System.Globalization.CultureInfo.InvariantCulture);
                    return z.CompareTo(other.Value);
                }
                else if (valType.IsEnum)
                {
                    // Enums are ordered by their names as text, not by their numeric values.
                    var z = this.Value?.ToString() ?? "";
                    return z.CompareTo(other.Value?.ToString() ?? "");
                }
                else
                    return 1;
            }
            catch
            {
                // Any conversion or comparison failure makes this instance sort after the other.
                return 1;
            }
        }
    }
}
