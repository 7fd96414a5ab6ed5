using MibeRio.EaoRevit.Common;
using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.EaoRevit.EaoModel;
using MibeRio.EaoRevit.XML;
using MibeRio.LDBIM.Import;
using MibeRio.LDBIM.Import.Common.Async;
using MivoLia;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using DB = Autodesk.Revit.DB;
using FloorLevel = MibeRio.EaoRevit.Common.XML.FloorLevel;
using Requirements = MivoLia.Requirements;

namespace MibeRio.EaoRevit.XML
{
    [Serializable]
    public sealed class EaoElevatorGroupModel : IEquatable<EaoElevatorGroupModel>, IValidatableObject
    {
        [System.Xml.Serialization.XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public bool? Updated { get; set; } = false;

        public EaoElevatorGroupModel()
        {
        }
        /// <summary>
        /// Gets or Sets ElevatorGroupId
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public string? ElevatorGroupId { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public string? ParentSiteBuilding { get; set; }
        public string Title { get; set; }
        public double? X0 { get; set; }
        public double? Y0 { get; set; }
        public double? Alpha { get; set; }
        public string SupplierId { get; set; }
        public string StandardUsed { get; set; }
        public double? SeparatorBeamDX { get; set; }
        public double? SeparatorBeamDZ { get; set; }
        /// <summary>
        /// Gets or Sets EaoUnits
        /// </summary>
        public EaoElevatorUnit[] EaoUnits { get; set; }
        /// <summary>
        /// Gets or Sets Settings
        /// </summary>
        [DataMember(Name = "settings")]
        public EAElevatorGroupSettings Settings { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ElevatorGroup {\n");
            sb.Append("  ParentSiteBuilding: ").Append(ParentSiteBuilding).Append("\n");
            sb.Append("  ElevatorGroupId: ").Append(ElevatorGroupId).Append("\n");
            sb.Append("  Title: ").Append(Title).Append("\n");
            sb.Append("  X0: ").Append(X0).Append("\n");
            sb.Append("  Y0: ").Append(Y0).Append("\n");
            sb.Append("  Alpha: ").Append(Alpha).Append("\n");
            sb.Append("  SupplierId: ").Append(SupplierId).Append("\n");
            sb.Append("  StandardUsed: ").Append(StandardUsed).Append("\n");
            sb.Append("  SeparatorBeamDX: ").Append(SeparatorBeamDX).Append("\n");
            sb.Append("  SeparatorBeamDZ: ").Append(SeparatorBeamDZ).Append("\n");
            sb.Append("  EaoUnits: ").Append(this.EaoUnits).Append("\n");
            sb.Append("  Settings: ").Append(this.Settings).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        public string ToXmlString()
        {
            try
            {
                string toret = "";

                using (MemoryStream ms = new MemoryStream())
                {

                    HelperXml<EaoElevatorGroupModel>.Write(this, ms);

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
            return Equals(obj as EaoElevatorGroupModel);
        }

        /// <summary>
        /// Returns true if ElevatorGroup instances are equal
        /// </summary>
        /// <param name="input">Instance of ElevatorGroup to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EaoElevatorGroupModel input)
        {
            if (input == null)
                return false;

            // EaoUnits are compared element by element, while Settings uses its own Equals. The
            // ids, which are excluded from serialization, also take part in equality.
            return
                (
                    this.ElevatorGroupId == input.ElevatorGroupId ||
                    (this.ElevatorGroupId != null &&
                    this.ElevatorGroupId.Equals(input.ElevatorGroupId))
                ) &&
                (
                    this.ParentSiteBuilding == input.ParentSiteBuilding ||
                    (this.ParentSiteBuilding != null &&
                    this.ParentSiteBuilding.Equals(input.ParentSiteBuilding))
                ) &&
                (
                    this.Title == input.Title ||
                    (this.Title != null &&
                    this.Title.Equals(input.Title))
                ) &&
                (
                    this.X0 == input.X0 ||
                    (this.X0 != null &&
                    this.X0.Equals(input.X0))
                ) &&
                (
                    this.Y0 == input.Y0 ||
                    (this.Y0 != null &&
                    this.Y0.Equals(input.Y0))
                ) &&
                (
                    this.Alpha == input.Alpha ||
                    (this.Alpha != null &&
                    this.Alpha.Equals(input.Alpha))
                ) &&
                (
                    this.SupplierId == input.SupplierId ||
                    (this.SupplierId != null &&
                    this.SupplierId.Equals(input.SupplierId))
                ) &&
                (
                    this.StandardUsed == input.StandardUsed ||
                    (this.StandardUsed != null &&
                    this.StandardUsed.Equals(input.StandardUsed))
                ) &&
                (
                    this.SeparatorBeamDX == input.SeparatorBeamDX ||
                    (this.SeparatorBeamDX != null &&
                    this.SeparatorBeamDX.Equals(input.SeparatorBeamDX))
                ) &&
                (
                    this.SeparatorBeamDZ == input.SeparatorBeamDZ ||
                    (this.SeparatorBeamDZ != null &&
                    this.SeparatorBeamDZ.Equals(input.SeparatorBeamDZ))
                ) &&
                (
                    this.EaoUnits == input.EaoUnits ||
                    (this.EaoUnits != null && input.EaoUnits != null &&
                    this.EaoUnits.SequenceEqual(input.EaoUnits))
                ) &&
                (
                    this.Settings == input.Settings ||
                    (this.Settings != null &&
                    this.Settings.Equals(input.Settings))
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
                // EaoUnits adds the array's reference hash, so equal arrays held in different
                // instances can hash differently.
                int hashCode = 141;
                if (this.ElevatorGroupId != null)
                    hashCode = (hashCode * 59) + this.ElevatorGroupId.GetHashCode();
                if (this.ParentSiteBuilding != null)
                    hashCode = (hashCode * 59) + this.ParentSiteBuilding.GetHashCode();
                if (this.Title != null)
                    hashCode = (hashCode * 59) + this.Title.GetHashCode();
                if (this.X0 != null)
                    hashCode = (hashCode * 59) + this.X0.GetHashCode();
                if (this.Y0 != null)
                    hashCode = (hashCode * 59) + this.Y0.GetHashCode();
                if (this.Alpha != null)
                    hashCode = (hashCode * 59) + this.Alpha.GetHashCode();
                if (this.SupplierId != null)
                    hashCode = (hashCode * 59) + this.SupplierId.GetHashCode();
                if (this.StandardUsed != null)
                    hashCode = (hashCode * 59) + this.StandardUsed.GetHashCode();
                if (this.SeparatorBeamDX != null)
                    hashCode = (hashCode * 59) + this.SeparatorBeamDX.GetHashCode();
                if (this.SeparatorBeamDZ != null)
                    hashCode = (hashCode * 59) + this.SeparatorBeamDZ.GetHashCode();
                if (this.EaoUnits != null)
                    hashCode = (hashCode * 59) + this.EaoUnits.GetHashCode();
                if (this.Settings != null)
                    hashCode = (hashCode * 59) + this.Settings.GetHashCode();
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
            yield break;
        }

        public Task SaveToAsync(AsyncContext asyncContext, DB.Element element)
        {
            return EaoElevatorGroupModel.SaveToElementAsync(asyncContext, element, this);
        }

        public void UpdateFloorsByBimFloors(List<FloorLevel> revitFloors)
        {
            if (EaoUnits == null || revitFloors == null) return;
            for (int i = 0; i < EaoUnits.Length; i++)
            {
                Requirements requirements = EaoUnits[i].Requirements;
                if (requirements != null)
                {
                    for (int i2 = 0; i2 < requirements.Count; i2++)
                    {
                        MivoLia.DutyFilterBase dutyFilterBase = requirements[i2];
                        FloorLevelsDutyFilter filter1 = dutyFilterBase as FloorLevelsDutyFilter;
                        if (filter1 != null)
                        {
                            UpdateFloorsByBimFloors(revitFloors, filter1);
                            requirements[i2] = filter1;
                            break;
                        }
                    }
                }
            }
        }

        public static EaoElevatorGroupModel ConvertFrom(string elevatorGroupId, EAElevatorGroupCreateModel eaoElevatorGroup)
        {
            EaoElevatorGroupModel elevatorGroupModel = new EaoElevatorGroupModel()
            {
                ElevatorGroupId = elevatorGroupId,
                ParentSiteBuilding = eaoElevatorGroup.ParentSiteBuilding,
                Alpha = eaoElevatorGroup.Alpha,
                SeparatorBeamDX = eaoElevatorGroup.SeparatorBeamDX,
                SeparatorBeamDZ = eaoElevatorGroup.SeparatorBeamDZ,
                Settings = eaoElevatorGroup.Settings,
                StandardUsed = eaoElevatorGroup.StandardUsed,
                SupplierId = eaoElevatorGroup.SupplierId,
                Title = eaoElevatorGroup.Title,
                X0 = eaoElevatorGroup.X0,
                Y0 = eaoElevatorGroup.Y0,
                Updated = true
            };

            List<EaoElevatorUnit> eaoUnits = new List<EaoElevatorUnit>();
            if (eaoElevatorGroup.Requirements != null && eaoElevatorGroup.Requirements.Length > 0)
            {
                foreach (Requirements requirement in eaoElevatorGroup.Requirements)
                {
                    eaoUnits.Add(new EaoElevatorUnit()
                    {
                        Requirements = requirement
                    });
                }
            }

            elevatorGroupModel.EaoUnits = eaoUnits.ToArray();

            return elevatorGroupModel;
        }

        public static EaoElevatorGroupModel ConvertFrom(EAElevatorGroupModel eaoElevatorGroup)
        {
            EaoElevatorGroupModel elevatorGroupModel = new EaoElevatorGroupModel()
            {
                ElevatorGroupId = eaoElevatorGroup.ElevatorGroupId,
                ParentSiteBuilding = eaoElevatorGroup.ParentSiteBuilding,
                Alpha = eaoElevatorGroup.Alpha,
                SeparatorBeamDX = eaoElevatorGroup.SeparatorBeamDX,
                SeparatorBeamDZ = eaoElevatorGroup.SeparatorBeamDZ,
                Settings = eaoElevatorGroup.Settings,
                StandardUsed = eaoElevatorGroup.StandardUsedId,
                SupplierId = eaoElevatorGroup.SupplierId,
                Title = eaoElevatorGroup.Title,
                X0 = eaoElevatorGroup.X0,
                Y0 = eaoElevatorGroup.Y0,
                Updated = true
            };

            return elevatorGroupModel;
        }

        public static async Task<EaoElevatorGroupModel?> ReadFromAsync(AsyncContext asyncContext, DB.FamilyInstance familyInstance)
        {
            return await GetFromFamilyAsync(asyncContext, familyInstance);
        }

        public static async Task<EaoElevatorGroupModel?> GetFromFamilyAsync(AsyncContext asyncContext, DB.FamilyInstance familyInstance)
        {
            try
            {
                string content = await ExtensibleStorage.ReadFromExtensibleStorageAsync(asyncContext, familyInstance);
                if (string.IsNullOrEmpty(content))
                {
                    // Second attempt with FamilySymbol
                    content = await ExtensibleStorage.ReadFromExtensibleStorageAsync(asyncContext, familyInstance.Symbol);
                }
                if (string.IsNullOrEmpty(content))
                {
                    // Third attempt with Family
                    content = await ExtensibleStorage.ReadFromExtensibleStorageAsync(asyncContext, familyInstance.Symbol.Family);
                }
                if (string.IsNullOrEmpty(content))
                {
                    // Fourth attempt with the Family that is updated in the Family Document
                    // https://forums.autodesk.com/t5/revit-api-forum/read-update-schema-on-a-family-in-a-project/m-p/6303398
                    await BimRevitContext.SwitchToAsync();
                    DB.Family family = familyInstance.Symbol.Family;
                    DB.Document revitDocument = family.Document;
                    if (!revitDocument.IsReadOnly)
                    {
                        DB.Document familyDocument = revitDocument.EditFamily(family);

                        content = await ExtensibleStorage.ReadFromExtensibleStorageAsync(asyncContext, familyDocument.OwnerFamily);
                        familyDocument.Close(false);
                    }
                }

                if (string.IsNullOrEmpty(content))
                {
                    return null;
                }

                // The same decoded bytes are read twice: once as text, and once through the XML
                // reader, which builds the object.
                string elevatorGroupModelString = "";
                byte[] contentArray = Convert.FromBase64String(content);
                using (MemoryStream ms = new MemoryStream(contentArray))
                {
                    using (StreamReader reader = new StreamReader(ms))
                    {
                        elevatorGroupModelString = await reader.ReadToEndAsync();
                    }
                }
                EaoElevatorGroupModel? elevatorGroupModel;
                using (MemoryStream ms = new MemoryStream(contentArray))
                {
                    elevatorGroupModel = HelperXml<EaoElevatorGroupModel>.XmlRead(ms, "");
                }

                // Null is returned when both the text and the parsed object are empty. If the text
                // is present but parsing failed, the null model still comes back from the next
                // line.
                if (string.IsNullOrEmpty(elevatorGroupModelString) && elevatorGroupModel == null)
                {
                    return null;
                }
                return elevatorGroupModel;
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Writes stream to base64 encoded string
        /// Can be used to save Eao Elevator Group in Revit DB.Element
        /// </summary>
        public static Task SaveToElementAsync(AsyncContext asyncContext, DB.Element element, EaoElevatorGroupModel elevator)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                HelperXml<EaoElevatorGroupModel>.Write(elevator, ms);
                string base64 = Convert.ToBase64String(ms.ToArray());
                return ExtensibleStorage.WriteToExtensibleStorageAsync(asyncContext, element, base64);
            }
        }

        private static void UpdateFloorsByBimFloors(List<FloorLevel> revitFloors, FloorLevelsDutyFilter floorFilter)
        {
            // With no levels there is nothing to match, so the floors stay as they are.
            if (floorFilter.FloorLevels == null || revitFloors.Count == 0) return;

            bool floorsRemoved = false;
            // Removing from a list while enumerating it with foreach throws. So each removal
            // breaks out of the loop, and the scan restarts until a full pass removes nothing.
            do
            {
                floorsRemoved = false;
                foreach (FloorLevelModel floor in floorFilter.FloorLevels)
                {
                    FloorLevel floorLevel = revitFloors.Find(a => a.Id.Equals(floor.Id));
                    if (floorLevel == null)
                    {
                        floorFilter.FloorLevels.Remove(floor);
                        floorsRemoved = true;
                        break;
                    }
                    else
                    {
                        floor.Id = floorLevel.Id;
                    }
                }
            } while (floorsRemoved);

            foreach (FloorLevel floorLevel in revitFloors)
            {
                FloorLevelModel floor = floorFilter.FloorLevels.Find(a => a.Id.Equals(floorLevel.Id));
                if (floor == null)
                {
                    floor = new FloorLevelModel()
                    {
                        Id = floorLevel.Id
                    };
                    floor.Flags = new List<int> { 1 };
                    floorFilter.FloorLevels.Add(floor);
                }
                // Level elevation is in feet; Z_POT holds rounded millimetres as returned by
                // ConvertHelper.
                floor.Z_POT = ConvertHelper.RevitToMMRounded(floorLevel.ElevationInFeet);
                floor.DESC = floorLevel.Name;
            }

            // Sorting must come before the next two lines, which read the first and last entries
            // as the bottom and top floors.
            OrderByPotZ(floorFilter.FloorLevels);

            // This needs at least one floor; the loop above added one for each of the revitFloors.
            floorFilter.BottomFloorLevelId = floorFilter.FloorLevels[0].Id;
            floorFilter.TopFloorLevelId = floorFilter.FloorLevels[floorFilter.FloorLevels.Count - 1].Id;
        }

        private static void OrderByPotZ(List<FloorLevelModel> floorLevels)
        {
            List<FloorLevelModel> ordered = floorLevels.AsQueryable().OrderBy(floor => floor.Z_POT).ToList();
            // The sorted copy is taken before clearing, because clearing the list empties the
            // source of the query.
            floorLevels.Clear();

            foreach (FloorLevelModel floor in ordered)
                floorLevels.Add(floor);

            int idx = 0;
            foreach (FloorLevelModel floor in floorLevels)
                floor.IX = idx++;

            int j = 0;
            foreach (FloorLevelModel floor in floorLevels)
            {
                if (j + 1 < floorLevels.Count)
                {
                    floor.DZ = floorLevels[j + 1].Z_POT - floor.Z_POT;
                }
                else
                {
                    // The top floor has no floor above it, so its gap is 0.
                    floor.DZ = 0.0;
                }
                j++;
            }
        }
    }
}
