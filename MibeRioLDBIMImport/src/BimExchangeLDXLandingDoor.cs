/*
 * A landing door node with a tree name, its LDX tables and its name/value dimension entries.
 * Assigning either array reparents every element to this door, and XML deserialization assigns
 * them that way too. HEIGHT is read from the dimension entries and cached after the first
 * successful parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MibeRio.LDBIM.Import.XML;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import;

[Serializable]
[XmlType("LDXLandingDoor")]
public class BimExchangeLDXLandingDoor : BaseCompNode
{
    #region DATA OBJECTS
    private BimExchangeLDXTable[] m_LDXTableInLandingDoor;
    private BimExchangeLDXObjectDim[] m_LDXObjectsDimInLandingDoor;

    private double? m_HEIGHT;
    #endregion

    public BimExchangeLDXLandingDoor()
    {
    }

    [XmlAttribute("n")]
    public string TreeName { get; set; }

    #region ALTDATA OBJECT-GROUPS
    [XmlElement("LDXTable")]
    public BimExchangeLDXTable[] LDXTableInLandingDoor
    {
        get => m_LDXTableInLandingDoor;
        set
        {
            m_LDXTableInLandingDoor = value;
            // Each element's Parent is pointed at this door, so anything that walks up from a
            // table finds its owner. A null array is stored as is.
            if (m_LDXTableInLandingDoor != null)
            {
                foreach (BimExchangeLDXTable item in m_LDXTableInLandingDoor)
                {
                    if (item.Parent != this)
                        item.Parent = this;
                }
            }
        }
    }
    [XmlElement("LDXObjectDim")]
    public BimExchangeLDXObjectDim[] LDXObjectsDimInLandingDoor
    {
        get => m_LDXObjectsDimInLandingDoor;
        set
        {
            m_LDXObjectsDimInLandingDoor = value;
            if (m_LDXObjectsDimInLandingDoor != null)
            {
                foreach (BimExchangeLDXObjectDim item in m_LDXObjectsDimInLandingDoor)
                {
                    if (item.Parent != this)
                        item.Parent = this;
                }
            }
        }
    }
    [XmlIgnore]
    public double? HEIGHT
    {
        get
        {
            // Only a successfully parsed value is cached. When no HEIGHT entry exists or its text
            // does not parse, the lookup runs again on every read. The property has no setter, so
            // changing the dimension array after a successful read leaves the old value in place.
            if (m_HEIGHT == null)
                m_HEIGHT = GetDoubleValue("HEIGHT");
            return m_HEIGHT;
        }
    }


    private double? GetDoubleValue(string name)
    {
        string value = GetValueForName(name);
        // Parsed with the invariant culture, so the file uses a point as the decimal separator.
        if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result))
            return result;
        return null;
    }
    private string GetValueForName(string name)
    {
        if (LDXObjectsDimInLandingDoor == null)
            return null;
        foreach (BimExchangeLDXObjectDim baseObject in LDXObjectsDimInLandingDoor)
        {
            // The name match ignores case, so an entry named "height" satisfies HEIGHT. The first
            // matching entry wins, and later duplicates are ignored.
            if (baseObject.ValueName.ToUpperInvariant() == name.ToUpperInvariant())
                return baseObject.Value;
        }
        return null;
    }

    #endregion

    /// <summary>
    /// Either array is null when the XML has no elements of that kind; such an array is skipped.
    /// </summary>
    internal override List<BaseNode> GetLoopObjects()
    {
        // Tables are added before dimension entries, so the walk visits them in that order.
        List<BaseNode> nodes = new List<BaseNode>();
        if (LDXTableInLandingDoor != null)
            nodes.AddRange(LDXTableInLandingDoor);
        if (LDXObjectsDimInLandingDoor != null)
            nodes.AddRange(LDXObjectsDimInLandingDoor);
        return nodes;
    }
}
