using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MibeRio.EaoRevit.Common.DataViews;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace MibeRio.EaoRevit.EaoModel.RegionData
{
    /// <summary>
    /// country meta data for the entire world
    /// Contains all continents with Countries and their State for all Continents
    /// </summary>
    public class GeoData
    {       
        /// <summary>
        /// Cached instance shared by every caller; it stays null until TheGeoData is first read,
        /// and stays null again after a failed load, so the file is re-read on the next access.
        /// </summary>
        private static GeoData m_TheGeoData = null;    

        public GeoData()
        {
        }

        public Continent[] Continents { get; set; }

        /// <summary>
        /// holds the all available Continent data
        /// </summary>
        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreDataMember]
        public static GeoData TheGeoData
        {
            get
            {
                if (m_TheGeoData == null)
                {
                    // The load error is discarded here; a missing file or a parse failure both
                    // leave the cache null and every lookup through TheGeoData then gets null.
                    m_TheGeoData = RegionHelper.InitializeGeoData(out _);
                    if (m_TheGeoData?.Continents != null)
                    {
                        foreach (var continent in m_TheGeoData.Continents)
                        {
                            // Short codes are rebuilt on each load rather than read from the file,
                            // so any shortCode stored in the JSON is overwritten. Example:
                            // continent "EU" becomes "{EU}".
                            continent.ShortCode = "{" + continent.Code + "}";
                            if (continent.Countries == null) continue;
                            foreach (var country in continent.Countries)
                            {
                                // Country code is nested under its continent, e.g. continent "EU"
                                // and country "DE" give "{EU|DE}".
                                country.ShortCode = $"{{{continent.Code}|{country.Code}}}";
                                if (country.States == null) continue;
                                foreach (var state in country.States)
                                {
                                    // States use their Name, not a code, as the last segment, e.g.
                                    // "{EU|DE|Thuringia}"; a name containing '|' or '}' makes the
                                    // code ambiguous.
                                    state.ShortCode = $"{{{continent.Code}|{country.Code}|{state.Name}}}";
                                }
                            }
                        }
                    }
                }
                return m_TheGeoData;
            }
        }
        
        /// <summary>
        /// Matches ignoring case and surrounding spaces; returns null for null or empty input, for
        /// missing data, and when nothing matches. Only the first match is returned if codes
        /// repeat.
        /// </summary>
        public Continent GetContinentByCode(string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            if (Continents == null) return null;
            var trimmedCode = code.Trim().ToLowerInvariant();
            return Array.Find(Continents, c => c.Code != null && c.Code.Trim().ToLowerInvariant() == trimmedCode);
        }
        
        /// <summary>
        /// Same rules as GetContinentByCode, applied to Name.
        /// </summary>
        public Continent GetContinentByName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (Continents == null) return null;
            var trimmedName = name.Trim().ToLowerInvariant();
            return Array.Find(Continents, c => c.Name != null && c.Name.Trim().ToLowerInvariant() == trimmedName);
        }

        /// <summary>
        /// Exact, case-insensitive match searched in tiers: all continents first, then all
        /// countries, then all states, so a continent always wins over a country or state of the
        /// same name. Short codes are built the same way as in TheGeoData so results line up with
        /// stored regions.
        /// </summary>
        public GeoRegionBase FindFirstRegionByName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            
            string trimmedName = name.Trim().ToLowerInvariant();
            
            // Search continents
            if (Continents != null && Continents.Length > 0)
            {
                foreach (var region in Continents)
                {
                    // Entries without a Code are skipped even when the name matches, because the
                    // returned region is keyed by Code.
                    if (region.Code != null && region.Name != null && region.Name.Trim().ToLowerInvariant() == trimmedName)
                        return new GeoRegionBase(region.Code, "{" + region.Code + "}", region.Name);
                }
            
                // Search countries
                foreach (var continent in Continents)
                {
                    if (continent?.Countries != null && continent.Countries.Length > 0)
                    {
                        foreach (var region in continent.Countries)
                        {
                            if (region.Code != null && region.Name != null && region.Name.Trim().ToLowerInvariant() == trimmedName)
                                return new GeoRegionBase(region.Code, $"{{{continent.Code}|{region.Code}}}", region.Name);
                        }
                    }
                }
            
                // Search states
                foreach (var continent in Continents)
                {
                    if (continent?.Countries != null && continent.Countries.Length > 0)
                    {
                        foreach (var country in continent.Countries)
                        {
                            if (country?.States != null && country.States.Length > 0)
                            {
                                foreach (var state in country.States)
                                {
                                    // States carry no code, so the state name stands in for Code
                                    // in the returned region.
                                    if (state.Name != null && state.Name.Trim().ToLowerInvariant() == trimmedName)
                                        return new GeoRegionBase(state.Name, $"{{{continent.Code}|{country.Code}|{state.Name}}}", state.Name);
                                }
                            }
                        }
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// Substring match, ignoring case, across continents, countries and states in one pass.
        /// Returns null for null or empty input but an empty list when there is no data or no
        /// match. Whitespace-only input trims to "", which every name contains, so it returns every
        /// named region.
        /// </summary>
        public List<GeoRegionBase> FindRegionsByName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            
            var allMatchingRegions = new List<GeoRegionBase>();
            var trimmedName = name.Trim();
            
            // Search through continents
            if (Continents != null && Continents.Length > 0)
            {
                foreach (var region in Continents)
                {
                    if (region.Code != null && region.Name != null && region.Name.Trim().Contains(trimmedName, StringComparison.InvariantCultureIgnoreCase))
                        allMatchingRegions.Add(new GeoRegionBase(region.Code, "{" + region.Code + "}", region.Name));
                    
                    if (region?.Countries != null && region.Countries.Length > 0)
                    {
                        foreach (var sub_region in region.Countries)
                        {
                            if (sub_region.Code != null && sub_region.Name != null && sub_region.Name.Trim().Contains(trimmedName, StringComparison.InvariantCultureIgnoreCase))
                                allMatchingRegions.Add(new GeoRegionBase(sub_region.Code, $"{{{region.Code}|{sub_region.Code}}}", sub_region.Name));
                            
                            if (sub_region?.States != null && sub_region.States.Length > 0)
                            {
                                foreach (var state in sub_region.States)
                                {
                                    if (state.Name != null && state.Name.Trim().Contains(trimmedName, StringComparison.InvariantCultureIgnoreCase))
                                        allMatchingRegions.Add(new GeoRegionBase(state.Name, $"{{{region.Code}|{sub_region.Code}|{state.Name}}}", state.Name));
                                }
                            }
                        }
                    }
                }
                
                // Sorting by short code groups each country after its continent and each state
                // after its country, since "{EU" sorts before "{EU|DE" and "{EU|DE}" is ordered
                // against "{EU|DE|…" by the character after DE.
                if (allMatchingRegions.Count > 1)
                    allMatchingRegions.Sort();
            }
            
            return allMatchingRegions;
        }

        /// <summary>
        /// Returns countries in file order, unsorted; countries lacking a Code or Name are left
        /// out. Never returns null.
        /// </summary>
        public List<GeoRegionBase> GetAllCountries()
        {
            var allCountries = new List<GeoRegionBase>();
            
            if (Continents != null && Continents.Length > 0)
            {
                foreach (var region in Continents)
                {
                    if (region.Countries != null)
                    {
                        foreach (var country in region.Countries)
                        {
                            if (country.Code != null && country.Name != null)
                                allCountries.Add(new GeoRegionBase(country.Code, $"{{{region.Code}|{country.Code}}}", country.Name));
                        }
                    }
                }
            }
            
            return allCountries;
        }
    }

    /// <summary>
    /// represents a base abstraction of a geographical region
    /// which maybe a State, a Country or a Continent
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(GeoRegionBase.GeoRegionBaseConverter))]
    public class GeoRegionBase : IComparable<GeoRegionBase>
    {
        public GeoRegionBase()
        {
        }

        public GeoRegionBase(string code, string shortCode, string name)
        {
            Name = name;
            Code = code;
            ShortCode = shortCode;
        }

        [System.ComponentModel.DisplayName("name")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
        [JsonPropertyName("name")]
        [XmlElement("name")]
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [System.ComponentModel.DisplayName("code")]
        [Newtonsoft.Json.JsonProperty("code")]
        [JsonPropertyName("code")]
        [XmlElement("code")]
        [DataMember(Name = "code")]
        public string Code { get; set; }

        [System.ComponentModel.DisplayName("shortCode")]
        [Newtonsoft.Json.JsonProperty("shortCode")]
        [JsonPropertyName("shortCode")]
        [XmlElement("shortCode")]
        [DataMember(Name = "shortCode")]
        public string ShortCode { get; set; }

        /// <inheritdoc />
        public int CompareTo(GeoRegionBase other)
        {
            // A null other sorts first, so this instance compares greater.
            if (other == null) return 1;
            // Short codes are compared only when both sides have one; otherwise the order falls
            // back to Name, with a null name sorting first. Mixing both kinds in one list can
            // therefore give an inconsistent order.
            if (!string.IsNullOrWhiteSpace(other.ShortCode) && !string.IsNullOrWhiteSpace(ShortCode))
            {
                // Culture-sensitive string comparison, not ordinal.
                return ShortCode.CompareTo(other.ShortCode);
            }
            if (other.Name == null) return 1;
            if (Name == null) return -1;
            return Name.CompareTo(other.Name);
        }

        /// <summary>
        /// Custom converter, getting around some issues with deserializing the JSON data via the .NET 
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
        /// DataSerializer being able to deserialize the data
        /// </example>
        public class GeoRegionBaseConverter : Newtonsoft.Json.JsonConverter<GeoRegionBase>
        {
            /// <summary>
            /// Picks the concrete type from the keys present: a "Countries" key, in either case,
            /// means a Continent, and a "States" key means a Country; anything else is read as a
            /// plain GeoRegionBase. Checking Countries first matters if an object carries both
            /// keys.
            /// </summary>
            public override GeoRegionBase ReadJson(JsonReader reader, Type objectType, GeoRegionBase existingValue,
                bool hasExistingValue, JsonSerializer serializer)
            {
                //deserialize the object
                var obj = serializer.Deserialize<Newtonsoft.Json.Linq.JObject>(reader);

                // A JSON null yields an empty region rather than null.
                if (obj == null) return new GeoRegionBase();

                if (obj["Countries"] != null || obj["countries"] != null)
                {
                    //Create a new instance of the Continent class and populate it with the values
                    var continent = new Continent();
                    serializer.Populate(obj.CreateReader(), continent);
                    return continent;
                }

                if (obj["States"] != null || obj["states"] != null)
                {
                    //Create a new instance of the Country class and populate it with the values
                    var country = new Country();
                    serializer.Populate(obj.CreateReader(), country);
                    return country;
                }

                //create region
                var region = new GeoRegionBase();
                //Populate the object properties
                serializer.Populate(obj.CreateReader(), region);
                return region;
            }

            /// <summary>
            /// A null value writes nothing at all, which can leave a property name with no value in
            /// the output.
            /// </summary>
            public override void WriteJson(JsonWriter writer, GeoRegionBase value, JsonSerializer serializer)
            {
                if (value == null)
                {
                    return;
                }
                //serialize the object
                //Use a type check to cast the object to the correct type.
                if (value is Continent continent)
                {
                    //Handle the circular references when serializing the object
                    serializer.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                    //Serialize the object
                    serializer.Serialize(writer, continent);
                    return;
                }

                if (value is Country country)
                {
                    //Handle the circular references when serializing the object
                    serializer.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                    //Serialize the object
                    serializer.Serialize(writer, country);
                    return;
                }

                //Start writing the object
                writer.WriteStartObject();

                //Get all the properties for the object
                var properties = typeof(GeoRegionBase).GetProperties().OrderBy(p => p.Name);
                //Iterate over the properties
                foreach (var prop in properties)
                {
                    //Get the value for the property
                    object val = prop.GetValue(value);

                    //Get the custom attribute for the property
                    var propSerializationAttribute =
                        prop.GetCustomAttributes(typeof(System.Runtime.Serialization.DataMemberAttribute), true)
                            .FirstOrDefault() as DataMemberAttribute;

                    //Get the Newtonsoft property name, if available
                    var newtonsoftPropNameAttribute =
                        prop.GetCustomAttributes(typeof(JsonPropertyAttribute), true).FirstOrDefault() as
                            JsonPropertyAttribute;

                    //Get the System.Text.Json property name, if available
                    var systemTextJsonPropNameAttribute =
                        prop.GetCustomAttributes(typeof(System.Text.Json.Serialization.JsonPropertyNameAttribute), true).FirstOrDefault() as
                            System.Text.Json.Serialization.JsonPropertyNameAttribute;

                    //Write the property name
                    writer.WritePropertyName(
                        newtonsoftPropNameAttribute?.PropertyName ?? systemTextJsonPropNameAttribute?.Name ??
                        propSerializationAttribute?.Name ?? prop.Name);

                    //Serialize the value
                    serializer.Serialize(writer, val);
                }

                //Finish the object
                writer.WriteEndObject();

                //This code will iterate over all the properties in the GeoRegionBase object, serialize the value for each property and write to the output JSON.
            }
        }
    }
    /// <summary>
    /// This comparer implementation contains the GetHashCode and Equals method override implementation
    /// </summary>
    /// <remarks>
    /// https://www.codeproject.com/Articles/1095454/Comparing-IEqualityComparer-Implementations-with-E
    /// </remarks>
    public class GeoRegionComparer : IEqualityComparer<GeoRegionBase>
    {
        /// <summary>
        /// method gets the hash code for the specified GeoRegionBase object
        /// </summary>
        /// <param name="region">region info</param>
        /// <returns>hash code for the specified GeoRegionBase object </returns>
        public int GetHashCode(GeoRegionBase region)
        {
            // Hashes Name and Code only, matching Equals; ShortCode is ignored, so regions with
            // the same code and name but different positions are treated as equal.
            if (region == null) return 0;
            var h = 0;
            if (!string.IsNullOrEmpty(region.Name)) h += region.Name.GetHashCode();
            if (!string.IsNullOrEmpty(region.Code)) h += region.Code.GetHashCode();
            return h;
        }

        /// <summary>
        /// method determines whether the specified GeoRegionBase objects are equal
        /// </summary>
        /// <param name="x">first region to compare</param>
        /// <param name="y">second region to compare</param>
        /// <returns>true if the specified objects are equal</returns>
        public bool Equals(GeoRegionBase x, GeoRegionBase y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null)
                return false;
            // Ordinal, case-sensitive comparison, unlike the lookups in GeoData, which ignore
            // case.
            return x.Code == y.Code && x.Name == y.Name;
        }
    }
    /// <summary>
    /// Loads geodata.json from PathHelper.DataPath.
    /// </summary>
    public static class RegionHelper
    {
        /// <summary>
        /// loads the geodata.json and de-serializes to <see cref="GeoData"/> object
        /// </summary>
        /// <param name="error">holds any error</param>
        /// <returns>New instance of <see cref="GeoData"/> object</returns>
        public static GeoData InitializeGeoData(out Exception error)
        {
            // Outcomes: no file gives null with no error; a read or parse failure gives null and
            // sets error; otherwise the parsed data is returned.
            error = null;
            GeoData geoData = null;
            try
            {
                string path = Path.Combine(PathHelper.DataPath, "geodata.json");
                if (File.Exists(path))
                {
                    using FileStream fs = File.OpenRead(path);
                    geoData = JsonHelper.Deserialize<GeoData>(fs);
                }
            }
            catch (Exception ex1)
            {
                geoData = null;
                error = ex1;
            }
            return geoData;
        }
    }
}
