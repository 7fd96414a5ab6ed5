/*
 * Replaces the LDBIM package and the coordinate placement of the session's family instance inside
 * a Revit document. ReplaceLDBIM takes the session lock and switches to the Revit context. It
 * writes the requirements into BimInformation.EaxDocument and moves the instance. It then swaps in
 * a metric coordinate system family from a temporary copy and loads the LDBIM bytes through
 * LoadLDBIMAsync, which writes, extracts, initializes and processes them. Finally it refreshes
 * element IDs and BDS state, saves and applies parameters. UpdateCoordinateSystem runs only the
 * placement and save part, and CloseEditDocument keeps retrying documents queued in
 * m_DocumentsToClose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.Common.XML;
using MibeRio.LDBIM.Import.XML;
using StringList = System.Collections.ObjectModel.Collection<string>;

namespace MibeRio.LDBIM.Import;

public partial class LDBIMImportSession : OfflineSession
{
	/// <summary>
	/// Thrown by ReplaceLDBIM when ExchangeToMetricCoordinateSystemFamilyAsync returns false; the
	/// message is localized through TR.Get.
	/// </summary>
	public sealed class UnknownFamilyExchangeException : System.Exception
	{
		public UnknownFamilyExchangeException() :
			base(TR.Get("Unknown error during family exchange."))
		{
		}
	}



	/// <summary>
	/// Requires a non-null requirements object and non-empty ldbimdata; both are checked before the
	/// lock is taken and throw InvalidOperationException otherwise.
	/// </summary>
	public async Task ReplaceLDBIM(AsyncContext asyncContext, Requirements requirements, byte[] ldbimdata, string ldBIMFileFullName = "")
	{
		asyncContext.ThrowIfCancellationRequested();
		if (requirements == null)
			throw new System.InvalidOperationException("requirements is invalid");
		if ((ldbimdata?.Length ?? 0) == 0)
			throw new System.InvalidOperationException("ldbimdata is invalid");
		// The lock is held until the method exits, so it covers the move, exchange, load, save and
		// every failure path below.
		using var idle = await AcquireRecursiveLockAsync(asyncContext);
		ThrowIfInvalid();
		try
		{
			await BimRevitContext.SwitchToAsync();
			asyncContext.ThrowIfCancellationRequested();

			// The instance's UniqueId is kept before the exchange so the move can target it and
			// its BDS references can be reset once the new instance is saved.
			string oldRevitFamilyInstanceID = FamilyInstance.UniqueId;
			BimInformation.EaxDocument.X0 = requirements.X0_MM;
			BimInformation.EaxDocument.Y0 = requirements.Y0_MM;
			BimInformation.EaxDocument.Z0 = requirements.Z0_MM;
			BimInformation.EaxDocument.DZ0 = requirements.DZ0_MM;
			BimInformation.EaxDocument.Angle = requirements.RotationAngle;
			if (requirements.ProjectName != null)
				BimInformation.EaxDocument.DocumentDesignation = requirements.ProjectName;
			// The height adds the DZ0 offset to Z0, e.g. Z0 = 1000 and DZ0 = 250 give a placement
			// at 1250 mm before conversion by the helper.
			XYZ place = Helper.GetLocationFromMillimeter(requirements.X0_MM, requirements.Y0_MM, requirements.Z0_MM + requirements.DZ0_MM);

			// The rotation is given in degrees and converted to radians, e.g. 90 becomes π/2;
			// RevitBaseLevel must be set, since its UniqueId is read here.
			await DocumentFamilies.TransactionMoveElement(asyncContext, oldRevitFamilyInstanceID, place,
				Helper.DegreeToRad(requirements.RotationAngle), requirements.RevitBaseLevel.UniqueId);

			// Floors and the stored location are rebuilt after the move so BIM data matches the
			// new placement.
			ReInitBimFloors(null);
			BimInformation.TransformLocation();
			BimInformation.DocumentType = xtceaiDocumentType.ldBIMDocument.ToString();
			if (!string.IsNullOrWhiteSpace(requirements.Prefix))
				BimInformation.FamilyPrefix = requirements.Prefix;
			// m_Prefix follows BimInformation.FamilyPrefix, which keeps its previous value when
			// the requirement prefix is blank.
			m_Prefix = BimInformation.FamilyPrefix;

			// Read before the exchange so the rename step after loading can compare the old family
			// name against the new one.
			string oldFamilyName = FamilyInstance?.Symbol?.Family?.Name;

			string metricFamilyFullname = GetMetricCoordinateSystemFamilyFileName(asyncContext);
			// Example: prefix "A_", designation "P1" and a source file ending in ".rfa" give
			// "MetricCoordinateSystem_A_P1.rfa".
			string newFamilyName = "MetricCoordinateSystem_" + BimInformation.FamilyPrefix + BimInformation.EaxDocument.DocumentDesignation + Path.GetExtension(metricFamilyFullname);
			if (!await ExchangeToMetricCoordinateSystemFamilyAsync(asyncContext, metricFamilyFullname, newFamilyName, ldBIMFileFullName))
			{
				throw new UnknownFamilyExchangeException();
			}
			Helper.RemoveWebServiceURI(RevitDocument, FamilyInstance, FailureMode);

			BimInformation.ResetCompRefForOldFamilyInstanceInBDS(oldRevitFamilyInstanceID);
			BimInformation.SaveFamilyInstanceToBDS(FamilyInstance);

			// Loading runs after the exchange, so the marking and processing inside LoadLDBIMAsync
			// work on the new FamilyInstance.
			var result = await LoadLDBIMAsync(asyncContext, ldbimdata);
			if (!result.Success)
			{
				// Even on failure, the IDs and BDS state are refreshed and saved; a canceled load
				// then raises TaskCanceledException and any other failure raises
				// InvalidOperationException, and the outer catch logs and rethrows both.
				string message = TR.Format("Extract LDBIM file is failed");
				asyncContext.LogCritical(message);
				InitializeBIMRevitElementUniqueIDs(asyncContext);
				BimInformation.UpdateBDSWithState();
				await SaveToAsync(asyncContext, true);
				if (!result.Canceled)
					throw new InvalidOperationException(message);
				throw new TaskCanceledException(message);
			}

			// The rename runs only when an old name existed and the loaded family now carries a
			// different one.
			if (!string.IsNullOrWhiteSpace(oldFamilyName) && oldFamilyName != FamilyInstance.Symbol.Family.Name)
			{
				// we need to change the name of the family
				Transaction renameTransaction = new Transaction(RevitDocument);
				var renameFailureHandlingOptions = renameTransaction.GetFailureHandlingOptions();
				if (renameFailureHandlingOptions != null)
				{
					renameFailureHandlingOptions.SetClearAfterRollback(true);
					// Failures raised during the rename go to ErrorSwallower with the session's
					// FailureMode and are cleared after a rollback.
					renameFailureHandlingOptions.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, this.FailureMode));
					renameTransaction.SetFailureHandlingOptions(renameFailureHandlingOptions);
				}
				try
				{
					// If the transaction does not start, the rename is skipped without an error.
					if (renameTransaction.Start("RenameFamily") == TransactionStatus.Started)
					{
						String familyName = BimInformation.FamilyPrefix + BimInformation.EaxDocument.DocumentDesignation;
						// The prefix and designation pass through GetNewFamilyName before
						// "MetricCoordinateSystem_" is prepended.
						familyName = GetNewFamilyName(familyName);
						FamilyInstance.Symbol.Family.Name = "MetricCoordinateSystem_" + familyName;
						renameTransaction.Commit();
					}
				}
				catch (System.Exception exc)
				{
					// A failed rename is rolled back and not rethrown, so the replace still
					// continues with the IDs, save and parameters.
					renameTransaction.RollBack();
				}
			}


			// Order matters here: IDs are refreshed, BDS state is updated and the dirty flag is
			// set before SaveAsync, and parameters are applied only after the save.
			InitializeBIMRevitElementUniqueIDs(asyncContext);

			this.BimInformation.UpdateBDSWithState();


			BDSChangedSinceLastSave = true;

			await SaveAsync(asyncContext, true);

			await ApplyParametersAsync(asyncContext);
		}
		catch (System.Exception exc)
		{
			// Any failure is logged with its message and rethrown unchanged.
			asyncContext.LogCritical(TR.Get("Error during LDBIM replace: ") + exc.Message);
			throw;
		}
	}

	/// <summary>
	/// Repeats ReplaceLDBIM's placement steps for a new location only; it leaves the project name,
	/// prefix, family and LDBIM content untouched, and a null location throws before the lock.
	/// </summary>
	public async Task UpdateCoordinateSystem(AsyncContext asyncContext, RequirementLocation location)
	{
		asyncContext.ThrowIfCancellationRequested();
		if (location == null)
			throw new System.InvalidOperationException("location is invalid");

		using var idle = await AcquireRecursiveLockAsync(asyncContext);
		ThrowIfInvalid();
		try
		{
			await BimRevitContext.SwitchToAsync();
			asyncContext.ThrowIfCancellationRequested();

			string oldRevitFamilyInstanceID = FamilyInstance.UniqueId;
			BimInformation.EaxDocument.X0 = location.X0_MM;
			BimInformation.EaxDocument.Y0 = location.Y0_MM;
			BimInformation.EaxDocument.Z0 = location.Z0_MM;
			BimInformation.EaxDocument.DZ0 = location.DZ0_MM;
			BimInformation.EaxDocument.Angle = location.RotationAngle;
			XYZ place = Helper.GetLocationFromMillimeter(location.X0_MM, location.Y0_MM, location.Z0_MM + location.DZ0_MM);

			await DocumentFamilies.TransactionMoveElement(asyncContext, oldRevitFamilyInstanceID, place,
				Helper.DegreeToRad(location.RotationAngle), location.RevitBaseLevel.UniqueId);

			ReInitBimFloors(null);
			BimInformation.TransformLocation();
			this.BimInformation.UpdateBDSWithState();


			BDSChangedSinceLastSave = true;

			await SaveAsync(asyncContext, true);

			await ApplyParametersAsync(asyncContext);
		}
		catch (System.Exception exc)
		{
			asyncContext.LogCritical(TR.Get("Error during Coordinate System replace: ") + exc.Message);
			throw;
		}
	}

	/// <summary>
	/// Copies the metric family to a temporary file named familyName, then exchanges it under the
	/// Revit context lock. The temporary copy is deleted in finally, whether the exchange returns
	/// or throws.
	/// </summary>
	private async Task<bool> ExchangeToMetricCoordinateSystemFamilyAsync(AsyncContext asyncContext, string metricFamilyFullname, string familyName,
		string ldBIMFileFullName = "")
	{
		ThrowIfInvalid();

		string familyBaseFileName = familyName;

		using (await BimRevitContext.AquireRecursiveLockAsync(asyncContext))
		{
			string fileName = this.SaveFamilyData(asyncContext, metricFamilyFullname, familyBaseFileName);
			try
			{
				return await ExchangeFamilyAsync(asyncContext, fileName,
					"MetricCoordinateSystem", ldBIMFileFullName);
			}
			finally
			{
				File.Delete(fileName);
			}
		}
	}

	/// <summary>
	/// Copies the source family into the temp folder, overwriting any file of the same name;
	/// familyBaseFileName must already carry its extension. A failed copy deletes the target and
	/// rethrows.
	/// </summary>
	private string SaveFamilyData(AsyncContext asyncContext, string oldFamilyBaseFileName, string familyBaseFileName)
	{
		ThrowIfInvalid();
		asyncContext.ThrowIfCancellationRequested();

		string fileName = Path.Combine(Path.GetTempPath(), familyBaseFileName);
		try
		{
			File.Copy(oldFamilyBaseFileName, fileName, true);
			return fileName;
		}
		catch
		{
			File.Delete(fileName);
			throw;
		}
	}

	/// <summary>
	/// Copies a local LDBIM file to temp via SaveLDBIMToTemp and extracts it into that file's
	/// folder. It initializes the exchange XML, saves BimInformation and processes the items. In
	/// finally the archive and its folder are removed, and cleanup errors are ignored.
	/// </summary>
	private async Task<Result> LoadLocalLDBIMAsync(AsyncContext asyncContext, string ldbimFileFullName)
	{
		ThrowIfInvalid();
		var fileName = Path.GetFileName(ldbimFileFullName);

		if (!File.Exists(ldbimFileFullName))
		{
			asyncContext.LogError(TR.Format("Load LDBIM files {0} failed", fileName));
		}
		using (await BimRevitContext.AquireRecursiveLockAsync(asyncContext))
		{
			string ldBIMfileName = "";
			String directory = "";
			try
			{
				ldBIMfileName = this.SaveLDBIMToTemp(asyncContext, ldbimFileFullName);
				directory = Path.GetDirectoryName(ldBIMfileName);
				fileName = Path.GetFileName(ldBIMfileName);
				asyncContext.LogInformation(TR.Format("Extract LDBIM files {0}...", Path.GetFileName(ldBIMfileName)));
				if (!Helper.ExtracteAllFilesFromIonicsZip(asyncContext, ldBIMfileName, directory, false, null))
				{
					string message = TR.Format("Extract LDBIM files {0}...failed", fileName);
					asyncContext.LogCritical(message);
					throw new InvalidOperationException(message);
				}

				// The extraction folder is recorded before the exchange file is initialized and
				// the items are processed.
				BimInformation.ExctactedPath = directory;
				// The current families and instances are marked, with the current FamilyInstance
				// passed in, before the new exchange XML is read.
				BimInformation.MarkAllFamiliesAndInstancesForDeletion(FamilyInstance);
				var initilaized = await InitializeBimExchangeFile(asyncContext, ldBIMfileName);
				if (!initilaized)
				{
					string message = TR.Get("Initialize XML 'LiftdesignerBimExchange.xml' failed.");
					asyncContext.LogCritical(message);
					throw new InvalidOperationException(message);
				}
				// BimInformation is saved to the family instance before ProcessItemCore runs.
				await BimInformation.SaveToAsync(asyncContext, FamilyInstance);

				return await ProcessItemCore(asyncContext, false);
			}
			finally
			{
				try
				{
					if (File.Exists(ldBIMfileName)) File.Delete(ldBIMfileName);
					if (Directory.Exists(directory)) Directory.Delete(directory, true);
				}
				catch (Exception e)
				{
				}
			}
		}
	}


	/// <summary>
	/// Same flow as LoadLocalLDBIMAsync, but it starts from bytes written by SaveLDBIMData and also
	/// clears CADInsertedFiles.
	/// </summary>
	private async Task<Result> LoadLDBIMAsync(AsyncContext asyncContext, byte[] ldbimData)
	{
		ThrowIfInvalid();
		if ((ldbimData?.Length ?? 0) == 0)
		{
			asyncContext.LogError(TR.Format("Load LDBIM failed. ByteArray is empty."));
		}
		using (await BimRevitContext.AquireRecursiveLockAsync(asyncContext))
		{
			string ldBIMfileName = "";
			String directory = "";
			try
			{
				ldBIMfileName = this.SaveLDBIMData(asyncContext, ldbimData);
				directory = Path.GetDirectoryName(ldBIMfileName);
				var fileName = Path.GetFileName(ldBIMfileName);
				asyncContext.LogInformation(TR.Format("Extract LDBIM files {0}...", Path.GetFileName(ldBIMfileName)));
				if (!Helper.ExtracteAllFilesFromIonicsZip(asyncContext, ldBIMfileName, directory, false, null))
				{
					string message = TR.Format("Extract LDBIM files {0}...failed", fileName);
					asyncContext.LogCritical(message);
					throw new InvalidOperationException(message);
				}

				BimInformation.ExctactedPath = directory;
				BimInformation.MarkAllFamiliesAndInstancesForDeletion(FamilyInstance);
				BimInformation.CADInsertedFiles.Clear();
				var initilaized = await InitializeBimExchangeFile(asyncContext, ldBIMfileName);
				if (!initilaized)
				{
					string message = TR.Get("Initialize XML 'LiftdesignerBimExchange.xml' failed.");
					asyncContext.LogCritical(message);
					throw new InvalidOperationException(message);
				}
				await BimInformation.SaveToAsync(asyncContext, FamilyInstance);
				return await ProcessItemCore(asyncContext, false);
			}
			finally
			{
				try
				{
					if (File.Exists(ldBIMfileName)) File.Delete(ldBIMfileName);
					// Recursive deletion removes the unique LDBIM_<guid> folder together with
					// everything extracted into it.
					if (Directory.Exists(directory)) Directory.Delete(directory, true);
				}
				catch (Exception e)
				{
				}
			}
		}
	}
	/// <summary>
	/// Writes the bytes to a new LDBIM_&lt;guid&gt; folder under the temp path, so each call gets
	/// its own folder. The file name is the generated family name with its extension changed, e.g.
	/// "Lift.rfa" becomes "Lift.ldbim". A failed write deletes the file, logs and rethrows.
	/// </summary>
	private string SaveLDBIMData(AsyncContext asyncContext, byte[] ldbimData)
	{
		asyncContext.LogInformation(TR.Format("Save bytes to LDBIM file {0}...", FamilyFileName));
		ThrowIfInvalid();
		asyncContext.ThrowIfCancellationRequested();
		var ldbimFileExtension = ".ldbim";
		var ldbimFile = Path.ChangeExtension(GetGeneratedFamilyName(FamilyFileName), ldbimFileExtension);
		string tmpdirectory = Path.Combine(Path.GetTempPath(), $"LDBIM_{Guid.NewGuid()}");
		Directory.CreateDirectory(tmpdirectory);
		var fileName = Path.Combine(tmpdirectory, ldbimFile);
		try
		{
			File.WriteAllBytes(fileName, ldbimData);
			return fileName;
		}
		catch
		{
			File.Delete(fileName);
			asyncContext.LogCritical(TR.Format("Save bytes to LDBIM file {0}...failed", ldbimFile));
			throw;
		}
	}


	/// <summary>
	/// Success = false with Canceled = true marks a canceled load, and ReplaceLDBIM maps that to
	/// TaskCanceledException.
	/// </summary>
	public struct Result
	{
		public Result(bool success, bool canceled)
		{
			Success = success;
			Canceled = canceled;
		}

		public bool Success { get; set; }
		public bool Canceled { get; set; }
	}

	/// <summary>
	/// try again...sometimes close is not enough...
	/// </summary>
	/// <param name="asyncContext"></param>
	/// <param name="closedDocument"></param>
	internal void CloseEditDocument(AsyncContext asyncContext, Document closedDocument)
	{
		try
		{
			// The queue is copied and replaced before the loop, so every document that returns
			// false or throws is re-queued into the fresh list for the next call.
			if (m_DocumentsToClose?.Count > 0)
			{
				Document[] copy = new Document[m_DocumentsToClose.Count];
				m_DocumentsToClose.CopyTo(copy);
				m_DocumentsToClose = new List<Document>();
				foreach (var doc in copy)
				{
					try
					{
						if (doc != null && !doc.Close(false))
						{
							m_DocumentsToClose.Add(doc);
						}
					}
					catch
					{
						m_DocumentsToClose.Add(doc);
					}
				}
			}

			// The given document is closed without saving and disposed after the queue has been
			// retried.
			closedDocument?.Close(false);
			closedDocument?.Dispose();
			return;
		}
		catch (Exception e)
		{
			// Runs when closing throws and another document is active in the UI. It retries the
			// queue, then brings this session's document forward by path, active view or family
			// instance, and finally closes and disposes the given document.
			try
			{
				var app = this.RevitDocument?.Application;
				if (app != null)
				{
					using (var ui = new Autodesk.Revit.UI.UIApplication(app))
					{
						if (ui != null && ui.ActiveUIDocument?.Document != null &&
							!ui.ActiveUIDocument.Document.Equals(this.RevitDocument))
						{
							if (m_DocumentsToClose?.Count > 0)
							{
								Document[] copy = new Document[m_DocumentsToClose.Count];
								m_DocumentsToClose.CopyTo(copy);
								m_DocumentsToClose = new List<Document>();
								foreach (var doc in copy)
								{
									try
									{
										if (doc != null && !doc.Close(false))
										{
											m_DocumentsToClose.Add(doc);
										}
									}
									catch
									{
										m_DocumentsToClose.Add(doc);
									}
								}
							}

							try
							{
								if (!string.IsNullOrEmpty(this.RevitDocument?.PathName))
								{
									ui.OpenAndActivateDocument(this.RevitDocument.PathName);
								}
								else if (this.RevitDocument?.ActiveView != null)
								{
									using (var doc = new Autodesk.Revit.UI.UIDocument(this.RevitDocument))
									{
										doc.ShowElements(this.RevitDocument.ActiveView);
										doc.RefreshActiveView();
									}
								}
								else if (this.FamilyInstance != null)
								{
									using (var doc = new Autodesk.Revit.UI.UIDocument(this.RevitDocument))
									{
										doc.ShowElements(this.FamilyInstance);
										doc.RefreshActiveView();
									}
								}
							}
							catch
							{
							}

							closedDocument?.Close();
							closedDocument?.Dispose();
						}
					}
				}
			}
			catch
			{
				// If the fallback also fails, the given document is queued for a later call and
				// the first error's message is logged.
				if(closedDocument != null)
					m_DocumentsToClose?.Add(closedDocument);
				asyncContext.LogCritical(e.Message);
			}
		}
	}
	/// <summary>
	/// Delegates to DocumentFamilies with the current FamilyInstance; no session lock is taken
	/// here.
	/// </summary>
	public async Task SetLDBIMParameter(AsyncContext asyncContext, Document document, Requirements requirements)
	{
		await DocumentFamilies.TransactionSetLDBIMParameter(asyncContext, document, requirements, FamilyInstance);
	}
}
