/*
 * Model two XML element types: an arrangement solution and the elevators applied in it, mapped by
 * XmlSerializer through the type and element names in the attributes. Each child list or record is
 * created on first read. Each child is linked back through Parent, so a tree loaded from XML can
 * be walked upward. GetLoopObjects hands each node's children to the BaseNode traversal, and
 * because it reads through the lazy getters it never returns a missing container.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Корневой элемент Eax BIM файла, соответствует элементу xtceaTpArrangementSolution
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "xtceaTpArrangementSolution")]
    public class EaxArrangementSolution : BaseNode
    {
        private List<EaxArrangementSolutionAppliedElevator> m_ArrangementSolutionAppliedElevators;

        /// <summary>
        /// Ctor - Default
        /// </summary>
        public EaxArrangementSolution()
        {
            // False is also the bool default; it is what remains when the XML has no IsCurrentOne
            // element.
            IsCurrentOne = false;
        }

        /// <summary>
        /// Является ли текущим используемым в качестве подсчёта высот
        /// </summary>
        public bool IsCurrentOne { get; set; }

        /// <summary>
        /// Список элементов ArrangementSolutionAppliedElevators с применёнными размещениями
        /// </summary>
        [XmlArray(ElementName = "ArrangementSolutionAppliedElevators")]
        [XmlArrayItem(ElementName = "xtceaTpArrangementSolutionAppliedElevator")]
        public List<EaxArrangementSolutionAppliedElevator> ArrangementSolutionAppliedElevators
        {
            get
            {
                // A missing list is replaced by an empty one, so callers can Add without a null
                // check.
                if (m_ArrangementSolutionAppliedElevators == null)
                {
                    m_ArrangementSolutionAppliedElevators = new List<EaxArrangementSolutionAppliedElevator>();
                }

                return m_ArrangementSolutionAppliedElevators;
            }
            set
            {
                m_ArrangementSolutionAppliedElevators = value;
                // Only a list assigned as a whole gets its Parent links here; elevators added
                // later through Add on the returned list keep whatever Parent they had.
                if (m_ArrangementSolutionAppliedElevators != null)
                {
                    foreach (var item in m_ArrangementSolutionAppliedElevators)
                    {
                        item.Parent = this;
                    }
                }
            }
        }

        internal override List<BaseNode> GetLoopObjects()
        {
            var result = new List<BaseNode>();
            result.AddRange(ArrangementSolutionAppliedElevators);
            return result;
        }
    }

    /// <summary>
    /// Корневой элемент Eax BIM файла, соответствует элементу xtceaTpArrangementSolutionAppliedElevator
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "xtceaTpArrangementSolutionAppliedElevator")]
    public class EaxArrangementSolutionAppliedElevator : BaseNode
    {
        private EaxSelectedPossibleDutyRecord m_SelectedPossibleDutyRecord;

        /// <summary>
        /// Ctor - Default
        /// </summary>
        public EaxArrangementSolutionAppliedElevator()
        {
        }

        /// <summary>
        /// Свойства лифтов
        /// </summary>
        [XmlElement(ElementName = "SelectedPossibleDutyRecord")]
        public EaxSelectedPossibleDutyRecord SelectedPossibleDutyRecord
        {
            get
            {
                // The record is created on first read with Parent already set, so any read,
                // including serialization, produces a record even when the XML had none.
                if (m_SelectedPossibleDutyRecord == null)
                {
                    m_SelectedPossibleDutyRecord = new EaxSelectedPossibleDutyRecord();
                    m_SelectedPossibleDutyRecord.Parent = this;
                }

                return m_SelectedPossibleDutyRecord;
            }
            set
            {
                // Assigning null clears the field, but the next read creates a fresh empty record.
                m_SelectedPossibleDutyRecord = value;
                if (m_SelectedPossibleDutyRecord != null)
                    m_SelectedPossibleDutyRecord.Parent = this;
            }
        }

        /// <summary>
        /// The list always holds exactly one record, created by the getter if needed.
        /// </summary>
        internal override List<BaseNode> GetLoopObjects()
        {
            var result = new List<BaseNode>();
            result.Add(SelectedPossibleDutyRecord);
            return result;
        }
    }
}
