/*
 * Describes one building level serialized as xtceaBimFloor; RevitLevelID is the key that
 * Floors.GetFloorByRevitID compares against.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    /**
     * Floors must be sorted from lowest to highest
     */
    [Serializable()]
    [XmlType("xtceaBimFloor")]
    public class Floor : BaseNode
    {
        public Floor()
        {
        }
        public string FloorDescription { get; set; }
        public string RevitLevelID { get; set; }
        public double Elevation { get; set; }
        public double ProjectElevation { get; set; }
        public double Area { get; set; }
        public int IX {  get; set; }

    }
}
