using System.Globalization;

namespace MibeRio.LDBIM.Import
{
    /// <summary>
    /// Number of Revit element ids that the BDS relates to an import; compared before and after
    /// bookkeeping changes.
    /// </summary>
    public readonly record struct RevitIdRelationAggregateCounter(int Count)
    {
        public override string ToString() => Count.ToString(CultureInfo.InvariantCulture);
    }
}
