using System.Collections.Generic;

namespace MibeRio.LDBIM.Import.IIGS3DRevitLatestStandard
{
    /// <summary>
    /// A product information object placed in Revit for an inserted instance.
    /// </summary>
    public class Element
    {
        public string RevitObjectID { get; set; }
    }
}

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// The product information objects that belong to an inserted instance.
    /// </summary>
    public class PIMObjects
    {
        public List<IIGS3DRevitLatestStandard.Element> Items { get; } = new List<IIGS3DRevitLatestStandard.Element>();
    }
}
