using MibeRio.LDBIM.Import.Common.Async;
using System.IO;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.Common.ModelInterfaces
{
    /// <summary>
    /// Downloads exported elevator models as streams; the caller disposes them.
    /// </summary>
    public interface IEaoExports
    {
        /// <summary>
        /// Performs a export of an ELEVATOR UINT as a StreamElement.
        /// </summary>
        /// <param name="elevatorGroupId">The elevator unit id to export.</param>
        /// <returns>An stream with the zip package converted into Rfa</returns>
        Task<Stream> ExportRFA(AsyncContext context, string elevatorGroupId, int lod);

        /// <summary>
        /// Performs a export of an ELEVATOR UINT as a StreamElement.
        /// </summary>
        /// <param name="elevatorGroupId">The elevator unit id to export.</param>
        /// <returns>An stream with the zip package</returns>
        Task<Stream> ExportLdbim(AsyncContext context, string elevatorGroupId, int lod, string classFilters, int revitVersion);
    }
}
