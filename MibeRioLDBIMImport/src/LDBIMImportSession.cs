/*
 * Places a metric coordinate-system family instance in the Revit document, makes it the session's
 * anchor `FamilyInstance`, and loads L&D BIM data into it. The data comes either from
 * `LocalLDBIMFileName` or from a byte array; the session then writes its state to the BDS, saves,
 * and applies parameters. Both constructors store the caller's member, file and line, and register
 * the session with the shared manager. `FinishInitAsync` reads the saved insert info and then
 * rebuilds it from the BDS when it is empty. The delete path clears every tracked Revit element,
 * CAD import, PIM object and extracted file, reporting through `m_ClearContext`, before removing
 * the anchor and its family. The highlight methods replace the UI selection, and
 * `ApplyParametersAsync` writes sorted parameter lists into an edited family document and onto the
 * placed symbol and instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.Common;
using MibeRio.LDBIM.Import.XML;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using MibeRio.LDBIM.Import.Common.XML;
using FamilyParameter = Autodesk.Revit.DB.FamilyParameter;

namespace MibeRio.LDBIM.Import
{
    /// <summary>
    /// L&amp;D BIM exchange import session. Supports the import from a BIM document containing an L&amp;D BIM import stub.
    /// </summary>
    public partial class LDBIMImportSession : OfflineSession
    {
        /// <summary>
        /// Builds a session for a Revit document from import requirements. The compiler fills the
        /// three optional caller arguments with the call site's member name, source file and line.
        /// The file and line later appear in the aggregate-count warning raised while clearing a
        /// previous import.
        /// </summary>
        public LDBIMImportSession(Document revitDocument, Requirements requirements,   
            [System.Runtime.CompilerServices.CallerMemberName] string methodName = null,
            [System.Runtime.CompilerServices.CallerFilePath] string filePath = null,
            [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
            : base(revitDocument, requirements)
        {
            m_CallerMemberName = methodName;
            m_CallerFilePath = filePath;
            m_CallerLineNumber = lineNumber;
            // Both constructors end with this call, so every session object is registered with the
            // manager as soon as it exists.
            SessionManager.TheManager.RegisterOnlineSession(this);
        }

        /// <summary>
        /// Builds a session around an already placed family instance, which the base class
        /// receives. The caller information is captured the same way as in the document-based
        /// constructor.
        /// </summary>
        public LDBIMImportSession(FamilyInstance familyInstance,   
            [System.Runtime.CompilerServices.CallerMemberName] string methodName = null,
            [System.Runtime.CompilerServices.CallerFilePath] string filePath = null,
            [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
            : base(familyInstance)
        {
            m_CallerMemberName = methodName;
            m_CallerFilePath = filePath;
            m_CallerLineNumber = lineNumber;
            SessionManager.TheManager.RegisterOnlineSession(this);
        }

        /// <summary>
        /// Filled from `BimInformation.FamilyPrefix` only after an import path has placed the
        /// anchor instance, so it is null until then.
        /// </summary>
        private string m_Prefix;
        /// <summary>
        /// Backing field for the lazily created `DocumentFamilies`.
        /// </summary>
        private DocumentFamilies m_DocumentFamilies;

        /// <summary>
        /// Created on first read and then reused for the whole session; `ClearPreviousBIMImport`
        /// hands it to `AdjustRevitFamilies`.
        /// </summary>
        private DocumentFamilies DocumentFamilies
        {
            get
            {
                if (m_DocumentFamilies == null)
                    m_DocumentFamilies = new DocumentFamilies(this);
                return m_DocumentFamilies;
            }
        }
 
        /// <summary>
        /// The order matters: `ReadSavedLdBim` must run before the backfill, because the backfill
        /// only acts when `SavedLdBim` is still null or has no family entries after reading.
        /// </summary>
        public override async Task FinishInitAsync(AsyncContext asyncContext)
        {
            await base.FinishInitAsync(asyncContext);
            await ReadSavedLdBim(asyncContext);
            BackfillSavedLdBimFromBDSIfMissing(asyncContext);
        }

        /// <summary>
        /// In the StoreUserValues method we compose a list of inserted files and instances.
        /// </summary>
        public InsertInfo InsertedInfo { get; set; } = new InsertInfo();
        /// <summary>
        /// Starts at the moment the session object is created.
        /// </summary>
        private DateTime m_lastRedraw = DateTime.Now;

        /// <summary>
        /// Reconstructs a minimal <c>FValues_LdBim</c>-equivalent from the BDS so that older
        /// main control spaces (which receive their first SavedLdBim only on the first insert
        /// of this version) still detect linked CAD instances via <c>DetectInstancesFromSavedLdBim</c>.
        /// Only populates when the existing SavedLdBim contains no linked CAD instances, does
        /// not overwrite a non-empty SavedLdBim, and uses the RevitFamilyInstanceID stored in
        /// CADInsertedFileInstance as the <c>InsertedFamily.Id</c>.
        /// </summary>
        private void BackfillSavedLdBimFromBDSIfMissing(AsyncContext asyncContext)
        {
            // Every failure during the reconstruction is reduced to a warning, so session
            // initialisation continues with `SavedLdBim` unchanged.
            try
            {
                // A `SavedLdBim` with at least one family entry is kept as is. Only a null or
                // family-less one is rebuilt.
                if (SavedLdBim != null && SavedLdBim.Familys.Count > 0) return;
                // The null-conditional chain ends the method quietly when the BDS has no CAD file
                // list or the list is empty.
                var cadFiles = BimInformation?.CADInsertedFiles?.Items;
                if (cadFiles == null || cadFiles.Count == 0) return;

                // The base level id and the Z offset of the document's local root each fall back
                // to a default when any link in their chain is null.
                var insertInfo = new InsertInfo
                {
                    BaseLevelID = BIMFloors?.BaseFloor?.RevitLevelID ?? string.Empty,
                    BaseOffset = BimInformation?.BimExchangeInfo?.EaxDocument?.LDBimComps?.RootLocal?.R0?.Z ?? 0
                };

                // Becomes true once any instance is added. File entries alone never replace
                // `SavedLdBim`.
                bool anyInstance = false;
                foreach (var cadInsertedFile in cadFiles)
                {
                    if (cadInsertedFile == null) continue;
                    // Only CAD files that carry an embedded copy with a non-blank file name can
                    // supply the hash and file name that every entry needs.
                    var embed = cadInsertedFile.CopiedCadDocument?.EmbeddedFileContainer;
                    if (embed == null || string.IsNullOrWhiteSpace(embed.FileName))
                    {
                        // No embedded file is available to reconstruct a FilesEmbed entry from.
                        continue;
                    }

                    // One file entry per usable CAD file, keyed by the file's Revit family id. It
                    // is added before the instances are checked, so a file whose instances are all
                    // skipped still gets an entry.
                    insertInfo.Files.Add(new InsertedFiles
                    {
                        Id = cadInsertedFile.RevitFamilyID,
                        GeometryHash = embed.GeometryHash,
                        FileName = embed.FileName
                    });

                    // A file without an instance list keeps its file entry and contributes no
                    // families.
                    var instances = cadInsertedFile.Instances?.Items;
                    if (instances == null) continue;
                    foreach (var inst in instances)
                    {
                        // LDX project instances are skipped, and so are instances whose Revit id
                        // is blank or "-1". For ids "501", "-1" and "" only "501" produces a
                        // family entry.
                        if (inst == null || inst.IsLdxProject) continue;
                        if (string.IsNullOrWhiteSpace(inst.RevitFamilyInstanceID) ||
                            inst.RevitFamilyInstanceID == "-1") continue;

                        anyInstance = true;
                        // Each family entry copies the hash and file name of its parent file's
                        // embedded copy. It gets the fixed type tag used for linked placements,
                        // and its position comes from the instance's relative XYZ.
                        insertInfo.Familys.Add(new InsertedFamily
                        {
                            Id = inst.RevitFamilyInstanceID,
                            Position = new EaoXYZ(inst.GetRelativeXYZ()),
                            GeometryHash = embed.GeometryHash,
                            FileName = embed.FileName,
                            TreeName = GetInstanceIdentifier(inst),
                            Type = "参照配置"
                        });
                    }
                }

                // With no qualifying instance the rebuilt info is discarded, even if file entries
                // were collected.
                if (!anyInstance) return;
                SavedLdBim = insertInfo;
                asyncContext.LogInformation(
                    TR.Format("Migrated legacy MCS: reconstructed {0} linked instance(s) from BDS.", insertInfo.Familys.Count));
            }
            catch (Exception ex)
            {
                asyncContext.LogWarning(
                    TR.Format("Could not reconstruct legacy SavedLdBim from BDS: {0}", ex.Message));
            }
        }

        private List<Document> m_DocumentsToClose = new List<Document>();

        /// <summary>
        /// Imports from the LDBIM file named by `LocalLDBIMFileName`. It places a fresh metric
        /// coordinate-system instance as the new anchor, loads the file into it, persists the state
        /// and applies parameters.
        /// </summary>
        public async Task ImportLDBIMFromDiskAsync(AsyncContext asyncContext)
        {
            try
            {
                // Set for the whole import. The outer `finally` resets it on success, failure and
                // cancellation alike.
                m_CheckDocumentOnly = true;

                asyncContext.ThrowIfCancellationRequested();
                // The session lock is held across placement, loading, saving and parameter
                // application, so these steps run as one unit.
                using (await AcquireRecursiveLockAsync(asyncContext))
                {
                    ThrowIfInvalid();

                    // The Z placement is made relative to the base level. For example, Z0 3000 mm
                    // plus DZ0 500 mm on a level at 2500 mm gives 1000 mm above that level; X and
                    // Y are passed through unchanged.
                    double baseLevelZ0 = Helper.RevitToMM(ImportRequirements.RevitBaseLevel.Elevation);
                    XYZ place = Helper.GetLocationFromMillimeter(ImportRequirements.X0_MM, ImportRequirements.Y0_MM,
                        ImportRequirements.Z0_MM + ImportRequirements.DZ0_MM - baseLevelZ0);

                    try
                    {
                        // Element creation has to happen on the Revit context, so the session
                        // switches there before inserting the family.
                        await BimRevitContext.SwitchToAsync();
                        asyncContext.ThrowIfCancellationRequested();

                        // The requirement's rotation is in degrees; the insert expects radians, so
                        // 90 becomes about 1.5708.
                        string metricCoordinateSystemId = await AddMetricCoordinateSystemFamilyAsync(asyncContext,
                            place, Helper.DegreeToRad(ImportRequirements.RotationAngle),
                            ImportRequirements.RevitBaseLevel);

                        // A blank id and an id that no longer resolves to a family instance both
                        // end the import with the same exception.
                        if (string.IsNullOrWhiteSpace(metricCoordinateSystemId))
                        {
                            throw new UnknownFamilyExchangeException();
                        }

                        FamilyInstance metricCoordinateSystem = GetFamilyInstanceWithId(metricCoordinateSystemId);

                        if (metricCoordinateSystem == null)
                        {
                            throw new UnknownFamilyExchangeException();
                        }

                        // From here on, the new instance is the session's anchor. Floors, the
                        // document type and the BDS record are all set up against it before any
                        // data is loaded.
                        FamilyInstance = metricCoordinateSystem;

                        ReInitBimFloors();

                        BimInformation.DocumentType = xtceaiDocumentType.ldBIMDocument.ToString();

                        // The prefix is read after the anchor change, so it reflects the new
                        // instance's BIM information.
                        m_Prefix = BimInformation.FamilyPrefix;
                        BimInformation.SaveFamilyInstanceToBDS(FamilyInstance);
                        // Reads and extracts the local file into the session; the result reports
                        // success and whether the user cancelled.
                        Result result = await LoadLocalLDBIMAsync(asyncContext, LocalLDBIMFileName);
                        // On failure the ids, file name and state are still written and saved with
                        // `SaveToAsync` before throwing. A cancelled load throws
                        // `TaskCanceledException`; any other failure throws
                        // `InvalidOperationException`.
                        if (!result.Success)
                        {
                            string errorMessage = TR.Format("Extract LDBIM files '{0}' is failed", LocalLDBIMFileName);
                            asyncContext.LogCritical(errorMessage);
                            InitializeBIMRevitElementUniqueIDs(asyncContext);
                            if (BimInformation?.EaxDocument?.ThisDocumentBIMImportSettings != null)
                                BimInformation.EaxDocument.ThisDocumentBIMImportSettings.FileFullName = LocalLDBIMFileName;
                            BimInformation.UpdateBDSWithState();
                            await SaveToAsync(asyncContext, true);
                            if (!result.Canceled)
                                throw new InvalidOperationException(errorMessage);
                            else
                                throw new TaskCanceledException(errorMessage);

                        }

                        // Success path: the same ids, file name and state are written, then the
                        // document is saved and parameters are applied, in that order.
                        InitializeBIMRevitElementUniqueIDs(asyncContext);

                        if (BimInformation?.EaxDocument?.ThisDocumentBIMImportSettings != null)
                            BimInformation.EaxDocument.ThisDocumentBIMImportSettings.FileFullName = LocalLDBIMFileName;
                        BimInformation.UpdateBDSWithState();
                        await SaveAsync(asyncContext, true);
                        await ApplyParametersAsync(asyncContext);
                    }
                    catch (Exception ex)
                    {
                        // Every exception, including those thrown by the failure branch above, is
                        // logged with this prefix and rethrown unchanged. A failed extraction is
                        // therefore logged twice.
                        asyncContext.LogCritical(TR.Get("Error during LDBIM replace: ") + ex.Message);
                        throw;
                    }

                }
            }
            finally
            {
                m_CheckDocumentOnly = false;
            }
        }
        /// <summary>
        /// Same sequence as the disk import, but the LDBIM content arrives as a byte array. No file
        /// name is written into the import settings on either path.
        /// </summary>
        public async Task ImportLDBIAsync(AsyncContext asyncContext, byte[] ldbimData)
        {
            try
            {
                m_CheckDocumentOnly = true;

                asyncContext.ThrowIfCancellationRequested();
                using (await AcquireRecursiveLockAsync(asyncContext))
                {
                    ThrowIfInvalid();

                    double baseLevelZ0 = Helper.RevitToMM(ImportRequirements.RevitBaseLevel.Elevation);
                    XYZ place = Helper.GetLocationFromMillimeter(ImportRequirements.X0_MM, ImportRequirements.Y0_MM,
                        ImportRequirements.Z0_MM + ImportRequirements.DZ0_MM - baseLevelZ0);

                    try
                    {
                        await BimRevitContext.SwitchToAsync();
                        asyncContext.ThrowIfCancellationRequested();
                        string metricCoordinateSystemId = await AddMetricCoordinateSystemFamilyAsync(asyncContext,
                            place, Helper.DegreeToRad(ImportRequirements.RotationAngle),
                            ImportRequirements.RevitBaseLevel);

                        if (string.IsNullOrWhiteSpace(metricCoordinateSystemId))
                        {
                            throw new UnknownFamilyExchangeException();
                        }

                        FamilyInstance metricCoordinateSystem = GetFamilyInstanceWithId(metricCoordinateSystemId);

                        if (metricCoordinateSystem == null)
                        {
                            throw new UnknownFamilyExchangeException();
                        }

                        FamilyInstance = metricCoordinateSystem;

                        ReInitBimFloors();

                        BimInformation.DocumentType = xtceaiDocumentType.ldBIMDocument.ToString();

                        m_Prefix = BimInformation.FamilyPrefix;
                        BimInformation.SaveFamilyInstanceToBDS(FamilyInstance);
                        // The only data source here is the passed byte array; `LocalLDBIMFileName`
                        // is not read in this method.
                        Result result = await LoadLDBIMAsync(asyncContext, ldbimData);
                        if (!result.Success)
                        {
                            // The message carries no file name because the data did not come from
                            // a file.
                            string errorMessage = TR.Format("Extract LDBIM file is failed");
                            asyncContext.LogCritical(errorMessage);
                            InitializeBIMRevitElementUniqueIDs(asyncContext);
                            BimInformation.UpdateBDSWithState();
                            await SaveToAsync(asyncContext, true);
                            if (!result.Canceled)
                                throw new InvalidOperationException(errorMessage);
                            else
                                throw new TaskCanceledException(errorMessage);

                        }

                        // Success path: ids and state are written, then the document is saved and
                        // parameters are applied.
                        InitializeBIMRevitElementUniqueIDs(asyncContext);

                        BimInformation.UpdateBDSWithState();
                        await SaveAsync(asyncContext, true);
                        await ApplyParametersAsync(asyncContext);
                    }
                    catch (Exception ex)
                    {
                        // Logs and rethrows, so a failed load is reported both here and by the
                        // failure branch.
                        asyncContext.LogCritical(TR.Get("Error during LDBIM replace: ") + ex.Message);
                        throw;
                    }
               
                }
            }
            finally
            {
                m_CheckDocumentOnly = false;
            }
        }

        /// <summary>
        /// Places only the metric coordinate-system anchor and records it, without loading any
        /// LDBIM data. Like the import methods, it holds the session lock and resets
        /// `m_CheckDocumentOnly` in `finally`.
        /// </summary>
        public async Task AddMetricCoordinateSystemFamilyAsync(AsyncContext asyncContext)
        {
            try
            {
                m_CheckDocumentOnly = true;

                asyncContext.ThrowIfCancellationRequested();
                using (await AcquireRecursiveLockAsync(asyncContext))
                {
                    ThrowIfInvalid();

                    // The placement is computed the same way as in the import paths: Z is made
                    // relative to the base level's elevation in millimetres.
                    double baseLevelZ0 = Helper.RevitToMM(ImportRequirements.RevitBaseLevel.Elevation);
                    XYZ place = Helper.GetLocationFromMillimeter(ImportRequirements.X0_MM, ImportRequirements.Y0_MM,
                        ImportRequirements.Z0_MM + ImportRequirements.DZ0_MM - baseLevelZ0);

                    try
                    {
                        await BimRevitContext.SwitchToAsync();
                        asyncContext.ThrowIfCancellationRequested();
                        string metricCoordinateSystemId = await AddMetricCoordinateSystemFamilyAsync(asyncContext,
                            place, Helper.DegreeToRad(ImportRequirements.RotationAngle),
                            ImportRequirements.RevitBaseLevel);

                        if (string.IsNullOrWhiteSpace(metricCoordinateSystemId))
                        {
                            throw new UnknownFamilyExchangeException();
                        }

                        FamilyInstance metricCoordinateSystem = GetFamilyInstanceWithId(metricCoordinateSystemId);

                        if (metricCoordinateSystem == null)
                        {
                            throw new UnknownFamilyExchangeException();
                        }

                        FamilyInstance = metricCoordinateSystem;

                        ReInitBimFloors();

                        BimInformation.DocumentType = xtceaiDocumentType.ldBIMDocument.ToString();

                        m_Prefix = BimInformation.FamilyPrefix;
                        BimInformation.SaveFamilyInstanceToBDS(FamilyInstance);

                        // With no load step, the BDS state is written straight after the anchor is
                        // recorded, then the document is saved and parameters are applied.
                        BimInformation.UpdateBDSWithState();
                        await SaveAsync(asyncContext, true);
                        await ApplyParametersAsync(asyncContext);
                    }
                    catch (Exception ex)
                    {
                        asyncContext.LogCritical(TR.Get("Error during LDBIM replace: ") + ex.Message);
                        throw;
                    }

                }
            }
            finally
            {
                m_CheckDocumentOnly = false;
            }
        }

        /// <summary>
        /// Copies the metric family file under a new name, inserts it at the given point, rotation
        /// and level, and returns the new instance's id as given by `InsertFamilyAsync`. All three
        /// public placement paths call this.
        /// </summary>
        public async Task<string> AddMetricCoordinateSystemFamilyAsync(AsyncContext asyncContext, XYZ place,
            double rotationAngle, Level baseLevel)
        {
            ThrowIfInvalid();
            string metricFamilyFullname = GetMetricCoordinateSystemFamilyFileName(asyncContext);
            string newFamilyName;
            // The name is built from the metric family's base name, then an underscore, the
            // prefix, a label and the metric family's extension. The label is the document
            // designation, or the LDBIM file's base name when the designation is blank and a local
            // file exists. For "Metric.rfa", prefix "P_" and local file "Site.ldbim" with no
            // designation, the name is "Metric_P_Site.rfa".
            if (string.IsNullOrWhiteSpace(BimInformation.EaxDocument.DocumentDesignation) &&
                !string.IsNullOrWhiteSpace(LocalLDBIMFileName))
                newFamilyName =
                    $"{Path.GetFileNameWithoutExtension(metricFamilyFullname)}_{BimInformation.FamilyPrefix}{Path.GetFileNameWithoutExtension(LocalLDBIMFileName)}{Path.GetExtension(metricFamilyFullname)}";
            else
                newFamilyName =
                    $"{Path.GetFileNameWithoutExtension(metricFamilyFullname)}_{BimInformation.FamilyPrefix}{BimInformation.EaxDocument.DocumentDesignation}{Path.GetExtension(metricFamilyFullname)}";

            // The Revit context lock covers both writing the temporary family file and inserting
            // it.
            using (await BimRevitContext.AquireRecursiveLockAsync(asyncContext))
            {
                string fileName = SaveFamilyData(asyncContext, metricFamilyFullname, newFamilyName);
                try
                {
                    return await InsertFamilyAsync(asyncContext, fileName, place, rotationAngle, baseLevel);
                }
                finally
                {
                    // The temporary family file is removed whether the insert succeeds or throws.
                    File.Delete(fileName);
                }
            }
        }

        /// <summary>
        /// Reads true when either this session's own flag or the base error is set. Setting false
        /// only clears the local flag, so a base error still shows.
        /// </summary>
        public bool Error
        {
            get { return m_Error || base.Error; }
            set { m_Error = value; }
        }

        private bool m_Error;

        /// <summary>
        /// Removes everything this import placed and then the anchor instance with its family.
        /// Finally it abandons the session, which does not happen if an exception other than a
        /// transaction exception escapes.
        /// </summary>
        public async Task DeleteEaxDocumentAndInstancesFromRevit(AsyncContext asyncContext)
        {
            using (await AcquireRecursiveLockAsync(asyncContext))
            {
                ThrowIfInvalid();

                asyncContext.ThrowIfCancellationRequested();
                asyncContext.LogInformation(TR.Get("Switching to delete family..."));

                try
                {
                    // The anchor's unique ids are captured before any clearing, because the delete
                    // step below looks the elements up by these ids.
                    string oldFamilyInstanceUniqueId = FamilyInstance.UniqueId;
                    string oldFamilyIUniqueId = FamilyInstance.Symbol.Family.UniqueId;

                    InitializeBIMRevitElementUniqueIDs(asyncContext);
                    // Every family and instance is marked for deletion before the clear, so the
                    // BIM information records the removal as well.
                    BimInformation.MarkAllFamiliesAndInstancesForDeletion();
                    await ClearPreviousBIMImport(asyncContext);
                    await DeleteFamilyAsync(asyncContext, oldFamilyInstanceUniqueId, oldFamilyIUniqueId);
                }
                catch (RevitTransactionWrapper.TransactionException ex)
                {
                    // Transaction exceptions are only logged, so `Abandon` still runs after them.
                    asyncContext.LogCritical(ex.Message);
                }

                Abandon();
            }
        }
        /// <summary>
        /// Deletes the session's anchor instance in one transaction. It then deletes that
        /// instance's family in a second transaction, but only if no family instance in the
        /// document still uses it.
        /// </summary>
        private async Task<bool> DeleteFamilyAsync(AsyncContext asyncContext, string oldFamilyInstanceUniqueId, string oldFamilyIUniqueId)
        {
            ThrowIfInvalid();
            
            asyncContext.ThrowIfCancellationRequested();
            asyncContext.LogInformation(TR.Get("Switching to delete family..."));

            try
            {
                // Both elements are resolved from the ids captured by the caller. A null
                // `RevitDocument` yields nulls and skips both deletions.
                Family oldFamily = RevitDocument?.GetElement(oldFamilyIUniqueId) as Family;
                FamilyInstance familyInstance = RevitDocument?.GetElement(oldFamilyInstanceUniqueId) as FamilyInstance;

                // The instance found by id only decides whether the first transaction runs; the
                // element actually deleted is the session's `FamilyInstance`.
                if (familyInstance != null)
                {
                    using (RevitTransactionWrapper transaction = await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument , "familyExchange"))
                    {
                        try
                        {
                            // Failures raised during the transaction go through an
                            // `ErrorSwallower` using the session's failure mode.
                            FailureHandlingOptions elemFailOpt = transaction.GetFailureHandlingOptions();
                            elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                            transaction.SetFailureHandlingOptions(elemFailOpt);
                            transaction.Start();

                            // If check-out is refused, the method returns; the `finally` still
                            // commits the started transaction.
                            if (!await ExtensibleStorage.CheckOutAsync(asyncContext, transaction, FamilyInstance))
                                return false;

                            // Cancellation is switched off while the element is deleted and
                            // restored in both `finally` blocks.
                            asyncContext.CanCancel = false;
                            FamilyInstance oldFamilyInstance = FamilyInstance;
                            // The family is taken from the anchor before deletion, since the
                            // symbol and family cannot be reached through the instance afterwards.
                            oldFamily = oldFamilyInstance.Symbol.Family;

                            RevitDocument.Delete(oldFamilyInstance.Id);
                        }
                        finally
                        {
                            transaction.Commit();
                            asyncContext.CanCancel = true;
                        }

                    }
                }

                if (oldFamily != null)
                {
                    // The deletion runs in the session's document, or in the family's own document
                    // when the session has none.
                    Document oldFamilyDocument = RevitDocument ?? oldFamily.Document;
                    long oldId = oldFamily.Id.Value;

                    // Scans every family instance and stops at the first one whose family id
                    // equals the old family's id. One remaining user keeps the family.
                    FilteredElementCollector collector = new FilteredElementCollector(oldFamilyDocument);
                    FilteredElementCollector familyInstances = collector.OfClass(typeof(FamilyInstance));
                    bool inUse = false;
                    foreach (FamilyInstance instance in familyInstances.OfType<FamilyInstance>())
                    {
                        long foundId = instance.Symbol.Family.Id.Value;
                        if (foundId == oldId)
                        {
                            inUse = true;
                            break;
                        }
                    }

                    if (!inUse)
                    {
                        asyncContext.LogInformation(TR.Format("Deleting old family {0}...", oldFamily.Name));
                        using (RevitTransactionWrapper transaction = await BimRevitContext.GetTransactionAsync(asyncContext, oldFamilyDocument, "familyDelete"))
                        {
                            try
                            {
                                FailureHandlingOptions elemFailOpt = transaction.GetFailureHandlingOptions();
                                elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                                transaction.SetFailureHandlingOptions(elemFailOpt);

                                transaction.Start();
                                // Reached only when no family instance in the document still uses
                                // the family.
                                oldFamilyDocument.Delete(oldFamily.Id);
                            }
                            finally
                            {
                                transaction.Commit();
                            }
                        }
                    }
                }
            }
            catch (RevitTransactionWrapper.TransactionException ex)
            {
                asyncContext.LogCritical(ex.Message);
                return false;
            }
            finally
            {
                // Restores cancellation on every exit, including the caught transaction-exception
                // path.
                asyncContext.CanCancel = true;
            }

            return false;
        }

        /// <summary>
        /// Replaces the current selection with the anchor instance, every tracked BIM element id
        /// that still resolves, and every CAD file instance element that can be found. It then
        /// refreshes the view and abandons the session.
        /// </summary>
        public async Task HighlightOnScreen(AsyncContext asyncContext)
        {
            using (await AcquireRecursiveLockAsync(asyncContext))
            {
                ThrowIfInvalid();
                await BimRevitContext.SwitchToAsync();
                // The tracked unique ids are refreshed before they are read into the selection.
                InitializeBIMRevitElementUniqueIDs(asyncContext);
                using (UIDocument uiDocument = new UIDocument(RevitDocument))
                {
                    List<ElementId> newSelectedElementSet = new List<ElementId>();
                    newSelectedElementSet.Add(FamilyInstance.Id);

                    List<string> instancesToClear =
                         BimInformation.BIMRevitElementUniqueIDs?.ToList();
                    if (instancesToClear != null)
                    {
                        foreach (string id in instancesToClear)
                        {
                            // Ids whose elements were removed from the document return null and
                            // are left out of the selection.
                            Element revitElement = RevitDocument?.GetElement(id);
                            if (revitElement == null)
                                continue;
                            newSelectedElementSet.Add(revitElement.Id);
                        }
                    }

                    // CAD instances are added separately from the tracked ids; an element found by
                    // both routes is added to the list twice.
                    foreach (CADInsertedFile cadInsertedFile in BimInformation.CADInsertedFiles.Items)
                    {
                        foreach (CADInsertedFileInstance managedCADFileInstance in cadInsertedFile.Instances.Items)
                        {
                            Element revitElement = GetFamilyInstanceElement(managedCADFileInstance);
                            if (revitElement == null)
                                continue;
                            newSelectedElementSet.Add(revitElement.Id);
                        }
                    }
                    // `SetElementIds` replaces the selection rather than adding to it, so earlier
                    // user picks are dropped.
                    uiDocument.Selection.SetElementIds(newSelectedElementSet);
                    uiDocument.RefreshActiveView();
                    Abandon();
                }
            }
        }

        /// <summary>
        /// Clears the selection by setting an empty id list, refreshes the view, and abandons the
        /// session.
        /// </summary>
        public async Task RemoveHighlightOnScreen(AsyncContext asyncContext)
        {
            using (await AcquireRecursiveLockAsync(asyncContext))
            {
                ThrowIfInvalid();
                await BimRevitContext.SwitchToAsync();
                using (UIDocument uiDocument = new UIDocument(RevitDocument))
                {
                    List<ElementId> newSelectedElementSet = new List<ElementId>();
                    uiDocument.Selection.SetElementIds(newSelectedElementSet);
                    uiDocument.RefreshActiveView();
                    Abandon();
                }
            }
        }

        /// <summary>
        /// Saves a family document to the given path. It returns true only when `SaveAs` completed;
        /// any exception is swallowed and reported as false.
        /// </summary>
        public static bool SaveFamily(Document familyDocument, string rfaFullname)
        {
            bool saved = false;
            try
            {
                saved = SaveFamilyCore(familyDocument, rfaFullname);
            }
            catch (Exception)
            {
            }
            return saved;
        }

        private static bool SaveFamilyCore(Document familyDocument, string rfaFullname)
        {
            familyDocument.SaveAs(rfaFullname);
            return true;
        }

        /// <summary>
        /// Removes the files and Revit elements left by the previous import. It works in three
        /// passes: tracked family instances with their CAD records, PIM objects of CAD instances
        /// not kept, and finally family adjustment. Errors go through `HandleException`.
        /// </summary>
        private async Task ClearPreviousBIMImport(AsyncContext asyncContext)
        {
            // Stored so that `HandleException`, `Warning` and `RemovePIMObject` can log into this
            // clear's context.
            m_ClearContext = asyncContext;
            // Test sessions keep every file on disk and only clear Revit elements and records.
            if (!m_IsTestSession)
            {
                RemoveExistingDATFile();
                RemoveExistingIFCFile();
            }

            // We need to delete files before the next line, where we modify BimInformation 
            // in which we lose/overwrite the stored file names needed for the removal of the DAL files.
            if (!m_IsTestSession)
            {
                // Each file is deleted separately, so a failure on the main file still lets the
                // IFC file be tried.
                if (File.Exists(BimInformation.FileAbsoluteName))
                {
                    try
                    {
                        File.Delete(BimInformation.FileAbsoluteName);
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex);
                    }
                }

                if (File.Exists(BimInformation.IFCFileName))
                {
                    try
                    {
                        File.Delete(BimInformation.IFCFileName);
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex);
                    }
                }
            }

            // All element deletions below must run on the Revit context.
            await BimRevitContext.SwitchToAsync();

            // `ToList` takes a snapshot, so records removed from `BimInformation` during the loop
            // do not disturb the iteration. The same snapshot decides the PIM pass later on.
            List<string> instancesToClear = BimInformation.BIMRevitElementUniqueIDs == null
                 ? null
                 : BimInformation.BIMRevitElementUniqueIDs.ToList();
            if (instancesToClear != null)
            {

                foreach (string id in instancesToClear)
                {
                    Element revitElement = RevitDocument?.GetElement(id);
                    // Only ids that resolve to family instances are processed; other elements and
                    // missing ids are skipped.
                    if (revitElement is FamilyInstance familyInstance)
                    {
                        try
                        {
                            // Each instance gets its own transaction, so one failed deletion does
                            // not undo the others.
                            using (RevitTransactionWrapper transaction =
                                await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument, "deleteInstance"))
                            {
                                try
                                {
                                    FailureHandlingOptions elemFailOpt = transaction.GetFailureHandlingOptions();
                                    elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                                    transaction.SetFailureHandlingOptions(elemFailOpt);

                                    transaction.Start();
                                    // Nothing is removed for an instance whose extensible storage
                                    // cannot be checked out.
                                    if (await ExtensibleStorage.CheckOutAsync(asyncContext, transaction, familyInstance))
                                    {

                                        // The aggregate id count is captured before any record is
                                        // removed, to be compared after removal.
                                        RevitIdRelationAggregateCounter countAll = BimInformation.RevitIDAggregateCount;

                                        // Removes the CAD instance record linked to this Revit
                                        // instance; a null result means the instance was not a
                                        // tracked CAD instance.
                                        CADInsertedFileInstance cadInstance =
                                            BimInformation.RemoveInsertedCADFileInstance(
                                                familyInstance.UniqueId);
                                        // For an LDX project instance, each project file whose
                                        // original name and geometry hash no longer occur in the
                                        // project has its Revit family element deleted.
                                        if (cadInstance != null && cadInstance.IsLdxProject && cadInstance.LdxProjectFiles != null) {
                                            foreach (var ldxFile in cadInstance.LdxProjectFiles.Items)
                                            {
                                                if (ldxFile is CADInsertedFile cadInsertedFile &&
                                                    !BimInformation.ExistsInProject(cadInsertedFile.OriginalFileName, cadInsertedFile.GeometryHash))
                                                {
                                                    ElementId elementId = RevitDocument.GetElement(cadInsertedFile.RevitFamilyID)?.Id;
                                                    if (elementId!=null)
                                                        RevitDocument.Delete(elementId);
                                                }
                                            }
                                             
                                        }

                                        // If there is no other identical LD BIM we can safely remove the original CAD import.
                                        CADInsertedFile cadFile = BimInformation.RemoveCADFile(cadInstance?.CADInsertedFileID);
                                        // LDX project files were handled in the previous loop, so
                                        // this only deletes a non-LDX CAD import whose name and
                                        // hash no longer occur elsewhere. The element is deleted
                                        // only if its id still resolves.
                                        if (cadFile != null && !BimInformation.ExistsInProject(cadFile.OriginalFileName, cadFile.GeometryHash) && !cadFile.IsLdxProject) {
                                            ElementId elementId = RevitDocument.GetElement(cadFile.RevitFamilyID)?.Id;
                                            if (elementId != null)
                                                RevitDocument.Delete(elementId);
                                        } 

                                        // A changed aggregate count only produces a warning,
                                        // tagged with the file and line where this session was
                                        // created.
                                        if (countAll != BimInformation.RevitIDAggregateCount)
                                            Warning(TR.Format("Element ID aggregate count no longer matches: Original {0}, Current {1}: (File: {2} Line: {3})", countAll, BimInformation.RevitIDAggregateCount, CallerFilePath, CallerLineNumber));
                                        // The Revit instance is deleted last, after its CAD
                                        // records and dependent imports.
                                        RevitDocument?.Delete(familyInstance.Id);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // With collecting exceptions off, the failure is logged and
                                    // the clear moves to the next instance. With it on, the
                                    // exception is wrapped and rethrown. Either way the `finally`
                                    // commits the transaction.
                                    if (!m_throwExceptionsWhenCollecting)
                                    {
                                        asyncContext.LogError(TR.Format("Cannot delete family instance {0}.", familyInstance.Name));
                                    }
                                    else
                                        throw new ContractViolationException(
                                            $"Cannot delete family instance {familyInstance.Name}.", ex);
                                }
                                finally
                                {
                                    transaction.Commit();
                                }
                            }
                        }
                        catch (RevitTransactionWrapper.TransactionException ex)
                        {
                            // Exceptions from obtaining or committing the transaction go through
                            // the same log-or-rethrow rule.
                            HandleException(ex);
                        }

                    }
                }
            }

            // PIM objects are removed for every CAD instance not in the snapshot, or whose Revit
            // instance no longer resolves. An instance deleted in the first pass therefore also
            // loses its PIM objects here.
            foreach (CADInsertedFile cadInsertedFile in BimInformation.CADInsertedFiles.Items)
            {
                foreach (CADInsertedFileInstance cadFileInstance in cadInsertedFile.Instances.Items)
                {
                    Autodesk.Revit.DB.FamilyInstance oldFamilyInstance =
                        instancesToClear?.Any(inst => inst == cadFileInstance.RevitFamilyInstanceID) == true
                            ? RevitDocument?.GetElement(cadFileInstance.RevitFamilyInstanceID) as
                                Autodesk.Revit.DB.FamilyInstance
                            : null;
                    if (oldFamilyInstance == null)
                    {
                        foreach (IIGS3DRevitLatestStandard.Element pimObject in cadFileInstance.PIMObjects.Items)
                        {
                            RemovePIMObject(cadFileInstance, pimObject);
                        }

                    }// If the instance is still present it is also used for -> "API FEATURE" and will be removed later.
                }
            }

            try
            {
                // Any error while adjusting the families is handed to `HandleException` like the
                // other errors in the clear.
                BimInformation.AdjustRevitFamilies(DocumentFamilies);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        // The context of the running clear, used by its helpers below for logging.
        private AsyncContext m_ClearContext;
        // A test session keeps the files on disk; set, the first failure ends the clear.
        private bool m_IsTestSession;
        /// <summary>
        /// When true, `HandleException` rethrows and a failed instance deletion becomes a
        /// `ContractViolationException`, so the first failure ends the clear. When false, failures
        /// are logged and the clear continues.
        /// </summary>
        private bool m_throwExceptionsWhenCollecting;

        /// <summary>
        /// Expose the call site captured by the constructor, for use in diagnostic messages.
        /// </summary>
        internal string CallerFilePath => m_CallerFilePath;
        internal int CallerLineNumber => m_CallerLineNumber;

        /// <summary>
        /// `ExceptionDispatchInfo` rethrows the original exception with its stack trace intact.
        /// Otherwise only the message is logged, and nothing is logged when no clear context has
        /// been set.
        /// </summary>
        private void HandleException(Exception ex)
        {
            if (m_throwExceptionsWhenCollecting)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
            m_ClearContext?.LogError(ex.Message);
        }

        /// <summary>
        /// Logs to the running clear's context; before any clear has run, the message is dropped.
        /// </summary>
        private void Warning(string message)
        {
            m_ClearContext?.LogWarning(message);
        }

        /// <summary>
        /// Deletes the Revit element placed for a product information object of the instance.
        /// </summary>
        private void RemovePIMObject(CADInsertedFileInstance cadFileInstance, IIGS3DRevitLatestStandard.Element pimObject)
        {
            // A blank object id or an id that no longer resolves means there is nothing to delete.
            Element revitElement = string.IsNullOrWhiteSpace(pimObject?.RevitObjectID) ? null : RevitDocument?.GetElement(pimObject.RevitObjectID);
            if (revitElement == null) return;
            // Uses a plain Revit transaction. Failures are cleared after a rollback and routed
            // through an `ErrorSwallower`.
            Transaction transaction = new(RevitDocument);
            FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
            failOpt.SetClearAfterRollback(true);
            failOpt.SetFailuresPreprocessor(new ErrorSwallower(m_ClearContext, FailureMode));
            transaction.SetFailureHandlingOptions(failOpt);
            try
            {
                // The delete and commit happen only if the transaction actually started; otherwise
                // the method returns without change.
                if (transaction.Start("deletePIMObject") == TransactionStatus.Started)
                {
                    RevitDocument.Delete(revitElement.Id);
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                // The transaction is rolled back before the error goes through the log-or-rethrow
                // rule.
                transaction.RollBack();
                HandleException(ex);
            }
        }

        /// <summary>
        /// The data (*.dat) and IFC (*.ifc) files left in the folder the package was extracted to.
        /// </summary>
        private void RemoveExistingDATFile() => RemoveExtractedFiles("*.dat");

        /// <summary>
        /// Both file kinds are handled by the same pattern-based delete.
        /// </summary>
        private void RemoveExistingIFCFile() => RemoveExtractedFiles("*.ifc");

        /// <summary>
        /// Deletes the top-level files in the extraction folder that match the pattern. A blank or
        /// missing folder does nothing, and each failed delete is handled on its own so the
        /// remaining files are still tried.
        /// </summary>
        private void RemoveExtractedFiles(string searchPattern)
        {
            string directory = BimInformation?.ExctactedPath;
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory)) return;
            foreach (string file in Directory.GetFiles(directory, searchPattern))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Applies CAD file parameters to a placed family instance. With `onlyOne`, the type
        /// parameters are first written into an edited copy of the family, which is then reloaded
        /// with overwrite. The instance parameters are then added, and each list is applied to the
        /// family, symbol and/or instance.
        /// </summary>
        internal async Task ApplyParametersAsync(AsyncContext asyncContext, Element revitFamilyInstanceElement, CADInsertedFile cadInsertedFile,
            CADInsertedFileInstance insertedFileInstance, string defaultFamilyTypeName, bool onlyOne)
        {
            Autodesk.Revit.DB.FamilyInstance familyInstance = revitFamilyInstanceElement as Autodesk.Revit.DB.FamilyInstance;
            // Elements that are not family instances, or have no document, get no parameters.
            if (familyInstance?.Document != null)
            {
                List<CADInsertedFileParameter> familyParameters = null;
                List<CADInsertedFileParameter> familyInstanceParameters = null;
                List<CADInsertedFileParameter> sharedParameters = null;
                // Type parameters are written into the family definition only when `onlyOne` is
                // set.
                if (onlyOne)
                {
                    if (cadInsertedFile.TypeParameters != null)
                    {
                        foreach (CADInsertedFileParameter fp in cadInsertedFile.TypeParameters)
                        {
                            // `InitializeParameters` sorts each parameter into one of the three
                            // lists, creating a list on first use; a list that stays null is
                            // skipped later.
                            InitializeParameters(fp, ref sharedParameters, ref familyParameters, ref familyInstanceParameters);
                        }
                    }

                    if (sharedParameters != null || familyParameters != null || familyInstanceParameters != null)
                    {
                        ParameterSetterShared psShared = new ParameterSetterShared(RevitDocument, FailureMode);
                        // Opens an editable family document for the instance's family; the
                        // parameter setters then write into that document.
                        Document familyDocument = RevitDocument.EditFamily(familyInstance.Symbol.Family);
                        if (familyDocument != null)
                        {
                            if (sharedParameters != null)
                                await psShared.ApplyAsyncToFamily(asyncContext, familyDocument, familyInstance.Symbol.Family, sharedParameters,
                                 defaultFamilyTypeName);
                            if (familyParameters != null)
                                await DocumentParameters.ApplyToFamilyAsync(asyncContext, familyDocument, familyInstance.Symbol.Family, familyParameters,
                                    defaultFamilyTypeName);
                            if (familyInstanceParameters != null)
                                await DocumentParameters.ApplyToFamilyAsync(asyncContext, familyDocument, familyInstance.Symbol.Family, familyInstanceParameters,
                                    defaultFamilyTypeName);
                            // Overwrite makes the reload replace the family in the project. The
                            // reloaded family and its unique id are stored on the CAD file, or
                            // null when the load returns no family.
                            FamilyLoadOptions familyLoadOptions = new FamilyLoadOptions();
                            familyLoadOptions.Overwrite = true;
                            try
                            {
                                await BimRevitContext.SwitchToAsync(); 
                                Family family = familyDocument.LoadFamily(RevitDocument, familyLoadOptions); 
                                cadInsertedFile.Family = family;
                                cadInsertedFile.RevitFamilyID = family?.UniqueId;
                            }
                            catch (Exception exc)
                            {
                                asyncContext.LogCritical(exc.Message);
                            }
                            // The edited family document is closed even when the reload failed and
                            // was only logged.
                            CloseEditDocument(asyncContext, familyDocument);
                        }

                    }
                }

                // The lists are not reset, so with `onlyOne` the type parameters sorted above are
                // applied again below, together with the instance parameters.
                if (insertedFileInstance.InstanceParameters != null)
                {
                    foreach (CADInsertedFileParameter fp in insertedFileInstance.InstanceParameters)
                    {
                        InitializeParameters(fp, ref sharedParameters, ref familyParameters, ref familyInstanceParameters);
                    }
                }

                // Shared parameters are written to the symbol first and then to the instance.
                if (sharedParameters != null)
                {
                    ParameterSetterShared psShared = new ParameterSetterShared(RevitDocument, FailureMode);
                    await psShared.ApplyAsyncToFamilyInstance(asyncContext, familyInstance.Symbol, sharedParameters);
                    await psShared.ApplyAsyncToFamilyInstance(asyncContext, familyInstance, sharedParameters);
                }

                if (familyParameters != null)
                {
                    await DocumentParameters.ApplyToFamilyInstanceAsync(asyncContext, familyInstance.Symbol, familyParameters);
                    await DocumentParameters.ApplyToFamilyInstanceAsync(asyncContext, familyInstance, familyParameters);
                }

                // This list is written to three levels in turn: the family, then the symbol, then
                // the instance.
                if (familyInstanceParameters != null)
                {
                    await DocumentParameters.ApplyToFamilyInstanceAsync(asyncContext, familyInstance.Symbol.Family, familyInstanceParameters);
                    await DocumentParameters.ApplyToFamilyInstanceAsync(asyncContext, familyInstance.Symbol, familyInstanceParameters);
                    await DocumentParameters.ApplyToFamilyInstanceAsync(asyncContext, familyInstance, familyInstanceParameters);
                }
            }
        }
    }
}
