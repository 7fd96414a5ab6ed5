using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace MivoLia
{
    /// <summary>
    /// A requirement on one column: the column, the value and how they compare.
    /// </summary>
    [DataContract]
    [JsonObject]
    [JsonConverter(typeof(DutyFilterConverter))]
    public class DutyFilter : DutyFilterBase
    {
        [DataMember(Name = "columnName")]
        public string ColumnName { get; set; }

        [DataMember(Name = "value")]
        public object Value { get; set; }

        [DataMember(Name = "compareOperator")]
        public string CompareOperator { get; set; }

        /// <summary>
        /// Creates the instance to populate, like FloorLevelsDutyFilterConverter, so the base
        /// class's converter is not used again for this type.
        /// </summary>
        public class DutyFilterConverter : Newtonsoft.Json.Converters.CustomCreationConverter<DutyFilter>
        {
            public override DutyFilter Create(Type objectType)
            {
                return new DutyFilter();
            }
        }
    }
}
