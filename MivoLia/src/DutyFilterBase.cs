using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;

namespace MivoLia
{
    /// <summary>
    /// Duty Filter class base class, containing common properties useful across all implementations requiring this type of serialization.
    /// <para>
    /// It also has the <see cref="DutyFilterBaseConverter"/> class which is used to determine from the JSON content whether the object is a <see cref="DutyFilter"/> or a <see cref="FloorLevelsDutyFilter"/>.
    /// </para>
    /// </summary>
    [DataContract]
    [JsonConverter(typeof(DutyFilterBaseConverter))]
    public class DutyFilterBase : IEquatable<DutyFilterBase>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DutyFilterBase" /> class.
        /// </summary>
        public DutyFilterBase()
        {
        }

        /// <summary>
        /// Gets or Sets PrioritySequence
        /// </summary>
        [DataMember(Name = "prioritySequence")]
        public int? PrioritySequence { get; set; }

        /// <summary>
        /// Gets or Sets ColumnSortDirection
        /// </summary>
        [DataMember(Name = "columnSortDirection")]
        [DefaultValue(SortDirection.Ascending)]
        public SortDirection? ColumnSortDirection { get; set; }

        /// <summary>
        /// Gets or Sets EnabledBySystem
        /// </summary>
        [DataMember(Name = "enabledBySystem")]
        public bool? EnabledBySystem { get; set; }

