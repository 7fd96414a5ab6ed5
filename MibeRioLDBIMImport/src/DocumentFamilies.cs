/*
 * Loads the family files embedded in an import session into the session's Revit document, places
 * and moves family instances, and writes two text parameters onto an instance. LoadFamilyAsync is
 * the shared core of the three insert methods. It reuses a family already linked to the file or
 * known to the session. Otherwise it opens the file through LoadDwgToRevit, inserts it through the
 * session and names the family and its first type. The file then records the family.
 * PlaceInstanceAsync and TransactionMoveElement each run one transaction with an ErrorSwallower
 * and log its recorded errors once the transaction is disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.Common.XML;
using MibeRio.LDBIM.Import.XML;

namespace MibeRio.LDBIM.Import
{
    /// <summary>
    /// Family work of an import session on its document: loads the embedded family files,
    /// places and moves instances and writes the LDBIM parameters.
    /// </summary>
    public class DocumentFamilies
    {
        /// <summary>
        /// Supplies the target document, the family lookup, new family names, family insertion, the
        /// failure mode, the floors and the geo region.
        /// </summary>
        private readonly LDBIMImportSession m_Session;

        public DocumentFamilies(LDBIMImportSession session)
        {
            m_Session = session;
        }

        /// <summary>
        /// Read through the session on every use, so it may be null when the session has no
        /// document; TransactionMoveElement guards this with ?. before its first use.
        /// </summary>
        private Document RevitDocument => m_Session.RevitDocument;

        /// <summary>
        /// The family the file is linked to, or null.
        /// </summary>
        internal Family GetFamily(CADInsertedFile file) => m_Session.GetFamilyElement(file) as Family;

        /// <summary>
        /// Opens the embedded family file as a family document. A DWG file is imported into a new
        /// family document made from the template. Returns null when the file is missing or needs a
        /// newer Revit.
        /// </summary>
        public async Task<Document> LoadDwgToRevit(AsyncContext asyncContext, string cadFullFilename, int revitFamilyMinimumVersion,
            int savedRevitVersion, string revitFamilyTemplateName, string prefix, string revitTargetName, string fileName)
        {
            await BimRevitContext.SwitchToAsync();
            // The logged name is the prefix followed by the target name, or by the file name
            // without extension when no target name is set.
            asyncContext.LogInformation("    " + TR.Format("Loading family {0}{1}...", prefix, string.IsNullOrWhiteSpace(revitTargetName) ? Path.GetFileNameWithoutExtension(fileName) : revitTargetName));
            // A blank path or a file that does not exist gives null, which LoadFamilyAsync turns
            // into a failed load.
            if (string.IsNullOrWhiteSpace(cadFullFilename) || !File.Exists(cadFullFilename))
            {
                asyncContext.LogError(TR.Format("Family file {0} not found.", fileName));
                return null;
            }
            var app = RevitDocument.Application;
            // Any extension other than .DWG, in any letter case, is taken as a Revit family file
            // and opened directly; only DWG goes through the import below.
            if (Path.GetExtension(cadFullFilename).ToUpperInvariant() != ".DWG")
            {
                // A minimum version of 0 means none is set, so the version the file was saved in
                // is used. Example: minimum 0, saved 2022, running "2021" gives the warning and
                // null. When VersionNumber does not parse as an integer, the check is skipped and
                // the file is opened.
                int minVersion = revitFamilyMinimumVersion == 0 ? savedRevitVersion : revitFamilyMinimumVersion;
                if (int.TryParse(app.VersionNumber, out int version) && version < minVersion)
                {
                    asyncContext.LogWarning("    " + TR.Format("Cannot load family document. Family '{0}' saved in Revit {1}.", fileName, minVersion));
                    return null;
                }
                return app.OpenDocumentFile(cadFullFilename);
            }

            // The template name is resolved under Helper.DataPath; a blank name or a missing
            // template file makes the session build the family document instead.
            string templateFullName = string.IsNullOrWhiteSpace(revitFamilyTemplateName) ? null : Path.Combine(Helper.DataPath, revitFamilyTemplateName);
            Document familyDocument = templateFullName != null && File.Exists(templateFullName)
                ? app.NewFamilyDocument(templateFullName)
                : m_Session.CreateFamilyDocument(asyncContext);
            // The DWG is imported into the first floor plan that is not a view template;
            // FirstOrDefault gives null when there is none.
            View view = new FilteredElementCollector(familyDocument).OfClass(typeof(View)).OfType<View>()
                .FirstOrDefault(v => !v.IsTemplate && v.ViewType == ViewType.FloorPlan);
            var dwgImportOption = new DWGImportOptions
            {
                ColorMode = ImportColorMode.Inverted,
                CustomScale = 0.0,
                Unit = BimInformation.Unit,
                OrientToView = false,
                Placement = ImportPlacement.Centered,
                ThisViewOnly = false,
            };
            // With IgnoreErrors, any error failure makes the preprocessor roll the import back,
            // but the family document is returned all the same.
            using (RevitTransactionWrapper transaction = await BimRevitContext.GetTransactionAsync(asyncContext, familyDocument, "DWG import"))
            {
                FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, ErrorSwallower.Mode.IgnoreErrors));
                transaction.SetFailureHandlingOptions(failOpt);
                transaction.Start();
                familyDocument.Import(cadFullFilename, dwgImportOption, view, out ElementId importedId);
                transaction.Commit();
            }
            return familyDocument;
        }

        /// <summary>
        /// Loads the family of a new file into the document and links it to the file.
        /// </summary>
        public async Task<bool> TransactionInsertFamilyDefintion(AsyncContext asyncContext, InsertedFiles file, string defaultFamilyTypeName, string prefix)
        {
            // Passes no name maps, so the family name comes only from the prefix, the file name
            // and the session's uniqueness rule; true means a family was found or loaded.
            return await LoadFamilyAsync(asyncContext, file.Original, defaultFamilyTypeName, prefix, null, null) != null;
        }

        /// <summary>
        /// Places one instance of the file's family where its component lies.
        /// </summary>
        public async Task<bool> TransactionInsertFamilyInstance(AsyncContext asyncContext, CADInsertedFile file, InsertedFamily family, string defaultFamilyTypeName, string prefix)
        {
            Family revitFamily = await LoadFamilyAsync(asyncContext, file, defaultFamilyTypeName, prefix, null, null);
            if (revitFamily == null) return false;
            FamilyInstance instance = await PlaceInstanceAsync(asyncContext, revitFamily, file, family.Original);
            if (instance == null) return false;
            // The placed instance's UniqueId becomes the family entry's id. Nothing is set when
            // loading or placing fails, and the method then returns false.
            family.Id = instance.UniqueId;
            return true;
        }

        /// <summary>
        /// Loads the file's family when it is not in the document yet and places the instance at
        /// its RootWorld4Revit. The name maps carry the names given to the families and types of
        /// the whole import.
        /// </summary>
        public async Task<bool> TransactionInsertFamilyDefintionAndInstance(AsyncContext asyncContext, CADInsertedFile file, CADInsertedFileInstance instance,
            string defaultFamilyTypeName, ConcurrentDictionary<string, string> renamedFamilyNames, ConcurrentDictionary<string, string> renamedFamilyTypeNames, string prefix)
        {
            // The shared name maps let every file with the same embedded file name get the family
            // and type names chosen for the first one.
            Family revitFamily = await LoadFamilyAsync(asyncContext, file, defaultFamilyTypeName, prefix, renamedFamilyNames, renamedFamilyTypeNames);
            if (revitFamily == null) return false;
            return await PlaceInstanceAsync(asyncContext, revitFamily, file, instance) != null;
        }

        /// <summary>
        /// Moves the element to the point, turns it to the rotation (radians) about the vertical
        /// axis and puts it on the level.
        /// </summary>
        public async Task TransactionMoveElement(AsyncContext asyncContext, string uniqueId, XYZ place, double rotation, string levelUniqueId)
        {
            await BimRevitContext.SwitchToAsync();
            // Returns quietly when there is no document or the id does not name a family instance.
            if (!(RevitDocument?.GetElement(uniqueId) is FamilyInstance familyInstance)) return;
            // A blank or unknown level id leaves the level as it is.
            Level level = string.IsNullOrWhiteSpace(levelUniqueId) ? null : RevitDocument.GetElement(levelUniqueId) as Level;
            ErrorSwallower errorSwallower = new ErrorSwallower(asyncContext, m_Session.FailureMode);
            using (RevitTransactionWrapper transaction = await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument, "moveElement"))
            {
                try
                {
                    FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(errorSwallower);
                    transaction.SetFailureHandlingOptions(failOpt);
                    transaction.Start();
                    // A refused check-out has already rolled the transaction back inside
                    // CheckOutAsync, so nothing more is done here.
                    if (!await ExtensibleStorage.CheckOutAsync(asyncContext, transaction, familyInstance))
                        return;
                    if (level != null)
                    {
                        // The base level parameter is preferred, with the plain level parameter as
                        // a fallback; when neither exists, or the one found is read-only, the
                        // level is left unchanged.
                        Parameter levelParameter = familyInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM)
                            ?? familyInstance.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
                        if (levelParameter != null && !levelParameter.IsReadOnly)
                            levelParameter.Set(level.Id);
                    }
                    if (familyInstance.Location is LocationPoint location)
                    {
                        // The point is set first and the rotation is then applied as a difference
                        // about the vertical through the new point. Example: current rotation 0.5,
                        // requested 1.5, so the instance is turned by 1.0. A difference that
                        // IsZeroStatic treats as zero is skipped.
                        location.Point = place;
                        double turn = rotation - location.Rotation;
                        if (!HideVec.IsZeroStatic(turn))
                            location.Rotate(Line.CreateUnbound(place, new XYZ(0, 0, 1)), turn);
                    }
                    transaction.Commit();
                }
                catch (RevitTransactionWrapper.TransactionException exc)
                {
                    // Only transaction-wrapper exceptions are caught and logged as critical; any
                    // other exception leaves the method.
                    asyncContext.LogCritical(exc.Message);
                }
            }
            // Logs the errors the preprocessor recorded while this transaction ran, and clears
            // them.
            errorSwallower.LogTransactionErrors();
        }

        /// <summary>
        /// Writes the geo region and the LDBIM file name of the requirements onto the instance.
        /// </summary>
        public async Task TransactionSetLDBIMParameter(AsyncContext asyncContext, Document document, Requirements requirements, FamilyInstance familyInstance)
        {
            string geoRegion = await m_Session.GetGeoRegionAsync(asyncContext);
            // Both values are written as instance parameters in default mode. Missing
            // requirements, or a null file name, write an empty string as the file name.
            List<CADInsertedFileParameter> parameters = new List<CADInsertedFileParameter>
            {
                new CADInsertedFileParameter
                {
                    ParameterType = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                    ParameterName = Helper.GeoRegionCodeParameterName,
                    ParameterValueText = geoRegion,
                    IsTypeParameter = false,
                    ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                },
                new CADInsertedFileParameter
                {
                    ParameterType = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown,
                    ParameterName = Helper.LocalLDBIMFileFullNameParameterName,
                    ParameterValueText = requirements?.LDBIMFileFullName ?? string.Empty,
                    IsTypeParameter = false,
                    ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter
                }
            };
            // Written through DocumentParameters into the given document, which may differ from
            // the session's document, using the session's failure mode.
            await new DocumentParameters(document, m_Session.FailureMode).ApplyToFamilyInstanceAsync(asyncContext, familyInstance, parameters);
        }

        /// <summary>
        /// Returns the file's family: the one linked already, or the embedded file loaded now. A
        /// new family is named prefix plus its file name (made unique) and its first type gets the
        /// type name.
        /// </summary>
        private async Task<Family> LoadFamilyAsync(AsyncContext asyncContext, CADInsertedFile file, string defaultFamilyTypeName, string prefix,
            ConcurrentDictionary<string, string> renamedFamilyNames, ConcurrentDictionary<string, string> renamedFamilyTypeNames)
        {
            await BimRevitContext.SwitchToAsync();
            // A linked family is reused only while it is still a valid Revit object. This path
            // leaves RevitFamilyID as it was.
            if (file.Family is Family linked && linked.IsValidObject) return linked;
            Family family = GetFamily(file);
            if (family == null)
            {
                FilesEmbed embed = file.CopiedCadDocument.EmbeddedFileContainer;
                string fileName = embed.FileName;
                // The base name is the embedded target name when it is set, else the file name
                // without its extension.
                string baseName = string.IsNullOrWhiteSpace(embed.RevitTargetName) ? Path.GetFileNameWithoutExtension(fileName) : embed.RevitTargetName;
                // The maps are keyed by the embedded file name. Without a hit, the name is prefix
                // plus base name, made a valid Revit name and then unique by the session. Example:
                // prefix "X_" and file "door.dwg" with no target name ask for "X_door".
                string familyName = renamedFamilyNames != null && renamedFamilyNames.TryGetValue(fileName, out string renamed)
                    ? renamed
                    : m_Session.GetNewFamilyName(Helper.GetValidRevitName((prefix ?? "") + baseName));
                Document familyDocument = await LoadDwgToRevit(asyncContext, file.CadFullFilename, embed.RevitFamilyMinimumVersion, file.CopiedCadDocument.SavedRevitVersion,
                    embed.RevitFamilyTemplateName, prefix, embed.RevitTargetName, fileName);
                if (familyDocument == null) return null;
                // The family may come back under another name than familyName, so the map below
                // records family.Name.
                family = await m_Session.InsertFamilyAsync(asyncContext, familyDocument, familyName);
                if (family == null)
                {
                    asyncContext.LogError(TR.Format("Family {0} not found.", fileName));
                    return null;
                }
                // TryAdd keeps the first name stored for a file name; a later load of the same
                // file name does not overwrite it.
                renamedFamilyNames?.TryAdd(fileName, family.Name);
                FamilySymbol symbol = family.FindFirstFamilySymbol();
                string typeName = renamedFamilyTypeNames != null && renamedFamilyTypeNames.TryGetValue(fileName, out string renamedType)
                    ? renamedType
                    : defaultFamilyTypeName;
                // The type is renamed only to a non-blank name that differs from its current name.
                // A failed rename only logs a warning, and symbol.Name then keeps the old name,
                // which is what gets recorded.
                if (symbol != null && !string.IsNullOrWhiteSpace(typeName) && symbol.Name != typeName)
                {
                    await RenameAsync(asyncContext, symbol, typeName);
                }
                if (symbol != null)
                    renamedFamilyTypeNames?.TryAdd(fileName, symbol.Name);
            }
            // Runs both for a family the session already knew and for one loaded just now, so the
            // file points at it from here on.
            file.Family = family;
            file.RevitFamilyID = family.UniqueId;
            return family;
        }

        /// <summary>
        /// Uses the element's own document and no failures preprocessor. A failure rolls back a
        /// started transaction and is logged as a warning instead of being thrown.
        /// </summary>
        private async Task RenameAsync(AsyncContext asyncContext, Element element, string newName)
        {
            using (RevitTransactionWrapper transaction = await BimRevitContext.GetTransactionAsync(asyncContext, element.Document, "typeRename"))
            {
                try
                {
                    transaction.Start();
                    element.Name = newName;
                    transaction.Commit();
                }
                catch (Exception exc)
                {
                    if (transaction.Status == TransactionStatus.Started) transaction.RollBack();
                    asyncContext.LogWarning(exc.Message);
                }
            }
        }

        /// <summary>
        /// Places an instance of the family's first type at the instance's world root (millimetres),
        /// turned to its X axis, on the base floor, and links the instance to it.
        /// </summary>
        private async Task<FamilyInstance> PlaceInstanceAsync(AsyncContext asyncContext, Family family, CADInsertedFile file, CADInsertedFileInstance cadInstance)
        {
            FamilySymbol symbol = family.FindFirstFamilySymbol();
            // A family with no type cannot be placed, and the result is null.
            if (symbol == null) return null;
            // RootWorld4Revit is preferred, with the component-reference root world as a fallback.
            // When both are missing, the instance goes to the origin without a turn.
            HideCS rootWorld = cadInstance.RootWorld4Revit ?? cadInstance.GetCompRefRootWorldSerializer();
            // The root's R0 is in millimetres and is converted to the document's length unit.
            XYZ position = rootWorld == null ? new XYZ(0, 0, 0) : Helper.GetLocationFromMillimeter(rootWorld.R0.X, rootWorld.R0.Y, rootWorld.R0.Z);
            HideVec xAxis = rootWorld?.GetXAxis();
            // The turn is the angle of the root's X axis in the XY plane. Example: an X axis of
            // (0, 1, 0) gives Atan2(1, 0) = π/2.
            double rotation = xAxis == null ? 0.0 : Math.Atan2(xAxis.Y, xAxis.X);
            // A session without floors or a base floor gives a null level.
            Level baseLevel = m_Session.BIMFloors?.BaseFloor?.RevitLevel;
            // The file's structural type is matched to Revit's enum by name; a name with no match
            // becomes NonStructural.
            StructuralType structuralType = Enum.TryParse(file.StructuralType.ToString(), out StructuralType parsed) ? parsed : StructuralType.NonStructural;

            FamilyInstance instance = null;
            ErrorSwallower errorSwallower = new ErrorSwallower(asyncContext, m_Session.FailureMode);
            using (RevitTransactionWrapper transaction = await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument, "familyInsert"))
            {
                try
                {
                    FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(errorSwallower);
                    transaction.SetFailureHandlingOptions(failOpt);
                    transaction.Start();
                    // Activate is called on the type inside the transaction, before the instance
                    // is created.
                    symbol.Activate();
                    // Family documents create instances through FamilyCreate, project documents
                    // through Create.
                    if (RevitDocument.IsFamilyDocument)
                        instance = RevitDocument.FamilyCreate.NewFamilyInstance(position, symbol, baseLevel, structuralType);
                    else
                        instance = RevitDocument.Create.NewFamilyInstance(position, symbol, baseLevel, structuralType);
                    // The turn is about the vertical line through the insertion point, so the
                    // position stays the same.
                    if (instance != null && !HideVec.IsZeroStatic(rotation))
                        instance.Location.Rotate(Line.CreateUnbound(position, new XYZ(0, 0, 1)), rotation);
                    transaction.Commit();
                }
                catch (RevitTransactionWrapper.TransactionException exc)
                {
                    asyncContext.LogCritical(exc.Message);
                    // A failed transaction gives null, so no id is linked below.
                    instance = null;
                }
            }
            errorSwallower.LogTransactionErrors();
            if (instance != null)
                cadInstance.RevitFamilyInstanceID = instance.UniqueId;
            return instance;
        }
    }
}
