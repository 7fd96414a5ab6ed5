/*
 * One converted component entry, serialized as xtceaEaxLDBimComp; pLDBimComps points back to the
 * owning list and is not serialized.
 */
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    [XmlType("xtceaEaxLDBimComp")]
    public class LDBimComp : BaseCompNode
    {
        public LDBimComp()
        {
        }
        [XmlIgnore]
        public LDBimComps pLDBimComps { get; set; }
        public string Mode { get; set; }
        public string LDTreeName { get; set; }

        public string RootClass { get; set; }
    }
}
