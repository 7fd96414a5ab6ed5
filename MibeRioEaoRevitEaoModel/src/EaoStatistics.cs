/*
 * Sends one elevator-group analytics record through OperationsStructureService, using the
 * credentials given at construction.
 */
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MivoLia;
using System;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.EaoModel
{
    /// <summary>
    /// Web service based analytics interface.
    /// </summary>
    internal class EaoStatistics : IEaoStatistics
    {
        private readonly EaoCredentials _credentials;

        public EaoStatistics(EaoCredentials credentials)
        {
            _credentials = credentials;
        }

        public async Task AddAnalytics(LDBIM.Import.Common.Async.AsyncContext context, EAElevatorGroupAnalyticsRecord record)
        {
            var structureService = new OperationsStructureService(_credentials);
            // Nothing is caught here, so any exception from the service call reaches the caller;
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context.
            await structureService.AddStatisticAnalytics(context, record).ConfigureAwait(false);
        }
    }
}
