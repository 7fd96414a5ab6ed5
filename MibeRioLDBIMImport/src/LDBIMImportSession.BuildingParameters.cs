/*
 * Reconciles the session's inserted family files with the Revit document and writes their
 * parameters back onto the placed elements. BakeBuildingParameters first counts the files it can
 * process, to size the progress steps. It then walks each file's instances: it checks out and may
 * delete Revit instances whose component node is gone, inserts missing ones, realigns location and
 * rotation, records level bindings and applies parameters, collecting what it placed in
 * InsertedInfo. Afterwards it may swap the session's FamilyInstance for a project-level or
 * coordinate-system instance, bakes geo-region and file-name parameters when they are missing,
 * prunes empty files and, unless delete is set, re-binds levels on the session's own instance.
 * Cancellation sets Result.Canceled, and any other exception ends the run with Success unset.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.Common.XML;
using MibeRio.LDBIM.Import.XML;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace MibeRio.LDBIM.Import;

public partial class LDBIMImportSession : OfflineSession
{
    /// <summary>
    /// exists is read only when no replacement instance is found, and then it suppresses the
    /// essential-parameter baking; delete skips the final level-binding and parameter pass on the
    /// session's own instance. The edits made directly in this method run in transactions from
    /// BimRevitContext with an ErrorSwallower as failures preprocessor, and cancellation is polled
    /// once per file and once per instance.
    /// </summary>
    public async Task<Result> BakeBuildingParameters(AsyncContext asyncContext, bool exists, bool delete)
    {
        // Success is assigned only as the last step of the try block, so any exception before that
        // point leaves Success as it was constructed here.
        var Result = new LDBIMImportSession.Result(false, false);
        // Cleared so that InsertedInfo lists only the files and family instances recorded during
        // this call.
        this.InsertedInfo.Clear();
        try
        {
            // RevitName is the fallback family or type name passed to insertion, parameter
            // application and baking. A blank FamilyFileName gives "New Type1", and a name
            // containing a dot loses its extension, so "Wall.rfa" becomes "Wall".
            string RevitName = this.FamilyFileName;
            if (string.IsNullOrWhiteSpace(RevitName))
                RevitName = "New Type1";
            else if (RevitName.Contains(".")) {
                RevitName = Path.GetFileNameWithoutExtension(RevitName);
            }
            var insert = new MibeRio.LDBIM.Import.XML.InsertInfo();
            insert.Files = (from i in BimInformation.CADInsertedFiles.Items select new MibeRio.LDBIM.Import.XML.InsertedFiles { FileName = i.CopiedCadDocument.EmbeddedFileContainer.FileName, GeometryHash = i.CopiedCadDocument.EmbeddedFileContainer.GeometryHash })
                .Where(f => !string.IsNullOrWhiteSpace(f.FileName)).ToList();
            insert.Familys = (from i in BimInformation.CADInsertedFiles.Items select from inst in i.Instances.Items select new MibeRio.LDBIM.Import.XML.InsertedFamily { Id = null, Position = inst.GetRelativeXYZ(), GeometryHash = i.CopiedCadDocument.EmbeddedFileContainer.GeometryHash, FileName = i.CopiedCadDocument.EmbeddedFileContainer.FileName, TreeName = inst.GetTreeName() })
                .SelectMany(x => x).Where(f => !string.IsNullOrWhiteSpace(f.FileName)).ToList();
            // Falls back to an empty list when the BIM information or its file list is null, so
            // the loops below then run zero times.
            var cadFiles = this.BimInformation?.CADInsertedFiles?.Items ?? new List<CADInsertedFile>();
            {
                // Folder holding the extracted family files. An empty path makes Directory.Exists
                // false below, so no family path is built and no new instances can be inserted.
                var exctactedPath = this.BimInformation?.ExctactedPath ?? "";
                // steps is advanced in the processing loop; current ends up as the total counted
                // by the first pass.
                int steps = 0;
                int current = 0;
                // The first pass only counts. It applies the same version and name filters as the
                // processing loop, so the total given to SetSteps matches the number of SetStep
                // advances made later.
                foreach (var missFamily in cadFiles)
                {
                    string name = "";
                    if (missFamily?.CopiedCadDocument?.EmbeddedFileContainer != null)
                    {
                        name = missFamily.CopiedCadDocument.EmbeddedFileContainer.FileName;
                        // Only .rfa files are version-checked, and the upper-cased extension makes
                        // that test case-insensitive.
                        var isRFA = Path.GetExtension(name).ToUpperInvariant() == ".RFA";
                        if (isRFA)
                        {
                            // If the application's VersionNumber does not parse as an integer, the
                            // version check is skipped and the family is counted.
                            if (int.TryParse(this.RevitDocument.Application.VersionNumber, out var ver))
                            {
                                // A stored minimum of 0 means none was recorded, so the version
                                // the document was saved in is used instead; families that need a
                                // newer Revit than the running one are not counted.
                                var minver = missFamily.CopiedCadDocument.EmbeddedFileContainer!.RevitFamilyMinimumVersion;
                                if (minver == 0)
                                    minver = missFamily.CopiedCadDocument.SavedRevitVersion;
                                if (ver < minver)
                                {
                                    continue;
                                }
                            }
                        }
                    }
                    // Files without a name, null entries included, and coordinate-system files are
                    // not counted as steps.
                    if (!string.IsNullOrWhiteSpace(name))
                        if (!name.StartsWith("MetricCoordinateSystem", StringComparison.InvariantCultureIgnoreCase))
                            current++;
                }
                asyncContext.SetSteps(current);

                // These two maps are passed to every insertion call of this run, so whatever names
                // the insertion helper records in them carry over from one file to the next.
                ConcurrentDictionary<string, string> RenamedFamilyNames = new();
                ConcurrentDictionary<string, string> RenamedFamilyTypeNames = new();

                // Processing pass: for each file it repeats the version check, advances progress,
                // then reconciles every instance with the Revit document.
                foreach (var missFamily in cadFiles)
                {
                    // The OperationCanceledException thrown here, or in the per-instance check
                    // below, ends the whole run and is turned into Result.Canceled.
                    asyncContext.ThrowIfCancellationRequested();
                    if (missFamily == null) {
                        continue;
                    }
                    var name = "";

                    if (missFamily.CopiedCadDocument?.EmbeddedFileContainer != null)
                    {
                        // RevitName is not reset per file. A file with a valid type name replaces
                        // it, a file without one keeps the previous file's name, and the value
                        // left after the loop is used by the baking steps further down.
                        var famName = Helper.GetValidRevitName(missFamily.CopiedCadDocument.EmbeddedFileContainer.RevitTypeName);
                        if (!string.IsNullOrEmpty(famName))
                            RevitName = famName;

                        name = missFamily.CopiedCadDocument.EmbeddedFileContainer.FileName;
                        var isRFA = Path.GetExtension(name).ToUpperInvariant() == ".RFA";
                        if (isRFA)
                        {
                            if (int.TryParse(this.RevitDocument.Application.VersionNumber, out var ver))
                            {
                                var minver = missFamily.CopiedCadDocument.EmbeddedFileContainer!.RevitFamilyMinimumVersion;
                                if (minver == 0)
                                    minver = missFamily.CopiedCadDocument.SavedRevitVersion;
                                if (ver < minver)
                                {
                                    // Unlike the counting pass, a skip here logs a warning that
                                    // names the family and the version it needs.
                                    asyncContext.LogWarning("    " + TR.Format("Cannot load family document. Family '{0}' saved in Revit {1}.", name, minver));
                                    continue;
                                }
                            }
                        }
                    }
                    // famPath stays empty unless the extraction folder exists. File.Exists on an
                    // empty path is false, so instances that still need insertion are then
                    // skipped.
                    var famPath = "";
                    if (!string.IsNullOrWhiteSpace(name) && Directory.Exists(exctactedPath))
                        famPath = Path.Combine(exctactedPath, name);

                    // Nameless files, including those without a file container, are dropped here
                    // after the version check and before any instance work.
                    if (string.IsNullOrWhiteSpace(name))
                        continue;

                    // Coordinate-system files are still processed, but they are neither recorded
                    // in InsertedInfo.Files nor counted as a step, matching the first pass.
                    if (!name.StartsWith("MetricCoordinateSystem", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.InsertedInfo.Files.Add(new MibeRio.LDBIM.Import.XML.InsertedFiles { FileName = missFamily.CopiedCadDocument.EmbeddedFileContainer.FileName, GeometryHash = missFamily.CopiedCadDocument.EmbeddedFileContainer.GeometryHash });
                        steps++;
                        asyncContext.SetStep(steps);
                    }
                    // parameterSetIsType stays true until the first instance of this file gets its
                    // parameters, so onlyOne is true only once per file. localExchangeCreated is
                    // likewise true only for the first family-level parameter application of the
                    // file.
                    var parameterSetIsType = true;
                    var localExchangeCreated = true;
                    // Counts instances newly inserted for this file; it feeds only the summary
                    // log.
                    var placedInstances = 0;
                    foreach (var inst in missFamily.Instances.Items)
                    {
                        asyncContext.ThrowIfCancellationRequested();
                        // The session's own family instance is skipped here and handled after the
                        // loop.
                        if (inst.RevitFamilyInstanceID == this.FamilyInstance.UniqueId)
                            continue;
                        var ok = false;
                        // With no component node the instance has no source left. Its Revit
                        // element, if any, is checked out and possibly deleted, and this branch
                        // always ends with continue.
                        if (inst.EaxCompNode == null)
                        {
                            if (inst.RevitFamilyInstanceID != "-1")
                            {
                                var familyInstanceElement = this.GetFamilyInstanceElement(inst);
                                if (familyInstanceElement != null)
                                {
                                    var uid = familyInstanceElement.UniqueId;
                                    using (var tx = await BimRevitContext.GetTransactionAsync(asyncContext, this.RevitDocument, "familyInstanceDelete"))
                                    {
                                        try
                                        {
                                            var fo = tx.GetFailureHandlingOptions();
                                            fo.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, this.FailureMode));
                                            tx.SetFailureHandlingOptions(fo);
                                            tx.Start();
                                            // CheckOutAsync decides whether this element may go;
                                            // only when it returns true is the element deleted.
                                            var removeTypeIfLast = await ExtensibleStorage.CheckOutAsync(asyncContext, tx, familyInstanceElement);
                                            if (removeTypeIfLast)
                                            {
                                                this.RevitDocument?.Delete(familyInstanceElement.Id);
                                            }
                                        }
                                        finally
                                        {
                                            // Commit sits in finally, so it also runs when the
                                            // check-out throws.
                                            tx.Commit();
                                        }
                                    }
                                    // Re-reading by UniqueId shows whether the element really
                                    // disappeared; only then is the instance marked as having no
                                    // Revit element ("-1").
                                    familyInstanceElement = this.RevitDocument?.GetElement(uid);
                                    if (familyInstanceElement == null)
                                    {
                                        inst.RevitFamilyInstanceID = "-1";
                                    }
                                }
                                else
                                {
                                    // An id that no longer resolves to an element is reset to
                                    // "-1".
                                    inst.RevitFamilyInstanceID = "-1";
                                }
                            }
                            continue;
                        }
                        var rootClass = inst.GetCompRefRootClass();
                        // Family-level parameters are written only when this document is itself a
                        // family document and the component's root class is LDXDocument, compared
                        // case-insensitively.
                        if (!string.IsNullOrWhiteSpace(rootClass) && this.RevitDocument.IsFamilyDocument && (rootClass.ToUpperInvariant() == "LDXDocument".ToUpperInvariant()))
                        {
                            await ApplyParametersToFamilyAsync(asyncContext, this.RevitDocument, missFamily, inst, RevitName, localExchangeCreated);
                            localExchangeCreated = false;
                        }

                        var rootWorld = inst.GetCompRefRootWorldSerializer();
                        // Instances without a Revit element ("-1" or blank) are inserted here,
                        // unless they were flagged as vanished.
                        if (inst.RevitFamilyInstanceID == "-1" || string.IsNullOrWhiteSpace(inst.RevitFamilyInstanceID))
                        {
                            // The flag set further down when an element vanished makes this call
                            // skip reinsertion once and clear the flag, so a later call may insert
                            // the instance again.
                            if ((inst.Status & CADFileInstanceStates.FamilyInstanceNoMoreAvailable) == CADFileInstanceStates.FamilyInstanceNoMoreAvailable)
                            {
                                inst.Status = inst.Status & ~CADFileInstanceStates.FamilyInstanceNoMoreAvailable;
                                continue;
                            }
                            if (!File.Exists(famPath))
                                continue;

                            // The root transform is stored on the instance before insertion. ok is
                            // true only for instances that were inserted successfully during this
                            // call.
                            inst.RootWorld4Revit = rootWorld;
                            ok = await this.DocumentFamilies.TransactionInsertFamilyDefintionAndInstance(asyncContext, missFamily, inst, RevitName, RenamedFamilyNames, RenamedFamilyTypeNames, this.m_Prefix);

                            if (ok)
                            {
                                placedInstances++;
                            }
                        }

                        // Runs for every instance that has a Revit id at this point, whether or
                        // not it was just inserted.
                        if (inst.RevitFamilyInstanceID != "-1" && !string.IsNullOrWhiteSpace(inst.RevitFamilyInstanceID))
                        {
                            var FamilyInstance = this.GetFamilyInstanceElement(inst);
                            if (FamilyInstance != null)
                            {
                                // referredEAFG is the object whose Point and Rotation are compared
                                // with the stored root transform and moved below; when it is null,
                                // no move is attempted.
                                var referredEAFG = Helper.SetReferredEaxCompRoot(this.RevitDocument, inst, FamilyInstance);
                                // Top and base level UniqueIds are recorded on the instance, with
                                // "-1" meaning no level or an id that does not resolve. If the
                                // parameter does not exist, the previously recorded value is kept.
                                var refValLevelLength = FamilyInstance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                                if (refValLevelLength != null)
                                    if (refValLevelLength.AsElementId() != ElementId.InvalidElementId)
                                    {
                                        var tLEl = this.RevitDocument.GetElement(refValLevelLength.AsElementId());
                                        if (tLEl != null)
                                            inst.ReferredRevitTopLevelId = tLEl.UniqueId;
                                        else
                                            inst.ReferredRevitTopLevelId = "-1";
                                    }
                                    else
                                    {
                                        inst.ReferredRevitTopLevelId = "-1";
                                    }

                                var refValBaseLevelLength = FamilyInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                                if (refValBaseLevelLength != null)
                                    if (refValBaseLevelLength.AsElementId() != ElementId.InvalidElementId)
                                    {
                                        var bLEl = this.RevitDocument.GetElement(refValBaseLevelLength.AsElementId());
                                        if (bLEl != null)
                                            inst.ReferredRevitBaseLevelId = bLEl.UniqueId;
                                        else
                                            inst.ReferredRevitBaseLevelId = "-1";
                                    }
                                    else
                                    {
                                        inst.ReferredRevitBaseLevelId = "-1";
                                    }

                                // Level bindings are written back only to columns inserted during
                                // this call, and only for levels that were actually recorded.
                                if ((missFamily.StructuralType == RevitStructuralType.Column) && (ok))
                                {
                                    if ((inst.ReferredRevitTopLevelId != "-1") && (!string.IsNullOrWhiteSpace(inst.ReferredRevitTopLevelId)))
                                    {
                                        this.TransactionSetBuiltInElementIdParameter(asyncContext, FamilyInstance, BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, inst.ReferredRevitTopLevelId);
                                        this.TransactionSetBuiltInDoubleParameter(asyncContext, FamilyInstance, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, inst.ReferredRevitTopLevelIdOffset);
                                    }
                                    if ((inst.ReferredRevitBaseLevelId != "-1") && (!string.IsNullOrWhiteSpace(inst.ReferredRevitBaseLevelId)))
                                    {
                                        this.TransactionSetBuiltInElementIdParameter(asyncContext, FamilyInstance, BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, inst.ReferredRevitBaseLevelId);
                                        this.TransactionSetBuiltInDoubleParameter(asyncContext, FamilyInstance, BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, inst.ReferredRevitBaseLevelIdOffset);
                                    }
                                }

                                bool NeedsUpdate = false;
                                // NeedRotation is the angle of the root's X axis in the XY plane,
                                // in radians: an X axis of (0, 1, 0) gives atan2(1, 0) = π/2.
                                double NeedRotation = 0.0;
                                var matZ = rootWorld?.GetXAxis()!;
                                NeedRotation = Math.Atan2(matZ.Y, matZ.X);

                                // The root origin is stored in millimetres and converted here to a
                                // Revit point.
                                XYZ LP = Helper.GetLocationFromMillimeter(rootWorld!.R0.X, rootWorld.R0.Y, rootWorld.R0.Z);

                                if (referredEAFG != null)
                                {
                                    // A difference beyond IsZeroStatic's tolerance in any
                                    // coordinate, or in the rotation, triggers a move.
                                    if (!HideVec.IsZeroStatic(referredEAFG.Point.X - LP.X)) NeedsUpdate = true;
                                    if (!HideVec.IsZeroStatic(referredEAFG.Point.Y - LP.Y)) NeedsUpdate = true;
                                    if (!HideVec.IsZeroStatic(referredEAFG.Point.Z - LP.Z)) NeedsUpdate = true;
                                    var currentRotation = referredEAFG.Rotation;
                                    if (!HideVec.IsZeroStatic(NeedRotation - currentRotation)) NeedsUpdate = true;
                                }

                                if (NeedsUpdate && referredEAFG != null)
                                {
                                    var errorSwallower = new ErrorSwallower(asyncContext, this.FailureMode);

                                    using (var tx = await BimRevitContext.GetTransactionAsync(asyncContext, this.RevitDocument, "SetLocationPoint"))
                                    {
                                        try
                                        {
                                            await BimRevitContext.SwitchToAsync();
                                            var fo = tx.GetFailureHandlingOptions();
                                            fo.SetFailuresPreprocessor(errorSwallower);
                                            tx.SetFailureHandlingOptions(fo);
                                            tx.Start();
                                            // The point is set first. The element is then rotated
                                            // about a vertical axis through that point, a line
                                            // from the origin to 1 mm above it, by the missing
                                            // angle: a current 0.3 rad and a needed 0.5 rad give a
                                            // rotation of 0.2 rad.
                                            referredEAFG.Point = LP;
                                            var oldP = Helper.GetLocationFromMillimeter(rootWorld.R0.X, rootWorld.R0.Y, rootWorld.R0.Z);
                                            var doubleP = Helper.GetLocationFromMillimeter(rootWorld.R0.X, rootWorld.R0.Y, rootWorld.R0.Z + 1.0);
                                            var axis = NewLineBound(oldP, doubleP);
                                            var currentRotation = referredEAFG.Rotation;
                                            referredEAFG.Rotate(axis, NeedRotation - currentRotation);

                                            tx.Commit();
                                        }
                                        catch
                                        {
                                            // Any failure rolls the move back and is not rethrown;
                                            // the errors collected by the preprocessor are logged
                                            // once the transaction is disposed.
                                            if (tx.Status == TransactionStatus.Started) tx.RollBack();
                                        }
                                    }
                                    errorSwallower.LogTransactionErrors();

                                }

                                // Parameters are applied and the instance is recorded only for
                                // instances inserted in this call; existing ones were only
                                // realigned above.
                                if ((FamilyInstance is Autodesk.Revit.DB.FamilyInstance placedInstance) && ok)
                                {
                                    await ApplyParametersAsync(asyncContext, FamilyInstance, missFamily, inst, RevitName, onlyOne: parameterSetIsType);
                                    // Position records the converted root origin, not a location
                                    // read back from the element.
                                    this.InsertedInfo.Familys.Add(new MibeRio.LDBIM.Import.XML.InsertedFamily
                                    {
                                        Id = FamilyInstance.UniqueId.ToString(),
                                        Position = new EaoXYZ(LP),
                                        GeometryHash = missFamily.CopiedCadDocument.EmbeddedFileContainer.GeometryHash,
                                        FileName = missFamily.CopiedCadDocument.EmbeddedFileContainer.FileName,
                                        TreeName = inst.GetTreeName()
                                    });
                                    parameterSetIsType = false;
                                    // Every instance parameter, and then every parameter of the
                                    // instance's type, is handed to ProcessRvParameter for this
                                    // component.
                                    foreach (Parameter p in FamilyInstance.Parameters)
                                    {
                                        if (inst.EaxCompNode != null)
                                            await this.DocumentParameters.ProcessRvParameter(asyncContext, p, inst);
                                    }
                                    foreach (Parameter p in placedInstance.Symbol.Parameters)
                                    {
                                        if (inst.EaxCompNode != null)
                                            await this.DocumentParameters.ProcessRvParameter(asyncContext, p, inst);
                                    }

                                }
                            }
                            else
                            {
                                // The element is gone. The instance is flagged so that the next
                                // call skips reinsertion once, and its id is cleared.
                                inst.Status = inst.Status | CADFileInstanceStates.FamilyInstanceNoMoreAvailable;
                                inst.RevitFamilyInstanceID = "-1";
                                continue;
                            }
                        }
                        // Runs once for each instance that gets this far; instances skipped by
                        // continue never reach it.
                        this.MaybeRedraw();
                    }

                    // Only files with more than one newly inserted instance get this summary line.
                    if (!string.IsNullOrEmpty(name) && placedInstances > 1)
                    {
                        asyncContext.LogInformation("        " + TR.Format("{1} Instances of family {0} successfully loaded.", name, placedInstances));
                    }

                    // Instances with no component reference and no Revit element are dropped. They
                    // are collected first so that the collection is not changed while it is being
                    // enumerated.
                    var instancesToRemove = new List<CADInsertedFileInstance>();
                    foreach (var i in missFamily.Instances.Items)
                    {
                        if (i.EaxCompRef.Equals(Guid.Empty) && i.RevitFamilyInstanceID == "-1")
                        {
                            instancesToRemove.Add(i);
                        }
                    }
                    foreach (var i in instancesToRemove)
                    {
                        missFamily.Instances.Remove(i);
                    }

                    this.RemoveRevitFile(asyncContext, missFamily);
                    // Family-level parameters are processed against the first remaining instance,
                    // and only when the extracted family file exists and the family element is
                    // found.
                    if (File.Exists(famPath))
                    {
                        var fam = this.GetFamilyElement(missFamily) as Family;
                        if ((fam != null) && (missFamily?.Instances?.Items?.Count > 0))
                        {
                            foreach (Parameter p in fam.Parameters)
                            {
                                if (missFamily.Instances.Items[0].EaxCompNode != null)
                                    await this.DocumentParameters.ProcessRvParameter(asyncContext, p, missFamily.Instances.Items[0]);
                            }
                        }
                    }
                }
            }

            // Second phase. It looks for the file and instance behind the session's own
            // FamilyInstance when that instance has no component node (repSymbol, removeInstance),
            // and for a replacement instance (cachedFamilyInstance, cachedSymbol).
            CADInsertedFile repSymbol = null;
            CADInsertedFileInstance removeInstance = null;
            CADInsertedFile cachedSymbol = null;
            // Kept because this.FamilyInstance is reassigned below while the old element still has
            // to be checked out and deleted.
            var oldFamilyInstance = this.FamilyInstance;
            FamilyInstance cachedFamilyInstance = null;
            foreach (var cadFile in cadFiles)
            {
                foreach (var inst in cadFile.Instances.Items)
                {
                    if (!(this.GetFamilyInstanceElement(inst) is FamilyInstance familyInstanceElement))
                        continue;
                    if (this.FamilyInstance.UniqueId == familyInstanceElement.UniqueId)
                    {
                        if (inst.EaxCompNode == null)
                        {
                            repSymbol = cadFile;
                            removeInstance = inst;
                        }
                    }
                    else
                    {
                        var ldxTypeName = Helper.LookupMibeRioLDXTypeParameterName(familyInstanceElement, "");
                        // A replacement is either the first instance whose LDX type name contains
                        // "ldxproject" or any coordinate-system family instance; a
                        // coordinate-system match overrides an earlier pick.
                        if ((!string.IsNullOrWhiteSpace(ldxTypeName) && ldxTypeName.ToLowerInvariant().Contains("ldxproject") && cachedFamilyInstance == null)
                            || familyInstanceElement.Symbol.FamilyName.StartsWith("MetricCoordinateSystem", true, CultureInfo.InvariantCulture))
                        {
                            cachedFamilyInstance = familyInstanceElement;
                            cachedSymbol = cadFile;
                        }
                        // Both loops stop as soon as a replacement and the session's own entry
                        // have both been found.
                        if (cachedFamilyInstance != null && repSymbol != null)
                            break;
                    }
                }
                if (cachedFamilyInstance != null && repSymbol != null)
                    break;
            }

            // Gathered before any replacement, so that the baking below uses these values.
            string GeoRegion = await this.GetGeoRegionAsync(asyncContext);
            string LDBIMFileName = this.LocalLDBIMFileName;
            // TopLevelFloor holds the base floor's level and BaseLevelFloor holds the top floor's
            // level; they are used under these names below.
            var TopLevelFloor = this.BIMFloors?.BaseFloor?.RevitLevel;
            var BaseLevelFloor = this.BIMFloors?.TopFloor?.RevitLevel;

            // Replacement happens only when the session's own instance has lost its component node
            // and a replacement exists.
            if ((cachedFamilyInstance != null) && (removeInstance != null))
            {
                var errorSwallower = new ErrorSwallower(asyncContext, this.FailureMode);
                using (var tx = await BimRevitContext.GetTransactionAsync(asyncContext, this.RevitDocument, "familyExchangeParameter"))
                {
                    try
                    {
                        var fo = tx.GetFailureHandlingOptions();
                        fo.SetFailuresPreprocessor(errorSwallower);
                        tx.SetFailureHandlingOptions(fo);
                        tx.Start();
                        var removeTypeIfLast = await ExtensibleStorage.CheckOutAsync(asyncContext, tx, this.FamilyInstance);
                        // The replacement's levels are set and the transaction committed only when
                        // the session's instance may be checked out. Cancellation stays disabled
                        // from here until the finally block.
                        if (removeTypeIfLast)
                        {
                            asyncContext.CanCancel = false;
                            if (TopLevelFloor != null)
                            {
                                // The base-level parameter is preferred; an instance without it
                                // gets the plain level parameter instead.
                                var levelParam = cachedFamilyInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                                if (levelParam != null)
                                    levelParam.Set(TopLevelFloor.Id);
                                else
                                {
                                    levelParam = cachedFamilyInstance.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
                                    if (levelParam != null)
                                        levelParam.Set(TopLevelFloor.Id);
                                }
                            }

                            if (BaseLevelFloor != null)
                            {
                                var levelParam = cachedFamilyInstance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                                if (levelParam != null)
                                    levelParam.Set(BaseLevelFloor.Id);
                            }

                            tx.Commit();
                        }
                    }
                    catch
                    {
                        // Failures roll back and are swallowed; either way the errors are logged
                        // and cancellation is enabled again.
                        if (tx.Status == TransactionStatus.Started) tx.RollBack();
                    }
                    finally
                    {
                        errorSwallower.LogTransactionErrors();
                        asyncContext.CanCancel = true;
                    }
                }

                // The task serializer and the session are both switched to the replacement before
                // the old element is removed.
                TaskSerializer.ReplaceFamily(this.FamilyInstance, cachedFamilyInstance);
                this.FamilyInstance = cachedFamilyInstance;
                var FamilyInstanceElement = this.GetFamilyInstanceElement(removeInstance);
                if (FamilyInstanceElement != null)
                {
                    var uid = FamilyInstanceElement?.UniqueId;
                    using (var tx = await BimRevitContext.GetTransactionAsync(asyncContext, this.RevitDocument, "familyInstanceDelete"))
                    {
                        try
                        {
                            var fo = tx.GetFailureHandlingOptions();
                            fo.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, this.FailureMode));
                            tx.SetFailureHandlingOptions(fo);
                            tx.Start();
                            // The check-out and delete target the old session instance kept in
                            // oldFamilyInstance. The entry is dropped from repSymbol only once its
                            // element no longer resolves.
                            var removeTypeIfLast = await ExtensibleStorage.CheckOutAsync(asyncContext, tx, oldFamilyInstance);
                            if (removeTypeIfLast)
                            {
                                this.RevitDocument?.Delete(oldFamilyInstance.Id);
                            }
                        }
                        finally
                        {
                            tx.Commit();
                        }
                    }
                    FamilyInstanceElement = this.RevitDocument?.GetElement(uid);
                    if (FamilyInstanceElement == null)
                    {
                        repSymbol?.Instances?.Remove(removeInstance);
                    }
                }
                else
                {
                    // With no element left, the stale entry is removed directly.
                    repSymbol?.Instances?.Remove(removeInstance);
                }
                this.RemoveRevitFile(asyncContext, repSymbol);

                // EditFamily opens the replacement's family document, so that the local file name
                // can be looked up through its FamilyManager.
                FamilyManager familyManager = this.RevitDocument.EditFamily(this.FamilyInstance.Symbol.Family).FamilyManager;

                // Baking runs if any of the geo region, the web service URI or the local LDBIM
                // file name is missing on the instance.
                if (string.IsNullOrEmpty(Helper.LookupGeoRegion(this.FamilyInstance, null))
                    || string.IsNullOrEmpty(Helper.LookupWebServiceURI(this.FamilyInstance, null))
                    || string.IsNullOrEmpty(Helper.LookupLocalLDBIMFileFullName(this.FamilyInstance, familyManager, null))
                    )
                {
                    var bakedFamily = await this.BakeInEssentialParametersAsync(asyncContext, this.FamilyInstance.Symbol.Family, GeoRegion, LDBIMFileName, RevitName);

                    // The baked family and its UniqueId (null if baking returned null) are stored
                    // on the replacement's file entry. cachedSymbol is non-null here because it is
                    // set together with cachedFamilyInstance.
                    cachedSymbol.Family = bakedFamily;
                    cachedSymbol.RevitFamilyID = bakedFamily?.UniqueId;
                    // The geo region code and the local file name are then written as instance
                    // parameters.
                    List<CADInsertedFileParameter> ls = [];
                    CADInsertedFileParameter tempResolver1FileParameter2 = new()
                    {
                        ParameterType = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                        ParameterName = Helper.GeoRegionCodeParameterName,
                        ParameterValueText = GeoRegion,
                        IsTypeParameter = false,
                        ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                    };
                    ls.Add(tempResolver1FileParameter2);
                    CADInsertedFileParameter tempResolver1FileParameter3 = new()
                    {
                        ParameterType = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                        ParameterName = Helper.LocalLDBIMFileFullNameParameterName,
                        ParameterValueText = LDBIMFileName,
                        IsTypeParameter = false,
                        ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                    };
                    ls.Add(tempResolver1FileParameter3);
                    await this.DocumentParameters.ApplyToFamilyInstanceAsync(asyncContext, this.FamilyInstance, ls);
                }
            }
            else
            {
                // Without a replacement, baking runs only when the caller reports that the element
                // does not already exist, and it uses the same missing-value test.
                if (!exists)
                {
                    FamilyManager familyManager = this.RevitDocument.EditFamily(this.FamilyInstance.Symbol.Family).FamilyManager;

                    if (string.IsNullOrEmpty(Helper.LookupGeoRegion(this.FamilyInstance, null))
                        || string.IsNullOrEmpty(Helper.LookupWebServiceURI(this.FamilyInstance, null))
                        || string.IsNullOrEmpty(Helper.LookupLocalLDBIMFileFullName(this.FamilyInstance, familyManager, null))
                        )
                    {
                        await this.BakeInEssentialParametersAsync(asyncContext, this.FamilyInstance.Symbol.Family, GeoRegion, LDBIMFileName, RevitName);
                        List<CADInsertedFileParameter> ls = [];
                        CADInsertedFileParameter tempResolver1FileParameter = new()
                        {
                            ParameterType = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                            ParameterName = Helper.GeoRegionCodeParameterName,
                            ParameterValueText = GeoRegion,
                            IsTypeParameter = false,
                            ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                        };
                        ls.Add(tempResolver1FileParameter);
                        // Here a null file name is written as an empty string.
                        CADInsertedFileParameter tempResolver1FileParameter1 = new()
                        {
                            ParameterType = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                            ParameterName = Helper.LocalLDBIMFileFullNameParameterName,
                            ParameterValueText = LDBIMFileName ?? string.Empty,
                            IsTypeParameter = false,
                            ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                        };
                        ls.Add(tempResolver1FileParameter1);
                        await this.DocumentParameters.ApplyToFamilyInstanceAsync(asyncContext, this.FamilyInstance, ls);
                    }
                }
            }
            // Files left with no instances and no Revit family ("-1") are removed from the
            // session's file list; they are collected first so the list is not changed while it is
            // enumerated.
            var removeCads = new List<CADInsertedFile>();
            foreach (var i in cadFiles)
            {
                if ((i.Instances.Items.Count == 0) && (i.RevitFamilyID == "-1"))
                {
                    removeCads.Add(i);

                }
            }

            foreach (var i in removeCads)
            {
                this.BimInformation.CADInsertedFiles.Remove(i);
            }

            // Unless delete is set, the session's own instance gets its level bindings and
            // parameters applied again; by now FamilyInstance may be the replacement.
            if (!delete)
            {
                foreach (var missFamily in cadFiles)
                {
                    // typeElement is never changed, so onlyOne is always true in this pass.
                    var typeElement = true;
                    foreach (var inst in missFamily.Instances.Items)
                    {
                        if ((this.GetFamilyInstanceElement(inst) is FamilyInstance familyInstanceElement))
                        {
                            if (this.FamilyInstance.UniqueId == familyInstanceElement.UniqueId)
                            {
                                // set Base and Top level bindings...
                                if (missFamily.StructuralType == RevitStructuralType.Column)
                                {
                                    // Columns bind top and base levels together with their
                                    // offsets. When no base level is recorded, the plain level
                                    // parameter is set to TopLevelFloor instead.
                                    if ((inst.ReferredRevitTopLevelId != "-1") && (!string.IsNullOrWhiteSpace(inst.ReferredRevitTopLevelId)))
                                    {
                                        this.TransactionSetBuiltInElementIdParameter(asyncContext, familyInstanceElement, BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, inst.ReferredRevitTopLevelId);
                                        this.TransactionSetBuiltInDoubleParameter(asyncContext, familyInstanceElement, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, inst.ReferredRevitTopLevelIdOffset);
                                    }
                                    if ((inst.ReferredRevitBaseLevelId != "-1") && (!string.IsNullOrWhiteSpace(inst.ReferredRevitBaseLevelId)))
                                    {
                                        this.TransactionSetBuiltInElementIdParameter(asyncContext, familyInstanceElement, BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, inst.ReferredRevitBaseLevelId);
                                        this.TransactionSetBuiltInDoubleParameter(asyncContext, familyInstanceElement, BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, inst.ReferredRevitBaseLevelIdOffset);
                                    }
                                    else
                                    {
                                        if (TopLevelFloor != null)
                                            this.TransactionSetBuiltInElementIdParameter(
                                                asyncContext
                                                , familyInstanceElement
                                                , BuiltInParameter.FAMILY_LEVEL_PARAM
                                                , TopLevelFloor.UniqueId);
                                    }
                                }
                                else
                                {
                                    // Other families bind the plain level and the free-host offset
                                    // to the recorded base level, or otherwise to TopLevelFloor
                                    // with the recorded base offset.
                                    if ((inst.ReferredRevitBaseLevelId != "-1") && (!string.IsNullOrWhiteSpace(inst.ReferredRevitBaseLevelId)))
                                    {
                                        this.TransactionSetBuiltInElementIdParameter(asyncContext, familyInstanceElement, BuiltInParameter.FAMILY_LEVEL_PARAM, inst.ReferredRevitBaseLevelId);
                                        this.TransactionSetBuiltInDoubleParameter(asyncContext, familyInstanceElement, BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, inst.ReferredRevitBaseLevelIdOffset);
                                    }
                                    else
                                    {
                                        if (TopLevelFloor != null)
                                        {
                                            this.TransactionSetBuiltInElementIdParameter(
                                                asyncContext
                                                , familyInstanceElement
                                                , BuiltInParameter.FAMILY_LEVEL_PARAM
                                                , TopLevelFloor.UniqueId
                                            );
                                            this.TransactionSetBuiltInDoubleParameter(asyncContext, familyInstanceElement, BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, inst.ReferredRevitBaseLevelIdOffset);
                                        }
                                    }
                                }

                                await this.ApplyParametersAsync(asyncContext, familyInstanceElement, missFamily, inst, RevitName, onlyOne: typeElement);
                                // Only the first matching instance in each file is handled.
                                break;
                            }
                        }
                    }
                }
            }

            Result.Success = true;
        }
        catch (TaskCanceledException)
        {
            // TaskCanceledException derives from OperationCanceledException and must be caught
            // first; both mark the result as canceled.
            Result.Canceled = true;
        }
        catch (OperationCanceledException)
        {
            Result.Canceled = true;
        }
        catch (Exception)
        {
        }
        // Every other exception is swallowed by the empty catch above, so callers see Success
        // still false.
        return Result;
    }
}
