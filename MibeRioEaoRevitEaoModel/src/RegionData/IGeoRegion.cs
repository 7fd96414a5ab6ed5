using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MibeRio.EaoRevit.EaoModel.RegionData
{
    /// <summary>
    /// The custom creation converter makes Json.NET build this type through its parameterless
    /// constructor.
    /// </summary>
    [JsonObject]
    [JsonConverter(typeof(ContinentConverter))]
    public class Continent : GeoRegionBase
    {
        /// <summary>
        /// Needed by ContinentConverter and for deserialization; Countries stays null until it is
        /// set or AddCountry is called.
        /// </summary>
        public Continent()
        {

        }

        /// <summary>
        /// Constructs the base object
        /// </summary>
        public Continent(string code, string shortCode, string name) : base(code, shortCode, name) { }

        public Country[] Countries { get; set; }

        public Country GetCountryByCode(string countryCode)
        {
            // Handle empty or null input by returning nothing, do not match to something wrong
            if (string.IsNullOrEmpty(countryCode))
                return null;

            // This handles a case where the list of countries hasn't been initialized yet
            if (Countries == null)
                return null;

            // Trimmed, case-insensitive match on Code; " DE " and "de" find the same country. The
            // first match wins.
            var trimmedCode = countryCode.Trim().ToLowerInvariant();
            // Countries with a null Code are never matched.
            return Array.Find(Countries, c => c.Code?.Trim().ToLowerInvariant() == trimmedCode);
        }

        public Country GetCountryByName(string name)
        {
            // Handle empty or null input by returning nothing, do not match to something wrong
            if (string.IsNullOrEmpty(name))
                return null;

            // This handles a case where the list of countries hasn't been initialized yet
            if (Countries == null)
                return null;

            var trimmedName = name.Trim().ToLowerInvariant();
            // Same trimmed, case-insensitive rule as GetCountryByCode, applied to Name instead.
            return Array.Find(Countries, c => c.Name?.Trim().ToLowerInvariant() == trimmedName);
        }

        /// <summary>
        /// A null country or one that GeoRegionComparer treats as a duplicate is ignored. The array
        /// is rebuilt on each add, so earlier references to Countries do not see the new entry.
        /// </summary>
        public void AddCountry(Country country)
        {
            if (country == null)
                return;

            // A null Countries becomes a one-element array after the first add.
            var countries = Countries?.ToList() ?? new List<Country>();
            if (countries.Contains(country, new GeoRegionComparer()))
                return;

            countries.Add(country);
            Countries = countries.ToArray();
        }

        public class ContinentConverter : CustomCreationConverter<Continent>
        {
            public override Continent Create(Type objectType)
            {
                return new Continent();
            }
        }
    }

    [JsonObject]
    [JsonConverter(typeof(CountryConverter))]
    public class Country : GeoRegionBase
    {
        /// <summary>
        /// Parameterless constructor used by CountryConverter; States stays null until it is set or
        /// AddState is called.
        /// </summary>
        public Country()
        {
        }

        /// <summary>
        /// Constructs the base object
        /// </summary>
        public Country(string code, string shortCode, string name) : base(code, shortCode, name) { }

        public State[] States { get; set; }

        public State GetStateByCode(string stateCode)
        {
            if (string.IsNullOrEmpty(stateCode))
                return null;

            // This handles a case where the list of states hasn't been initialized yet
            if (States == null)
                return null;

            var trimmedCode = stateCode.Trim().ToLowerInvariant();
            return Array.Find(States, s => s.ShortCode?.Trim().ToLowerInvariant() == trimmedCode);
        }

        public State GetStateByName(string name)
        {
            // Handle empty or null input by returning nothing, do not match to something wrong
            if (string.IsNullOrEmpty(name))
                return null;

            // This handles a case where the list of states hasn't been initialized yet
            if (States == null)
                return null;

            var trimmedName = name.Trim().ToLowerInvariant();
            // Trimmed, case-insensitive match on Name; a null or empty name and an uninitialised
            // States both give null.
            return Array.Find(States, c => c.Name?.Trim().ToLowerInvariant() == trimmedName);
        }

        /// <summary>
        /// Duplicates are judged by GeoStateComparer, not by reference. Each add replaces States
        /// with a new array.
        /// </summary>
        public void AddState(State state)
        {
            if (state == null)
                return;

            var states = States?.ToList() ?? new List<State>();
            if (states.Contains(state, new GeoStateComparer()))
                return;

            states.Add(state);
            States = states.ToArray();
        }

        public class CountryConverter : CustomCreationConverter<Country>
        {
            public override Country Create(Type objectType)
            {
                return new Country();
            }
        }

    }

}
