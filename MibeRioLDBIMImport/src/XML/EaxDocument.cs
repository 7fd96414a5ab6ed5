/*
 * Represent one xtceaEaxDocument: its placement offsets and angle, its identifiers, and child
 * containers for components, inserted files and objects, the transportation proposal, shafts, BIM
 * info and import settings. Every child container is created on first read, so its getter never
 * returns null. Both creation and assignment set this document as the child's Parent. The
 * containers that carry pBimInformation copy the document's value at that moment only, so it has
 * to be set before those children are read or assigned. GetCFIDoc finds the inserted-file instance
 * that refers back to this document, UpdateCopyFromRevit prepares a copied document for another
 * base point, and GetLoopObjects exposes all eight containers to the BaseNode traversal.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Корневой элемент Eax BIM файла, соответствует элементу xtceaEaxDocument
    /// </summary>
    [XmlType(TypeName = "xtceaEaxDocument")]
    public class EaxDocument : BaseCompNode
    {
        #region Свойства

        private bool m_UseEaxShaftSingleFamilyOnly;
        private LDBimComps m_LDBimComps;
        private CADInsertedFiles m_CADInsertedFiles;
        private CADInsertedObjects m_CADInsertedObjects;
        private EaxTransportationProposal m_TransportationProposal;
        private EaxShafts m_Shafts;
        private EaxBIMInfo m_MyBIMInfo;
        private EaxLdBimImportSettings m_LdBimImportSettings;
        private EaxDocumentBIMImportSettings m_ThisDocumentBIMImportSettings;

        /// <summary>
        /// Ctor - Default
        /// </summary>
        public EaxDocument()
        {
            // False is also the field's default; it is what remains when the XML has no
            // UseEaxShaftSingleFamilyOnly element.
            m_UseEaxShaftSingleFamilyOnly = false;
        }

        /// <summary>
        /// Корневой контейнер
        /// </summary>
        [XmlIgnore]
        public BimInformation pBimInformation { get; set; }

        /// <summary>
        /// Режим создания MibeRio.LDBIM.Import.XML.EaxShaft без семейства колодца
        /// </summary>
        [XmlElement(ElementName = "UseEaxShaftSingleFamilyOnly")]
        public bool UseEaxShaftSingleFamilyOnly
        {
            get { return m_UseEaxShaftSingleFamilyOnly; }
            set { m_UseEaxShaftSingleFamilyOnly = value; }
        }

        /// <summary>
        /// Смещение размещения по X
        /// </summary>
        [XmlElement(ElementName = "X0")]
        public double X0 { get; set; }

        /// <summary>
        /// Смещение размещения по Y
        /// </summary>
        [XmlElement(ElementName = "Y0")]
        public double Y0 { get; set; }

        /// <summary>
        /// Смещение размещения по Z
        /// </summary>
        [XmlElement(ElementName = "Z0")]
        public double Z0 { get; set; }

        /// <summary>
        /// Дополнительное смещение размещения по Z
        /// </summary>
        [XmlElement(ElementName = "DZ0")]
        public double DZ0 { get; set; }

        /// <summary>
        /// Угол размещения
        /// </summary>
        [XmlElement(ElementName = "Angle")]
        public double Angle { get; set; }

        /// <summary>
        /// ID родительского объекта в Revit-модели
        /// </summary>
        [XmlElement(ElementName = "CADParentObjectID")]
        public string CADParentObjectID { get; set; }

        /// <summary>
        /// Обозначения документов
        /// </summary>
        [XmlElement(ElementName = "DocumentDesignation")]
        public string DocumentDesignation { get; set; }

        /// <summary>
        /// Коллекция объектов MibeRio.LDBIM.Import.XML.LDBimComps
        /// </summary>
        [XmlElement(ElementName = "LDBimComps")]
        public LDBimComps LDBimComps
        {
            get
            {
                // The new container takes Parent and pBimInformation from this document as they
                // are now; a later change to the document's pBimInformation is not passed down.
                if (m_LDBimComps == null)
                {
                    m_LDBimComps = new LDBimComps();
                    m_LDBimComps.Parent = this;
                    m_LDBimComps.pBimInformation = pBimInformation;
                }

                return m_LDBimComps;
            }
            set
            {
                // Assigning a container, as XmlSerializer does while reading, links it to this
                // document and overwrites its pBimInformation with the document's current value,
                // which may still be null at that point.
                m_LDBimComps = value;
                if (m_LDBimComps != null)
                {
                    m_LDBimComps.Parent = this;
                    m_LDBimComps.pBimInformation = pBimInformation;
                }
            }
        }

        /// <summary>
        /// Коллекция объектов MibeRio.LDBIM.Import.XML.CADInsertedFile
        /// </summary>
        [XmlElement(ElementName = "CADInsertedFiles")]
        public CADInsertedFiles CADInsertedFiles
        {
            get
            {
                // Same rule as LDBimComps: the pBimInformation stored here is the document's value
                // at creation time.
                if (m_CADInsertedFiles == null)
                {
                    m_CADInsertedFiles = new CADInsertedFiles();
                    m_CADInsertedFiles.Parent = this;
                    m_CADInsertedFiles.pBimInformation = pBimInformation;
                }

                return m_CADInsertedFiles;
            }
            set
            {
                m_CADInsertedFiles = value;
                if (m_CADInsertedFiles != null)
                {
                    m_CADInsertedFiles.Parent = this;
                    m_CADInsertedFiles.pBimInformation = pBimInformation;
                }
            }
        }

        /// <summary>
        /// Контейнер для менее сложных элементов
        /// </summary>
        [XmlElement(ElementName = "CADInsertedObjects")]
        public CADInsertedObjects CADInsertedObjects
        {
            get
            {
                if (m_CADInsertedObjects == null)
                {
                    m_CADInsertedObjects = new CADInsertedObjects();
                    m_CADInsertedObjects.pBimInformation = pBimInformation;
                    m_CADInsertedObjects.Parent = this;
                }

                return m_CADInsertedObjects;
            }
            set
            {
                m_CADInsertedObjects = value;
                if (m_CADInsertedObjects != null)
                {
                    m_CADInsertedObjects.Parent = this;
                    m_CADInsertedObjects.pBimInformation = pBimInformation;
                }
            }
        }

        /// <summary>
        /// Уровень детализации Revit
        /// </summary>
        [XmlElement(ElementName = "RevitLevelOfDetail")]
        public string LOD { get; set; }

        /// <summary>
        /// Специализация файла
        /// </summary>
        public string DocumentType { get; set; }

        /// <summary>
        /// Коллекция объектов MibeRio.LDBIM.Import.XML.TransportationProposalPackageGroup.
        /// </summary>
        [XmlElement(ElementName = "TransportationProposal")]
        public EaxTransportationProposal TransportationProposal
        {
            get
            {
                if (m_TransportationProposal == null)
                {
                    // The proposal is linked back twice, through pEaxDocument and through Parent,
                    // and both links are set on creation and on assignment alike.
                    m_TransportationProposal = new EaxTransportationProposal();
                    m_TransportationProposal.pEaxDocument = this;
                    m_TransportationProposal.Parent = this;
                }

                return m_TransportationProposal;
            }
            set
            {
                m_TransportationProposal = value;
                if (m_TransportationProposal != null)
                {
                    m_TransportationProposal.pEaxDocument = this;
                    m_TransportationProposal.Parent = this;
                }
            }
        }

        /// <summary>
        /// Список вариантов ShaftEaxShafts
        /// </summary>
        [XmlElement(ElementName = "Shafts")]
        public EaxShafts Shafts
        {
            get
            {
                if (m_Shafts == null)
                {
                    m_Shafts = new EaxShafts();
                    m_Shafts.pBimInformation = pBimInformation;
                    m_Shafts.Parent = this;
                }

                return m_Shafts;
            }
            set
            {
                m_Shafts = value;
                if (m_Shafts != null)
                {
                    m_Shafts.pBimInformation = pBimInformation;
                    m_Shafts.Parent = this;
                }
            }
        }

        /// <summary>
        /// Свойства узлов архитектуры
        /// </summary>
        [XmlElement(ElementName = "MyBIMInfo")]
        public EaxBIMInfo MyBIMInfo
        {
            get
            {
                if (m_MyBIMInfo == null)
                {
                    // BIM info and the two settings nodes below carry no pBimInformation; only
                    // Parent is set for them.
                    m_MyBIMInfo = new EaxBIMInfo();
                    m_MyBIMInfo.Parent = this;
                }

                return m_MyBIMInfo;
            }
            set
            {
                m_MyBIMInfo = value;
                if (m_MyBIMInfo != null)
                    m_MyBIMInfo.Parent = this;
            }
        }

        /// <summary>
        /// Настройки загрузки
        /// </summary>
        [XmlElement(ElementName = "LOD")]
        public EaxLdBimImportSettings LdBimImportSettings
        {
            get
            {
                if (m_LdBimImportSettings == null)
                {
                    m_LdBimImportSettings = new EaxLdBimImportSettings();
                    m_LdBimImportSettings.Parent = this;
                }

                return m_LdBimImportSettings;
            }
            set
            {
                m_LdBimImportSettings = value;
                if (m_LdBimImportSettings != null)
                    m_LdBimImportSettings.Parent = this;
            }
        }

        /// <summary>
        ///  Префикс семейств, если задан
        /// </summary>
        public string FamilyPrefix { get; set; }

        /// <summary>
        /// Свойства генерируемые в рамках этого документа
        /// </summary>
        [XmlElement(ElementName = "ThisDocumentBIMImportSettings")]
        public EaxDocumentBIMImportSettings ThisDocumentBIMImportSettings
        {
            get
            {
                if (m_ThisDocumentBIMImportSettings == null)
                {
                    m_ThisDocumentBIMImportSettings = new EaxDocumentBIMImportSettings();
                    m_ThisDocumentBIMImportSettings.Parent = this;
                }

                return m_ThisDocumentBIMImportSettings;
            }
            set
            {
                m_ThisDocumentBIMImportSettings = value;
                if (m_ThisDocumentBIMImportSettings != null)
                    m_ThisDocumentBIMImportSettings.Parent = this;
            }
        }

        #endregion

        #region Специфичные методы

        /// <summary>
        /// Получить экземпляр вставленного файла, ссылающийся на этот документ
        /// </summary>
        /// <returns>Экземпляр вставленного файла, ссылающийся на этот документ, или null</returns>
        public CADInsertedFileInstanceDocument GetCFIDoc()
        {
            CADInsertedFile cadIFDoc = null;
            // Reading CADInsertedFiles creates an empty container if none exists, so this lookup
            // has that side effect; the test guards against a null Items list.
            if(this.CADInsertedFiles?.Items == null) return null;

            foreach (var itemCADIF in this.CADInsertedFiles.Items)
            {
                // The geometry key is compared with the GUID's default string form, lowercase hex
                // with hyphens, by case-sensitive equality. The loop does not stop at a match, so
                // when several files qualify the last one wins.
                if (itemCADIF.EaxGeometryKey == this.ObjectGUID.ToString())
                {
                    cadIFDoc = itemCADIF;
                }
            }

            // если файл нашли, ищем экземпляр со ссылкой на этот документ
            if (cadIFDoc?.Instances?.Items != null)
            {
                foreach (var itemCADIFI in cadIFDoc.Instances.Items)
                {
                    // The search stops at the first instance whose EaxCompRef equals this
                    // ObjectGUID. If that instance is not a CADInsertedFileInstanceDocument, the
                    // as-cast yields null and no later instance is checked.
                    if (itemCADIFI.EaxCompRef == this.ObjectGUID)
                    {
                        return itemCADIFI as CADInsertedFileInstanceDocument;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Обновить данные из Revit-модели
        /// </summary>
        /// <param name="basePointUniqueID">ID базовой точки, в которую будет вставлен данный документ</param>
        public void UpdateCopyFromRevit(string basePointUniqueID)
        {
            // Called first, while the document still holds its inserted files and objects.
            UpdateElementsGuid();

            // Each call appends the suffix again: "A1" becomes "A1 - Copy" and a second call gives
            // "A1 - Copy - Copy"; a null designation becomes " - Copy".
            DocumentDesignation = DocumentDesignation + " - Copy";
            // The null-conditional operators never skip here because the getters create missing
            // containers, so the copy always starts with no inserted files or objects.
            this.CADInsertedFiles?.Clear();
            this.CADInsertedObjects?.Clear();
            CADParentObjectID = basePointUniqueID;

            List<string> ids = new List<string>();

            // Reading MyBIMInfo creates it if absent. The ID array is replaced by an empty one
            // only when it has entries, and an empty array is left alone, so either way the copy
            // ends with no Revit element IDs.
            if (MyBIMInfo?.BIMRevitElementUniqueIDs?.Length > 0) MyBIMInfo.BIMRevitElementUniqueIDs = ids.ToArray();
        }

        #endregion

        /// <summary>
        /// Each getter creates its container if missing, so the list always holds eight non-null
        /// nodes in this fixed order; walking a fresh document therefore fills in all eight.
        /// </summary>
        internal override List<BaseNode> GetLoopObjects()
        {
            var result = new List<BaseNode>();
            result.Add(LDBimComps);
            result.Add(CADInsertedFiles);
            result.Add(CADInsertedObjects);
            result.Add(TransportationProposal);
            result.Add(Shafts);
            result.Add(MyBIMInfo);
            result.Add(LdBimImportSettings);
            result.Add(ThisDocumentBIMImportSettings);
            return result;
        }
    }
}
