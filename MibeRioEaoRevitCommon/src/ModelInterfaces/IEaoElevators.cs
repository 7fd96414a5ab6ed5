using MibeRio.LDBIM.Import.Common.Async;
using MivoLia;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.Common.ModelInterfaces
{
    /// <summary>
    /// Elevator group operations on the planning service; ids are strings the service issues.
    /// </summary>
    public interface IEaoElevators
    {
        /// <summary>
        /// Add the analytics information to database.
        /// </summary>
        /// <param name="body">The analytics information.</param>
        /// <returns>The execution task.</returns>
        Task AddAnalytics(AsyncContext context, EAElevatorGroupAnalytics body);
        /// <summary>
        /// Returns an elevator group chosed by id.
        /// </summary>
        /// <param name="elevatorGroupId">The elevator group id.</param>
        /// <returns>The elevator group.</returns>
        Task<EAElevatorGroupModel> GetElevatorGroup(AsyncContext context, string elevatorGroupId);
        /// <summary>
        /// Create a new elevator group with a specific location and model classification
        /// </summary>
        /// <param name="newElevatorGroup">The parameter model to create the elevator group</param>
        /// <returns>The id of the newly created elevator group.</returns>
        Task<string> CreateElevatorGroup(AsyncContext context, EAElevatorGroupCreateModel newElevatorGroup);
        /// <summary>
        /// Create a new elevator group with a specific location and model classification
        /// </summary>
        /// <param name="newElevatorGroup">The parameter EX model to create the elevator group</param>
        /// <returns>The id of the newly created elevator group.</returns>
        Task<string> CreateElevatorGroupEx(AsyncContext context, EAElevatorGroupCreateEx newElevatorGroup);

        /// <summary>
        /// Change a given elevator group.
        /// </summary>
        /// <param name="changeElevatorGroup">The changes model of elevator group</param>
        /// <returns>The execution task.</returns>
        Task ChangeElevatorGroup(AsyncContext context, EAElevatorGroupChangeModel changeElevatorGroup);

        /// <summary>
        /// Change a given elevator group supplier.
        /// </summary>
        /// <param name="elevatorGroupId">The elevator group id.</param>
        /// <param name="supplierId">New supplier id representing the manufacturer</param>
        /// <returns>The execution task.</returns>
        Task ChangeSupplier(AsyncContext context, string elevatorGroupId, string supplierId);

        /// <summary>
        /// Remove a given elevator group.
        /// </summary>
        /// <param name="elevatorGroupId">The elevator group id.</param>
        /// <returns>The execution task.</returns>
        Task DeleteElevatorGroup(AsyncContext context, string elevatorGroupId);
        /// <summary>
        /// Returns all elevator units that are part of an elevator group.
        /// </summary>
        /// <param name="parentElevatorGroupId">The parent elevator group id.</param>
        /// <returns>The elevator units collection.</returns>
        Task<ICollection<EAElevatorUnitModel>> GetAllElevatorUnits(AsyncContext context, string parentElevatorGroupId);
        /// <summary>
        /// Explicitly and permanently remove an elevator group.
        /// </summary>
        /// <param name="elevatorGroupId">The elevator group id.</param>
        /// <param name="contractId">The contract id in str format</param>
        /// <returns>The execution task.</returns>
        Task PermanentlyDeleteElevatorGroup(AsyncContext context, string elevatorGroupId, string contractId);

        /// <summary>
        /// Check and returns if an elevator group is or not available on iLevel server database
        /// </summary>
        /// <param name="elevatorGroupId"></param>
        /// <returns> The EAElevatorGroupModel if exists or NULL if not exists</returns>
        Task<EAElevatorGroupModel> FindElevatorGroup(AsyncContext context, string elevatorGroupId);

        /// <summary>
        /// Returns last information about an elevator group.
        /// </summary>
        /// <param name="elevatorGroupId"></param>
        /// <returns> The EAElevatorGroupInfoModel </returns>
        Task<EAElevatorGroupInfoModel> GetElevatorGroupInformation(AsyncContext context, string elevatorGroupId);

        /// <summary>
        /// Returns last information about an elevator group, including geometry details.
        /// </summary>
        /// <param name="elevatorGroupId"></param>
        /// <returns> The EAElevatorGroupInfoEx </returns>
        Task<EAElevatorGroupInfoEx> GetElevatorGroupInformationEx(AsyncContext context, string elevatorGroupId);
    }
}
