using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// A standard the service supports.
    /// </summary>
    [DataContract]
    public class EAStandardModel
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }
    }
}
