/*
 * Fetches the list of standards by passing a call through to OperationsStructureService, built
 * from the credentials given at construction.
 */
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MivoLia;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.EaoModel
{
    /// <summary>
    /// EAO service client abstraction of standards.
    /// </summary>
    internal class EaoStandards : IEaoStandards
    {
        private readonly EaoCredentials _credentials;

        public EaoStandards(EaoCredentials credentials)
        {
            _credentials = credentials;
        }

        public async Task<ICollection<EAStandardModel>> GetAllStandardsAsync(LDBIM.Import.Common.Async.AsyncContext context)
        {
            // A new service is built from the stored credentials on each call, and this class
            // keeps no results between calls.
            var structureService = new OperationsStructureService(_credentials);
            return await structureService.GetAllStandards(context).ConfigureAwait(false);
        }
    }
}
