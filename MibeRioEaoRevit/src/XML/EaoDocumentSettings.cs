/*
 * Holds one Revit document's site and building settings, which are read from and saved to the
 * document under the shared parameter named by SharedParameterName. ReadFromAsync (through
 * GetFromFamilyAsync) and SaveToAsync hand that name to ExtensibleStorage. Apply checks the
 * titles, region and floor levels, then creates or updates a site and then a building through
 * eaoModel.Buildings. It stores each new ID on the instance, so a later Apply or RemoveSite on the
 * same object works on those records. Equals, GetHashCode and ToString cover the same fields: the
 * three parent IDs, the titles, the region, the numeric values and FloorLevels.
 */
using MibeRio.EaoRevit.EaoModel;
using MibeRio.EaoRevit.XML;
using MibeRio.LDBIM.Import;
using MibeRio.LDBIM.Import.Common.Async;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using DbDocument = Autodesk.Revit.DB.Document;

namespace MibeRio.EaoRevit.XML
{
    /// <summary>
    /// Marked Serializable and validatable; the IValidatableObject hook yields no results, so any
    /// other checks on the values happen in Apply.
    /// </summary>
    [Serializable]
    public sealed class EaoDocumentSettings : IEquatable<EaoDocumentSettings>, IValidatableObject
    {
        /// <summary>
        /// A compile-time constant rather than an instance property, so it is never part of the
        /// serialized data; the ignore attributes only restate that.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public const string SharedParameterName = "EAODocumentsSettings";

        /// <summary>
        /// SeismicZone and IsImperial are passed to both CreateSite and ChangeSite, and IsImperial
        /// is also passed to CreateBuilding and ChangeBuilding.
        /// </summary>
        public double SeismicZone { get; set; } = 0.0;
        public bool IsImperial { get; set; } = false;

        /// <summary>
        /// Passed only to CreateSite, not to ChangeSite, so changing it after the site exists has
        /// no effect through Apply.
        /// </summary>
        public string ProjectUnitId { get; set; } = string.Empty;

        /// <summary>
        /// BuildingType goes to CreateBuilding and ChangeBuilding; LODType is used in this class
        /// only by ToString, Equals and GetHashCode.
        /// </summary>
        public double BuildingType { get; set; } = 2.0;
        public double LODType { get; set; } = 2.0;

        /// <summary>
        /// Excluded from XML, JSON and data-contract output, and not part of Equals or GetHashCode.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public bool? Updated { get; set; } = false;


        public EaoDocumentSettings()
        {
        }

        /// <summary>
        /// ParentFolderId, ParentSiteId and ParentSiteBuildingId carry the same ignore attributes
        /// as Updated. Apply fills in any of them that are blank, and a non-blank value makes Apply
        /// update the existing site or building instead of creating one.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public string? ParentFolderId { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public string? ParentSiteId { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public string? ParentSiteBuildingId { get; set; }
        /// <summary>
        /// SiteTitle and GeoRegion are not nullable-annotated, yet Apply treats null or whitespace
        /// in either as a reason to return false.
        /// </summary>
        public string SiteTitle { get; set; }
        public string GeoRegion { get; set; }

        /// <summary>
        /// Gets or Sets BuildingTitle
        /// </summary>
        public string? BuildingTitle { get; set; }
        /// <summary>
        /// Gets or Sets FloorLevels
        /// </summary>
        public List<MibeRio.EaoRevit.Common.XML.FloorLevel> FloorLevels { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Lists each field on its own line. Null strings append nothing, and FloorLevels
            // appends the list object's own ToString rather than its items.
            var sb = new System.Text.StringBuilder();
            sb.Append("class EASiteBuildingNewModel {\n");
            sb.Append("  ParentFolderId: ").Append(ParentFolderId).Append("\n");
            sb.Append("  ParentSiteId: ").Append(ParentSiteId).Append("\n");
            sb.Append("  ParentSiteBuildingId: ").Append(ParentSiteBuildingId).Append("\n");
            sb.Append("  SiteTitle: ").Append(SiteTitle).Append("\n");
            sb.Append("  BuildingTitle: ").Append(BuildingTitle).Append("\n");
            sb.Append("  GeoRegion: ").Append(GeoRegion).Append("\n");
            sb.Append("  SeismicZone: ").Append(SeismicZone).Append("\n");
            sb.Append("  IsImperial: ").Append(IsImperial).Append("\n");
            sb.Append("  FloorLevels: ").Append(FloorLevels).Append("\n");
            sb.Append("  BuildingType: ").Append(BuildingType).Append("\n");
            sb.Append("  LODType: ").Append(LODType).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Serializes the instance to XML through HelperXml and returns the text read back from the
        /// same memory stream; any exception is swallowed and yields an empty string.
        /// </summary>
        public string ToXmlString()
        {
            try
            {
                string toret = "";

                using (MemoryStream ms = new MemoryStream())
                {

                    // The writer fills the MemoryStream, which the reader below then consumes.
                    HelperXml<EaoDocumentSettings>.Write(this, ms);

                    // detectEncodingFromByteOrderMarks is true, so a byte order mark in the
                    // written bytes overrides the UTF-8 default.
                    using (StreamReader sr = new StreamReader(ms, System.Text.Encoding.UTF8, true))
                    {
                        toret = sr.ReadToEnd();
                    }
                }

                return toret;
            }
            catch (Exception) { return ""; }
        }
        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // A non-EaoDocumentSettings or null argument becomes null via 'as', which the typed
            // overload answers with false.
            return Equals(obj as EaoDocumentSettings);
        }

