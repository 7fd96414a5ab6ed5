using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MivoLia
{
    /// <summary>
    /// Settings of an elevator group. The plugin reads none of them; the JSON members are kept as
    /// they came, so settings read from the service or the family go back unchanged.
    /// </summary>
    [DataContract]
    public class EAElevatorGroupSettings
    {
        [JsonExtensionData]
        private IDictionary<string, JToken> m_Values;
    }
}
