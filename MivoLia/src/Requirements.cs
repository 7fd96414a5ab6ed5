using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using static MivoLia.Requirements;
using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// <see cref="T:System.Collections.Generic.List`1" /> of <see cref="DutyFilter" /> and <see cref="FloorLevelsDutyFilter" />.
    /// </summary>
    [DataContract]
    [JsonArray]
    [JsonConverter(typeof(RequirementsConverter))]
    public class Requirements : ICollection<DutyFilterBase>
    {
        #region Properties

        /// <summary>
        /// This is the only storage; every collection member forwards to this list.
        /// </summary>
        private List<DutyFilterBase> m_DutyFilters { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Requirements()
        {
            m_DutyFilters = new List<DutyFilterBase>();
        }

        #endregion

        #region Indexers

        /// <summary>
        /// Gets or sets indexer value of <see cref="DutyFilterBase"/>.
        /// </summary>
        /// <param name="index">Index to be accessed.</param>
        /// <returns><see cref="DutyFilterBase"/> is returned out of <see cref="System.Collections.Generic.List{T}"/> of this type.</returns>
        [XmlIgnore]
        [JsonIgnore]
        [IgnoreDataMember]
        public DutyFilterBase this[int index]
        {
            get => m_DutyFilters[index];
            set => m_DutyFilters[index] = value;
        }

        /// <summary>
        /// Gets count of <see cref="DutyFilterBase"/>.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        [IgnoreDataMember]
        public int Count => m_DutyFilters.Count;

        /// <summary>
        /// Returns <see langword="false" />.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        [IgnoreDataMember]
        public bool IsReadOnly => false;

        #endregion

        #region Methods

        /// <summary>
        /// Inserts <see cref="DutyFilterBase"/> on the index specified.
        /// </summary>
        /// <param name="index">Index where the item should be added.</param>
        /// <param name="item"><see cref="DutyFilterBase"/> item to added.</param>
        public void Insert(int index, DutyFilterBase item)
        {
            m_DutyFilters.Insert(index, item);
        }

        /// <summary>
        /// Adds <see cref="DutyFilterBase"/> at the end of <see cref="System.Collections.Generic.List{T}"/>.
        /// </summary>
        /// <param name="item"><see cref="DutyFilterBase"/> item to added.</param>
        public void Add(DutyFilterBase item)
        {
            m_DutyFilters.Add(item);
        }

        /// <summary>
        /// Removes the specified <see cref="DutyFilterBase"/>.
        /// </summary>
        /// <param name="item"><see cref="DutyFilterBase"/> item to removed.</param>
        public bool Remove(DutyFilterBase item)
        {
            return m_DutyFilters.Remove(item);
        }

        /// <summary>
        /// Removes <see cref="DutyFilterBase"/> on the index specified.
        /// </summary>
        /// <param name="index">Index where the item should be removed.</param>
        public void RemoveAt(int index)
        {
            m_DutyFilters.RemoveAt(index);
        }

        /// <summary>
        /// Sorts the <see cref="System.Collections.Generic.List{T}"/> of <see cref="DutyFilterBase"/>.
        /// </summary>
        public void Sort()
        {
            // DutyFilterBase does not implement IComparable, so items are ordered by column name,
            // ignoring case; filters without a column name come first.
            m_DutyFilters.Sort((a, b) => string.Compare((a as DutyFilter)?.ColumnName, (b as DutyFilter)?.ColumnName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns enumerator of <see cref="DutyFilterBase"/> used to process the current inner <see cref="System.Collections.Generic.List{T}"/>
        /// </summary>
        public IEnumerator<DutyFilterBase> GetEnumerator()
        {
            return m_DutyFilters?.GetEnumerator();
        }

        /// <summary>
        /// Gets the index of the item particularly defined by <see cref="DutyFilterBase"/>
        /// </summary>
        /// <param name="item"><see cref="DutyFilterBase"/> item to locate this information in.</param>
        public int IndexOf(DutyFilterBase item)
        {
            return m_DutyFilters.IndexOf(item);
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            m_DutyFilters.Clear();
        }

        /// <summary>
        /// Verifies if the item exists in this <see cref="Requirements"/> collection.
        /// </summary>
        /// <param name="item"><see cref="DutyFilterBase"/> being compared to the ones inside <see cref="Requirements"/> collection.</param>
        public bool Contains(DutyFilterBase item)
        {
            return m_DutyFilters.Contains(item);
        }

        /// <summary>
        /// Copies the items inside <see cref="Requirements"/> to the <paramref name="array"/> specified.
        /// </summary>
        /// <param name="array"><see cref="Array"/> where the <see cref="Requirements"/> should copy their collection to.</param>
        /// <param name="arrayIndex">Index in <paramref name="array"/> where it should start copying</param>
        public void CopyTo(DutyFilterBase[] array, int arrayIndex)
        {
            m_DutyFilters.CopyTo(array, arrayIndex);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_DutyFilters?.GetEnumerator();
        }

        /// <summary>
        /// Reads <see cref="string"/> and acquires the value for <see cref="Requirements"/>.
        /// </summary>
        /// <param name="data">Data to be parsed.</param>
        /// <param name="error">Output value to be shown in errors.</param>
        /// <typeparam name="T">Type of the object <paramref name="data"/> will be converted to.</typeparam>
        public static T ReadFromString<T>(string data, out string error) where T : class
        {
            error = "";
            T retval = default;
            try
            {
                // TypeNameHandling.Auto lets the JSON name $type values, and the binder rejects
                // any type outside this assembly.
                retval = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(data, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto, SerializationBinder = new ClientTypesSerializationBinder() });
            }
            catch (Exception ex)
            {
                // Any exception is turned into this message, with the input text included; the
                // method then returns null.
                error = $"Can not deserialize string '{data}' to '{typeof(T)}'. Exception: {ex.Message} ";
            }
            return retval;
        }

        /// <summary>
        /// Finds a <see cref="DutyFilterBase"/> by name.
        /// </summary>
        /// <param name="columnName"><see cref="DutyFilter.ColumnName"/> being searched for.</param>
        public DutyFilterBase? FindByColumnName(string columnName)
        {
            if (string.IsNullOrWhiteSpace(columnName))
            {
                return null;
            }

            if (m_DutyFilters?.Count > 0)
            {
                foreach (var dutyFilter in m_DutyFilters)
                {
                    // Floor filters carry no column name, so they are skipped.
                    if (!(dutyFilter is FloorLevelsDutyFilter))
                    {
                        // The match ignores case, using invariant lowering. A DutyFilter whose
                        // ColumnName is null throws here, and only the first match is returned.
                        if (dutyFilter is DutyFilter dutyF && dutyF.ColumnName.ToLowerInvariant() == columnName.ToLowerInvariant())
                        {
                            return dutyF;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the <see cref="FloorLevelsDutyFilter"/> out of <see cref="Requirements"/> collection.
        /// </summary>
        /// <returns><see cref="FloorLevelsDutyFilter"/> object if exists; otherwise; returns null.</returns>
        public FloorLevelsDutyFilter? GetFloorFilters()
        {
            // Returns the first floor filter; any later ones are ignored.
            foreach (var filter in m_DutyFilters)
            {
                if (filter is FloorLevelsDutyFilter floorLevelsDutyFilter)
                {
                    return floorLevelsDutyFilter;
                }
            }
            return null;
        }

        /// <summary>
        /// Restricts type names read from JSON to the types of this assembly.
        /// </summary>
        private sealed class ClientTypesSerializationBinder : ISerializationBinder
        {
            private readonly DefaultSerializationBinder m_InnerBinder = new DefaultSerializationBinder();

            public Type BindToType(string? assemblyName, string typeName)
            {
                var type = m_InnerBinder.BindToType(assemblyName, typeName);
                // Any bound type from another assembly is refused, so $type can only create types
                // from this library.
                if (type.Assembly != typeof(Requirements).Assembly)
                {
                    throw new JsonSerializationException($"Type '{typeName}' is not allowed.");
                }
                return type;
            }

            public void BindToName(Type serializedType, out string? assemblyName, out string? typeName)
            {
                m_InnerBinder.BindToName(serializedType, out assemblyName, out typeName);
            }
        }

        /// <summary>
        /// Json Converter for <see cref="Requirements"/> object that inherits from <see cref="JsonConverter{T}"/>.
        /// </summary>
        public class RequirementsConverter : Newtonsoft.Json.JsonConverter<Requirements>
        {
            #region Methods

            /// <inheritdoc/>
            public override Requirements? ReadJson(JsonReader reader, Type? objectType, Requirements? existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Each element is passed through DutyFilterBaseConverter, so an element it cannot
                // classify ends up as a null entry in the list.
                var jObject = serializer.Deserialize<ICollection<DutyFilterBase>>(reader);
                if (jObject == null)
                {
                    return null;
                }
                var retVal = new Requirements();
                // The result is always a new Requirements; existingValue is not reused.
                retVal.m_DutyFilters.AddRange(jObject);
                return retVal;
            }

            /// <inheritdoc/>
            public override void WriteJson(JsonWriter writer, Requirements? value, Newtonsoft.Json.JsonSerializer serializer)
            {
                if (value != null)
                {
                    {
                        serializer.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore;

                        // The inner list is written rather than value itself, so this converter is
                        // not entered again. The output is a plain JSON array.
                        serializer.Serialize(writer, value.m_DutyFilters);
                    }
                }
            }
            #endregion
        }

        #endregion
    }
}
