/*
 * Holds one LDX table node with named string, double and long values, each accepted under two XML
 * element names: the LDX-prefixed one and an older one without the prefix. Deserialization fills a
 * separate backing array for each name. The public WbStrings, WbDoubles and WbLongs getters return
 * the prefixed array when it exists and otherwise the older one, so only one of the two is read.
 * The older-name properties always return null, so XmlSerializer reads them but writes no element
 * for them. DD_Z_X2, DD_Z_X5, DD_DW and DT_K look up a value by case-insensitive name and keep it
 * once found.
 */
using System;
using MibeRio.LDBIM.Import.XML;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import
{
    /// <summary>Represents a LDX table element</summary>
    [Serializable]
    [XmlType("LDXTable")]
    public class BimExchangeLDXTable : BaseCompNode
    {
        /// <summary>
        /// The fields without the suffix hold values read from the prefixed elements; the *Alt
        /// fields hold the same kinds of values read from the older element names.
        /// </summary>
        BimExchangeWbString[] m_WbStrings;
        BimExchangeWbString[] m_WbStringsAlt;
        BimExchangeWbDouble[] m_WbDoubles;
        BimExchangeWbDouble[] m_WbDoublesAlt;
        BimExchangeWbLong[] m_WbLongs;
        BimExchangeWbLong[] m_WbLongsAlt;

        /// <summary>Gets or sets the name.</summary>
        [XmlAttribute("n")]
        public string TreeName { get; set; }

        /// <summary>Gets or sets the WbStrings objects.</summary>
        [XmlElement("LDXWbString")]
        public BimExchangeWbString[] WbStrings
        {
            // If both element forms are present, the prefixed array wins and the older one is
            // ignored entirely; the two are never merged.
            get { return m_WbStrings != null ? m_WbStrings : m_WbStringsAlt; }
            set
            {
                // This setter fills only the primary array; the alternative arrays are filled only
                // through the *OldForXMLOnly setters.
                m_WbStrings = value;
                if (value != null)
                {
                    foreach (BimExchangeWbString lgItem in value)
                    {
                        if (lgItem.Parent != this)
                            lgItem.Parent = this;
                    }
                }
            }
        }
        /// <summary>Gets or sets the WbDoubles objects.</summary>
        [XmlElement("LDXWbDouble")]
        public BimExchangeWbDouble[] WbDoubles
        {
            get { return m_WbDoubles != null ? m_WbDoubles : m_WbDoublesAlt; }
            set
            {
                m_WbDoubles = value;
                if (value != null)
                {
                    foreach (BimExchangeWbDouble lgItem in value)
                    {
                        if (lgItem.Parent != this)
                            lgItem.Parent = this;
                    }
                }
            }
        }
        /// <summary>Gets or sets the WbLongs objects.</summary>
        [XmlElement("LDXWbLong")]
        public BimExchangeWbLong[] WbLongs
        {
            get { return m_WbLongs != null ? m_WbLongs : m_WbLongsAlt; }
            set
            {
                m_WbLongs = value;
                if (value != null)
                {
                    foreach (BimExchangeWbLong lgItem in value)
                    {
                        if (lgItem.Parent != this)
                            lgItem.Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// Lookup caches; null means the value has not been found yet.
        /// </summary>
        double? m_DD_Z_X2;
        double? m_DD_Z_X5;
        double? m_DD_DW;
        long? m_DT_K;
        [XmlIgnore]
        public double? DD_Z_X2
        {
            get
            {
                // Only a found value is cached. A missing name leaves the field null, so the
                // search runs again on the next read, and a cached value ignores later changes to
                // WbDoubles.
                if (!m_DD_Z_X2.HasValue)
                    m_DD_Z_X2 = GetDoubleValueForName("DD_Z_X2");
                return m_DD_Z_X2;
            }
        }
        [XmlIgnore]
        public double? DD_Z_X5
        {
            get
            {
                if (!m_DD_Z_X5.HasValue)
                    m_DD_Z_X5 = GetDoubleValueForName("DD_Z_X5");
                return m_DD_Z_X5;
            }
        }
        [XmlIgnore]
        public double? DD_DW
        {
            get
            {
                if (!m_DD_DW.HasValue)
                    m_DD_DW = GetDoubleValueForName("DD_DW");
                return m_DD_DW;
            }
        }
        [XmlIgnore]
        public long? DT_K
        {
            get
            {
                if (!m_DT_K.HasValue)
                    m_DT_K = GetLongValueForName("DT_K");
                return m_DT_K;
            }
        }

        /// <summary>
        /// Returns the value of the first double entry whose name matches case-insensitively, or
        /// null when none matches or no doubles were read; every entry needs a non-null Name,
        /// because it is upper-cased without a check.
        /// </summary>
        double? GetDoubleValueForName(string name)
        {
            if (WbDoubles == null)
                return null;
            foreach (BimExchangeWbDouble pCmd in WbDoubles)
            {
                if (pCmd.Name.ToUpperInvariant() == name.ToUpperInvariant())
                    return pCmd.Value;
            }

            return null;
        }
        /// <summary>
        /// Same first-match, case-insensitive search as GetDoubleValueForName, run over the long
        /// entries.
        /// </summary>
        long? GetLongValueForName(string name)
        {
            if (WbLongs == null)
                return null;
            foreach (BimExchangeWbLong pCmd in WbLongs)
            {
                if (pCmd.Name.ToUpperInvariant() == name.ToUpperInvariant())
                    return pCmd.Value;
            }

            return null;
        }

        /// <summary>
        /// Receives the older WbString elements during deserialization; the getter returns null, so
        /// nothing is written under this name.
        /// </summary>
        [XmlElement("WbString")]
        public BimExchangeWbString[] WbStringsOldForXMLOnly
        {
            get { return null; }
            set
            {
                // Stored apart from m_WbStrings, so the WbStrings getter uses it only when no
                // prefixed elements were read.
                m_WbStringsAlt = value;
                if (value != null)
                {
                    foreach (BimExchangeWbString lgItem in value)
                    {
                        if (lgItem.Parent != this)
                            lgItem.Parent = this;
                    }
                }
            }
        }
        [XmlElement("WbDouble")]
        public BimExchangeWbDouble[] WbDoublesOldForXMLOnly
        {
            get { return null; }
            set
            {
                m_WbDoublesAlt = value;
                if (value != null)
                {
                    foreach (BimExchangeWbDouble lgItem in value)
                    {
                        if (lgItem.Parent != this)
                            lgItem.Parent = this;
                    }
                }
            }
        }
        [XmlElement("WbLong")]
        public BimExchangeWbLong[] WbLongsOldForXMLOnly
        {
            get { return null; }
            set
            {
                m_WbLongsAlt = value;
                if (value != null)
                {
                    foreach (BimExchangeWbLong lgItem in value)
                    {
                        if (lgItem.Parent != this)
                            lgItem.Parent = this;
                    }
                }
            }
        }
    }

}
