using System;
using System.Xml.Serialization;
using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Элемент Eax BIM файла, соответствует элементу ThisDocumentBIMImportSettings
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "ThisDocumentBIMImportSettings")]
    public class EaxDocumentBIMImportSettings : BaseNode
    {
        /// <summary>
        /// Ctor - Default
        /// </summary>
        public EaxDocumentBIMImportSettings()
        {
        }

        /// <summary>
        /// Полный файл к текущему документу
        /// </summary>
        public String FileFullName { get; set; }
    }
}
