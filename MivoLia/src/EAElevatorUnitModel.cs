/*
 * Describes one elevator unit as a flat set of nullable properties that start out null and are
 * filled either by deserialization through the parameterless constructor or by callers through
 * public setters. The data contract attributes decide which properties take part in serialization.
 * ToString, Equals and GetHashCode each visit every property, all in the same declaration order.
 * Equals and GetHashCode are kept in step so that equal instances produce equal hashes, which any
 * dictionary or hash set holding these objects relies on. ToJson emits only the contract members,
 * and validation through IValidatableObject yields no results.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using MivoLia.Models;
using MivoLia.Global;

namespace MivoLia
{ 
    /// <summary>
    /// Marking the class as a data contract makes serialization opt-in. DataContractSerializer
    /// writes only the members carrying DataMember, and Json.NET follows the same rule when it
    /// finds this attribute. Of the 55 properties below, 32 are contract members under their
    /// camelCase names. The other 23, from StatusFlag through ShaftDoor2Width, are left out of any
    /// serialized form. They still count in ToString, Equals and GetHashCode. A value set only on
    /// one of those 23 properties is therefore lost after a serialize and deserialize round trip.
    /// </summary>
    [DataContract]
    public class EAElevatorUnitModel : IEquatable<EAElevatorUnitModel>, IValidatableObject
    {
        /// <summary>
        /// Used for deserialization.
        /// </summary>
        public EAElevatorUnitModel()
        {
        }
        
        /// <summary>
        /// Gets or Sets ElevatorUnitId
        /// </summary>
        [DataMember(Name="elevatorUnitId")]
        public string ElevatorUnitId { get; set; }

        /// <summary>
        /// Gets or Sets CarDepth
        /// </summary>
        [DataMember(Name="carDepth")]
        public double? CarDepth { get; set; }

        /// <summary>
        /// Gets or Sets CarWidth
        /// </summary>
        [DataMember(Name="carWidth")]
        public double? CarWidth { get; set; }

        /// <summary>
        /// Gets or Sets CarHeight
        /// </summary>
        [DataMember(Name="carHeight")]
        public double? CarHeight { get; set; }

        /// <summary>
        /// Gets or Sets Payload
        /// </summary>
        [DataMember(Name="payload")]
        public double? Payload { get; set; }

        /// <summary>
        /// Gets or Sets Speed
        /// </summary>
        [DataMember(Name="speed")]
        public double? Speed { get; set; }

        /// <summary>
        /// Gets or Sets Sx
        /// </summary>
        [DataMember(Name="sx")]
        public double? Sx { get; set; }

        /// <summary>
        /// Gets or Sets TravelHeight
        /// </summary>
        [DataMember(Name="travelHeight")]
        public double? TravelHeight { get; set; }

        /// <summary>
        /// Gets or Sets TravelMax
        /// </summary>
        [DataMember(Name="travelMax")]
        public double? TravelMax { get; set; }

        /// <summary>
        /// Gets or Sets Floors
        /// </summary>
        [DataMember(Name="floors")]
        public double? Floors { get; set; }

        /// <summary>
        /// Gets or Sets CounterweightSide
        /// </summary>
        [DataMember(Name="counterweightSide")]
        public string CounterweightSide { get; set; }

        /// <summary>
        /// Gets or Sets MrDepth
        /// </summary>
        [DataMember(Name="mrDepth")]
        public double? MrDepth { get; set; }

        /// <summary>
        /// Gets or Sets MrWidth
        /// </summary>
        [DataMember(Name="mrWidth")]
        public double? MrWidth { get; set; }

        /// <summary>
        /// Gets or Sets MrHeight
        /// </summary>
        [DataMember(Name="mrHeight")]
        public double? MrHeight { get; set; }

        /// <summary>
        /// Gets or Sets MrLocation
        /// </summary>
        [DataMember(Name="mrLocation")]
        public string MrLocation { get; set; }

        /// <summary>
        /// Gets or Sets Head
        /// </summary>
        [DataMember(Name="head")]
        public double? Head { get; set; }

        /// <summary>
        /// Gets or Sets Pit
        /// </summary>
        [DataMember(Name="pit")]
        public double? Pit { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDepth
        /// </summary>
        [DataMember(Name="shaftDepth")]
        public double? ShaftDepth { get; set; }

        /// <summary>
        /// Gets or Sets ShaftWidth
        /// </summary>
        [DataMember(Name="shaftWidth")]
        public double? ShaftWidth { get; set; }

        /// <summary>
        /// Gets or Sets ShaftHeight
        /// </summary>
        [DataMember(Name="shaftHeight")]
        public double? ShaftHeight { get; set; }

        /// <summary>
        /// Gets or Sets SysType
        /// </summary>
        [DataMember(Name="sysType")]
        public string SysType { get; set; }

        /// <summary>
        /// Gets or Sets SysHyType
        /// </summary>
        [DataMember(Name="sysHyType")]
        public string SysHyType { get; set; }

        /// <summary>
        /// Gets or Sets Passengers
        /// </summary>
        [DataMember(Name="passengers")]
        public double? Passengers { get; set; }

        /// <summary>
        /// Gets or Sets Services
        /// </summary>
        [DataMember(Name="services")]
        public double? Services { get; set; }

        /// <summary>
        /// Gets or Sets MrLess
        /// </summary>
        [DataMember(Name="mrLess")]
        public bool? MrLess { get; set; }

        /// <summary>
        /// Gets or Sets Requirements
        /// </summary>
        [DataMember(Name="requirements")]
        public Requirements Requirements { get; set; }

        /// <summary>
        /// Gets or Sets UsedUserFilters
        /// </summary>
        [DataMember(Name="usedUserFilters")]
        public UserFiltersModel UsedUserFilters { get; set; }

        /// <summary>
        /// Gets or Sets AllPossibleRecords
        /// </summary>
        [DataMember(Name="allPossibleRecords")]
        public long? AllPossibleRecords { get; set; }

        /// <summary>
        /// Gets or Sets FilteredPossibleRecords
        /// </summary>
        [DataMember(Name="filteredPossibleRecords")]
        public long? FilteredPossibleRecords { get; set; }

        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        [DataMember(Name="title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or Sets ParentElevatorGroupId
        /// </summary>
        [DataMember(Name="parentElevatorGroupId")]
        public string ParentElevatorGroupId { get; set; }

        /// <summary>
        /// Gets or Sets StatusFlag
        /// </summary>
        public string StatusFlag { get; set; }

        /// <summary>
        /// Gets or Sets DoorWidth
        /// </summary>
        public decimal? DoorWidth { get; set; }

        /// <summary>
        /// Gets or Sets DoorHeight
        /// </summary>
        public decimal? DoorHeight { get; set; }

        /// <summary>
        /// Gets or Sets ReducesHead
        /// </summary>
        public bool? ReducesHead { get; set; }

        /// <summary>
        /// Gets or Sets ReducedPit
        /// </summary>
        public bool? ReducedPit { get; set; }

        /// <summary>
        /// Gets or Sets WideCar
        /// </summary>
        public bool? WideCar { get; set; }

        /// <summary>
        /// Gets or Sets Bed
        /// </summary>
        public bool? Bed { get; set; }

        /// <summary>
        /// Gets or Sets WheelChair
        /// </summary>
        public bool? WheelChair { get; set; }

        /// <summary>
        /// Gets or Sets ContractTitle
        /// </summary>
        public string ContractTitle { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorSupplierModelTitle
        /// </summary>
        public string ElevatorSupplierModelTitle { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorSupplierModelId
        /// </summary>
        public string ElevatorSupplierModelId { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor1Width
        /// </summary>
        public decimal? ShaftDoor1Width { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor1InNiche
        /// </summary>
        public bool? ShaftDoor1InNiche { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor1Panels
        /// </summary>
        public int? ShaftDoor1Panels { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor1Type
        /// </summary>
        public int? ShaftDoor1Type { get; set; }

        /// <summary>
        /// Gets or Sets LD3TemplateTitle
        /// </summary>
        public string LD3TemplateTitle { get; set; }

        /// <summary>
        /// Gets or Sets RevisionTitle
        /// </summary>
        public string RevisionTitle { get; set; }

        /// <summary>
        /// Gets or Sets RevisionZipTitle
        /// </summary>
        public string RevisionZipTitle { get; set; }

        /// <summary>
        /// Gets or Sets SelectedLD3TemplateId
        /// </summary>
        public string SelectedLD3TemplateId { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor2Panels
        /// </summary>
        public int? ShaftDoor2Panels { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor2Type
        /// </summary>
        public int? ShaftDoor2Type { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor2InNiche
        /// </summary>
        public bool? ShaftDoor2InNiche { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor2Width
        /// </summary>
        public decimal? ShaftDoor2Width { get; set; }

        /// <summary>
        /// Gets or Sets Settings
        /// </summary>
        [DataMember(Name="settings")]
        public MivoLia.Models.EAElevatorUnitSettings Settings { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a multi-line, human-readable dump of every property, including the 23 that
            // are not contract members. Because of that it can show more than ToJson does, and it
            // is intended for logging and debugging rather than parsing.
            StringBuilder sb = new StringBuilder();
            // The header and the closing brace wrap one line per property. Each property line is
            // indented by two spaces and ends with a bare "\n" rather than Environment.NewLine, so
            // the output looks the same on every platform.
            sb.Append("class EAElevatorUnitModel {\n");
            // Appending a null string or a null nullable value adds nothing. An unset property
            // therefore shows as its label followed by an empty value, for example "
            // ElevatorUnitId: ", and is not printed as "null".
            sb.Append("  ElevatorUnitId: ").Append(ElevatorUnitId).Append("\n");
            // A non-null double is formatted with the current culture. A CarDepth of 2.5 prints as
            // "2.5" under an English culture but as "2,5" under a culture that uses a decimal
            // comma, so this text is not a stable, machine-readable format.
            sb.Append("  CarDepth: ").Append(CarDepth).Append("\n");
            sb.Append("  CarWidth: ").Append(CarWidth).Append("\n");
            sb.Append("  CarHeight: ").Append(CarHeight).Append("\n");
            sb.Append("  Payload: ").Append(Payload).Append("\n");
            sb.Append("  Speed: ").Append(Speed).Append("\n");
            sb.Append("  Sx: ").Append(Sx).Append("\n");
            sb.Append("  TravelHeight: ").Append(TravelHeight).Append("\n");
            sb.Append("  TravelMax: ").Append(TravelMax).Append("\n");
            sb.Append("  Floors: ").Append(Floors).Append("\n");
            sb.Append("  CounterweightSide: ").Append(CounterweightSide).Append("\n");
            sb.Append("  MrDepth: ").Append(MrDepth).Append("\n");
            sb.Append("  MrWidth: ").Append(MrWidth).Append("\n");
            sb.Append("  MrHeight: ").Append(MrHeight).Append("\n");
            sb.Append("  MrLocation: ").Append(MrLocation).Append("\n");
            sb.Append("  Head: ").Append(Head).Append("\n");
            sb.Append("  Pit: ").Append(Pit).Append("\n");
            sb.Append("  ShaftDepth: ").Append(ShaftDepth).Append("\n");
            sb.Append("  ShaftWidth: ").Append(ShaftWidth).Append("\n");
            sb.Append("  ShaftHeight: ").Append(ShaftHeight).Append("\n");
            sb.Append("  SysType: ").Append(SysType).Append("\n");
            sb.Append("  SysHyType: ").Append(SysHyType).Append("\n");
            sb.Append("  Passengers: ").Append(Passengers).Append("\n");
            sb.Append("  Services: ").Append(Services).Append("\n");
            // Nullable booleans print as "True" or "False" when set and as nothing when null. A
            // reader of the output cannot tell false from unset unless the value is actually
            // present.
            sb.Append("  MrLess: ").Append(MrLess).Append("\n");
            // Requirements and UsedUserFilters are appended through their own ToString. Whatever
            // those types return is inserted as-is after the label, so a type without its own
            // override shows only its type name here.
            sb.Append("  Requirements: ").Append(Requirements).Append("\n");
            sb.Append("  UsedUserFilters: ").Append(UsedUserFilters).Append("\n");
            // The record counts are long values and print as plain integers, such as "1200", with
            // no grouping separators.
            sb.Append("  AllPossibleRecords: ").Append(AllPossibleRecords).Append("\n");
            sb.Append("  FilteredPossibleRecords: ").Append(FilteredPossibleRecords).Append("\n");
            sb.Append("  Title: ").Append(Title).Append("\n");
            sb.Append("  ParentElevatorGroupId: ").Append(ParentElevatorGroupId).Append("\n");
            // From this line down to ShaftDoor2Width the properties have no DataMember attribute.
            // They appear in this dump but never in ToJson output, which is worth remembering when
            // the two outputs are compared.
            sb.Append("  StatusFlag: ").Append(StatusFlag).Append("\n");
            // Decimal door sizes keep the scale they were given. A width stored as 900.0m prints
            // "900.0" while 900.00m prints "900.00", even though Equals treats those two values as
            // equal.
            sb.Append("  DoorWidth: ").Append(DoorWidth).Append("\n");
            sb.Append("  DoorHeight: ").Append(DoorHeight).Append("\n");
            sb.Append("  ReducesHead: ").Append(ReducesHead).Append("\n");
            sb.Append("  ReducedPit: ").Append(ReducedPit).Append("\n");
            sb.Append("  WideCar: ").Append(WideCar).Append("\n");
            sb.Append("  Bed: ").Append(Bed).Append("\n");
            sb.Append("  WheelChair: ").Append(WheelChair).Append("\n");
            sb.Append("  ContractTitle: ").Append(ContractTitle).Append("\n");
            sb.Append("  ElevatorSupplierModelTitle: ").Append(ElevatorSupplierModelTitle).Append("\n");
            sb.Append("  ElevatorSupplierModelId: ").Append(ElevatorSupplierModelId).Append("\n");
            sb.Append("  ShaftDoor1Width: ").Append(ShaftDoor1Width).Append("\n");
            sb.Append("  ShaftDoor1InNiche: ").Append(ShaftDoor1InNiche).Append("\n");
            sb.Append("  ShaftDoor1Panels: ").Append(ShaftDoor1Panels).Append("\n");
            sb.Append("  ShaftDoor1Type: ").Append(ShaftDoor1Type).Append("\n");
            sb.Append("  LD3TemplateTitle: ").Append(LD3TemplateTitle).Append("\n");
            sb.Append("  RevisionTitle: ").Append(RevisionTitle).Append("\n");
            sb.Append("  RevisionZipTitle: ").Append(RevisionZipTitle).Append("\n");
            sb.Append("  SelectedLD3TemplateId: ").Append(SelectedLD3TemplateId).Append("\n");
            sb.Append("  ShaftDoor2Panels: ").Append(ShaftDoor2Panels).Append("\n");
            sb.Append("  ShaftDoor2Type: ").Append(ShaftDoor2Type).Append("\n");
            sb.Append("  ShaftDoor2InNiche: ").Append(ShaftDoor2InNiche).Append("\n");
            sb.Append("  ShaftDoor2Width: ").Append(ShaftDoor2Width).Append("\n");
            // Settings is printed last, using its own ToString. If that returns several lines,
            // they are inserted without the two-space indent the other lines have.
            sb.Append("  Settings: ").Append(Settings).Append("\n");
            sb.Append("}\n");
            // The returned text always ends with the closing brace and a trailing "\n".
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serializes with Json.NET and indented formatting. Because the class is a data
            // contract, only the 32 DataMember properties are written, under their declared names
            // such as "carDepth". Under Json.NET's default settings an unset contract member is
            // still written, with a null value. The method is virtual, so a derived model can
            // replace the output entirely.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as-cast turns a null argument or an object of any unrelated type into null,
            // which the typed overload then rejects. An instance of a derived class still passes
            // the cast and is compared using only the members declared here.
            return this.Equals(input as EAElevatorUnitModel);
        }

        /// <summary>
        /// Returns true if EAElevatorUnitModel instances are equal
        /// </summary>
        /// <param name="input">Instance of EAElevatorUnitModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EAElevatorUnitModel input)
        {
            // A null argument is never equal to this instance, which already exists. This also
            // protects every input.Property access below from a null reference.
            if (input == null)
                return false;

            // The properties are compared one at a time in declaration order, and the && chain
            // stops at the first mismatch. For each value property, the == test covers both sides
            // being null or equal values. The Equals fallback only adds the case where == fails
            // but Equals succeeds, such as two NaN doubles: NaN == NaN is false, yet double.Equals
            // treats NaN as equal to itself, so two units with Speed = NaN compare equal. Strings
            // compare ordinally and case-sensitively. Requirements needs both sides non-null with
            // equal entries in the same order. UsedUserFilters and Settings defer to their own
            // Equals.
            return 
                (
                    this.ElevatorUnitId == input.ElevatorUnitId ||
                    (this.ElevatorUnitId != null &&
                    this.ElevatorUnitId.Equals(input.ElevatorUnitId))
                ) && 
                (
                    this.CarDepth == input.CarDepth ||
                    (this.CarDepth != null &&
                    this.CarDepth.Equals(input.CarDepth))
                ) && 
                (
                    this.CarWidth == input.CarWidth ||
                    (this.CarWidth != null &&
                    this.CarWidth.Equals(input.CarWidth))
                ) && 
                (
                    this.CarHeight == input.CarHeight ||
                    (this.CarHeight != null &&
                    this.CarHeight.Equals(input.CarHeight))
                ) && 
                (
                    this.Payload == input.Payload ||
                    (this.Payload != null &&
                    this.Payload.Equals(input.Payload))
                ) && 
                (
                    this.Speed == input.Speed ||
                    (this.Speed != null &&
                    this.Speed.Equals(input.Speed))
                ) && 
                (
                    this.Sx == input.Sx ||
                    (this.Sx != null &&
                    this.Sx.Equals(input.Sx))
                ) && 
                (
                    this.TravelHeight == input.TravelHeight ||
                    (this.TravelHeight != null &&
                    this.TravelHeight.Equals(input.TravelHeight))
                ) && 
                (
                    this.TravelMax == input.TravelMax ||
                    (this.TravelMax != null &&
                    this.TravelMax.Equals(input.TravelMax))
                ) && 
                (
                    this.Floors == input.Floors ||
                    (this.Floors != null &&
                    this.Floors.Equals(input.Floors))
                ) && 
                (
                    this.CounterweightSide == input.CounterweightSide ||
                    (this.CounterweightSide != null &&
                    this.CounterweightSide.Equals(input.CounterweightSide))
                ) && 
                (
                    this.MrDepth == input.MrDepth ||
                    (this.MrDepth != null &&
                    this.MrDepth.Equals(input.MrDepth))
                ) && 
                (
                    this.MrWidth == input.MrWidth ||
                    (this.MrWidth != null &&
                    this.MrWidth.Equals(input.MrWidth))
                ) && 
                (
                    this.MrHeight == input.MrHeight ||
                    (this.MrHeight != null &&
                    this.MrHeight.Equals(input.MrHeight))
                ) && 
                (
                    this.MrLocation == input.MrLocation ||
                    (this.MrLocation != null &&
                    this.MrLocation.Equals(input.MrLocation))
                ) && 
                (
                    this.Head == input.Head ||
                    (this.Head != null &&
                    this.Head.Equals(input.Head))
                ) && 
                (
                    this.Pit == input.Pit ||
                    (this.Pit != null &&
                    this.Pit.Equals(input.Pit))
                ) && 
                (
                    this.ShaftDepth == input.ShaftDepth ||
                    (this.ShaftDepth != null &&
                    this.ShaftDepth.Equals(input.ShaftDepth))
                ) && 
                (
                    this.ShaftWidth == input.ShaftWidth ||
                    (this.ShaftWidth != null &&
                    this.ShaftWidth.Equals(input.ShaftWidth))
                ) && 
                (
                    this.ShaftHeight == input.ShaftHeight ||
                    (this.ShaftHeight != null &&
                    this.ShaftHeight.Equals(input.ShaftHeight))
                ) && 
                (
                    this.SysType == input.SysType ||
                    (this.SysType != null &&
                    this.SysType.Equals(input.SysType))
                ) && 
                (
                    this.SysHyType == input.SysHyType ||
                    (this.SysHyType != null &&
                    this.SysHyType.Equals(input.SysHyType))
                ) && 
                (
                    this.Passengers == input.Passengers ||
                    (this.Passengers != null &&
                    this.Passengers.Equals(input.Passengers))
                ) && 
                (
                    this.Services == input.Services ||
                    (this.Services != null &&
                    this.Services.Equals(input.Services))
                ) && 
                (
                    this.MrLess == input.MrLess ||
                    (this.MrLess != null &&
                    this.MrLess.Equals(input.MrLess))
                ) && 
                (
                    this.Requirements == input.Requirements ||
                    this.Requirements != null &&
                    input.Requirements != null &&
                    this.Requirements.SequenceEqual(input.Requirements)
                ) && 
                (
                    this.UsedUserFilters == input.UsedUserFilters ||
                    (this.UsedUserFilters != null &&
                    this.UsedUserFilters.Equals(input.UsedUserFilters))
                ) && 
                (
                    this.AllPossibleRecords == input.AllPossibleRecords ||
                    (this.AllPossibleRecords != null &&
                    this.AllPossibleRecords.Equals(input.AllPossibleRecords))
                ) && 
                (
                    this.FilteredPossibleRecords == input.FilteredPossibleRecords ||
                    (this.FilteredPossibleRecords != null &&
                    this.FilteredPossibleRecords.Equals(input.FilteredPossibleRecords))
                ) && 
                (
                    this.Title == input.Title ||
                    (this.Title != null &&
                    this.Title.Equals(input.Title))
                ) && 
                (
                    this.ParentElevatorGroupId == input.ParentElevatorGroupId ||
                    (this.ParentElevatorGroupId != null &&
                    this.ParentElevatorGroupId.Equals(input.ParentElevatorGroupId))
                ) && 
                (
                    this.StatusFlag == input.StatusFlag ||
                    (this.StatusFlag != null &&
                    this.StatusFlag.Equals(input.StatusFlag))
                ) && 
                (
                    this.DoorWidth == input.DoorWidth ||
                    (this.DoorWidth != null &&
                    this.DoorWidth.Equals(input.DoorWidth))
                ) && 
                (
                    this.DoorHeight == input.DoorHeight ||
                    (this.DoorHeight != null &&
                    this.DoorHeight.Equals(input.DoorHeight))
                ) && 
                (
                    this.ReducesHead == input.ReducesHead ||
                    (this.ReducesHead != null &&
                    this.ReducesHead.Equals(input.ReducesHead))
                ) && 
                (
                    this.ReducedPit == input.ReducedPit ||
                    (this.ReducedPit != null &&
                    this.ReducedPit.Equals(input.ReducedPit))
                ) && 
                (
                    this.WideCar == input.WideCar ||
                    (this.WideCar != null &&
                    this.WideCar.Equals(input.WideCar))
                ) && 
                (
                    this.Bed == input.Bed ||
                    (this.Bed != null &&
                    this.Bed.Equals(input.Bed))
                ) && 
                (
                    this.WheelChair == input.WheelChair ||
                    (this.WheelChair != null &&
                    this.WheelChair.Equals(input.WheelChair))
                ) && 
                (
                    this.ContractTitle == input.ContractTitle ||
                    (this.ContractTitle != null &&
                    this.ContractTitle.Equals(input.ContractTitle))
                ) && 
                (
                    this.ElevatorSupplierModelTitle == input.ElevatorSupplierModelTitle ||
                    (this.ElevatorSupplierModelTitle != null &&
                    this.ElevatorSupplierModelTitle.Equals(input.ElevatorSupplierModelTitle))
                ) && 
                (
                    this.ElevatorSupplierModelId == input.ElevatorSupplierModelId ||
                    (this.ElevatorSupplierModelId != null &&
                    this.ElevatorSupplierModelId.Equals(input.ElevatorSupplierModelId))
                ) && 
                (
                    this.ShaftDoor1Width == input.ShaftDoor1Width ||
                    (this.ShaftDoor1Width != null &&
                    this.ShaftDoor1Width.Equals(input.ShaftDoor1Width))
                ) && 
                (
                    this.ShaftDoor1InNiche == input.ShaftDoor1InNiche ||
                    (this.ShaftDoor1InNiche != null &&
                    this.ShaftDoor1InNiche.Equals(input.ShaftDoor1InNiche))
                ) && 
                (
                    this.ShaftDoor1Panels == input.ShaftDoor1Panels ||
                    (this.ShaftDoor1Panels != null &&
                    this.ShaftDoor1Panels.Equals(input.ShaftDoor1Panels))
                ) && 
                (
                    this.ShaftDoor1Type == input.ShaftDoor1Type ||
                    (this.ShaftDoor1Type != null &&
                    this.ShaftDoor1Type.Equals(input.ShaftDoor1Type))
                ) && 
                (
                    this.LD3TemplateTitle == input.LD3TemplateTitle ||
                    (this.LD3TemplateTitle != null &&
                    this.LD3TemplateTitle.Equals(input.LD3TemplateTitle))
                ) && 
                (
                    this.RevisionTitle == input.RevisionTitle ||
                    (this.RevisionTitle != null &&
                    this.RevisionTitle.Equals(input.RevisionTitle))
                ) && 
                (
                    this.RevisionZipTitle == input.RevisionZipTitle ||
                    (this.RevisionZipTitle != null &&
                    this.RevisionZipTitle.Equals(input.RevisionZipTitle))
                ) && 
                (
                    this.SelectedLD3TemplateId == input.SelectedLD3TemplateId ||
                    (this.SelectedLD3TemplateId != null &&
                    this.SelectedLD3TemplateId.Equals(input.SelectedLD3TemplateId))
                ) && 
                (
                    this.ShaftDoor2Panels == input.ShaftDoor2Panels ||
                    (this.ShaftDoor2Panels != null &&
                    this.ShaftDoor2Panels.Equals(input.ShaftDoor2Panels))
                ) && 
                (
                    this.ShaftDoor2Type == input.ShaftDoor2Type ||
                    (this.ShaftDoor2Type != null &&
                    this.ShaftDoor2Type.Equals(input.ShaftDoor2Type))
                ) && 
                (
                    this.ShaftDoor2InNiche == input.ShaftDoor2InNiche ||
                    (this.ShaftDoor2InNiche != null &&
                    this.ShaftDoor2InNiche.Equals(input.ShaftDoor2InNiche))
                ) && 
                (
                    this.ShaftDoor2Width == input.ShaftDoor2Width ||
                    (this.ShaftDoor2Width != null &&
                    this.ShaftDoor2Width.Equals(input.ShaftDoor2Width))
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
            // The running value is multiplied by 59 for each property, so with more than a handful
            // of non-null fields it exceeds int.MaxValue. In an unchecked block the multiplication
            // wraps silently instead of throwing OverflowException, even if the project enables
            // checked arithmetic.
            unchecked // Overflow is fine, just wrap
            {
                // Starts from 41. For each non-null property in declaration order, the running
                // value is multiplied by 59 and that property's hash is added. For example, a unit
                // with only ElevatorUnitId set to a string with hash h yields 41 * 59 + h = 2419 +
                // h. Because the fold depends on order, swapping two values between properties
                // almost always changes the result.
                int hashCode = 41;
                // A null property is skipped, not folded in as zero. As a result, a unit with only
                // CarDepth = 2.0 and another with only CarWidth = 2.0 both hash to 2419 plus the
                // hash of 2.0. Such collisions are permitted, because Equals still tells the two
                // apart.
                if (this.ElevatorUnitId != null)
                    hashCode = hashCode * 59 + this.ElevatorUnitId.GetHashCode();
                // Calling GetHashCode on a non-null double? returns the hash of the underlying
                // double. Any two values that the Equals fallback accepts as equal must therefore
                // also hash alike here.
                if (this.CarDepth != null)
                    hashCode = hashCode * 59 + this.CarDepth.GetHashCode();
                if (this.CarWidth != null)
                    hashCode = hashCode * 59 + this.CarWidth.GetHashCode();
                if (this.CarHeight != null)
                    hashCode = hashCode * 59 + this.CarHeight.GetHashCode();
                if (this.Payload != null)
                    hashCode = hashCode * 59 + this.Payload.GetHashCode();
                if (this.Speed != null)
                    hashCode = hashCode * 59 + this.Speed.GetHashCode();
                if (this.Sx != null)
                    hashCode = hashCode * 59 + this.Sx.GetHashCode();
                if (this.TravelHeight != null)
                    hashCode = hashCode * 59 + this.TravelHeight.GetHashCode();
                if (this.TravelMax != null)
                    hashCode = hashCode * 59 + this.TravelMax.GetHashCode();
                if (this.Floors != null)
                    hashCode = hashCode * 59 + this.Floors.GetHashCode();
                // String hash codes are not guaranteed to be the same across processes or
                // runtimes, so the combined result should only be used in memory. It should not be
                // stored or sent to another process for comparison.
                if (this.CounterweightSide != null)
                    hashCode = hashCode * 59 + this.CounterweightSide.GetHashCode();
                if (this.MrDepth != null)
                    hashCode = hashCode * 59 + this.MrDepth.GetHashCode();
                if (this.MrWidth != null)
                    hashCode = hashCode * 59 + this.MrWidth.GetHashCode();
                if (this.MrHeight != null)
                    hashCode = hashCode * 59 + this.MrHeight.GetHashCode();
                if (this.MrLocation != null)
                    hashCode = hashCode * 59 + this.MrLocation.GetHashCode();
                if (this.Head != null)
                    hashCode = hashCode * 59 + this.Head.GetHashCode();
                if (this.Pit != null)
                    hashCode = hashCode * 59 + this.Pit.GetHashCode();
                if (this.ShaftDepth != null)
                    hashCode = hashCode * 59 + this.ShaftDepth.GetHashCode();
                if (this.ShaftWidth != null)
                    hashCode = hashCode * 59 + this.ShaftWidth.GetHashCode();
                if (this.ShaftHeight != null)
                    hashCode = hashCode * 59 + this.ShaftHeight.GetHashCode();
                if (this.SysType != null)
                    hashCode = hashCode * 59 + this.SysType.GetHashCode();
                if (this.SysHyType != null)
                    hashCode = hashCode * 59 + this.SysHyType.GetHashCode();
                if (this.Passengers != null)
                    hashCode = hashCode * 59 + this.Passengers.GetHashCode();
                if (this.Services != null)
                    hashCode = hashCode * 59 + this.Services.GetHashCode();
                // A nullable boolean is hashed only when set, so false and null add different
                // amounts. This matches Equals, which treats false and null as different values.
                if (this.MrLess != null)
                    hashCode = hashCode * 59 + this.MrLess.GetHashCode();
                // Requirements is hashed by its entries, as Equals compares it by sequence.
                if (this.Requirements != null)
                    hashCode = hashCode * 59 + this.Requirements.SequenceHashCode();
                // Delegating to UsedUserFilters.GetHashCode keeps this method consistent with
                // Equals only if that type's own Equals and GetHashCode agree with each other. The
                // same holds for Settings at the end of the chain.
                if (this.UsedUserFilters != null)
                    hashCode = hashCode * 59 + this.UsedUserFilters.GetHashCode();
                if (this.AllPossibleRecords != null)
                    hashCode = hashCode * 59 + this.AllPossibleRecords.GetHashCode();
                if (this.FilteredPossibleRecords != null)
                    hashCode = hashCode * 59 + this.FilteredPossibleRecords.GetHashCode();
                if (this.Title != null)
                    hashCode = hashCode * 59 + this.Title.GetHashCode();
                if (this.ParentElevatorGroupId != null)
                    hashCode = hashCode * 59 + this.ParentElevatorGroupId.GetHashCode();
                // Properties that are not data contract members are hashed as well. Two instances
                // that would serialize to identical JSON can still differ here and in Equals, for
                // example when only their StatusFlag values differ.
                if (this.StatusFlag != null)
                    hashCode = hashCode * 59 + this.StatusFlag.GetHashCode();
                // Decimal values that Equals treats as equal despite a different scale, such as
                // 1.0m and 1.00m, are folded in through decimal's own hash code.
                if (this.DoorWidth != null)
                    hashCode = hashCode * 59 + this.DoorWidth.GetHashCode();
                if (this.DoorHeight != null)
                    hashCode = hashCode * 59 + this.DoorHeight.GetHashCode();
                if (this.ReducesHead != null)
                    hashCode = hashCode * 59 + this.ReducesHead.GetHashCode();
                if (this.ReducedPit != null)
                    hashCode = hashCode * 59 + this.ReducedPit.GetHashCode();
                if (this.WideCar != null)
                    hashCode = hashCode * 59 + this.WideCar.GetHashCode();
                if (this.Bed != null)
                    hashCode = hashCode * 59 + this.Bed.GetHashCode();
                if (this.WheelChair != null)
                    hashCode = hashCode * 59 + this.WheelChair.GetHashCode();
                if (this.ContractTitle != null)
                    hashCode = hashCode * 59 + this.ContractTitle.GetHashCode();
                if (this.ElevatorSupplierModelTitle != null)
                    hashCode = hashCode * 59 + this.ElevatorSupplierModelTitle.GetHashCode();
                if (this.ElevatorSupplierModelId != null)
                    hashCode = hashCode * 59 + this.ElevatorSupplierModelId.GetHashCode();
                if (this.ShaftDoor1Width != null)
                    hashCode = hashCode * 59 + this.ShaftDoor1Width.GetHashCode();
                if (this.ShaftDoor1InNiche != null)
                    hashCode = hashCode * 59 + this.ShaftDoor1InNiche.GetHashCode();
                if (this.ShaftDoor1Panels != null)
                    hashCode = hashCode * 59 + this.ShaftDoor1Panels.GetHashCode();
                if (this.ShaftDoor1Type != null)
                    hashCode = hashCode * 59 + this.ShaftDoor1Type.GetHashCode();
                if (this.LD3TemplateTitle != null)
                    hashCode = hashCode * 59 + this.LD3TemplateTitle.GetHashCode();
                if (this.RevisionTitle != null)
                    hashCode = hashCode * 59 + this.RevisionTitle.GetHashCode();
                if (this.RevisionZipTitle != null)
                    hashCode = hashCode * 59 + this.RevisionZipTitle.GetHashCode();
                if (this.SelectedLD3TemplateId != null)
                    hashCode = hashCode * 59 + this.SelectedLD3TemplateId.GetHashCode();
                if (this.ShaftDoor2Panels != null)
                    hashCode = hashCode * 59 + this.ShaftDoor2Panels.GetHashCode();
                if (this.ShaftDoor2Type != null)
                    hashCode = hashCode * 59 + this.ShaftDoor2Type.GetHashCode();
                if (this.ShaftDoor2InNiche != null)
                    hashCode = hashCode * 59 + this.ShaftDoor2InNiche.GetHashCode();
                if (this.ShaftDoor2Width != null)
                    hashCode = hashCode * 59 + this.ShaftDoor2Width.GetHashCode();
                // Settings is the last value folded in. A new property added to the class needs a
                // matching step here, in Equals and in ToString, or equal instances could end up
                // with different hashes.
                if (this.Settings != null)
                    hashCode = hashCode * 59 + this.Settings.GetHashCode();
                // An instance with every property null returns the seed 41 unchanged, so all empty
                // units share that hash, as Equals requires since they compare equal.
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
            // Returns an empty sequence, so this object adds no errors of its own when validated
            // through IValidatableObject, for example by Validator.TryValidateObject. Because the
            // method is an explicit interface implementation, it can only be reached through an
            // IValidatableObject reference and not through the class's public surface.
            yield break;
        }
    }
}
