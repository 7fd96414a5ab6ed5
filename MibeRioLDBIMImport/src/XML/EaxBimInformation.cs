using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Корневой элемент Eax BIM файла, соответствует элементу BimInformation
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "BimInformation")]
    public class EaxBimInformation : BaseNode
    {
        #region Свойства

        private Floors m_Floors;

        /// <summary>
        /// Ctor - Default
        /// </summary>
        public EaxBimInformation()
        {
        }

        /// <summary>
        /// Верхний уровень геометрии из Revit
        /// </summary>
        public string RevitTopLevelID { get; set; }

        /// <summary>
        /// Нижний уровень геометрии из Revit
        /// </summary>
        public string RevitBaseLevelID { get; set; }

        /// <summary>
        /// Список уровней
        /// </summary>
        [XmlElement(ElementName = "Floors")]
        public Floors Floors
        {
            get
            {
                if (m_Floors == null)
                {
                    m_Floors = new Floors();
                }

                return m_Floors;
            }
            set
            {
                m_Floors = value;
                // Each floor is linked to this object only when the assigned Floors has a
                // FloorList. A Floors created lazily by the getter gets no such pass.
                if (m_Floors?.FloorList != null)
                {
                    foreach (Floor item in m_Floors.FloorList)
                    {
                        item.Parent = this;
                    }
                }
            }
        }

        #endregion

        internal override List<BaseNode> GetLoopObjects()
        {
            var result = new List<BaseNode>();
            result.Add(Floors);
            return result;
        }
    }
}
