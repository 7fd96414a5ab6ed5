using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Policy;
using System.Security.Principal;
using Newtonsoft.Json;

namespace MivoLia
{
    /// <summary>
    /// Serialized by name through StringEnumConverter, so the EnumMember values are the wire
    /// strings only for serializers that read them; renaming a member changes the JSON a Newtonsoft
    /// client sends.
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum DocumentCreateFileType
    {
        /// <summary>
        /// Numbers are not contiguous (2, 8, 11 and 23 to 25 are absent), so do not iterate or
        /// range-check by assuming every value between the ends is defined.
        /// </summary>
        [Description("Ld3 File format")]
        [EnumMember(Value = "0")]
        cfLd3 = 0,

        [Description("Dxf File format")]
        [EnumMember(Value = "1")]
        cfDxf = 1,

        [Description("Autocad 2000 file format")]
        [EnumMember(Value = "3")]
        cfDwg = 3,

        [Description("Dwf file format")]
        [EnumMember(Value = "4")]
        cfDwf = 4,

        [Description("Xml file format")]
        [EnumMember(Value = "5")]
        cfXml = 5,

        [Description("Pdf file format")]
        [EnumMember(Value = "6")]
        cfPdf = 6,

        [Description("Ogl file format")]
        [EnumMember(Value = "7")]
        cfOgl = 7,

        [Description("Emf file format")]
        [EnumMember(Value = "9")]
        cfEmf = 9,

        [Description("X3d file format")]
        [EnumMember(Value = "10")]
        cfX3d = 10,

        [Description("STEP file format")]
        [EnumMember(Value = "12")]
        cfSTEP = 12,

        [Description("SAT file format")]
        [EnumMember(Value = "13")]
        cfSAT = 13,

        [Description("Autocad 2004 file format")]
        [EnumMember(Value = "14")]
        cfDwg2004 = 14,

        [Description("Autocad 2007 file format")]
        [EnumMember(Value = "15")]
        cfDwg2007 = 15,

        [Description("Autocad 2010 file format")]
        [EnumMember(Value = "16")]
        cfDwg2010 = 16,

        [Description("3DDwg file format")]
        [EnumMember(Value = "17")]
        cf3DDwg = 17,

        [Description("Svg file format")]
        [EnumMember(Value = "18")]
        cfSvg = 18,

        [Description("IFC2X3 file format")]
        [EnumMember(Value = "19")]
        cfIFC2X3 = 19,

        [Description("IFC4 file format")]
        [EnumMember(Value = "20")]
        cfIFC4 = 20,

        [Description("Autocad 2013 file format")]
        [EnumMember(Value = "21")]
        cfDwg2013 = 21,

        [Description("Revit Family, most recent supported version")]
        [EnumMember(Value = "22")]
        cfRFA = 22,

        /// <summary>
        /// Numbering jumps from 22 to 26; each value is fixed by the service and must not be
        /// renumbered to close the gap.
        /// </summary>
        [Description("Autocad 2018 file format")]
        [EnumMember(Value = "26")]
        cfDwg2018 = 26,

        [Description("Binary glTF visual exchange format")]
        [EnumMember(Value = "27")]
        cfGLB = 27,

        // Another name used by callers for cfRFA; no EnumMember of its own, as in ObjectType.
        RFA = cfRFA,

        /// <summary>
        /// Values from 1001 up are a separate band accepted only for sheet exports, not for general
        /// document creation.
        /// </summary>
        [Description("Sheets export only: A single PNG file")]
        [EnumMember(Value = "1001")]
        cfPng = 1001,

        [Description("Sheets export only: A ZIP archive containing PNG files")]
        [EnumMember(Value = "1002")]
        cfPngZip = 1002
    }



    /// <summary>
    /// Any is a third numeric value, not a combination of Traction and Hydraulic, so it cannot be
    /// tested with bitwise checks.
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum ElevatorSystemType
    {
        [EnumMember(Value = "1")]
        Traction = 1,

        [EnumMember(Value = "2")]
        Hydraulic = 2,

        [EnumMember(Value = "3")]
        Any = 3,
    }



    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum ElevatorMrType
    {
        [EnumMember(Value = "1")]
        BottomBeneath = 1,

        [EnumMember(Value = "2")] 
        Above = 2,

        [EnumMember(Value = "3")] 
        TopBeneath = 3,

        /// <summary>
        /// Any is 65535, all sixteen low bits set, rather than the next number in sequence; keep it
        /// when adding types so it never collides with a real room type.
        /// </summary>
        [EnumMember(Value = "65535")] 
        Any = 65535,
    }

