/*
 * Hold the array of EaxDocument elements under the m_theList element. When the array is assigned,
 * each document is linked to this container and to the shared BimInformation. GetLoopObjects hands
 * the documents to the BaseNode traversal.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Корневой элемент Eax BIM файла, соответствует элементу EaxDocuments
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "EaxDocuments")]
    public class EaxDocuments : BaseNode
    {
        #region Свойства

        private EaxDocument[] m_EaxDocumentsList;

        /// <summary>
        /// Ctor - Default
        /// </summary>
        public EaxDocuments()
        {
        }

        /// <summary>
        /// Документы
        /// </summary>
        [XmlArray(ElementName = "m_theList")]
        [XmlArrayItem(ElementName = "xtceaEaxDocument")]
        public EaxDocument[] Items
        {
            get
            {
                if (m_EaxDocumentsList == null)
                {
                    // A missing array becomes an empty one. Arrays have a fixed length, so adding
                    // a document means assigning a new array through the setter, which also sets
                    // the links.
                    List<EaxDocument> m_EaxDocuments = new List<EaxDocument>();
                    m_EaxDocumentsList = m_EaxDocuments.ToArray();
                }

                return m_EaxDocumentsList;
            }
            set
            {
                m_EaxDocumentsList = value;
                // Each document gets the pBimInformation this container has at assignment time; a
                // null or empty array sets nothing.
                if (m_EaxDocumentsList?.Length > 0)
                {
                    foreach (EaxDocument item in m_EaxDocumentsList)
                    {
                        item.pBimInformation = pBimInformation;
                        item.Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// Корневой контейнер
        /// </summary>
        [XmlIgnore]
        public BimInformation pBimInformation { get; set; }

        #endregion

        internal override List<BaseNode> GetLoopObjects()
        {
            var result = new List<BaseNode>();
            result.AddRange(Items);
            return result;
        }
    }
}
