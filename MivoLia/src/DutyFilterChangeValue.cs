using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace MivoLia
{
    /// <summary>
    /// Column name and value pair of a <see cref="DutyFilter"/>.
    /// </summary>

    [DataContract]
    [JsonObject]
    public class DutyFilterChangeValue : IEquatable<DutyFilterChangeValue>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DutyFilterChangeValue" /> class.
        /// </summary>
        public DutyFilterChangeValue()
        {
        }

        /// <summary>
        /// Gets or Sets Value
		/// <para>
        /// <see cref="DutyFilter.Value"/>
        /// </para>
        /// </summary>
        [DataMember(Name = "value")]
        public object? Value { get; set; }

        /// <summary>
        /// Gets or Sets Column Name
		/// <para>
        /// <see cref="DutyFilter.ColumnName"/>
        /// </para>
        /// </summary>
        [DataMember(Name = "columnName")]
        public string? ColumnName { get; set; }

        /// <summary>
        /// Returns true if DutyFilterChangeValue instances are equal
        /// </summary>
        /// <param name="other">Instance of DutyFilterChangeValue to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(DutyFilterChangeValue? other)
        {
            // Null is never equal, even though the other checks would otherwise run on it.
            if (other == null)
                return false;

            if (object.ReferenceEquals(this, other))
                return true;

            // Value is compared with object.Equals, which is value equality. Two separately
            // boxed equal numbers, for example 5 and 5, therefore match.
            if (object.Equals(Value, other.Value) && ColumnName == other.ColumnName)
                return true;

            return false;
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The column hash and the value hash are added, so a null column contributes 0 and a
            // null value adds nothing.
            int hash = ColumnName?.GetHashCode() ?? 0;
            if (Value != null)
                hash += Value.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object? obj)
        {
            return this.Equals(obj as DutyFilterChangeValue);
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string? ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