    /// <summary>
    /// Each level above lodNone is its own power of two, so levels can be ORed into one mask
    /// although the enum has no Flags attribute.
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum LevelOfDevelopment
    {
        [EnumMember(Value = "0")]
        lodNone = 0,

        [EnumMember(Value = "1")]
        lod100 = 1,

        [EnumMember(Value = "2")]
        lod200 = 2,

        [EnumMember(Value = "4")]
        lod300 = 4,

        [EnumMember(Value = "8")]
        lod350 = 8,

        [EnumMember(Value = "16")]
        lod400 = 16,

        [EnumMember(Value = "32")]
        lod500 = 32,

        [EnumMember(Value = "64")]
        lodMax = 64,

        /// <summary>
        /// lodAll is 127, the OR of 1 through 64 (1+2+4+8+16+32+64); a new single level past 64
        /// would need lodAll raised to stay a full mask.
        /// </summary>
        [EnumMember(Value = "127")]
        lodAll = 127,

        /// <summary>
        /// lodByOwner is 16384, a bit outside lodAll, so masking with lodAll never selects it.
        /// </summary>
        [EnumMember(Value = "16384")]
        lodByOwner = 16384,

    }


    /// <summary>
    /// All Object Types, that have meaning in Sytalix API
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum ObjectType
    {
        [EnumMember(Value = "0")]
        None = 0,

        [EnumMember(Value = "1")]
        EAContract = 1,

        [EnumMember(Value = "2")]
        EAFolder = 2,

        [EnumMember(Value = "3")]
        EASite = 3,

        [EnumMember(Value = "4")]
        EASiteBuilding = 4,

        [EnumMember(Value = "5")]
        EAElevatorGroup = 5,

        [EnumMember(Value = "6")]
        EAElevatorUnit = 6,

        [EnumMember(Value = "7")]
        EAElevatorSupplierModel = 7,

        [EnumMember(Value = "8")]
        EAESMRevision = 8,

        [EnumMember(Value = "9")]
        EAESMRevisionZip = 9,

        [EnumMember(Value = "10")]
        EALD3Template = 10,

        [EnumMember(Value = "11")]
        EAUser = 11,

        [EnumMember(Value = "12")]
        DPConnectedAPI = 12,

        [EnumMember(Value = "13")]
        DPWhiteLabel = 13,

        [EnumMember(Value = "14")]
        EaContractAssignedSalesRep = 14,

        // Other names used by callers. They carry no EnumMember of their own: Newtonsoft refuses
        // two members with the same EnumMember value, and without it they are written as the
        // member they equal.
        NULL = None,
        Site = EASite,
        Building = EASiteBuilding,
        ElevatorGroup = EAElevatorGroup,
    }

