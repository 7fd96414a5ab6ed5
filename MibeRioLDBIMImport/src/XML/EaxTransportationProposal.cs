/*
 * Models a transportation proposal element for XML serialization: a list of arrangement solutions
 * plus one BIM information node, each created on first read so the getters do not return null.
 * Assigning either property points the new children's Parent back at this proposal, and
 * GetLoopObjects hands those children on as one list of BaseNode.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    [Serializable()]
    [XmlType("TransportationProposal")]
    public class EaxTransportationProposal : BaseNode
    {

        public EaxTransportationProposal()
        {
        }

        /// <summary>
        /// Back-reference to the owning document; XmlIgnore keeps it out of the XML, so it stays
        /// unset after deserialization until code assigns it.
        /// </summary>
        [XmlIgnore]
        public EaxDocument pEaxDocument { get; set; }

        private List<EaxArrangementSolution> m_ArrangementSolutions;
        [XmlArray("ArrangementSolutions")]
        [XmlArrayItem("xtceaTpArrangementSolution")]
        public List<EaxArrangementSolution> ArrangementSolutions
        {
            get
            {
                if (m_ArrangementSolutions == null)
                {
                    m_ArrangementSolutions = new List<EaxArrangementSolution>();
                }
                return m_ArrangementSolutions;
            }
            // Parent is set only when a whole list is assigned; items later added through the list
            // returned by the getter keep their own Parent.
            set
            {
                m_ArrangementSolutions = value;
                if (m_ArrangementSolutions != null)
                {
                    foreach (EaxArrangementSolution item in m_ArrangementSolutions)
                    {
                        item.Parent = this;
                    }
                }
            }
        }

        private EaxBimInformation m_BimInformation;
        [XmlElement("BimInformation")]
        public EaxBimInformation BimInformation
        {
            get
            {
                if (m_BimInformation == null)
                {
                    m_BimInformation = new EaxBimInformation();
                    m_BimInformation.Parent = this;
                }
                return m_BimInformation;
            }
            set
            {
                m_BimInformation = value;
                if (m_BimInformation != null) m_BimInformation.Parent = this;
            }
        }

        /// <summary>
        /// Reading both properties here creates them if missing, so the result holds the solutions
        /// first and always ends with a BimInformation node.
        /// </summary>
        internal override List<BaseNode> GetLoopObjects()
        {
            List<BaseNode> result = new List<BaseNode>();
            result.AddRange(ArrangementSolutions);
            result.Add(BimInformation);
            return result;
        }
    }
}
