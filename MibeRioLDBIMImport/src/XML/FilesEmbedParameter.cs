/*
 * Holds one parameter record of an embedded CAD file, serialized as xtceaEapFilesEmbedParameter,
 * and reaches its BIM information through the owning FilesEmbed.
 */
using System;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    [Serializable()]
    [XmlType("xtceaEapFilesEmbedParameter")]
    public class FilesEmbedParameter : BaseNode
    {
        public FilesEmbedParameter()
        {
        }


        public string ParameterName { get; set; }

        public EmbedParameterTypes EmbedParameterType { get; set; }

        public string EaxModelRule { get; set; }

        public string Comment { get; set; }

        public int IX { get; set; }

        [XmlIgnore]
        public FilesEmbed pFilesEmbed { get; set; }
        /// <summary>
        /// Resolves through pFilesEmbed and on up its chain, giving null as soon as any link in
        /// that chain is unset.
        /// </summary>
        [XmlIgnore]
        public BimInformation pBimInformation
        {
            get
            {
                return pFilesEmbed?.pBimInformation;
            }
        }


    }
}
