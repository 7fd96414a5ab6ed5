using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Settings of a site.
    /// </summary>
    [DataContract]
    public class EASiteSettings
    {
        [DataMember(Name = "isImperial")]
        public bool IsImperial { get; set; }
    }
}
