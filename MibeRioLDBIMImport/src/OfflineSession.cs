/*
 * Keeps the working state for one Revit elevator family instance, or for a bare document during an
 * import, and moves its BIM data through reading, merging, family exchange and saving. Callers
 * pick a constructor, run FinishInitAsync to resolve BimInformation and floors, may merge the
 * exchange XML, swap or insert families from disk, then persist with SaveAsync or
 * ApplyParametersAsync. Revit work runs on BimRevitContext in wrapped transactions, an
 * AsyncRecursiveMutex serializes access, and a marker flags long operations. Document events
 * dispose the session when its instance vanishes or its document closes.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using System.IO;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.Common.XML;
using MibeRio.LDBIM.Import.XML;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using MibeRio.LDBIM.Services;
using System.Collections.Concurrent;
using System.ComponentModel.Design;
using Autodesk.Revit.DB.Events;

namespace MibeRio.LDBIM.Import
{
    #region Offline Session
    /** A session on one elevator family instance (update) or
     * on a document only (import).
     * A session resolves the BIM data of the handled instance,
     * exchanges or inserts families and saves the BIM data back
     * into the document.
     * The owner of a session is responsible for disposing the
     * session when done or if stale.
     * Disposing a session releases the references to the Revit
     * objects and disconnects events.
     */
    public class OfflineSession : IDisposable
    {
        /// <summary>
        /// Outcome of loading a family file in ExchangeFamilyCoreAsync. Because Success is zero,
        /// callers test it with == rather than HasFlag, which would be true for every value. The
        /// other members are single bits, and each result returned by ExchangeFamilyCoreAsync
        /// carries just one of them.
        /// </summary>
        [Flags]
        enum ExchangeResult
        {
            Success = 0,            // Exchange success
            NotLoaded = 0x01,       // Not loaded, so to be replaced
            NameConflict = 0x02,    // Family with the new name is already loaded
            Exception = 0x04        // Other exception while loading
        };
        /** If session was created without existing FamilyInstance,
         * true, else false 
         */
        protected bool m_CheckDocumentOnly;
        internal string m_CallerMemberName;
        internal string m_CallerFilePath;
        internal int m_CallerLineNumber;
        /// <summary>
        /// Cache for FamilyFileName. Once it is non-empty it is returned unchanged, so later
        /// changes to BimInformation or LocalLDBIMFileName no longer affect the name.
        /// </summary>
        private string m_familyName;
        private Autodesk.Revit.DB.FamilyInstance m_familyInstance;
        private Document m_RevitDocument;
        private Autodesk.Revit.ApplicationServices.Application m_revitApp;
        private BimInformation m_bimInformation;
        private BIMFloors m_bimFloors;
        /// <summary>
        /// Kept in step with m_familyInstance by the FamilyInstance setter, so FamilyInstanceId
        /// reads InvalidElementId whenever no instance is held.
        /// </summary>
        private ElementId m_familyInstanceId = ElementId.InvalidElementId;
        /// <summary>
        /// Identity of the work being processed. In update mode it is the instance's UniqueId. In
        /// import mode it is the owner family's or project information's UniqueId followed by the
        /// requirements' UniqueId. Because it is readonly, it stays the same after
        /// ExchangeFamilyAsync replaces the instance.
        /// </summary>
        private readonly string m_UniqueId = "";
        /// <summary>
        /// Failure mode handed to the ErrorSwallower of each session transaction except the DWG
        /// import, which always ignores errors. DocumentParameters also reads it, but only once,
        /// when that object is first created.
        /// </summary>
        public ErrorSwallower.Mode FailureMode { get; set; } = ErrorSwallower.Mode.IgnoreErrors;
        /// <summary>
        /// Completed with true inside Dispose(true). Dispose only runs its body once, so SetResult
        /// is never called twice.
        /// </summary>
        private readonly TaskCompletionSource<bool> m_disposeAwaiter = new TaskCompletionSource<bool>();
        /** Protects the session against parallel access by threads
         * 
         */
        private readonly AsyncRecursiveMutex m_mutex = new AsyncRecursiveMutex();
        /** Constructor for the case that no FamilyInstance exists (import)
         * 
         */
        public OfflineSession( Document revitDocument,
                               Requirements requirements
                             )
        {
            // Import mode: IsValid checks only the application and the document until an instance
            // is set and FinishInitAsync clears this flag.
            m_CheckDocumentOnly = true;
            m_RevitDocument = revitDocument; if (m_RevitDocument == null) throw new ArgumentException("m_RevitDocument is invalid");
            if (null == requirements) throw new ArgumentException("requirements is invalid");
            // The identity prefix comes from the owner family in a family document and from the
            // project information in a project. The requirements' UniqueId is appended, so two
            // imports into the same project with different requirements get different ids.
            if ( revitDocument.IsFamilyDocument)
            {
               m_UniqueId = revitDocument.OwnerFamily.UniqueId+requirements.UniqueId;
            } else
            {
               m_UniqueId = revitDocument.ProjectInformation.UniqueId+requirements.UniqueId;
            }
            // ImportRequirements holds what Requirements.CopyFrom returns. Later reads of prefix,
            // base level, origin offsets and rotation go through this property, not through the
            // caller's object.
            LocalLDBIMFileName = requirements.LDBIMFileFullName;
            ImportRequirements = Requirements.CopyFrom(requirements);
            m_revitApp = m_RevitDocument.Application; if (m_revitApp == null) throw new ArgumentException("m_revitApp is invalid"); 
            // Subscribes to document change and close events. Dispose removes these handlers
            // again, and every event-driven end of the session goes through Dispose.
            RegisterEvents();
        }

        /** Constructor for the case that the FamilyInstance
         * exists (update).
         * 
         */
        public OfflineSession( FamilyInstance familyInstance)
        {
            // Update mode: IsValid additionally requires the instance to remain a valid Revit
            // object. ImportRequirements and LocalLDBIMFileName stay unset here, so code reading
            // them uses null-conditional access or falls back.
            m_CheckDocumentOnly = false;
            if (familyInstance == null) throw new ArgumentException("familyInstance is invalid");
            m_UniqueId = familyInstance.UniqueId;
            // Assigned through the property setter so that m_familyInstanceId is filled as well.
            FamilyInstance = familyInstance;
            m_RevitDocument = familyInstance.Document; if (m_RevitDocument == null) throw new ArgumentException("m_RevitDocument is invalid");
            m_revitApp = m_RevitDocument.Application; if (m_revitApp == null) throw new ArgumentException("m_revitApp is invalid"); 
            RegisterEvents();
        }

        /** Gives a task that can be asynk waited on until the session is disposed */
        public Task<bool> WaitDisposeAsync()
        {
            // The task completes when Dispose(true) runs, so owners can await the end of the
            // session. A session that is only finalized by the garbage collector never completes
            // it.
            return m_disposeAwaiter.Task;
        }
        /// <summary>
        /// Null in update mode. In import mode it is set from the constructor's copy and read by
        /// FinishInitAsync, ReInitBimFloors and CreateBimInformation.
        /// </summary>
        public Requirements ImportRequirements { get; private set; }

        /// <summary>
        /// Resolves data in a fixed order. BimInformation comes first, either read from the
        /// instance's stored BDS or created fresh from ImportRequirements. The floors derived from
        /// Revit follow, then the family prefix and the instance snapshot. Each of the first two
        /// steps runs only while its field is still null, so a repeated call reuses what exists and
        /// only reapplies the prefix and the snapshot.
        /// </summary>
        public virtual async Task FinishInitAsync(AsyncContext asyncContext)
        {
            if (m_bimInformation == null)
            {
                if ( FamilyInstance != null)
                {
                    m_bimInformation = await BimInformation.ReadBDSFromAsync(asyncContext, FamilyInstance);
                    if (m_bimInformation == null) throw new ArgumentException("m_bimInformation is invalid"); 
                } else if ( RevitDocument  != null)
                {
                    bool crated = await CreateBimInformation(asyncContext);
                    if (!crated)
                    {
                        throw new ArgumentException("crated is invalid"); 
                    }
                } else
                {
                    throw new ArgumentException("FamilyInstance and RevitDocument are invalid"); 
                }
            }
            if (m_bimFloors == null)
            {
                // Floors come from the instance's own placement in update mode. In import mode
                // they come from the document and the requirements' base level, and the id passed
                // is null when no base level is given.
                if (FamilyInstance != null) m_bimFloors = m_bimInformation.UpdateFromRevit(FamilyInstance); else if (RevitDocument != null)
                {
                    m_bimFloors = m_bimInformation.UpdateFromRevit(RevitDocument, ImportRequirements?.RevitBaseLevel?.Id);
                }
                else throw new ArgumentException("FamilyInstance and RevitDocument are invalid");
                if (m_bimFloors == null) throw new ArgumentException("m_bimFloors is invalid");
            }
            // Applied on every call. In update mode ImportRequirements is null, so the prefix
            // already stored in BimInformation is kept.
            if (ImportRequirements != null) m_bimInformation.FamilyPrefix = ImportRequirements.Prefix;
            // Writes the instance's current state into the BDS, so later saves reflect where it
            // sits now.
            if (FamilyInstance != null) m_bimInformation.SaveFamilyInstanceToBDS(FamilyInstance);
            // Once a FamilyInstance exists after setup, the session is validated as an instance
            // session, which requires a FamilyInstance from then on.
            if (m_CheckDocumentOnly && FamilyInstance != null) m_CheckDocumentOnly = false;
        }
        /// <summary>
        /// Rebuilds the floor set, for example after levels have changed. An explicit baseLevelId
        /// wins over the instance's own placement. Without either, the requirements' base level is
        /// used, and with none of these it throws. Example: in update mode with no argument, the
        /// floors come from the instance.
        /// </summary>
        internal void ReInitBimFloors(ElementId baseLevelId = null)
        {
            if( RevitDocument != null && baseLevelId != null ) m_bimFloors = m_bimInformation.UpdateFromRevit(RevitDocument, baseLevelId);
            else if (FamilyInstance != null) m_bimFloors = m_bimInformation.UpdateFromRevit(FamilyInstance);
            else if ( RevitDocument != null && ImportRequirements?.RevitBaseLevel != null) m_bimFloors = m_bimInformation.UpdateFromRevit(RevitDocument, ImportRequirements.RevitBaseLevel.Id);
            else throw new ArgumentException("FamilyInstance and RevitDocument are invalid"); 
            if (m_bimFloors == null) throw new ArgumentException("m_bimFloors is invalid"); 
            if (FamilyInstance != null) m_bimInformation.SaveFamilyInstanceToBDS(FamilyInstance);
        }
        /** Copies the LDBIM file into a new temporary folder.
         * 
         * Returns the full name of the copy, or an empty string
         * if no file name was given or the file does not exist.
         */
        internal string SaveLDBIMToTemp(AsyncContext asyncContext, string ldbimFileName)
        {
            asyncContext.LogInformation("Save LDBIM files {0}...".Format(ldbimFileName));
            ThrowIfInvalid();
            asyncContext.ThrowIfCancellationRequested();
            // A missing name or a missing file is not treated as an error here; the empty string
            // tells the caller there is nothing to copy.
            if (string.IsNullOrEmpty(ldbimFileName)) return "";
            if (!File.Exists(ldbimFileName)) return "";
            // Each call makes its own LDBIM_<guid> folder under the temp path and keeps the
            // original file name, so repeated copies of the same file never overwrite one another.
            // Example: …\Shaft.ldbim becomes <temp>\LDBIM_<guid>\Shaft.ldbim.
            string tempPath = Path.Combine( Path.GetTempPath(), $"LDBIM_{Guid.NewGuid()}");
            Directory.CreateDirectory(tempPath);
            string tempFile = Path.Combine(tempPath, Path.GetFileName(ldbimFileName));
            try
            {
               File.Copy(ldbimFileName, tempFile);
               return tempFile;
            }
            catch
            {
               // A partly written copy is removed before the failure is logged and the exception
               // rethrown.
               File.Delete(tempFile);
               asyncContext.LogCritical("Save LDBIM files {0}...failed".Format(ldbimFileName));
               throw;
            }
        }
        /// <summary>
        /// Builds a new BimInformation from ImportRequirements while holding the BimRevitContext
        /// lock. Origin offsets and rotation default to 0.0, and the designation to null, when no
        /// requirements exist. TransformLocation runs last, after all of these values are set. The
        /// method returns true unless an exception escapes.
        /// </summary>
        public virtual async Task<bool> CreateBimInformation(AsyncContext asyncContext)
        {
            asyncContext.ThrowIfCancellationRequested();
            using (await BimRevitContext.AquireRecursiveLockAsync( asyncContext))
            {
                // Checked only once the lock is held, since the session may have been disposed
                // while waiting for it.
                ThrowIfInvalid();
                m_bimInformation = BimInformation.CreateNew();
                // schreibt aber INfos die in ImportRequirements sind rein!
                m_bimInformation.EaxDocument.X0                     = ImportRequirements?.X0_MM ?? 0.0;
                m_bimInformation.EaxDocument.Y0                     = ImportRequirements?.Y0_MM ?? 0.0;
                m_bimInformation.EaxDocument.Z0                     = ImportRequirements?.Z0_MM ?? 0.0;
                m_bimInformation.EaxDocument.DZ0                    = ImportRequirements?.DZ0_MM ?? 0.0;
                m_bimInformation.EaxDocument.Angle                  = ImportRequirements?.RotationAngle ?? 0.0;
                m_bimInformation.EaxDocument.DocumentDesignation    = ImportRequirements?.ProjectName;
                m_bimInformation.TransformLocation();
                return true;
            }
        }
        /// <summary>
        /// Merges the exchange XML into BimInformation. The XML is always read from
        /// LiftdesignerBimExchange.xml in the LDBIM file's folder, not from the LDBIM file itself.
        /// Its LDBimComps replace the current ones, and each inserted CAD file is matched by
        /// ObjectGUID: known files get fresh parameters and reset Revit ids, new ones are copied
        /// in. Returns false on an empty name, an unreadable XML or any caught exception.
        /// </summary>
        internal async Task<bool> InitializeBimExchangeFile( AsyncContext asyncContext, string ldbimFileName)
        {
            // Because of the use of RevitParameters
            await BimRevitContext.SwitchToAsync();
            asyncContext.LogInformation("Initialize BimExchange file {0}...".Format(Path.GetFileName(ldbimFileName)));
            // Cleared first, so an early return never leaves a previous exchange file attached.
            // The finally block repeats the reset whenever the merge did not finish.
            BimInformation.BimExchangeInfo = null;
            if (string.IsNullOrEmpty(ldbimFileName))
            {
                BimInformation.BimExchangeInfo = null;
                return false;
            }
            BimExchangeFile info = null;
            // Set just before the successful return. The finally block uses it to tell a completed
            // merge apart from an exception or an early return.
            bool finished = false;
                try
                {
                    FileInfo fi = new FileInfo(ldbimFileName);
                    if (fi.Exists)
                    {
                        string xmlFullname  = Path.Combine(Path.GetDirectoryName(ldbimFileName), "LiftdesignerBimExchange.xml");
                        asyncContext.LogInformation("Initialize BIM file 'LiftdesignerBimExchange.xml'".Get());
                        info                = BimExchangeFile.ReadFromFile(xmlFullname);
                        if (info == null)
                        {
                            asyncContext.LogError("Initialize XML 'LiftdesignerBimExchange.xml' failed.".Get());
                            return false;
                        }
                        info.pBimInformation        = BimInformation;
                        var cadInsertedFiles        = info.EaxDocument.CADInsertedFiles.Items;
                        BimInformation.BimExchangeInfo     = info;
                        // Existing components are dropped before copying, so the BDS holds exactly
                        // the components of this XML, together with its root transforms. Their
                        // location is then transformed once all of them are added.
                        BimInformation.LDBimComps.Clear();
                        // DWG LDBimComps into BDS
                        var ldBimComps              = info.EaxDocument.LDBimComps.LDBimCompsList;
                        BimInformation.LDBimComps.RootLocal = info.EaxDocument.LDBimComps.RootLocal;
                        BimInformation.LDBimComps.RootWorld = info.EaxDocument.LDBimComps.RootWorld;
                        foreach (var ldBimComp in ldBimComps)
                        {
                            BimInformation.LDBimComps.AddNewCopyFrom(ldBimComp);
                        }
                        BimInformation.TransformLocationLDBimComps();
                        // DWG instances into BDS
                        // parameters of instances will be initialized.
                        // BIMRevitElementUniqueIDs will be initialized.
                        foreach (var sourceCadInsertedFile in cadInsertedFiles)
                        {
                            // Matching is by ObjectGUID. A file present in both keeps its target
                            // object and only has its parameters and instance bookkeeping
                            // refreshed.
                            var targetInsertedFile = BimInformation?.CADInsertedFiles?.FindCADInsertedFileByObjectGUID(sourceCadInsertedFile.ObjectGUID);
                            if(targetInsertedFile != null)
                            {
                                // Vorhandene CADInsertedFiles neu einlesen
                                InitalizeParameters(sourceCadInsertedFile, targetInsertedFile);
                                InitalizePreviousBIMImport(sourceCadInsertedFile, targetInsertedFile);
                            } else
                            {
                                // neue CADInsertedFiles dazu
                                targetInsertedFile              = BimInformation.CADInsertedFiles.AddNewCopyFrom(sourceCadInsertedFile);
                                // A newly added file is tied to the component set by storing the
                                // LDBimComps ObjectGUID as its geometry key.
                                targetInsertedFile.EaxGeometryKey = BimInformation.LDBimComps.ObjectGUID.ToString();
                                InitalizePreviousBIMImport(sourceCadInsertedFile, targetInsertedFile);
                            }
                        }
                    } else
                    {
                        // A missing LDBIM file is only logged. The state update below still runs,
                        // and the method still returns true.
                        asyncContext.LogError("LD BIM Import file {0} does not exist. This is unexpected.".Format(ldbimFileName));
                    }
                    BimInformation.UpdateBDSWithState();
                    // Marks the BDS as changed, so the next SaveAsync writes it instead of
                    // skipping.
                    BDSChangedSinceLastSave = true;
                    finished = true;
                    return true;
                }
                catch (Exception exc)
                {
                    asyncContext.LogCritical(exc.Message);
                    return false;
                }
                finally
                {
                    // The XML object is disposed on every path, including success.
                    if (info != null) info.Dispose();
                    if (!finished) BimInformation.BimExchangeInfo = null;
                }
        }
        /// <summary>
        /// Collects the Revit ids of all inserted CAD instances into BIMRevitElementUniqueIDs and
        /// keeps the ids already there. Blank ids, the "-1" placeholder, LDX project instances and
        /// duplicates are skipped. Example: existing [a] plus instances a, b and -1 gives [a, b].
        /// With no inserted files it only logs an error. It returns false only when an exception
        /// was caught.
        /// </summary>
        internal bool InitializeBIMRevitElementUniqueIDs( AsyncContext asyncContext)
        {
            try
            {
                if (BimInformation?.CADInsertedFiles?.Items?.Count > 0)
                {
                    var existingIds     = BimInformation?.BIMRevitElementUniqueIDs?.ToList() ?? new List<string>();

                    foreach (var cadInsertedFile in BimInformation.CADInsertedFiles.Items)
                    {
                        if (cadInsertedFile == null) continue;
                        if( cadInsertedFile.Instances?.Items == null)
                        {
                            continue;
                        }
                        foreach (var instance in cadInsertedFile.Instances.Items)
                        {
                            if (instance.IsLdxProject)
                            {
                                continue;
                            }
                            if (!string.IsNullOrWhiteSpace(instance.RevitFamilyInstanceID)
                                && instance.RevitFamilyInstanceID != "-1"
                                && !existingIds.Contains(instance.RevitFamilyInstanceID))
                            {
                                existingIds.Add(instance.RevitFamilyInstanceID);
                            }
                        }
                    }
                    // Written back only when there were inserted files; otherwise the list stays
                    // as it was.
                    BimInformation.BIMRevitElementUniqueIDs = existingIds.ToArray();
                }
                else
                {
                    asyncContext.LogError("No imported files were found.".Get());
                }
                return true;
            }
            catch (Exception exc)
            {
                asyncContext.LogCritical(exc.Message);
                return false;
            }
        }
         /// <summary>
         /// Prepares the target file's instances for a fresh import. Parent links are pointed at
         /// the target's own collections. Each real Revit id is moved into BIMRevitElementUniqueIDs
         /// and replaced by the placeholder "-1". EaxCompRef is taken from the source instance with
         /// the same ObjectGUID. Example: an instance with id X whose source has EaxCompRef R ends
         /// with id -1 and EaxCompRef R, and X is added to the id list.
         /// </summary>
         void InitalizePreviousBIMImport(CADInsertedFile sourceCadInsertedFile, CADInsertedFile targetCadInsertedFile)
        {
            if (targetCadInsertedFile?.Instances?.Items == null)  return;
            var existingIds                 = BimInformation?.BIMRevitElementUniqueIDs?.ToList() ?? new List<string>();

            foreach (var instance in targetCadInsertedFile.Instances.Items)
            {
                if (instance.Parent != targetCadInsertedFile.Instances) instance.Parent = targetCadInsertedFile.Instances;
                if (instance.pCADInsertedFile != targetCadInsertedFile) instance.pCADInsertedFile = targetCadInsertedFile;
                if (instance.pCADInsertedFileInstances != targetCadInsertedFile.Instances) instance.pCADInsertedFileInstances = targetCadInsertedFile.Instances;
                if ( !string.IsNullOrWhiteSpace(instance.RevitFamilyInstanceID) && instance.RevitFamilyInstanceID != "-1")
                {
                    if (!existingIds.Contains(instance.RevitFamilyInstanceID))  existingIds.Add(instance.RevitFamilyInstanceID);
                    // After this, the old id survives only in BIMRevitElementUniqueIDs, which is
                    // the list ApplyParametersAsync walks.
                    instance.RevitFamilyInstanceID = "-1";
                }
                var oldinstance             = sourceCadInsertedFile?.Instances?.FindCADInsertedFileInstanceByObjectGUID(instance.ObjectGUID);
                if( oldinstance != null)
                {
                    if (instance.EaxCompRef != oldinstance.EaxCompRef)
                    {
                        instance.EaxCompRef = oldinstance.EaxCompRef;
                    }
                }
            }
            BimInformation.BIMRevitElementUniqueIDs  = existingIds.ToArray();
        }

        /// <summary>
        /// Replaces the target file's type parameters with the source's, but only when the source
        /// has some; otherwise the target keeps its own. Each source instance then either
        /// overwrites the parameters of the target instance with the same ObjectGUID or is copied
        /// in when no match exists. Target instances without a source counterpart are left
        /// untouched.
        /// </summary>
        private static void InitalizeParameters(CADInsertedFile sourceCadInsertedFile, CADInsertedFile targetCadInsertedFile)
        {
            if (sourceCadInsertedFile != null && targetCadInsertedFile != null)
            {
                if (sourceCadInsertedFile.TypeParameters != null)
                {
                    targetCadInsertedFile.ClearParameters();
                    foreach (var parameter in sourceCadInsertedFile.TypeParameters)
                    {
                        targetCadInsertedFile.AddNewCopyParameterFrom(parameter);
                    }
                }
                var instances = sourceCadInsertedFile.Instances?.Items ?? new List<CADInsertedFileInstance>();
                // No source instances means there is nothing to merge or add.
                if (instances.Count == 0) return;
                foreach (var instance in instances)
                {
                    var ctf         = targetCadInsertedFile.Instances?.FindCADInsertedFileInstanceByObjectGUID(instance.ObjectGUID);
                    if ( ctf != null)
                    {
                        ctf.ClearParameters();
                        foreach (var parameter in instance.InstanceParameters)
                        {
                            ctf.AddNewCopyParameterFrom(parameter);
                        }
                    } else
                    {
                        // Unmatched source instances are added here. InitalizePreviousBIMImport,
                        // which InitializeBimExchangeFile calls right after, then rewires their
                        // parent links and resets their ids.
                        targetCadInsertedFile.Instances.AddNewCopyFrom(instance);
                    }
                }
            }
        }
        #region Helper methods for exchange
        /// <summary>
        /// Reads the geo region code of the current FamilyInstance under the session lock, on the
        /// Revit context.
        /// </summary>
        internal async Task<string> GetGeoRegionAsync( AsyncContext asyncContext)
        {
             using (await AcquireRecursiveLockAsync(asyncContext))
            {
                await BimRevitContext.SwitchToAsync();
                return BimInformation.GetGeoRegionCode(FamilyInstance);
            }
        }
        /// <summary>
        /// Set from the requirements in import mode. ExchangeFamilyAsync overwrites it with the
        /// name stored on the instance, or with the name passed in. FamilyFileName uses it as its
        /// second fallback.
        /// </summary>
        internal string LocalLDBIMFileName { get; set; }
        /** Gives the local LDBIM File Name stored with the
         * family instance. The lookup uses datastorage access,
         * so it is done on the context thread.
         */
        public virtual async Task<string> GetLocalLDBIMFileNameAsync(AsyncContext asyncContext )
        {
            using (await AcquireRecursiveLockAsync( asyncContext))
            {
                await BimRevitContext.SwitchToAsync();
                return (Helper.LookupLocalLDBIMFileFullName(FamilyInstance, null)); 
            }
        }
        #endregion
        #region Methods relating to the file
        /** The file name that should be taken for the generated
         * family (should be able to request the normal family
         * name)
         */
        public string FamilyFileName
        {
            // Resolves a name once and caches it, trying these sources in order: the elevator name
            // from BimInformation, the LDBIM file name with .rfa, the prefix plus the document
            // designation with .rfa, and finally a random file name with .rfa. Example: with no
            // elevator name and LocalLDBIMFileName …\Shaft.ldbim, the result is Shaft.rfa.
            get
            {
                if (!string.IsNullOrEmpty(m_familyName)) return m_familyName;
                try
                { 
                 // Any exception from an incompletely initialized BimInformation is swallowed, so
                 // the next fallback is tried.
                 m_familyName = BimInformation?.GetElevatorName(false) ?? "";  // may throw if not initialized properly
                }
                catch ( Exception){} 
                if (!string.IsNullOrEmpty(m_familyName)) return m_familyName;
              if (!string.IsNullOrWhiteSpace(LocalLDBIMFileName)) m_familyName = Path.GetFileNameWithoutExtension(LocalLDBIMFileName) + ".rfa";
                if (!string.IsNullOrEmpty(m_familyName)) return m_familyName;
                if (!string.IsNullOrWhiteSpace(BimInformation?.FamilyPrefix) && !string.IsNullOrWhiteSpace(BimInformation?.EaxDocument?.DocumentDesignation))
              m_familyName = BimInformation.FamilyPrefix + BimInformation.EaxDocument.DocumentDesignation + ".rfa";
                if (!string.IsNullOrEmpty(m_familyName)) return m_familyName;
                // Last resort, so the property never returns an empty string. The random name is
                // cached like the others.
                m_familyName = Path.GetRandomFileName() + ".rfa";
                return m_familyName;
            }
        }

        /** Get the generated family name based on the normal one */
        protected static string GetGeneratedFamilyName(string normalFamilyName)
        {
            // Example: Shaft.rfa becomes Shaft_Generated.rfa, while Shaft_Generated.rfa is
            // returned unchanged, so applying it twice adds the suffix only once. The suffix check
            // is case-sensitive.
            string suffix = "_Generated.rfa";
            if (!normalFamilyName.EndsWith(suffix)) return Path.GetFileNameWithoutExtension(normalFamilyName) + suffix;
            return normalFamilyName;
        }
        #endregion
        /** Protecting the session against multithreading
         * 
         */
        internal AsyncRecursiveMutex Mutex 
        {
            get { return m_mutex; }
        }
        /** Check of Family against exchange - no parameter checks
         * 
         */
        public virtual bool IsValid
        {
          // Document-only sessions need a live application and document. Instance sessions also
          // need the family instance to still be a valid Revit object, which turns false once the
          // instance is deleted. After Dispose, both forms return false.
          get   
          {
              if (m_CheckDocumentOnly)
                return !m_disposedValue && (m_revitApp != null) && m_revitApp.IsValidObject && (m_RevitDocument != null) && m_RevitDocument.IsValidObject;
              else
                return !m_disposedValue && (m_familyInstance != null) && m_familyInstance.IsValidObject && (m_revitApp != null) && m_revitApp.IsValidObject && (m_RevitDocument != null) && m_RevitDocument.IsValidObject;
          }
         }
        /** Totals active state */
        public bool ExpensiveSessionInProgress
        {
            get
            {
                return m_expensiveSessionInProgress;
            }
            // Raises OnExpensiveSessionChange only on an actual change, so nested markers that
            // keep the value true do not fire again.
            private set
            {
                if (m_expensiveSessionInProgress != value)
                {
                    m_expensiveSessionInProgress = value;
                    OnExpensiveSessionChange?.Invoke(this, value);
                }
            }
        }
        /** Active state has changed */
        public event EventHandler<bool> OnExpensiveSessionChange;

        /// <summary>
        /// An invalid session surfaces as TaskCanceledException, so it travels the same path as a
        /// cancelled operation.
        /// </summary>
        protected void ThrowIfInvalid()
        {
            if (!IsValid)
            {
                throw new TaskCanceledException("Family instance or document went bad.");
            }
        }
        /** The family instance to work on.
         * Only set-able by pristine instances, also sets 
         * m_familyInstanceId
         */
        public FamilyInstance FamilyInstance
        {
            get
            {
                return m_familyInstance;
            }
            // Protected, so only this class and subclasses can switch the instance;
            // ExchangeFamilyAsync uses it after creating the replacement.
            protected set
            {
                m_familyInstance = value;
                if (m_familyInstance != null)
                {
                    m_familyInstanceId = m_familyInstance.Id;
                }
                else
                {
                    m_familyInstanceId = ElementId.InvalidElementId;
                }
            }
        }

        DocumentParameters m_DocumentParameters;
        public DocumentParameters DocumentParameters
        {
            get
            {
                // Created lazily with the document and FailureMode current at first access. Later
                // changes to FailureMode do not reach the cached object.
                if (m_DocumentParameters == null)
                {
                    m_DocumentParameters = new DocumentParameters(RevitDocument, FailureMode);
                }
                return m_DocumentParameters;
            }
        }

        /** A pointer to the handled revit document, thread accessible */
        public Document RevitDocument
        {
            get
            {
                return m_RevitDocument;
            }
        }
        /** Id of the FamilyInstance, invalid if there is none */
        public ElementId FamilyInstanceId
        {
            get
            {
                return m_familyInstanceId;
            }
        }
        /** The UniqueId which is use dto identify processing */
        public string UniqueId
        {
            get
            {
                return m_UniqueId;
            }
        }
        /** The BIM data interface object representing the BDS */
        public BimInformation BimInformation
        {
            get 
            {
                return m_bimInformation;
            }
        }
        /** The actual set of BIM floors, can be different from BDS */
        public BIMFloors BIMFloors
        {
            get
            {
                return m_bimFloors;
            }
        }
        public bool Error { get { return false; } }
        private bool m_resolved = false;
        #region Write methods
        /** Saves the BimInformation changes to the data storage
         * of the handled family instance and, unless the document
         * is a simple one, to the BIM parameter set of the instance.
         * @param musstBeSaved Save even if no changes
         */
        internal virtual async Task SaveAsync(AsyncContext asyncContext, bool musstBeSaved = false)
        {
            // Skips the write with a warning when nothing changed and musstBeSaved is false.
            // Otherwise it marks the session as expensive and takes the session lock. It writes
            // the BDS to the instance's data storage and, for documents other than
            // SimpleEaxDocument that are not cancelled, to the instance's parameter set. Then it
            // clears the changed flag. Validity is checked before and after the writes, so a
            // session disposed in between throws before the flag is cleared.
            if (!BDSChangedSinceLastSave && !musstBeSaved)
            {
                asyncContext.LogWarning("No changes, skipping parameter update.".Get());
                asyncContext.LogDone();
                return;
            }
            // BeginExpensiveProgressAsync takes and releases the lock by itself. The lock is then
            // taken again for the writes, and the marker is disposed last, which restores the
            // earlier expensive state.
            using (await BeginExpensiveProgressAsync(asyncContext))
            {
                using (await AcquireRecursiveLockAsync(asyncContext))
                {
                    ThrowIfInvalid();
                    await BimRevitContext.SwitchToAsync();
                    #region Save new BDS
                    await BimInformation.SaveToAsync(asyncContext, FamilyInstance);                                 // to TransactionDataStorage
                    // A cancellation requested during the first save skips the parameter-set
                    // write, but the method still completes and clears the changed flag.
                    if ( BimInformation.DocumentType != xtceaiDocumentType.SimpleEaxDocument.ToString() 
                        && !asyncContext.CancellationToken.IsCancellationRequested) await BimInformation.SaveBimToAsync(asyncContext, FamilyInstance);  // to Pset (Lift designer)
                    asyncContext.CanCancel = true;
                    #endregion
                    m_resolved = true;
                    ThrowIfInvalid();
                    BDSChangedSinceLastSave = false;
                    asyncContext.LogDone();
                }
            }
        }
        /// <summary>
        /// Lighter variant of SaveAsync. It writes only the data storage, through the synchronous
        /// SaveTo, without switching context or checking validity. It applies the same skip rule
        /// and also clears the changed flag.
        /// </summary>
        internal virtual async Task SaveToAsync(AsyncContext asyncContext, bool musstBeSaved = false)
        {
            if (!BDSChangedSinceLastSave && !musstBeSaved)
            {
                asyncContext.LogWarning("No changes, skipping parameter update.".Get());
                asyncContext.LogDone();
                return;
            }
            using (await BeginExpensiveProgressAsync(asyncContext))
            {
                using (await AcquireRecursiveLockAsync(asyncContext))
                {
                    #region Save new BDS
                    BimInformation.SaveTo(FamilyInstance);        // to TransactionDataStorage
                    #endregion
                    m_resolved = true;
                    BDSChangedSinceLastSave = false;
                    asyncContext.LogDone();
                }
            }
        }
        /// <summary>
        /// Pushes BIM parameter values to every element listed in BIMRevitElementUniqueIDs. Each id
        /// is looked up in the document, and missing elements or elements that are not family
        /// instances are skipped. The remaining updates are started together and awaited as a
        /// group. Unlike SaveAsync, it neither checks nor clears BDSChangedSinceLastSave.
        /// </summary>
        internal virtual async Task ApplyParametersAsync(AsyncContext asyncContext)
        {
            using (await BeginExpensiveProgressAsync(asyncContext))
            {
                using (await AcquireRecursiveLockAsync(asyncContext))
                {
                    ThrowIfInvalid();
                    await BimRevitContext.SwitchToAsync();
                    #region Save new BIMRevitParameters
                    asyncContext.CanCancel = true;
                    // A copy of the id list is iterated, so changes to BIMRevitElementUniqueIDs
                    // during the awaits do not disturb the loop.
                    var instancesToApply                                = BimInformation.BIMRevitElementUniqueIDs.ToList();
                    var tasks                                           = new List<Task>();
                    foreach(var familyInstanceID                        in instancesToApply)
                    {
                        var id                                          = familyInstanceID;
                        var revitElement                                = RevitDocument?.GetElement(id);
                        var familyinstance                              = revitElement as Autodesk.Revit.DB.FamilyInstance;
                        if (familyinstance == null) continue;
                        tasks.Add(BimInformation.UpdateToRevitParametersAsync(asyncContext, DocumentParameters, familyinstance));
                    }
                    await Task.WhenAll(tasks);
                    #endregion
                    m_resolved = true;
                    ThrowIfInvalid();
                    asyncContext.LogDone();
                }
            }
        }
        /** Gives whether BIM Data in BIM object model have changed */
        public bool BDSChangedSinceLastSave { get; protected set; } = false;
        /** Declares that the session should not be used anymore,
         * So no happy ending is expected 
         */
        public void Abandon()
        {
            // Only marks the session as resolved and does not dispose it. The closing and
            // invalid-instance handlers call it right before Dispose.
            m_resolved = true;
        }
        #endregion
        /// <summary>
        /// Copies one built-in parameter between instances, choosing the setter by the
        /// destination's storage type. Nothing happens when either side lacks the parameter or the
        /// destination is read-only. String and any other storage types go through SetValueString
        /// with the source's AsString text.
        /// </summary>
        protected static void CopyBuiltinParameter(BuiltInParameter parameter, FamilyInstance source, FamilyInstance dest)
        {
            Parameter sourceParameter = source.get_Parameter(parameter);
            if (sourceParameter == null) return;
            Parameter destParameter = dest.get_Parameter(parameter);
            if (destParameter == null || destParameter.IsReadOnly) return;
            switch (destParameter.StorageType)
            {
              case StorageType.Double:
                destParameter.Set(sourceParameter.AsDouble());
              break;
              case StorageType.ElementId:
                destParameter.Set(sourceParameter.AsElementId());
              break;
              case StorageType.Integer:
                destParameter.Set(sourceParameter.AsInteger());
              break;
              default:
                destParameter.SetValueString(sourceParameter.AsString()); 
              break;
            }
        }

        /// <summary>
        /// Same copy rule as CopyBuiltinParameter, but for parameters already fetched. This lets
        /// ExchangeFamilyAsync copy between different parameters, such as from a base level to a
        /// family level.
        /// </summary>
        protected static void CopyParameterValue(Parameter pTSource, Parameter pTDest)
        {
            if (pTSource == null) return;
            if (pTDest == null || pTDest.IsReadOnly) return;
            switch (pTDest.StorageType)
            {
                case StorageType.Double:
                    pTDest.Set(pTSource.AsDouble());
                    break;
                case StorageType.ElementId:
                    pTDest.Set(pTSource.AsElementId());
                    break;
                case StorageType.Integer:
                    pTDest.Set(pTSource.AsInteger());
                    break;
                default:
                    pTDest.SetValueString(pTSource.AsString());
                    break;
            }
        }

        #region Replacements of Family instance and related methods

        /** Replaces the handled family instance by an instance of the
         * first type of otherFamily at the same place, rotation and
         * levels. The old family is deleted if no other instance uses it.
         * SessionManager needs to be informed when family instance is replaced
         * TransactionDataStorage needs to be informed on FamilyInstance changes
         * @param asyncContext Async context of the caller
         * @param otherFamily The loaded family to switch to.
         * @param defaultFamilyTypeName Default type name used when baking in parameters.
         * @param ldBIMFileFullName LDBIM file relevant, so if used as import in
         *   progress, should be given, otherwise might be empty.
         */
        internal async Task<bool> ExchangeFamilyAsync(AsyncContext asyncContext, Family otherFamily, 
            string defaultFamilyTypeName, string ldBIMFileFullName = "")
        {
            // Validity and cancellation are checked before anything reads FamilyInstance, since
            // the transform below needs a live instance.
            ThrowIfInvalid();
            asyncContext.ThrowIfCancellationRequested();
            asyncContext.LogInformation("Switching to updated family...".Get());
            // The old placement is captured first, because the old instance is deleted later in
            // the same transaction.
            var originalTransform       = FamilyInstance.GetTransform();
            var origin                  = originalTransform.Origin;
            var basisX                  = originalTransform.BasisX;
            // Rotation about Z, derived from the X basis. For BasisX (0, 1, 0) the angle is
            // atan2(1, 0) = π/2. The new instance is rotated by this angle around a vertical axis
            // through the old origin.
            var rotationAngle           = System.Math.Atan2(basisX.Y, basisX.X);
            // Levels come from the session's floors, not from the old instance. They are used only
            // as fallbacks where parameters cannot be copied.
            var baseLevel               = BIMFloors?.BaseFloor?.RevitLevel;
            var topLevel                = BIMFloors?.TopFloor?.RevitLevel;
            var structuralType          = FamilyInstance.StructuralType;
            if (otherFamily != null)
            {
                #region Initialize parameters used in later methods
                // Read from the old instance before it is replaced, because both lookups go
                // through FamilyInstance.
                var geoRegionCode           = await GetGeoRegionAsync(asyncContext);
                // The name stored on the instance is used unless the caller passes an LDBIM file
                // name, which then wins.
                LocalLDBIMFileName          = await GetLocalLDBIMFileNameAsync(asyncContext);
                if (!string.IsNullOrWhiteSpace(ldBIMFileFullName))
                {
                    LocalLDBIMFileName = ldBIMFileFullName;
                }
                var ldBIMFileName           = LocalLDBIMFileName;
                #endregion
                var symbolIds               = otherFamily.GetFamilySymbolIds();
                if ( symbolIds?.Count >  0)
                {
                    // At most one instance is created. The loop leaves through a return after the
                    // first symbol that produces an instance, and moves on to the next symbol only
                    // when instance creation gives null.
                    foreach (var symbolId in symbolIds)
                    {
                        var symbol          = m_RevitDocument.GetElement(symbolId) as FamilySymbol;
                        if(symbol == null)
                        {
                            return true;
                        }
                        FamilyInstance instance     = null;
                        try
                        {
                            Family oldfamily                    = null;
                            #region Create a family instance of new family
                            using (RevitTransactionWrapper transaction = await BimRevitContext.GetTransactionAsync( asyncContext, m_RevitDocument, "familyExchange")) // https://forums.autodesk.com/t5/revit-api-forum/small-confusion-with-creating-a-color-splash-view/td-p/5671875
                            {
                                #region Create new Instance
                                try
                                {
                                    try
                                    {
                                        var elemFailOpt         = transaction.GetFailureHandlingOptions();
                                        // Revit failures during this transaction go to an
                                        // ErrorSwallower configured with FailureMode.
                                        elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                                        transaction.SetFailureHandlingOptions(elemFailOpt);

                                        transaction.Start();
                                        // The old instance must be checked out through
                                        // ExtensibleStorage first. If that fails, the method
                                        // returns false, and the finally block still commits the
                                        // started transaction.
                                        bool check = await ExtensibleStorage.CheckOutAsync(asyncContext, transaction, FamilyInstance);
                                        if (!check)
                                        {
                                            return false;
                                        }
                                        // Cancellation is disabled while the old instance is
                                        // replaced; the finally block re-enables it after the
                                        // commit.
                                        asyncContext.CanCancel        = false;
                                        XYZ position                  = origin;
                                        symbol.Activate();
                                        // Family documents create instances through FamilyCreate
                                        // and projects through Create. Both place the symbol at
                                        // the old origin on the base level with the old structural
                                        // type.
                                        if ( RevitDocument?.IsFamilyDocument ?? false)
                                        instance                      = m_RevitDocument?.FamilyCreate.NewFamilyInstance(position, symbol, baseLevel, structuralType);
                                        else
                                        instance                      = m_RevitDocument.Create.NewFamilyInstance(position, symbol, baseLevel, structuralType);
                                        if (instance == null) continue;
                                        var ax                          = Line.CreateUnbound(position, new XYZ(0, 0, 1));
                                        instance.Location.Rotate(ax, rotationAngle);
                                        // The base level transfer covers families that use
                                        // FAMILY_BASE_LEVEL_PARAM and families that use
                                        // FAMILY_LEVEL_PARAM. If both sides have the base
                                        // parameter, it is copied directly; a mixed pair copies
                                        // across the two parameters; without a usable source, the
                                        // floors' base level is set. Example: the old instance has
                                        // a base level and the new one only a family level, so the
                                        // value goes into the family level parameter.
                                        var pSrc                        = FamilyInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                                        var pDst                        = instance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                                        if (pSrc != null && pDst != null)
                                        {
                                            CopyParameterValue(pSrc, pDst);
                                        } else if (pSrc != null && pDst == null)
                                        {
                                            pDst                        = instance.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
                                            if (pDst != null) CopyParameterValue(pSrc, pDst);
                                        }
                                        else if (pSrc == null && pDst != null)
                                        {
                                            pSrc                        = FamilyInstance.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
                                            if (pSrc != null) CopyParameterValue(pSrc, pDst);
                                            else if ( baseLevel != null) pDst.Set(baseLevel.Id);
                                        }
                                        else
                                        {
                                            pSrc                        = FamilyInstance.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
                                            pDst                        = instance.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
                                            if (pSrc != null && pDst != null) CopyParameterValue(pSrc, pDst);
                                            else if (baseLevel != null && pDst != null) pDst.Set(baseLevel.Id);
                                        }
                                        // The offset follows the same pattern with
                                        // FAMILY_BASE_LEVEL_OFFSET_PARAM and
                                        // INSTANCE_ELEVATION_PARAM. When no source value is found,
                                        // the destination falls back to 0.0.
                                        pSrc                            = FamilyInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
                                        pDst                            = instance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
                                        if (pSrc != null && pDst != null)
                                        {
                                            CopyParameterValue(pSrc, pDst);
                                        }
                                        else if (pSrc != null && pDst == null)
                                        {
                                            pDst                        = instance.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);
                                            if (pDst != null) CopyParameterValue(pSrc, pDst);
                                        }
                                        else if (pSrc == null && pDst != null)
                                        {
                                            pSrc                        = FamilyInstance.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);
                                            if (pSrc != null) CopyParameterValue(pSrc, pDst);
                                            else if (baseLevel != null) pDst.Set(0.0);
                                        }
                                        else
                                        {
                                            pSrc                        = FamilyInstance.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);
                                            pDst                        = instance.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);
                                            if (pSrc != null && pDst != null) CopyParameterValue(pSrc, pDst);
                                            else if (pDst != null) pDst.Set(0.0);
                                        }
                                        // When the old instance has no top level parameter, the
                                        // top floor's level is written if it is known. Otherwise
                                        // the value is copied, which does nothing if the new
                                        // instance lacks the parameter.
                                        var pTopLevelSrc                = FamilyInstance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                                        if (pTopLevelSrc == null && topLevel != null)
                                        {
                                            var pTopLevelDst             = instance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                                            if (pTopLevelDst != null) pTopLevelDst.Set(topLevel.Id);
                                            pTopLevelDst                = null;
                                        }
                                        else
                                        {
                                            CopyBuiltinParameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM,    FamilyInstance, instance);
                                        }
                                        CopyBuiltinParameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, FamilyInstance, instance);
                                        // Both registries are told about the swap while the old
                                        // instance still exists, before FamilyInstance is switched
                                        // and the old element is deleted.
                                        TaskSerializer.ReplaceFamily(FamilyInstance, instance);
                                        SessionManager.TheManager.ReplaceFamily(FamilyInstance, instance);

                                        var oldinstance                 = FamilyInstance;
                                        oldfamily                       = oldinstance.Symbol.Family;
                                        // Switching through the setter also updates
                                        // FamilyInstanceId, so the session continues on the new
                                        // element.
                                        FamilyInstance                  = instance;
                                        m_RevitDocument.Delete(oldinstance.Id);
                                        #endregion
                                    }
                                    finally
                                    {
                                        if (transaction != null)
                                        {
                                            // The commit runs in the finally block even when an
                                            // exception is leaving, so everything done so far is
                                            // kept. A TransactionException raised in this block is
                                            // logged and ends the method with false.
                                            transaction.Commit();
                                            asyncContext.CanCancel = true;
                                        }
                                    }
                                }
                                catch (RevitTransactionWrapper.TransactionException exc)
                                {
                                    asyncContext.LogCritical(exc.Message);
                                    return false;
                                }
                                #endregion
                            }

                            // The old family is deleted only when no remaining instance in the
                            // document still uses it. The search runs after the commit, so the old
                            // instance that was just deleted is no longer counted.
                            if (oldfamily != null)
                            {
                                var oldfamAnother   = oldfamily.Id.Value;
                                var coll1           = new FilteredElementCollector(m_RevitDocument);
                                var coll            = coll1.OfClass(typeof(FamilyInstance));
                                bool anotherFamily  = false;
                                foreach(var fami1   in coll.OfType<FamilyInstance>())
                                {
                                    var famiAnother = fami1.Symbol.Family.Id.Value;
                                    if ( famiAnother == oldfamAnother)
                                    {
                                        anotherFamily = true;
                                        break;
                                    }
                                }
                                if (! anotherFamily)
                                {
                                    asyncContext.LogInformation("Deleting old family {0}...".Format(oldfamily.Name));
                                    // Deletion runs in its own transaction with the same failure
                                    // handling.
                                    using (RevitTransactionWrapper dt = await BimRevitContext.GetTransactionAsync(asyncContext, m_RevitDocument, "familyDelete"))
                                    {
                                        try
                                        {
                                            var elemFailOpt2    = dt.GetFailureHandlingOptions();
                                            elemFailOpt2.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                                            dt.SetFailureHandlingOptions(elemFailOpt2);
                                            dt.Start();
                                            m_RevitDocument.Delete(oldfamily.Id);
                                        }
                                        finally
                                        {
                                            dt.Commit();
                                        }
                                    }
                                }
                            }
                            #region Convert the new family into one containing Revit Parameters
                            // The new family is opened for editing to see what it already carries.
                            // If the geo region, web service URI or LDBIM file name is missing,
                            // the essential parameters are baked into the family, and the geo
                            // region and LDBIM file name are also set on the new instance.
                            var familyDoc               = RevitDocument.EditFamily(FamilyInstance.Symbol.Family);
                            var familyManager           = familyDoc.FamilyManager;
                            if (string.IsNullOrEmpty(Helper.LookupGeoRegion(FamilyInstance)) ||
                                  string.IsNullOrEmpty(Helper.LookupWebServiceURI(FamilyInstance)) ||
                                  string.IsNullOrEmpty(Helper.LookupLocalLDBIMFileFullName(FamilyInstance, familyManager)))
                            {
                                await BakeInEssentialParametersAsync(asyncContext, otherFamily, geoRegionCode, ldBIMFileName, defaultFamilyTypeName);
                                var instanceParameter   = new List<CADInsertedFileParameter>();
                                var parameter           = new CADInsertedFileParameter
                                    {
                                        ParameterType               = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                                        ParameterName               = Helper.GeoRegionCodeParameterName,
                                        ParameterValueText          = geoRegionCode,
                                        IsTypeParameter             = false,
                                        ParameterMode               = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                                    };
                                instanceParameter.Add(parameter);
                                parameter                   = new CADInsertedFileParameter
                                    {
                                        ParameterType               = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                                        ParameterName               = Helper.LocalLDBIMFileFullNameParameterName,
                                        ParameterValueText          = ldBIMFileName ?? string.Empty,
                                        IsTypeParameter             = false,
                                        ParameterMode               = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                                    };
                                instanceParameter.Add(parameter);
                                // instance is the element created above, which the setter already
                                // made the session's FamilyInstance.
                                await DocumentParameters.ApplyToFamilyInstanceAsync(asyncContext, instance, instanceParameter); // parameters are in self contained family instance
                            } 
                            oldfamily                         = null;
                            // The edit copy is closed without saving; the baked-in version was
                            // already loaded by BakeInEssentialParametersAsync.
                            if (familyDoc.IsValidObject) familyDoc.Close(false);
                            familyDoc                         = null;
                            familyManager                     = null;
                            #endregion
                        }
                        catch (RevitTransactionWrapper.TransactionException exc)
                        {
                          asyncContext.LogCritical(exc.Message);
                          return false;
                        }
                        finally
                        {
                          // Re-enabled on every path out of this symbol's processing.
                          asyncContext.CanCancel = true;
                        }
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            // Reached when otherFamily is null or when no symbol produced an instance.
            return false;    // no family instance was created from the other family
        }

        /** Replaces the loaded family by new one from file specified 
         * by fullFamilyFilename, includes delegation of conflict resolution.
         */
        internal async Task<bool> ExchangeFamilyAsync(AsyncContext asyncContext, String fullFamilyFilePath, string defaultFamilyTypeName,
                                                    string ldBIMFileFullName = "" )
        {
            // Loads a family file and hands the result to the Family overload. A .DWG file, with
            // the extension compared case-insensitively, is first converted into a generated
            // family. For other files, a name conflict is resolved by renaming the loaded family
            // that holds the name and loading once more. A NotLoaded result leads to a lookup of
            // the file's base name among the loaded families.
            ThrowIfInvalid();
            var familyFileNameNoEx      = Path.GetFileNameWithoutExtension(fullFamilyFilePath);
            asyncContext.LogInformation("Loading updated family {0} into project...".Format(familyFileNameNoEx));
            var ext                     = Path.GetExtension(fullFamilyFilePath).ToUpperInvariant();
            if (ext == ".DWG")
            {
                var importedFamily              = await ImportFamilyDWGAsync(asyncContext, fullFamilyFilePath, BimInformation.Unit, defaultFamilyTypeName);
                if (importedFamily == null) return false;
                // No LDBIM name is passed on here, so the name stored on the instance is used.
                return await ExchangeFamilyAsync(asyncContext, importedFamily, defaultFamilyTypeName, "");
            }
            else
            {
                Family family;
                ExchangeResult result;
                (result, family)            = await ExchangeFamilyCoreAsync(asyncContext, fullFamilyFilePath);

                if ( result == ExchangeResult.Success)
                {
                    return await ExchangeFamilyAsync(asyncContext, family, defaultFamilyTypeName, ldBIMFileFullName);
                }
                asyncContext.ThrowIfCancellationRequested();
                // An exception during loading ends the exchange; ExchangeFamilyCoreAsync has
                // already logged it.
                if (result.HasFlag(ExchangeResult.Exception))
                {
                   return false;
                }
                var familyName = Path.GetFileNameWithoutExtension(fullFamilyFilePath);
                if (result.HasFlag(ExchangeResult.NameConflict))
                {
                    // Resolve by rename the loaded family and call self recursively....
                    var conflictingFamily = FindFamily(familyName);
                    if (conflictingFamily == null)
                    {
                        asyncContext.LogError("Trying to resolve name conflict of new family {0} failed, conflicting loaded family not found.".Format(familyFileNameNoEx));
                        return false;
                    }
                    asyncContext.ThrowIfCancellationRequested();
                    // The family holding the name is renamed with an -Old suffix or one of the
                    // fallbacks, which frees the name for one more load. A second conflict is not
                    // retried and ends with false.
                    if (!await RenameFamilyAsync(asyncContext, conflictingFamily))
                    {
                        asyncContext.LogError("Trying to resolve name conflict of new family {0} failed, conflicting loaded family could not be renamed.".Format(familyFileNameNoEx));
                        return false;
                    }
                    asyncContext.ThrowIfCancellationRequested();
                    asyncContext.LogInformation("Conflicting family renamed to {0}.".Format(conflictingFamily.Name));
                    (result, family)        = await ExchangeFamilyCoreAsync(asyncContext, fullFamilyFilePath);
                    if (result == ExchangeResult.Success)
                    {
                        return await ExchangeFamilyAsync(asyncContext, family, defaultFamilyTypeName, "");
                    }
                }
                // For a NotLoaded result, the family is looked up by the file's base name and used
                // if found; otherwise an error is logged and false returned.
                if (result.HasFlag(ExchangeResult.NotLoaded))
                {
                    family                  = FindFamily(familyName);
                    if (family == null)
                    {
                        asyncContext.LogError("Family {0} not found.".Format(familyName));
                        return false;
                    }
                    return await ExchangeFamilyAsync(asyncContext, family, defaultFamilyTypeName, "");
                }
            }
            return false;
        }

        /** Inserts the loaded family at the given places, rotation angle and base level.
         * Returns the UniqueId of the new instance or an empty string.
         */
        internal async Task<string> InsertFamilyAsync(AsyncContext asyncContext, Family otherFamily,
                                               XYZ place, double rotationAngle, Level baseLevel = null)
        {
            // Places a new instance of otherFamily at place, rotated by rotationAngle about a
            // vertical axis through place, without touching the handled instance. The base level
            // defaults to the floors' base level, and the top level always comes from the floors.
            // Only the first symbol that resolves to a FamilySymbol is used.
            ThrowIfInvalid();
            asyncContext.ThrowIfCancellationRequested();
            asyncContext.LogInformation("Switching to updated family...".Get());
            // New instances are always non-structural, unlike the exchange, which keeps the old
            // instance's structural type.
            var structuralType          = StructuralType.NonStructural;
            var topLevel                = BIMFloors?.TopFloor?.RevitLevel;
            if (baseLevel == null) baseLevel = BIMFloors?.BaseFloor?.RevitLevel;
            if (otherFamily != null)
            {
                var symbolIds           = otherFamily.GetFamilySymbolIds();
                if (symbolIds?.Count > 0)
                {
                    foreach (var symbolId in symbolIds)
                    {
                        var symbol      = m_RevitDocument.GetElement(symbolId) as FamilySymbol;
                        if (symbol == null)
                        {
                            continue;
                        }
                        FamilyInstance instance = null;
                        try
                        {
                            #region Create a family instance of new family
                            using (RevitTransactionWrapper transaction = await BimRevitContext.GetTransactionAsync(asyncContext, m_RevitDocument, "familyExchange")) // https://forums.autodesk.com/t5/revit-api-forum/small-confusion-with-creating-a-color-splash-view/td-p/5671875
                            {
                                #region Create new Instance
                                try
                                {
                                    try
                                    {
                                        XYZ position        = place;
                                        asyncContext.CanCancel = false;
                                        var elemFailOpt     = transaction.GetFailureHandlingOptions();
                                        elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                                        transaction.SetFailureHandlingOptions(elemFailOpt);
                                        transaction.Start();
                                        symbol.Activate();
                                        if ( RevitDocument?.IsFamilyDocument ?? false)
                                        instance         = m_RevitDocument?.FamilyCreate.NewFamilyInstance(position, symbol, baseLevel, structuralType);
                                        else
                                        instance         = m_RevitDocument?.Create.NewFamilyInstance(position, symbol, baseLevel, structuralType);
                                        if (instance == null)
                                        {
                                            return "";
                                        }
                                        var ax          = Line.CreateUnbound(place, new XYZ(0, 0, 1));
                                        instance.Location.Rotate(ax, rotationAngle);
                                        // With a base level, the level goes into
                                        // FAMILY_BASE_LEVEL_PARAM or, if the family lacks it, into
                                        // FAMILY_LEVEL_PARAM. place.Z goes into the base offset
                                        // or, failing that, into the elevation parameter.
                                        // Read-only parameters are left alone. Example: place.Z of
                                        // 3.0 in Revit units becomes an offset of 3.0 from the
                                        // chosen level.
                                        if (baseLevel != null)
                                        {
                                            Parameter p1= instance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                                            if (p1 != null)
                                            {
                                                if (!p1.IsReadOnly) p1.Set(baseLevel.Id);
                                            } else
                                            {
                                                p1      = instance.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
                                                if (p1 != null && !p1.IsReadOnly) p1.Set(baseLevel.Id);
                                            }
                                            Parameter p2 = instance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
                                            if (p2 != null)
                                            {
                                                if (!p2.IsReadOnly)p2.Set(place.Z);
                                            } else
                                            {
                                                p2 = instance.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);
                                                if (p2 != null && !p2.IsReadOnly) p2.Set(place.Z);
                                            }
                                            p1 = null;
                                            p2 = null;
                                        }
                                        if( topLevel != null)
                                        {
                                            Parameter p3 = instance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                                            if (p3 != null && !p3.IsReadOnly) p3.Set(topLevel.Id);
                                            p3          = null;
                                        }
                                    }
                                    finally
                                    {
                                        // The commit runs even on the early return without an
                                        // instance. CanCancel is restored here and again in the
                                        // outer finally block.
                                        if (transaction != null)
                                        {
                                            transaction.Commit();
                                            asyncContext.CanCancel = true;
                                        }
                                    }
                                }
                                catch (RevitTransactionWrapper.TransactionException exc)
                                {
                                    asyncContext.LogCritical(exc.Message);
                                    return "";
                                }
                                finally
                                {
                                    asyncContext.CanCancel = true;
                                }
                                // The returned UniqueId is the id form that ApplyParametersAsync
                                // resolves through GetElement.
                                if (instance != null)
                                {
                                    return (instance.UniqueId);
                                }

                                #endregion
                                #endregion
                            }
                        }
                        catch (RevitTransactionWrapper.TransactionException exc)
                        {
                            asyncContext.LogCritical(exc.Message);
                            return "";
                        }
                        break;
                    }
                }
                else
                {
                    return "";
                }
            }
            return "";
        }

        /** Loads the family document into the handled document under the
         * given family name and closes the family document.
         */
        internal async Task<Family> InsertFamilyAsync(AsyncContext asyncContext, Document familyDocument,  string familyName )
        {
            // Loads a prepared family document into the handled document, overwriting an existing
            // family of the same name, and renames the loaded family to familyName if it arrived
            // under another name. A copy is saved to <temp>\familyName.rfa before loading and
            // deleted afterwards; if saving fails, the name is cleared so that nothing is deleted.
            // A rename failure is only logged, so the family is returned under whatever name it
            // has.
            await BimRevitContext.SwitchToAsync();
            asyncContext.ThrowIfCancellationRequested();
            var familyLoadOptions = new FamilyLoadOptions();
            familyLoadOptions.Overwrite = true;
            string tempFileName = Path.Combine(Path.GetTempPath(), familyName + ".rfa");
            try
            {
                try
                {
                    familyDocument.SaveAs(tempFileName);
                }
                catch
                {
                    tempFileName = null;
                }
                var family = familyDocument.LoadFamily(m_RevitDocument, familyLoadOptions);
                if (family.Name != familyName)
                {
                    try
                    {
                        await RenameFamilyAsync(asyncContext, family, familyName);
                    }
                    catch (Exception exc)
                    {
                        asyncContext.LogCritical(exc.Message);
                    }
                }
                // The family document is closed without saving once it is loaded, so callers must
                // not use familyDocument afterwards.
                familyDocument.Close(false);
                return family;
            }
            finally
            {
                if (tempFileName != null) File.Delete(tempFileName);
            }
        }

        /** Inserts the family from the given file at the given places, rotation angle.
         * Name conflicts with loaded families are resolved by renaming them.
         */
        internal async Task<string> InsertFamilyAsync(AsyncContext asyncContext, String fullFamilyFilePath,
                                               XYZ place, double rotationAngle, Level baseLevel = null)
        {
            // Same loading and conflict handling as the path-based ExchangeFamilyAsync, but the
            // result is placed as an additional instance. It returns the new UniqueId, or an empty
            // string on any failure. This path has no DWG conversion.
            ThrowIfInvalid();
            var familyFileNameNoEx      = Path.GetFileNameWithoutExtension(fullFamilyFilePath);
            asyncContext.LogInformation("Loading updated family {0} into project...".Format(familyFileNameNoEx));
            Family family;
            ExchangeResult result;
            (result, family)            = await ExchangeFamilyCoreAsync(asyncContext, fullFamilyFilePath);

            if (result == ExchangeResult.Success)
            {
                return await InsertFamilyAsync(asyncContext, family, place, rotationAngle, baseLevel);
            }
            asyncContext.ThrowIfCancellationRequested();
            if (result.HasFlag(ExchangeResult.Exception))
            {
                return "";
            }
            var familyName              = Path.GetFileNameWithoutExtension(fullFamilyFilePath);
            if (result.HasFlag(ExchangeResult.NameConflict))
            {
                // Resolve by rename the loaded family and call self recursively....
                var conflictingFamily = FindFamily(familyName);
                if (conflictingFamily == null)
                {
                    asyncContext.LogError("Trying to resolve name conflict of new family {0} failed, conflicting loaded family not found.".Format(familyFileNameNoEx));
                    return "";
                }
                asyncContext.ThrowIfCancellationRequested();
                if (!await RenameFamilyAsync(asyncContext, conflictingFamily))
                {
                    asyncContext.LogError("Trying to resolve name conflict of new family {0} failed, conflicting loaded family could not be renamed.".Format(familyFileNameNoEx));
                    return "";
                }
                asyncContext.ThrowIfCancellationRequested();
                asyncContext.LogInformation("Conflicting family renamed to {0}.".Format(conflictingFamily.Name));
                (result, family)        = await ExchangeFamilyCoreAsync(asyncContext, fullFamilyFilePath);
                if (result == ExchangeResult.Success)
                {
                    return await InsertFamilyAsync(asyncContext, family, place, rotationAngle, baseLevel);
                }
            }
            if (result.HasFlag(ExchangeResult.NotLoaded))
            {
                family                  = FindFamily(familyName);
                if (family == null)
                {
                    asyncContext.LogError("Family {0} not found.".Format(familyName));
                    return "";
                }
                return await InsertFamilyAsync(asyncContext, family, place, rotationAngle, baseLevel);
            }
            return "";
        }

        /// <summary>
        /// Sets a built-in length parameter from millimetres in its own transaction. It returns
        /// false without opening a transaction when the parameter is missing, is not a double, is
        /// read-only, or already holds the converted value; the difference is judged by
        /// HideVec.IsZeroStatic. The value is converted with BimInformation.MillimeterToDecimalFeet
        /// before it is compared and set.
        /// </summary>
        internal bool TransactionSetBuiltInDoubleParameter( AsyncContext asyncContext, Element elem, BuiltInParameter builtInPara, double theNewMmDoubleValue)
        {
            Parameter theParameter      = null;
            if ( elem.IsValidObject) theParameter = elem.get_Parameter(builtInPara);
            if (theParameter == null) return false;
            if (theParameter.StorageType != StorageType.Double) return false;
            if (theParameter.IsReadOnly) return false;
            var theNewDecimalDoubleValue= BimInformation.MillimeterToDecimalFeet(theNewMmDoubleValue);
            if (HideVec.IsZeroStatic(theParameter.AsDouble() - theNewDecimalDoubleValue)) return false;
            // Unlike the async methods, this creates a plain Revit Transaction on RevitDocument
            // instead of going through BimRevitContext.
            Transaction transaction     = new Transaction(RevitDocument);
            var failOpt                 = transaction.GetFailureHandlingOptions();
            if ( failOpt != null)
            {
                // Failures are cleared after a rollback and routed to an ErrorSwallower using
                // FailureMode.
                failOpt.SetClearAfterRollback(true);
                failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                transaction.SetFailureHandlingOptions(failOpt);
            }
            try
            {
                if (transaction.Start("SetBuiltInDoubleParameter") == TransactionStatus.Started)
                {
                    var elemFailOpt = transaction.GetFailureHandlingOptions();
                    elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                    transaction.SetFailureHandlingOptions(elemFailOpt);
                    theParameter.Set(theNewDecimalDoubleValue);
                }
                var status              = transaction.Commit();
                // A commit status other than Committed returns false.
                if (status != TransactionStatus.Committed) return false;
            }
            catch ( Exception)
            {
                transaction.RollBack();
            }
            return true;
        }

        /// <summary>
        /// ElementId counterpart of TransactionSetBuiltInDoubleParameter. It returns false without
        /// opening a transaction for a missing, non-ElementId or read-only parameter, for a null
        /// new id, or for an unchanged value compared by ElementId.Value. Example: a current id of
        /// 311 and a new id of 311 give false, and no transaction is opened.
        /// </summary>
        internal bool TransactionSetBuiltInElementIdParameter(AsyncContext asyncContext, Element elem, BuiltInParameter builtInPara, ElementId theNewElementId)
        {
            Parameter theParameter      = null;
            if (elem.IsValidObject) theParameter = elem.get_Parameter(builtInPara);
            if (theParameter == null) return false;
            if (theParameter.StorageType != StorageType.ElementId) return false;
            if (theParameter.IsReadOnly) return false;
            if (theNewElementId == null) return false;
            var theOldElementId         = theParameter.AsElementId();
            if ( theOldElementId != null)
            {
                if (theOldElementId.Value == theNewElementId.Value)
                {
                    return false;
                }
            }
            Transaction transaction     = new Transaction(RevitDocument);
            var failOpt                 = transaction.GetFailureHandlingOptions();
            if (failOpt != null)
            {
                failOpt.SetClearAfterRollback(true);
                failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                transaction.SetFailureHandlingOptions(failOpt);
            }
            try
            {
                if (transaction.Start("TransactionSetBuiltInElementIdParameter") == TransactionStatus.Started)
                {
                    var elemFailOpt = transaction.GetFailureHandlingOptions();
                    elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                    transaction.SetFailureHandlingOptions(elemFailOpt);
                    theParameter.Set( theNewElementId);
                }
                var status              = transaction.Commit();
                if (status != TransactionStatus.Committed) return false;
            }
            catch (Exception)
            {
                transaction.RollBack();
            }
            return true;
        }
        #endregion
        #region Actual exchange of family via disk file
        /// <summary>
        /// Linear scan over all families in the document, comparing names case-insensitively
        /// through ToUpperInvariant, so Shaft and SHAFT match. Returns the first match, or null.
        /// </summary>
        private Family FindFamily(String familyName)
        {
            var coll                    = new FilteredElementCollector( m_RevitDocument);
            var iter                    = coll.OfClass(typeof(Family));
            foreach (var element        in iter.OfType<Family>())
            {
                if (element.Name.ToUpperInvariant() == familyName.ToUpperInvariant())
                {
                    return element;
                }
            }
            return null;
        }

        /// <summary>
        /// Tries to load the family file inside a familyLoad transaction that is committed in any
        /// case. A load that reports success or returns a family gives Success, and a conflict
        /// flagged by the load options gives NameConflict. Otherwise the file's base name is looked
        /// up: an existing family of that name counts as NameConflict, and none at all as
        /// NotLoaded. Only a TransactionException becomes Exception; other exceptions propagate.
        /// </summary>
        private async Task<Tuple<ExchangeResult, Autodesk.Revit.DB.Family>> ExchangeFamilyCoreAsync(AsyncContext asyncContext, String otherFamilyFileName)
        {
            Family family;
            try
            {
                using (RevitTransactionWrapper loadTransaction = await BimRevitContext.GetTransactionAsync( asyncContext, m_RevitDocument, "familyLoad"))
                {
                    var familyLoadOptions   = new FamilyLoadOptions();
                    bool loaded             = false;
                    try
                    {
                        loadTransaction.Start();
                        loaded              = m_RevitDocument.LoadFamily(otherFamilyFileName, familyLoadOptions, out family);
                        Helper.ShowBalloonTipUnfreezeHack(null);
                    }
                    finally
                    {
                        loadTransaction.Commit();
                    }

                    if (loaded || family != null)
                        return new Tuple<ExchangeResult, Family>(ExchangeResult.Success, family);
                    if (familyLoadOptions.Conflict)
                        return new Tuple<ExchangeResult, Family>(ExchangeResult.NameConflict, null);
                }
            }
            catch (RevitTransactionWrapper.TransactionException exc)
            {
                asyncContext.LogCritical(exc.Message);
                return new Tuple<ExchangeResult, Family>(ExchangeResult.Exception, null);
            }
            #region Name exists?
            var familyName              = Path.GetFileNameWithoutExtension(otherFamilyFileName);
            family                      = FindFamily(familyName);
            if (family == null)
                return new Tuple<ExchangeResult, Family>(ExchangeResult.NotLoaded, null);
            return new Tuple<ExchangeResult, Family>(ExchangeResult.NameConflict, null);
            #endregion
        }

        #endregion
        #region Family instance access methods
        /// <summary>
        /// Builds the set of names a new generated family must avoid. It contains every family
        /// other than the handled instance's own family. The own family's name is added only when
        /// another instance still uses it. Example: if the handled instance is the only user of
        /// family Shaft, Shaft is not in the set.
        /// </summary>
        private HashSet<string> UsedFamilyNames()
        {
            var set         = new HashSet<string>();
            var coll1       = new FilteredElementCollector(m_RevitDocument);
            var coll        = coll1.OfClass(typeof(Family));
            foreach (var element in coll)
            {
                // FamilyInstance must be set here, since it is dereferenced for every element.
                if (element.Id.Value != FamilyInstance.Symbol.Family.Id.Value) set.Add(element.Name);
            }
            coll1           = new FilteredElementCollector(m_RevitDocument);
            coll            = coll1.OfClass(typeof(FamilyInstance));
            foreach (var pTelement in coll.OfType<FamilyInstance>())
            {
                if ( pTelement.Id.Value != FamilyInstance.Id.Value 
                        && pTelement.Symbol.Family.Id.Value == FamilyInstance.Symbol.Family.Id.Value) set.Add(pTelement.Symbol.Family.Name);        // Kind of redundant but anyway
            }
            return set;
        }

        /// <summary>
        /// Creates a new family document from Prototype&lt;version&gt;.rft in Helper.DataPath,
        /// where &lt;version&gt; is the running application's VersionNumber. If that file is
        /// absent, it logs an error and uses Prototype2015.rft from the same folder.
        /// </summary>
        internal Autodesk.Revit.DB.Document CreateFamilyDocument( AsyncContext asyncContext)
        {
            asyncContext.ThrowIfCancellationRequested();
            var app                     = m_RevitDocument.Application;
            String familyTemplateName   = Path.Combine(Helper.DataPath, String.Format("Prototype{0}.rft", app.VersionNumber));
            if (!File.Exists(familyTemplateName))
            {
                var replacementName    = "Prototype2015.rft";
                asyncContext.LogError("Internal error: expected family template {0} not found, falling back to {1}.".Format(familyTemplateName, replacementName));
                familyTemplateName      = Path.Combine(Helper.DataPath, replacementName);
            }
            var familyDocument          = app.NewFamilyDocument(familyTemplateName);
            return familyDocument;
        }
        /** Get the full path of the generic family used to support
         * a normal family which has only the floor location.
         */
        internal string GetMetricCoordinateSystemFamilyFileName(AsyncContext asyncContext)
        {
            // Same version-based lookup as CreateFamilyDocument, here for
            // MetricCoordinateSystem<version>.rfa with MetricCoordinateSystem2025.rfa as the
            // fallback. It only returns the path and does not check that the fallback exists.
            asyncContext.ThrowIfCancellationRequested();
            var app                     = m_RevitDocument.Application;
            var familyTemplateName      = Path.Combine(Helper.DataPath, String.Format("MetricCoordinateSystem{0}.rfa", app.VersionNumber));
            if (!File.Exists(familyTemplateName))
            {
                var replacementName    = "MetricCoordinateSystem2025.rfa";
                asyncContext.LogError("Internal error: expected family template {0} not found, falling back to {1}.".Format(familyTemplateName, replacementName));
                familyTemplateName      = Path.Combine(Helper.DataPath, replacementName);
            }
            return familyTemplateName;
        }

        /** Imports the specified DWG file and converts the file into a Revit family document
         * then loads this document into the handled document and returns the loaded family.
         * @param asyncContext Async context of the caller
         * @param dwgFileName The dwg to import into a revit family document.
         * @param unit The unit to use for the import.
         * @param defaultFamilyTypeName Default family type param
         */
        private async Task<Family> ImportFamilyDWGAsync(AsyncContext asyncContext, string dwgFileName,
            ImportUnit unit, string defaultFamilyTypeName)
        {
            // Returns null for an invalid session or a failed import. Otherwise it builds a new
            // family document, imports the DWG into it, bakes in the essential parameters and
            // loads the result into the project under a free name.
            if (!IsValid)
                return null;
            await BimRevitContext.SwitchToAsync();
            asyncContext.ThrowIfCancellationRequested();
            var familyDocument              = CreateFamilyDocument(asyncContext);
            // Name choice: first the generated elevator name with the _Generated suffix; if taken,
            // the name from GetElevatorName(true); if that is also taken, -2, -3 and so on are
            // appended until UsedFamilyNames has no match. Example: with Lift and Lift-2 taken,
            // the result is Lift-3.
            var familyName                  = Path.GetFileNameWithoutExtension(GetGeneratedFamilyName(BimInformation.GetElevatorName(false)));
            var takenNames                  = UsedFamilyNames();
            if (takenNames.Contains(familyName))
            {
                familyName                  = Path.GetFileNameWithoutExtension(BimInformation.GetElevatorName(true));
                if ( takenNames.Contains(familyName))
                {
                    for (int i = 2; ; ++i)
                    {
                        string test         = String.Format("{0}-{1}", familyName, i);
                        if (!takenNames.Contains(test))
                        {
                            familyName      = test;
                            break;
                        }
                    }
                }
            }
            // Colors are inverted, placement is centered, and the view orientation is ignored.
            // Together with ThisViewOnly set to false, the import is not bound to a single view.
            var dwgImportOption             = new DWGImportOptions
            {
                ColorMode                   = ImportColorMode.Inverted,
                CustomScale                 = 0.0,
                Unit                        = unit,
                OrientToView                = false,
                Placement                   = ImportPlacement.Centered,
            };
            // The reference point is the BDS world origin in millimetres, with Z made relative to
            // the base floor and each axis converted by Helper.MMToRevit. Example: R0.Z of 5000
            // and a base floor elevation of 2000 give 3000 before conversion.
            var positionFromBDS             = BimInformation.EaxDocument.RootWorld.R0;
            XYZ position                    = new XYZ(Helper.MMToRevit(positionFromBDS.X), 
                                                   Helper.MMToRevit(positionFromBDS.Y), 
                                                   Helper.MMToRevit(positionFromBDS.Z - BIMFloors.BaseFloor.Elevation)
                                                );
            dwgImportOption.ReferencePoint  = position;
            dwgImportOption.ThisViewOnly    = false;
            View   view                     = null;
            // Picks the first non-template floor plan in the family document as the import view;
            // if there is none, view stays null.
            var collector                   = new FilteredElementCollector(familyDocument);
            var itor                        = collector.OfClass(typeof(View)).GetElementIterator();
            itor.Reset();
            while (itor.MoveNext())
            {
                view                        = itor.Current as View;
                if (view == null || view.IsTemplate) continue;
                if (view.ViewType == ViewType.FloorPlan) break;
                view                        = null;
            }
            using (RevitTransactionWrapper transaction  = await BimRevitContext.GetTransactionAsync(asyncContext, familyDocument, "DWG import"))
            {
                FailureHandlingOptions failOpt          = transaction.GetFailureHandlingOptions();
                // The DWG import always ignores errors, whatever FailureMode says.
                failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, ErrorSwallower.Mode.IgnoreErrors));
                transaction.SetFailureHandlingOptions(failOpt);
                try
                {
                    transaction.Start();
                    ElementId id            = null;
                    // A failed import returns null, and the finally block still commits the
                    // started transaction.
                    if (!familyDocument.Import(dwgFileName, dwgImportOption, view, out id)) return null;
                }
                finally
                {
                    transaction.Commit();
                }
            }
            // Parameters are baked in before the family is loaded into the project, and the new
            // family document is loaded and closed afterwards.
            await BakeInEssentialParametersAsync(asyncContext, familyDocument, defaultFamilyTypeName);
            return await InsertFamilyAsync(asyncContext, familyDocument, familyName);
        }
