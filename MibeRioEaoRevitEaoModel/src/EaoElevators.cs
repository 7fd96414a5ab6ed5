/*
 * Exposes the IEaoElevators operations by delegating each call to a new OperationsStructureService
 * built around the shared EaoCredentials. No state is kept here beyond that credentials object, so
 * every method is a one-line forward whose result, or exception, passes through unchanged.
 * EaoModel hands the same EaoCredentials instance to every section, so these calls see whatever
 * login state Credentials currently holds.
 */
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MibeRio.LDBIM.Import.Common.Async;
using MivoLia;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.EaoModel
{
    class EaoElevators : IEaoElevators
    {
        /// <summary>
        /// The credentials object passed in by EaoModel; it is not null-checked here, and each
        /// service created below receives it.
        /// </summary>
        private readonly EaoCredentials _credentials;

        public EaoElevators(EaoCredentials credentials)
        {
            _credentials = credentials;
        }

        public async Task<EAElevatorGroupModel> GetElevatorGroup(AsyncContext context, string elevatorGroupId)
        {
            // A service is built for each call, so nothing is cached or carried between calls
            // through this class.
            OperationsStructureService structureService = new OperationsStructureService(_credentials);
            return await structureService.GetElevatorGroup(context, elevatorGroupId).ConfigureAwait(false);
        }
        
        public async Task<string> CreateElevatorGroup(AsyncContext context, EAElevatorGroupCreateModel newElevatorGroup)
        {
            OperationsStructureService structureService = new OperationsStructureService(_credentials);
            return await structureService.CreateElevatorGroup(context, newElevatorGroup).ConfigureAwait(false);
        }

        /// <summary>
        /// The Ex methods forward the same way as their plain counterparts and differ only in the
        /// model types passed and returned.
        /// </summary>
        public async Task<string> CreateElevatorGroupEx(AsyncContext context, EAElevatorGroupCreateEx newElevatorGroup)
        {
            OperationsStructureService structureService = new OperationsStructureService(_credentials);
            return await structureService.CreateElevatorGroupEx(context, newElevatorGroup).ConfigureAwait(false);
        }

        public async Task ChangeElevatorGroup(AsyncContext context, EAElevatorGroupChangeModel changeElevatorGroup)
        {
            OperationsStructureService structureService = new OperationsStructureService(_credentials);
            await structureService.ChangeElevatorGroup(context, changeElevatorGroup).ConfigureAwait(false);
        }

        public async Task ChangeSupplier(AsyncContext context, string elevatorGroupId, string supplierId)
        {
            OperationsStructureService structureService = new OperationsStructureService(_credentials);
            await structureService.ChangeSupplier(context, elevatorGroupId, supplierId).ConfigureAwait(false);
        }

        public async Task DeleteElevatorGroup(AsyncContext context, string elevatorGroupId)
        {
            OperationsStructureService structureService = new OperationsStructureService(_credentials);
            await structureService.DeleteElevatorGroup(context, elevatorGroupId).ConfigureAwait(false);
        }

        public async Task<ICollection<EAElevatorUnitModel>> GetAllElevatorUnits(AsyncContext context, string parentElevatorGroupId)
        {
            OperationsStructureService structureService = new OperationsStructureService(_credentials);
            return await structureService.GetAllElevatorUnits(context, parentElevatorGroupId).ConfigureAwait(false);
        }

        /// <summary>
        /// Forwards contractId alongside the group id; neither is checked here.
        /// </summary>
        public async Task PermanentlyDeleteElevatorGroup(AsyncContext context, string elevatorGroupId, string contractId)
        {
            OperationsStructureService structureService = new OperationsStructureService(_credentials);
            await structureService.PermanentlyDeleteElevatorGroup(context, elevatorGroupId, contractId).ConfigureAwait(false);
        }

        public async Task<EAElevatorGroupModel> FindElevatorGroup(AsyncContext context, string elevatorGroupId)
        {
            OperationsStructureService structureService = new OperationsStructureService(_credentials);
            return await structureService.FindElevatorGroup(context, elevatorGroupId).ConfigureAwait(false);
        }

        public async Task<EAElevatorGroupInfoModel> GetElevatorGroupInformation(AsyncContext context, string elevatorGroupId)
        {
            OperationsStructureService structureService = new OperationsStructureService(_credentials);
            return await structureService.GetElevatorGroupInformation(context, elevatorGroupId).ConfigureAwait(false);
        }
        
        public async Task<EAElevatorGroupInfoEx> GetElevatorGroupInformationEx(AsyncContext context, string elevatorGroupId)
        {
            OperationsStructureService structureService = new OperationsStructureService(_credentials);
            return await structureService.GetElevatorGroupInformationEx(context, elevatorGroupId).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns no result; any exception from the service reaches the caller.
        /// </summary>
        public async Task AddAnalytics(AsyncContext context, EAElevatorGroupAnalytics body)
        {
            OperationsStructureService structureService = new OperationsStructureService(_credentials);
            await structureService.AddAnalytics(context, body).ConfigureAwait(false);
        }
    }
}
