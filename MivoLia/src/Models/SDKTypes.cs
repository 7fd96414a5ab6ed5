/*
 * Option sets for the SDK models: analytics selections, reporting ranges and resolutions, floor
 * level roles, hall button placement, jamb behaviour and service sides. DateTimeRange and
 * DateTimeResolution are plain choices, while the others assign each option its own bit so options
 * combine with | and are tested with &.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Security.Policy;
using System.Security.Principal;

namespace MivoLia.Models
{
    /// <summary>
    /// Types of percantages
    /// </summary>
    [Flags]
    public enum AnalyticsType
    {
        atNone = 0,

        atEGActions = 1,

        atEGDownloads = 2,

        atEGCreated = 4,

        atEGCreatedApplication = 8,

        atWLSessions = 16,

        atWLGeoRegions = 32,

        /// <summary>
        /// 2047 sets the low eleven bits: the six named flags (1 through 32, summing to 63) plus
        /// five higher bits that have no member here.
        /// </summary>
        atAll = 2047,
    }

    /// <summary>
    /// Types of date time range
    /// </summary>

    public enum DateTimeRange
    {
        dtrAllTimes = 0,

        dtrLast30Days = 1,

        dtrLast3Months = 2,

        dtrLast12Months = 3,
    }

    /// <summary>
    /// Types of time range resolution
    /// </summary>

    public enum DateTimeResolution
    {
        dtrsNone = 0,

        dtrsByDay = 1,

        dtrsByWeek = 2,

        dtrsByMonth = 3,

        dtrsByQuarter = 4,

        dtrsByYear= 5,
    }

    /// <summary>
    /// Values are bit masks combined with |, but without [Flags], ToString on a combination that
    /// matches no member prints the number instead of names.
    /// </summary>
    public enum FloorLevelModes
    {
        flmNone = 0,
        flmIndividualFloor = 0x00000001,
        /// <summary>
        /// Shares bit 1 with flmIndividualFloor; (mode &amp; flmIndividualMask) != 0 tests whether
        /// a floor is individual.
        /// </summary>
        flmIndividualMask  = 0x00000001,
        flmCreateFloor = 0x00000010,
        flmSloppyFloor = 0x00000020,
        flmEntranceLevel = 0x00000040,
        flmUserType1Level = 0x00000080,
        flmUserType2Level = 0x00000100,
        flmUserTypeLevel = flmUserType1Level | flmUserType2Level,
        /// <summary>
        /// 0x40 | 0x180 = 0x1C0: the entrance bit plus both user-type bits.
        /// </summary>
        flmProjectSpecialLevel = flmEntranceLevel | flmUserTypeLevel,

        flmBK1UserType1Level = 0x00000200,
        flmBK1UserType2Level = 0x00000400,
        flmBK1TopLevel = 0x00000800,
        flmBK1BottomLevel = 0x00001000,
        flmBK1ControllerLevel = 0x00002000,
        flmBK1EvacuationLevel = 0x00004000,
        /// <summary>
        /// The six BK1 bits 0x200 through 0x4000 combine to 0x7E00.
        /// </summary>
        flmBK1SpecialLevel = flmBK1UserType1Level | flmBK1UserType2Level | flmBK1TopLevel | flmBK1BottomLevel | flmBK1ControllerLevel | flmBK1EvacuationLevel,

        flmBK2UserType1Level = 0x00008000,
        flmBK2UserType2Level = 0x00010000,
        flmBK2TopLevel = 0x00020000,
        flmBK2BottomLevel = 0x00040000,
        flmBK2ControllerLevel = 0x00080000,
        flmBK2EvacuationLevel = 0x00100000,
        /// <summary>
        /// The six BK2 bits 0x8000 through 0x100000 combine to 0x1F8000.
        /// </summary>
        flmBK2SpecialLevel = flmBK2UserType1Level | flmBK2UserType2Level | flmBK2TopLevel | flmBK2BottomLevel | flmBK2ControllerLevel | flmBK2EvacuationLevel,

        /// <summary>
        /// 0x1C0 | 0x7E00 | 0x1F8000 = 0x1FFFC0, so any level with a bit in that range counts as
        /// special.
        /// </summary>
        flmSpecialLevel = flmProjectSpecialLevel | flmBK1SpecialLevel | flmBK2SpecialLevel,

        /// <summary>
        /// Equals flmNone; since &amp; with zero is always zero, a typical level is detected by
        /// comparing the whole value to 0.
        /// </summary>
        flmTypicalLevel = 0x00000000,
    }

    /// <summary>
    /// X0 reference bits (256 to 2048, 32768, 65536, mask 0x18F00) surround the Z0 reference bits
    /// (4096 to 16384, mask 0x7000), so split by axis with those masks.
    /// </summary>
    [Flags]
    public enum HallButtonModes
    {
        [Description("None")]
        hbmNone = 0,

        [Description("X0 shifts relative to the door width")]
        hbmXreltoDoorWidth = 256,

        [Description("X0 shifts relative to the jamb")]
        hbmXreltoJamb = 512,

        [Description("X0 shifts relative to the Rough Opening")]
        hbmXreltoRoughOpening = 1024,

        [Description("X0 shifts relative to the door center")] 
        hbmXreltoDoorCenter = 2048,

        [Description("X0 shifts relative to the shaft width")]
        hbmXreltoShaftWidth = 32768,

        [Description("X0 is located in the middle between the doors")]         
        hbmXCenterDoor2Door = 65536,

        [Description("Z0 shifts relative to the door height")] 
        hbmZreltoDoorHeight = 4096,

        [Description("Z0 shifts relative to the wall opening")]
        hbmZreltoWallOpening = 8192,

        [Description("Z0 shifts relative to the floor")]  
        hbmZreltoFloor = 16384,
    }

    /// <summary>
    /// Location bits (1, 2, 4, 256) combine with side bits (8, 16); for example hbpmEntry |
    /// hbpmLeft = 10.
    /// </summary>
    [Flags]
    public enum HallButtonPositionModes
    {
        [Description("None")]
        hbpmNone = 0,
        
        [Description("in the car")] 
        hbpmCar = 1,

        [Description("on the entry")] 
        hbpmEntry = 2,

        [Description("in the wall")] 
        hbpmWall = 4,

        [Description("in the jamb")] 
        hbpmJamb = 256,

        [Description("left from entry")] 
        hbpmLeft = 8,

        [Description("right from entry")] 
        hbpmRight = 16,
    }

    [Flags]
    public enum JambType
    {
        JT_NONE = 0,
        JT_TYPE_PORTAL = 1,
        JT_TYPE_DISABLE_DOOR_JAMB = 2,
        JT_TYPE_JAMBLEN_LEFT_EXCL_HEADHEIGHT = 16,
        JT_TYPE_JAMBLEN_RIGHT_EXCL_HEADHEIGHT = 32,
    }

    /// <summary>
    /// Enum  that represents different kind of service values that are available in the ES Layout
    /// </summary>
    [Flags]
    public enum ServiceValues
    {
        None = 0,
        Front = 1,
        Rear = 2,
        Left = 4,
        Right = 8,
        /// <summary>
        /// Sets all four side bits, giving 15.
        /// </summary>
        All = 1 + 2 + 4 + 8
    }

}
