using System;
using System.Collections.Generic;

namespace MivoLia
{
    /// <summary>
    /// One floor of a building; floors sort by their height Z_POT.
    /// </summary>
    public class FloorLevelModel : IComparable<FloorLevelModel>
    {
        public Guid Id { get; set; }

        public string DESC { get; set; }

        public double? Z_POT { get; set; }

        public double? DZ { get; set; }

        public int IX { get; set; }

        public List<int> Flags { get; set; }

        public int CompareTo(FloorLevelModel other)
        {
            if (other == null) return 1;
            return Nullable.Compare(Z_POT, other.Z_POT);
        }
    }
}
