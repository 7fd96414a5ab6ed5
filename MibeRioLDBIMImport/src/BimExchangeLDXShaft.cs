/*
 * Holds one shaft node read from the LDX XML, with its dimension entries and its entry groups.
 * Each array links its elements back to this shaft as their parent when it is assigned. The
 * numeric properties from Pit to W_O all take the same path: find a dimension entry by a
 * case-insensitive name, parse its text with the invariant culture, and return zero when the entry
 * is absent or not a number. GetLoopObjects returns both child arrays as one list, dimensions
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MibeRio.LDBIM.Import.XML;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import
{
    /// <summary>Represents the Shaft element.</summary>
    [Serializable]
    [XmlType("LDXShaft")]
    public class BimExchangeLDXShaft : BaseCompNode
    {
        /// <summary>
        /// Backing array for LDXObjectDims; it stays null until it is set, and the getter turns
        /// null into an empty array on first read.
        /// </summary>
        BimExchangeLDXObjectDim[] m_LDXObjectDims;
        MibeRio.LDBIM.Import.BimExchange.BimExchangeLDXEntries[] m_LDXEntries;

        /// <summary> Standard constructor.</summary>
        public BimExchangeLDXShaft() { }

        /// <summary>Gets or sets the ObjectDim objects.</summary>
        [XmlElement("LDXObjectDim")]
        public BimExchangeLDXObjectDim[] LDXObjectDims
        {
            get
            {
                // A null array, whether never set or set to null, is replaced by an empty one, so
                // GetValueForName, GetLoopObjects and the dimension getters never see null.
                if (m_LDXObjectDims == null)
                {
                    List<BimExchangeLDXObjectDim> arr = new List<BimExchangeLDXObjectDim>();

                    m_LDXObjectDims = arr.ToArray();
                }
                return this.m_LDXObjectDims;
            }
            set
            {
                m_LDXObjectDims = value;
                // Links each element back to this shaft and leaves elements that already point
                // here untouched; every element must be non-null, because Parent is read on each.
                if (m_LDXObjectDims != null)
                {
                    foreach (BimExchangeLDXObjectDim lgItem in m_LDXObjectDims)
                    {
                        if (lgItem.Parent != this)
                            lgItem.Parent = this;
                    }
                }
            }
        }

        /// <summary>Gets or sets the Entries objects.</summary>
        [XmlElement("LDXEntries")]
        public MibeRio.LDBIM.Import.BimExchange.BimExchangeLDXEntries[] LDXEntries
        {
            get
            {
                // Same null-to-empty substitution as LDXObjectDims, so GetLoopObjects can add the
                // entry groups without a null check.
                if (m_LDXEntries == null)
                {
                    List<MibeRio.LDBIM.Import.BimExchange.BimExchangeLDXEntries> arr = new List<MibeRio.LDBIM.Import.BimExchange.BimExchangeLDXEntries>();

                    m_LDXEntries = arr.ToArray();
                }
                return this.m_LDXEntries;
            }
            set
            {
                m_LDXEntries = value;
                // Same parent linking as LDXObjectDims, applied to the entry groups.
                if (m_LDXEntries != null)
                {
                    foreach (MibeRio.LDBIM.Import.BimExchange.BimExchangeLDXEntries lgItem in m_LDXEntries)
                    {
                        if (lgItem.Parent != this)
                            lgItem.Parent = this;
                    }
                }
            }
        }

        /// <summary>Gets or sets the tree name.</summary>
        [XmlAttribute("n")]
        public string TreeName { get; set; }

        /// <summary>
        /// Each field holds the last parsed value of one dimension; every read of the matching
        /// property overwrites it, so it does not keep a value between reads.
        /// </summary>
        double? m_Pit;
        double? m_Width;
        double? m_Height;
        double? m_Depth;
        double? m_Head;
        double? m_LiftTravel;
        double? m_X0;
        double? m_Y0;
        double? m_Z0;
        double? m_W_1;
        double? m_W_2;
        double? m_W_3;
        double? m_W_4;
        double? m_W_U;
        double? m_W_O;

        /// <summary>Gets or sets the Pit value.</summary>
        [XmlIgnore]
        public double Pit
        {
            get
            {
                // LDXObjectDims never returns null, so this lookup runs on every read and shows
                // any change to the dimension entries at once.
                if (LDXObjectDims != null)
                    m_Pit = GetDoubleValue("PIT");
                // A missing or unparseable PIT gives 0, which looks the same to a caller as a
                // stored zero.
                return m_Pit.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the Width value.</summary>
        [XmlIgnore]
        public double Width
        {
            get
            {
                if (LDXObjectDims != null)
                    m_Width = GetDoubleValue("WIDTH");
                return m_Width.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the Height value.</summary>
        [XmlIgnore]
        public double Height
        {
            get
            {
                if (LDXObjectDims != null)
                    m_Height = GetDoubleValue("HEIGHT");
                return m_Height.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the Depth value.</summary>
        [XmlIgnore]
        public double Depth
        {
            get
            {
                if (LDXObjectDims != null)
                    m_Depth = GetDoubleValue("DEPTH");
                return m_Depth.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the Head value.</summary>
        [XmlIgnore]
        public double Head
        {
            get
            {
                if (LDXObjectDims != null)
                    m_Head = GetDoubleValue("HEAD");
                return m_Head.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the Lift Travel value.</summary>
        [XmlIgnore]
        public double LiftTravel
        {
            get
            {
                // The name searched for is LIFT_TRAVEL, with an underscore, unlike the property
                // name.
                if (LDXObjectDims != null)
                    m_LiftTravel = GetDoubleValue("LIFT_TRAVEL");
                return m_LiftTravel.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the X0 value.</summary>
        [XmlIgnore]
        public double X0
        {
            get
            {
                if (LDXObjectDims != null)
                    m_X0 = GetDoubleValue("X0");
                return m_X0.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the Y0 value.</summary>
        [XmlIgnore]
        public double Y0
        {
            get
            {
                if (LDXObjectDims != null)
                    m_Y0 = GetDoubleValue("Y0");
                return m_Y0.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the Z0 value.</summary>
        [XmlIgnore]
        public double Z0
        {
            get
            {
                if (LDXObjectDims != null)
                    m_Z0 = GetDoubleValue("Z0");
                return m_Z0.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the W_1 value.</summary>
        [XmlIgnore]
        public double W_1
        {
            get
            {
                if (LDXObjectDims != null)
                    m_W_1 = GetDoubleValue("W_1");
                return m_W_1.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the W_2 value.</summary>
        [XmlIgnore]
        public double W_2
        {
            get
            {
                if (LDXObjectDims != null)
                    m_W_2 = GetDoubleValue("W_2");
                return m_W_2.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the W_3 value.</summary>
        [XmlIgnore]
        public double W_3
        {
            get
            {
                if (LDXObjectDims != null)
                    m_W_3 = GetDoubleValue("W_3");
                return m_W_3.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the W_4 value.</summary>
        [XmlIgnore]
        public double W_4
        {
            get
            {
                if (LDXObjectDims != null)
                    m_W_4 = GetDoubleValue("W_4");
                return m_W_4.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the W_U value.</summary>
        [XmlIgnore]
        public double W_U
        {
            get
            {
                if (LDXObjectDims != null)
                    m_W_U = GetDoubleValue("W_U");
                return m_W_U.GetValueOrDefault();
            }
        }
        /// <summary>Gets or sets the W_O value.</summary>
        [XmlIgnore]
        public double W_O
        {
            get
            {
                if (LDXObjectDims != null)
                    m_W_O = GetDoubleValue("W_O");
                return m_W_O.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Returns the named dimension as a double, or null when no entry has that name or its text
        /// is not a number; the property getters turn that null into 0.
        /// </summary>
        double? GetDoubleValue(string name)
        {
            string sValue = GetValueForName(name);
            double dByName;
            // The invariant culture means '.' is the decimal point on any machine locale;
            // surrounding whitespace, a leading or trailing sign, thousands separators and an
            // exponent are accepted, so ' 12.5- ' gives -12.5 and '2.5E3' gives 2500, while a null
            // string makes TryParse return false.
            if (double.TryParse(sValue,
                System.Globalization.NumberStyles.AllowLeadingWhite |
                System.Globalization.NumberStyles.AllowTrailingWhite |
                System.Globalization.NumberStyles.AllowLeadingSign |
                System.Globalization.NumberStyles.AllowTrailingSign |
                System.Globalization.NumberStyles.AllowDecimalPoint |
                System.Globalization.NumberStyles.AllowThousands |
                System.Globalization.NumberStyles.Integer |
                System.Globalization.NumberStyles.AllowExponent
                , System.Globalization.CultureInfo.InvariantCulture, out dByName))
                return dByName;
            return null;
        }

        /// <summary>
        /// Linear search over the dimension entries; the first entry whose name matches wins, and
        /// any later duplicates are ignored.
        /// </summary>
        string GetValueForName(string name)
        {
            if (LDXObjectDims == null)
                return null;
            foreach (BimExchangeLDXObjectDim pCmd in LDXObjectDims)
            {
                // Both sides are upper-cased with the invariant culture, so 'pit' matches 'PIT';
                // the null-conditional operators skip null elements and entries without a
                // ValueName.
                if (pCmd?.ValueName?.ToUpperInvariant() == name.ToUpperInvariant())
                    return pCmd.Value;
            }

            // No match, or an empty array, gives null, which GetDoubleValue passes on as null.
            return null;
        }

        /// <summary>
        /// Builds a new list on each call: all dimension entries first, then all entry groups.
        /// </summary>
        internal override List<BaseNode> GetLoopObjects()
        {
            List<BaseNode> pChildren = new List<BaseNode>();
            // Both getters return an empty array in place of null, so AddRange never receives null
            // here.
            pChildren.AddRange(LDXObjectDims);
            pChildren.AddRange(LDXEntries);

            return pChildren;
        }
    }
}
