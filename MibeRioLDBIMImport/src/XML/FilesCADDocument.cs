using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    public class FilesCADDocument : BaseNode
    {

        public FilesCADDocument()
        {
            m_CalculateDesignationAutomatically = false;
        }

        public string CADSource { get; set; }

        /**
         * Extrahiert aus StringProperty "CADSource" die Jahresangabe der Revit-Version.
         * Diese wird für EAO-Lumberjack verwendet.        
         */
        [XmlIgnore]
        public int SavedRevitVersion
        {
            get
            {
                // "Revit2024" becomes "2024" and parses to 2024; null, "Revit" or any other text
                // leaves TryParse at 0, so 0 means unknown.
                string tmp = CADSource?.ToLowerInvariant().Replace("revit", "");
                int.TryParse(tmp, out int result);
                return result;
            }
            set
            {
                // Years before 2013 and 0 write a bare "Revit", which reads back as 0.
                if (value >= 2013) CADSource = $"Revit{value}";
                else CADSource = "Revit";
            }
        }

        private bool m_CalculateDesignationAutomatically;
        /**
         * Der Parameter bestimmt, ob Bestandteile mit der Typbezeichnung, Klassennamen (xtceaEaxBase:@Class) "Model" automatisch die Bezeichnungen bekommen sollen.
         * Da die automatische Berechnung nur von den internen Variablen ausgeht, kann die Berechnung bei allen anderen Klassencodes fehlerhaft ausfallen.
         */
        public bool CalculateDesignationAutomatically
        {
            get
            {
                return m_CalculateDesignationAutomatically;
            }
            set
            {
                m_CalculateDesignationAutomatically = value;
            }
        }

        /// <summary>
        /// The getter never returns null and always sets the back reference, so pBimInformation can
        /// be resolved from the container.
        /// </summary>
        private FilesEmbed m_EmbeddedFileContainer;
        /**
         * Diese Informationen dienen dem Design-For-Manufacturing zum direkten Abgleich und der Synchronisierung von Zulieferstand und eingebauter Komponente. 
         * In werkzeugspezifischen Arbeitsweisen können die Daten in Katalogen gepflegt, ausgewertet und völlig automatisiert zugeordnet werden. 
         * Sie beschreiben eine CAD-Datei, aktuell ist das Revit. Sie wird eingebettet. 
         * Ein Hashcode hilft, das Bauteil in der CAD eindeutig zu identifizieren. 
         * Mit dem Namen, dem Änderungsstand und dem Erstellungsdatum können zusätzliche Datenbankabfragen bestückt werden.        
         */
        public FilesEmbed EmbeddedFileContainer
        {
            get
            {
                if (m_EmbeddedFileContainer == null)
                {
                    m_EmbeddedFileContainer = new FilesEmbed();
                    m_EmbeddedFileContainer.pFilesCADDocument = this;
                }
                return m_EmbeddedFileContainer;

            }
            set
            {
                m_EmbeddedFileContainer = value;
                if (m_EmbeddedFileContainer != null) m_EmbeddedFileContainer.pFilesCADDocument = this;
            }
        }

        [XmlIgnore]
        public string CadFullSrcFilename
        {
            get
            {
                string path = "";
                // A family template name takes precedence over the extracted file name when both
                // are present.
                if (string.IsNullOrWhiteSpace(EmbeddedFileContainer?.RevitFamilyTemplateName)) path = EmbeddedFileContainer?.FileName;
                else path = EmbeddedFileContainer?.RevitFamilyTemplateName;

                // Returns an empty string, never null, when the extraction path or name is missing
                // or the file does not exist; pBimInformation must be reachable through
                // pCADInsertedFile or this throws.
                if (!string.IsNullOrWhiteSpace(pBimInformation.ExctactedPath) && !string.IsNullOrWhiteSpace(path))
                {
                    string fullpath = Path.Combine(pBimInformation.ExctactedPath, path);
                    if (File.Exists(fullpath))
                    {
                        return fullpath;
                    }
                }
                return "";
            }
        }

        [XmlIgnore]
        public string CadFullFilename
        {
            get
            {
                // Unlike CadFullSrcFilename this ignores the template name and checks neither
                // value for blanks; a missing extraction path or file name returns an empty string.
                string path = EmbeddedFileContainer?.FileName;
                if (pBimInformation.ExctactedPath == null || path == null) return "";
                string fullpath = Path.Combine(pBimInformation.ExctactedPath, path);
                if (File.Exists(fullpath))
                {
                    return fullpath;
                }
                return "";
            }
        }


        [XmlIgnore]
        public CADInsertedFile pCADInsertedFile { get; set; }
        [XmlIgnore]
        public BimInformation pBimInformation
        {
            get
            {
                return pCADInsertedFile?.pBimInformation;
            }
        }
        internal override List<BaseNode> GetLoopObjects()
        {
            List<BaseNode> result = new List<BaseNode>();
            result.Add(EmbeddedFileContainer);
            return result;
        }
    }
}
