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
    /// Export options that pick a sheet by name. The sheet-type variant has the same members, with
    /// the name replaced by SheetType.
    /// </summary>
    [DataContract]
    public class ExportOptionsWithSheetNameModel : IEquatable<ExportOptionsWithSheetNameModel>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportOptionsWithSheetNameModel" /> class.
        /// </summary>
        public ExportOptionsWithSheetNameModel() { }

        /// <summary>
        /// Gets or Sets ElevatorGroupId
        /// </summary>
        [DataMember(Name = "elevatorGroupId")]
        public string ElevatorGroupId { get; set; }

        /// <summary>
        /// Gets or Sets SheetName
        /// </summary>
        [DataMember(Name = "sheetName")]
        public string SheetName { get; set; }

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
            // The header names another class, so it cannot identify this type in logs.
            sb.Append("class NewEAElevatorWizardModel {\n");
            sb.Append("  ElevatorGroupId: ").Append(ElevatorGroupId).Append("\n");
            sb.Append("  SheetName: ").Append(SheetName).Append("\n");
            sb.Append("  ClassFilters: ").Append(ClassFilters).Append("\n");
            sb.Append("  RevitVersion: ").Append(RevitVersion).Append("\n");
            // A nullable enum prints its member name, or nothing when null.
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
            return this.Equals(input as ExportOptionsWithSheetNameModel);
        }

        /// <summary>
        /// Returns true if ExportOptionsWithSheetNameModel instances are equal
        /// </summary>
        /// <param name="input">Instance of ExportOptionsWithSheetNameModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ExportOptionsWithSheetNameModel input)
        {
            if (input == null)
                return false;

            // The extra null checks on SheetName and ClassFilters do not change the result,
            // because string.Equals returns false for a null argument. Two nulls count as equal.
            return
                (
                    this.ElevatorGroupId == input.ElevatorGroupId ||
                    (this.ElevatorGroupId != null &&
                        this.ElevatorGroupId.Equals(input.ElevatorGroupId))
                ) &&
                (
                    this.SheetName == input.SheetName ||
                    (this.SheetName != null &&
                        input.SheetName != null &&
                        this.SheetName.Equals(input.SheetName))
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
            // Overflow wraps on purpose.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 541 with multiplier 59. With every member null the result is 541.
                int hashCode = 541;
                if (this.ElevatorGroupId != null)
                    hashCode = hashCode * 59 + this.ElevatorGroupId.GetHashCode();
                if (this.SheetName != null)
                    hashCode = hashCode * 59 + this.SheetName.GetHashCode();
                if (this.ClassFilters != null)
                    hashCode = hashCode * 59 + this.ClassFilters.GetHashCode();
                // RevitVersion contributes the int's own value, so version 2024 adds exactly 2024
                // after the multiply.
                if (this.RevitVersion != null)
                    hashCode = hashCode * 59 + this.RevitVersion.GetHashCode();
                if (this.BimFamilyTemplate != null)
                    hashCode = hashCode * 59 + this.BimFamilyTemplate.GetHashCode();
                // Includes randomized string hashes, so the value is only valid within one
                // process.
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
            // No constraints are enforced; for example RevitVersion is not range-checked.
            yield break;
        }
    }
}