        /// <summary>
        /// Gets or Sets OnlyForEdit
        /// </summary>
        [DataMember(Name = "onlyForEdit")]
        public bool? OnlyForEdit { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class DutyFilterBase {\n");
            sb.Append("  PrioritySequence: ").Append(PrioritySequence).Append("\n");
            sb.Append("  ColumnSortDirection: ").Append(ColumnSortDirection).Append("\n");
            sb.Append("  EnabledBySystem: ").Append(EnabledBySystem).Append("\n");
            sb.Append("  OnlyForEdit: ").Append(OnlyForEdit).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serialization passes through DutyFilterBaseConverter, so a plain DutyFilterBase with
            // no subtype writes nothing at all.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null or a non-DutyFilterBase argument becomes null here, so the typed overload
            // returns false for both.
            return Equals(input as DutyFilterBase);
        }

        /// <summary>
        /// Returns true if DutyFilterBase instances are equal
        /// </summary>
        /// <param name="input">Instance of DutyFilterBase to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(DutyFilterBase input)
        {
            if (input == null)
                return false;

            // Each pair counts as equal when both sides are null or both hold the same value; null
            // against a value is unequal.
            return 
                (
                    this.PrioritySequence == input.PrioritySequence ||
                    (this.PrioritySequence != null &&
                    this.PrioritySequence.Equals(input.PrioritySequence))
                ) && 
                (
                    this.ColumnSortDirection == input.ColumnSortDirection ||
                    (this.ColumnSortDirection != null &&
                    this.ColumnSortDirection.Equals(input.ColumnSortDirection))
                ) && 
                (
                    this.EnabledBySystem == input.EnabledBySystem ||
                    (this.EnabledBySystem != null &&
                    this.EnabledBySystem.Equals(input.EnabledBySystem))
                ) && 
                (
                    this.OnlyForEdit == input.OnlyForEdit ||
                    (this.OnlyForEdit != null &&
                    this.OnlyForEdit.Equals(input.OnlyForEdit))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Seed 41 and multiplier 59 mix the fields so that equal objects, as defined by
            // Equals, give equal hashes.
            int hashCode = 41;
            if (this.PrioritySequence != null)
                hashCode = hashCode * 59 + this.PrioritySequence.GetHashCode();
            // Unlike its neighbours this has no null check, because a null SortDirection? hashes
            // to 0 without throwing.
            hashCode = hashCode * 59 + this.ColumnSortDirection.GetHashCode();
            if (this.EnabledBySystem != null)
                hashCode = hashCode * 59 + this.EnabledBySystem.GetHashCode();
            if (this.OnlyForEdit != null)
                hashCode = hashCode * 59 + this.OnlyForEdit.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }

        /// <summary>
        /// Class that is used to determine what type if the JSON is for: <see cref="FloorLevelsDutyFilter" />, <see cref="DutyFilter" />, or <see cref="DutyFilterBase" />.
        /// </summary>
        public class DutyFilterBaseConverter : Newtonsoft.Json.JsonConverter<DutyFilterBase>
        {
            #region Methods

            /// <summary>
            /// Reads JSON and determines if it is the specified <see cref="DutyFilterBase" /> type.
            /// </summary>
            /// <param name="reader">The JSON reader.</param>
            /// <param name="objectType">Type of the object.</param>
            /// <param name="existingValue">The existing value of object being read.</param>
            /// <param name="hasExistingValue">The existing value has a value.</param>
            /// <param name="serializer">The calling serializer.</param>
            /// <returns>The object value.</returns>
            public override DutyFilterBase ReadJson(JsonReader reader, Type? objectType, DutyFilterBase? existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jObject = serializer.Deserialize<JObject>(reader);
                if (jObject == null)
                    return null;
                // Any floor-level key picks FloorLevelsDutyFilter. This check runs before the
                // column check, so an object carrying both kinds of key is read as a floor filter.
                if (jObject["FloorLevels"] != null ||
                    jObject["floorLevels"] != null ||
                    jObject["floorfevels"] != null ||
                    jObject["BottomFloorLevelId"] != null ||
                    jObject["bottomFloorLevelId"] != null ||
                    jObject["bottomfloorLevelId"] != null ||
                    jObject[@"bottomfloorlevelId"] != null ||
                    jObject["bottomfloorLevelid"] != null ||
                    jObject["TopFloorLevelId"] != null ||
                    jObject["topFloorLevelId"] != null ||
                    jObject["topfloorLevelId"] != null ||
                    jObject["topfloorlevelId"] != null ||
                    jObject["topfloorlevelid"] != null)
                {
                    var floorLevelsDutyFilter = new FloorLevelsDutyFilter();
                    // Populate fills a new subtype instance rather than calling Deserialize, which
                    // would route back through this converter.
                    serializer.Populate(jObject.CreateReader(), floorLevelsDutyFilter);
                    return floorLevelsDutyFilter;
                }

                // These are matched against the exact key spellings listed here; an object with a
                // key in any other casing is not recognised.
                if (jObject["ColumnName"] != null ||
                    jObject["columnName"] != null ||
                    jObject["columnname"] != null ||
                    jObject["Value"] != null ||
                    jObject["value"] != null ||
                    jObject["CompareOperator"] != null ||
                    jObject["compareOperator"] != null ||
                    jObject["compareoperator"] != null
                )
                {
                    var dutyFilter = new DutyFilter();
                    serializer.Populate(jObject.CreateReader(), dutyFilter);
                    return dutyFilter;
                }
                // JSON with neither kind of key yields null instead of a bare DutyFilterBase, so
                // base-only fields on their own are dropped.
                return null;
            }

            /// <summary>
            /// Writes value to JSON determining type as its been overwritten by <see cref="FloorLevelsDutyFilter" />, <see cref="DutyFilter" />, or <see cref="DutyFilterBase" />.
            /// </summary>
            /// <param name="writer">The JSON writer.</param>
            /// <param name="value">The value.</param>
            /// <param name="serializer">The calling serializer.</param>
            public override void WriteJson(JsonWriter writer, DutyFilterBase? value, Newtonsoft.Json.JsonSerializer serializer)
            {
                if (value != null)
                {
                    {
                        // This setting changes the caller's serializer and stays in effect after
                        // this call returns.
                        serializer.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore;
                        // Only the two subtypes are written; any other value, including a bare
                        // DutyFilterBase, produces no output.
                        if (value is DutyFilter dutyFilter)
                        {
                            serializer.Serialize(writer, dutyFilter);
                        }
                        else if (value is FloorLevelsDutyFilter floorLevelsDutyFilter)
                        {
                            serializer.Serialize(writer, floorLevelsDutyFilter);
                        }
                    }
                }
            }

            #endregion
        }
    }
}