        /// <summary>
        /// Returns true if EaoDocumentSettings instances are equal
        /// </summary>
        /// <param name="input">Instance of EaoDocumentSettings to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EaoDocumentSettings input)
        {
            // A null input is never equal, even though two instances with all-null strings compare
            // equal to each other.
            if (input == null)
                return false;

            // Each string pair matches when both are null or when both hold the same text. The
            // numeric and bool fields use == with Equals as a fallback, so for doubles a NaN in
            // both instances still counts as equal.
            return (
                this.ParentFolderId == input.ParentFolderId ||
                (this.ParentFolderId != null &&
                this.ParentFolderId.Equals(input.ParentFolderId))
            ) &&
            (
                this.ParentSiteId == input.ParentSiteId ||
                (this.ParentSiteId != null &&
                this.ParentSiteId.Equals(input.ParentSiteId))
            ) &&
            (
                this.ParentSiteBuildingId == input.ParentSiteBuildingId ||
                (this.ParentSiteBuildingId != null &&
                this.ParentSiteBuildingId.Equals(input.ParentSiteBuildingId))
            ) &&
            (
                this.SiteTitle == input.SiteTitle ||
                (this.SiteTitle != null &&
                this.SiteTitle.Equals(input.SiteTitle))
            ) &&
            (
                this.BuildingTitle == input.BuildingTitle ||
                (this.BuildingTitle != null &&
                this.BuildingTitle.Equals(input.BuildingTitle))
            ) &&
            (
                this.GeoRegion == input.GeoRegion ||
                (this.GeoRegion != null &&
                this.GeoRegion.Equals(input.GeoRegion))
            ) &&
            (
                this.SeismicZone == input.SeismicZone ||
                (this.SeismicZone.Equals(input.SeismicZone))
            ) &&
            (
                this.IsImperial == input.IsImperial ||
                (this.IsImperial.Equals(input.IsImperial))
            ) &&
            (
                this.FloorLevels == input.FloorLevels ||
                (this.FloorLevels != null &&
                this.FloorLevels.Equals(input.FloorLevels))
            ) &&
                (
                    this.BuildingType == input.BuildingType ||
                    (this.BuildingType.Equals(input.BuildingType))
                ) &&
                (
                    this.LODType == input.LODType ||
                    (this.LODType.Equals(input.LODType))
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
                // Starts from seed 241 and folds in each field as hash*59+fieldHash. A null string
                // or null FloorLevels is skipped entirely, so for an instance whose strings are
                // all null only SeismicZone, IsImperial, BuildingType and LODType move the value
                // away from the seed. unchecked lets the multiplications wrap instead of throwing.
                int hashCode = 241;
                if (this.ParentFolderId != null)
                    hashCode = (hashCode * 59) + this.ParentFolderId.GetHashCode();
                if (this.ParentSiteId != null)
                    hashCode = (hashCode * 59) + this.ParentSiteId.GetHashCode();
                if (this.ParentSiteBuildingId != null)
                    hashCode = (hashCode * 59) + this.ParentSiteBuildingId.GetHashCode();
                if (this.SiteTitle != null)
                    hashCode = (hashCode * 59) + this.SiteTitle.GetHashCode();
                if (this.BuildingTitle != null)
                    hashCode = (hashCode * 59) + this.BuildingTitle.GetHashCode();
                if (this.GeoRegion != null)
                    hashCode = (hashCode * 59) + this.GeoRegion.GetHashCode();
                // The value-type fields are always mixed in, in the same order that Equals
                // compares them.
                hashCode = (hashCode * 59) + this.SeismicZone.GetHashCode();
                hashCode = (hashCode * 59) + this.IsImperial.GetHashCode();
                if (this.FloorLevels != null)
                    hashCode = (hashCode * 59) + this.FloorLevels.GetHashCode();
                hashCode = (hashCode * 59) + this.BuildingType.GetHashCode();
                hashCode = (hashCode * 59) + this.LODType.GetHashCode();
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
            // Ends the iterator at once, so callers always see zero validation results.
            yield break;
        }

        /// <summary>
        /// Reads the settings from the document by delegating to GetFromFamilyAsync; the nullable
        /// result leaves room for a document that holds no settings.
        /// </summary>
        public static async Task<EaoDocumentSettings?> ReadFromAsync(AsyncContext asyncContext, DbDocument document)
        {
            return await EaoDocumentSettings.GetFromFamilyAsync(asyncContext, document);
        }

        /// <summary>
        /// Looks up the instance stored under SharedParameterName, the same key SaveToAsync writes
        /// to.
        /// </summary>
        public static async Task<EaoDocumentSettings?> GetFromFamilyAsync(AsyncContext asyncContext, DbDocument document)
        {
            return await ExtensibleStorage.ReadInstanceFromSharedParameter<EaoDocumentSettings>(asyncContext, document, SharedParameterName);
        }

        /// <summary>
        /// Writes this instance under SharedParameterName, so a later ReadFromAsync on the same
        /// document reads it back.
        /// </summary>
        public async Task SaveToAsync(AsyncContext asyncContext, DbDocument document)
        {
            await ExtensibleStorage.SaveInstance2SharedParameter<EaoDocumentSettings>(asyncContext, document, SharedParameterName, this);
        }

        /// <summary>
        /// Returns true only when a site and a building ID are both in hand at the end. Every early
        /// false happens before any call to eaoModel, except the two ID checks that follow a create
        /// call.
        /// </summary>
        public async Task<bool> Apply(AsyncContext context, EaoRevit.EaoModel.EaoModel eaoModel)
        {
            try
            {
                await Task.CompletedTask;
                // The four required inputs are checked up front so that no folder, site or
                // building is created when one of them is blank or FloorLevels is null or empty.
                if (string.IsNullOrWhiteSpace(SiteTitle))
                {
                    return false;
                }

                if (string.IsNullOrWhiteSpace(GeoRegion))
                {
                    return false;
                }

                if (string.IsNullOrWhiteSpace(BuildingTitle))
                {
                    return false;
                }

                if (FloorLevels == null || FloorLevels.Count == 0)
                {
                    return false;
                }

                // With no folder ID stored, the user's root folder from the credentials is used,
                // and the result is kept on the instance.
                if (string.IsNullOrWhiteSpace(ParentFolderId))
                {
                    ParentFolderId = await eaoModel.Credentials.InitialzeUserRevitRootFolder(context).ConfigureAwait(false);
                }

                // Checked again because the credentials call may also yield a blank ID.
                if (string.IsNullOrWhiteSpace(ParentFolderId))
                {
                    return false;
                }

                // Tracks whether the site was just created, so a new site is not sent straight
                // back through ChangeSite.
                bool siteCreated = false;
                if (string.IsNullOrWhiteSpace(ParentSiteId))
                {
                    ParentSiteId = await eaoModel.Buildings.CreateSite(context, ParentFolderId, SiteTitle, SeismicZone, GeoRegion, IsImperial, this.ProjectUnitId).ConfigureAwait(false);
                    siteCreated = true;
                }

                if (string.IsNullOrWhiteSpace(ParentSiteId))
                {
                    return false;
                }

                // An ID that was already present means the site exists, so its title, zone, region
                // and unit flag are pushed again as an update.
                if (!siteCreated)
                {
                    await eaoModel.Buildings.ChangeSite(context, ParentSiteId, SiteTitle, SeismicZone, GeoRegion, IsImperial).ConfigureAwait(false);
                }

                // Same create-or-change pattern as the site, with the building attached to
                // ParentSiteId. If the site was created but the building creation then fails,
                // ParentSiteId stays set, so a later Apply changes that site instead of creating a
                // second one.
                bool buildingCreated = false;
                if (string.IsNullOrWhiteSpace(ParentSiteBuildingId))
                {
                    ParentSiteBuildingId = await eaoModel.Buildings.CreateBuilding(context, ParentSiteId, BuildingTitle, FloorLevels, this.BuildingType, IsImperial).ConfigureAwait(false);
                    buildingCreated = true;
                }
                if (string.IsNullOrWhiteSpace(ParentSiteBuildingId))
                {
                    return false;
                }

                // ChangeBuilding sends the current FloorLevels and BuildingType along with the
                // title.
                if (!buildingCreated)
                {
                    await eaoModel.Buildings.ChangeBuilding(context, ParentSiteBuildingId, BuildingTitle, FloorLevels, this.BuildingType, IsImperial).ConfigureAwait(false);
                }

                return true;
            }
            catch (Exception exc)
            {
                // Any failure in the chain is logged as critical and reported as false; IDs
                // assigned before the exception remain on the instance.
                context.LogCritical($"Apply Documement settings Exception: {exc.Message}");
                return false;
            }
        }

        /// <summary>
        /// Removes the site whose ID this instance holds and reports whether that call was made and
        /// completed.
        /// </summary>
        public async Task<bool> RemoveSite(AsyncContext context, EaoRevit.EaoModel.EaoModel eaoModel)
        {
            try
            {
                await Task.CompletedTask;
                // With no site ID there is nothing to remove, so it returns false without calling
                // eaoModel.
                if (string.IsNullOrWhiteSpace(ParentSiteId))
                {
                    return false;
                }

                // ParentSiteId and ParentSiteBuildingId are not cleared here after the removal.
                await eaoModel.Buildings.RemoveSite(context, ParentSiteId).ConfigureAwait(false);

                return true;
            }
            catch (Exception exc)
            {
                context.LogCritical($"Apply Documement settings Exception: {exc.Message}");
                return false;
            }
        }

    }

}
