using MivoLia;
using MibeRio.LDBIM.Import.Common.Async;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.Common.ModelInterfaces
{
    /// <summary>
    /// Reference data listing the available standards.
    /// </summary>
    public interface IEaoStandards
    {
        /// <summary>
        /// Returns all available standards.
        /// </summary>
        /// <returns>A collection of EAStandards objects</returns>
        Task<ICollection<EAStandardModel>> GetAllStandardsAsync(AsyncContext context);
    }
}
