/*
 * A name/value pair read from the n and v attributes of an LDXObjectDim element. The value is kept
 * as raw text.
 */
using MibeRio.LDBIM.Import.XML;
using System;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import;

[Serializable]
[XmlType("LDXObjectDim")]
public class BimExchangeLDXObjectDim : BaseCompNode
{
    public BimExchangeLDXObjectDim()
    {
    }
    [XmlAttribute("n")]
    public string ValueName { get; set; }

    [XmlAttribute("v")]
    public string Value { get; set; }
}
