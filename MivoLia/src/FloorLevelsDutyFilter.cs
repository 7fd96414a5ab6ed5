using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Object representation of the floor level requirement.
    /// </summary>
    [DataContract]
    [JsonObject]
    [JsonConverter(typeof(FloorLevelsDutyFilterConverter))]
    public class FloorLevelsDutyFilter : DutyFilterBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FloorLevelsDutyFilter()
        {
            // The list is created here and has a private setter, so FloorLevels is never null
            // after construction.
            FloorLevels = new List<FloorLevelModel>();
        }

        /// <summary>
        /// Gets <see cref="List{T}"/> of <see cref="FloorLevelModel"/>
        /// </summary>
        public List<FloorLevelModel> FloorLevels { get; private set; }
        /// <summary>
        /// Gets or sets ID of the bottom floor.
        /// </summary>
        public Guid? BottomFloorLevelId { get; set; }
        /// <summary>
        /// Gets or sets ID of the top floor.
        /// </summary>
        public Guid? TopFloorLevelId { get; set; }

        /// <inheritdoc/>
        public override string ToJson()
        {
            // Goes through JsonHelper, not through the base class's Newtonsoft call.
            return JsonHelper.SerializeToString(this);
        }

        /// <summary>
        /// <see cref="JsonConverter"/> is used to be able to identify <see cref="FloorLevelsDutyFilter"/> objects in <see cref="Requirements"/> JSON content.
        /// </summary>
        public class FloorLevelsDutyFilterConverter : Newtonsoft.Json.Converters.CustomCreationConverter<FloorLevelsDutyFilter>
        {
            #region Methods

            /// <inheritdoc/>
            public override FloorLevelsDutyFilter Create(Type objectType)
            {
                // Gives Newtonsoft an empty instance to populate, which sidesteps the base
                // converter that the subtype would otherwise inherit.
                return new FloorLevelsDutyFilter();
            }

            #endregion
        }
    }
}
