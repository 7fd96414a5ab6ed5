using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.LDBIM.Import.Common.Async;
using System.Threading.Tasks;
using MivoLia;

namespace MibeRio.EaoRevit.Common.ModelInterfaces
{
    /// <summary>
    /// Records usage analytics on the service.
    /// </summary>
    public interface IEaoStatistics
    {
        /// <summary>
        /// Add the analytics information to database.
        /// </summary>
        /// <param name="record">The analytics record.</param>
        /// <returns>The execution task.</returns>
        Task AddAnalytics(AsyncContext context, EAElevatorGroupAnalyticsRecord record);
    }
}
