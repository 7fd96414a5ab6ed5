/*
 * Loads, keeps and saves the settings tree (EaxBaseDocumentsSettings, called BDS in the code) that
 * a Revit family instance carries in extensible storage, together with a separate BIM exchange
 * file. The reading methods try the instance, then its type, then its family, and finally the
 * opened family document. BDS text is Base64 text that decodes to XML; the exchange text is parsed
 * directly. SetBDS must bind a tree before any floor, shaft or inserted-file member is used: it
 * picks the first EaxDocument, requires a Floors node and resolves the stored top and base floors.
 * The UpdateFromRevit methods merge Revit levels into the stored floor list, and
 * UpdateBDSWithState writes the chosen level ids back into the tree. SaveFamilyInstanceToBDS
 * records one placed family instance with its levels and parameters, and the Save methods
 * serialize the tree back into storage.
 */
using Autodesk.Revit.DB;
using MibeRio.LDBIM.Import.Common;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.XML;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace MibeRio.LDBIM.Import
{
    /// <summary>
    /// Wraps one settings tree and its first EaxDocument. The constructor is private, so instances
    /// come from ReadBDSFromAsync or CreateNew, and both return null when binding fails.
    /// </summary>
    public class BimInformation
    {
        /// <summary>
        /// A plain pair of an LdxName and a count.
        /// </summary>
        public class ElementCount
        {
            public string LdxName { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Millimetres per foot. Every feet-to-millimetre conversion in this class uses it; for
        /// example, 10 ft becomes 3048 mm.
        /// </summary>
        static double Feet2Mm = 304.8;

        /// <summary>
        /// The first EaxDocument of BaseDocumentsSettings.EaxDocuments, chosen or created by
        /// SetBDS. Most properties read through it and return null or an empty value while it is
        /// unset.
        /// </summary>
        private EaxDocument m_EaxDocument;

        /// <summary>
        /// Hands the tree to SetBDS. With null it starts from a new empty tree. It can throw
        /// ArgumentException when the tree has no Floors node.
        /// </summary>
        private BimInformation(EaxBaseDocumentsSettings bds) : base() { SetBDS(bds); }

        #region Properties Encapsulated
        
        /// <summary>
        /// Reads false and ignores writes while no settings tree is bound. UpdateFromRevitFloors
        /// copies the value into each BIMFloors it builds.
        /// </summary>
        public bool UseBuildingStories
        {
            get
            {
                if (BaseDocumentsSettings == null) return false;
                return BaseDocumentsSettings.UseBuildingStories;
            }
            set
            {
                if (BaseDocumentsSettings == null) return;
                BaseDocumentsSettings.UseBuildingStories = value;
            }
        }
        public string ExctactedPath { get; set; }

        /// <summary>
        /// Cache for the region code inside the settings tree. GetGeoRegionCode fills it, and
        /// writes are dropped while no tree is bound.
        /// </summary>
        string GeoRegionCode
        {
            get
            {
                if (BaseDocumentsSettings == null) return null;
                return BaseDocumentsSettings.GeoRegionCode;
            }
            set
            {
                if (BaseDocumentsSettings != null)
                    BaseDocumentsSettings.GeoRegionCode = value;
            }
        }
        public EaxDocument EaxDocument
        {
            get { return m_EaxDocument; }
        }
        public string LOD
        {
            get
            {
                if (m_EaxDocument == null) return null;
                return m_EaxDocument.LOD;
            }
        }
        public string DocumentType
        {
            get
            {
                if (m_EaxDocument == null) return null;
                return m_EaxDocument.DocumentType;
            }
            set
            {
                if (m_EaxDocument == null) return;
                m_EaxDocument.DocumentType = value;
            }
        }
        /// <summary>
        /// Returns an empty string when there is no EaxDocument. Otherwise it returns the stored
        /// value, which may itself be null.
        /// </summary>
        public string FamilyPrefix
        {
            get
            {
                if (EaxDocument == null) return "";
                return EaxDocument?.FamilyPrefix;
            }
            set
            {
                if (EaxDocument != null)
                    EaxDocument.FamilyPrefix = value;
            }
        }
        /// <summary>
        /// Reads null and ignores writes while MyBIMInfo is missing. The array length also feeds
        /// RevitIDAggregateCount.
        /// </summary>
        public string[] BIMRevitElementUniqueIDs
        {
            get
            {
                return EaxDocument?.MyBIMInfo?.BIMRevitElementUniqueIDs;
            }
            set
            {
                if (EaxDocument?.MyBIMInfo != null)
                {
                    EaxDocument.MyBIMInfo.BIMRevitElementUniqueIDs = value;
                }
            }
        }

        public BimExchangeFile BimExchangeInfo { get; set; }
        /// <summary>
        /// Reads an empty string and ignores writes while LdBimImportSettings is missing.
        /// </summary>
        public string SelectedBimImportOptions
        {
            get
            {
                if (EaxDocument?.LdBimImportSettings == null) return "";
                return EaxDocument.LdBimImportSettings.SelectedBimImportOptions;
            }
            set
            {
                if (EaxDocument?.LdBimImportSettings != null)
                    EaxDocument.LdBimImportSettings.SelectedBimImportOptions = value;
            }
        }
        /// <summary>
        /// Resolves the region code in three steps: the cached value, then Helper.LookupGeoRegion
        /// on the instance, then the fallback "{E}". The result is stored back, so later calls skip
        /// the lookup. For example, with no cached code and an empty lookup result, the method
        /// returns "{E}" and later calls return it directly.
        /// </summary>
        public string GetGeoRegionCode(FamilyInstance familyInstance)
        {
            string ret = GeoRegionCode;
            if (string.IsNullOrEmpty(ret))
                ret = Helper.LookupGeoRegion(familyInstance);
            if (string.IsNullOrEmpty(ret))
                ret = "{E}";
            GeoRegionCode = ret;
            return ret;
        }

        /// <summary>
        /// The floor data lives at EaxDocument.TransportationProposal.BimInformation.Floors. The
        /// setter assigns only when that BimInformation node exists.
        /// </summary>
        public Floors Floors
        {
            get
            {
                return EaxDocument?.TransportationProposal?.BimInformation?.Floors;
            }
            set
            {
                if (EaxDocument.TransportationProposal?.BimInformation != null)
                {
                    EaxDocument.TransportationProposal.BimInformation.Floors = value;
                }
            }
        }
        /// <summary>
        /// The raw floor list of the Floors node. Assigning it also runs UpdateBDSWithState, so the
        /// stored top and base level ids follow the new list.
        /// </summary>
        public List<Floor> XMLFloorList
        {
            get
            {
                return Floors?.FloorList;
            }
            set
            {
                if (Floors != null)
                {
                    Floors.FloorList = value;
                    UpdateBDSWithState();
                }
            }
        }

        public CADInsertedObjects CADInsertedObjects
        {
            get
            {
                if (m_EaxDocument == null) return null;
                return m_EaxDocument.CADInsertedObjects;
            }
        }
        public CADInsertedFiles CADInsertedFiles
        {
            get
            {
                if (m_EaxDocument == null) return null;
                return m_EaxDocument.CADInsertedFiles;
            }
        }
        public LDBimComps LDBimComps
        {
            get
            {
                if (m_EaxDocument == null) return null;
                return m_EaxDocument.LDBimComps;
            }
        }
        public EaxShafts Shafts
        {
            get
            {
                if (m_EaxDocument == null) return null;
                return m_EaxDocument.Shafts;
            }
        }
        public string RevitVersion
        {
            get
            {
                if (BaseDocumentsSettings == null) return null;
                return BaseDocumentsSettings.RevitVersion;
            }
            set
            {
                if (BaseDocumentsSettings == null) return;
                BaseDocumentsSettings.RevitVersion = value;
            }
        }

        public EaxBaseDocumentsSettings BaseDocumentsSettings { get; set; }
        #endregion

        /// <summary>
        /// Always millimetres, which matches the millimetre conversions used throughout this class.
        /// </summary>
        public static ImportUnit Unit => ImportUnit.Millimeter;

        /// <summary>
        /// Builds an instance from the BDS stored on the family instance; when nothing is stored,
        /// SetBDS starts a new tree. A BIM exchange file, if found, is linked both ways, and then
        /// the floor selection is written back. Exceptions raised while reading the BDS are outside
        /// the try and propagate. Exceptions raised later, such as the missing-Floors error, give
        /// null.
        /// </summary>
        public static async Task<BimInformation> ReadBDSFromAsync(AsyncContext asyncContext, FamilyInstance familyInstance)
        {
            EaxBaseDocumentsSettings bds = await GetBDSFromFamilyAsync(asyncContext, familyInstance);
            try
            {
                BimInformation bimInfo = new BimInformation(bds);
                BimExchangeFile bimExchangeFile = await GetBimExchangeInfoFromFamilyAsync(asyncContext, familyInstance);
                if (bimExchangeFile != null)
                {
                    // Back-reference from the exchange file to this object, paired with
                    // BimExchangeInfo on the next line.
                    bimExchangeFile.pBimInformation = bimInfo;
                    bimInfo.BimExchangeInfo = bimExchangeFile;
                }
                bimInfo.UpdateBDSWithState();
                return bimInfo;
            }
            catch (Exception) { }
            return (null);
        }

        /// <summary>
        /// Starts from an empty settings tree. It returns null if the constructor throws, for
        /// example when the new tree has no Floors node.
        /// </summary>
        public static BimInformation CreateNew()
        {
            try
            {
                BimInformation bimInfo = new BimInformation(null);
                return bimInfo;
            }
            catch (Exception) { }
            return (null);
        }

        /// <summary>
        /// Copies the Revit level ids of the selected top and base floors into
        /// TransportationProposal.BimInformation, and copies the base id into
        /// MyBIMInfo.SelectedRevitLevelID. It returns early when there is no Floors node. A floor
        /// that is not selected leaves its stored id unchanged.
        /// </summary>
        public void UpdateBDSWithState()
        {
            Floors floors = Floors;
            if (floors == null) return;
            if (BaseDocumentsSettings == null)
            {
                BaseDocumentsSettings = new EaxBaseDocumentsSettings();
            }
            if (floors.TopFloor != null) EaxDocument.TransportationProposal.BimInformation.RevitTopLevelID = floors.TopFloor.RevitLevelID;
            if (floors.BaseFloor != null) EaxDocument.TransportationProposal.BimInformation.RevitBaseLevelID = floors.BaseFloor.RevitLevelID;
            if (floors.BaseFloor != null) EaxDocument.MyBIMInfo.SelectedRevitLevelID = floors.BaseFloor.RevitLevelID;
        }
        /// <summary>
        /// Rebuilds the stored floor list from Revit floors, in the order of bimFloors.Floors. An
        /// existing Floor entry with the same RevitLevelID is reused, so its other data survives;
        /// unmatched levels get new entries. Stored floors that are absent from bimFloors are
        /// dropped. The stored FloorList must be non-null. Assigning XMLFloorList at the end also
        /// runs UpdateBDSWithState.
        /// </summary>
        public void UpdateFromRevitFloors(BIMFloors bimFloors)
        {
            if (Floors == null) return;
            List<Floor> xmlFloors = new List<Floor>();
            BIMFloor topFloor = null;
            // Checks whether the currently selected top floor is still among the Revit floors. If
            // it is, the selection is kept; otherwise the loop below moves it to
            // bimFloors.TopFloor.
            foreach (BIMFloor floor in bimFloors.Floors)
            {
                if (Floors.TopFloor?.RevitLevelID == floor.RevitLevelID)
                {
                    topFloor = floor;
                }
            }
            foreach (BIMFloor floor in bimFloors.Floors)
            {
                Floor xmlFloor = null;
                foreach (Floor search in XMLFloorList)
                {
                    if (search.RevitLevelID == floor.RevitLevelID)
                    {
                        xmlFloor = search;
                        break;
                    }
                }
                if (xmlFloor == null)
                {
                    xmlFloor = new Floor();
                    xmlFloor.RevitLevelID = floor.RevitLevelID;
                }
                xmlFloor.Elevation = floor.Elevation;
                xmlFloor.IX = floor.IX;
                // With a Revit level, the project elevation comes from the level, rounded to
                // millimetres, and the description is the level name. Without one, Elevation is
                // reused and the name is built from IX; for example, IX 0 gives "Level 1".
                Level revitLevel = floor.RevitLevel;
                if (revitLevel != null)
                {
                    xmlFloor.ProjectElevation = Helper.RevitToMMRounded(revitLevel.ProjectElevation);
                    xmlFloor.FloorDescription = ((Element)revitLevel).Name;
                }
                else
                {
                    xmlFloor.ProjectElevation = floor.Elevation;
                    xmlFloor.FloorDescription = string.Format("Level {0}", xmlFloor.IX + 1);
                }
                xmlFloors.Add(xmlFloor);
                // These checks compare references, so they match only the same BIMFloor objects
                // held in bimFloors.BaseFloor and bimFloors.TopFloor. The base selection is always
                // moved to the rebuilt entry.
                if (floor == bimFloors.BaseFloor) Floors.BaseFloor = xmlFloor;
                if (floor == bimFloors.TopFloor && topFloor == null) Floors.TopFloor = xmlFloor;
            }
            XMLFloorList = xmlFloors;
        }
        /// <summary>
        /// Collects Revit levels between the optional lowest and highest ids into a new BIMFloors.
        /// A positive HEAD becomes the DZ of the last floor in the collected list. The result is
        /// merged into the stored floors and then returned.
        /// </summary>
        public BIMFloors UpdateFromRevitFloors(Document document, ElementId lowestLevelId = null, ElementId highestLevelId = null, double HEAD = 0.0)
        {
            BIMFloors bimFloors = new BIMFloors();
            bimFloors.UseBuildingStories = UseBuildingStories;
            bimFloors.FillFrom(document, lowestLevelId, highestLevelId);
            if (HEAD > 0 && bimFloors.Floors.Count > 0)
            {
                bimFloors.Floors[bimFloors.Floors.Count - 1].DZ = HEAD;
            }
            UpdateFromRevitFloors(bimFloors);
            return bimFloors;
        }
        /// <summary>
        /// Reads the range from the instance's top-level and base-level parameters. When the base
        /// parameter is missing, it uses the instance's own LevelId instead. It also reads a
        /// "Shaft_HEAD" parameter converted to millimetres. Any failure reading that parameter
        /// leaves HEAD at 0, so no DZ is set.
        /// </summary>
        public BIMFloors UpdateFromRevitFloors(FamilyInstance familyInstance)
        {
            ElementId highestLevelId = null;
            Parameter tip = familyInstance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
            if (tip != null)
                highestLevelId = tip.AsElementId();
            ElementId lowestLevelId = null;
            Parameter bip = familyInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
            if (bip != null)
                lowestLevelId = bip.AsElementId();
            else
                lowestLevelId = familyInstance.LevelId;

            double HEAD = 0.0;
            try
            {
                Parameter head = familyInstance.LookupParameter("Shaft_HEAD");
                if (head != null && head.Definition.Name == "Shaft_HEAD")
                {
                    HEAD = Helper.RevitToMM(head.AsDouble());
                }
            }
            catch (Exception) { }

            return UpdateFromRevitFloors(familyInstance.Document, lowestLevelId, highestLevelId, HEAD);
        }
        /// <summary>
        /// Works in the opposite direction to UpdateFromRevitFloors: it points bimFloors.BaseFloor
        /// and TopFloor at the Revit floors whose ids match the stored selection. If no id matches,
        /// the existing selection in bimFloors stays as it was.
        /// </summary>
        public void UpadateTopAndBootomFloorsFromBDS(BIMFloors bimFloors)
        {
            Floors floors = Floors;
            if (floors == null) return;

            foreach (BIMFloor floor in bimFloors.Floors)
            {
                if (floors.BaseFloor?.RevitLevelID == floor.RevitLevelID)
                {
                    bimFloors.BaseFloor = floor;
                }
                if (floors.TopFloor?.RevitLevelID == floor.RevitLevelID)
                {
                    bimFloors.TopFloor = floor;
                }
            }
        }

        /// <summary>
        /// Records one placed family instance in the inserted-file lists. It finds or creates the
        /// file entry keyed by the family UniqueId and the instance entry keyed by the instance
        /// UniqueId. It then stores the referred levels and offsets, the Revit version, the
        /// structural type, the file name and the type, family and instance parameters. At the end
        /// it writes the floor selection back.
        /// </summary>
        public void SaveFamilyInstanceToBDS(FamilyInstance familyInstance)
        {
            // The document's object GUID, read before anything changes. A newly created entry
            // inherits it as its component reference.
            Guid oldCompRef = m_EaxDocument.ObjectGUID;
            EaxDocument.CADParentObjectID = familyInstance.UniqueId;

            Document document = familyInstance.Document;

            // Ensure the CADInsertedFile and the Instance exist
            CADInsertedFile cadInsertedFile = null;
            CADInsertedFileInstance cadInsertedFileInstance = null;
            // Restores the Parent back-references of every file and instance entry while
            // searching, so entries loaded from XML are linked before use. When several files
            // match the family, the last one wins.
            if (CADInsertedFiles?.Items?.Count > 0)
            {
                foreach (CADInsertedFile imported in CADInsertedFiles.Items)
                {
                    imported.Parent = CADInsertedFiles;
                    imported.pCADInsertedFiles = CADInsertedFiles;
                    if (imported.RevitFamilyID == familyInstance.Symbol.Family.UniqueId)
                    {
                        cadInsertedFile = imported;
                    }
                    if (imported.Instances?.Items?.Count > 0)
                    {
                        foreach (CADInsertedFileInstance existingInstance in imported.Instances.Items)
                        {
                            existingInstance.pCADInsertedFile = imported;

                            existingInstance.Parent = imported;
                            existingInstance.pCADInsertedFileInstances = imported.Instances;
                        }
                    }
                }
            }
            // No file entry exists for this family yet. Both the file entry and its first instance
            // entry are created with IX 0. A non-empty old GUID also becomes the geometry key of
            // the new file.
            if (cadInsertedFile == null)
            {
                cadInsertedFile = CADInsertedFiles.AddNew();

                cadInsertedFile.pCADInsertedFiles = CADInsertedFiles;
                cadInsertedFile.Parent = CADInsertedFiles;

                cadInsertedFile.RevitFamilyID = familyInstance.Symbol.Family.UniqueId;
                cadInsertedFile.IX = 0;

                cadInsertedFileInstance = cadInsertedFile.Instances.AddNewDocumentInstance();
                cadInsertedFileInstance.pCADInsertedFileInstances = cadInsertedFile.Instances;
                cadInsertedFileInstance.Parent = cadInsertedFile.Instances;

                cadInsertedFileInstance.IX = 0;
                cadInsertedFileInstance.RevitFamilyInstanceID = familyInstance.UniqueId;

                cadInsertedFileInstance.IsLdxProject = true;
                if (oldCompRef != Guid.Empty)
                {
                    cadInsertedFileInstance.EaxCompRef = oldCompRef;
                    cadInsertedFile.EaxGeometryKey = oldCompRef.ToString();
                }
            }
            else
            {
                // The file entry exists; search its instances for this placement and link each one
                // to its collection. A missing instance entry is added with the same defaults as
                // in the branch above.
                foreach (CADInsertedFileInstance thisSearchLoop in cadInsertedFile.Instances.Items)
                {
                    thisSearchLoop.pCADInsertedFileInstances = cadInsertedFile.Instances;
                    thisSearchLoop.Parent = cadInsertedFile.Instances;
                    if (thisSearchLoop.RevitFamilyInstanceID == familyInstance.UniqueId)
                    {
                        cadInsertedFileInstance = thisSearchLoop;
                    }
                }
                if (cadInsertedFileInstance == null)
                {
                    cadInsertedFileInstance = cadInsertedFile.Instances.AddNewDocumentInstance();

                    cadInsertedFileInstance.pCADInsertedFileInstances = cadInsertedFile.Instances;
                    cadInsertedFileInstance.Parent = cadInsertedFile.Instances;

                    cadInsertedFileInstance.IX = 0;
                    cadInsertedFileInstance.RevitFamilyInstanceID = familyInstance.UniqueId;

                    cadInsertedFileInstance.IsLdxProject = true;
                    if (oldCompRef != Guid.Empty)
                    {
                        cadInsertedFileInstance.EaxCompRef = oldCompRef;
                    }
                }
            }

            Helper.SetReferredEaxCompRoot(document, cadInsertedFileInstance, familyInstance);

            // Make sure that the floor deshription of Referred* floors are properly idetified, and consistent
            // over several FamilyInstances
            Parameter topLevelParameter = familyInstance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
            // A level that cannot be resolved in the document is stored as "-1". When the
            // parameter itself is absent, the previous value stays unchanged.
            if (topLevelParameter != null)
            {
                if (topLevelParameter.AsElementId() != null)
                {
                    Element topLevel = document.GetElement(topLevelParameter.AsElementId());
                    if (topLevel != null)
                        cadInsertedFileInstance.ReferredRevitTopLevelId = topLevel.UniqueId;
                    else
                        cadInsertedFileInstance.ReferredRevitTopLevelId = "-1";
                }
                else
                {
                    cadInsertedFileInstance.ReferredRevitTopLevelId = "-1";
                }
            }
            // Offsets are converted to millimetres and are written only when the parameter exists.
            Parameter topOffsetParameter = familyInstance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);
            if (topOffsetParameter != null)
            {
                cadInsertedFileInstance.ReferredRevitTopLevelIdOffset = Helper.RevitToMM(topOffsetParameter.AsDouble());
            }

            // Families that are hosted on a single level have no base-level parameter, so the
            // plain level parameter is used instead.
            Parameter baseLevelParameter = familyInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
            if (baseLevelParameter == null)
            {
                baseLevelParameter = familyInstance.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
            }
            if (baseLevelParameter != null)
            {
                if (baseLevelParameter.AsElementId() != null)
                {
                    Element baseLevel = document.GetElement(baseLevelParameter.AsElementId());
                    if (baseLevel != null)
                        cadInsertedFileInstance.ReferredRevitBaseLevelId = baseLevel.UniqueId;
                    else
                        cadInsertedFileInstance.ReferredRevitBaseLevelId = "-1";
                }
                else
                {
                    cadInsertedFileInstance.ReferredRevitBaseLevelId = "-1";
                }
            }
            // When there is no base offset, the free-host offset is used instead, for the same
            // level-hosted case.
            Parameter baseOffsetParameter = familyInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
            if (baseOffsetParameter == null)
            {
                baseOffsetParameter = familyInstance.get_Parameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM);
            }
            if (baseOffsetParameter != null)
            {
                cadInsertedFileInstance.ReferredRevitBaseLevelIdOffset = Helper.RevitToMM(baseOffsetParameter.AsDouble());
            }

            // RevitFamilyMinimumVersion
            if (Int32.TryParse(familyInstance.Document?.Application.VersionNumber, out int versionNumber))
            {
                // Example: RevitFamilyMinimumVersion = 2019
                cadInsertedFile.CopiedCadDocument.EmbeddedFileContainer.RevitFamilyMinimumVersion = versionNumber;
                cadInsertedFile.CopiedCadDocument.SavedRevitVersion = versionNumber;
                RevitVersion = versionNumber.ToString(CultureInfo.InvariantCulture);
            }
            // Maps the Revit structural type onto the stored enum. Footing leaves the previous
            // value in place, and any type not listed becomes UnknownFraming.
            switch (familyInstance.StructuralType)
            {
                case Autodesk.Revit.DB.Structure.StructuralType.NonStructural:
                    cadInsertedFile.StructuralType = RevitStructuralType.NonStructural;
                    break;
                case Autodesk.Revit.DB.Structure.StructuralType.Beam:
                    cadInsertedFile.StructuralType = RevitStructuralType.Beam;
                    break;
                case Autodesk.Revit.DB.Structure.StructuralType.Brace:
                    cadInsertedFile.StructuralType = RevitStructuralType.Brace;
                    break;
                case Autodesk.Revit.DB.Structure.StructuralType.Column:
                    cadInsertedFile.StructuralType = RevitStructuralType.Column;
                    break;
                case Autodesk.Revit.DB.Structure.StructuralType.Footing:
                    break;
                case Autodesk.Revit.DB.Structure.StructuralType.UnknownFraming:
                    cadInsertedFile.StructuralType = RevitStructuralType.UnknownFraming;
                    break;
                default:
                    cadInsertedFile.StructuralType = RevitStructuralType.UnknownFraming;
                    break;
            }

            // Do not use auto calculated ExpressDesignation 
            cadInsertedFile.CopiedCadDocument.CalculateDesignationAutomatically = false;

            // RevitFilename
            string fileName = string.Concat(familyInstance.Symbol.FamilyName, ".rfa");
            // The stored name is the family name plus ".rfa"; for example, "Door" gives
            // "Door.rfa".
            cadInsertedFile.CopiedCadDocument.EmbeddedFileContainer.FileName = fileName;

            // Add all parameters even the not used ones
            cadInsertedFile.UpdateFromRevitParametersCore(familyInstance.Symbol);

            // Add Family parameters
            cadInsertedFile.UpdateFromRevitParametersCore(familyInstance.Symbol.Family);

            // Offset and instance parameters
            cadInsertedFileInstance.UpdateFromRevitParametersCore(familyInstance);

            // Runs last so the tree's level ids reflect the current floor selection.
            UpdateBDSWithState();
        }

        /// <summary>
        /// Clears the component reference of the first instance entry bound to the given Revit id
        /// and stops there. Nothing changes if no entry matches.
        /// </summary>
        public void ResetCompRefForOldFamilyInstanceInBDS(string oldRevitFamilyInstanceID)
        {
            foreach (CADInsertedFile imported in CADInsertedFiles.Items)
            {
                foreach (CADInsertedFileInstance map in imported.Instances.Items)
                {
                    if (map.RevitFamilyInstanceID == oldRevitFamilyInstanceID)
                    {
                        map.EaxCompRef = Guid.Empty;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Clears the component reference, which the comments below treat as a deletion mark, on
        /// every inserted-file instance and every inserted object. Entries bound to the given
        /// element's UniqueId are skipped. When the element is null or its UniqueId is blank, every
        /// entry is cleared.
        /// </summary>
        public void MarkAllFamiliesAndInstancesForDeletion(Element element = null)
        {
            //// Find and mark all CADInsertedFile and CADInsertedFileInstance for deletion in BDS
            foreach (CADInsertedFile imported in CADInsertedFiles.Items)
            {
                foreach (CADInsertedFileInstance map in imported.Instances.Items)
                {
                    if (!string.IsNullOrWhiteSpace(element?.UniqueId)
                        && map.RevitFamilyInstanceID == element.UniqueId)
                    {
                        continue;
                    }
                    map.EaxCompRef = Guid.Empty;
                }
            }

            //// Find and mark all CADInsertedObject for deletion in BDS
            foreach (CADInsertedObject cadObject in CADInsertedObjects.Items)
            {
                if (!string.IsNullOrWhiteSpace(element?.UniqueId)
                    && cadObject.RevitObjectID == element.UniqueId)
                {
                    continue;
                }
                cadObject.EaxCompRef = Guid.Empty;
            }
        }

        /// <summary>
        /// The exchange file the import was read from, and the IFC file beside it.
        /// </summary>
        public string FileAbsoluteName => BimExchangeInfo?.XmlFullName;

        /// <summary>
        /// The exchange file path with its extension swapped; for example, "proj.xml" gives
        /// "proj.ifc". It is null when there is no path.
        /// </summary>
        public string IFCFileName => string.IsNullOrEmpty(FileAbsoluteName) ? null : Path.ChangeExtension(FileAbsoluteName, ".ifc");

        /// <summary>
        /// Counts the Revit element ids the BDS relates to the import.
        /// </summary>
        public RevitIdRelationAggregateCounter RevitIDAggregateCount => new RevitIdRelationAggregateCounter(BIMRevitElementUniqueIDs?.Length ?? 0);

        /// <summary>
        /// Removes the instance entry bound to the given Revit instance and returns it, or null.
        /// </summary>
        public CADInsertedFileInstance RemoveInsertedCADFileInstance(string revitFamilyInstanceID)
        {
            // Removes the first instance entry, across all files, that matches the Revit id. The
            // file entry stays even when it becomes empty; RemoveCADFile handles that case.
            foreach (CADInsertedFile imported in CADInsertedFiles.Items)
            {
                CADInsertedFileInstance instance = imported.Instances.Items.Find(map => map.RevitFamilyInstanceID == revitFamilyInstanceID);
                if (instance != null)
                {
                    imported.Instances.Remove(instance);
                    return instance;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the file entry with the given id once it has no instances left and returns it;
        /// otherwise null.
        /// </summary>
        public CADInsertedFile RemoveCADFile(string cadInsertedFileID)
        {
            // The id is compared with the default Guid.ToString() text, which is lowercase with
            // hyphens, and the comparison is case-sensitive. The method returns null when no file
            // matches or when the file still has instances.
            CADInsertedFile cadFile = CADInsertedFiles.Items.Find(imported => imported.ObjectGUID.ToString() == cadInsertedFileID);
            if (cadFile == null || cadFile.Instances.Items.Count > 0) return null;
            CADInsertedFiles.Remove(cadFile);
            return cadFile;
        }

        /// <summary>
        /// Whether another inserted file still holds the same embedded file.
        /// </summary>
        public bool ExistsInProject(string originalFileName, string geometryHash)
        {
            // Checks every entry for an equal name and hash, so an entry that is still in the list
            // matches itself.
            return CADInsertedFiles.Items.Exists(imported => imported.OriginalFileName == originalFileName && imported.GeometryHash == geometryHash);
        }

        /// <summary>
        /// Marks files whose family is gone from the document with "-1" and drops those that have
        /// no instances left.
        /// </summary>
        public void AdjustRevitFamilies(DocumentFamilies documentFamilies)
        {
            // Iterates over a copy of the list so entries can be removed inside the loop. A file
            // whose family is gone gets "-1" first, and it is dropped only if it also has no
            // instances.
            foreach (CADInsertedFile imported in CADInsertedFiles.Items.ToList())
            {
                if (imported.RevitFamilyID != "-1" && documentFamilies.GetFamily(imported) == null)
                    imported.RevitFamilyID = "-1";
                if (imported.Instances.Items.Count == 0 && imported.RevitFamilyID == "-1")
                    CADInsertedFiles.Remove(imported);
            }
        }

        /// <summary>
        /// The instance-level part of an update, which at present only fills the region code cache.
        /// </summary>
        void UpdateFromRevitParametersCore(FamilyInstance familyInstance)
        {
            GetGeoRegionCode(familyInstance);
        }

        /// <summary>
        /// Fills the region code first, then rebuilds the floors from the instance's levels and
        /// returns them.
        /// </summary>
        public BIMFloors UpdateFromRevit(FamilyInstance familyInstance)
        {
            UpdateFromRevitParametersCore(familyInstance);
            return UpdateFromRevitFloors(familyInstance);
        }
        /// <summary>
        /// The given level is used as the lowest level; the highest level and HEAD keep their
        /// defaults.
        /// </summary>
        public BIMFloors UpdateFromRevit(Document document, ElementId baseLevelId = null)
        {
            return UpdateFromRevitFloors(document, baseLevelId);
        }

        /// <summary>
        /// Builds an instance-parameter list that points the instance's top-level parameter at the
        /// selected top floor and its base-level parameter at the selected base floor, then passes
        /// the list to documentParameters. The plain level parameter is used only when the
        /// base-level parameter is missing. Cancellation is checked once, before any work.
        /// </summary>
        public async Task UpdateToRevitParametersAsync(AsyncContext asyncContext, DocumentParameters documentParameters, FamilyInstance familyInstance)
        {
            await Task.CompletedTask;
            asyncContext.ThrowIfCancellationRequested();

            Floors floors = Floors;
            if (floors == null) return;

            List<CADInsertedFileParameter> instanceParameter = new List<CADInsertedFileParameter>();
            FillParameterFromParameterList(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
            if (!FillParameterFromParameterList(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM))
            {
                FillParameterFromParameterList(BuiltInParameter.FAMILY_LEVEL_PARAM);
            }

			await documentParameters.ApplyToFamilyInstanceAsync(asyncContext, familyInstance, instanceParameter);

            bool FillParameterFromParameterList(BuiltInParameter builtInParameter)
            {
                Parameter parameterInRevitFile = familyInstance.get_Parameter(builtInParameter);
                
                if (parameterInRevitFile != null)
                {
                    CADInsertedFileParameter cadInsertedFileParameter = new CADInsertedFileParameter();
                    cadInsertedFileParameter.ParameterType = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown;
                    cadInsertedFileParameter.ParameterName = parameterInRevitFile.Definition.Name;
                    // The value is the RevitLevelID of the matching selected floor, so that floor
                    // must be set when the parameter exists.
                    cadInsertedFileParameter.ParameterValueText = (builtInParameter == BuiltInParameter.FAMILY_TOP_LEVEL_PARAM ? floors.TopFloor : floors.BaseFloor).RevitLevelID;
                    cadInsertedFileParameter.IsTypeParameter = false;
                    cadInsertedFileParameter.ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter;

                    instanceParameter.Add(cadInsertedFileParameter);
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Serializes the tree to raw XML bytes, without Base64, and returns an empty array when no
        /// tree is bound. SaveBDSToElementAsync(byte[]) encodes these bytes for storage.
        /// </summary>
        public byte[] GetBDSAsByteArray()
        {
            if (BaseDocumentsSettings == null) return Array.Empty<byte>();

            using (MemoryStream ms = new MemoryStream())
            {
                HelperXml<EaxBaseDocumentsSettings>.Write(BaseDocumentsSettings, ms);
                byte[] bdsAsArray = ms.ToArray();
                return bdsAsArray;
            }
        }

        /// <summary>
        /// Binds a tree to this object: it sets the back-references, takes or creates the first
        /// EaxDocument, requires a Floors node and makes sure at least one shaft exists. It links
        /// the inserted-object, component and inserted-file collections, so those must be present.
        /// Finally it resolves the stored top and base ids into Floor objects.
        /// </summary>
        public void SetBDS(EaxBaseDocumentsSettings bds)
        {
            // Initialize a new document
            if (bds == null)
            {
                BaseDocumentsSettings = new EaxBaseDocumentsSettings();
            }
            else
            {
                BaseDocumentsSettings = bds;
            }
            BaseDocumentsSettings.pBimInformation = this;
            if (BaseDocumentsSettings.EaxDocuments != null) BaseDocumentsSettings.EaxDocuments.pBimInformation = this;
            m_EaxDocument = BaseDocumentsSettings.EaxDocuments.Items.FirstOrDefault();

            if (m_EaxDocument == null)
            {
                m_EaxDocument = new EaxDocument();
                m_EaxDocument.pBimInformation = this;
                List<EaxDocument> r = new List<EaxDocument>();
                r.Add(m_EaxDocument);

                // A new document replaces Items with a single-element array.
                BaseDocumentsSettings.EaxDocuments.Items = r.ToArray();
            }

            m_EaxDocument.pBimInformation = this;
            // Set Parent
            m_EaxDocument.Parent = BaseDocumentsSettings.EaxDocuments;

            Floors floors = Floors;
            if (floors == null)
            {
                // ReadBDSFromAsync and CreateNew turn this exception into a null result.
                throw new ArgumentException("Floors node not found in BDS.");
            }

            // Read floors
            string RevitTopLevelID = m_EaxDocument.TransportationProposal.BimInformation.RevitTopLevelID;
            string RevitBaseLevelID = m_EaxDocument.TransportationProposal.BimInformation.RevitBaseLevelID;

            EaxShafts shafts = m_EaxDocument.Shafts;
            if(shafts == null)
            {
                shafts = new EaxShafts();
                m_EaxDocument.Shafts = shafts;
            }
            shafts.Parent = m_EaxDocument;
            shafts.pBimInformation = this;
            if (shafts.Items == null)
            {
                shafts.Items = new List<EaxShaft>();
            }
            // Guarantees at least one shaft entry for code that reads the first shaft.
            if (shafts.Items.Count == 0)
            {
                shafts.AddNew();
            }

            string[] BIMRevitElementUniqueIDs = this.BIMRevitElementUniqueIDs;

            // Set Parent
            CADInsertedObjects cadInsertedObjects = this.CADInsertedObjects;
            cadInsertedObjects.pBimInformation = this;

            LDBimComps ldbimComps = this.LDBimComps;
            ldbimComps.pBimInformation = this;

            CADInsertedFiles cadInsertedFiles = this.CADInsertedFiles;
            cadInsertedFiles.pBimInformation = this;

            string FamilyPrefix = this.FamilyPrefix;

            string SelectedBimImportOptions = this.SelectedBimImportOptions;

            // Turns the stored level id strings into Floor objects. This is the opposite of
            // UpdateBDSWithState.
            floors.TopFloor = floors.GetFloorByRevitID(RevitTopLevelID);
            floors.BaseFloor = floors.GetFloorByRevitID(RevitBaseLevelID);
            // Only a new tree gets its coordinate systems computed; a loaded tree keeps its stored
            // ones.
            if (bds == null) TransformLocation();
        }

        /// <summary>
        /// Writes the bound tree as Base64 into the element's storage and returns the text written,
        /// or null.
        /// </summary>
        public Task<string> SaveToAsync(AsyncContext asyncContext, Element element)
        {
            return SaveBDSToElementAsync(asyncContext, element, BaseDocumentsSettings);
        }

        public string SaveTo(Element element)
        {
            return SaveBDSToElement(element, BaseDocumentsSettings);
        }

        /// <summary>
        /// Writes the exchange file, serialized to text, into the element's storage.
        /// </summary>
        public Task<string> SaveBimToAsync(AsyncContext asyncContext, Element element)
        {
            return SaveBimExchangeInfoToElementAsync(asyncContext, element, BimExchangeInfo);
        }

        public static async Task<BimExchangeFile> GetBimExchangeInfoFromFamilyAsync(AsyncContext asyncContext, FamilyInstance familyInstance)
        {
            Tuple<BimExchangeFile, string> pair = await GetBimExchangeInfoAsClassAndStringFromFamilyAsync(asyncContext, familyInstance);
            return pair?.Item1;
        }

        /// <summary>
        /// Searches for exchange text on the instance, then its type, then its family. If all three
        /// are empty, it opens the family document, reads from its owner family and closes it
        /// without saving. It returns null when nothing is found. Otherwise it returns the parsed
        /// object together with the raw text, after saving a debug copy.
        /// </summary>
        public static async Task<Tuple<BimExchangeFile, string>> GetBimExchangeInfoAsClassAndStringFromFamilyAsync(AsyncContext asyncContext, FamilyInstance familyInstance)
        {
            string content = await ExtensibleStorage.ReadBimFromExtensibleStorageAsync(asyncContext, familyInstance);
            if (string.IsNullOrEmpty(content))
            {
                content = await ExtensibleStorage.ReadBimFromExtensibleStorageAsync(asyncContext, familyInstance.Symbol);
            }
            if (string.IsNullOrEmpty(content))
            {
                content = await ExtensibleStorage.ReadBimFromExtensibleStorageAsync(asyncContext, familyInstance.Symbol.Family);
            }
            if (string.IsNullOrEmpty(content))
            {
                // Switches to BimRevitContext before EditFamily opens the family document.
                await BimRevitContext.SwitchToAsync();
                Family family = familyInstance.Symbol.Family;
                Document document = family.Document;
                Document familyDocument = document.EditFamily(family);
                content = await ExtensibleStorage.ReadBimFromExtensibleStorageAsync(asyncContext, familyDocument.OwnerFamily);
                familyDocument.Close(false);
            }
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            Helper.SaveDebugBDS(familyInstance, ".bimExchangeInfo-as-loaded.xml", content);
            BimExchangeFile bimExchangeInfo = BimExchangeFile.ReadFromString(content);
            return new Tuple<BimExchangeFile, string>(bimExchangeInfo, content);
        }

        public static Task<string> SaveBimExchangeInfoToElementAsync(AsyncContext asyncContext, Element element, BimExchangeFile bimExchangeInfo)
        {
            // A null exchange file serializes to null, and the next call stores that as an empty
            // string.
            string bimExchangeInfoAsString = bimExchangeInfo?.WriteToString();
            return SaveBimExchangeInfoToElementAsync(asyncContext, element, bimExchangeInfoAsString);
        }

        /// <summary>
        /// Returns the text it wrote, or null when the storage write fails.
        /// </summary>
        public static async Task<string> SaveBimExchangeInfoToElementAsync(AsyncContext asyncContext, Element element, string bimExchangeInfo)
        {
            if (bimExchangeInfo == null) bimExchangeInfo = string.Empty;
            Helper.SaveDebugBDS(element, ".bimExchangeInfo-as-saved.xml", bimExchangeInfo);
            if (await ExtensibleStorage.WriteBimToExtensibleStorageAsync(asyncContext, element, bimExchangeInfo)) return bimExchangeInfo;
            return null;
        }

        public static async Task<EaxBaseDocumentsSettings> GetBDSFromFamilyAsync(AsyncContext asyncContext, FamilyInstance familyInstance)
        {
            Tuple<EaxBaseDocumentsSettings, string> pair = await GetBDSAndStringFromFamilyAsync(asyncContext, familyInstance);
            return pair?.Item1;
        }

        /// <summary>
        /// Uses the same four-step lookup as the exchange reader, but the stored text is Base64.
        /// The decoded bytes are read twice: once as text for the debug copy and the result, and
        /// once parsed as XML. Invalid Base64 throws FormatException from Convert.FromBase64String.
        /// The method returns null only when both the text and the parsed tree are empty.
        /// </summary>
        public static async Task<Tuple<EaxBaseDocumentsSettings, string>> GetBDSAndStringFromFamilyAsync(AsyncContext asyncContext, FamilyInstance familyInstance)
        {
            string content = await ExtensibleStorage.ReadFromExtensibleStorageAsync(asyncContext, familyInstance);
            if (string.IsNullOrEmpty(content))
            {
                content = await ExtensibleStorage.ReadFromExtensibleStorageAsync(asyncContext, familyInstance.Symbol);
            }
            if (string.IsNullOrEmpty(content))
            {
                content = await ExtensibleStorage.ReadFromExtensibleStorageAsync(asyncContext, familyInstance.Symbol.Family);
            }
            if (string.IsNullOrEmpty(content))
            {
                await BimRevitContext.SwitchToAsync();
                Family family = familyInstance.Symbol.Family;
                Document document = family.Document;
                Document familyDocument = document.EditFamily(family);
                content = await ExtensibleStorage.ReadFromExtensibleStorageAsync(asyncContext, familyDocument.OwnerFamily);
                familyDocument.Close(false);
            }
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            string bds = "";
            byte[] contentArray = Convert.FromBase64String(content);
            using (MemoryStream ms = new MemoryStream(contentArray))
            {
                using (StreamReader reader = new StreamReader(ms))
                {
                    bds = await reader.ReadToEndAsync();
                }
            }
            EaxBaseDocumentsSettings eaxBaseDocumentsSettings;
            using (MemoryStream ms = new MemoryStream(contentArray))
            {
                eaxBaseDocumentsSettings = HelperXml<EaxBaseDocumentsSettings>.XmlRead(ms, "");
            }
            if (string.IsNullOrEmpty(bds) && eaxBaseDocumentsSettings == null)
            {
                return null;
            }
            // Saves the decoded XML, not the Base64 text, as the debug copy.
            Helper.SaveDebugBDS(familyInstance, ".bds-as-loaded.xml", bds);
            return new Tuple<EaxBaseDocumentsSettings, string>(eaxBaseDocumentsSettings, bds);
        }

        /// <summary>
        /// Serializes the tree to XML and stores it as Base64 without line breaks. In Debug mode it
        /// also writes the XML to a debug file. A null tree is stored as an empty string.
        /// </summary>
        public static string SaveBDSToElement(Element element, EaxBaseDocumentsSettings bds)
        {
            string bdsAsString = null;
            if (bds != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    HelperXml<EaxBaseDocumentsSettings>.Write(bds, ms);
                    bdsAsString = Convert.ToBase64String(ms.ToArray(), Base64FormattingOptions.None);
                    if (Common.XML.Configuration.TheConfiguration.Mode == Common.XML.Configuration.OperationMode.Debug)
                    {
                        string filename = Helper.GetDebugBDSFilename(element, ".bds-as-saved.xml");
                        HelperXml<EaxBaseDocumentsSettings>.Write(bds, filename);
                    }
                }
            }
            return SaveBDSToElement(element, bdsAsString);
        }

        /// <summary>
        /// Saving basic Base64 encoded information
        /// </summary>
        /// <returns></returns>
        public static string SaveBDSToElement(Element element, string bds)
        {
            // Null is stored as an empty string, so the element always receives a value. The
            // method returns that string, or null when the write fails.
            if (bds == null)
            {
                bds = string.Empty;
            }
            if (ExtensibleStorage.WriteToExtensibleStorage(element, bds))
                return bds;
            return null;
        }

        /// <summary>
        /// Saving basic Base64 encoded information
        /// </summary>
        /// <returns></returns>
        public static Task<string> SaveBDSToElementAsync(AsyncContext asyncContext, Element element, EaxBaseDocumentsSettings bds)
        {
            string bdsAsString = null;
            if (bds != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    HelperXml<EaxBaseDocumentsSettings>.Write(bds, ms);
                    bdsAsString = Convert.ToBase64String(ms.ToArray(), Base64FormattingOptions.None);
                    if (Common.XML.Configuration.TheConfiguration.Mode == Common.XML.Configuration.OperationMode.Debug)
                    {
                        string filename = Helper.GetDebugBDSFilename(element, ".bds-as-saved.xml");
                        HelperXml<EaxBaseDocumentsSettings>.Write(bds, filename);
                    }
                }
            }
            return SaveBDSToElementAsync(asyncContext, element, bdsAsString);
        }
        public static async Task<string> SaveBDSToElementAsync(AsyncContext asyncContext, Element element, string bds)
        {
            if (bds == null)
            {
                bds = string.Empty;
            }
            if (await ExtensibleStorage.WriteToExtensibleStorageAsync(asyncContext, element, bds))
                return bds;
            return null;
        }
        /// <summary>
        /// Encodes bytes such as those from GetBDSAsByteArray. A null or empty array is stored as
        /// an empty string, and Debug mode writes the bytes as text to a debug file.
        /// </summary>
        public static Task<string> SaveBDSToElementAsync(AsyncContext asyncContext, Element element, byte[] bds)
        {
            string bdsAsString = null;
            if (bds?.Length > 0)
            {
                bdsAsString = Convert.ToBase64String(bds, Base64FormattingOptions.None);
                if (Common.XML.Configuration.TheConfiguration.Mode == Common.XML.Configuration.OperationMode.Debug)
                {
                    Helper.SaveDebugBDS(element, ".bds-as-saved.xml", Helper.BytesToString(bds));
                }
            }
            return SaveBDSToElementAsync(asyncContext, element, bdsAsString);
        }

        /// <summary>
        /// Uses only the first arrangement solution flagged as current, and the first applied
        /// elevator's selected duty record. The name is MF_DESC1, or else PackageModelDesc, or else
        /// the translated "Unknown". When full is set, " - " plus ElevatorName, or else
        /// ElevatorCode, is appended. The method returns null when no solution is current or no
        /// record exists.
        /// </summary>
        public string GetElevatorName(bool full)
        {
            if (m_EaxDocument?.TransportationProposal?.ArrangementSolutions == null) return null;
            foreach (var currentSolution in m_EaxDocument.TransportationProposal.ArrangementSolutions)
            {
                if (!currentSolution.IsCurrentOne)
                {
                    continue;
                }
                if (currentSolution.ArrangementSolutionAppliedElevators == null) return null;
                var appliedElevator = currentSolution?.ArrangementSolutionAppliedElevators?.FirstOrDefault();
                EaxSelectedPossibleDutyRecord selectedPossibleDutyRecord = appliedElevator?.SelectedPossibleDutyRecord;
                if (selectedPossibleDutyRecord == null) return null;

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                string mfDesc = selectedPossibleDutyRecord.MF_DESC1;
                string modelDesc = selectedPossibleDutyRecord.PackageModelDesc;
                if (!string.IsNullOrEmpty(mfDesc)) sb.Append(mfDesc);
                else if (!string.IsNullOrEmpty(modelDesc)) sb.Append(modelDesc);
                else sb.Append(Common.XML.TR.Get("Unknown"));
                if (full)
                {
                    string elevatorName = selectedPossibleDutyRecord.ElevatorName;
                    string elevatorCode = selectedPossibleDutyRecord.ElevatorCode;
                    if (!string.IsNullOrEmpty(elevatorName)) sb.Append(" - ").Append(elevatorName);
                    else if (!string.IsNullOrEmpty(elevatorCode)) sb.Append(" - ").Append(elevatorCode);
                }

                string stringSus = sb.ToString();
                // ChangeExtension replaces anything after the last dot: "Model - A" becomes "Model
                // - A.rfa", while "Type 1.5" becomes "Type 1.rfa".
                return Path.ChangeExtension(stringSus, ".rfa");
            }
            return null;
        }

        /// <summary>
        /// Picks the Revit levels that bound a shaft. It starts from the stored base and top
        /// floors, or from the lowest and highest levels when those are not found. It then walks
        /// the stored floors, treating list order as bottom to top, to find the floor at the shaft
        /// bottom and the floor at the shaft top. It returns true only when the floor list is
        /// non-empty. Any exception clears both outputs and returns false.
        /// </summary>
        public bool InitalizeRevitLevels(Document document, BimExchangeLDXShaft shaft, out Level bottomLevel, out Level topLevel)
        {
            bottomLevel = null;
            topLevel = null;
            try
            {
                if (shaft == null) return false;
                Floors floors = Floors;
                if (floors == null) return false;

                FilteredElementCollector levels = new FilteredElementCollector(document);
                IOrderedEnumerable<Level> orderByElevation = levels.OfClass(typeof(Level)).Cast<Level>().OrderBy(item => item.Elevation);

                Floor floor = null;
                Floor nextFloor = null;
                List<Floor> xmlFloorList = XMLFloorList;
                int iFloors = xmlFloorList.Count;

                // Initialize levels
                if (bottomLevel == null)
                {
                    // A stored id that parses as an integer is compared with ElementId.Value;
                    // otherwise it is treated as a UniqueId.
                    if (Int32.TryParse(floors.BaseFloor.RevitLevelID, out int revitBaseLevelID))
                    {
                        bottomLevel = orderByElevation.FirstOrDefault(item => item.Id.Value == revitBaseLevelID);
                    }
                    else
                    {
                        bottomLevel = orderByElevation.FirstOrDefault(item => item.UniqueId == floors.BaseFloor.RevitLevelID);
                    }
                }
                if (bottomLevel == null) bottomLevel = orderByElevation.First();

                if (topLevel == null)
                {
                    if (Int32.TryParse(floors.TopFloor.RevitLevelID, out int revitTopLevelID))
                    {
                        topLevel = orderByElevation.FirstOrDefault(item => item.Id.Value == revitTopLevelID);
                    }
                    else
                    {
                        topLevel = orderByElevation.FirstOrDefault(item => item.UniqueId == floors.TopFloor.RevitLevelID);
                    }
                }
                if (topLevel == null) topLevel = orderByElevation.Last();

                // Shaft extent in millimetres. For example, Z0 0, Pit 1200, LiftTravel 6000 and
                // Head 3600 give a range from -1200 to 9600.
                double bottomElevation = shaft.Z0 - shaft.Pit;
                double topElevation = shaft.Z0 + shaft.LiftTravel + shaft.Head;

                // Calculate levels
                if (iFloors > 0)
                {
                    double bottomRise = 0.0;
                    double bottomFloorElevation = 0.0;
                    double topFloorElevation = 0.0;
                    bool isBottomFset = false;

                    if (bottomLevel != null)
                        bottomRise = DecimalFeetToMillimeter(bottomLevel.Elevation);
                    // Both ends are shifted by the starting bottom level's elevation, converted
                    // from feet to millimetres.
                    bottomElevation = bottomElevation + bottomRise;
                    topElevation = topElevation + bottomRise;
                    for (int i = 0; i < iFloors; i++)
                    {
                        floor = xmlFloorList[i];
                        if ((i + 1) < iFloors)
                        {
                            nextFloor = xmlFloorList[i + 1];
                            topFloorElevation = nextFloor.Elevation;
                        }
                        else
                        {
                            nextFloor = null;
                            topFloorElevation = double.MinValue;
                        }
                        bottomFloorElevation = floor.Elevation;

                        if (isBottomFset == false)
                        {
                            // The bottom floor is the first one that lies at or below the shaft
                            // bottom while the next floor is above it, or that lies above the
                            // shaft bottom. With floors at 0, 3000, 6000, 9000 and 12000 and a
                            // bottom of -1200, floor 0 is chosen because 0 > -1200.
                            if ((IsLess(bottomFloorElevation, bottomElevation, true) && nextFloor != null && IsGreater(topFloorElevation, bottomElevation)) || IsGreater(bottomFloorElevation, bottomElevation))
                            {
                                if (Int32.TryParse(floor.RevitLevelID, out int revitBaseLevelID))
                                {
                                    // A floor id that matches no Revit level sets the output to
                                    // null here.
                                    bottomLevel = orderByElevation.FirstOrDefault(item => item.Id.Value == revitBaseLevelID);
                                }
                                else
                                {
                                    bottomLevel = orderByElevation.FirstOrDefault(item => item.UniqueId == floor.RevitLevelID);
                                }
                                isBottomFset = true;
                                continue;
                            }
                        }
                        else
                        {
                            // The top floor is the first later floor at or below the shaft top
                            // whose next floor is above it. With a top of 9600, floor 9000 is
                            // chosen because 12000 > 9600. The last floor is never chosen here, so
                            // a shaft above every floor keeps the starting top level.
                            if (
                                (topElevation > 0.0)
                                && IsLess(bottomFloorElevation, topElevation, true) && (nextFloor != null && IsGreater(topFloorElevation, topElevation)))
                            {
                                if (Int32.TryParse(floor.RevitLevelID, out int revitTopLevelID))
                                {
                                    topLevel = orderByElevation.FirstOrDefault(item => item.Id.Value == revitTopLevelID);
                                }
                                else
                                {
                                    topLevel = orderByElevation.FirstOrDefault(item => item.UniqueId == floor.RevitLevelID);
                                }
                                break;
                            }
                        }
                    }
                    return true;
                }
            }
            catch
            {
                bottomLevel = null;
                topLevel = null;
            }
            return false;
        }


        /// <summary>
        /// Angles in degrees. Values beyond ±10000 become 0. With relativeToCurrent set, the sign
        /// is shifted by 360 to match the document angle; for example, -30 against a current angle
        /// of 10 becomes 330. The result is then folded into the range from -180 to 360; for
        /// example, 725 becomes 5 and -200 becomes 160.
        /// </summary>
        public double SanityCheckAngle(double angle, bool relativeToCurrent = false)
        {
            if (angle > 10000 || angle < -10000)
                angle = 0.0;

            if (relativeToCurrent)
            {
                if (angle > 0.0 && m_EaxDocument.Angle < 0.0)
                    angle = angle - 360.0;
                if (angle < 0.0 && m_EaxDocument.Angle >= 0.0)
                    angle = angle + 360.0;
            }
            while (angle > 360.0)
                angle = angle - 360.0;
            while (angle < -180.0)
                angle = angle + 360.0;
            return angle;
        }

        /// <summary>
        /// Values closer than the given accuracy count as equal, and the result is then isEqual.
        /// Otherwise the comparison is strict. For example, IsGreater(5.0000001, 5) is false, while
        /// IsGreater(5.0000001, 5, true) is true.
        /// </summary>
        static bool IsGreater(double firstValue, double secondValue, bool isEqual = false, double accuracy = 0.000001)
        {
            if (Math.Abs(firstValue - secondValue) < accuracy)
            {
                if (isEqual) return true;
                else return false;
            }
            return firstValue > secondValue;
        }
        /// <summary>
        /// Uses the same tolerance rule for less-than; for example, IsLess(4.9999995, 5, true) is
        /// true.
        /// </summary>
        static bool IsLess(double firstValue, double secondValue, bool isEqual = false, double accuracy = 0.000001)
        {
            if (Math.Abs(firstValue - secondValue) < accuracy)
            {
                if (isEqual) return true;
                else return false;
            }
            return firstValue < secondValue;
        }

        public static XYZ GetMetricXYZ(XYZ xyz)
        {
            return GetMetricXYZ(xyz.X, xyz.Y, xyz.Z);
        }
        /// <summary>
        /// Scales each coordinate from feet to millimetres; for example, (1, 2, 0) becomes (304.8,
        /// 609.6, 0).
        /// </summary>
        public static XYZ GetMetricXYZ(double decimalFeetX, double decimalFeetY, double decimalFeetZ)
        {
            double factor = Feet2Mm;
            return new Autodesk.Revit.DB.XYZ(decimalFeetX * factor, decimalFeetY * factor, decimalFeetZ * factor);
        }
        /// <summary>
        /// Null gives 0; for example, 1524 mm gives 5 ft.
        /// </summary>
        public static double MillimeterToDecimalFeet(double? mmValue)
        {
            if (mmValue == null) return (0);
            return mmValue.Value / Feet2Mm;
        }
        /// <summary>
        /// Null gives 0; for example, 2.5 ft gives 762 mm.
        /// </summary>
        public static double DecimalFeetToMillimeter(double? feetValue)
        {
            if (feetValue == null) return (0);
            double factor = Feet2Mm;
            return feetValue.Value * factor;
        }

        #region Transform Lcoation of entire Eax

        /// <summary>
        /// Places the document in project space. Z0 takes the base floor's project elevation when a
        /// base floor exists, and the origin is (X0, Y0, Z0 + DZ0). The local system uses a plan
        /// direction rotated by Angle degrees, (-sin, cos, 0), and the vertical (0, 0, 1). The
        /// world system is derived from the local one, and then the components are transformed.
        /// </summary>
        public void TransformLocation()
        {
            HideCS locationBIMMetric = new HideCS();
            locationBIMMetric.ResetDir();
            Floors floors = Floors;
            if (floors?.BaseFloor != null) m_EaxDocument.Z0 = floors.BaseFloor.ProjectElevation;
            locationBIMMetric.SetOrigin(new HideVec(m_EaxDocument.X0, m_EaxDocument.Y0, (m_EaxDocument.Z0 + m_EaxDocument.DZ0)));

            // Set CAD root-node in left-handed LCS but hide from export
            m_EaxDocument.RootLocal.ResetDir();
            HideVec r0 = new HideVec();
            HideVec XDIR = new HideVec();
            HideVec YDIR = new HideVec();
            r0.X = m_EaxDocument.X0;
            r0.Y = m_EaxDocument.Y0;
            r0.Z = (m_EaxDocument.Z0 + m_EaxDocument.DZ0);
            // Angle is in degrees; for example, 0 gives (0, 1, 0) and 90 gives (-1, 0, 0).
            XDIR.X = -Math.Sin(m_EaxDocument.Angle * Math.PI / 180.0);
            XDIR.Y = Math.Cos(m_EaxDocument.Angle * Math.PI / 180.0);
            XDIR.Z = 0;
            YDIR.X = 0;
            YDIR.Y = 0;
            YDIR.Z = 1;
            // The plan vector fills the second slot of SetR0_YDir_ZDir and the vertical vector
            // fills the third.
            m_EaxDocument.RootLocal?.SetR0_YDir_ZDir(r0, XDIR, YDIR);
            double? wrongLength = m_EaxDocument.RootLocal?.XDIR?.GetWrongLength();
            m_EaxDocument.RootLocal?.XDIR?.IsZero(wrongLength ?? 0);

            // Create right-handed WCS, update Unit & Axis from LCS
            m_EaxDocument.RootWorld?.SetAndTransform(m_EaxDocument.RootLocal, null);

            TransformLocationLDBimComps();
        }

        /// <summary>
        /// Applies the world system to every component, and does nothing when no component list is
        /// present.
        /// </summary>
        public void TransformLocationLDBimComps()
        {
            LDBimComps?.Transform(m_EaxDocument?.RootWorld);
        }

        #endregion
    }
}
