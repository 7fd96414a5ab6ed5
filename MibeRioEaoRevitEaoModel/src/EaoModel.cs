/*
 * Builds the single EaoCredentials instance and passes it to every section of the model (pages,
 * exports, buildings, elevators, statistics, standards), so a login or logout through Credentials
 * applies to all of them. The field initializer runs before the constructor body, so _credentials
 * exists when the sections are built. Each property returns the same section object for the
 * model's lifetime.
 */
using MibeRio.EaoRevit.Common.ModelInterfaces;

namespace MibeRio.EaoRevit.EaoModel
{
    public class EaoModel : IEaoModel
    {
        private readonly EaoPages _pages;
        private readonly EaoExports _exports;
        private readonly EaoBuildings _buildings;
        private readonly EaoElevators _elevators;
        private readonly EaoStatistics _statistics;
        private readonly EaoStandards _standards;
        private readonly EaoCredentials _credentials = new EaoCredentials();

        public EaoModel()
        {
            _pages = new EaoPages(_credentials);
            _exports = new EaoExports(_credentials);
            _buildings = new EaoBuildings(_credentials);
            _elevators = new EaoElevators(_credentials);
            _statistics = new EaoStatistics(_credentials);
            _standards = new EaoStandards(_credentials);
        }

        public IEaoPages Pages => _pages;

        public IEaoExports Exports => _exports;

        public IEaoCredentials Credentials => _credentials;

        public IEaoBuildings Buildings => _buildings;

        public IEaoElevators Elevators => _elevators;

        public IEaoStatistics Statistics => _statistics;

        public IEaoStandards Standards => _standards;
    }
}
