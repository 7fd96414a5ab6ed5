using System;
using System.Xml.Serialization;
using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Корневой элемент Eax BIM файла, соответствует элементу LOD
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "LOD")]
    public class EaxLdBimImportSettings : BaseNode
    {
        /// <summary>
        /// Ctor - Default
        /// </summary>
        public EaxLdBimImportSettings()
        {
        }

        /// <summary>
        /// Выбранные параметры импорта
        /// </summary>
        [XmlElement(ElementName = "LOD_Item")]
        public string SelectedBimImportOptions { get; set; }
    }
}
