using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Корневой элемент Eax BIM файла, соответствует элементу Shafts
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "Shafts")]
    public class EaxShafts : BaseNode
    {
        #region Свойства

        private List<EaxShaft> m_Items;

        /// <summary>
        /// Ctor - Default
        /// </summary>
        public EaxShafts()
        {
        }


        /// <summary>
        /// Shaft list
        /// </summary>
        [XmlArray(ElementName = "m_theList")]
        [XmlArrayItem(ElementName = "xtceaEaxShaft")]
        public List<EaxShaft> Items
        {
            get
            {
                if (m_Items == null)
                {
                    m_Items = new List<EaxShaft>();
                }

                return m_Items;
            }
            set
            {
                // Only pShafts is set on assigned items. Parent is set only by AddNew and
                // AddNewCopyFrom.
                m_Items = value;
                if (m_Items != null)
                {
                    foreach (EaxShaft item in m_Items)
                    {
                        item.pShafts = this;
                    }
                }
            }
        }

        #endregion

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
        /// <param name="child">Объект к удалению</param>
        /// <returns></returns>
        public bool? Remove(EaxShaft child)
        {
            return Items?.Remove(child);
        }

        /// <summary>
        /// Добавить новый объект
        /// </summary>
        /// <returns></returns>
        public EaxShaft AddNew()
        {
            var newItem = new EaxShaft();

            newItem.pShafts = this;
            newItem.Parent = this;

            if (Items != null)
            {
                Items.Add(newItem);
            }

            return newItem;
        }

        /// <summary>
        /// Добавить копию sourceShaft сли цо=его не было или вернуть существующий с совпадающим ObjectGUID
        /// (на случай если объект уже был добавлен)
        /// </summary>
        /// <param name="sourceShaft">Объект-источник для клонирования</param>
        /// <returns></returns>
        public EaxShaft AddNewCopyFrom(EaxShaft sourceShaft)
        {
            if (sourceShaft == null)
                return null;

            // Deduplication is by ObjectGUID. A repeated call returns the stored shaft and does
            // not add a clone.
            var newItem = FindShaftByObjectGUID(sourceShaft.ObjectGUID);
            if (newItem == null)
            {
                newItem = HelperXml<EaxShaft>.Clone(sourceShaft);

                if (newItem != null && Items != null)
                {
                    Items.Add(newItem);
                }
            }

            // The links are refreshed on both paths, so a found shaft is also re-attached to this
            // container.
            if (newItem != null)
            {
                newItem.pShafts = this;
                newItem.Parent = this;
            }

            return newItem;
        }


        /// <summary>
        /// Найти объект по ObjectGUID
        /// </summary>
        /// <param name="objectGUID">Искомый ObjectGUID</param>
        /// <returns>Результат поиска или null</returns>
        public EaxShaft FindShaftByObjectGUID(Guid objectGUID)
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
}