    /// <summary>
    /// Result errors code
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum ResultErrorCode
    {
        /// <summary>
        /// None means success; the numbered error codes start at 4000 and are grouped by tens per
        /// subsystem.
        /// </summary>
        [EnumMember(Value = "0")]
        None = 0,

        /// <summary>
        /// Any error in code
        /// </summary>
        [EnumMember(Value = "4000")] 
        CodeError = 4000,

        /// <summary>
        /// At least one or more method's parameters has wrong value
        /// </summary>
        [EnumMember(Value = "4001")]
        ParametersError = 4001,

        /// <summary>
        /// Object not found by ID. Getting by ID, deleting by ID, updating by id
        /// </summary>
        [EnumMember(Value = "4003")]
        ObjectNotFound = 4003,

        /// <summary>
        /// Internal error, that related to getting/modifing data in API
        /// </summary>
        [EnumMember(Value = "4004")]
        InternalDataError = 4004,

        /// <summary>
        /// Authentication error, this record doesnt own to api user
        /// </summary>
        [EnumMember(Value = "4005")]
        AuthorizationError = 4005,

        /// <summary>
        /// 4006 carries no summary, unlike its neighbours; 4002 is not defined at all.
        /// </summary>
        [EnumMember(Value = "4006")]
        ShutdownError = 4006,

        /// <summary>
        /// Sales Force Generic
        /// </summary>
        [EnumMember(Value = "4010")]
        SFError = 4010,

        /// <summary>
        /// Applied to all Sales Force's selections, that can produce this error
        /// </summary>
        [EnumMember(Value = "4011")]
        SFSelectionError = 4011,

        /// <summary>
        /// Applied to all Sales Force's creates, that can produce this error
        /// </summary>
        [EnumMember(Value = "4012")]
        SFCreateError = 4012,

        /// <summary>
        /// Applied to all Sales Force's deletes, that can produce this error
        /// </summary>
        [EnumMember(Value = "4013")]
        SFDeleteError = 4013,

        /// <summary>
        /// Applied to all Sales Force's updates, that can produce this error
        /// </summary>
        [EnumMember(Value = "4014")]
        SFUpdateError = 4014,

        /// <summary>
        /// Database Generic
        /// </summary>
        [EnumMember(Value = "4020")]
        DBError = 4020,

        /// <summary>
        /// Applied to all database write, that can produce this error
        /// </summary>
        [EnumMember(Value = "4021")]
        DBCreateError = 4021,

        /// <summary>
        /// Applied to all database deletes, that can produce this error
        /// </summary>
        [EnumMember(Value = "4022")]
        DBDeleteError = 4022,

        /// <summary>   
        /// Applied to all database updates, that can produce this error
        /// </summary>
        [EnumMember(Value = "4023")]
        DBUpdateError = 4023,

        /// <summary>
        /// Applied to all database selections, that can produce this error
        /// </summary>
        [EnumMember(Value = "4024")]
        DBSelectionError = 4024,

        /// <summary>
        /// The object is not found or user does not have the permissions
        /// </summary>
        [EnumMember(Value = "4025")]
        RecordsNotFoundError = 4025,

        /// <summary>
        /// Error related to compatibility, replaced by MustUpdateUnitsError
        /// </summary>
        [EnumMember(Value = "4026")]
        UpdateUnitError = 4026,

        /// <summary>
        /// Error related to non-compatibility of previously created ESM in ES Elevator
        /// </summary>
        [EnumMember(Value = "4027")]
        CreateUnitError = 4027,

        /// <summary>
        /// Any error related to permissions
        /// </summary>
        [EnumMember(Value = "4030")]
        PermissionsError = 4030,

        /// <summary>
        /// Incomplete operation on the object
        /// </summary>
        [EnumMember(Value = "4031")]
        ManageError = 4031,

        /// <summary>
        /// The total cost of all jobs exceeds the specified contract limit
        /// (If the limit is specified and same job is not included)
        /// </summary>
        [EnumMember(Value = "4032")]
        TotalCountError = 4032,

        /// <summary>
        /// Worker generic, jobs processing
        /// </summary>
        [EnumMember(Value = "4040")]
        WorkerError = 4040,

        /// <summary>
        /// Worker document processing
        /// </summary>
        [EnumMember(Value = "4041")]
        WorkerDocumentError = 4041,

        /// <summary>
        /// Worker shaft processing
        /// </summary>
        [EnumMember(Value = "4042")]
        WorkerShaftError = 4042,

        /// <summary>
        /// Worker floors processing
        /// </summary>
        [EnumMember(Value = "4043")]
        WorkerFloorError = 4043,

        /// <summary>
        /// Worker sheets processing
        /// </summary>
        [EnumMember(Value = "4044")]
        WorkerSheetError = 4044,

        /// <summary>
        /// Worker template processing
        /// </summary>
        [EnumMember(Value = "4045")]
        WorkerTemplateError = 4045,

        /// <summary>
        /// S3 generic
        /// </summary>
        [EnumMember(Value = "4050")]
        S3Error = 4050,

        /// <summary>
        /// S3 find file error
        /// </summary>
        [EnumMember(Value = "4051")]
        S3FindError = 4051,

        /// <summary>
        /// S3 upload file error
        /// </summary>
        [EnumMember(Value = "4052")]
        S3UpoadError = 4052,

        /// <summary>
        /// S3 download file error
        /// </summary>
        [EnumMember(Value = "4053")]
        S3DownloadError = 4053,

        /// <summary>
        /// S3 delete file error
        /// </summary>
        [EnumMember(Value = "4054")]
        S3DeleteError = 4054,

        /// <summary>
        /// S3 copy folder error
        /// </summary>
        [EnumMember(Value = "4055")]
        S3CopyError = 4055,

        /// <summary>
        /// Sending request with invalid props
        /// </summary>
        [EnumMember(Value = "5000")]
        ModelStateIsNotValid = 5000,
    }



