using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Корневой элемент Eax BIM файла, соответствует элементу xtceaEaxShaft
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "xtceaEaxShaft")]
    public class EaxShaft : BaseCompNode
    {
        #region Свойства

        /// <summary>
        /// Lazily created when the getter is read. It is not parent-linked in this class.
        /// </summary>
        private ShaftWalls m_ShaftWalls;

        /// <summary>
        /// Ctor - Default
        /// </summary>
        public EaxShaft()
        {
        }

        /// <summary>
        /// Контейнер EaxShafts
        /// </summary>
        [XmlIgnore]
        public EaxShafts pShafts { get; set; }


        /// <summary>
        /// ШахтаDX
        /// </summary>
        public double DX { get; set; }

        /// <summary>
        /// ШахтаDY
        /// </summary>
        public double DY { get; set; }

        /// <summary>
        /// ШахтаDZ
        /// </summary>
        public double DZ { get; set; }

        /// <summary>
        /// ШахтаHead
        /// </summary>
        public double Head { get; set; }

        /// <summary>
        /// ШахтаPIT
        /// </summary>
        public double PIT { get; set; }

        /// <summary>
        /// ШахтаLIFT_TRAVEL
        /// </summary>
        public double LIFT_TRAVEL { get; set; }

        /// <summary>
        /// Смещение шахты по X
        /// </summary>
        public double X0 { get; set; }

        /// <summary>
        /// Смещение шахты по Y
        /// </summary>
        public double Y0 { get; set; }

        /// <summary>
        /// Смещение шахты по Z
        /// </summary>
        public double Z0 { get; set; }

        /// <summary>
        /// ШахтаW_O
        /// </summary>
        public double W_O { get; set; }

        /// <summary>
        /// ШахтаW_U
        /// </summary>
        public double W_U { get; set; }

        /// <summary>
        /// Порядковый номер шахты
        /// </summary>
        public int IX { get; set; }



        /// <summary>
        /// Коллекция объектов MibeRio.LDBIM.Import.XML.ShaftWalls
        /// </summary>
        [XmlElement(ElementName = "ShaftWalls")]
        public ShaftWalls ShaftWalls
        {
            get
            {
                if (m_ShaftWalls == null)
                {
                    m_ShaftWalls = new ShaftWalls();
                }

                return m_ShaftWalls;
            }
            // An assigned null is replaced by an empty ShaftWalls on the next get.
            set { m_ShaftWalls = value; }
        }

        #endregion

        /// <summary>
        /// Reading through the getter means ShaftWalls is never null in the traversal list.
        /// </summary>
        internal override List<BaseNode> GetLoopObjects()
        {
            var result = new List<BaseNode>();
            result.Add(ShaftWalls);
            return result;
        }
    }
}
