using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// The logged-in user's contact data.
    /// </summary>
    [DataContract]
    public class ContactModel
    {
        [DataMember(Name = "firstName")]
        public string FirstName { get; set; }

        [DataMember(Name = "lastName")]
        public string LastName { get; set; }
    }
}
