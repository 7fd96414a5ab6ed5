using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// One analytics entry for an elevator group.
    /// </summary>
    [DataContract]
    public class EAElevatorGroupAnalytics
    {
        /// <summary>
        /// EAElevatorGroupAnalyticsRecord has every other member of this type but not this one.
        /// </summary>
        [DataMember(Name = "elevatorGroupId")]
        public string ElevatorGroupId { get; set; }

        [DataMember(Name = "applicationAnalyticsType")]
        public string ApplicationAnalyticsType { get; set; }

        [DataMember(Name = "calledByApplication")]
        public string CalledByApplication { get; set; }

        [DataMember(Name = "applicationVersion")]
        public string ApplicationVersion { get; set; }

        [DataMember(Name = "applicationInfo1")]
        public string ApplicationInfo1 { get; set; }

        [DataMember(Name = "applicationInfo2")]
        public string ApplicationInfo2 { get; set; }

        [DataMember(Name = "selectedSupplier")]
        public string SelectedSupplier { get; set; }

        /// <summary>
        /// The JSON keys are "wL_Id" and "wL_Title", with the underscore. Renaming the properties
        /// leaves those keys unchanged.
        /// </summary>
        [DataMember(Name = "wL_Id")]
        public string WL_Id { get; set; }

        [DataMember(Name = "wL_Title")]
        public string WL_Title { get; set; }
    }
}