#endregion
#region Family and bakein parameter manipulation methods
        /** Bake in essential parameters for MMP export. This is also used for Import, see ImportExport.
         * Normally all bake ins have to be done before loading the generated family, because
         * a generated family should not be edited!
         * Bake ins:
         * @param localLDBIMFileName The full file name of the handled LDBIM file.
         * @param geoRegion The geo region code used.
         *      Default type name of the family to generate. N.B. Revit can bake in several types...
         */
        protected async Task<Family> BakeInEssentialParametersAsync( AsyncContext asyncContext, Family family, string geoRegion,
            string localLDBIMFileName, string defaultFamilyTypeName)
        {
            // Edits a family that is already in the document. It opens the family, bakes in the
            // parameters, reloads it over the existing definition and closes the edit copy.
            // Returns the reloaded family.
            await BimRevitContext.SwitchToAsync();
            var familyDocument          = m_RevitDocument.EditFamily(family);
            await BakeInEssentialParametersAsync( asyncContext, familyDocument, geoRegion, localLDBIMFileName, defaultFamilyTypeName);
            var familyLoadOptions       = new FamilyLoadOptions();  // no file anymore, saves time!
            familyLoadOptions.Overwrite = true;
            var ret                     =  familyDocument.LoadFamily(m_RevitDocument, familyLoadOptions);
            familyDocument.Close(false);
            return ret;
        }
        /** Bake in essential parameters for MMP export. This is also used for Import, see ImportExport.
         * Normally all bake ins have to be done before loading the generated family, because
         * a generated family should not be edited!
         * Bake ins:
         * @param localLDBIMFileName The full file name of the handled LDBIM file.
         * @param geoRegion The geo region code used.
         *      Default type name of the family to generate. N.B. Revit can bake in several types...
         */
        private async Task BakeInEssentialParametersAsync(AsyncContext asyncContext, Document familyDocument, string geoRegion,
            string localLDBIMFileName, string defaultFamilyTypeName)
        {
            // Type name fallback: the given name, otherwise the LDBIM file's base name, otherwise
            // New Type1. Example: …\Shaft.ldbim yields Shaft.
            if (string.IsNullOrWhiteSpace(defaultFamilyTypeName))
            {
                if (string.IsNullOrWhiteSpace(localLDBIMFileName)) defaultFamilyTypeName = "New Type1";
                else defaultFamilyTypeName = Path.GetFileNameWithoutExtension(localLDBIMFileName);
            }
            var instanceParameter           = new List<CADInsertedFileParameter>();
            // The old web service URI parameter is created empty, next to the geo region and the
            // LDBIM file name. All three are instance parameters, written into the family document
            // by DocumentParameters with the handled FamilyInstance passed along.
            var parameter                   = new CADInsertedFileParameter
                {
                    ParameterType               = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                    ParameterName               = Helper.WebServiceURIParameterNameOld,
                    ParameterValueText          = "",
                    IsTypeParameter             = false,
                    ParameterMode               = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                };
            instanceParameter.Add(parameter);
            parameter                       = new CADInsertedFileParameter
                {
                    ParameterType               = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                    ParameterName               = Helper.GeoRegionCodeParameterName,
                    ParameterValueText          = geoRegion,
                    IsTypeParameter             = false,
                    ParameterMode               = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                };
            instanceParameter.Add(parameter);
            parameter                       = new CADInsertedFileParameter
                {
                    ParameterType               = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                    ParameterName               = Helper.LocalLDBIMFileFullNameParameterName,
                    ParameterValueText          = localLDBIMFileName,
                    IsTypeParameter             = false,
                    ParameterMode               = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                };
            instanceParameter.Add(parameter);
            await DocumentParameters.ApplyToFamilyAsync(asyncContext, familyDocument, FamilyInstance, instanceParameter, defaultFamilyTypeName); // parameters are in Family.
        }
        /** Bake in essential parameters for MMP export. This is also used for Import, see ImportExport.
         * Normally all bake ins have to be done before loading the generated family, because
         * a generated family should not be edited!
         * Geo region and local LDBIM file name are taken from the handled family instance.
         */
        private async Task BakeInEssentialParametersAsync( AsyncContext asyncContext,
                                                           Document familyDocument,
                                                           string defaultFamilyTypeName
                                                         )
        {
            // Both values are taken from the current FamilyInstance, which during a DWG import is
            // still the instance about to be replaced.
            var geoRegion           = await GetGeoRegionAsync( asyncContext);
            var localLDBIMFileName  = await GetLocalLDBIMFileNameAsync( asyncContext);
             
            await BakeInEssentialParametersAsync( asyncContext, familyDocument, geoRegion, localLDBIMFileName, defaultFamilyTypeName);
        }
        /** Tried renaming a family to the new name. Returns false if rename failed. */
        private async Task<bool> RenameFamilyAsync(AsyncContext asyncContext, Family family, string newName)
        {
            // Renames inside a familyRename transaction after checking the family out through
            // ExtensibleStorage. A rejected name (Revit ArgumentException) or a transaction
            // failure is logged and gives false. A failed checkout also gives false, while the
            // transaction is still committed.
            try
            {
                using (RevitTransactionWrapper renameTransaction  = await BimRevitContext.GetTransactionAsync(asyncContext, m_RevitDocument, "familyRename"))   // https://forums.autodesk.com/t5/revit-api-forum/small-confusion-with-creating-a-color-splash-view/td-p/5671875
                {
                    try
                    {
                        FailureHandlingOptions elemFailOpt = renameTransaction.GetFailureHandlingOptions();
                        elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                        renameTransaction.SetFailureHandlingOptions(elemFailOpt);
                        renameTransaction.Start();
                        bool check = await ExtensibleStorage.CheckOutAsync(asyncContext, renameTransaction, family);
                        if (!check)
                        {
                            return false;
                        }
                        family.Name = newName;
                    }
                    finally
                    {
                        renameTransaction.Commit();
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException exc)
            {
                asyncContext.LogCritical(exc.Message);
                return false;
            }
            catch (RevitTransactionWrapper.TransactionException exc)
            {
                asyncContext.LogCritical(exc.Message);
                return false;
            }
            return true;
        }

        /** Tries to rename the family to some new 'system' name */
        private async Task<bool> RenameFamilyAsync(AsyncContext asyncContext, Family family)
        {
            // Tries names in order until one is accepted: Name-Old, Name-Old-<guid>, Name-Old-2
            // through Name-Old-9, then a bare new GUID. Example: if Shaft-Old already exists,
            // Shaft becomes Shaft-Old-<guid>.
            string originalName         = family.Name;
            if (await RenameFamilyAsync(asyncContext, family, originalName + "-Old"))           return true;
            Guid guid                   = System.Guid.NewGuid();
            if (await RenameFamilyAsync(asyncContext, family, originalName + "-Old-" + guid.ToString()))     return true;
            for (int i = 2; i < 10; ++i)
            {
                if (await RenameFamilyAsync(asyncContext, family, originalName + "-Old-" + i))  return true;
            }
            guid                        = System.Guid.NewGuid();
            if (await RenameFamilyAsync(asyncContext, family, guid.ToString()))                 return true;
            return false;
        }
        #endregion
        #region File handling

        /** Saves the handled document data as file into temporary location, asyncContext needed for cancel.
         * The file will have the located file name. */
        internal string SaveFamilyData(AsyncContext asyncContext, byte[] otherFamilyData, string familyBaseFileName = null)
        {
            // Writes the family bytes into the temp folder under FamilyFileName, unless a base
            // name is given, and returns the full path. An existing file of that name is
            // overwritten. A failed write deletes the partial file and rethrows.
            ThrowIfInvalid();
            asyncContext.ThrowIfCancellationRequested();
            if (string.IsNullOrEmpty(familyBaseFileName)) familyBaseFileName            = FamilyFileName;
            string familyFilePath                               = Path.Combine(Path.GetTempPath(), familyBaseFileName);
            try
            {
                File.WriteAllBytes(familyFilePath, otherFamilyData);
                return familyFilePath;
            }
            catch
            {
                File.Delete(familyFilePath);
                throw;
            }
        }

        /** Saves the handled document data as file into specified folder, asyncContext needed for cancel.
         *  The file will have the named file name in case of empty folder path then the files will be located
         *  in the tempPath, same with empty fileBaseName. */
        internal string SaveFamilyData(AsyncContext asyncContext, byte[] otherFamilyData, string folderPath, string familyBaseFileName)
        {
            ThrowIfInvalid();
            asyncContext.ThrowIfCancellationRequested();
            // An empty base name gets a random .rfa name, and an empty or blank folder means the
            // temp folder. Example: folderPath "" and a null name give <temp>\<random>.rfa.
            if (string.IsNullOrEmpty(familyBaseFileName)) familyBaseFileName            = Path.GetRandomFileName() + ".rfa";
            if (string.IsNullOrWhiteSpace(folderPath)) folderPath                       = Path.GetTempPath();
            string familyFilePath                               = Path.Combine(folderPath, familyBaseFileName);
            try
            {
                File.WriteAllBytes(familyFilePath, otherFamilyData);
                return familyFilePath;
            }
            catch
            {
                File.Delete(familyFilePath);
                throw;
            }
        }
        #endregion
        public async Task QuickUpdateAsync( AsyncContext asyncContext)
        {
            // Refreshes floor heights without exchanging the family. Floors are recomputed from
            // the instance, the instance is stored into the BDS, and one DZn parameter per
            // relevant floor plus FLL_COUNT is written to the instance. Example: three floors give
            // DZ0, DZ1, DZ2 and FLL_COUNT = 3.
            await BimRevitContext.SwitchToAsync();
            var genInfo                 = BimInformation.UpdateFromRevit(FamilyInstance);
            var floors                  = genInfo.GetRelevantFloors();
            BimInformation.SaveFamilyInstanceToBDS(FamilyInstance);
            // Create Revit parameters for the floors
            var instanceParameter       = new List<CADInsertedFileParameter>();
            int floorIndex              = 0;
            CADInsertedFileParameter parameter;
            foreach (var floor          in floors)
            {
                var format              = "DZ{0}";
                var parameterName       = String.Format(format, floorIndex);
                // Each floor's DZ is converted by Helper.MMToRevit before it is stored as a double
                // parameter.
                var parameterValue      = Helper.MMToRevit(floor.DZ);
                parameter               = new CADInsertedFileParameter
                    {
                        ParameterType               = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                        ParameterName               = parameterName,
                        ParameterValueDouble        = parameterValue,
                        IsTypeParameter             = false,
                        ParameterMode               = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                    };
                instanceParameter.Add(parameter);
                ++floorIndex;
            }
            parameter                   = new CADInsertedFileParameter
                {
                    ParameterType               = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                    ParameterName               = "FLL_COUNT",
                    ParameterValueInteger       = floors.Count,
                    IsTypeParameter             = false,
                    ParameterMode               = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                };
            instanceParameter.Add(parameter);
            await DocumentParameters.ApplyToFamilyInstanceAsync(asyncContext, FamilyInstance, instanceParameter); // parameters are in self contained family instance
            // SaveAsync runs without musstBeSaved, so the BDS is written only if the session was
            // already marked as changed; nothing in this method sets that flag.
            await SaveAsync(asyncContext);
        }
        #region Expences session marker
        // used to optimize, because otherwise of time losses, this is handeling mainly for hierarchical Revit commits...
        private class ExpensiveProcessMarker : IDisposable
        {
            private OfflineSession m_session;
            private readonly bool m_previousFlag;

            /// <summary>
            /// Remembers the previous flag and raises it to true, so nested markers restore the
            /// outer state. When the inner marker is disposed, true is put back; when the outer one
            /// is disposed, false is put back.
            /// </summary>
            public ExpensiveProcessMarker(OfflineSession session)
            {
                m_session = session;
                m_previousFlag = session.ExpensiveSessionInProgress;
                session.ExpensiveSessionInProgress = true;
            }

            /// <summary>
            /// Only an explicit Dispose restores the flag. The finalizer path just drops the
            /// session reference, so the flag stays true for a marker that was never disposed.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (m_session is not null)
                {
                    if (disposing)
                    {
                        m_session.ExpensiveSessionInProgress = m_previousFlag;
                    }
                    m_session = null;
                }
            }

            ~ExpensiveProcessMarker()
            {
                Dispose(disposing: false);
            }

            public void Dispose()
            {
                Dispose(disposing: true);
                GC.SuppressFinalize(this);
            }
        }
        /// <summary>
        /// The lock guards only the creation of the marker and is released on return. The marker
        /// stays active until the caller disposes it.
        /// </summary>
        internal async Task<IDisposable> BeginExpensiveProgressAsync(AsyncContext asyncContext)
        {
            using (await AcquireRecursiveLockAsync(asyncContext))
            {
                return new ExpensiveProcessMarker(this);
            }
        }
        private bool m_expensiveSessionInProgress = false;

        #endregion
        #region Event handling
        /** In contrast to AspectManager the session is regstered to exactly one
         * family and hence one list of events is relevant
         */
        private void RegisterEvents()
        {
            // Application-level change and close events plus the document's closing event. Each
            // handler disposes the session under its own condition.
            if (m_revitApp != null)
            {
                m_revitApp.DocumentChanged += Application_DocumentChanged;
                m_revitApp.DocumentClosed += Application_DocumentClosed;
            }
            if (m_RevitDocument != null)
            {
                m_RevitDocument.DocumentClosing += Document_DocumentClosing;
            }
        }

        /// <summary>
        /// Removes the handlers on the Revit context. The parameterless overload passes the fields
        /// as arguments, and they are read before the first await. Dispose can therefore clear
        /// m_revitApp and m_RevitDocument right afterwards without losing the objects to
        /// unsubscribe from.
        /// </summary>
        private async Task DeRegisterAllEventsAsync(Autodesk.Revit.ApplicationServices.Application application, Autodesk.Revit.DB.Document document)
        {
            await BimRevitContext.SwitchToAsync();
            if (application != null)
            {
                application.DocumentChanged -= Application_DocumentChanged;
                application.DocumentClosed -= Application_DocumentClosed;
            }
            if (document != null)
            {
                document.DocumentClosing -= Document_DocumentClosing;
            }
        }

        private async Task DeRegisterAllEventsAsync()
        {
            await DeRegisterAllEventsAsync(m_revitApp, m_RevitDocument);
        }

        protected virtual void DeRegisterAllEvents()
        {
            // The returned task is handed to ExceptionCatcher.TakeOver instead of being awaited,
            // so Dispose continues without waiting for the unsubscription.
            ExceptionCatcher.TakeOver( DeRegisterAllEventsAsync());
        }

        /** @param asyncContext Async context of the caller */
        internal async Task<IDisposable> AcquireRecursiveLockAsync(AsyncContext asyncContext)
        {
            // The disposed flag is checked once the lock is held. If the session was disposed
            // while the caller waited, the lock is released and TaskCanceledException thrown, so
            // no locked code runs on cleared references.
            IDisposable ret             = await Mutex.AcquireRecursiveLockAsync( asyncContext);
            if (m_disposedValue)
            {
                ret.Dispose();
                throw new TaskCanceledException("Session went bad.".Get());
            }
            return ret;
        }
        /// <summary>
        /// Runs on every document change and close, and disposes the session once its instance is
        /// no longer a valid Revit object, for example after it was deleted. Sessions without an
        /// instance are not affected here.
        /// </summary>
        private void CheckFamily()
        {
            if (!m_disposedValue)
            {
                if (m_familyInstance != null)
                {
                    if (!m_familyInstance.IsValidObject)
                    {
                        m_cancelledByUser = true;
                        Abandon();
                        Dispose();
                    }
                }
            }
        }

        private bool m_cancelledByUser = false;
        private void Application_DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            CheckFamily();
        }

        /// <summary>
        /// Any closing of the session's own document disposes the session at once, whether the
        /// instance is valid or not.
        /// </summary>
        private void Document_DocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            m_cancelledByUser = true;
            Abandon();
            Dispose();
        }

        private void Application_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            CheckFamily();
        }
        #endregion

        #region IDisposable Support
        private bool m_disposedValue = false;

        /// <summary>
        /// Managed cleanup runs only once, and only when called through Dispose(). It removes the
        /// handlers, completes WaitDisposeAsync, and clears the Revit references and
        /// BimInformation. Setting m_disposedValue then makes IsValid false and
        /// AcquireRecursiveLockAsync throw from then on. The finalizer path only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposedValue)
            {
                if (disposing)
                {
                    DeRegisterAllEvents();
                    m_disposeAwaiter.SetResult(true);
                    #region Release stored references
                    m_familyInstance        = null;             // Clean for Garbage Collection
                    m_RevitDocument         = null;             // Clean for Garbage Collection
                    m_revitApp              = null;             // Clean for Garbage Collection
                    m_bimInformation        = null;
                    #endregion
                }
                m_disposedValue = true;
            }
        }
        ~OfflineSession()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in Dispose(bool disposing) weiter oben ein.
            Dispose(false);
        }

        // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in Dispose(bool disposing) weiter oben ein.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
    #endregion
}
