using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// A folder of a contract with its sub folders.
    /// </summary>
    [DataContract]
    public class EAFoldersTreeModel
    {
        [DataMember(Name = "folderId")]
        public string FolderId { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "folders")]
        public ICollection<EAFoldersTreeModel> Folders { get; set; }
    }
}
