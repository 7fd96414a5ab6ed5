// Stands in for Revit's API (the host program): the enumerations the add-in uses. Values are the stand-in's own.
namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Holds only a few members, while Revit's enumeration has many more.
    /// </summary>
    public enum BuiltInParameter
    {
        INVALID = -1,
        LEVEL_IS_BUILDING_STORY = -1000101,
        FAMILY_LEVEL_PARAM = -1000201,
        FAMILY_BASE_LEVEL_PARAM = -1000202,
        FAMILY_TOP_LEVEL_PARAM = -1000203,
        FAMILY_BASE_LEVEL_OFFSET_PARAM = -1000204,
        FAMILY_TOP_LEVEL_OFFSET_PARAM = -1000205,
        INSTANCE_ELEVATION_PARAM = -1000206,
        INSTANCE_FREE_HOST_OFFSET_PARAM = -1000207,
    }

    public enum BuiltInCategory
    {
        // MibeRioEaoRevit's Helper tells these two categories apart by these id values.
        OST_GenericModel = -2000151,
        OST_SpecialityEquipment = -2001350,
        OST_ProjectInformation = -2000103,
        OST_Levels = -2000104,
    }

    public enum StorageType
    {
        None = 0,
        Integer = 1,
        Double = 2,
        String = 3,
        ElementId = 4,
    }

    public enum ViewType
    {
        FloorPlan = 1,
        Elevation = 3,
    }

    public enum FamilyPlacementType
    {
        OneLevelBased = 0,
        TwoLevelsBased = 2,
    }

    public enum ImportUnit
    {
        Default = 0,
        Millimeter = 4,
    }

    public enum ImportColorMode
    {
        Inverted = 0,
        Preserved = 1,
    }

    public enum ImportPlacement
    {
        Centered = 1,
    }

    public enum CheckoutStatus
    {
        OwnedByOtherUser = 0,
        OwnedByCurrentUser = 1,
        NotOwned = 2,
    }

    public enum ModelUpdatesStatus
    {
        CurrentWithCentral = 0,
        UpdatedInCentral = 1,
        DeletedInCentral = 2,
    }

    public enum FamilySource
    {
        Family = 0,
    }
}
