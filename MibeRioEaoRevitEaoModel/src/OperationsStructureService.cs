/*
 * Wraps calls to a remote operations service for elevator groups, buildings, sites, elevator
 * units, standards, trash and analytics. Each method of OperationsStructureService passes a lambda
 * to the stored credentials object's Execute or ExecuteAnon, naming a client type as the generic
 * argument. The lambda makes one async client call with the context's cancellation token and pipes
 * the task through a ThrowOnBadResponse extension from Service. Those extensions turn a null
 * response or a non-OK status into an exception, so callers get either the unwrapped value or an
 * exception, never an error object. Service also builds the base URI from configuration and
 * creates preconfigured HttpClient instances.
 */
using static MibeRio.EaoRevit.Common.Xml.Configuration;
using MivoLia;
using MivoLia.Models;
using MibeRio.LDBIM.Import.Common.Async;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.EaoModel
{
    /// <summary>
    /// Thin facade with no state of its own beyond the credentials, so one instance can serve any
    /// number of calls; every method follows the same Execute-lambda-ThrowOnBadResponse shape.
    /// </summary>
    class OperationsStructureService
    {
        /// <summary>
        /// Supplies the Execute and ExecuteAnon entry points through which every call in this class
        /// is routed.
        /// </summary>
        private readonly EaoCredentials _credentials;

        /// <summary>
        /// The credentials are stored as given, with no null check, so a null argument only fails
        /// at the first call.
        /// </summary>
        public OperationsStructureService(EaoCredentials credentials)
        {
            _credentials = credentials;
        }

        /// <summary>
        /// Adds Analytics node to EA-Analytics for the specified Elevator Group.
        /// </summary>
        /// <param name="context">The Async Context.</param>
        /// <param name="body">EAElevatorGroupAnalytics object with the data to send.</param>
        public async Task AddAnalytics(AsyncContext context, EAElevatorGroupAnalytics body)
        {
            // The void form of Execute is used, so success is signalled only by the task
            // completing; a non-OK status surfaces here as InvalidOperationException.
            await _credentials.Execute<EAElevatorGroupClient>(context, client => client.AddAnalyticsAsync(body, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

        /// <summary>
        /// The value overload of ThrowOnBadResponse treats a null collection as an error and throws
        /// ArgumentNullException, while an empty collection passes through unchanged.
        /// </summary>
        public async Task<ICollection<EAStandardModel>> GetAllStandards(AsyncContext context)
        {
            return await _credentials.Execute<StandardsClient, ICollection<EAStandardModel>>(context, 
                client => client.GetAllStandardsAsync(context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}


		/// <summary>
		/// Creates a new Elevator Group in the Structure.
		/// </summary>
		/// <param name="context">The async context</param>
		/// <param name="elevatorGroup">The elevator group.</param>
		/// <returns>The GlobalId of the new elevator group.</returns>
		public async Task<string> CreateElevatorGroup(AsyncContext context, EAElevatorGroupCreateModel elevatorGroup)
		{
			// Resolves to the id string from the response; a null id counts as a failed call and
			// throws rather than returning null.
			return await _credentials.Execute<EAElevatorGroupClient, string>(context,
				client => client.CreateAsync(elevatorGroup, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		/// <summary>
		/// Creates a new Elevator Group in the Structure by using the new EA-+ format.
		/// </summary>
		/// <param name="context">The async context</param>
		/// <param name="elevatorGroup">The elevator group.</param>
		/// <returns>The GlobalId of the new elevator group.</returns>
		public async Task<string> CreateElevatorGroupEx(AsyncContext context, EAElevatorGroupCreateEx elevatorGroup)
		{
			// Identical to CreateElevatorGroup except that it calls CreateExAsync with the
			// EAElevatorGroupCreateEx model.
			return await _credentials.Execute<EAElevatorGroupClient, string>(context,
				client => client.CreateExAsync(elevatorGroup, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		/// <summary>
		/// Changes an existing Elevator Group in the Structure.
		/// </summary>
		/// <param name="context">The async context</param>
		/// <param name="elevatorGroup">The elevator group.</param>
		public async Task ChangeElevatorGroup(AsyncContext context, EAElevatorGroupChangeModel elevatorGroup)
		{
			await _credentials.Execute<EAElevatorGroupClient>(context,
				client => client.ChangeAsync(elevatorGroup, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		/// <summary>
		/// Both ids are passed straight to the client, with no local validation.
		/// </summary>
		public async Task ChangeSupplier(AsyncContext context, string elevatorGroupId, string supplierId)
		{
			await _credentials.Execute<EAElevatorGroupClient>(context,
				client => client.ChangeSupplierAsync(elevatorGroupId, supplierId, context.CancellationToken).ThrowOnBadResponse())
				.ConfigureAwait(false);
		}

		/// <summary>
		/// An OK response with a null value throws ArgumentNullException, so callers never receive
		/// null from this method.
		/// </summary>
		public async Task<EAElevatorGroupModel> GetElevatorGroup(AsyncContext context, string elevatorGroupId)
		{
			return await _credentials.Execute<EAElevatorGroupClient, EAElevatorGroupModel>(context,
				client => client.GetAsync(elevatorGroupId, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		public async Task DeleteElevatorGroup(AsyncContext context, string elevatorGroupId)
		{
			await _credentials.Execute<EAElevatorGroupClient>(context,
				client => client.DeleteAsync(elevatorGroupId, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		/// <summary>
		/// The same default-value check applies here as in GetElevatorGroup, so an OK response with
		/// no group raises an exception instead of returning null.
		/// </summary>
		public async Task<EAElevatorGroupModel> FindElevatorGroup(AsyncContext context, string elevatorGroupId)
		{
			return await _credentials.Execute<EAElevatorGroupClient, EAElevatorGroupModel>(context,
				client => client.FindAsync(elevatorGroupId, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}
		/// <summary>
		/// Goes through the trash client rather than the elevator group client, tagging the id with
		/// ObjectType.ElevatorGroup and the contract id.
		/// </summary>
		public async Task PermanentlyDeleteElevatorGroup(AsyncContext context, string elevatorGroupId, string contractId)
        {
			await RemoveTrash(context, elevatorGroupId, contractId, ObjectType.ElevatorGroup);
		}

		/// <summary>
		/// Gets the elevator group information.
		/// </summary>
		/// <param name="context">The async context</param>
		/// <param name="elevatorGroupId">The elevator group id to get</param>
		/// <returns>The Elevator Group model</returns>
		public async Task<EAElevatorGroupInfoModel> GetElevatorGroupInformation(AsyncContext context, string elevatorGroupId)
		{
			return await _credentials.Execute<EAElevatorGroupClient, EAElevatorGroupInfoModel>(context,
				client => client.GetInformationAsync(elevatorGroupId, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		/// <summary>
		/// Gets the elevator group information.
		/// </summary>
		/// <param name="context">The async context</param>
		/// <param name="elevatorGroupId">The elevator group id to get</param>
		/// <returns>The Elevator Group model</returns>
		public async Task<EAElevatorGroupInfoEx> GetElevatorGroupInformationEx(AsyncContext context, string elevatorGroupId)
		{
			return await _credentials.Execute<EAElevatorGroupClient, EAElevatorGroupInfoEx>(context,
				client => client.GetInformationExAsync(elevatorGroupId, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

        #region Building

        /// <summary>
        /// An empty PutFileRequest list is passed, so no files are sent along with the new
        /// building.
        /// </summary>
        public async Task<string> CreateBuilding(AsyncContext context, EASiteBuildingNewModel building)
        {
            return await _credentials.Execute<EASiteBuildingClient, string>(context, 
                client => client.CreateAsync(building, new List<PutFileRequest>(), context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		public async Task<EASiteBuildingModel> GetBuilding(AsyncContext context, string buildingId)
		{
			return await _credentials.Execute<EASiteBuildingClient, EASiteBuildingModel>(context, 
                client => client.GetAsync(buildingId, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		/// <summary>
		/// As with CreateBuilding, an empty file list is sent with the update.
		/// </summary>
		public async Task ChangeBuilding(AsyncContext context, EASiteBuildingModelBase body)
        {
            await _credentials.Execute<EASiteBuildingClient>(context,
				client => client.UpdateAsync(body, new List<PutFileRequest>(), context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		public async Task CalculateChangesSiteBuilding(AsyncContext context, string siteBuildingId)
		{
			await _credentials.Execute<EASiteBuildingClient>(context,
				client => client.CalculateChangesAsync(siteBuildingId, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		public async Task RemoveSiteBuilding(AsyncContext context, string siteBuildingId)
		{
			await _credentials.Execute<EASiteBuildingClient>(context,
				client => client.DeleteAsync(siteBuildingId, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		/// <summary>
		/// Shares RemoveTrash with the site and elevator group variants, differing only in
		/// ObjectType.Building.
		/// </summary>
		public async Task PermanentlyDeleteSiteBuilding(AsyncContext context, string siteBuildingId, string contractId)
        {
			await RemoveTrash(context, siteBuildingId, contractId, ObjectType.Building);
		}

		#endregion

		#region Site

		public async Task<string> CreateSite(AsyncContext context, EASiteNewModel site)
		{
			// Unlike the building calls, null is passed for the file argument here.
			return await _credentials.Execute<EASiteClient, string>(context, client => client.CreateAsync(site, null, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		public async Task<EASiteModel> GetSite(AsyncContext context, string siteId)
		{
			return await _credentials.Execute<EASiteClient, EASiteModel>(context, client => client.GetAsync(siteId, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		public async Task ChangeSite(AsyncContext context, EASiteModelBase body)
		{
			// A fresh empty PutFileRequest is sent as the file argument, where CreateSite passes
			// null.
			await _credentials.Execute<EASiteClient>(context, client => client.UpdateAsync(body, new PutFileRequest(), context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		public async Task CalculateChangesSite(AsyncContext context, string siteId)
		{
			await _credentials.Execute<EASiteClient>(context, client => client.CalculateChangesAsync(siteId, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		public async Task RemoveSite(AsyncContext context, string siteId)
		{
			await _credentials.Execute<EASiteClient>(context, client => client.DeleteAsync(siteId, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

        public async Task PermanentlyDeleteSite(AsyncContext context, string siteId, string contractId)
        {
			await RemoveTrash(context, siteId, contractId, ObjectType.Site);
		}

		#endregion

		/// <summary>
		/// The parent group id selects which units are listed; a null collection from the service
		/// throws.
		/// </summary>
		public async Task<ICollection<EAElevatorUnitModel>> GetAllElevatorUnits(AsyncContext context, string parentElevatorGroupId)
		{
			return await _credentials.Execute<EAElevatorUnitClient, ICollection<EAElevatorUnitModel>>(context,
				client => client.GetAllAsync(parentElevatorGroupId, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		/// <summary>
		/// Common path for the three PermanentlyDelete methods; the object type and contract id go
		/// to TrashClient together with the id.
		/// </summary>
		public async Task RemoveTrash(AsyncContext context, string deleteId, string contractId, ObjectType objectType)
		{
			await _credentials.Execute<TrashClient>(context,
				client => client.DeleteAsync(deleteId, contractId, objectType, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

		/// <summary>
		/// Adds Statistics Analytics node to EA-Analytics.
		/// </summary>
		/// <param name="context">The Async Context.</param>
		/// <param name="record">EAElevatorGroupAnalyticsRecord object with the data to send.</param>
		internal async Task AddStatisticAnalytics(AsyncContext context, EAElevatorGroupAnalyticsRecord record)
		{
			// Uses ExecuteAnon instead of Execute, and posts through StatisticsClient rather than
			// EAElevatorGroupClient as AddAnalytics does.
			await _credentials.ExecuteAnon<StatisticsClient>(context, 
				client => client.AddAnalyticsAsync(record, context.CancellationToken).ThrowOnBadResponse()).ConfigureAwait(false);
		}

	}

    /// <summary>
    /// Must be static so the ThrowOnBadResponse overloads can act as extension methods on client
    /// response tasks.
    /// </summary>
    static class Service
	{
		public static string OperationsBaseURI
		{
			// The prefix from configuration goes right before the host name, so it has to carry
			// its own trailing separator if one is needed. LocalDev names a service on this machine.
			get => TheConfiguration.Environment == ServiceEnvironment.LocalDev ? TheConfiguration.LocalDevServiceURI
				: $"https://{TheConfiguration.ServicePrefix}operations.liftcloud.example/";
		}

		/// <summary>
		/// Each call builds a new HttpClient, which the caller owns and must dispose.
		/// </summary>
		public static HttpClient CreateNewHttpClient()
		{
			HttpClient client = new HttpClient();

			// Clearing Accept leaves requests without a default Accept header.
			client.DefaultRequestHeaders.Accept.Clear();
			client.DefaultRequestHeaders.Add("User-Agent", "EAOperations Client");
			// Five minutes, three times the HttpClient default of 100 seconds.
			client.Timeout = TimeSpan.FromSeconds(300);

			return client;
		}

		/// <summary>
		/// Plain static form called by the task overload; caller and file default to the
		/// compiler-supplied member name and source path.
		/// </summary>
		public static void ThrowOnBadResponse(MessageResponse response, [CallerMemberName] string caller="", [CallerFilePath] string callerFile = "")
		{
			if (response == null)
				throw new ArgumentNullException("Response from EA Operations was null, unexpectedly, in function " + caller + " in " + callerFile);

			// Only 200 passes; any other status, including other 2xx codes such as 201 or 204,
			// throws with the server message attached.
			if (response.HttpStatusCode != HttpStatusCode.OK)
				throw new InvalidOperationException("Response status code was not OK in " + caller + "; Message: " + response.Message);
		}

		/// <summary>
		/// Caller info is forwarded explicitly, so the exception names the service method that
		/// built the lambda rather than this helper.
		/// </summary>
		public static async Task ThrowOnBadResponse(this Task<MessageResponse> responseTask, [CallerMemberName] string caller="", [CallerFilePath] string callerFile = "")
		{
			var response = await responseTask.ConfigureAwait(false);
			ThrowOnBadResponse(response, caller, callerFile);
		}

		/// <summary>
		/// Checks run in order: null response, then non-OK status, then a default value, so a
		/// failed status is reported even when Value is also empty.
		/// </summary>
		public static T ThrowOnBadResponse<T>(this ValueResponse<T> response, [CallerMemberName] string caller="", [CallerFilePath] string callerFile = "")
		{
			if (response == null)
				throw new ArgumentNullException("Response from EA Operations was null, unexpectedly, in function " + caller + " in " + callerFile);

			if (response.HttpStatusCode != HttpStatusCode.OK)
				throw new InvalidOperationException("Response status code was not OK in " + caller + "; Message: " + response.Message);

			// The comparison is with default(T), so beyond null references it also rejects zero
			// for numeric T or false for bool. Example: T = int and Value = 0 throws. An empty
			// string is not default and passes.
			if (Equals(response.Value, default(T)))
				throw new ArgumentNullException($"Response value from EA Operations was null, unexpectedly, in function {caller} in {callerFile}, Message: {response.Message}");

			return response.Value;
		}

		/// <summary>
		/// Awaits without capturing the context, then applies the synchronous checks with the
		/// original caller info.
		/// </summary>
		public static async Task<T> ThrowOnBadResponse<T>(this Task<ValueResponse<T>> responseTask, [CallerMemberName] string caller="", [CallerFilePath] string callerFile = "")
		{
			var response = await responseTask.ConfigureAwait(false);
			return ThrowOnBadResponse(response, caller, callerFile);
		}

		/// <summary>
		/// Same null and status checks as ThrowOnBadResponse for MessageResponse, but returns the
		/// response so the caller can read its Message.
		/// </summary>
		public static MessageResponse ThrowOnBadMessageResponse(MessageResponse response, [CallerMemberName] string caller="", [CallerFilePath] string callerFile = "")
		{
			if (response == null)
				throw new ArgumentNullException("Response from EA Operations was null, unexpectedly, in function " + caller + " in " + callerFile);

			if (response.HttpStatusCode != HttpStatusCode.OK)
				throw new InvalidOperationException("Response status code was not OK in " + caller + "; Message: " + response.Message);

			return response;
		}

		/// <summary>
		/// Task form of the check above; caller info is passed on so the exception text names the
		/// original call site.
		/// </summary>
		public static async Task<MessageResponse> ThrowOnBadMessageResponse(this Task<MessageResponse> responseTask, [CallerMemberName] string caller="", [CallerFilePath] string callerFile = "")
		{
			var response = await responseTask.ConfigureAwait(false);
			return ThrowOnBadMessageResponse(response, caller, callerFile);
		}

	}


}
