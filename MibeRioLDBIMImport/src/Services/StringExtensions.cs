using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Services
{
    /// <summary>
    /// Translation shortcuts on message texts: "...".Get() and "...".Format(args) go through TR.
    /// </summary>
    public static class StringExtensions
    {
        public static string Get(this string original)
        {
            return TR.Get(original);
        }

        public static string Format(this string original, params object[] args)
        {
            return TR.Format(original, args);
        }
    }
}
