using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// The access id of a prepared file download.
    /// </summary>
    [DataContract]
    public class DtoDownloadToken
    {
        [DataMember(Name = "oneTimeToken")]
        public string OneTimeToken { get; set; }
    }
}
