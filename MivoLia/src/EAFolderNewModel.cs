using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Request body to create a folder.
    /// </summary>
    [DataContract]
    public class EAFolderNewModel
    {
        /// <summary>
        /// Only members marked DataMember are serialized by a DataContract serializer, and they use
        /// these names as keys.
        /// </summary>
        [DataMember(Name = "parentContractId")]
        public string ParentContractId { get; set; }

        [DataMember(Name = "parentFolderId")]
        public string ParentFolderId { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }
    }
}
