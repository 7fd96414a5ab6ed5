/*
 * Brings the Revit document in line with the CAD files listed in the current import data. Family
 * ids stored in the import data are first checked against the document and reset to "-1" when they
 * no longer resolve to a Family. The current import is then turned into an InsertInfo and compared
 * with the InsertInfo saved in extensible storage of the session's FamilyInstance. The resulting
 * actions run in a fixed order: delete families, delete files, reload files, re-apply parameters
 * to kept instances, then insert new definitions and instances. The new InsertInfo then replaces
 * the saved one in SavedLdBim and in storage, so the next run compares against it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using MibeRio.LDBIM.Import;
using MibeRio.LDBIM.Import.Common;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.Common.XML;
using MibeRio.LDBIM.Import.XML;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;


namespace MibeRio.LDBIM.Import
{
  public partial class LDBIMImportSession : OfflineSession
  {
    /// <summary>
    /// Applies parameters of a CAD file and one of its instances to the family that owns
    /// revitDocument; nothing happens unless that document has an owner family with a document.
    /// When onlyOne is set, the file's type parameters are first sorted by InitializeParameters
    /// into shared, family and family-instance lists and applied in that order. The instance
    /// parameters are then sorted into the same three lists, and each list that is not null is
    /// applied in the same shared, family, instance order. Lists that InitializeParameters leaves
    /// null are skipped.
    /// </summary>
    internal async Task ApplyParametersToFamilyAsync(AsyncContext asyncContext, Document revitDocument, CADInsertedFile cadInsertedFile, CADInsertedFileInstance insertedFileInstance, string defaultFamilyTypeName, bool onlyOne)
    {
      var family = revitDocument?.OwnerFamily;
      if (family?.Document != null)
      {
        List<CADInsertedFileParameter> familyParameters = null;
        List<CADInsertedFileParameter> familyInstanceParameters = null;
        List<CADInsertedFileParameter> sharedParameters = null;

        if (onlyOne)
        {
          if (cadInsertedFile.TypeParameters != null)
          {
            foreach (var parameter in cadInsertedFile.TypeParameters)
            {
              InitializeParameters(parameter, ref sharedParameters, ref familyParameters, ref familyInstanceParameters);
            }
          }

          ParameterSetterShared parameterSetterShared = new ParameterSetterShared(revitDocument, FailureMode);
          if (sharedParameters != null)
          {
            await parameterSetterShared.ApplyAsyncToFamily(asyncContext, revitDocument, family, sharedParameters, defaultFamilyTypeName);
          }

          if (familyParameters != null)
          {
            await DocumentParameters.ApplyToFamilyAsync(asyncContext, revitDocument, family, familyParameters, defaultFamilyTypeName);
          }

          if (familyInstanceParameters != null)
          {
            await DocumentParameters.ApplyToFamilyAsync(asyncContext, revitDocument, family, familyInstanceParameters, defaultFamilyTypeName);
          }
        }

        if (insertedFileInstance.InstanceParameters != null)
        {
          foreach (var parameter in insertedFileInstance.InstanceParameters)
          {
            InitializeParameters(parameter, ref sharedParameters, ref familyParameters, ref familyInstanceParameters);
          }
        }

        if (sharedParameters != null)
        {
          ParameterSetterShared parameterSetterShared = new ParameterSetterShared(revitDocument, FailureMode);
          await parameterSetterShared.ApplyAsyncToFamily(asyncContext, revitDocument, family, sharedParameters, defaultFamilyTypeName);
        }

        if (familyParameters != null)
        {
          await DocumentParameters.ApplyToFamilyAsync(asyncContext, revitDocument, family, familyParameters, defaultFamilyTypeName);
        }

        if (familyInstanceParameters != null)
        {
          await DocumentParameters.ApplyToFamilyAsync(asyncContext, revitDocument, family, familyInstanceParameters, defaultFamilyTypeName);
        }
      }
    }

    /// <summary>
    /// Clears stale links before the comparison. The RevitFamilyID of each CAD file that is not
    /// "-1" is looked up in the document. If the element found is a Family, the entry is left as it
    /// is; otherwise the file id and every instance id are reset to "-1". The result comes from
    /// HandleLDBIMFile.
    /// </summary>
    private async Task<Result> SynchronizeCadFiles(AsyncContext asyncContext, bool exists, bool delete = false)
    {
      asyncContext.LogInformation(TR.Get("Synchronize Cad Files"));

      var cadInsertedFiles = BimInformation?.CADInsertedFiles?.Items ?? new List<CADInsertedFile>();
      foreach (var managedCADFile in cadInsertedFiles)
      {
        Family family;
        if (managedCADFile.RevitFamilyID != "-1")
        {
          Element revitElement;
          // A value such as "123456" is treated as an element id number; any other text goes
          // through the string overload of GetElement.
          if (long.TryParse(managedCADFile.RevitFamilyID, out var revitFamilyID))
          {
            ElementId elementId = new ElementId(revitFamilyID);
            revitElement = RevitDocument.GetElement(elementId);
          }
          else
            revitElement = RevitDocument.GetElement(managedCADFile.RevitFamilyID);

          family = revitElement as Autodesk.Revit.DB.Family;
          if (family != null)
          {
            continue;
          }

          // The element is missing or is not a Family, so the file and all its instances are
          // marked as not placed.
          managedCADFile.RevitFamilyID = "-1";
          foreach (var managedCADFileInstance in managedCADFile.Instances.Items)
          {
            managedCADFileInstance.RevitFamilyInstanceID = "-1";
          }
        }
      }

      return await HandleLDBIMFile(asyncContext);
    }

    /// <summary>
    /// The InsertInfo last read from or written to extensible storage; HandleLDBIMFile compares the
    /// current import against it.
    /// </summary>
    public InsertInfo SavedLdBim { get; set; }

    /// <summary>
    /// Loads SavedLdBim from the session's FamilyInstance only while IsValid holds; otherwise the
    /// current SavedLdBim is returned unchanged.
    /// </summary>
    private async Task<InsertInfo> ReadSavedLdBim(AsyncContext asyncContext)
    {
      string json = string.Empty;
      if (IsValid)
      {
        SavedLdBim = await ReadSavedLdBim(asyncContext, FamilyInstance);
      }
      return SavedLdBim;
    }

    /// <summary>
    /// Reads the JSON text stored under the "EaxInsertedFiles" key of the given instance, using the
    /// same pair of schema GUIDs that HandleLDBIMFile writes with, and parses it through
    /// InsertInfo.FromJSon.
    /// </summary>
    public static async Task<InsertInfo> ReadSavedLdBim(AsyncContext asyncContext, FamilyInstance familyInstance)
    {
      string json = string.Empty;
      json = await ExtensibleStorage.ReadFromExtensibleStorageAsync(asyncContext, familyInstance, "EaxInsertedFiles", new ExtensibleStorage.StorageGuids { m_v18 = new Guid("{37603F2E-26B5-4768-9FE9-33D29CC7460D}"), m_v20 = new Guid("{09975F1D-98A3-4573-B8F0-B352EFB6051F}")});
      var savedLdBim = InsertInfo.FromJSon(json);      
      return savedLdBim;
    }

    /// <summary>
    /// Builds an InsertInfo from the current import data, compares it with SavedLdBim, carries out
    /// the resulting actions and stores the new InsertInfo. The Result starts with Success false
    /// and is set to true only after the whole run, including the storage write, completes without
    /// throwing.
    /// </summary>
    private async Task<Result> HandleLDBIMFile(AsyncContext asyncContext)
    {
      // The Revit API calls below run in the Revit context, so the switch has to happen first.
      await BimRevitContext.SwitchToAsync();

      var taskResult = new Result(false, false);
      InsertInfo parsedLdBim = new InsertInfo();
      parsedLdBim.BaseLevelID = BIMFloors.BaseFloor.RevitLevelID;
      // The base offset is the Z coordinate of the root local origin of the exchanged document.
      parsedLdBim.BaseOffset = BimInformation.BimExchangeInfo.EaxDocument.LDBimComps.RootLocal.R0.Z;
      // Builds one entry per CAD file. A blank GeometryHash is replaced by a fresh random GUID,
      // which differs on every run. Files without a file name are dropped.
      parsedLdBim.Files = (BimInformation.CADInsertedFiles?.Items ?? new List<CADInsertedFile>()).Select(i => new MibeRio.LDBIM.Import.XML.InsertedFiles
      {
        FileName = i.CopiedCadDocument.EmbeddedFileContainer.FileName,
        GeometryHash = string.IsNullOrWhiteSpace(i.CopiedCadDocument.EmbeddedFileContainer.GeometryHash) ? Guid.NewGuid().ToString() : i.CopiedCadDocument.EmbeddedFileContainer.GeometryHash,
        Original = i
      }).Where(f => !string.IsNullOrWhiteSpace(f.FileName)).ToList();

      // Builds one entry per instance of every file, flattened into a single list. The Id stays
      // null here, and each entry keeps references to both its instance and its file for the later
      // actions. Entries whose file has no file name are dropped, as in the file list.
      parsedLdBim.Familys = (BimInformation.CADInsertedFiles?.Items ?? new List<CADInsertedFile>()).Select(i => i.Instances.Items.Select(inst => new MibeRio.LDBIM.Import.XML.InsertedFamily
      {
        Id = null,
        Position = inst.GetRelativeXYZ(),
        // use the GeometryHash of the document the instance belongs to
        GeometryHash = string.IsNullOrWhiteSpace(i.CopiedCadDocument.EmbeddedFileContainer.GeometryHash) ? Guid.NewGuid().ToString() : i.CopiedCadDocument.EmbeddedFileContainer.GeometryHash,
        FileName = i.CopiedCadDocument.EmbeddedFileContainer.FileName,
        TreeName = GetInstanceIdentifier(inst),
        Type = "参照配置",
        Original = inst,
        File = i
      })).SelectMany(x => x).Where(f => !string.IsNullOrWhiteSpace(f.FileName)).ToList();

      // CalculateActions compares the saved and current InsertInfo and yields the Delete, Insert,
      // Reload and Check groups used below.
      var actions = InsertInfo.CalculateActions(SavedLdBim, parsedLdBim);

      // Progress counts deleted files, inserted files, deleted families and checked families; for
      // example 2 + 1 + 3 + 4 gives 10 steps. Reloads and inserted instances add no step, and
      // Math.Max keeps at least one step when every list is empty.
      asyncContext.SetSteps(Math.Max(1, actions.Delete.Files.Count + actions.Insert.Files.Count + actions.Delete.Familys.Count + actions.Check.Familys.Count));
      asyncContext.ResetStep();

      // The type name falls back to "New Type1". A name like "Door.rfa" becomes "Door", and
      // Path.GetFileNameWithoutExtension also drops any folder part.
      string defaultFamilyTypeName = string.IsNullOrWhiteSpace(FamilyFileName) ? "New Type1" : FamilyFileName;
      if (defaultFamilyTypeName.Contains("."))
      {
        defaultFamilyTypeName = Path.GetFileNameWithoutExtension(defaultFamilyTypeName);
      }

      // Deletions run first, then reloads, parameter checks for kept instances and finally
      // inserts.
      await HandleDeleteFamilys(asyncContext, actions);
      await HandleDeleteFiles(asyncContext, actions);
      await HandleReloadFile(asyncContext, actions);
      await HandleCheckFamilys(asyncContext, actions, defaultFamilyTypeName);
      await HandleInsertActions(asyncContext, actions, defaultFamilyTypeName);
      // Moves progress to its end, because reloads and inserted instances never advance it.
      asyncContext.SetStep(asyncContext.Steps);

      // write up to date ldbim document to ExtensibleStorage of FamilyInstance element
      SavedLdBim = parsedLdBim;
      // Uses the same key and GUID pair as ReadSavedLdBim, so the next run reads this JSON back as
      // its baseline.
      await ExtensibleStorage.WriteToExtensibleStorageAsync(asyncContext, FamilyInstance, "EaxInsertedFiles", "EaxInsertedFiles", new ExtensibleStorage.StorageGuids { m_v18 = new Guid("{37603F2E-26B5-4768-9FE9-33D29CC7460D}"), m_v20 = new Guid("{09975F1D-98A3-4573-B8F0-B352EFB6051F}") }, parsedLdBim.ToJSON());

      taskResult.Success = true;
      return taskResult;
    }

    /// <summary>
    /// Picks a name for an instance: the component's ObjectGUID when it is not empty, else its tree
    /// name, else a new random GUID, which differs on every call.
    /// </summary>
    private static string GetInstanceIdentifier(CADInsertedFileInstance inst)
    {
      if (inst.EaxCompNode.ObjectGUID != System.Guid.Empty)
        return inst.EaxCompNode.ObjectGUID.ToString();

      var instName = inst.GetTreeName();
      if (!string.IsNullOrEmpty(instName))
        return instName;

      return System.Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Loads the DWG again for each file to reload, then loads it into the project under the
    /// family's name with overwrite options.
    /// </summary>
    private async Task HandleReloadFile(AsyncContext asyncContext, InsertInfoAction actions)
    {
      if (actions.Reload.Files.Count > 0)
      {
        FamilyLoadOptions flo = new FamilyLoadOptions();
        flo.Overwrite = true;
        foreach (var re in actions.Reload.Files)
        {
          // Builds a family document from the DWG of the file; when the result is null, nothing is
          // inserted below.
          var docRft = await DocumentFamilies.LoadDwgToRevit(asyncContext, re.Original.CadFullFilename, re.Original.CopiedCadDocument.EmbeddedFileContainer.RevitFamilyMinimumVersion, re.Original.CopiedCadDocument.SavedRevitVersion, re.Original.CopiedCadDocument.EmbeddedFileContainer.RevitFamilyTemplateName, m_Prefix, re.Original?.CopiedCadDocument?.EmbeddedFileContainer?.RevitTargetName, re.Original?.CopiedCadDocument?.EmbeddedFileContainer?.FileName);
          // The stored id is parsed as an element id number when possible; otherwise it is used as
          // a unique id string.
          var elem = long.TryParse(re.Id, out var reId) ? RevitDocument.GetElement(new ElementId(reId)) : RevitDocument.GetElement(re.Id);
          var fam = elem as Autodesk.Revit.DB.Family;
          // Opens the family for editing; that document is closed without saving after the
          // transaction.
          var doc = RevitDocument.EditFamily(fam);

          ErrorSwallower errorSwallower = new ErrorSwallower(asyncContext, FailureMode);
          using (RevitTransactionWrapper synchronizeLoadFamilyTransaction = await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument, "SynchronizeReloadFiles"))
          {
            try
            {
              synchronizeLoadFamilyTransaction.Start();
              var elemFailOpt = synchronizeLoadFamilyTransaction.GetFailureHandlingOptions();
              elemFailOpt.SetFailuresPreprocessor(errorSwallower);
              synchronizeLoadFamilyTransaction.SetFailureHandlingOptions(elemFailOpt);
              synchronizeLoadFamilyTransaction.Commit();
            }
            catch (Exception exc)
            {
              if (synchronizeLoadFamilyTransaction.Status == TransactionStatus.Started) synchronizeLoadFamilyTransaction.RollBack();
              asyncContext.LogCritical(TR.Format("Exception during Synchronize Load Family: {0}", exc.Message));
            }
          }
          doc.Close(false);
          if (docRft != null) await InsertFamilyAsync(asyncContext, docRft, fam.Name);
          MaybeRedraw();
        }
      }
    }
    /// <summary>
    /// Deletes every file listed for deletion inside one transaction whose failures go through an
    /// ErrorSwallower. An entry with a blank id, or whose element is missing or no longer valid, is
    /// skipped; a failed delete is logged as a warning and the loop moves on. Any other exception
    /// rolls the whole transaction back, so none of the deletions remain, and it is logged as
    /// critical.
    /// </summary>
    private async Task HandleDeleteFiles(AsyncContext asyncContext, InsertInfoAction actions)
    {
      if (actions.Delete.Files.Count > 0)
      {
        ErrorSwallower errorSwallower = new ErrorSwallower(asyncContext, FailureMode);
        using (RevitTransactionWrapper synchronizeLoadFamilyTransaction = await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument, "SynchronizeDeleteFiles"))
        {
          try
          {
            synchronizeLoadFamilyTransaction.Start();
            var elemFailOpt = synchronizeLoadFamilyTransaction.GetFailureHandlingOptions();
            elemFailOpt.SetFailuresPreprocessor(errorSwallower);
            synchronizeLoadFamilyTransaction.SetFailureHandlingOptions(elemFailOpt);

            foreach (var del in actions.Delete.Files)
            {
              // The step advances before the skip checks, so each listed file moves progress by
              // one whether or not it is deleted.
              asyncContext.IncStep();
              asyncContext.LogInformation(string.Format(TR.Get("    Deleting File {0}. ({1}/{2})"), Path.GetFileNameWithoutExtension(del.FileName), asyncContext.CurrentStep, asyncContext.Steps));
              try
              {
                if (string.IsNullOrWhiteSpace(del.Id))
                {
                  continue;
                }

                // Here the id is always resolved through the string overload of GetElement, unlike
                // the numeric parse used when reloading.
                var elem = RevitDocument.GetElement(del.Id);
                if (elem == null || !elem.IsValidObject)
                {
                  continue;
                }

                RevitDocument.Delete(elem.Id);
              }
              catch (Exception exDel)
              {
                asyncContext.LogWarning(TR.Format("Could not delete file '{0}': {1}", del.FileName, exDel.Message));
              }
            }
            synchronizeLoadFamilyTransaction.Commit();
          }
          catch (Exception exc)
          {
            if (synchronizeLoadFamilyTransaction.Status == TransactionStatus.Started) synchronizeLoadFamilyTransaction.RollBack();
            asyncContext.LogCritical(TR.Format("Exception during Synchronize Load Family: {0}", exc.Message));
          }
        }
      }
    }

    /// <summary>
    /// Deletes the family entries listed for deletion in one transaction. Entries are grouped by
    /// file name without extension, so each file gets one log line with its count, for example
    /// "Deleting 3 Familys of Wall." Skipping, warnings and rollback behave as in
    /// HandleDeleteFiles.
    /// </summary>
    private async Task HandleDeleteFamilys(AsyncContext asyncContext, InsertInfoAction actions)
    {
      if (actions.Delete.Familys.Count > 0)
      {
        ErrorSwallower errorSwallower = new ErrorSwallower(asyncContext, FailureMode);
        using (RevitTransactionWrapper synchronizeLoadFamilyTransaction = await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument, "SynchronizeDeleteFamily"))
        {
          try
          {
            synchronizeLoadFamilyTransaction.Start();
            var elemFailOpt = synchronizeLoadFamilyTransaction.GetFailureHandlingOptions();
            elemFailOpt.SetFailuresPreprocessor(errorSwallower);
            synchronizeLoadFamilyTransaction.SetFailureHandlingOptions(elemFailOpt);

            foreach (var grp in actions.Delete.Familys.GroupBy(f => Path.GetFileNameWithoutExtension(f.FileName)))
            {
              asyncContext.LogInformation(string.Format(TR.Get("    Deleting {1} {2} of {0}."), grp.Key, grp.Count(), grp.Count() > 1 ? "Familys" : "Family"));
              foreach (var del in grp)
              {
                // Each entry advances progress by one, even when it is skipped or its delete
                // fails.
                asyncContext.IncStep();

                try
                {
                  if (string.IsNullOrWhiteSpace(del.Id))
                  {
                    continue;
                  }

                  var elem = RevitDocument.GetElement(del.Id);
                  if (elem == null || !elem.IsValidObject)
                  {
                    continue;
                  }

                  RevitDocument.Delete(elem.Id);
                }
                catch (Exception exDel)
                {
                  asyncContext.LogWarning(TR.Format("Could not delete family instance '{0}': {1}", del.Id, exDel.Message));
                }
              }
            }
            synchronizeLoadFamilyTransaction.Commit();
          }
          catch (Exception exc)
          {
            if (synchronizeLoadFamilyTransaction.Status == TransactionStatus.Started) synchronizeLoadFamilyTransaction.RollBack();
            asyncContext.LogCritical(TR.Format("Exception during Synchronize Load Family: {0}", exc.Message));
          }
        }
      }
    }
    /// <summary>
    /// Re-applies parameters to instances present in both the saved and the current data, grouped
    /// by file name for logging. Each call passes onlyOne as false and advances progress by one
    /// step.
    /// </summary>
    private async Task HandleCheckFamilys(AsyncContext asyncContext, InsertInfoAction actions, string defaultFamilyTypeName)
    {
      foreach (var grp in actions.Check.Familys.GroupBy(f => Path.GetFileNameWithoutExtension(f.FileName)))
      {
        asyncContext.LogInformation(string.Format(TR.Get("    Check {1} {2} of {0}."), grp.Key, grp.Count(), grp.Count() > 1 ? "Familys" : "Family"));
        foreach (var check in grp)
        {
          asyncContext.IncStep();
          await ApplyParametersAsync(asyncContext, check.File, check.Original, defaultFamilyTypeName, false);
        }
      }
    }
    /// <summary>
    /// Inserts the family definition of each new file and, when that succeeds, the new instances
    /// that share its file name; afterwards the file entry takes the RevitFamilyID held by its CAD
    /// file. Instances whose file has no insert entry go through the second loop with both flags
    /// false. Instances of a file whose definition insert fails are handled by neither loop.
    /// </summary>
    private async Task HandleInsertActions(AsyncContext asyncContext, InsertInfoAction actions, string defaultFamilyTypeName)
    {
      foreach (var file in actions.Insert.Files)
      {
        asyncContext.IncStep();
        var res = await DocumentFamilies.TransactionInsertFamilyDefintion(asyncContext, file, defaultFamilyTypeName, m_Prefix);
        if (res)
        {
          // Both flags start true for each file and are passed through HandleInsertFamilyInstance,
          // so only the first instance of the file receives true for each flag.
          bool onlyOne = true;
          bool onlyOneForFamily = true;
          // Filtering on a single file name leaves at most one group; the grouping only serves the
          // log line.
          foreach (var grp in actions.Insert.Familys.Where(f => f.FileName == file.FileName).GroupBy(f => f.FileName))
          {
            asyncContext.LogInformation(string.Format(TR.Get("        Insert {1} {2} of {0}."), grp.Key, grp.Count(), grp.Count() > 1 ? "Familys" : "Family"));
            foreach (var family in grp)
            {
              (onlyOne, onlyOneForFamily) = await HandleInsertFamilyInstance(asyncContext, defaultFamilyTypeName, file.Original, onlyOne, onlyOneForFamily, family);
            }
          }
          file.Id = file.Original.RevitFamilyID;
        }
      }

      // Selects the instances whose file has no insert entry in this run.
      foreach (var grp in actions.Insert.Familys.Where(fl => !actions.Insert.Files.Any(fi => fl.FileName == fi.FileName)).GroupBy(f => f.FileName))
      {
        asyncContext.LogInformation(string.Format(TR.Get("    Insert {1} {2} of {0}."), grp.Key, grp.Count(), grp.Count() > 1 ? "Familys" : "Family"));
        foreach (var family in grp)
        {
          await HandleInsertFamilyInstance(asyncContext, defaultFamilyTypeName, family.File, false, false, family);
        }
      }
    }
    /// <summary>
    /// Inserts one instance, applies its parameters and returns the updated flags. When the
    /// component's root class equals "LDXDocument" ignoring case and the current document is a
    /// family document, parameters also go to the owning family using onlyOneForFamily. For
    /// example, a call with (true, true) returns (false, false) when that branch ran, and (false,
    /// true) otherwise.
    /// </summary>
    private async Task<(bool, bool)> HandleInsertFamilyInstance(AsyncContext asyncContext, string defaultFamilyTypeName, CADInsertedFile file, bool onlyOne, bool onlyOneForFamily, InsertedFamily family)
    {
      var ret = await DocumentFamilies.TransactionInsertFamilyInstance(asyncContext, file, family, defaultFamilyTypeName, m_Prefix);
      var rootClass = family.Original.GetCompRefRootClass();
      if (!string.IsNullOrWhiteSpace(rootClass) && RevitDocument.IsFamilyDocument && rootClass.ToUpperInvariant() == "LDXDocument".ToUpperInvariant())
      {
        await ApplyParametersToFamilyAsync(asyncContext, RevitDocument, file, family.Original, defaultFamilyTypeName, onlyOneForFamily);
        onlyOneForFamily = false;
      }

      await ApplyParametersAsync(asyncContext, file, family.Original, defaultFamilyTypeName, onlyOne);
      onlyOne = false;
      
      return (onlyOne, onlyOneForFamily);
    }
  }
}
