/*
 * Carries one flat record of nullable text, number and flag values, all public and settable, and
 * gives it value semantics: a readable text dump, an indented JSON form, field-by-field equality
 * and a hash code that agrees with that equality. Nothing is computed from the fields and no field
 * depends on another. The dump, the equality chain and the hash each walk the same property list
 * in declaration order. A new instance starts with every property null, and the validation hook
 * accepts any combination, so null, zero or negative values all pass through. Adding or renaming a
 * property means updating its serializer name, the text dump, the equality chain and the hash
 * together.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace MivoLia
{ 
    /// <summary>
    /// The data-contract attributes make serialization opt-in. Newtonsoft.Json and the built-in
    /// data-contract serializers write only members tagged as data members, under the camel-case
    /// names in each tag, so the C# property name never reaches the wire. Renaming a C# property
    /// therefore leaves the JSON keys unchanged. Changing a Name string, however, breaks any reader
    /// or writer that expects the old key. The class implements IEquatable, so collections that use
    /// the default equality comparer, such as Dictionary, HashSet or List.Contains, call the typed
    /// Equals below directly instead of the object overload.
    /// </summary>
    [DataContract]
    public class SelectedElevatorDutyRecord : IEquatable<SelectedElevatorDutyRecord>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedElevatorDutyRecord" /> class.
        /// </summary>
        public SelectedElevatorDutyRecord() { }
        /// <summary>
        /// Gets or Sets EaContractId
        /// </summary>
        [DataMember(Name="eaContractId")]
        public string EaContractId { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorSupplierModelId
        /// </summary>
        [DataMember(Name="elevatorSupplierModelId")]
        public string ElevatorSupplierModelId { get; set; }

        /// <summary>
        /// Gets or Sets EsmRevisionId
        /// </summary>
        [DataMember(Name="esmRevisionId")]
        public string EsmRevisionId { get; set; }

        /// <summary>
        /// Gets or Sets EsmRevisionZipId
        /// </summary>
        [DataMember(Name="esmRevisionZipId")]
        public string EsmRevisionZipId { get; set; }

        /// <summary>
        /// Gets or Sets EaLD3TemplateId
        /// </summary>
        [DataMember(Name="eaLD3TemplateId")]
        public string EaLD3TemplateId { get; set; }

        /// <summary>
        /// Gets or Sets EsmSupportedStandardId
        /// </summary>
        [DataMember(Name="esmSupportedStandardId")]
        public string EsmSupportedStandardId { get; set; }

        /// <summary>
        /// Gets or Sets EsmSupportedStandardTitle
        /// </summary>
        [DataMember(Name="esmSupportedStandardTitle")]
        public string EsmSupportedStandardTitle { get; set; }

        /// <summary>
        /// Gets or Sets EaContractImageKey
        /// </summary>
        [DataMember(Name="eaContractImageKey")]
        public string EaContractImageKey { get; set; }

        /// <summary>
        /// Gets or Sets EaContractTitle
        /// </summary>
        [DataMember(Name="eaContractTitle")]
        public string EaContractTitle { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorSupplierModelPromote
        /// </summary>
        [DataMember(Name="elevatorSupplierModelPromote")]
        public bool? ElevatorSupplierModelPromote { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorSupplierModelImageKey
        /// </summary>
        [DataMember(Name="elevatorSupplierModelImageKey")]
        public string ElevatorSupplierModelImageKey { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorSupplierModelTitle
        /// </summary>
        [DataMember(Name="elevatorSupplierModelTitle")]
        public string ElevatorSupplierModelTitle { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorSupplierModelPromoteToEverybodyC
        /// </summary>
        [DataMember(Name="elevatorSupplierModelPromoteToEverybodyC")]
        public bool? ElevatorSupplierModelPromoteToEverybodyC { get; set; }

        /// <summary>
        /// Gets or Sets ElevatorSupplierModelPromoteToUsersC
        /// </summary>
        [DataMember(Name="elevatorSupplierModelPromoteToUsersC")]
        public string ElevatorSupplierModelPromoteToUsersC { get; set; }

        /// <summary>
        /// Gets or Sets EsmRevisionTitle
        /// </summary>
        [DataMember(Name="esmRevisionTitle")]
        public string EsmRevisionTitle { get; set; }

        /// <summary>
        /// Gets or Sets EsmRevisionIsActive
        /// </summary>
        [DataMember(Name="esmRevisionIsActive")]
        public bool? EsmRevisionIsActive { get; set; }

        /// <summary>
        /// Gets or Sets EsmRevisionZipTitle
        /// </summary>
        [DataMember(Name="esmRevisionZipTitle")]
        public string EsmRevisionZipTitle { get; set; }

        /// <summary>
        /// Gets or Sets Ld3FileNameKey
        /// </summary>
        [DataMember(Name="ld3FileNameKey")]
        public string Ld3FileNameKey { get; set; }

        /// <summary>
        /// Gets or Sets PlanViewImageKey
        /// </summary>
        [DataMember(Name="planViewImageKey")]
        public string PlanViewImageKey { get; set; }

        /// <summary>
        /// Gets or Sets EaLD3TemplateTitle
        /// </summary>
        [DataMember(Name="eaLD3TemplateTitle")]
        public string EaLD3TemplateTitle { get; set; }

        /// <summary>
        /// Gets or Sets ShaftNodeKey
        /// </summary>
        [DataMember(Name="shaftNodeKey")]
        public string ShaftNodeKey { get; set; }

        /// <summary>
        /// Gets or Sets Passengers
        /// </summary>
        [DataMember(Name="passengers")]
        public int? Passengers { get; set; }

        /// <summary>
        /// Gets or Sets PayLoad
        /// </summary>
        [DataMember(Name="payLoad")]
        public double? PayLoad { get; set; }

        /// <summary>
        /// Gets or Sets Speed
        /// </summary>
        [DataMember(Name="speed")]
        public double? Speed { get; set; }

        /// <summary>
        /// Gets or Sets Travel
        /// </summary>
        [DataMember(Name="travel")]
        public double? Travel { get; set; }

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
        /// Gets or Sets CarDepth
        /// </summary>
        [DataMember(Name="carDepth")]
        public double? CarDepth { get; set; }

        /// <summary>
        /// Gets or Sets ShaftHeight
        /// </summary>
        [DataMember(Name="shaftHeight")]
        public double? ShaftHeight { get; set; }

        /// <summary>
        /// Gets or Sets ShaftWidth
        /// </summary>
        [DataMember(Name="shaftWidth")]
        public double? ShaftWidth { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDepth
        /// </summary>
        [DataMember(Name="shaftDepth")]
        public double? ShaftDepth { get; set; }

        /// <summary>
        /// Gets or Sets Services
        /// </summary>
        [DataMember(Name="services")]
        public int? Services { get; set; }

        /// <summary>
        /// Gets or Sets Floors
        /// </summary>
        [DataMember(Name="floors")]
        public int? Floors { get; set; }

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
        /// Gets or Sets MrLess
        /// </summary>
        [DataMember(Name="mrLess")]
        public bool? MrLess { get; set; }

        /// <summary>
        /// Gets or Sets MrType
        /// </summary>
        [DataMember(Name="mrType")]
        public int? MrType { get; set; }

        /// <summary>
        /// Gets or Sets MrWidth
        /// </summary>
        [DataMember(Name="mrWidth")]
        public double? MrWidth { get; set; }

        /// <summary>
        /// Gets or Sets MrDepth
        /// </summary>
        [DataMember(Name="mrDepth")]
        public double? MrDepth { get; set; }

        /// <summary>
        /// Gets or Sets MrHeight
        /// </summary>
        [DataMember(Name="mrHeight")]
        public double? MrHeight { get; set; }

        /// <summary>
        /// Gets or Sets SysHyType
        /// </summary>
        [DataMember(Name="sysHyType")]
        public double? SysHyType { get; set; }

        /// <summary>
        /// Gets or Sets SysType
        /// </summary>
        [DataMember(Name="sysType")]
        public double? SysType { get; set; }

        /// <summary>
        /// Gets or Sets ReducedPit
        /// </summary>
        [DataMember(Name="reducedPit")]
        public bool? ReducedPit { get; set; }

        /// <summary>
        /// Gets or Sets ReducedHead
        /// </summary>
        [DataMember(Name="reducedHead")]
        public bool? ReducedHead { get; set; }

        /// <summary>
        /// Gets or Sets CounterweightSide
        /// </summary>
        [DataMember(Name="counterweightSide")]
        public int? CounterweightSide { get; set; }

        /// <summary>
        /// Gets or Sets DoorHeight
        /// </summary>
        [DataMember(Name="doorHeight")]
        public double? DoorHeight { get; set; }

        /// <summary>
        /// Gets or Sets Sx
        /// </summary>
        [DataMember(Name="sx")]
        public int? Sx { get; set; }

        /// <summary>
        /// Gets or Sets GeoRegions
        /// </summary>
        [DataMember(Name="geoRegions")]
        public string GeoRegions { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor1Width
        /// </summary>
        [DataMember(Name="carDoor1Width")]
        public double? CarDoor1Width { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor1Panels
        /// </summary>
        [DataMember(Name="carDoor1Panels")]
        public int? CarDoor1Panels { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor1Type
        /// </summary>
        [DataMember(Name="carDoor1Type")]
        public int? CarDoor1Type { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor1Model
        /// </summary>
        [DataMember(Name="carDoor1Model")]
        public int? CarDoor1Model { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor2Width
        /// </summary>
        [DataMember(Name="carDoor2Width")]
        public double? CarDoor2Width { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor2Panels
        /// </summary>
        [DataMember(Name="carDoor2Panels")]
        public int? CarDoor2Panels { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor2Type
        /// </summary>
        [DataMember(Name="carDoor2Type")]
        public int? CarDoor2Type { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor2Model
        /// </summary>
        [DataMember(Name="carDoor2Model")]
        public int? CarDoor2Model { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor3Width
        /// </summary>
        [DataMember(Name="carDoor3Width")]
        public double? CarDoor3Width { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor3Panels
        /// </summary>
        [DataMember(Name="carDoor3Panels")]
        public int? CarDoor3Panels { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor3Type
        /// </summary>
        [DataMember(Name="carDoor3Type")]
        public int? CarDoor3Type { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor3Model
        /// </summary>
        [DataMember(Name="carDoor3Model")]
        public int? CarDoor3Model { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor4Width
        /// </summary>
        [DataMember(Name="carDoor4Width")]
        public double? CarDoor4Width { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor4Panels
        /// </summary>
        [DataMember(Name="carDoor4Panels")]
        public int? CarDoor4Panels { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor4Type
        /// </summary>
        [DataMember(Name="carDoor4Type")]
        public int? CarDoor4Type { get; set; }

        /// <summary>
        /// Gets or Sets CarDoor4Model
        /// </summary>
        [DataMember(Name="carDoor4Model")]
        public int? CarDoor4Model { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor1Width
        /// </summary>
        [DataMember(Name="shaftDoor1Width")]
        public double? ShaftDoor1Width { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor1Panels
        /// </summary>
        [DataMember(Name="shaftDoor1Panels")]
        public int? ShaftDoor1Panels { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor1Type
        /// </summary>
        [DataMember(Name="shaftDoor1Type")]
        public int? ShaftDoor1Type { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor1InNiche
        /// </summary>
        [DataMember(Name="shaftDoor1InNiche")]
        public bool? ShaftDoor1InNiche { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor1FrameType
        /// </summary>
        [DataMember(Name="shaftDoor1FrameType")]
        public int? ShaftDoor1FrameType { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor1Model
        /// </summary>
        [DataMember(Name="shaftDoor1Model")]
        public int? ShaftDoor1Model { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor1Pocket
        /// </summary>
        [DataMember(Name="shaftDoor1Pocket")]
        public double? ShaftDoor1Pocket { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor2Width
        /// </summary>
        [DataMember(Name="shaftDoor2Width")]
        public double? ShaftDoor2Width { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor2Panels
        /// </summary>
        [DataMember(Name="shaftDoor2Panels")]
        public int? ShaftDoor2Panels { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor2Type
        /// </summary>
        [DataMember(Name="shaftDoor2Type")]
        public int? ShaftDoor2Type { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor2InNiche
        /// </summary>
        [DataMember(Name="shaftDoor2InNiche")]
        public bool? ShaftDoor2InNiche { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor2FrameType
        /// </summary>
        [DataMember(Name="shaftDoor2FrameType")]
        public int? ShaftDoor2FrameType { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor2Model
        /// </summary>
        [DataMember(Name="shaftDoor2Model")]
        public int? ShaftDoor2Model { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor2Pocket
        /// </summary>
        [DataMember(Name="shaftDoor2Pocket")]
        public double? ShaftDoor2Pocket { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor3Width
        /// </summary>
        [DataMember(Name="shaftDoor3Width")]
        public double? ShaftDoor3Width { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor3Panels
        /// </summary>
        [DataMember(Name="shaftDoor3Panels")]
        public int? ShaftDoor3Panels { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor3Type
        /// </summary>
        [DataMember(Name="shaftDoor3Type")]
        public int? ShaftDoor3Type { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor3InNiche
        /// </summary>
        [DataMember(Name="shaftDoor3InNiche")]
        public bool? ShaftDoor3InNiche { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor3FrameType
        /// </summary>
        [DataMember(Name="shaftDoor3FrameType")]
        public int? ShaftDoor3FrameType { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor3Model
        /// </summary>
        [DataMember(Name="shaftDoor3Model")]
        public int? ShaftDoor3Model { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor3Pocket
        /// </summary>
        [DataMember(Name="shaftDoor3Pocket")]
        public double? ShaftDoor3Pocket { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor4Width
        /// </summary>
        [DataMember(Name="shaftDoor4Width")]
        public double? ShaftDoor4Width { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor4Panels
        /// </summary>
        [DataMember(Name="shaftDoor4Panels")]
        public int? ShaftDoor4Panels { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor4Type
        /// </summary>
        [DataMember(Name="shaftDoor4Type")]
        public int? ShaftDoor4Type { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor4InNiche
        /// </summary>
        [DataMember(Name="shaftDoor4InNiche")]
        public bool? ShaftDoor4InNiche { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor4FrameType
        /// </summary>
        [DataMember(Name="shaftDoor4FrameType")]
        public int? ShaftDoor4FrameType { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor4Model
        /// </summary>
        [DataMember(Name="shaftDoor4Model")]
        public int? ShaftDoor4Model { get; set; }

        /// <summary>
        /// Gets or Sets ShaftDoor4Pocket
        /// </summary>
        [DataMember(Name="shaftDoor4Pocket")]
        public double? ShaftDoor4Pocket { get; set; }

        /// <summary>
        /// Gets or Sets BuildingType
        /// </summary>
        [DataMember(Name="buildingType")]
        public double? BuildingType { get; set; }

        /// <summary>
        /// Gets or Sets IsStandardCarSize
        /// </summary>
        [DataMember(Name="isStandardCarSize")]
        public bool? IsStandardCarSize { get; set; }

        /// <summary>
        /// Gets or Sets SeismicZone
        /// </summary>
        [DataMember(Name="seismicZone")]
        public double? SeismicZone { get; set; }

        /// <summary>
        /// Gets or Sets PriorityOrder
        /// </summary>
        [DataMember(Name="priorityOrder")]
        public double? PriorityOrder { get; set; }

        /// <summary>
        /// Gets or Sets WideCar
        /// </summary>
        [DataMember(Name="wideCar")]
        public bool? WideCar { get; set; }

        /// <summary>
        /// Gets or Sets WheelChair
        /// </summary>
        [DataMember(Name="wheelChair")]
        public bool? WheelChair { get; set; }

        /// <summary>
        /// Gets or Sets Bed
        /// </summary>
        [DataMember(Name="bed")]
        public bool? Bed { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // One StringBuilder collects the whole dump, so the cost is a single growing buffer
            // rather than a new string for each property. Each Append returns the same builder,
            // which is what lets the label, value and line break chain on one line.
            var sb = new StringBuilder();
            // Lines end with a bare \n rather than Environment.NewLine, so the output uses line
            // feeds on every platform. The header names the class as a literal, so a subclass that
            // calls this method still prints this name.
            sb.Append("class SelectedElevatorDutyRecord {\n");
            // A null string appends nothing, so an unset value prints as the label followed
            // directly by the line break, for example "  EaContractId: " and then a new line.
            // Values are written without quotes or escaping, so a string that contains a line
            // break spills over into the following lines of the dump.
            sb.Append("  EaContractId: ").Append(EaContractId).Append("\n");
            // Labels are literal text rather than nameof expressions, so renaming a property
            // leaves the old label here until it is edited by hand. The compiler will not flag the
            // mismatch.
            sb.Append("  ElevatorSupplierModelId: ").Append(ElevatorSupplierModelId).Append("\n");
            sb.Append("  EsmRevisionId: ").Append(EsmRevisionId).Append("\n");
            sb.Append("  EsmRevisionZipId: ").Append(EsmRevisionZipId).Append("\n");
            sb.Append("  EaLD3TemplateId: ").Append(EaLD3TemplateId).Append("\n");
            sb.Append("  EsmSupportedStandardId: ").Append(EsmSupportedStandardId).Append("\n");
            sb.Append("  EsmSupportedStandardTitle: ").Append(EsmSupportedStandardTitle).Append("\n");
            sb.Append("  EaContractImageKey: ").Append(EaContractImageKey).Append("\n");
            sb.Append("  EaContractTitle: ").Append(EaContractTitle).Append("\n");
            // A nullable flag has no StringBuilder overload of its own, so it goes through the
            // object overload. True prints as "True", false as "False" and null as nothing, which
            // keeps the three states apart in the dump.
            sb.Append("  ElevatorSupplierModelPromote: ").Append(ElevatorSupplierModelPromote).Append("\n");
            sb.Append("  ElevatorSupplierModelImageKey: ").Append(ElevatorSupplierModelImageKey).Append("\n");
            sb.Append("  ElevatorSupplierModelTitle: ").Append(ElevatorSupplierModelTitle).Append("\n");
            sb.Append("  ElevatorSupplierModelPromoteToEverybodyC: ").Append(ElevatorSupplierModelPromoteToEverybodyC).Append("\n");
            sb.Append("  ElevatorSupplierModelPromoteToUsersC: ").Append(ElevatorSupplierModelPromoteToUsersC).Append("\n");
            sb.Append("  EsmRevisionTitle: ").Append(EsmRevisionTitle).Append("\n");
            sb.Append("  EsmRevisionIsActive: ").Append(EsmRevisionIsActive).Append("\n");
            sb.Append("  EsmRevisionZipTitle: ").Append(EsmRevisionZipTitle).Append("\n");
            sb.Append("  Ld3FileNameKey: ").Append(Ld3FileNameKey).Append("\n");
            sb.Append("  PlanViewImageKey: ").Append(PlanViewImageKey).Append("\n");
            sb.Append("  EaLD3TemplateTitle: ").Append(EaLD3TemplateTitle).Append("\n");
            sb.Append("  ShaftNodeKey: ").Append(ShaftNodeKey).Append("\n");
            // Nullable integers are boxed the same way. Passengers = 8 prints "  Passengers: 8",
            // while an unset count prints an empty value, which is distinct from "0".
            sb.Append("  Passengers: ").Append(Passengers).Append("\n");
            // Doubles are formatted by their own ToString, which follows the current culture. A
            // PayLoad of 1.5 prints as "1.5" under an English culture but as "1,5" under a culture
            // that uses a comma as decimal separator. This text is therefore for reading, not
            // parsing; ToJson gives a culture-independent form.
            sb.Append("  PayLoad: ").Append(PayLoad).Append("\n");
            sb.Append("  Speed: ").Append(Speed).Append("\n");
            sb.Append("  Travel: ").Append(Travel).Append("\n");
            // Whole-number doubles print without a decimal part. CarWidth = 1100 shows as "1100"
            // here, while the JSON form writes 1100.0. No unit or rounding is applied, so the
            // stored value appears exactly as the double formats it.
            sb.Append("  CarWidth: ").Append(CarWidth).Append("\n");
            sb.Append("  CarHeight: ").Append(CarHeight).Append("\n");
            sb.Append("  CarDepth: ").Append(CarDepth).Append("\n");
            sb.Append("  ShaftHeight: ").Append(ShaftHeight).Append("\n");
            sb.Append("  ShaftWidth: ").Append(ShaftWidth).Append("\n");
            sb.Append("  ShaftDepth: ").Append(ShaftDepth).Append("\n");
            sb.Append("  Services: ").Append(Services).Append("\n");
            sb.Append("  Floors: ").Append(Floors).Append("\n");
            sb.Append("  Head: ").Append(Head).Append("\n");
            sb.Append("  Pit: ").Append(Pit).Append("\n");
            // The flags and measures from here on print one per line in declaration order. No
            // field is derived from or checked against another, so a contradictory combination
            // appears exactly as stored.
            sb.Append("  MrLess: ").Append(MrLess).Append("\n");
            sb.Append("  MrType: ").Append(MrType).Append("\n");
            sb.Append("  MrWidth: ").Append(MrWidth).Append("\n");
            sb.Append("  MrDepth: ").Append(MrDepth).Append("\n");
            sb.Append("  MrHeight: ").Append(MrHeight).Append("\n");
            sb.Append("  SysHyType: ").Append(SysHyType).Append("\n");
            sb.Append("  SysType: ").Append(SysType).Append("\n");
            sb.Append("  ReducedPit: ").Append(ReducedPit).Append("\n");
            sb.Append("  ReducedHead: ").Append(ReducedHead).Append("\n");
            sb.Append("  CounterweightSide: ").Append(CounterweightSide).Append("\n");
            sb.Append("  DoorHeight: ").Append(DoorHeight).Append("\n");
            sb.Append("  Sx: ").Append(Sx).Append("\n");
            sb.Append("  GeoRegions: ").Append(GeoRegions).Append("\n");
            // The four car-door groups repeat the same four fields, with the door index in the
            // label. An unset door still shows four lines with empty values rather than being
            // omitted, so every dump has the same number of lines whatever is set.
            sb.Append("  CarDoor1Width: ").Append(CarDoor1Width).Append("\n");
            sb.Append("  CarDoor1Panels: ").Append(CarDoor1Panels).Append("\n");
            sb.Append("  CarDoor1Type: ").Append(CarDoor1Type).Append("\n");
            sb.Append("  CarDoor1Model: ").Append(CarDoor1Model).Append("\n");
            sb.Append("  CarDoor2Width: ").Append(CarDoor2Width).Append("\n");
            sb.Append("  CarDoor2Panels: ").Append(CarDoor2Panels).Append("\n");
            sb.Append("  CarDoor2Type: ").Append(CarDoor2Type).Append("\n");
            sb.Append("  CarDoor2Model: ").Append(CarDoor2Model).Append("\n");
            sb.Append("  CarDoor3Width: ").Append(CarDoor3Width).Append("\n");
            sb.Append("  CarDoor3Panels: ").Append(CarDoor3Panels).Append("\n");
            sb.Append("  CarDoor3Type: ").Append(CarDoor3Type).Append("\n");
            sb.Append("  CarDoor3Model: ").Append(CarDoor3Model).Append("\n");
            sb.Append("  CarDoor4Width: ").Append(CarDoor4Width).Append("\n");
            sb.Append("  CarDoor4Panels: ").Append(CarDoor4Panels).Append("\n");
            sb.Append("  CarDoor4Type: ").Append(CarDoor4Type).Append("\n");
            sb.Append("  CarDoor4Model: ").Append(CarDoor4Model).Append("\n");
            // Each shaft-door group has three more fields than a car-door group: InNiche,
            // FrameType and Pocket. They sit in the same positions for all four indices. The order
            // here matches the equality chain and the hash, which makes the three listings easy to
            // compare by eye.
            sb.Append("  ShaftDoor1Width: ").Append(ShaftDoor1Width).Append("\n");
            sb.Append("  ShaftDoor1Panels: ").Append(ShaftDoor1Panels).Append("\n");
            sb.Append("  ShaftDoor1Type: ").Append(ShaftDoor1Type).Append("\n");
            sb.Append("  ShaftDoor1InNiche: ").Append(ShaftDoor1InNiche).Append("\n");
            sb.Append("  ShaftDoor1FrameType: ").Append(ShaftDoor1FrameType).Append("\n");
            sb.Append("  ShaftDoor1Model: ").Append(ShaftDoor1Model).Append("\n");
            sb.Append("  ShaftDoor1Pocket: ").Append(ShaftDoor1Pocket).Append("\n");
            sb.Append("  ShaftDoor2Width: ").Append(ShaftDoor2Width).Append("\n");
            sb.Append("  ShaftDoor2Panels: ").Append(ShaftDoor2Panels).Append("\n");
            sb.Append("  ShaftDoor2Type: ").Append(ShaftDoor2Type).Append("\n");
            sb.Append("  ShaftDoor2InNiche: ").Append(ShaftDoor2InNiche).Append("\n");
            sb.Append("  ShaftDoor2FrameType: ").Append(ShaftDoor2FrameType).Append("\n");
            sb.Append("  ShaftDoor2Model: ").Append(ShaftDoor2Model).Append("\n");
            sb.Append("  ShaftDoor2Pocket: ").Append(ShaftDoor2Pocket).Append("\n");
            sb.Append("  ShaftDoor3Width: ").Append(ShaftDoor3Width).Append("\n");
            sb.Append("  ShaftDoor3Panels: ").Append(ShaftDoor3Panels).Append("\n");
            sb.Append("  ShaftDoor3Type: ").Append(ShaftDoor3Type).Append("\n");
            sb.Append("  ShaftDoor3InNiche: ").Append(ShaftDoor3InNiche).Append("\n");
            sb.Append("  ShaftDoor3FrameType: ").Append(ShaftDoor3FrameType).Append("\n");
            sb.Append("  ShaftDoor3Model: ").Append(ShaftDoor3Model).Append("\n");
            sb.Append("  ShaftDoor3Pocket: ").Append(ShaftDoor3Pocket).Append("\n");
            sb.Append("  ShaftDoor4Width: ").Append(ShaftDoor4Width).Append("\n");
            sb.Append("  ShaftDoor4Panels: ").Append(ShaftDoor4Panels).Append("\n");
            sb.Append("  ShaftDoor4Type: ").Append(ShaftDoor4Type).Append("\n");
            sb.Append("  ShaftDoor4InNiche: ").Append(ShaftDoor4InNiche).Append("\n");
            sb.Append("  ShaftDoor4FrameType: ").Append(ShaftDoor4FrameType).Append("\n");
            sb.Append("  ShaftDoor4Model: ").Append(ShaftDoor4Model).Append("\n");
            sb.Append("  ShaftDoor4Pocket: ").Append(ShaftDoor4Pocket).Append("\n");
            sb.Append("  BuildingType: ").Append(BuildingType).Append("\n");
            sb.Append("  IsStandardCarSize: ").Append(IsStandardCarSize).Append("\n");
            sb.Append("  SeismicZone: ").Append(SeismicZone).Append("\n");
            sb.Append("  PriorityOrder: ").Append(PriorityOrder).Append("\n");
            sb.Append("  WideCar: ").Append(WideCar).Append("\n");
            sb.Append("  WheelChair: ").Append(WheelChair).Append("\n");
            // Bed closes the field list. A property added after it must get its own line here.
            // Otherwise it is missing from the dump, yet it is still serialized by ToJson if it
            // carries a data-member tag.
            sb.Append("  Bed: ").Append(Bed).Append("\n");
            // The closing brace and final line feed mean the result always ends with "}" and a new
            // line, so several dumps joined together each stay on their own lines.
            sb.Append("}\n");
            // The string is built fresh on every call and reflects the property values at that
            // moment. Changing the instance later does not alter a string already returned.
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Newtonsoft serializes the runtime object with indentation. With default settings,
            // the data-contract names become the JSON keys and unset properties are written as
            // explicit nulls rather than left out. Flags come out as lowercase true and false.
            // Numbers use invariant formatting, so 1.5 is always 1.5 and a whole double such as 2
            // is written 2.0. No settings object is passed, so any global serializer defaults
            // configured in the process also apply. The method is virtual, so a derived record can
            // replace the format.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as cast turns a null argument, or any object that is not this class or a
            // subclass of it, into null, and the typed overload then answers false. Comparing a
            // record with a string or a boxed number therefore returns false rather than throwing.
            // Operator == is not overloaded, so a == b on two records still compares references;
            // only Equals compares field values.
            return this.Equals(input as SelectedElevatorDutyRecord);
        }

        /// <summary>
        /// Returns true if SelectedElevatorDutyRecord instances are equal
        /// </summary>
        /// <param name="input">Instance of SelectedElevatorDutyRecord to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SelectedElevatorDutyRecord input)
        {
            // A null argument is unequal by definition, and this check also keeps the field reads
            // below from dereferencing null. There is no reference-equality shortcut, so comparing
            // an instance with itself walks every field before returning true.
            if (input == null)
                return false;

            // Each bracket accepts a field when == holds, which covers both-null and equal values;
            // string == is an ordinal, case-sensitive content comparison, and nullable == is
            // lifted to compare the values. Otherwise the bracket falls back to Equals. That
            // fallback matters for doubles: NaN == NaN is false, but the nullable Equals delegates
            // to Double.Equals, which treats two NaNs as equal, so a record holding a NaN Speed
            // still equals itself. The && chain stops at the first differing field, and "Abc"
            // against "abc" counts as different.
            return 
                (
                    this.EaContractId == input.EaContractId ||
                    (this.EaContractId != null &&
                    this.EaContractId.Equals(input.EaContractId))
                ) && 
                (
                    this.ElevatorSupplierModelId == input.ElevatorSupplierModelId ||
                    (this.ElevatorSupplierModelId != null &&
                    this.ElevatorSupplierModelId.Equals(input.ElevatorSupplierModelId))
                ) && 
                (
                    this.EsmRevisionId == input.EsmRevisionId ||
                    (this.EsmRevisionId != null &&
                    this.EsmRevisionId.Equals(input.EsmRevisionId))
                ) && 
                (
                    this.EsmRevisionZipId == input.EsmRevisionZipId ||
                    (this.EsmRevisionZipId != null &&
                    this.EsmRevisionZipId.Equals(input.EsmRevisionZipId))
                ) && 
                (
                    this.EaLD3TemplateId == input.EaLD3TemplateId ||
                    (this.EaLD3TemplateId != null &&
                    this.EaLD3TemplateId.Equals(input.EaLD3TemplateId))
                ) && 
                (
                    this.EsmSupportedStandardId == input.EsmSupportedStandardId ||
                    (this.EsmSupportedStandardId != null &&
                    this.EsmSupportedStandardId.Equals(input.EsmSupportedStandardId))
                ) && 
                (
                    this.EsmSupportedStandardTitle == input.EsmSupportedStandardTitle ||
                    (this.EsmSupportedStandardTitle != null &&
                    this.EsmSupportedStandardTitle.Equals(input.EsmSupportedStandardTitle))
                ) && 
                (
                    this.EaContractImageKey == input.EaContractImageKey ||
                    (this.EaContractImageKey != null &&
                    this.EaContractImageKey.Equals(input.EaContractImageKey))
                ) && 
                (
                    this.EaContractTitle == input.EaContractTitle ||
                    (this.EaContractTitle != null &&
                    this.EaContractTitle.Equals(input.EaContractTitle))
                ) && 
                (
                    this.ElevatorSupplierModelPromote == input.ElevatorSupplierModelPromote ||
                    (this.ElevatorSupplierModelPromote != null &&
                    this.ElevatorSupplierModelPromote.Equals(input.ElevatorSupplierModelPromote))
                ) && 
                (
                    this.ElevatorSupplierModelImageKey == input.ElevatorSupplierModelImageKey ||
                    (this.ElevatorSupplierModelImageKey != null &&
                    this.ElevatorSupplierModelImageKey.Equals(input.ElevatorSupplierModelImageKey))
                ) && 
                (
                    this.ElevatorSupplierModelTitle == input.ElevatorSupplierModelTitle ||
                    (this.ElevatorSupplierModelTitle != null &&
                    this.ElevatorSupplierModelTitle.Equals(input.ElevatorSupplierModelTitle))
                ) && 
                (
                    this.ElevatorSupplierModelPromoteToEverybodyC == input.ElevatorSupplierModelPromoteToEverybodyC ||
                    (this.ElevatorSupplierModelPromoteToEverybodyC != null &&
                    this.ElevatorSupplierModelPromoteToEverybodyC.Equals(input.ElevatorSupplierModelPromoteToEverybodyC))
                ) && 
                (
                    this.ElevatorSupplierModelPromoteToUsersC == input.ElevatorSupplierModelPromoteToUsersC ||
                    (this.ElevatorSupplierModelPromoteToUsersC != null &&
                    this.ElevatorSupplierModelPromoteToUsersC.Equals(input.ElevatorSupplierModelPromoteToUsersC))
                ) && 
                (
                    this.EsmRevisionTitle == input.EsmRevisionTitle ||
                    (this.EsmRevisionTitle != null &&
                    this.EsmRevisionTitle.Equals(input.EsmRevisionTitle))
                ) && 
                (
                    this.EsmRevisionIsActive == input.EsmRevisionIsActive ||
                    (this.EsmRevisionIsActive != null &&
                    this.EsmRevisionIsActive.Equals(input.EsmRevisionIsActive))
                ) && 
                (
                    this.EsmRevisionZipTitle == input.EsmRevisionZipTitle ||
                    (this.EsmRevisionZipTitle != null &&
                    this.EsmRevisionZipTitle.Equals(input.EsmRevisionZipTitle))
                ) && 
                (
                    this.Ld3FileNameKey == input.Ld3FileNameKey ||
                    (this.Ld3FileNameKey != null &&
                    this.Ld3FileNameKey.Equals(input.Ld3FileNameKey))
                ) && 
                (
                    this.PlanViewImageKey == input.PlanViewImageKey ||
                    (this.PlanViewImageKey != null &&
                    this.PlanViewImageKey.Equals(input.PlanViewImageKey))
                ) && 
                (
                    this.EaLD3TemplateTitle == input.EaLD3TemplateTitle ||
                    (this.EaLD3TemplateTitle != null &&
                    this.EaLD3TemplateTitle.Equals(input.EaLD3TemplateTitle))
                ) && 
                (
                    this.ShaftNodeKey == input.ShaftNodeKey ||
                    (this.ShaftNodeKey != null &&
                    this.ShaftNodeKey.Equals(input.ShaftNodeKey))
                ) && 
                (
                    this.Passengers == input.Passengers ||
                    (this.Passengers != null &&
                    this.Passengers.Equals(input.Passengers))
                ) && 
                (
                    this.PayLoad == input.PayLoad ||
                    (this.PayLoad != null &&
                    this.PayLoad.Equals(input.PayLoad))
                ) && 
                (
                    this.Speed == input.Speed ||
                    (this.Speed != null &&
                    this.Speed.Equals(input.Speed))
                ) && 
                (
                    this.Travel == input.Travel ||
                    (this.Travel != null &&
                    this.Travel.Equals(input.Travel))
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
                    this.CarDepth == input.CarDepth ||
                    (this.CarDepth != null &&
                    this.CarDepth.Equals(input.CarDepth))
                ) && 
                (
                    this.ShaftHeight == input.ShaftHeight ||
                    (this.ShaftHeight != null &&
                    this.ShaftHeight.Equals(input.ShaftHeight))
                ) && 
                (
                    this.ShaftWidth == input.ShaftWidth ||
                    (this.ShaftWidth != null &&
                    this.ShaftWidth.Equals(input.ShaftWidth))
                ) && 
                (
                    this.ShaftDepth == input.ShaftDepth ||
                    (this.ShaftDepth != null &&
                    this.ShaftDepth.Equals(input.ShaftDepth))
                ) && 
                (
                    this.Services == input.Services ||
                    (this.Services != null &&
                    this.Services.Equals(input.Services))
                ) && 
                (
                    this.Floors == input.Floors ||
                    (this.Floors != null &&
                    this.Floors.Equals(input.Floors))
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
                    this.MrLess == input.MrLess ||
                    (this.MrLess != null &&
                    this.MrLess.Equals(input.MrLess))
                ) && 
                (
                    this.MrType == input.MrType ||
                    (this.MrType != null &&
                    this.MrType.Equals(input.MrType))
                ) && 
                (
                    this.MrWidth == input.MrWidth ||
                    (this.MrWidth != null &&
                    this.MrWidth.Equals(input.MrWidth))
                ) && 
                (
                    this.MrDepth == input.MrDepth ||
                    (this.MrDepth != null &&
                    this.MrDepth.Equals(input.MrDepth))
                ) && 
                (
                    this.MrHeight == input.MrHeight ||
                    (this.MrHeight != null &&
                    this.MrHeight.Equals(input.MrHeight))
                ) && 
                (
                    this.SysHyType == input.SysHyType ||
                    (this.SysHyType != null &&
                    this.SysHyType.Equals(input.SysHyType))
                ) && 
                (
                    this.SysType == input.SysType ||
                    (this.SysType != null &&
                    this.SysType.Equals(input.SysType))
                ) && 
                (
                    this.ReducedPit == input.ReducedPit ||
                    (this.ReducedPit != null &&
                    this.ReducedPit.Equals(input.ReducedPit))
                ) && 
                (
                    this.ReducedHead == input.ReducedHead ||
                    (this.ReducedHead != null &&
                    this.ReducedHead.Equals(input.ReducedHead))
                ) && 
                (
                    this.CounterweightSide == input.CounterweightSide ||
                    (this.CounterweightSide != null &&
                    this.CounterweightSide.Equals(input.CounterweightSide))
                ) && 
                (
                    this.DoorHeight == input.DoorHeight ||
                    (this.DoorHeight != null &&
                    this.DoorHeight.Equals(input.DoorHeight))
                ) && 
                (
                    this.Sx == input.Sx ||
                    (this.Sx != null &&
                    this.Sx.Equals(input.Sx))
                ) && 
                (
                    this.GeoRegions == input.GeoRegions ||
                    (this.GeoRegions != null &&
                    this.GeoRegions.Equals(input.GeoRegions))
                ) && 
                (
                    this.CarDoor1Width == input.CarDoor1Width ||
                    (this.CarDoor1Width != null &&
                    this.CarDoor1Width.Equals(input.CarDoor1Width))
                ) && 
                (
                    this.CarDoor1Panels == input.CarDoor1Panels ||
                    (this.CarDoor1Panels != null &&
                    this.CarDoor1Panels.Equals(input.CarDoor1Panels))
                ) && 
                (
                    this.CarDoor1Type == input.CarDoor1Type ||
                    (this.CarDoor1Type != null &&
                    this.CarDoor1Type.Equals(input.CarDoor1Type))
                ) && 
                (
                    this.CarDoor1Model == input.CarDoor1Model ||
                    (this.CarDoor1Model != null &&
                    this.CarDoor1Model.Equals(input.CarDoor1Model))
                ) && 
                (
                    this.CarDoor2Width == input.CarDoor2Width ||
                    (this.CarDoor2Width != null &&
                    this.CarDoor2Width.Equals(input.CarDoor2Width))
                ) && 
                (
                    this.CarDoor2Panels == input.CarDoor2Panels ||
                    (this.CarDoor2Panels != null &&
                    this.CarDoor2Panels.Equals(input.CarDoor2Panels))
                ) && 
                (
                    this.CarDoor2Type == input.CarDoor2Type ||
                    (this.CarDoor2Type != null &&
                    this.CarDoor2Type.Equals(input.CarDoor2Type))
                ) && 
                (
                    this.CarDoor2Model == input.CarDoor2Model ||
                    (this.CarDoor2Model != null &&
                    this.CarDoor2Model.Equals(input.CarDoor2Model))
                ) && 
                (
                    this.CarDoor3Width == input.CarDoor3Width ||
                    (this.CarDoor3Width != null &&
                    this.CarDoor3Width.Equals(input.CarDoor3Width))
                ) && 
                (
                    this.CarDoor3Panels == input.CarDoor3Panels ||
                    (this.CarDoor3Panels != null &&
                    this.CarDoor3Panels.Equals(input.CarDoor3Panels))
                ) && 
                (
                    this.CarDoor3Type == input.CarDoor3Type ||
                    (this.CarDoor3Type != null &&
                    this.CarDoor3Type.Equals(input.CarDoor3Type))
                ) && 
                (
                    this.CarDoor3Model == input.CarDoor3Model ||
                    (this.CarDoor3Model != null &&
                    this.CarDoor3Model.Equals(input.CarDoor3Model))
                ) && 
                (
                    this.CarDoor4Width == input.CarDoor4Width ||
                    (this.CarDoor4Width != null &&
                    this.CarDoor4Width.Equals(input.CarDoor4Width))
                ) && 
                (
                    this.CarDoor4Panels == input.CarDoor4Panels ||
                    (this.CarDoor4Panels != null &&
                    this.CarDoor4Panels.Equals(input.CarDoor4Panels))
                ) && 
                (
                    this.CarDoor4Type == input.CarDoor4Type ||
                    (this.CarDoor4Type != null &&
                    this.CarDoor4Type.Equals(input.CarDoor4Type))
                ) && 
                (
                    this.CarDoor4Model == input.CarDoor4Model ||
                    (this.CarDoor4Model != null &&
                    this.CarDoor4Model.Equals(input.CarDoor4Model))
                ) && 
                (
                    this.ShaftDoor1Width == input.ShaftDoor1Width ||
                    (this.ShaftDoor1Width != null &&
                    this.ShaftDoor1Width.Equals(input.ShaftDoor1Width))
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
                    this.ShaftDoor1InNiche == input.ShaftDoor1InNiche ||
                    (this.ShaftDoor1InNiche != null &&
                    this.ShaftDoor1InNiche.Equals(input.ShaftDoor1InNiche))
                ) && 
                (
                    this.ShaftDoor1FrameType == input.ShaftDoor1FrameType ||
                    (this.ShaftDoor1FrameType != null &&
                    this.ShaftDoor1FrameType.Equals(input.ShaftDoor1FrameType))
                ) && 
                (
                    this.ShaftDoor1Model == input.ShaftDoor1Model ||
                    (this.ShaftDoor1Model != null &&
                    this.ShaftDoor1Model.Equals(input.ShaftDoor1Model))
                ) && 
                (
                    this.ShaftDoor1Pocket == input.ShaftDoor1Pocket ||
                    (this.ShaftDoor1Pocket != null &&
                    this.ShaftDoor1Pocket.Equals(input.ShaftDoor1Pocket))
                ) && 
                (
                    this.ShaftDoor2Width == input.ShaftDoor2Width ||
                    (this.ShaftDoor2Width != null &&
                    this.ShaftDoor2Width.Equals(input.ShaftDoor2Width))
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
                    this.ShaftDoor2FrameType == input.ShaftDoor2FrameType ||
                    (this.ShaftDoor2FrameType != null &&
                    this.ShaftDoor2FrameType.Equals(input.ShaftDoor2FrameType))
                ) && 
                (
                    this.ShaftDoor2Model == input.ShaftDoor2Model ||
                    (this.ShaftDoor2Model != null &&
                    this.ShaftDoor2Model.Equals(input.ShaftDoor2Model))
                ) && 
                (
                    this.ShaftDoor2Pocket == input.ShaftDoor2Pocket ||
                    (this.ShaftDoor2Pocket != null &&
                    this.ShaftDoor2Pocket.Equals(input.ShaftDoor2Pocket))
                ) && 
                (
                    this.ShaftDoor3Width == input.ShaftDoor3Width ||
                    (this.ShaftDoor3Width != null &&
                    this.ShaftDoor3Width.Equals(input.ShaftDoor3Width))
                ) && 
                (
                    this.ShaftDoor3Panels == input.ShaftDoor3Panels ||
                    (this.ShaftDoor3Panels != null &&
                    this.ShaftDoor3Panels.Equals(input.ShaftDoor3Panels))
                ) && 
                (
                    this.ShaftDoor3Type == input.ShaftDoor3Type ||
                    (this.ShaftDoor3Type != null &&
                    this.ShaftDoor3Type.Equals(input.ShaftDoor3Type))
                ) && 
                (
                    this.ShaftDoor3InNiche == input.ShaftDoor3InNiche ||
                    (this.ShaftDoor3InNiche != null &&
                    this.ShaftDoor3InNiche.Equals(input.ShaftDoor3InNiche))
                ) && 
                (
                    this.ShaftDoor3FrameType == input.ShaftDoor3FrameType ||
                    (this.ShaftDoor3FrameType != null &&
                    this.ShaftDoor3FrameType.Equals(input.ShaftDoor3FrameType))
                ) && 
                (
                    this.ShaftDoor3Model == input.ShaftDoor3Model ||
                    (this.ShaftDoor3Model != null &&
                    this.ShaftDoor3Model.Equals(input.ShaftDoor3Model))
                ) && 
                (
                    this.ShaftDoor3Pocket == input.ShaftDoor3Pocket ||
                    (this.ShaftDoor3Pocket != null &&
                    this.ShaftDoor3Pocket.Equals(input.ShaftDoor3Pocket))
                ) && 
                (
                    this.ShaftDoor4Width == input.ShaftDoor4Width ||
                    (this.ShaftDoor4Width != null &&
                    this.ShaftDoor4Width.Equals(input.ShaftDoor4Width))
                ) && 
                (
                    this.ShaftDoor4Panels == input.ShaftDoor4Panels ||
                    (this.ShaftDoor4Panels != null &&
                    this.ShaftDoor4Panels.Equals(input.ShaftDoor4Panels))
                ) && 
                (
                    this.ShaftDoor4Type == input.ShaftDoor4Type ||
                    (this.ShaftDoor4Type != null &&
                    this.ShaftDoor4Type.Equals(input.ShaftDoor4Type))
                ) && 
                (
                    this.ShaftDoor4InNiche == input.ShaftDoor4InNiche ||
                    (this.ShaftDoor4InNiche != null &&
                    this.ShaftDoor4InNiche.Equals(input.ShaftDoor4InNiche))
                ) && 
                (
                    this.ShaftDoor4FrameType == input.ShaftDoor4FrameType ||
                    (this.ShaftDoor4FrameType != null &&
                    this.ShaftDoor4FrameType.Equals(input.ShaftDoor4FrameType))
                ) && 
                (
                    this.ShaftDoor4Model == input.ShaftDoor4Model ||
                    (this.ShaftDoor4Model != null &&
                    this.ShaftDoor4Model.Equals(input.ShaftDoor4Model))
                ) && 
                (
                    this.ShaftDoor4Pocket == input.ShaftDoor4Pocket ||
                    (this.ShaftDoor4Pocket != null &&
                    this.ShaftDoor4Pocket.Equals(input.ShaftDoor4Pocket))
                ) && 
                (
                    this.BuildingType == input.BuildingType ||
                    (this.BuildingType != null &&
                    this.BuildingType.Equals(input.BuildingType))
                ) && 
                (
                    this.IsStandardCarSize == input.IsStandardCarSize ||
                    (this.IsStandardCarSize != null &&
                    this.IsStandardCarSize.Equals(input.IsStandardCarSize))
                ) && 
                (
                    this.SeismicZone == input.SeismicZone ||
                    (this.SeismicZone != null &&
                    this.SeismicZone.Equals(input.SeismicZone))
                ) && 
                (
                    this.PriorityOrder == input.PriorityOrder ||
                    (this.PriorityOrder != null &&
                    this.PriorityOrder.Equals(input.PriorityOrder))
                ) && 
                (
                    this.WideCar == input.WideCar ||
                    (this.WideCar != null &&
                    this.WideCar.Equals(input.WideCar))
                ) && 
                (
                    this.WheelChair == input.WheelChair ||
                    (this.WheelChair != null &&
                    this.WheelChair.Equals(input.WheelChair))
                ) && 
                (
                    this.Bed == input.Bed ||
                    (this.Bed != null &&
                    this.Bed.Equals(input.Bed))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // unchecked makes the repeated multiply-and-add wrap around modulo 2 to the 32nd
            // instead of throwing OverflowException, even in a build with overflow checking
            // switched on. Wrapping is unavoidable here. Even if every field hash were zero, five
            // non-null fields give 41 times 59 to the fifth, about 29.3 billion, well past
            // int.MaxValue.
            unchecked // Overflow is fine, just wrap
            {
                // The seed 41 is the result when every property is null, so every freshly
                // constructed instance has hash code 41. Each non-null field then folds in as hash
                // = hash * 59 + fieldHash, which makes the result depend on the order of the
                // fields as well as their values.
                int hashCode = 41;
                // Null fields are skipped entirely rather than folded in as zero, and this differs
                // from a field whose hash is zero. With only Passengers = 0 set, the result is 41
                // * 59 + 0 = 2419; with Passengers null it stays 41. Equals likewise treats null
                // as matching only null, so two equal records always skip the same fields and fold
                // in the same values.
                if (this.EaContractId != null)
                    hashCode = hashCode * 59 + this.EaContractId.GetHashCode();
                // Because a skipped field leaves no trace, the position of a value is lost when
                // the fields before it are null. A record with only EaContractId = "a" and one
                // with only ElevatorSupplierModelId = "a" both hash to 41 * 59 plus the hash of
                // "a". Equals still tells them apart, so this costs extra hash-table collisions,
                // not wrong lookups.
                if (this.ElevatorSupplierModelId != null)
                    hashCode = hashCode * 59 + this.ElevatorSupplierModelId.GetHashCode();
                if (this.EsmRevisionId != null)
                    hashCode = hashCode * 59 + this.EsmRevisionId.GetHashCode();
                if (this.EsmRevisionZipId != null)
                    hashCode = hashCode * 59 + this.EsmRevisionZipId.GetHashCode();
                if (this.EaLD3TemplateId != null)
                    hashCode = hashCode * 59 + this.EaLD3TemplateId.GetHashCode();
                if (this.EsmSupportedStandardId != null)
                    hashCode = hashCode * 59 + this.EsmSupportedStandardId.GetHashCode();
                if (this.EsmSupportedStandardTitle != null)
                    hashCode = hashCode * 59 + this.EsmSupportedStandardTitle.GetHashCode();
                if (this.EaContractImageKey != null)
                    hashCode = hashCode * 59 + this.EaContractImageKey.GetHashCode();
                if (this.EaContractTitle != null)
                    hashCode = hashCode * 59 + this.EaContractTitle.GetHashCode();
                // For a nullable flag, the folded value is Boolean's hash: 1 for true and 0 for
                // false. ElevatorSupplierModelPromote = true alone gives 41 * 59 + 1 = 2420, and
                // false alone gives 2419, the same number as Passengers = 0 alone.
                if (this.ElevatorSupplierModelPromote != null)
                    hashCode = hashCode * 59 + this.ElevatorSupplierModelPromote.GetHashCode();
                if (this.ElevatorSupplierModelImageKey != null)
                    hashCode = hashCode * 59 + this.ElevatorSupplierModelImageKey.GetHashCode();
                if (this.ElevatorSupplierModelTitle != null)
                    hashCode = hashCode * 59 + this.ElevatorSupplierModelTitle.GetHashCode();
                // This field is a flag, while the next one, ending in ToUsersC, is a string. So
                // the two are hashed by different rules, the flag as 0 or 1 and the string by its
                // characters.
                if (this.ElevatorSupplierModelPromoteToEverybodyC != null)
                    hashCode = hashCode * 59 + this.ElevatorSupplierModelPromoteToEverybodyC.GetHashCode();
                // A string's hash comes from its characters, so two separately built strings with
                // the same text contribute the same value, matching the ordinal comparison in
                // Equals. On runtimes that randomize string hashing, the number differs between
                // processes, so a hash code computed here should not be stored, sent elsewhere or
                // compared across runs.
                if (this.ElevatorSupplierModelPromoteToUsersC != null)
                    hashCode = hashCode * 59 + this.ElevatorSupplierModelPromoteToUsersC.GetHashCode();
                if (this.EsmRevisionTitle != null)
                    hashCode = hashCode * 59 + this.EsmRevisionTitle.GetHashCode();
                if (this.EsmRevisionIsActive != null)
                    hashCode = hashCode * 59 + this.EsmRevisionIsActive.GetHashCode();
                if (this.EsmRevisionZipTitle != null)
                    hashCode = hashCode * 59 + this.EsmRevisionZipTitle.GetHashCode();
                if (this.Ld3FileNameKey != null)
                    hashCode = hashCode * 59 + this.Ld3FileNameKey.GetHashCode();
                if (this.PlanViewImageKey != null)
                    hashCode = hashCode * 59 + this.PlanViewImageKey.GetHashCode();
                if (this.EaLD3TemplateTitle != null)
                    hashCode = hashCode * 59 + this.EaLD3TemplateTitle.GetHashCode();
                if (this.ShaftNodeKey != null)
                    hashCode = hashCode * 59 + this.ShaftNodeKey.GetHashCode();
                // A nullable int contributes its own value, which makes the arithmetic easy to
                // trace. With only Passengers = 4 set, the result is 41 * 59 + 4 = 2423. Adding
                // Floors = 10 continues from there as 2423 * 59 + 10 = 142967.
                if (this.Passengers != null)
                    hashCode = hashCode * 59 + this.Passengers.GetHashCode();
                // A double contributes a hash taken from its bit pattern. Values that differ only
                // in their last bits, such as 0.1 + 0.2 and 0.3, therefore compare as unequal and
                // usually hash differently, so a tiny rounding difference in any measure separates
                // two otherwise identical records.
                if (this.PayLoad != null)
                    hashCode = hashCode * 59 + this.PayLoad.GetHashCode();
                if (this.Speed != null)
                    hashCode = hashCode * 59 + this.Speed.GetHashCode();
                if (this.Travel != null)
                    hashCode = hashCode * 59 + this.Travel.GetHashCode();
                // Order matters in the chain. With a field x followed by a field y, the result is
                // (41 * 59 + hx) * 59 + hy, so exchanging the values of two fields, for instance a
                // width and a depth, generally changes the hash even though the same numbers are
                // present.
                if (this.CarWidth != null)
                    hashCode = hashCode * 59 + this.CarWidth.GetHashCode();
                if (this.CarHeight != null)
                    hashCode = hashCode * 59 + this.CarHeight.GetHashCode();
                if (this.CarDepth != null)
                    hashCode = hashCode * 59 + this.CarDepth.GetHashCode();
                if (this.ShaftHeight != null)
                    hashCode = hashCode * 59 + this.ShaftHeight.GetHashCode();
                if (this.ShaftWidth != null)
                    hashCode = hashCode * 59 + this.ShaftWidth.GetHashCode();
                if (this.ShaftDepth != null)
                    hashCode = hashCode * 59 + this.ShaftDepth.GetHashCode();
                if (this.Services != null)
                    hashCode = hashCode * 59 + this.Services.GetHashCode();
                if (this.Floors != null)
                    hashCode = hashCode * 59 + this.Floors.GetHashCode();
                if (this.Head != null)
                    hashCode = hashCode * 59 + this.Head.GetHashCode();
                if (this.Pit != null)
                    hashCode = hashCode * 59 + this.Pit.GetHashCode();
                if (this.MrLess != null)
                    hashCode = hashCode * 59 + this.MrLess.GetHashCode();
                if (this.MrType != null)
                    hashCode = hashCode * 59 + this.MrType.GetHashCode();
                if (this.MrWidth != null)
                    hashCode = hashCode * 59 + this.MrWidth.GetHashCode();
                if (this.MrDepth != null)
                    hashCode = hashCode * 59 + this.MrDepth.GetHashCode();
                if (this.MrHeight != null)
                    hashCode = hashCode * 59 + this.MrHeight.GetHashCode();
                // SysHyType and SysType are declared as doubles, so they are hashed through Double
                // rather than as integers. A value of 1.0 contributes 1072693248 (the high and low
                // 32-bit halves of its bits combined by XOR), not the 1 that an int field would
                // add.
                if (this.SysHyType != null)
                    hashCode = hashCode * 59 + this.SysHyType.GetHashCode();
                if (this.SysType != null)
                    hashCode = hashCode * 59 + this.SysType.GetHashCode();
                // A nullable flag gives three distinct steps. Null skips the step; false
                // multiplies the running value by 59 and adds 0; true multiplies and adds 1. So
                // unset and false produce different hash codes, just as Equals keeps them apart.
                if (this.ReducedPit != null)
                    hashCode = hashCode * 59 + this.ReducedPit.GetHashCode();
                if (this.ReducedHead != null)
                    hashCode = hashCode * 59 + this.ReducedHead.GetHashCode();
                if (this.CounterweightSide != null)
                    hashCode = hashCode * 59 + this.CounterweightSide.GetHashCode();
                if (this.DoorHeight != null)
                    hashCode = hashCode * 59 + this.DoorHeight.GetHashCode();
                if (this.Sx != null)
                    hashCode = hashCode * 59 + this.Sx.GetHashCode();
                // GeoRegions is held as one string and is hashed and compared as a whole, with no
                // splitting, trimming or case folding. Any difference in its characters, including
                // spacing or letter case, changes both the equality result and the hash.
                if (this.GeoRegions != null)
                    hashCode = hashCode * 59 + this.GeoRegions.GetHashCode();
                // Each of the four car doors adds up to four steps, and a door left entirely null
                // adds nothing. A record with a given width set only on door 1 and one with the
                // same width set only on door 2 therefore hash alike, though Equals reports them
                // as different.
                if (this.CarDoor1Width != null)
                    hashCode = hashCode * 59 + this.CarDoor1Width.GetHashCode();
                if (this.CarDoor1Panels != null)
                    hashCode = hashCode * 59 + this.CarDoor1Panels.GetHashCode();
                if (this.CarDoor1Type != null)
                    hashCode = hashCode * 59 + this.CarDoor1Type.GetHashCode();
                if (this.CarDoor1Model != null)
                    hashCode = hashCode * 59 + this.CarDoor1Model.GetHashCode();
                if (this.CarDoor2Width != null)
                    hashCode = hashCode * 59 + this.CarDoor2Width.GetHashCode();
                if (this.CarDoor2Panels != null)
                    hashCode = hashCode * 59 + this.CarDoor2Panels.GetHashCode();
                if (this.CarDoor2Type != null)
                    hashCode = hashCode * 59 + this.CarDoor2Type.GetHashCode();
                if (this.CarDoor2Model != null)
                    hashCode = hashCode * 59 + this.CarDoor2Model.GetHashCode();
                if (this.CarDoor3Width != null)
                    hashCode = hashCode * 59 + this.CarDoor3Width.GetHashCode();
                if (this.CarDoor3Panels != null)
                    hashCode = hashCode * 59 + this.CarDoor3Panels.GetHashCode();
                if (this.CarDoor3Type != null)
                    hashCode = hashCode * 59 + this.CarDoor3Type.GetHashCode();
                if (this.CarDoor3Model != null)
                    hashCode = hashCode * 59 + this.CarDoor3Model.GetHashCode();
                if (this.CarDoor4Width != null)
                    hashCode = hashCode * 59 + this.CarDoor4Width.GetHashCode();
                if (this.CarDoor4Panels != null)
                    hashCode = hashCode * 59 + this.CarDoor4Panels.GetHashCode();
                if (this.CarDoor4Type != null)
                    hashCode = hashCode * 59 + this.CarDoor4Type.GetHashCode();
                if (this.CarDoor4Model != null)
                    hashCode = hashCode * 59 + this.CarDoor4Model.GetHashCode();
                // The running value carries everything folded in so far, so changing any earlier
                // field changes the number that reaches this point. A hash code is meaningful only
                // as a whole and cannot be split back into per-field parts.
                if (this.ShaftDoor1Width != null)
                    hashCode = hashCode * 59 + this.ShaftDoor1Width.GetHashCode();
                if (this.ShaftDoor1Panels != null)
                    hashCode = hashCode * 59 + this.ShaftDoor1Panels.GetHashCode();
                if (this.ShaftDoor1Type != null)
                    hashCode = hashCode * 59 + this.ShaftDoor1Type.GetHashCode();
                if (this.ShaftDoor1InNiche != null)
                    hashCode = hashCode * 59 + this.ShaftDoor1InNiche.GetHashCode();
                if (this.ShaftDoor1FrameType != null)
                    hashCode = hashCode * 59 + this.ShaftDoor1FrameType.GetHashCode();
                if (this.ShaftDoor1Model != null)
                    hashCode = hashCode * 59 + this.ShaftDoor1Model.GetHashCode();
                if (this.ShaftDoor1Pocket != null)
                    hashCode = hashCode * 59 + this.ShaftDoor1Pocket.GetHashCode();
                if (this.ShaftDoor2Width != null)
                    hashCode = hashCode * 59 + this.ShaftDoor2Width.GetHashCode();
                if (this.ShaftDoor2Panels != null)
                    hashCode = hashCode * 59 + this.ShaftDoor2Panels.GetHashCode();
                if (this.ShaftDoor2Type != null)
                    hashCode = hashCode * 59 + this.ShaftDoor2Type.GetHashCode();
                if (this.ShaftDoor2InNiche != null)
                    hashCode = hashCode * 59 + this.ShaftDoor2InNiche.GetHashCode();
                if (this.ShaftDoor2FrameType != null)
                    hashCode = hashCode * 59 + this.ShaftDoor2FrameType.GetHashCode();
                if (this.ShaftDoor2Model != null)
                    hashCode = hashCode * 59 + this.ShaftDoor2Model.GetHashCode();
                if (this.ShaftDoor2Pocket != null)
                    hashCode = hashCode * 59 + this.ShaftDoor2Pocket.GetHashCode();
                if (this.ShaftDoor3Width != null)
                    hashCode = hashCode * 59 + this.ShaftDoor3Width.GetHashCode();
                if (this.ShaftDoor3Panels != null)
                    hashCode = hashCode * 59 + this.ShaftDoor3Panels.GetHashCode();
                if (this.ShaftDoor3Type != null)
                    hashCode = hashCode * 59 + this.ShaftDoor3Type.GetHashCode();
                if (this.ShaftDoor3InNiche != null)
                    hashCode = hashCode * 59 + this.ShaftDoor3InNiche.GetHashCode();
                if (this.ShaftDoor3FrameType != null)
                    hashCode = hashCode * 59 + this.ShaftDoor3FrameType.GetHashCode();
                if (this.ShaftDoor3Model != null)
                    hashCode = hashCode * 59 + this.ShaftDoor3Model.GetHashCode();
                if (this.ShaftDoor3Pocket != null)
                    hashCode = hashCode * 59 + this.ShaftDoor3Pocket.GetHashCode();
                if (this.ShaftDoor4Width != null)
                    hashCode = hashCode * 59 + this.ShaftDoor4Width.GetHashCode();
                if (this.ShaftDoor4Panels != null)
                    hashCode = hashCode * 59 + this.ShaftDoor4Panels.GetHashCode();
                if (this.ShaftDoor4Type != null)
                    hashCode = hashCode * 59 + this.ShaftDoor4Type.GetHashCode();
                if (this.ShaftDoor4InNiche != null)
                    hashCode = hashCode * 59 + this.ShaftDoor4InNiche.GetHashCode();
                if (this.ShaftDoor4FrameType != null)
                    hashCode = hashCode * 59 + this.ShaftDoor4FrameType.GetHashCode();
                if (this.ShaftDoor4Model != null)
                    hashCode = hashCode * 59 + this.ShaftDoor4Model.GetHashCode();
                if (this.ShaftDoor4Pocket != null)
                    hashCode = hashCode * 59 + this.ShaftDoor4Pocket.GetHashCode();
                if (this.BuildingType != null)
                    hashCode = hashCode * 59 + this.BuildingType.GetHashCode();
                if (this.IsStandardCarSize != null)
                    hashCode = hashCode * 59 + this.IsStandardCarSize.GetHashCode();
                if (this.SeismicZone != null)
                    hashCode = hashCode * 59 + this.SeismicZone.GetHashCode();
                // The class defines no ordering of its own, so PriorityOrder affects only
                // equality, hashing and output here, like every other field.
                if (this.PriorityOrder != null)
                    hashCode = hashCode * 59 + this.PriorityOrder.GetHashCode();
                if (this.WideCar != null)
                    hashCode = hashCode * 59 + this.WideCar.GetHashCode();
                if (this.WheelChair != null)
                    hashCode = hashCode * 59 + this.WheelChair.GetHashCode();
                // Bed is the last step. A property added to the class must be folded in here only
                // if it is also compared in Equals. Otherwise two records that Equals calls equal
                // could hash differently and be lost in a Dictionary or HashSet. Leaving a
                // compared field out of the hash keeps the two consistent but adds collisions.
                if (this.Bed != null)
                    hashCode = hashCode * 59 + this.Bed.GetHashCode();
                // Every property is settable, so the result changes whenever a field changes. A
                // record that is mutated while it serves as a Dictionary key or HashSet member is
                // no longer found under its new hash, so such instances should stay unchanged
                // while stored.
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
            // This is an explicit interface implementation, so it is reached only through
            // IValidatableObject, for example by Validator.TryValidateObject. The bare yield break
            // makes the method an iterator that returns an empty sequence, so validation always
            // succeeds. No property carries validation attributes either, so nothing here rejects
            // null ids, negative sizes or zero floors.
            yield break;
        }
    }

}
