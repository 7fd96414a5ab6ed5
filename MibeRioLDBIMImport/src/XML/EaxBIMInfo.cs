using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Корневой элемент Eax BIM файла, соответствует элементу MyBIMInfo
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "MyBIMInfo")]
    public class EaxBIMInfo : BaseCompNode
    {
        #region Свойства
        
        /// <summary>
        /// Ctor - Default
        /// </summary>
        public EaxBIMInfo()
        {
        }

        /// <summary>
        /// Backing field for BIMRevitElementUniqueIDs. The getter swaps a null for an empty array.
        /// </summary>
        private string[] m_bimRevitUniqueIDs = null;

        /// <summary>
        /// Уникальные ID элементов Revit
        /// </summary>
        [XmlArray(ElementName = "BIMRevitElementUniqueIDs")]
        [XmlArrayItem(ElementName = "string")]
        public string[] BIMRevitElementUniqueIDs
        {
            get
            {
                if (m_bimRevitUniqueIDs == null)
                {
                    // This local shadows the field. The line that follows assigns the field
                    // through this. and stores an empty array.
                    List<string> m_bimRevitUniqueIDs = new List<string>();
                    this.m_bimRevitUniqueIDs = m_bimRevitUniqueIDs.ToArray();
                }

                return m_bimRevitUniqueIDs;
            }
            set
            {
                m_bimRevitUniqueIDs = value;
            }
        }

        /// <summary>
        /// Уникальный ID выбранного уровня
        /// </summary>
        public string SelectedRevitLevelID { get; set; }

        #endregion
    }
}
