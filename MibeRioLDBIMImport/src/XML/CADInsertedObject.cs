using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Корневой элемент Eax BIM файла, соответствует элементу xtceaEaxCADInsertedObject
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "xtceaEaxCADInsertedObject")]
    [XmlInclude(typeof(CADInsertedObjectShaftHole))]
    public class CADInsertedObject : BaseNode
    {
        #region Свойства

        /// <summary>
        /// Backing field for InstanceParameters. It stays null until the getter first reads it or
        /// XmlSerializer assigns the list.
        /// </summary>
        private List<CADInsertedFileParameter> m_InstanceParameters;

        /// <summary>
        /// Ctor - Default
        /// </summary>
        public CADInsertedObject()
        {
        }

        /// <summary>
        /// Порядковый номер элемента в Shafts
        /// </summary>
        public int IX { get; set; }

        /// <summary>
        /// ID элемента в Revit-модели
        /// </summary>
        public string RevitObjectID { get; set; }

        /// <summary>
        /// Ключ геометрии элемента
        /// </summary>
        public string EaxGeometryKey { get; set; }

        /// <summary>
        /// EaxCompRef файла Па-Ра из которого необходимо использовать параметры при создании элемента в модели
        /// если ссылка не нашла ТЕКУЩИЙ актуальный вложенный документ, то должен быть взят корневой
        /// </summary>
        public Guid EaxCompRef { get; set; }

        /// <summary>
        /// Тег синхронизации
        /// </summary>
        public string CadSyncType { get; set; }

        /// <summary>
        /// Размеры файла
        /// </summary>
        public string InsertedCADDimensions { get; set; }

        /// <summary>
        /// Тип InsertedCAD файла станция/вентиляционная шахта/пивод лебедки
        /// </summary>
        [XmlAttribute(AttributeName = "type")]
        public string ObjectType { get; set; }

        /// <summary>
        /// Список параметров семейств Па-Ра соответствующих параметрам семейств модели
        /// </summary>
        [XmlArray(ElementName = "InstanceParameters")]
        [XmlArrayItem(ElementName = "xtceaEaxCADInsertedFileParameter")]
        public List<CADInsertedFileParameter> InstanceParameters
        {
            get
            {
                // On first read the getter creates an empty list, so the getter never returns
                // null. The ?. checks on InstanceParameters elsewhere therefore never
                // short-circuit.
                if (m_InstanceParameters == null)
                {
                    m_InstanceParameters = new List<CADInsertedFileParameter>();
                }

                return m_InstanceParameters;
            }
            set
            {
                // Every item in an assigned list gets its back link set, so pBimInformation
                // resolves through pCADInsertedObject. A null value is stored as it is, and the
                // next get replaces it with an empty list.
                m_InstanceParameters = value;
                if (m_InstanceParameters != null)
                {
                    foreach (CADInsertedFileParameter item in m_InstanceParameters)
                    {
                        item.pCADInsertedObject = this;
                    }
                }
            }
        }

        /// <summary>
        /// Контейнер для элементов без геометрии CADInsertedObject
        /// </summary>
        [XmlIgnore]
        public CADInsertedObjects pCADInsertedObjects { get; set; }

        /// <summary>
        /// Корневой контейнер BimInformation
        /// </summary>
        [XmlIgnore]
        public BimInformation pBimInformation => pCADInsertedObjects?.pBimInformation;

        #endregion

        #region Специфичные методы для работы со списками

        /// <summary>
        /// Очистить список дочерних объектов
        /// </summary>
        public void ClearParameters()
        {
            InstanceParameters?.Clear();
        }

        /// <summary>
        /// Удалить дочерний элемент
        /// </summary>
        /// <param name="child">Объект к удалению</param>
        /// <returns></returns>
        public bool? RemoveParameter(CADInsertedFileParameter child)
        {
            return InstanceParameters?.Remove(child);
        }

        /// <summary>
        /// Добавить новый объект
        /// </summary>
        /// <returns></returns>
        public CADInsertedFileParameter AddNewParameter()
        {
            // The item is created with its back link already set. It is added through the
            // getter, so it is stored even before the list has been read.
            var newItem = new CADInsertedFileParameter();

            newItem.pCADInsertedObject = this;

            InstanceParameters.Add(newItem);

            return newItem;
        }

        /// <summary>
        /// Добавить копию sourceCADInsertedFileInstanceParameter сли цо=его не было или вернуть существующий с совпадающим ObjectGUID
        /// (на случай если объект уже был добавлен)
        /// </summary>
        /// <param name="sourceCADInsertedFileInstanceParameter">Объект-источник для клонирования</param>
        /// <returns></returns>
        public CADInsertedFileParameter AddNewCopyParameterFrom(CADInsertedFileParameter sourceCADInsertedFileInstanceParameter)
        {
            if (sourceCADInsertedFileInstanceParameter == null)
                return null;

            // The lookup is by ObjectGUID, so a second call with the same source returns the
            // stored item and does not add a duplicate.
            var newItem = FindCADInsertedFileParameterByObjectGUID(sourceCADInsertedFileInstanceParameter.ObjectGUID);
            if (newItem == null)
            {
                // Adds a clone rather than the source object, so the source keeps its own owner.
                // The lookup above has already read the getter, so the backing field is set.
                newItem = HelperXml<CADInsertedFileParameter>.Clone(sourceCADInsertedFileInstanceParameter);
                if (newItem != null)
                    m_InstanceParameters?.Add(newItem);
            }

            // The back link is set on both paths, so an existing item found by ObjectGUID is also
            // re-attached to this object.
            if (newItem != null)
                newItem.pCADInsertedObject = this;

            return newItem;
        }

        /// <summary>
        /// Обновить значения параметров семейств CADInsertedObject из параметров Revit-семейства
        /// </summary>
        /// <param name="familyInstance">Семейство из которого необходимо взять параметры</param>
        public void UpdateFromRevitParametersCore(FamilyInstance familyInstance)
        {
            // Reading InstanceParameters through the getter makes sure the backing list exists
            // before AddNewParameter is called below.
            var cfip_list = InstanceParameters;

            foreach (Parameter item in familyInstance.Parameters)
            {
                // пропускаем системные параметры.
                try
                {
                    // A parameter id is skipped when the BuiltInParameter enum name it formats to
                    // is not a plain integer. Any exception from the cast or formatting is
                    // swallowed, and the parameter is then processed.
                    if (!Int32.TryParse(((BuiltInParameter)item.Id.Value).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture,
                            out _))
                        continue;
                }
                catch (Exception)
                {
                }

                var name = item.Definition.Name;
                switch (name.ToUpperInvariant())
                {
                    // These names, compared in upper case, are never copied into
                    // InstanceParameters.
                    case "EDIT THIS FAMILY":
                    case "FIND2RFASERVICE":
                    case "GEOREGIONCODE":
                        break;

                    default:

                        // ищем параметр с таким же именем в входных данных из Па-Ра
                        try
                        {
                            CADInsertedFileParameter cfip = null;
                            // The search matches by exact, case-sensitive ParameterName. Only the
                            // first match is used.
                            foreach (CADInsertedFileParameter item2 in cfip_list)
                            {
                                if (item2.ParameterName != item.Definition.Name)
                                    continue;

                                cfip = item2;
                                break;
                            }

                            // если такого нет, то создаём
                            if (null == cfip)
                            {
                                // A parameter that has no entry yet is added in DefaultParameter
                                // mode, so that mode always decides the read for a newly added
                                // entry.
                                cfip = AddNewParameter();
                                cfip.ParameterName = item.Definition.Name;
                                cfip.ParameterMode =
                                    CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter;
                            }

                            // получить значение обратно из Revit возможно
                            var isModeReqested = (cfip.ParameterMode &
                                                  CADInsertedFileParameter.CADInsertedFileInstanceParameterMode
                                                      .TypeParameter) == CADInsertedFileParameter
                                                      .CADInsertedFileInstanceParameterMode.TypeParameter;

                            cfip.SetParameterValueFromRevit(item, isModeReqested);
                        }
                        catch (Exception)
                        {
                        }

                        break;
                }
            }
        }


        /// <summary>
        /// Найти объект по ObjectGUID
        /// </summary>
        /// <param name="objectGUID">Искомый ObjectGUID</param>
        /// <returns>Результат поиска или null</returns>
        public CADInsertedFileParameter FindCADInsertedFileParameterByObjectGUID(Guid objectGUID)
        {
            // This is a linear search over the list, and it returns the first match. It cannot
            // throw on an empty list, because the getter never yields null.
            foreach (var item in InstanceParameters)
            {
                if (item.ObjectGUID == objectGUID)
                    return item;
            }

            return null;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The list holds only the parameters, so nested traversal from this node reaches
        /// InstanceParameters only.
        /// </summary>
        internal override List<BaseNode> GetLoopObjects()
        {
            var result = new List<BaseNode>();
            result.AddRange(InstanceParameters);
            return result;
        }

        #endregion
    }

    /// <summary>
    /// Контейнер для дочерних элементов CADInsertedFiles
    /// </summary>
    public class CADInsertedObjects : BaseNode
    {
        private List<CADInsertedObject> m_Items;

        /// <summary>
        /// Ctor - Default
        /// </summary>
        public CADInsertedObjects()
        {
        }

        /// <summary>
        /// Коллекция дочерних элементов
        /// </summary>
        [XmlElement(ElementName = "xtceaEaxCADInsertedObject")]
        public List<CADInsertedObject> Items
        {
            get
            {
                if (m_Items == null)
                {
                    m_Items = new List<CADInsertedObject>();
                }

                return m_Items;
            }
            set
            {
                // Back links are set only for a non-empty list. A null value is replaced by an
                // empty list on the next get.
                m_Items = value;
                if (m_Items?.Count > 0)
                {
                    foreach (CADInsertedObject item in m_Items)
                    {
                        item.pCADInsertedObjects = this;
                    }
                }
            }
        }

        /// <summary>
        /// Корневой контейнер BimInformation
        /// </summary>
        [XmlIgnore]
        public BimInformation pBimInformation { get; set; }

        #region Специфичные методы для работы со списками

        /// <summary>
        /// Очистить список дочерних объектов
        /// </summary>
        public void Clear()
        {
            Items?.Clear();
        }

        /// <summary>
        /// Удалить дочерний элемент
        /// </summary>
        /// <param name="child">Удаляемый объект</param>
        /// <returns></returns>
        public bool? Remove(CADInsertedObject child)
        {
            return Items?.Remove(child);
        }

        /// <summary>
        /// Добавить новый объект
        /// </summary>
        /// <returns></returns>
        public CADInsertedObject AddNew()
        {
            var newItem = new CADInsertedObject();

            newItem.pCADInsertedObjects = this;

            // The item is added through the getter, so it is stored even before Items has been read.
            Items.Add(newItem);

            return newItem;
        }

        /// <summary>
        /// Добавить копию sourceCADInsertedObject сли цо=его не было или вернуть существующий с совпадающим ObjectGUID
        /// (на случай если объект уже был добавлен)
        /// </summary>
        /// <param name="sourceCADInsertedObject">Объект-источник для клонирования</param>
        /// <returns></returns>
        public CADInsertedObject AddNewCopyFrom(CADInsertedObject sourceCADInsertedObject)
        {
            if (sourceCADInsertedObject == null)
                return null;

            // Deduplication is by ObjectGUID. An existing match is returned in place of a new
            // clone.
            var newItem = FindCADInsertedObjectByObjectGUID(sourceCADInsertedObject.ObjectGUID);
            if (newItem == null)
            {
                newItem = HelperXml<CADInsertedObject>.Clone(sourceCADInsertedObject);
                if (newItem != null)
                    Items?.Add(newItem);
            }

            if (newItem != null)
                newItem.pCADInsertedObjects = this;

            return newItem;
        }


        /// <summary>
        /// Найти объект по ObjectGUID
        /// </summary>
        /// <param name="objectGUID">Искомый ObjectGUID</param>
        /// <returns>Результат поиска или null</returns>
        public CADInsertedObject FindCADInsertedObjectByObjectGUID(Guid objectGUID)
        {
            foreach (var item in Items)
            {
                if (item.ObjectGUID == objectGUID)
                    return item;
            }

            return null;
        }

        #endregion

        internal override List<BaseNode> GetLoopObjects()
        {
            var result = new List<BaseNode>();
            result.AddRange(Items);
            return result;
        }
    }

    /// <summary>
    /// Элемент Eax BIM файла, соответствует элементу xtceaEaxCADInsertedObjectShaftHole
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "xtceaEaxCADInsertedObjectShaftHole")]
    public class CADInsertedObjectShaftHole : CADInsertedObject
    {
        /// <summary>
        /// Ctor - Default
        /// </summary>
        public CADInsertedObjectShaftHole()
        {
        }
    }
}
