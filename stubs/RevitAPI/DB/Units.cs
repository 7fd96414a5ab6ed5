// Stands in for Revit's API (the host program): a document's display units per kind of value.
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public static class UnitTypeId
    {
        public static ForgeTypeId Millimeters => new ForgeTypeId("autodesk.unit.unit:millimeters-1.0.1");
        public static ForgeTypeId Centimeters => new ForgeTypeId("autodesk.unit.unit:centimeters-1.0.1");
        public static ForgeTypeId Meters => new ForgeTypeId("autodesk.unit.unit:meters-1.0.1");
        public static ForgeTypeId MetersCentimeters => new ForgeTypeId("autodesk.unit.unit:metersCentimeters-1.0.1");
        internal static ForgeTypeId FeetFractionalInches => new ForgeTypeId("autodesk.unit.unit:feetFractionalInches-1.0.0");
    }

    public class FormatOptions
    {
        readonly ForgeTypeId m_unitTypeId;

        internal FormatOptions(ForgeTypeId unitTypeId) { m_unitTypeId = unitTypeId; }

        public ForgeTypeId GetUnitTypeId() => m_unitTypeId;
    }

    public class Units
    {
        readonly Dictionary<ForgeTypeId, FormatOptions> m_options = new Dictionary<ForgeTypeId, FormatOptions>();

        internal Units(UnitSystem unitSystem)
        {
            m_options[SpecTypeId.Length] = new FormatOptions(unitSystem == UnitSystem.Metric ? UnitTypeId.Millimeters : UnitTypeId.FeetFractionalInches);
        }

        /// <summary>
        /// Any spec other than length gives options with an empty unit id here, whereas Revit gives
        /// each measurable spec the document's own format options.
        /// </summary>
        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId)
            => m_options.TryGetValue(specTypeId, out var options) ? options : new FormatOptions(new ForgeTypeId());
    }
}
