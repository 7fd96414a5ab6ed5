using System;
using MibeRio.LDBIM.Import.XML;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import
{
    /// <summary>Represents a DOUBLE value.</summary>
    [Serializable]
    [XmlType("WbDouble")]
    public class BimExchangeWbDouble : BaseNode
    {


        /// <summary>Standard constructor.</summary>
        public BimExchangeWbDouble() { }

        /// <summary>Gets or sets the name.</summary>
        [XmlAttribute("n")]
        public string Name { get; set; }
        /// <summary>Gets or sets the value.</summary>
        [XmlAttribute("v")]
        public double Value { get; set; }
    }

    /// <summary>Represents a LONG value.</summary>
    [Serializable]
    [XmlType("WbLong")]
    public class BimExchangeWbLong : BaseNode
    {

        /// <summary>Standard constructor.</summary>
        public BimExchangeWbLong() { }

        /// <summary>Gets or sets the name.</summary>
        [XmlAttribute("n")]
        public string Name { get; set; }
        /// <summary>Gets or sets the value.</summary>
        [XmlAttribute("v")]
        public long Value { get; set; }
    }

    /// <summary>Represents a string value.</summary>
    [Serializable]
    [XmlType("WbString")]
    public class BimExchangeWbString : BaseNode
    {

        /// <summary>Standard constructor.</summary>
        public BimExchangeWbString() { }

        /// <summary>Gets or sets the name.</summary>
        [XmlAttribute("n")]
        public string Name { get; set; }
        /// <summary>Gets or sets the value.</summary>
        [XmlAttribute("v")]
        public string Value { get; set; }
    }

}
