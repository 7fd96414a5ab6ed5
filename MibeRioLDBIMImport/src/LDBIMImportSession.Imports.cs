/*
 * Holds the LDBIM import session's Revit-side work: finding families and instances from stored ID
 * strings, deleting a family that no CAD inserted file instance needs, choosing free family names,
 * placing points in a rotated coordinate system, and the public replace and relocate entry points.
 * Each public entry point checks for cancellation, takes the session's recursive lock, validates
 * the session and switches to the Revit context before it touches the document. Replace and the
 * two relocate methods write the new origin and angle into BimInformation.EaxDocument, move the
 * coordinate system family instance, and re-initialise floors and locations before
 * re-synchronising. All four then refresh the stored unique IDs, record the LDBIM file name,
 * update the BDS state, save and apply parameters. If their load or synchronise step fails, they
 * still save with SaveToAsync, then throw TaskCanceledException for a canceled result and
 * InvalidOperationException otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.LDBIM.Import.Common;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.XML;

namespace MibeRio.LDBIM.Import
{
    public partial class LDBIMImportSession : OfflineSession
    {
        /// <summary>
        /// Deletes the Revit family behind a CAD inserted file once the file has no instances left,
        /// and resets RevitFamilyID to "-1" when no family element remains. The family is only
        /// deleted when no FamilyInstance in the document still uses it, and only after
        /// ExtensibleStorage grants the check-out.
        /// </summary>
        private async void RemoveRevitFile(AsyncContext asyncContext,
                                           CADInsertedFile cadInsertedFileToDelete)
        {
            // With null-conditional access, a null file, Instances or Items gives a null count,
            // which is not equal to 0, so nothing happens. A file already marked "-1" is also
            // skipped.
            if (cadInsertedFileToDelete?.Instances?.Items?.Count == 0 && cadInsertedFileToDelete.RevitFamilyID != "-1")
            {
                // The stored ID may be a numeric ElementId or a unique ID string; GetFamilyElement
                // accepts both.
                var revitElement = GetFamilyElement(cadInsertedFileToDelete);
                if (revitElement != null)
                {
                    // The unique ID is kept so the element can be looked up again after the
                    // transaction, when revitElement may no longer be valid.
                    string uniqueId = revitElement.UniqueId;
                    bool inUse = false;
                    // Scans every FamilyInstance in the document and stops at the first one whose
                    // family matches by unique ID. If there are no instances at all, inUse stays
                    // false and the family may be deleted.
                    var collector = new FilteredElementCollector(RevitDocument);
                    var familyInstances = collector.OfClass(typeof(FamilyInstance));
                    foreach (FamilyInstance instance in familyInstances.OfType<FamilyInstance>())
                    {
                        if (instance.Symbol.Family.UniqueId == uniqueId)
                        {
                            inUse = true;
                            break;
                        }
                    }
                    // A family that is still placed is kept, and the lookup below then leaves
                    // RevitFamilyID unchanged.
                    if(!inUse)
                    {

                    // The transaction comes from BimRevitContext and is disposed when the using
                    // block ends, whether or not it committed.
                    using (var txt = await BimRevitContext.GetTransactionAsync(asyncContext,
                                                                               RevitDocument,
                                                                               "familyDelete"))
                    {
                        try
                        {
                            // Ukloni porodicu iz projekta
                            FailureHandlingOptions elemFailOpt = txt.GetFailureHandlingOptions();
                            // Failures raised during the delete go to ErrorSwallower with the
                            // session's FailureMode instead of reaching the user as dialogs; the
                            // options must be set before Start.
                            elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext,
                                                                                   FailureMode));
                            txt.SetFailureHandlingOptions(elemFailOpt);
                            txt.Start();

                            // If the check-out is refused, nothing is deleted but the empty
                            // transaction is still committed.
                            if (await ExtensibleStorage
                                     .CheckOutAsync(asyncContext,
                                                    txt,
                                                    revitElement))
                            {
                                RevitDocument?.Delete(revitElement.Id);
                            }
                            txt.Commit();
                        }
                        catch (Exception ex)
                        {
                            // On an error the transaction is rolled back and the family is kept.
                            if (txt.Status == TransactionStatus.Started) txt.RollBack();
                            // The message prefix is passed through TR.Get, and the exception text
                            // is added untranslated.
                            asyncContext.LogCritical(Common.XML.TR.Get("Error during family delete: ") + ex.Message);
                        }
                    }

                    }
                    // The family is looked up again by unique ID, so "-1" is written only when the
                    // element is really gone. It stays in place if it was in use, the check-out
                    // was refused or the transaction was rolled back.
                    revitElement = RevitDocument?.GetElement(uniqueId);
                    if (revitElement == null)
                        cadInsertedFileToDelete.RevitFamilyID = "-1";
                }
                else
                {
                    // The stored ID no longer resolves to an element, so the file is marked as
                    // having no family.
                    cadInsertedFileToDelete.RevitFamilyID = "-1";
                }
            }
        }
        #region Function
        /// <summary>
        /// Lines binding (sides)
        /// </summary>
        /// <param name="p0">first point</param>
        /// <param name="p1">second point</param>
        /// <returns></returns>
        private static Line NewLineBound(XYZ p0, XYZ p1)
        {
            // Creates a segment bounded by the two points, not an unbounded line.
            return Line.CreateBound(p0, p1);
        }

        /// <summary>
        /// Throttles view refreshes. The view is redrawn only when more than delay seconds have
        /// passed since m_lastRedraw. With delay 1 and the last redraw at 10.0 s, a call at 10.6 s
        /// does nothing and a call at 11.2 s refreshes.
        /// </summary>
        private void MaybeRedraw(bool regenerate = false, double delay = 1d)
        {
            var now = DateTime.Now;
            if ((now - m_lastRedraw).TotalSeconds > delay)
            {
                RefreshActiveView(regenerate);
                // The timestamp is taken after the refresh, so the next interval counts from the
                // end of this redraw, not from its start.
                m_lastRedraw = DateTime.Now;
            }
        }

        /// <summary>
        /// Wraps the session's document in a UIDocument to reach RefreshActiveView. It does nothing
        /// when there is no document.
        /// </summary>
        private void RefreshActiveView(bool regenerate)
        {
            if (RevitDocument == null) return;
            using (var current = new UIDocument(RevitDocument))
            {
                // Regenerating first makes pending model changes visible in the refreshed view.
                if (regenerate) current.Document.Regenerate();

                current.RefreshActiveView();
            }
        }

        #endregion

        #region Get Family Name

        /// <summary>
        /// Applies to .EAX file
        /// </summary>
        /// <param name="managedCADFileInstance"></param>
        /// <returns></returns>
        private Element GetFamilyInstanceElement(CADInsertedFileInstance managedCADFileInstance)
        {
            // Resolves an instance's stored RevitFamilyInstanceID. A string that parses as a long,
            // such as "12345", is used as an ElementId value. Any other string is passed to
            // GetElement as a unique ID. The result is null when nothing matches.
            if (managedCADFileInstance == null) return null;
            Element elem = null;
            // TryParse accepts signed numbers, so "-1" is also taken as an ElementId value rather
            // than as a unique ID.
            if (long.TryParse(managedCADFileInstance.RevitFamilyInstanceID, out var elemintId))
            {
                ElementId tempId = new ElementId(elemintId);
                elem = RevitDocument.GetElement(tempId);
            } else elem = RevitDocument.GetElement(managedCADFileInstance.RevitFamilyInstanceID);
            return elem;
        }

        /// <summary>
        /// Applies to .EAX file
        /// Returns Element.
        /// </summary>
        /// <param name="managedCADFile"></param>
        /// <returns></returns>
        internal Element GetFamilyElement(CADInsertedFile managedCADFile)
        {
            // Same resolution as GetFamilyInstanceElement, but applied to the file's
            // RevitFamilyID. RemoveRevitFile uses it to find the family to delete.
            if (managedCADFile == null) return null;
            Element elem = null;
            if (long.TryParse(managedCADFile.RevitFamilyID, out var elemintId))
            {
                ElementId tempId = new ElementId(elemintId);
                elem = RevitDocument.GetElement(tempId);
            } else elem = RevitDocument.GetElement(managedCADFile.RevitFamilyID);
            return elem;
        }
        #endregion Get Family Name


        /// <summary>
        /// Reattaches saved records to live Revit objects. Each file record and family record with
        /// a non-blank Id is looked up by that ID string. The object is stored in Revit only when
        /// it is a Family for file records, or a FamilyInstance for family records.
        /// </summary>
        private void CheckSavedStatus(AsyncContext asyncContext)
        {
            for(int i=0;i<SavedLdBim.Files.Count; i++)
            {
                Family currentFamily = null;
                // Blank IDs are skipped. A record whose element is missing or of another type
                // keeps whatever Revit value it already had; it is not cleared.
                if (!String.IsNullOrWhiteSpace( SavedLdBim.Files[i].Id))
                {
                    Element e    = RevitDocument.GetElement( SavedLdBim.Files[i].Id );
                    currentFamily = e as Family;
                }
                if (currentFamily!= null) {
                   SavedLdBim.Files[i].Revit = currentFamily;
                }
            }
            for(int i=0;i<SavedLdBim.Familys.Count; i++)
            {
                FamilyInstance currentFamilyInstance = null;
                if (!String.IsNullOrWhiteSpace( SavedLdBim.Familys[i].Id))
                {
                    Element e    = RevitDocument.GetElement( SavedLdBim.Familys[i].Id );
                    currentFamilyInstance = e as FamilyInstance;
                }
                if (currentFamilyInstance!= null) {
                    SavedLdBim.Familys[i].Revit = currentFamilyInstance;
                }
            }
        }


        /// <summary>
        /// Maps pointLocal through a coordinate system whose origin is pointMCS and which is turned
        /// by angle degrees about the vertical axis. It converts between Revit XYZ and HideVec on
        /// the way in and out.
        /// </summary>
        public XYZ TransformLocation(XYZ pointLocal, XYZ pointMCS, double angle)
        {
            HideVec worldPointHV = new(pointLocal.X, pointLocal.Y, pointLocal.Z);
            HideCS coordinateSystemMCS = CreateHideCSFromPoint(pointMCS, angle);
            HideVec newRevitCoord = coordinateSystemMCS.Transform(worldPointHV);
            return new XYZ(newRevitCoord.X, newRevitCoord.Y, newRevitCoord.Z);
        }

        /// <summary>
        /// Builds the HideCS from an origin, a Y direction and a Z direction. Z is always (0,0,1).
        /// Y is the global Y axis rotated by the angle about Z: 0° gives (0,1,0), and 90° gives
        /// about (-1,0,0). The angle is in degrees and is converted with PI/180.
        /// </summary>
        private static HideCS CreateHideCSFromPoint(XYZ point, double angle)
        {
            HideVec newPoint = new();
            HideVec newOrigin_YDir = new();
            HideVec newOrigin_ZDir = new();
            newPoint.X = point.X;
            newPoint.Y = point.Y;
            newPoint.Z = point.Z;
            newOrigin_YDir.X = -Math.Sin(angle * Math.PI / 180.0);
            newOrigin_YDir.Y = Math.Cos(angle * Math.PI / 180.0);
            newOrigin_YDir.Z = 0.0;
            newOrigin_ZDir.X = 0.0;
            newOrigin_ZDir.Y = 0.0;
            newOrigin_ZDir.Z = 1.0;
            HideCS result = new();
            result.SetR0_YDir_ZDir(newPoint, newOrigin_YDir, newOrigin_ZDir);
            return result;
        }

        /// <summary>
        /// Runs the CAD file synchronisation. For a normal import it first calls CheckSavedStatus
        /// so saved records point at their Revit elements. When updating from Revit, as
        /// RelocateLDBIMImports does, that step is skipped.
        /// </summary>
        private async Task<Result> ProcessItemCore(AsyncContext asyncContext,
                                                   bool updatefromRevit = false)
        {
            if (!updatefromRevit)
            {
                CheckSavedStatus(asyncContext);
            }
            return await SynchronizeCadFiles(asyncContext,
                                             updatefromRevit,
                                             false);
        }
        /// <summary>
        /// Returns the first name not used by any family or placed family instance: the name
        /// itself, then name_1, name_2 and so on. For example, if "Plan" and "Plan_1" exist, the
        /// result is "Plan_2". It returns null for blank input or once 10000 suffixes are all
        /// taken.
        /// </summary>
        internal string GetNewFamilyName(string familyName)
        {
            if (string.IsNullOrWhiteSpace(familyName)) return null;

            int count = 0;
            string retVal = familyName;
            // GetFamilyWithName compares names case-insensitively, so an existing "plan_1" also
            // blocks "Plan_1".
            var ele = GetFamilyWithName(retVal);
            while (ele != null)
            {
                count++;
                if (count > 10000) return null;

                retVal = $"{familyName}_{count}";
                ele = GetFamilyWithName(retVal);
            }

            return retVal;
        }
        /// <summary>
        /// Finds an element whose family name matches, ignoring case through ToUpperInvariant.
        /// Family elements are searched first, then the families of placed instances. The returned
        /// element may be either a Family or a FamilyInstance, so callers should only test it
        /// against null.
        /// </summary>
        private Element GetFamilyWithName(string familyName)
        {
            if (string.IsNullOrWhiteSpace(familyName)) return null;

            var collector = new FilteredElementCollector(RevitDocument);
            var fTypes = collector.OfClass(typeof(Family));
            foreach (var fType in fTypes.OfType<Family>())
            {
                if (fType.Name.ToUpperInvariant() == familyName.ToUpperInvariant()) return fType;
            }

            // A new collector is needed because the first one has already been narrowed to Family
            // elements by OfClass.
            collector = new FilteredElementCollector(RevitDocument);
            var fInstances = collector.OfClass(typeof(FamilyInstance));
            foreach (var fInst in fInstances.OfType<FamilyInstance>())
            {
                if (fInst.Symbol.Family.Name.ToUpperInvariant() == familyName.ToUpperInvariant()) return fInst;
            }

            return null;
        }

        #region Revit Kódolt

        /// <summary>
        /// Does a linear scan of all family instances for an exact, case-sensitive unique ID match.
        /// It returns null for a blank ID or when there is no match.
        /// </summary>
        private FamilyInstance GetFamilyInstanceWithId(string uniqueId)
        {
            if (string.IsNullOrWhiteSpace(uniqueId)) return null;

            var collector = new FilteredElementCollector(RevitDocument);
            var fInstances = collector.OfClass(typeof(FamilyInstance));
            foreach (var fInst in fInstances.OfType<FamilyInstance>())
            {
                if (fInst.UniqueId == uniqueId) return fInst;
            }

            return null;
        }
        #endregion
        /// <summary>
        /// Sorts a parameter into one of three lists by its mode flags. SharedParameter takes
        /// priority over TypeParameter, so a mode with both flags goes only to the shared list. A
        /// mode with neither flag goes to the instance list. The lists are passed by ref because
        /// each one is created only when its first parameter arrives.
        /// </summary>
        private static void InitializeParameters(CADInsertedFileParameter insertedFileParameter, ref List<CADInsertedFileParameter> sharedParameters, ref List<CADInsertedFileParameter> familyParameters, ref List<CADInsertedFileParameter> familyInstanceParameters)
        {
            if ((insertedFileParameter.ParameterMode & CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.SharedParameter) == CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.SharedParameter)
            {
                if (sharedParameters == null) sharedParameters = [];
                sharedParameters.Add(insertedFileParameter);
            }
            else
            {
                if ((insertedFileParameter.ParameterMode & CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.TypeParameter) == CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.TypeParameter)
                {
                    if (familyParameters == null) familyParameters = [];
                    familyParameters.Add(insertedFileParameter);
                }
                else
                {
                    if (familyInstanceParameters == null) familyInstanceParameters = [];
                    familyInstanceParameters.Add(insertedFileParameter);
                }
            }
        }

        /// <summary>
        /// Converts the target ID string into an ElementId before calling the base overload that
        /// takes an ElementId. A numeric string is used directly. Any other string is looked up as
        /// a unique ID in elem's own document. If neither gives an ID, it returns false without
        /// starting a transaction.
        /// </summary>
        internal bool TransactionSetBuiltInElementIdParameter(AsyncContext asyncContext,
                                                              Element elem,
                                                              BuiltInParameter builtInPara,
                                                              string theNewElementUniqueId)
        {
            ElementId intid = null;

            if (long.TryParse(theNewElementUniqueId, out var value))
            {
                intid = new(value);
            } else
                {
                    Element elem2 = elem.Document.GetElement(theNewElementUniqueId);
                    if (elem2 != null) intid = elem2.Id;
                }
            if (intid == null) return false;

            return base.TransactionSetBuiltInElementIdParameter(asyncContext,
                                                                elem,
                                                                builtInPara,
                                                                intid);
        }

        /// <summary>
        /// Regenerates the whole document inside its own "refreshall" transaction. Failures are
        /// cleared after rollback and passed to ErrorSwallower without an async context. It returns
        /// false only when an exception is caught, after rolling back.
        /// </summary>
        public bool TransactionRegenerateAll()
        {
            Transaction tx = new(RevitDocument);
            FailureHandlingOptions failOpt = tx.GetFailureHandlingOptions();
            if (failOpt != null)
            {
                failOpt.SetClearAfterRollback(true);
                failOpt.SetFailuresPreprocessor(new ErrorSwallower(null,
                                                                   FailureMode));
                tx.SetFailureHandlingOptions(failOpt);
            }

            try
            {
                // Regenerate is called only when Start reports Started.
                if (tx.Start("refreshall") == TransactionStatus.Started)
                {
                    RevitDocument.Regenerate();

                    var state = tx.Commit();

                    if (state != TransactionStatus.Committed)
                    {
                    }
                }
            }
            catch
            {
                tx.RollBack();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces the imported LDBIM with the file named in requirements. It stores the new
        /// origin, angle, designation and prefix, moves the coordinate system instance, and
        /// exchanges it for the metric family under a new name. It then loads the LDBIM, renames
        /// the family if needed, and saves. Any exception is logged and rethrown, so the failure
        /// message from a failed load is logged twice.
        /// </summary>
        public async Task ReplaceLDBIMfromDisk(AsyncContext asyncContext,
                                               Requirements requirements)
        {
            asyncContext.ThrowIfCancellationRequested();

            if (requirements == null)
            {
                throw new InvalidOperationException("requirements is invalid");
            }

            using (await AcquireRecursiveLockAsync(asyncContext))
            {
                ThrowIfInvalid();

                try
                {
                    await BimRevitContext.SwitchToAsync();

                    asyncContext.ThrowIfCancellationRequested();

                    // The unique ID is captured before the move and the family exchange, because
                    // FamilyInstance may refer to a different element afterwards. The old ID is
                    // needed later to reset its references in the BDS.
                    string oldRevitFamilyInstanceID = FamilyInstance.UniqueId;

                    BimInformation.EaxDocument.X0                    = requirements.X0_MM;
                    BimInformation.EaxDocument.Y0                    = requirements.Y0_MM;
                    BimInformation.EaxDocument.Z0                    = requirements.Z0_MM;
                    BimInformation.EaxDocument.DZ0                   = requirements.DZ0_MM;
                    BimInformation.EaxDocument.Angle                 = requirements.RotationAngle;
                    if (requirements.ProjectName != null) BimInformation.EaxDocument.DocumentDesignation = requirements.ProjectName;

                    // The height passed is Z0 plus DZ0, both in millimetres. For example, Z0 =
                    // 1000 and DZ0 = 250 place the instance at 1250 mm; the helper converts this
                    // to Revit units.
                    var xyz = Helper.GetLocationFromMillimeter(requirements.X0_MM,
                                                               requirements.Y0_MM,
                                                               requirements.Z0_MM + requirements.DZ0_MM);

                    await DocumentFamilies.TransactionMoveElement(asyncContext,
                                                                  oldRevitFamilyInstanceID,
                                                                  xyz,
                                                                  Helper.DegreeToRad(requirements.RotationAngle),
                                                                  requirements.RevitBaseLevel.UniqueId);
                    



                    // Floors and the stored locations are recomputed after the move, so they
                    // follow the new origin and angle just written into EaxDocument.
                    ReInitBimFloors(null);
                    BimInformation.TransformLocation();
                    BimInformation.DocumentType = xtceaiDocumentType.ldBIMDocument.ToString();
                    LocalLDBIMFileName          = requirements.LDBIMFileFullName;

                    // A blank prefix leaves the existing FamilyPrefix in place. m_Prefix always
                    // mirrors whatever prefix is in force.
                    if (!string.IsNullOrWhiteSpace(requirements.Prefix))
                       BimInformation.FamilyPrefix = requirements.Prefix;

                    m_Prefix = BimInformation.FamilyPrefix;
                    // metric coordinate system family
                    string oldFamilyName = FamilyInstance?.Symbol?.Family?.Name;
                    // The old family name is read before the exchange, so a name change can be
                    // detected after loading.
                    string metricFamilyFullname = GetMetricCoordinateSystemFamilyFileName(asyncContext);

                    string newFamilyName;
                    // The designation takes priority. The LDBIM file name is used only when the
                    // designation is blank and a file name exists. For example, a metric family
                    // file "MCS.rfa", prefix "P_" and LDBIM file "Site.ldbim" with no designation
                    // give "MCS_P_Site.rfa".
                    if(string.IsNullOrWhiteSpace(BimInformation.EaxDocument.DocumentDesignation) && !string.IsNullOrWhiteSpace( LocalLDBIMFileName)) 
                        newFamilyName = $"{Path.GetFileNameWithoutExtension(metricFamilyFullname)}_{BimInformation.FamilyPrefix}{Path.GetFileNameWithoutExtension(LocalLDBIMFileName)}{Path.GetExtension(metricFamilyFullname)}";
                    else
                        newFamilyName = $"{Path.GetFileNameWithoutExtension(metricFamilyFullname)}_{BimInformation.FamilyPrefix}{BimInformation.EaxDocument.DocumentDesignation}{Path.GetExtension(metricFamilyFullname)}";

                    // If the exchange fails, the import stops before anything is loaded, and the
                    // outer catch logs and rethrows.
                    if (!await ExchangeToMetricCoordinateSystemFamilyAsync(asyncContext, metricFamilyFullname, newFamilyName, ""))
                    {
                        throw new UnknownFamilyExchangeException();
                    }

                    // These steps act on FamilyInstance after the exchange, which is the new
                    // instance; the old instance's references are reset by its saved unique ID.
                    Helper.RemoveWebServiceURI(RevitDocument, FamilyInstance, FailureMode);
                    BimInformation.ResetCompRefForOldFamilyInstanceInBDS(oldRevitFamilyInstanceID);
                    BimInformation.SaveFamilyInstanceToBDS(FamilyInstance);
                    var result = await LoadLocalLDBIMAsync(asyncContext, LocalLDBIMFileName);

                    // Even on failure the unique IDs, the file name and the BDS state are stored
                    // and saved, so the session reflects what was done before the load failed.
                    if (result.Success == false)
                    {
                        string message = Common.XML.TR.Format("Extract LDBIM files '{0}' is failed",
                                                              LocalLDBIMFileName);
                        asyncContext.LogCritical(message);

                        InitializeBIMRevitElementUniqueIDs(asyncContext);
                        if(BimInformation?.EaxDocument?.ThisDocumentBIMImportSettings != null) BimInformation.EaxDocument.ThisDocumentBIMImportSettings.FileFullName  = LocalLDBIMFileName;

                        BimInformation.UpdateBDSWithState();
                        await SaveToAsync(asyncContext, true);

                        if (!result.Canceled) throw new InvalidOperationException(message);

                        throw new TaskCanceledException(message);
                    }

                    // A rename is attempted only when there was an old name and the loaded
                    // family's name now differs from it.
                    if (!string.IsNullOrWhiteSpace(oldFamilyName) &&
                        oldFamilyName != FamilyInstance.Symbol.Family.Name)
                    {
                        // family rename is rollbacked in BIMRevit
                        // we will not propagate the failure because it's only cosmetic
                        Transaction renameTransaction = new(RevitDocument);
                        FailureHandlingOptions renameFailureHandlingOptions = renameTransaction.GetFailureHandlingOptions();
                        // Rename failures are swallowed, and a thrown exception only rolls this
                        // transaction back, so the replace still continues.
                        if (renameFailureHandlingOptions != null)
                        {
                            renameFailureHandlingOptions.SetClearAfterRollback(true);
                            renameFailureHandlingOptions.SetFailuresPreprocessor(new ErrorSwallower(asyncContext,
                                                                                                    FailureMode));
                            renameTransaction.SetFailureHandlingOptions(renameFailureHandlingOptions);
                        }

                        try
                        {
                            if (renameTransaction.Start("RenameFamily") == TransactionStatus.Started)
                            {
                                string familyName;
                                // The same choice of designation or file name as in the exchange
                                // is made here. GetNewFamilyName then adds a numeric suffix if the
                                // name is already taken.
                                if(string.IsNullOrWhiteSpace( BimInformation.EaxDocument.DocumentDesignation) && !string.IsNullOrWhiteSpace( LocalLDBIMFileName)) 
                                    familyName = BimInformation.FamilyPrefix + Path.GetFileNameWithoutExtension(LocalLDBIMFileName);
                                else 
                                    familyName = BimInformation.FamilyPrefix + BimInformation.EaxDocument.DocumentDesignation;
                                familyName = GetNewFamilyName(familyName);
                                // Without a metric family file name, the fixed prefix
                                // "MetricCoordinateSystem_" is used. Otherwise the file's base
                                // name and an underscore are placed before the family name.
                                if(string.IsNullOrWhiteSpace(metricFamilyFullname)) 
                                   FamilyInstance.Symbol.Family.Name = "MetricCoordinateSystem_" + familyName;
                                else
                                   FamilyInstance.Symbol.Family.Name = Path.GetFileNameWithoutExtension(metricFamilyFullname) + "_" + familyName;
                                renameTransaction.Commit();
                            }
                        }
                        catch (Exception exc)
                        {
                            renameTransaction.RollBack();
                        }
                    }

                    // The same closing sequence runs in all three other entry points: refresh IDs,
                    // record the file name, update the BDS, mark it changed, save, and apply
                    // parameters. Parameters are applied only after the save.
                    InitializeBIMRevitElementUniqueIDs(asyncContext);
                    if(BimInformation?.EaxDocument?.ThisDocumentBIMImportSettings != null) BimInformation.EaxDocument.ThisDocumentBIMImportSettings.FileFullName  = LocalLDBIMFileName;

                    BimInformation.UpdateBDSWithState();
                    BDSChangedSinceLastSave = true;

                    await this.SaveAsync(asyncContext, true);
                    await ApplyParametersAsync(asyncContext);
                }
                catch (Exception ex)
                {
                    asyncContext.LogCritical(Common.XML.TR.Get("Error during LDBIM replace: ") + ex.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Re-applies the location already stored in the session without changing any coordinates.
        /// The stored angle in degrees is converted to radians and passed to SetLocationPoint as
        /// the old rotation.
        /// </summary>
        public async Task UpdateFromRevitLDBIMImports(AsyncContext asyncContext)
        {
            asyncContext.ThrowIfCancellationRequested();

            using (await AcquireRecursiveLockAsync(asyncContext))
            {
                ThrowIfInvalid();

                try
                {
                    await BimRevitContext.SwitchToAsync();

                    asyncContext.ThrowIfCancellationRequested();

                    // The LDBIM file name is resolved only when the session does not already hold
                    // one.
                    if (string.IsNullOrWhiteSpace(LocalLDBIMFileName))
                    {
                        LocalLDBIMFileName = await GetLocalLDBIMFileNameAsync(asyncContext);
                    }
                    
                    m_Prefix = BimInformation.FamilyPrefix;
                    double oldMcsRotationRad = Helper.DegreeToRad(BimInformation.EaxDocument.Angle);

                    var relocatedResult = await this.SetLocationPoint(asyncContext,
                                                                    oldMcsRotationRad);
                    // A failed or canceled relocation still saves the session state before
                    // throwing, like the other entry points.
                    if (relocatedResult.Success == false)
                    {
                        string message = Common.XML.TR.Get("Relocate LDBIM files  is failed");
                        asyncContext.LogCritical(message);

                        InitializeBIMRevitElementUniqueIDs(asyncContext);
                        if (BimInformation?.EaxDocument?.ThisDocumentBIMImportSettings != null) BimInformation.EaxDocument.ThisDocumentBIMImportSettings.FileFullName = LocalLDBIMFileName;

                        BimInformation.UpdateBDSWithState();
                        await SaveToAsync(asyncContext, true);

                        if (!relocatedResult.Canceled) throw new InvalidOperationException(message);

                        throw new TaskCanceledException(message);
                    }

                    InitializeBIMRevitElementUniqueIDs(asyncContext);
                    if (BimInformation?.EaxDocument?.ThisDocumentBIMImportSettings != null) BimInformation.EaxDocument.ThisDocumentBIMImportSettings.FileFullName = LocalLDBIMFileName;

                    BimInformation.UpdateBDSWithState();
                    BDSChangedSinceLastSave = true;

                    await this.SaveAsync(asyncContext, true);
                    await ApplyParametersAsync(asyncContext);
                }
                catch (Exception ex)
                {
                    asyncContext.LogCritical(Common.XML.TR.Get("Error during LDBIM replace: ") + ex.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Moves the import to a new location and then re-synchronises all CAD files from Revit
        /// through ProcessItemCore. The coordinates are in millimetres and the angle in degrees, as
        /// in ReplaceLDBIMfromDisk. Unlike that method, the prefix and family are left as they are.
        /// </summary>
        public async Task RelocateLDBIMImports(AsyncContext asyncContext,
                                               RequirementLocation location)
        {
            asyncContext.ThrowIfCancellationRequested();

            if (location == null)
            {
                throw new InvalidOperationException("location is invalid");
            }

            using (await AcquireRecursiveLockAsync(asyncContext))
            {
                ThrowIfInvalid();

                try
                {
                    // The file name is looked up before switching to the Revit context, and the
                    // move happens only after the switch.
                    if (string.IsNullOrWhiteSpace(LocalLDBIMFileName))
                    {
                        LocalLDBIMFileName = await GetLocalLDBIMFileNameAsync(asyncContext);
                    }

                    await BimRevitContext.SwitchToAsync();

                    asyncContext.ThrowIfCancellationRequested();

                    string oldRevitFamilyInstanceID = FamilyInstance.UniqueId;

                    BimInformation.EaxDocument.X0    = location.X0_MM;
                    BimInformation.EaxDocument.Y0    = location.Y0_MM;
                    BimInformation.EaxDocument.Z0    = location.Z0_MM;
                    BimInformation.EaxDocument.DZ0   = location.DZ0_MM;
                    BimInformation.EaxDocument.Angle = location.RotationAngle;
                    var xyz = Helper.GetLocationFromMillimeter(location.X0_MM,
                                                               location.Y0_MM,
                                                               location.Z0_MM + location.DZ0_MM);

                    // The move uses the new location's base level, so location.RevitBaseLevel must
                    // be set or this call throws.
                    await DocumentFamilies.TransactionMoveElement(asyncContext,
                                                                  oldRevitFamilyInstanceID,
                                                                  xyz,
                                                                  Helper.DegreeToRad(location.RotationAngle),
                                                                  location.RevitBaseLevel.UniqueId);
                    ReInitBimFloors(null);
                    BimInformation.TransformLocation();

                    m_Prefix = BimInformation.FamilyPrefix;

                    // Passing true skips CheckSavedStatus and makes SynchronizeCadFiles run as an
                    // update from Revit.
                    var result = await this.ProcessItemCore(asyncContext,
                                                            true);
                    if (result.Success == false)
                    {
                        string message = Common.XML.TR.Get("Relocate LDBIM files  is failed");
                        asyncContext.LogCritical(message);

                        InitializeBIMRevitElementUniqueIDs(asyncContext);
                        if (BimInformation?.EaxDocument?.ThisDocumentBIMImportSettings != null) BimInformation.EaxDocument.ThisDocumentBIMImportSettings.FileFullName = LocalLDBIMFileName;
                        
                        BimInformation.UpdateBDSWithState();
                        await SaveToAsync(asyncContext, true);

                        if(!result.Canceled) throw new InvalidOperationException(message);

                        throw new TaskCanceledException(message);
                    }

                    InitializeBIMRevitElementUniqueIDs(asyncContext);
                    if (BimInformation?.EaxDocument?.ThisDocumentBIMImportSettings != null) BimInformation.EaxDocument.ThisDocumentBIMImportSettings.FileFullName = LocalLDBIMFileName;

                    BimInformation.UpdateBDSWithState();
                    BDSChangedSinceLastSave = true;

                    await this.SaveAsync(asyncContext, true);
                    await ApplyParametersAsync(asyncContext);
                }
                catch (Exception ex)
                {
                    asyncContext.LogCritical(Common.XML.TR.Get("Error during LDBIM replace: ") + ex.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Relocates like RelocateLDBIMImports, but then calls SetLocationPoint with the rotation
        /// the instance had before the move, instead of re-synchronising every CAD file.
        /// </summary>
        public async Task HandleRelocateLDBIMImports(AsyncContext asyncContext,
                                               RequirementLocation location)
        {
            asyncContext.ThrowIfCancellationRequested();

            if (location == null)
            {
                throw new InvalidOperationException("location is invalid");
            }

            using (await AcquireRecursiveLockAsync(asyncContext))
            {
                ThrowIfInvalid();

                try
                {
                    if (string.IsNullOrWhiteSpace(LocalLDBIMFileName))
                    {
                        LocalLDBIMFileName = await GetLocalLDBIMFileNameAsync(asyncContext);
                    }

                    await BimRevitContext.SwitchToAsync();

                    asyncContext.ThrowIfCancellationRequested();

                    string oldRevitFamilyInstanceID = FamilyInstance.UniqueId;

                    // The rotation is read from the family instance before TransactionMoveElement,
                    // so it reflects the placement before the move rather than the new angle.
                    var retVal = Helper.GetPointFromFamily(FamilyInstance);
                    double oldMcsRotationRad = retVal.Rotation;

                    BimInformation.EaxDocument.X0 = location.X0_MM;
                    BimInformation.EaxDocument.Y0 = location.Y0_MM;
                    BimInformation.EaxDocument.Z0 = location.Z0_MM;
                    BimInformation.EaxDocument.DZ0 = location.DZ0_MM;
                    BimInformation.EaxDocument.Angle = location.RotationAngle;
                    var xyz = Helper.GetLocationFromMillimeter(location.X0_MM,
                                                               location.Y0_MM,
                                                               location.Z0_MM + location.DZ0_MM);

                    // The stored coordinates are already updated at this point, so a later failure
                    // leaves EaxDocument holding the new location, and the failure branch saves
                    // it.
                    await DocumentFamilies.TransactionMoveElement(asyncContext,
                                                                  oldRevitFamilyInstanceID,
                                                                  xyz,
                                                                  Helper.DegreeToRad(location.RotationAngle),
                                                                  location.RevitBaseLevel.UniqueId);
                    ReInitBimFloors(null);
                    BimInformation.TransformLocation();

                    m_Prefix = BimInformation.FamilyPrefix;

                    // SetLocationPoint gets the pre-move rotation, so it can work out how far the
                    // imports must turn to reach the new angle.
                    var relocatedResult = await this.SetLocationPoint(asyncContext,
                                                                    oldMcsRotationRad);
                    if (relocatedResult.Success == false)
                    {
                        string message = Common.XML.TR.Get("Relocate LDBIM files  is failed");
                        asyncContext.LogCritical(message);

                        InitializeBIMRevitElementUniqueIDs(asyncContext);
                        if (BimInformation?.EaxDocument?.ThisDocumentBIMImportSettings != null) BimInformation.EaxDocument.ThisDocumentBIMImportSettings.FileFullName = LocalLDBIMFileName;

                        BimInformation.UpdateBDSWithState();
                        await SaveToAsync(asyncContext, true);

                        if (!relocatedResult.Canceled) throw new InvalidOperationException(message);

                        throw new TaskCanceledException(message);
                    }

                    InitializeBIMRevitElementUniqueIDs(asyncContext);
                    if (BimInformation?.EaxDocument?.ThisDocumentBIMImportSettings != null) BimInformation.EaxDocument.ThisDocumentBIMImportSettings.FileFullName = LocalLDBIMFileName;

                    BimInformation.UpdateBDSWithState();
                    BDSChangedSinceLastSave = true;

                    await this.SaveAsync(asyncContext, true);
                    await ApplyParametersAsync(asyncContext);
                }
                catch (Exception ex)
                {
                    asyncContext.LogCritical(Common.XML.TR.Get("Error during LDBIM replace: ") + ex.Message);
                    throw;
                }
            }
        }
    }
}
