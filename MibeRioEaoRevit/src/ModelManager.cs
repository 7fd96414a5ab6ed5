/*
 * Inserts and removes elevator model families in the Revit document for the model interface.
 * SetInsertedModel resolves the base floor through the floor observer and deletes any earlier
 * instance named by model.RevitId. It then writes the streamed family to a temporary .rfa file,
 * adds the group ID text parameter inside that family file, and in one transaction loads, places,
 * rotates and tags the instance, writing its element ID back into the model. DeleteInsertedModel
 * finds the instance by element ID string, drops it from the model observer's cache and deletes
 * the family too when no other instance uses it. Revit calls run after
 * BimRevitContext.SwitchToAsync, and document edits run inside transactions obtained from
 * BimRevitContext.
 */
using Autodesk.Revit.DB;
using MibeRio.LDBIM.Import;
using MibeRio.LDBIM.Import.Common.Async;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using RevitFloor = Autodesk.Revit.DB.Level;
using InterfaceFloor = MibeRio.EaoRevit.Common.XML.FloorLevel;
using Xml = MibeRio.EaoRevit.Common.Xml;

namespace MibeRio.EaoRevit
{
    internal class ModelManager
    {
        private readonly Document _document;
        /// <summary>
        /// Supplies the Revit levels that a model's base floor GUID is matched against.
        /// </summary>
        private readonly FloorObserver _floorObserver;
        /// <summary>
        /// Its cached entry for an instance is removed before that instance is deleted.
        /// </summary>
        private readonly ModelObserver _modelObserver;

        public ModelManager(Document document, FloorObserver floorObserver, ModelObserver modelObserver)
        {
            _document = document;
            _floorObserver = floorObserver;
            _modelObserver = modelObserver;
        }

        public async Task DeleteInsertedModel(AsyncContext context, Common.XML.InsertedModel model)
        {
            await BimRevitContext.SwitchToAsync();

            // The lookup compares each family instance's element ID string with model.RevitId, so
            // the RevitId must hold an element ID, not a UniqueId.
            FamilyInstance instance = (new FilteredElementCollector(_document).OfClass(typeof(FamilyInstance))
                .ToElements().FirstOrDefault(e => e.Id.ToString() == model.RevitId)) as FamilyInstance;
            if (instance == null)
                throw new InvalidOperationException(Xml.TR.Get("Could not find instance with ID {0}", model.RevitId));
            FamilySymbol familySymbol = instance.Symbol;
            Family family = familySymbol.Family;

            // The count includes the instance about to be deleted, so a value of 1 means it is the
            // family's only instance and the family is deleted with it; with 2 instances only the
            // instance goes.
            int instanceCount = new FilteredElementCollector(_document).OfClass(typeof(FamilyInstance))
                .ToElements().Count(e => (e as FamilyInstance)?.Symbol?.Family?.Id == family.Id);
            // The observer keys its cache by element ID string, which is the key passed here.
            _modelObserver.RemoveRevitId(instance.Id.ToString());

            using (RevitTransactionWrapper transaction = 
                await BimRevitContext.GetTransactionAsync(context, _document, "Remove family instance"))
            {
                transaction.Start();
                _document.Delete(instance.Id);
                if (instanceCount <= 1)
                    _document.Delete(family.Id);
                transaction.Commit();
            }
        }

