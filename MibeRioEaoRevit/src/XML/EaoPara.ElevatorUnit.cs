using MibeRio.LDBIM.Import;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace MibeRio.EaoRevit.XML
{
    /// <summary>
    /// EaoElevatorUnit
    /// </summary>
    [Serializable]
    public sealed class EaoElevatorUnit : IEquatable<EaoElevatorUnit>, IValidatableObject
    {
        /// <summary>
        /// EO記憶ステータス更新
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        [JsonIgnore]
        public bool? Updated { get; set; } = false;

        /// <summary>
        /// ElevatorUnitId
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        [JsonIgnore]
        public string ElevatorUnitId { get; set; }

        /// <summary>
        /// Gets or Sets Requirements
        /// </summary>
        public MivoLia.Requirements Requirements { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ElevatorGroup {\n");
            // A null id or requirements value appends nothing after its label.
            sb.Append("  ElevatorUnitId: ").Append(this.ElevatorUnitId).Append("\n");
            sb.Append("  Requirements: ").Append(this.Requirements).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the xml string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public string ToXmlString()
        {
            try
            {
                var xml = "";
                using (var stream = new MemoryStream())
                {
                    // ElevatorUnitId and Updated carry XmlIgnore, so only Requirements reaches
                    // this XML.
                    HelperXml<EaoElevatorUnit>.Write(this, stream);

                    // The reader honours a byte order mark if the writer emitted one, and
                    // otherwise decodes the buffer as UTF-8.
                    using (var reader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true))
                    {
                        xml = reader.ReadToEnd();
                    }
                }

                return xml;
            }
            catch (Exception)
            {
                // Any failure while writing or reading yields an empty string rather than an
                // exception, so callers cannot tell a failure apart from empty output.
                return "";
            }
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Returning early on the same reference skips the field comparison.
            if (ReferenceEquals(this, obj)) return true;
            return obj is EaoElevatorUnit input && Equals(input);
        }

        /// <summary>
        /// Returns true if EaoElevatorUnit instances are equal
        /// </summary>
        /// <param name="input">Instance of ElevatorGroup to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EaoElevatorUnit input)
        {
            // A null argument is never equal, even when every field of this instance is null.
            if (input == null)
                return false;

            // Ids match when both are null or equal by ordinal string comparison. Requirements
            // match when they are the same reference (including both null) or contain equal items
            // in the same order.
            return
                (
                    this.ElevatorUnitId == input.ElevatorUnitId ||
                    (this.ElevatorUnitId != null &&
                    this.ElevatorUnitId.Equals(input.ElevatorUnitId))
                ) &&
                (
                    this.Requirements == input.Requirements ||
                    (this.Requirements != null &&
                    input.Requirements != null &&
                    this.Requirements.SequenceEqual(input.Requirements))
                )
                ;
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Wrapping on overflow is intended, since 541 multiplied by 59 and then by 59 again
            // plus large string hashes can exceed the int range.
            unchecked // Overflow is fine, just wrap
            {
                // A null field is skipped rather than hashed. An instance with both fields null
                // hashes to 541.
                var hashCode = 541;
                if (this.ElevatorUnitId != null)
                {
                    hashCode = (hashCode * 59) + this.ElevatorUnitId.GetHashCode();
                }
                if (this.Requirements != null)
                {
                    hashCode = (hashCode * 59) + this.Requirements.GetHashCode();
                }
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
