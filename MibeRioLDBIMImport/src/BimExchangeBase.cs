/*
 * Base type holding a Parent link that XML serialization skips.
 */
using System.Xml.Serialization;
using MibeRio.LDBIM.Import.XML;

namespace MibeRio.LDBIM.Import;

public class BimExchangeBase
{
    public BimExchangeBase()
    {
    }

    [XmlIgnore]
    public BimExchangeBase Parent { get; set; }
}
