using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// One analytics entry of the application (install, login).
    /// </summary>
    [DataContract]
    public class EAElevatorGroupAnalyticsRecord
    {
        /// <summary>
        /// The application fields and their JSON keys match EAElevatorGroupAnalytics, but there is
        /// no group id. The fields after them describe the user and the location.
        /// </summary>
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

        [DataMember(Name = "wL_Id")]
        public string WL_Id { get; set; }

        [DataMember(Name = "wL_Title")]
        public string WL_Title { get; set; }

        /// <summary>
        /// Email and the two names hold personal data about the user, sent as plain strings.
        /// </summary>
        [DataMember(Name = "email")]
        public string Email { get; set; }

        [DataMember(Name = "firstName")]
        public string FirstName { get; set; }

        [DataMember(Name = "lastName")]
        public string LastName { get; set; }

        [DataMember(Name = "continent")]
        public string Continent { get; set; }

        [DataMember(Name = "country")]
        public string Country { get; set; }

        [DataMember(Name = "state")]
        public string State { get; set; }
    }
}
