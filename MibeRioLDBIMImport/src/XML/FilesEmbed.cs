using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    /**
     * FilesEmbed defines the binding between a compiled and a raw files. 
     * The element contains information about the CAD file, 
     * the revit "family template" and the name of the future revit component types name. 
     * The hardcoded FilesEmbed::RevitFamilyTypeName is used to differenitate components with the same template, 
     * while the varying FilesEmbed::RevitTypeName defines the name of the revit type in the active Revit document. 
     * Family template files are unpublished Revit familys 
     * which enable Revit form generation for components, including association of custom parameters. 
     */

    [Serializable()]
    [XmlRoot("EmbeddedFileContainer")]
    public class FilesEmbed : BaseNode
    {
        public FilesEmbed()
        {
        }

        /**
        * A cryptographic hash code is generated out of the CAD geometry information. 
        * This enables a file name independent comparison and discovery of unique CAD components.
        */
        [XmlElement(ElementName = "GeometryHash")]
        public string GeometryHash { set; get; }

        /**
        * Uses raw file timestamps to track and process latest "component template" information.
        */
        [XmlElement(ElementName = "DateModified")]
        public DateTime DateModified { get; set; }

        /**
        * Uses raw file information to track and process latest "component template" information.
        */
        [XmlElement(ElementName = "FileLength")]
        public Int64 FileLength { get; set; }

        /**
        * Defines the file type of the raw file.
        */
        [XmlElement(ElementName = "FileExtension")]
        public string FileExtension { get; set; }

        /**
        * Relative search path for templates. Templates can reside inside Revit default template path or in a custom root path. 
        */
        [XmlElement(ElementName = "RelativeDirectoryName")]
        public string RelativeDirectoryName { get; set; }

        private String m_FileName;
        /**
        * Name of the extracted CAD file.
        */
        [XmlElement(ElementName = "FileName")]
        public String FileName
        {
            get
            {
                // Normalises null to an empty string, so FileName never returns null to callers.
                if (string.IsNullOrEmpty(m_FileName)) m_FileName = "";
                return m_FileName;
            }
            set
            {
                m_FileName = value;
            }
        }

        /**
        * Contains the calculated name of the future Revit type instance.
        * In case of Family Templates, this information is obsolete, since FilesEmbed.RevitFamilyTypeName defines the name of the to be instantiated type instances.
        */
        [XmlElement(ElementName = "RevitTargetName")]
        public string RevitTargetName { get; set; }

        /**
        * Hardcoded template name, is set when a RevitApp is unable to load the desired Revit version.
        * Reference within a Family Template which is to be used in case of template loading problems
        */
        [XmlElement(ElementName = "RevitFamilyMinimumVersion")]
        public int RevitFamilyMinimumVersion { get; set; }

        /**
        * Hardcoded type information inside the XML templates. 
        * Defines the Revit host of the independent template instances.
        */
        [XmlElement(ElementName = "RevitFamilyTemplateType")]
        public RevitTemplateFileType RevitFamilyTemplateType { get; set; }

        /**
        * Hardcoded name of the raw archive. 
        * Enables exact naming of the Revit huidden Revit family template type name. 
        * Revit expects all inserted type instances to have the same name, even if their type differes.
        */
        [XmlElement(ElementName = "RevitFamilyTemplateName")]
        public string RevitFamilyTemplateName { get; set; }


        /**
        * The file name without characters that are not allowed in Revit names. 
        * Is used to name the revit family type instance.
        */
        [XmlIgnore]
        public string RevitFamilyTypeName
        {
            get
            {
                string result = "";
                // Only the last path segment is kept, then characters Revit rejects in names are
                // stripped, for example "a\\b[1].rfa" gives "b1.rfa".
                if (!string.IsNullOrEmpty(FileName)) result = new FileInfo(FileName).Name;
                result = result.Replace(@"\", "");
                result = result.Replace(":", "");
                result = result.Replace("{", "");
                result = result.Replace("}", "");
                result = result.Replace("[", "");
                result = result.Replace("]", "");
                result = result.Replace("|", "");
                result = result.Replace(";", "");
                result = result.Replace("<", "");
                result = result.Replace(">", "");
                result = result.Replace("?", "");
                result = result.Replace("`", "");
                result = result.Replace("~", "");
                // When nothing is left a new GUID is returned, so the result differs on every call
                // and must be stored if it is needed twice.
                if (result.Length == 0) result = System.Guid.NewGuid().ToString();
                return result;
            }
        }

        [XmlIgnore]
        private string m_RevitTypeName = "";
        /**
        * Multiple use fileds. 
        * Inside templates, the actual revit store the expected revit type instance name. 
        * This field can be used by application as required.
        */
        [XmlElement(ElementName = "RevitTypeName")]
        public string RevitTypeName
        {
            get
            {
                // Falls back to RevitTargetName and caches it, so a later change of
                // RevitTargetName no longer shows here once this getter has run.
                if (string.IsNullOrWhiteSpace(m_RevitTypeName)) m_RevitTypeName = RevitTargetName;
                return m_RevitTypeName;
            }
            set { m_RevitTypeName = value; }
        }


        private List<FilesEmbedParameter> m_EmbedParameters;
        [XmlArray("EmbedParameters")]
        [XmlArrayItem("xtceaEapFilesEmbedParameter")]
        public List<FilesEmbedParameter> EmbedParameters
        {
            get
            {
                if (m_EmbedParameters == null)
                {
                    m_EmbedParameters = new List<FilesEmbedParameter>();
                }
                return m_EmbedParameters;
            }
            set
            {
                // Assigning a list sets pFilesEmbed on every item so pBimInformation resolves for
                // each parameter.
                m_EmbedParameters = value;
                if (m_EmbedParameters != null)
                {
                    foreach (FilesEmbedParameter item in m_EmbedParameters)
                    {
                        item.pFilesEmbed = this;
                    }
                }
            }
        }

        public enum RevitTemplateFileType
        {
            None,
            Generic,
            FloorBased,
            WallBased,
            TwoLevelBased
        }

        [XmlIgnore]
        public FilesCADDocument pFilesCADDocument { get; set; }

        [XmlIgnore]
        public BimInformation pBimInformation
        {
            get
            {
                return pFilesCADDocument?.pBimInformation;
            }
        }

        /** 
        * Purges all parameters from this instance.
        */
        public void ClearParameters()
        {
            EmbedParameters?.Clear();
        }

        /**
         * Entfernt einen Parameterdatensatz.
         */
        public bool? RemoveParameter(FilesEmbedParameter child)
        {
            return EmbedParameters?.Remove(child);
        }

        /**
         * Erstellt einen neuen Parameterdatensatz und setzt pFilesEmbed.
         */
        public FilesEmbedParameter AddNewParameter()
        {
            FilesEmbedParameter newInstance = new FilesEmbedParameter();
            newInstance.pFilesEmbed = this;
            // The getter never returns null, so the new parameter is always added.
            if (EmbedParameters != null) EmbedParameters.Add(newInstance);
            return newInstance;
        }

        /**
         * Erstellt eine Kopie eines existierenden Parameterdatensatzes, sofern noch keiner mit der gleichen ObjectGUID vorhanden ist.
         */
        public FilesEmbedParameter AddNewCopyParameterFrom(FilesEmbedParameter sourceFilesEmbedParameter)
        {
            if (sourceFilesEmbedParameter == null) return null;

            // When a parameter with the same ObjectGUID already exists it is returned instead of a
            // copy, so duplicates by GUID are never added.
            FilesEmbedParameter newInstance = FindFilesEmbedParameterByObjectGUID(sourceFilesEmbedParameter.ObjectGUID);
            if (newInstance == null)
            {
                // The clone comes from HelperXml and may be null; a null clone is neither added
                // nor linked.
                newInstance = HelperXml<FilesEmbedParameter>.Clone(sourceFilesEmbedParameter);
                if (newInstance != null && EmbedParameters != null) EmbedParameters?.Add(newInstance);
            }
            // The back reference is set for both the found and the cloned instance.
            if (newInstance != null) newInstance.pFilesEmbed = this;
            return newInstance;
        }

        /**
         * Sucht auf alle Kindnodes nach einem Datensatz der angegebenen ObjectGUID.
         */
        public FilesEmbedParameter FindFilesEmbedParameterByObjectGUID(System.Guid objectGUID)
        {
            foreach (FilesEmbedParameter child in EmbedParameters)
            {
                if (child.ObjectGUID == objectGUID) return child;
            }
            return null;
        }

        internal override List<BaseNode> GetLoopObjects()
        {
            List<BaseNode> result = new List<BaseNode>();
            result.AddRange(EmbedParameters);
            return result;
        }
    }
}
