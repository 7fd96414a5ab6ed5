/*
 * Maps an XML tree where an LDXEntries element holds LDXEntry elements, each of which holds
 * LDXLandingDoor elements, and every level carries its name in the "n" attribute. The array
 * setters point each assigned child's Parent back at its container, so a tree read from XML knows
 * its owners. GetLoopObjects on each level returns its direct children as a flat BaseNode list.
 * The outer level turns a missing list into an empty array, while the inner level leaves a missing
 * door list null and checks for it instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MibeRio.LDBIM.Import.XML;

namespace MibeRio.LDBIM.Import.BimExchange
{
    [Serializable, System.Xml.Serialization.XmlType("LDXEntries")]
    public class BimExchangeLDXEntries : BaseCompNode
    {
        public BimExchangeLDXEntries()
        {

        }

        [System.Xml.Serialization.XmlAttribute("n")]
        public string TreeName { get; set; }


        private BimExchangeLDXEntry[] m_LDXEntry;
        [System.Xml.Serialization.XmlElement("LDXEntry")]
        public BimExchangeLDXEntry[] LDXEntry
        {
            get
            {
                // A null list is replaced by an empty array and kept, so readers and
                // GetLoopObjects never see null here. A null assigned through the setter reads
                // back as empty.
                if (m_LDXEntry == null)
                {
                    List<BimExchangeLDXEntry> newLDXEntryList = new List<BimExchangeLDXEntry>();
                    m_LDXEntry = newLDXEntryList.ToArray();
                }
                return m_LDXEntry;
            }
            set
            {
                m_LDXEntry = value;
                if (m_LDXEntry != null)
                {
                    foreach (BimExchangeLDXEntry item in m_LDXEntry)
                    {
                        if (item.Parent != this)
                            item.Parent = this;
                    }
                }
            }
        }

        internal override List<BaseNode> GetLoopObjects()
        {
            List<BaseNode> baseNodeList = new List<BaseNode>();
            // No null check is needed, because the getter above always returns an array.
            baseNodeList.AddRange(LDXEntry);
            return baseNodeList;
        }

    }
    [Serializable, System.Xml.Serialization.XmlType("LDXEntry")]
    public class BimExchangeLDXEntry : BaseCompNode
    {
        public BimExchangeLDXEntry()
        {

        }

        [System.Xml.Serialization.XmlAttribute("n")]
        public string TreeName { get; set; }


        private BimExchangeLDXLandingDoor[] m_LDXLandingDoor;
        [System.Xml.Serialization.XmlElement("LDXLandingDoor")]
        public BimExchangeLDXLandingDoor[] LDXLandingDoor
        {
            get
            {
                return m_LDXLandingDoor;
            }
            set
            {
                m_LDXLandingDoor = value;
                if (m_LDXLandingDoor != null)
                {
                    foreach (BimExchangeLDXLandingDoor item in m_LDXLandingDoor)
                    {
                        if (item.Parent != this)
                            item.Parent = this;
                    }
                }
            }
        }

        internal override List<BaseNode> GetLoopObjects()
        {
            List<BaseNode> baseNodeList = new List<BaseNode>();
            // Unlike the entries list, this getter returns null when no doors were assigned, so
            // the check keeps AddRange from throwing ArgumentNullException.
            if (LDXLandingDoor != null)
                baseNodeList.AddRange(LDXLandingDoor);
            return baseNodeList;
        }

    }
}