    /// <summary>
    /// No JsonConverter is applied here, so Newtonsoft writes these as integers and the EnumMember
    /// strings play no part in JSON.
    /// </summary>
    [Flags]
    public enum ShaftsModes
    {
        [Description("None")]
        [EnumMember(Value = "0")]
        smNone                      = 0x00000000,

        /// <summary>
        /// The low two bits hold one alignment choice, not independent flags: compare (value &amp;
        /// smBankAlignmentMask) to Left, Center or Right instead of testing bits one at a time.
        /// </summary>
        [Description("Mask for alignment settings")]
        [EnumMember(Value = "3")]
        smBankAlignmentMask         = 0x00000003,    //  mask of alignment bits

        [Description("Align left edge of interor shaft volumes")]
        [EnumMember(Value = "1")]
        smBankAlignmentLeft         = 0x00000001,    //  align left edges of intermost shaft volumes

        [Description("Align centers of interor shaft volumes")]
        [EnumMember(Value = "2")]
        smBankAlignmentCenter       = 0x00000002,    //  align centers of intermost shaft volumes

        /// <summary>
        /// Right equals Left | Center (3), so HasFlag(smBankAlignmentLeft) is also true for Right;
        /// only the masked comparison tells them apart.
        /// </summary>
        [Description("Align right edge of interor shaft volumes")]
        [EnumMember(Value = "3")]
        smBankAlignmentRight        = 0x00000003,    //  align right edges of intermost shaft volumes

        [Description("All shafts share one machine room")]
        [EnumMember(Value = "4")]
        smSharedMachineRoom         = 0x00000004,    //  all shafts share one machine room

        /// <summary>
        /// The numeric value 6 overlaps Center (2) and smSharedMachineRoom (4) and differs from the
        /// EnumMember string "8"; bit tests against it match those flags too.
        /// </summary>
        [Description("All shafts share material settings")]
        [EnumMember(Value = "8")]
        smSharedFloorCeilingMaterial= 0x00000006,

        /// <summary>
        /// Bit 16 reports that sharing one machine room is not allowed for the current shafts.
        /// </summary>
        [Description("slmSharedMachineRoom cannot be set, machine rooms are too different")]
        [EnumMember(Value = "16")]
        smSharedMachineRoomNotPossible = 0x00000010,    
    }

    /// <summary>
    /// Serialized by name; None leaves the order unset rather than being an alias for either
    /// direction.
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum SortDirection
    {

        [EnumMember(Value = "0")]
        None = 0,

        [EnumMember(Value = "1")]
        Ascending = 1,

        [EnumMember(Value = "2")]
        Descending = 2,
    }

    /// <summary>
    /// Only one filter kind is chosen at a time; the values are sequential and not meant to be
    /// combined.
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum SalesRepsFilterType
    {
        [EnumMember(Value = "0")]
        None = 0,

        [EnumMember(Value = "1")]
        NameEmailAccount = 1,

        [EnumMember(Value = "2")]
        ProductCode = 2,

        [EnumMember(Value = "3")]
        ProductName = 3,

        [EnumMember(Value = "4")]
        SalesRegionCode = 4,

        [EnumMember(Value = "5")]
        SalesRegionName = 5,
    }

    /// <summary>
    /// Enum that represents what units will be used for measurement
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum UnitsType
    {
        /// <summary>
        /// None means no unit system was chosen; neither Metric nor Imperial is assumed.
        /// </summary>
        [EnumMember(Value = "0")]
        None = 0,

        [EnumMember(Value = "1")]
        Metric = 1,

        [EnumMember(Value = "2")]
        Imperial = 2,
    }
}
