/*
 * Holds the shafts of an LDX document as an array bound to repeated LDXShaft elements. It exposes
 * them to the node walk through GetLoopObjects.
 */
using MibeRio.LDBIM.Import.XML;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import;

[Serializable]
[XmlType("LDXDocument")]
public class BimExchangeLDXDocument : BaseCompNode
{
    #region DATA OBJECTS
    private BimExchangeLDXShaft[] m_LDXShafts;
    #endregion

    public BimExchangeLDXDocument()
    {
    }
    #region ALTDATA OBJECT-GROUPS
    [XmlElement("LDXShaft")]
    public BimExchangeLDXShaft[] LDXShafts
    {
        get
        {
            // An empty array, not null, is returned when the XML has no shafts, so the AddRange in
            // GetLoopObjects never receives null.
            if (m_LDXShafts == null)
            {
                List<BimExchangeLDXShaft> LDXlist = new List<BimExchangeLDXShaft>();
                m_LDXShafts = LDXlist.ToArray();  // This may be empty
            }
            return m_LDXShafts;
        }
        set => m_LDXShafts = value;
    }
    #endregion

    internal override List<BaseNode> GetLoopObjects()
    {
        List<BaseNode> nodes = new List<BaseNode>();
        nodes.AddRange(LDXShafts);
        return nodes;
    }
}
