using System.Collections.Generic;

namespace MibeRio.EaoRevit.Common.DataViews
{
    /// <summary>
    /// Titles of elevator groups, buildings and sites, each keyed by its id.
    /// </summary>
    public class EntitySets
    {
        public Dictionary<string, string> ElevatorGroups { get; } = new Dictionary<string, string>();

        public Dictionary<string, string> Buildings { get; } = new Dictionary<string, string>();

        public Dictionary<string, string> Sites { get; } = new Dictionary<string, string>();
    }
}
