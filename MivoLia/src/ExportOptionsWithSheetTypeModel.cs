using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Export options that pick a sheet by an integer SheetType rather than by name.
    /// </summary>
    [DataContract]
    public class ExportOptionsWithSheetTypeModel : IEquatable<ExportOptionsWithSheetTypeModel>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportOptionsWithSheetTypeModel" /> class.
        /// </summary>
        public ExportOptionsWithSheetTypeModel() { }

        /// <summary>
        /// Gets or Sets ElevatorGroupId
        /// </summary>
        [DataMember(Name = "elevatorGroupId")]
        public string ElevatorGroupId { get; set; }

        /// <summary>
        /// Gets or Sets SheetType
        /// </summary>
        [DataMember(Name = "sheetType")]
        public int? SheetType { get; set; }

        /// <summary>
        /// Gets or Sets ClassFilters
        /// </summary>
        [DataMember(Name = "classFilters")]
        public string ClassFilters { get; set; }

        /// <summary>
        /// Gets or Sets RevitVersion
        /// </summary>
        [DataMember(Name = "revitVersion")]
        public int? RevitVersion { get; set; }

        /// <summary>
        /// Gets or Sets BimFamilyTemplate
        /// </summary>
        [DataMember(Name = "bimFamilyTemplate")]
        public BimFamilyTemplate? BimFamilyTemplate { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The header names another class, so printed output does not identify this type.
            sb.Append("class NewEAElevatorWizardModel {\n");
            sb.Append("  ElevatorGroupId: ").Append(ElevatorGroupId).Append("\n");
            sb.Append("  SheetType: ").Append(SheetType).Append("\n");
            sb.Append("  ClassFilters: ").Append(ClassFilters).Append("\n");
            sb.Append("  RevitVersion: ").Append(RevitVersion).Append("\n");
            sb.Append("  BimFamilyTemplate: ").Append(BimFamilyTemplate).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as ExportOptionsWithSheetTypeModel);
        }

        /// <summary>
        /// Returns true if ExportOptionsWithSheetTypeModel instances are equal
        /// </summary>
        /// <param name="input">Instance of ExportOptionsWithSheetTypeModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ExportOptionsWithSheetTypeModel input)
        {
            if (input == null)
                return false;

            // SheetType compares as a nullable int: null equals only null, and 0 is not null.
            return
                (
                    this.ElevatorGroupId == input.ElevatorGroupId ||
                    (this.ElevatorGroupId != null &&
                        this.ElevatorGroupId.Equals(input.ElevatorGroupId))
                ) &&
                (
                    this.SheetType == input.SheetType ||
                    (this.SheetType != null &&
                        this.SheetType.Equals(input.SheetType))
                ) &&
                (
                    this.ClassFilters == input.ClassFilters ||
                    (this.ClassFilters != null &&
                        input.ClassFilters != null &&
                        this.ClassFilters.Equals(input.ClassFilters))
                ) &&
                (
                    this.RevitVersion == input.RevitVersion ||
                    (this.RevitVersion != null &&
                        this.RevitVersion.Equals(input.RevitVersion))
                ) &&
                (
                    this.BimFamilyTemplate == input.BimFamilyTemplate ||
                    (this.BimFamilyTemplate != null &&
                        this.BimFamilyTemplate.Equals(input.BimFamilyTemplate))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Overflow wraps by design.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 541 with multiplier 59. An all-null instance hashes to 541.
                int hashCode = 541;
                if (this.ElevatorGroupId != null)
                    hashCode = hashCode * 59 + this.ElevatorGroupId.GetHashCode();
                // With SheetType 3 and all other members null, the hash is 541*59 + 3 = 31922.
                if (this.SheetType != null)
                    hashCode = hashCode * 59 + this.SheetType.GetHashCode();
                if (this.ClassFilters != null)
                    hashCode = hashCode * 59 + this.ClassFilters.GetHashCode();
                if (this.RevitVersion != null)
                    hashCode = hashCode * 59 + this.RevitVersion.GetHashCode();
                if (this.BimFamilyTemplate != null)
                    hashCode = hashCode * 59 + this.BimFamilyTemplate.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // No rules are applied, so any SheetType value passes.
            yield break;
        }
    }
}