        public async Task SetInsertedModel(AsyncContext context, Common.XML.InsertedModel model, Stream content)
        {
            if ((model.BaseFloorLevel?.Id ?? Guid.Empty) == Guid.Empty)
                throw new ArgumentNullException(Xml.TR.Get("No valid base floor level given"));
            // The base floor is resolved before the old model is deleted, so an unknown floor
            // leaves the existing instance in place.
            await BimRevitContext.SwitchToAsync();
            RevitFloor baseLevel = GetRevitFloor(model.BaseFloorLevel);
            // A non-empty RevitId means the model was placed before, so the old instance (and its
            // family, if unused elsewhere) is deleted first; if that throws, nothing new is
            // inserted.
            if (!string.IsNullOrEmpty(model.RevitId))
            {
                await DeleteInsertedModel(context, model);
            }
            // ChangeExtension swaps the temp name's extension for a new GUID plus ".rfa", e.g.
            // "tmpAB12.tmp" becomes "tmpAB12.<guid>.rfa", giving a unique family file name.
            string familyFileName = Path.ChangeExtension(Path.GetTempFileName(), Guid.NewGuid().ToString() + ".rfa");
            try
            {
                using (FileStream familyFile = File.OpenWrite(familyFileName))
                {
                    // The using block closes the file before Revit opens it; the copy honours the
                    // context's cancellation token.
                    await content.CopyToAsync(familyFile, 81920, context.CancellationToken);
                }

                System.Windows.Point pos = model.PositionInFeet;
                // Z is 0 because the height comes from the base level passed at insertion.
                XYZ origin = new XYZ(pos.X, pos.Y, 0);
                
                // The family file is opened as its own document so the parameter becomes part of
                // the family; Close(true) saves it back to the temp file before LoadFamily reads
                // it.
                Document protoFamilyDocument = _document.Application.OpenDocumentFile(familyFileName);

                //  Add family instance parameter MibeRio_EAO_ElevatorGroupId
                using (RevitTransactionWrapper transaction =
                    await BimRevitContext.GetTransactionAsync(context, protoFamilyDocument, "Add Parameter"))
                {
                    transaction.Start();
                    FamilyManager fm = protoFamilyDocument.FamilyManager;
                    // The last argument makes it an instance parameter, so SetElevatorGroupId can
                    // later write a value per placed instance.
                    fm.AddParameter(
                        VariableNames.ElevatorGroupId,
                        GroupTypeId.Text,
                        SpecTypeId.String.Text, true);
                    transaction.Commit();
                }
                protoFamilyDocument.Close(true);

                using (RevitTransactionWrapper transaction =
                    await BimRevitContext.GetTransactionAsync(context, _document, "Insert Family"))
                {
                    transaction.Start();
                    // Loading, placing, rotating and tagging share one transaction, and
                    // model.RevitId receives the element ID of the instance created here.
                    Family family = LoadFamily(familyFileName);
                    FamilySymbol symbol = GetFirstSymbol(family);
                    FamilyInstance instance = InsertFamilySymbol(origin, baseLevel, symbol);
                    model.RevitId = instance.Id.ToString();
                    RotateInstance(instance, model.RotationInRadians);
                    
                    //  Set MibeRio_EAO_ElevatorGroupId instance parameter
                    bool setResult = instance.SetElevatorGroupId(model.ElevatorGroupId);
                    // A failed set is only logged; the observer lists just the instances whose
                    // group ID lookup is non-empty.
                    if (!setResult) context.Log("Warning: Could not set elevator group ID instance parameter");
                    
                    transaction.Commit();
                }
            }
            finally
            {
                // Removing the temp file is best effort, and its errors are swallowed so they
                // cannot replace an exception from the insert.
                try
                {
                    File.Delete(familyFileName);
                }
                catch (Exception)
                {
                    // ignore
                }
            }
        }

        /// <summary>
        /// Rotates about a vertical line through the location point; the 10-foot offset only sets
        /// the axis direction. Instances without a LocationPoint stay unrotated.
        /// </summary>
        private static void RotateInstance(FamilyInstance instance, double rotationInRadians)
        {
            if (!(instance.Location is LocationPoint location))
                return;
            XYZ c1 = location.Point;
            XYZ c2 = new XYZ(c1.X, c1.Y, c1.Z + 10);
            Line line = Line.CreateBound(c1, c2);
            location.Rotate(line, rotationInRadians);
        }

        private FamilyInstance InsertFamilySymbol(XYZ origin, RevitFloor baseLevel, FamilySymbol symbol)
        {
            FamilyInstance ret = _document.Create.NewFamilyInstance(
                origin, symbol, baseLevel, Autodesk.Revit.DB.Structure.StructuralType.Column);
            if (ret == null)
                throw new InvalidOperationException(Xml.TR.Get("Family symbol insertion failed"));
            return ret;
        }

        private static FamilySymbol GetFirstSymbol(Family family)
        {
            // Throws when the loaded family has no symbol; an inactive symbol is activated because
            // Revit places only active symbols.
            FamilySymbol symbol = family.FindFirstFamilySymbol();
            if (symbol == null)
                throw new InvalidOperationException(Xml.TR.Get("Family symbol load failed"));
            if (!symbol.IsActive)
                symbol.Activate();
            return symbol;
        }

        private Family LoadFamily(string familyFileName)
        {
            bool result = _document.LoadFamily(familyFileName, out Family family);
            if (!result)
                throw new InvalidOperationException(Xml.TR.Get("Family load failed"));
            return family;
        }

        private RevitFloor GetRevitFloor(InterfaceFloor interfaceLevel)
        {
            if (interfaceLevel == null)
                throw new ArgumentNullException(Xml.TR.Get("Input floor level is null"));
            BIMFloors floors = _floorObserver.FloorsFromRevit;
            // Each Revit level is matched by the IFC GUID computed from it; a level whose GUID
            // computation fails gets a fresh random GUID and so never matches.
            BIMFloor bimFloor = floors.GetFloors().Find(l => Helper.GetIfcGuid(l.RevitLevel) == interfaceLevel.Id);
            if (bimFloor?.RevitLevel == null)
                throw new InvalidOperationException(Xml.TR.Get("Floor level {0} not found", interfaceLevel.Id.ToString() ?? "unknown"));
            return bimFloor.RevitLevel;
        }
    }
}
