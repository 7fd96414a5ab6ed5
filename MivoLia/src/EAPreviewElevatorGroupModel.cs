/*
 * Holds one preview record for an elevator unit together with its elevator group, parent building,
 * site and folder and the standard used, as nineteen nullable strings and one nullable flag.
 * Json.NET turns it into indented JSON under the camelCase names given by the DataMember
 * attributes. Equals and GetHashCode cover the same twenty properties, so equal instances always
 * hash alike and can serve as dictionary or set keys. ToString gives a labelled, line-per-property
 * dump for logs and debugging, and Validate always reports success. No state is shared beyond the
 * public properties, and the methods need no particular order of calls.
 */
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
    /// With DataContract on the class, Json.NET and DataContractSerializer include only members
    /// marked DataMember and use the names in those attributes, so renaming a C# property leaves
    /// the wire name unchanged but editing a Name value changes it.
    /// </summary>
    [DataContract]
    public class EAPreviewElevatorGroupModel : IEquatable<EAPreviewElevatorGroupModel>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EAPreviewElevatorGroupModel" /> class.
        /// </summary>
        public EAPreviewElevatorGroupModel() { }

        /// <summary>
        /// Gets or Sets ElevatorUnitId
        /// </summary>
        [DataMember(Name = "elevatorUnitId")]
        public string ElevatorUnitId { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorUnitRequirements
        /// </summary>
        [DataMember(Name = "elevatorUnitRequirements")]
        public string ElevatorUnitRequirements { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorUnitTitle
        /// </summary>
        [DataMember(Name = "elevatorUnitTitle")]
        public string ElevatorUnitTitle { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorGroupId
        /// </summary>
        [DataMember(Name = "elevatorGroupId")]
        public string ElevatorGroupId { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorGroupImageKey
        /// </summary>
        [DataMember(Name = "elevatorGroupImageKey")]
        public string ElevatorGroupImageKey { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorGroupTitle
        /// </summary>
        [DataMember(Name = "elevatorGroupTitle")]
        public string ElevatorGroupTitle { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorGroupSupplierId
        /// </summary>
        [DataMember(Name = "elevatorGroupSupplierId")]
        public string ElevatorGroupSupplierId { get; set; }

        /// <summary>
        /// Gets or Sets ParentSiteBuildingId
        /// </summary>
        [DataMember(Name = "parentSiteBuildingId")]
        public string ParentSiteBuildingId { get; set; }

        /// <summary>
        /// Gets or Sets ParentSiteBuildingTitle
        /// </summary>
        [DataMember(Name = "parentSiteBuildingTitle")]
        public string ParentSiteBuildingTitle { get; set; }

        /// <summary>
        /// Gets or Sets ParentSiteId
        /// </summary>
        [DataMember(Name = "parentSiteId")]
        public string ParentSiteId { get; set; }

        /// <summary>
        /// Gets or Sets ParentSiteBuildingFloorLevels
        /// </summary>
        [DataMember(Name = "parentSiteBuildingFloorLevels")]
        public string ParentSiteBuildingFloorLevels { get; set; }

        /// <summary>
        /// Gets or Sets ParentSiteBuildingImageKey
        /// </summary>
        [DataMember(Name = "parentSiteBuildingImageKey")]
        public string ParentSiteBuildingImageKey { get; set; }

        /// <summary>
        /// Gets or Sets ParentSiteTitle
        /// </summary>
        [DataMember(Name = "parentSiteTitle")]
        public string ParentSiteTitle { get; set; }

        /// <summary>
        /// Gets or Sets ParentSiteGeoRegion
        /// </summary>
        [DataMember(Name = "parentSiteGeoRegion")]
        public string ParentSiteGeoRegion { get; set; }

        /// <summary>
        /// Gets or Sets ParentFolderId
        /// </summary>
        [DataMember(Name = "parentFolderId")]
        public string ParentFolderId { get; set; }

        /// <summary>
        /// Gets or Sets ParentSiteImageKey
        /// </summary>
        [DataMember(Name = "parentSiteImageKey")]
        public string ParentSiteImageKey { get; set; }

        /// <summary>
        /// Gets or Sets ParentFolderTitle
        /// </summary>
        [DataMember(Name = "parentFolderTitle")]
        public string ParentFolderTitle { get; set; }

        /// <summary>
        /// Gets or Sets NewlyCreated
        /// </summary>
        [DataMember(Name = "newlyCreated")]
        public bool? NewlyCreated { get; set; }

        /// <summary>
        /// Gets or Sets StandardUsedId
        /// </summary>
        [DataMember(Name = "standardUsedId")]
        public string StandardUsedId { get; set; }

        /// <summary>
        /// Gets or Sets StandardUsedTitle
        /// </summary>
        [DataMember(Name = "standardUsedTitle")]
        public string StandardUsedTitle { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds the dump property by property in declaration order, one "  Name: value" line
            // each, wrapped in a "class EAPreviewElevatorGroupModel {" header and a closing brace;
            // a property added to the class must get its own line here to appear.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The header label is a literal, so it stays the same if the type is renamed and must
            // be edited by hand.
            sb.Append("class EAPreviewElevatorGroupModel {\n");
            // Appending a null string adds nothing, so a null property shows as its label followed
            // directly by the line break, for example "  ElevatorUnitId: " with no value.
            sb.Append("  ElevatorUnitId: ").Append(ElevatorUnitId).Append("\n");
            sb.Append("  ElevatorUnitRequirements: ").Append(ElevatorUnitRequirements).Append("\n");
            sb.Append("  ElevatorUnitTitle: ").Append(ElevatorUnitTitle).Append("\n");
            sb.Append("  ElevatorGroupId: ").Append(ElevatorGroupId).Append("\n");
            sb.Append("  ElevatorGroupImageKey: ").Append(ElevatorGroupImageKey).Append("\n");
            sb.Append("  ElevatorGroupTitle: ").Append(ElevatorGroupTitle).Append("\n");
            sb.Append("  ElevatorGroupSupplierId: ").Append(ElevatorGroupSupplierId).Append("\n");
            sb.Append("  ParentSiteBuildingId: ").Append(ParentSiteBuildingId).Append("\n");
            sb.Append("  ParentSiteBuildingTitle: ").Append(ParentSiteBuildingTitle).Append("\n");
            sb.Append("  ParentSiteId: ").Append(ParentSiteId).Append("\n");
            sb.Append("  ParentSiteBuildingFloorLevels: ").Append(ParentSiteBuildingFloorLevels).Append("\n");
            sb.Append("  ParentSiteBuildingImageKey: ").Append(ParentSiteBuildingImageKey).Append("\n");
            sb.Append("  ParentSiteTitle: ").Append(ParentSiteTitle).Append("\n");
            sb.Append("  ParentSiteGeoRegion: ").Append(ParentSiteGeoRegion).Append("\n");
            sb.Append("  ParentFolderId: ").Append(ParentFolderId).Append("\n");
            sb.Append("  ParentSiteImageKey: ").Append(ParentSiteImageKey).Append("\n");
            sb.Append("  ParentFolderTitle: ").Append(ParentFolderTitle).Append("\n");
            // The nullable flag goes through the object overload of Append: a missing value prints
            // nothing, while true or false print as "True" or "False", unlike the lowercase form
            // used in JSON.
            sb.Append("  NewlyCreated: ").Append(NewlyCreated).Append("\n");
            sb.Append("  StandardUsedId: ").Append(StandardUsedId).Append("\n");
            sb.Append("  StandardUsedTitle: ").Append(StandardUsedTitle).Append("\n");
            sb.Append("}\n");
            // The result ends with a newline after the closing brace, so joining several dumps
            // needs no extra separator.
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serializes the whole object with indentation; under Json.NET's default settings,
            // null properties are written as JSON null rather than left out. The method is
            // virtual, so a derived model can change what is emitted.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The "as" cast yields null both for a null argument and for an object of an unrelated
            // type, and the typed overload then returns false; a derived-type instance passes the
            // cast and is compared on these twenty properties only.
            return this.Equals(input as EAPreviewElevatorGroupModel);
        }

        /// <summary>
        /// Returns true if EAPreviewElevatorGroupModel instances are equal
        /// </summary>
        /// <param name="input">Instance of EAPreviewElevatorGroupModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EAPreviewElevatorGroupModel input)
        {
            // A null argument is never equal; without this check the property reads below would
            // throw on the null input.
            if (input == null)
                return false;

            // Each property pair counts as equal when both sides are null or reference the same
            // string, or when this side is non-null and string.Equals matches it ordinally and
            // case-sensitively; a null on only one side gives false. The chain stops at the first
            // mismatch, so order affects only speed, not the result. For example, "Lift A" and
            // "lift a" in ElevatorUnitTitle make two otherwise identical instances unequal.
            return
                (
                    this.ElevatorUnitId == input.ElevatorUnitId ||
                    (this.ElevatorUnitId != null &&
                        this.ElevatorUnitId.Equals(input.ElevatorUnitId))
                ) &&
                (
                    this.ElevatorUnitRequirements == input.ElevatorUnitRequirements ||
                    (this.ElevatorUnitRequirements != null &&
                        this.ElevatorUnitRequirements.Equals(input.ElevatorUnitRequirements))
                ) &&
                (
                    this.ElevatorUnitTitle == input.ElevatorUnitTitle ||
                    (this.ElevatorUnitTitle != null &&
                        this.ElevatorUnitTitle.Equals(input.ElevatorUnitTitle))
                ) &&
                (
                    this.ElevatorGroupId == input.ElevatorGroupId ||
                    (this.ElevatorGroupId != null &&
                        this.ElevatorGroupId.Equals(input.ElevatorGroupId))
                ) &&
                (
                    this.ElevatorGroupImageKey == input.ElevatorGroupImageKey ||
                    (this.ElevatorGroupImageKey != null &&
                        this.ElevatorGroupImageKey.Equals(input.ElevatorGroupImageKey))
                ) &&
                (
                    this.ElevatorGroupTitle == input.ElevatorGroupTitle ||
                    (this.ElevatorGroupTitle != null &&
                        this.ElevatorGroupTitle.Equals(input.ElevatorGroupTitle))
                ) &&
                (
                    this.ElevatorGroupSupplierId == input.ElevatorGroupSupplierId ||
                    (this.ElevatorGroupSupplierId != null &&
                        this.ElevatorGroupSupplierId.Equals(input.ElevatorGroupSupplierId))
                ) &&
                (
                    this.ParentSiteBuildingId == input.ParentSiteBuildingId ||
                    (this.ParentSiteBuildingId != null &&
                        this.ParentSiteBuildingId.Equals(input.ParentSiteBuildingId))
                ) &&
                (
                    this.ParentSiteBuildingTitle == input.ParentSiteBuildingTitle ||
                    (this.ParentSiteBuildingTitle != null &&
                        this.ParentSiteBuildingTitle.Equals(input.ParentSiteBuildingTitle))
                ) &&
                (
                    this.ParentSiteId == input.ParentSiteId ||
                    (this.ParentSiteId != null &&
                        this.ParentSiteId.Equals(input.ParentSiteId))
                ) &&
                (
                    this.ParentSiteBuildingFloorLevels == input.ParentSiteBuildingFloorLevels ||
                    (this.ParentSiteBuildingFloorLevels != null &&
                        this.ParentSiteBuildingFloorLevels.Equals(input.ParentSiteBuildingFloorLevels))
                ) &&
                (
                    this.ParentSiteBuildingImageKey == input.ParentSiteBuildingImageKey ||
                    (this.ParentSiteBuildingImageKey != null &&
                        this.ParentSiteBuildingImageKey.Equals(input.ParentSiteBuildingImageKey))
                ) &&
                (
                    this.ParentSiteTitle == input.ParentSiteTitle ||
                    (this.ParentSiteTitle != null &&
                        this.ParentSiteTitle.Equals(input.ParentSiteTitle))
                ) &&
                (
                    this.ParentSiteGeoRegion == input.ParentSiteGeoRegion ||
                    (this.ParentSiteGeoRegion != null &&
                        this.ParentSiteGeoRegion.Equals(input.ParentSiteGeoRegion))
                ) &&
                (
                    this.ParentFolderId == input.ParentFolderId ||
                    (this.ParentFolderId != null &&
                        this.ParentFolderId.Equals(input.ParentFolderId))
                ) &&
                (
                    this.ParentSiteImageKey == input.ParentSiteImageKey ||
                    (this.ParentSiteImageKey != null &&
                        this.ParentSiteImageKey.Equals(input.ParentSiteImageKey))
                ) &&
                (
                    this.ParentFolderTitle == input.ParentFolderTitle ||
                    (this.ParentFolderTitle != null &&
                        this.ParentFolderTitle.Equals(input.ParentFolderTitle))
                ) &&
                (
                    this.NewlyCreated == input.NewlyCreated ||
                    (this.NewlyCreated != null &&
                        this.NewlyCreated.Equals(input.NewlyCreated))
                ) &&
                (
                    this.StandardUsedId == input.StandardUsedId ||
                    (this.StandardUsedId != null &&
                        this.StandardUsedId.Equals(input.StandardUsedId))
                ) &&
                (
                    this.StandardUsedTitle == input.StandardUsedTitle ||
                    (this.StandardUsedTitle != null &&
                        this.StandardUsedTitle.Equals(input.StandardUsedTitle))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Arithmetic inside this block wraps silently on overflow even when the project
            // enables checked arithmetic, so large intermediate products never throw.
            unchecked // Overflow is fine, just wrap
            {
                // Starts from a fixed seed and, for each non-null property in declaration order,
                // multiplies the running value by 59 and adds that property's hash. With every
                // property null the result is just 41; with only NewlyCreated set to true it is 41
                // * 59 + 1 = 2420, since true hashes to 1.
                int hashCode = 41;
                // A null property is skipped rather than mixed in as zero, which keeps the rule
                // that instances equal under Equals, where null matches only null, always produce
                // the same hash.
                if (this.ElevatorUnitId != null)
                    hashCode = hashCode * 59 + this.ElevatorUnitId.GetHashCode();
                if (this.ElevatorUnitRequirements != null)
                    hashCode = hashCode * 59 + this.ElevatorUnitRequirements.GetHashCode();
                if (this.ElevatorUnitTitle != null)
                    hashCode = hashCode * 59 + this.ElevatorUnitTitle.GetHashCode();
                if (this.ElevatorGroupId != null)
                    hashCode = hashCode * 59 + this.ElevatorGroupId.GetHashCode();
                if (this.ElevatorGroupImageKey != null)
                    hashCode = hashCode * 59 + this.ElevatorGroupImageKey.GetHashCode();
                if (this.ElevatorGroupTitle != null)
                    hashCode = hashCode * 59 + this.ElevatorGroupTitle.GetHashCode();
                if (this.ElevatorGroupSupplierId != null)
                    hashCode = hashCode * 59 + this.ElevatorGroupSupplierId.GetHashCode();
                if (this.ParentSiteBuildingId != null)
                    hashCode = hashCode * 59 + this.ParentSiteBuildingId.GetHashCode();
                if (this.ParentSiteBuildingTitle != null)
                    hashCode = hashCode * 59 + this.ParentSiteBuildingTitle.GetHashCode();
                if (this.ParentSiteId != null)
                    hashCode = hashCode * 59 + this.ParentSiteId.GetHashCode();
                if (this.ParentSiteBuildingFloorLevels != null)
                    hashCode = hashCode * 59 + this.ParentSiteBuildingFloorLevels.GetHashCode();
                if (this.ParentSiteBuildingImageKey != null)
                    hashCode = hashCode * 59 + this.ParentSiteBuildingImageKey.GetHashCode();
                if (this.ParentSiteTitle != null)
                    hashCode = hashCode * 59 + this.ParentSiteTitle.GetHashCode();
                if (this.ParentSiteGeoRegion != null)
                    hashCode = hashCode * 59 + this.ParentSiteGeoRegion.GetHashCode();
                if (this.ParentFolderId != null)
                    hashCode = hashCode * 59 + this.ParentFolderId.GetHashCode();
                if (this.ParentSiteImageKey != null)
                    hashCode = hashCode * 59 + this.ParentSiteImageKey.GetHashCode();
                if (this.ParentFolderTitle != null)
                    hashCode = hashCode * 59 + this.ParentFolderTitle.GetHashCode();
                // The nullable flag is tested with HasValue instead of a null comparison; both
                // mean the same here, and when set its hash is 1 for true and 0 for false, so a
                // false value still shifts the running hash by multiplying it by 59.
                if (this.NewlyCreated.HasValue)
                    hashCode = hashCode * 59 + this.NewlyCreated.GetHashCode();
                if (this.StandardUsedId != null)
                    hashCode = hashCode * 59 + this.StandardUsedId.GetHashCode();
                if (this.StandardUsedTitle != null)
                    hashCode = hashCode * 59 + this.StandardUsedTitle.GetHashCode();
                // Because every property is mutable, changing any of them after an instance has
                // been placed in a hash-based collection changes this value, and the instance can
                // then no longer be found under its old hash.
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
            // Validation reports no errors for any values, including all-null ones, so
            // Validator.TryValidateObject succeeds for this type as far as this method goes; any
            // rule, such as a required identifier, would have to be yielded here as a
            // ValidationResult.
            yield break;
        }
    }
}
