using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    /**
     * Enthält alle konvertierten und platzierten Bestandteile, mehrfach platzierte Bestandteile gibt es nicht. <Def> und dazugehörigen <SI>-Knoten sind enthalten.
     * In <NG> Knoten steht die Gesamtzahl aller Bestandteile mit identischen GUID. 
     * Wird diese Zahl eingelesen, muss sie im eax-File stehen, um als Nodes exportiert zu werden. 
     * keine <SI> Knoten => keine Konstruktion; immer BaseRSCS != null setzen    
     */
    [Serializable()]
    [XmlType("LDBimComps")]
    public class LDBimComps : BaseCompNode
    {

        public LDBimComps()
        {
        }
        public string Mode { get; set; }        
        public string ComponentsMode { get; set; }        

        private List<LDBimComp> m_LDBimCompsList;
        [XmlArray("m_theList")]
        [XmlArrayItem("xtceaEaxLDBimComp")]
        public List<LDBimComp> LDBimCompsList
        {
            get
            {
                if (m_LDBimCompsList == null)
                {
                    m_LDBimCompsList = new List<LDBimComp>();
                }
                return m_LDBimCompsList;
            }
            set
            {
                m_LDBimCompsList = value;
                // An empty list is stored without linking; only non-empty lists get pLDBimComps
                // set.
                if (m_LDBimCompsList?.Count > 0)
                {
                    foreach (LDBimComp item in m_LDBimCompsList)
                    {
                        item.pLDBimComps = this;
                    }
                }
            }
        }


        [XmlIgnore]
        public BimInformation pBimInformation { get; set; }

        /**
        * Purges all system instances from this component.
        */
        public void Clear()
        {
            LDBimCompsList?.Clear();
        }

        /**
        * Erstellt einen neuen Installationsteil und setzt pLDBimComps und Parent.
        */
        public LDBimComp AddNew()
        {
            LDBimComp newInstance = new LDBimComp();
            newInstance.pLDBimComps = this;
            newInstance.Parent = this;
            if (LDBimCompsList != null)
            {
                LDBimCompsList.Add(newInstance);
            }
            return newInstance;
        }

        /**
        * Erstellt eine Kopie eines existierenden Installationsteils, sofern noch keiner mit der gleichen ObjectGUID vorhanden ist.
        */
        public LDBimComp AddNewCopyFrom(LDBimComp sourceLDBimComp)
        {
            if (sourceLDBimComp == null) return null;

            // An existing component with the same ObjectGUID is reused, so copying the same source
            // twice adds it only once.
            LDBimComp newInstance = FindLDBimCompByObjectGUID(sourceLDBimComp.ObjectGUID);
            if (newInstance == null)
            {
                newInstance = HelperXml<LDBimComp>.Clone(sourceLDBimComp);
                if (newInstance != null)
                {
                    if (LDBimCompsList != null)
                    {
                        LDBimCompsList.Add(newInstance);
                    }
                }
            }
            if (newInstance != null)
            {
                // Both back references are set for found and cloned components alike.
                newInstance.pLDBimComps = this;
                newInstance.Parent = this;
            }
            return newInstance;
        }

        /**
        * Sucht auf allen Kindknoten nach einer vorhandenen LDBimComp-Instanz mit der angegebenen ObjectGUID.
        */
        public LDBimComp FindLDBimCompByObjectGUID(System.Guid objectGUID)
        {
            foreach (LDBimComp child in LDBimCompsList)
            {
                if (child.ObjectGUID == objectGUID) return child;
            }
            return null;
        }

        /**
         * Entfernt einen Bestandteil aus der Installation.
         */
        public bool? Remove(LDBimComp child)
        {
            return LDBimCompsList?.Remove(child);
        }

        /**
         * RootLocal abwaerts transformieren, Bezugssystem ist der World der Zeichnung
         */
        public override void Transform(HideCS parentCs)
        {
            // Without a parent system nothing is transformed, neither this node nor its children.
            if (parentCs == null)
                return;
            // The world system is computed first because every child transforms against this
            // node's RootWorld.
            RootWorld?.SetAndTransform(RootLocal, parentCs);
            if (LDBimCompsList == null)
                return;
            foreach (LDBimComp child in LDBimCompsList)
            {
                child.Transform(RootWorld);
            }
        }

        internal override List<BaseNode> GetLoopObjects()
        {
            // Lists the child components for the tree walk; the getter ensures the list is never
            // null.
            List<BaseNode> result = new List<BaseNode>();
            result.AddRange(LDBimCompsList);
            return result;
        }
    }
}
