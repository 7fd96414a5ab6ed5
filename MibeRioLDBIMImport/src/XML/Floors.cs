/*
 * Keeps the project's levels as Floor items written inline as repeated xtceaBimFloor elements with
 * no wrapper element, and finds a level by its Revit id.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    [Serializable()]
    [XmlType("Floors")]
    public class Floors : BaseNode
    {
        private List<Floor> m_FloorList;

        /// <summary>
        /// TopFloor and BaseFloor are kept out of the XML and are not set anywhere in this class.
        /// </summary>
        [XmlIgnore]
        internal Floor TopFloor { get; set; }
        [XmlIgnore]
        internal Floor BaseFloor { get; set; }

        public Floors()
        {
            m_FloorList = new List<Floor>();
        }

        [XmlElement(ElementName = "xtceaBimFloor", Type = typeof(Floor))]
        public List<Floor> FloorList
        {
            get => m_FloorList; set
            {
                m_FloorList = value;
            }
        }

        /// <summary>
        /// Linear scan with ordinal string comparison; returns the first level whose id matches, or
        /// null when none does, including on an empty list.
        /// </summary>
        internal Floor GetFloorByRevitID(string id)
        {
            foreach (Floor level in FloorList)
                if (level.RevitLevelID == id)
                    return level;
            return null;
        }

        internal override List<BaseNode> GetLoopObjects()
        {
            List<BaseNode> result = new List<BaseNode>();
            result.AddRange(FloorList);
            return result;
        }
    }
}
