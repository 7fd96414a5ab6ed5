using System;

namespace MibeRio.LDBIM.Import.XML
{
    /**
     * Wall components with semantic information
     */
    [Serializable()]
    public class ShaftWall : BaseCompNode
    {
        public ShaftWall()
        {
        }
        /// <summary>
        /// IX and Thickness are read from XML as they stand; no unit is applied here.
        /// </summary>
        public int IX { set; get; }
        public double Thickness { set; get; }

        // EAO compat
        public string Wall { set; get; }
    }
}
