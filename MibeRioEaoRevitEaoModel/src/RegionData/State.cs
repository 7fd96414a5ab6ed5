using System;
using System.Collections.Generic;
using MibeRio.EaoRevit.EaoModel.RegionData;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Newtonsoft.Json.Converters;
using ComponentModel = System.ComponentModel;

namespace MibeRio.EaoRevit.EaoModel.RegionData
{
    /// <summary>
    /// represents a State data entity for a <see cref="Country"/>.
    /// <see cref="State"/> object optionally contains state or province name,
    /// a standard shortCode used to uniquely identify the State for the specified country
    /// </summary>
    [JsonObject]
    [Newtonsoft.Json.JsonConverter(typeof(GeoStateComparer.StateConverter))]
    public class State : IComparable<State>
    {
        /// <summary>
        /// Parameterless constructor used by StateConverter when it creates states during
        /// deserialization.
        /// </summary>
        public State()
        {
            
        }

        /// <inheritdoc />
        public State(string name, string shortCode)
        {
            Name = name;
            ShortCode = shortCode;
        }
             
        /// <summary>
        /// gets or sets the name of the state
        /// </summary>
        [ComponentModel.DisplayName("name")]
        [Newtonsoft.Json.JsonProperty("name")]
        [JsonPropertyName("name")]
        [XmlElement("name")]
        [DataMember(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        /// gets or sets the short code of the format {continentCode|countryCode|stateName}.
        /// where continentCode and countryCode should correspond to <see cref="Continent"/>.Code and 
        /// <see cref="Country"/>.Code
        /// </summary>
        [ComponentModel.DisplayName("shortCode")]
        [Newtonsoft.Json.JsonProperty("shortCode")]
        [JsonPropertyName("shortCode")]
        [XmlElement("shortCode")]
        [DataMember(Name = "shortCode")]
        public string ShortCode { get; set; }

        /// <inheritdoc />
        public int CompareTo(State other)
        {
            // A null other sorts first; then a null name sorts before any named state.
            if (other == null) return 1;
            if (other.Name == null) return 1;
            if (Name == null) return -1;
            // Orders by name only with a culture-sensitive compare, so states named alike in
            // different countries count as equal in ordering.
            return Name.CompareTo(other.Name);
        }
    }
    /// <summary>
    ///This comparer implementation contains the GetHashCode and Equals method override implementation
    /// </summary>
    /// <remarks>
    /// https://www.codeproject.com/Articles/1095454/Comparing-IEqualityComparer-Implementations-with-E
    /// </remarks>
    public class GeoStateComparer : IEqualityComparer<State>
    {
        /// <summary>
        /// method determines whether the specified State objects are equal
        /// </summary>
        /// <param name="x">first state to compare</param>
        /// <param name="y">second state to compare</param>
        /// <returns>true if the specified objects are equal</returns>
        public bool Equals(State x, State y)
        {
            // Equality is by Name only, in ordinal, case-sensitive form, so states with the same
            // name in different countries are equal; GetHashCode uses the same field to stay
            // consistent.
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null)
                return false;
            return x.Name == y.Name;
        }

        /// <summary>
        /// method gets the hash code for the specified State object
        /// </summary>
        /// <param name="state">state info</param>
        /// <returns>hash code for the specified State object </returns>
        public int GetHashCode(State state)
        {
            // Null and nameless states both hash to 0.
            if (state == null) return 0;
            var h = 0;
            if (!string.IsNullOrEmpty(state.Name)) h += state.Name.GetHashCode();
            return h;
        }

        /// <summary>
        /// Custom converter, getting around some issues with deserializing the json data via the .NET 
        /// DataContractJsonSerializer class.
        /// </summary>
        /// <example>
        /// json file is written in a way xml serialization converter is expecting, for example
        /// "states": [
        /// {
        /// "StateName": "Baden-Wurttemberg"
        /// },...,
        /// {
        /// "StateName": "Thuringia"
        /// }
        /// ]
        /// due to multiple constructor overloads available, it prevents
        /// DataSerializer being able to deserialize the data.
        /// </example>
        public class StateConverter : CustomCreationConverter<State>
        {
            /// <summary>
            /// The converter always creates through the parameterless constructor, so the
            /// two-argument overload is never picked during deserialization; properties are then
            /// filled from the JSON keys.
            /// </summary>
            public override State Create(Type objectType)
            {
                return new State();
            }
        }
    }
}
