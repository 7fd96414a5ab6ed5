/*
 * Hold the settings root mapped to the xtceaEaxBaseDocumentsSettings element: the EaxDocuments
 * collection plus a few flags and strings. ReadFromFile and ReadFromString build an instance
 * through HelperXml, and WriteToString turns one back into text; a failure inside any of them
 * surfaces as an InvalidOperationException wrapping the original exception. The pBimInformation
 * link is not serialized and must be assigned by the caller. The EaxDocuments getter copies that
 * link only when it creates the container, and RevitCleanUp reads through it to empty the shared
 * BimInformation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Корневой элемент Eax BIM файла, соответствует элементу xtceaEaxBaseDocumentsSettings
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "xtceaEaxBaseDocumentsSettings")]
    public class EaxBaseDocumentsSettings : BaseCompNode
    {
        private EaxDocuments m_EaxDocuments;

        /// <summary>
        /// Ctor - Default
        /// </summary>
        public EaxBaseDocumentsSettings()
        {
        }

        /// <summary>
        /// Коллекция объектов MibeRio.LDBIM.Import.XML.EaxDocument (объекты LOD).
        /// </summary>
        [XmlElement(ElementName = "EaxDocuments")]
        public EaxDocuments EaxDocuments
        {
            get
            {
                // The new container receives pBimInformation as it is at this moment; a value
                // assigned later, or a container set through the setter, is not updated here.
                if (m_EaxDocuments == null)
                {
                    m_EaxDocuments = new EaxDocuments();
                    m_EaxDocuments.pBimInformation = pBimInformation;
                }

                return m_EaxDocuments;
            }
            set { m_EaxDocuments = value; }
        }

        /// <summary>
        /// Использовать отметки уровней из Revit
        /// </summary>
        public bool UseBuildingStories { get; set; }

        /// <summary>
        /// Гео регион
        /// </summary>
        public string GeoRegionCode { get; set; }

        /// <summary>
        /// Версия Ревит соответствующая создателю проекта
        /// </summary>
        public string RevitVersion { get; set; }

        /// <summary>
        /// Полное имя файла с описанием
        /// </summary>
        [XmlIgnore]
        public string XmlFullName { get; set; }


        /// <summary>
        /// Корневой контейнер
        /// </summary>
        [XmlIgnore]
        public BimInformation pBimInformation { get; set; }

        /// <summary>
        /// Конвертация из файла"
        /// </summary>
        /// <param name="fullName">Полный путь до файла</param>
        /// <returns>Результат выполнения процесса</returns>
        public static EaxBaseDocumentsSettings ReadFromFile(string fullName)
        {
            EaxBaseDocumentsSettings result = null;

            try
            {
                // A null or empty path and a missing file both return null instead of throwing, so
                // callers must check the result.
                if (string.IsNullOrEmpty(fullName)) return result;
                if (!File.Exists(fullName)) return result;

                result = HelperXml<EaxBaseDocumentsSettings>.Read(fullName);
                // XmlFullName is ignored by the serializer, so it is filled in after reading to
                // record where the settings came from.
                result.XmlFullName = fullName;
                return result;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(
                    Common.XML.TR.Format(
                        "Cannot deserialize file '{0}' to '{1}'.",
                        fullName,
                        typeof(BimExchangeFile).FullName),
                    ex);
            }
        }

        /// <summary>
        /// Конвертация из файла"
        /// </summary>
        /// <param name="bdsString">Xml файл в виде строки</param>
        /// <returns>Результат выполнения процесса</returns>
        public static EaxBaseDocumentsSettings ReadFromString(string bdsString)
        {
            EaxBaseDocumentsSettings result = null;

            try
            {
                // Null or empty text returns null without parsing; unlike ReadFromFile, no
                // XmlFullName is set on this path.
                if (string.IsNullOrEmpty(bdsString)) return result;

                result = HelperXml<EaxBaseDocumentsSettings>.XmlRead(bdsString, "");
                return result;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(
                    Common.XML.TR.Format(
                        "Cannot deserialize xml '{0}' to '{1}'.",
                        bdsString,
                        typeof(BimExchangeFile).FullName),
                    ex);
            }
        }

        /// <summary>
        /// Конвертация в файл"
        /// </summary>
        /// <returns>Результат выполнения процесса</returns>
        public string WriteToString()
        {
            try
            {
                string result = "";

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    HelperXml<EaxBaseDocumentsSettings>.Write(this, memoryStream);
                    // The reader decodes the stream as UTF-8, and a byte-order mark in the data
                    // overrides that choice.
                    using (StreamReader reader = new StreamReader(memoryStream, Encoding.UTF8, true))
                    {
                        result = reader.ReadToEnd();
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(Common.XML.TR.Format("Cannot serialize '{0}' to string'.", GetType().FullName), ex);
            }
        }

        /// <summary>
        /// Reading EaxDocuments creates the container if absent, so the list always holds one node.
        /// </summary>
        internal override List<BaseNode> GetLoopObjects()
        {
            var result = new List<BaseNode>();
            result.Add(EaxDocuments);
            return result;
        }

        /// <summary>
        /// после закрытия нашей основной модели(это не BaseDocument), но если объекты остаются утечки памяти
        /// </summary>
        public void RevitCleanUp()
        {
            // pBimInformation must already be set. The steps drop the exchange info, then empty
            // the parameter lists of each inserted file, each of its instances and each inserted
            // object, then release the floors and import options.
            pBimInformation.BimExchangeInfo = null;

            foreach (CADInsertedFile item in pBimInformation.CADInsertedFiles.Items)
            {
                item.ClearParameters();
                foreach (var instance in item.Instances.Items)
                {
                    instance.InstanceParameters.Clear();
                }
            }
            foreach (CADInsertedObject item in pBimInformation.CADInsertedObjects.Items)
            {
                item.ClearParameters();
            }

            pBimInformation.Floors = null;
            pBimInformation.SelectedBimImportOptions = string.Empty;

            // The floor list is emptied in place rather than replaced, so any other holder of the
            // same list sees it empty as well.
            pBimInformation.XMLFloorList.Clear();
        }
    }
}
