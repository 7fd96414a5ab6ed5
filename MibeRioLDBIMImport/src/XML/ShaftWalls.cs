/*
 * Holds the four walls of a shaft in fixed slots. Each getter creates an empty ShaftWall the first
 * time it is read, so the properties do not return null, and assigning null only makes the next
 * read supply a fresh wall. Unlike EaxTransportationProposal, neither the getters nor the setters
 * here set a Parent on the walls they hold.
 */
using System.Collections.Generic;

namespace MibeRio.LDBIM.Import.XML
{
    /**
     * ShaftWalls Class contains all generated shaft walls order as follows
     * 
     * Front -> Left -> Rear -> Right
     * 
     * Order is too be used for Mantle Processor.
     */
    public class ShaftWalls : BaseNode
    {
        public ShaftWalls()
        {
        }
        private ShaftWall m_FrontInstance;
        public ShaftWall FrontInstance
        {
            get
            {
                if (m_FrontInstance == null)
                {
                    m_FrontInstance = new ShaftWall();
                }
                return m_FrontInstance;
            }
            set
            {
                m_FrontInstance = value;
            }
        }
        private ShaftWall m_RearInstance;
        public ShaftWall RearInstance
        {
            get
            {
                if (m_RearInstance == null)
                {
                    m_RearInstance = new ShaftWall();
                }
                return m_RearInstance;
            }
            set
            {
                m_RearInstance = value;
            }
        }
        private ShaftWall m_LeftInstance;
        public ShaftWall LeftInstance
        {
            get
            {
                if (m_LeftInstance == null)
                {
                    m_LeftInstance = new ShaftWall();
                }
                return m_LeftInstance;
            }
            set
            {
                m_LeftInstance = value;
            }
        }
        private ShaftWall m_RightInstance;
        public ShaftWall RightInstance
        {
            get
            {
                if (m_RightInstance == null)
                {
                    m_RightInstance = new ShaftWall();
                }
                return m_RightInstance;
            }
            set
            {
                m_RightInstance = value;
            }
        }

        /// <summary>
        /// The list order differs from the property order; reading all four getters here also
        /// creates any missing wall, so the result always has four entries.
        /// </summary>
        internal override List<BaseNode> GetLoopObjects()
        {
            List<BaseNode> result = new List<BaseNode>();
            result.Add(FrontInstance);
            result.Add(LeftInstance);
            result.Add(RearInstance);
            result.Add(RightInstance);
            return result;
        }
    }
}
