/*
 * Bundles the pages, credentials, exports, buildings, elevators and statistics interfaces behind
 * one interface, each reached through a read-only property.
 */
using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.LDBIM.Import.Common.Async;

namespace MibeRio.EaoRevit.Common.ModelInterfaces
{
    public interface IEaoModel
    {
        IEaoPages Pages { get; }
        IEaoCredentials Credentials { get; }
        IEaoExports Exports { get; }
        IEaoBuildings Buildings { get; }
        IEaoElevators Elevators { get; }
        IEaoStatistics Statistics { get; }
    }
}
