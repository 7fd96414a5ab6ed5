/*
 * Keeps the add-in's settings as one XML-serialized object in Data\EAOConfig.xml next to the
 * assembly. These cover operation mode, service environment, local service address, language and
 * stored sign-in data. TheConfiguration reads the file once and caches the result; if reading
 * fails, it falls back to defaults and tries to write them out. Save writes the cached object
 * back. The environment decides the prefixes put in front of service names.
 */
using System.Windows;
using System.Xml.Serialization;
using System;
using System.IO;
using System.Reflection;

namespace MibeRio.EaoRevit.Common.Xml
{
    [Serializable]
    [XmlRoot("Configuration")]
    public class Configuration
    {
        public enum OperationMode
        {
            User,
            Developer,
            Debug
        };

        public OperationMode Mode { get; set; }

        public enum ServiceEnvironment
        {
            Development,
            Staging,
            Production,
            LocalDev
        }

        /// <summary>
        /// Defaults to Production; XmlSerializer keeps this value when the file has no Environment
        /// element.
        /// </summary>
        public ServiceEnvironment Environment { get; set; } = ServiceEnvironment.Production;

        [XmlIgnore]
        public String ServicePrefix
        {
            get
            {
                switch (Environment)
                {
                    case ServiceEnvironment.Development: return "dev-";
                    case ServiceEnvironment.Staging: return "staging-";
                    case ServiceEnvironment.Production: return "";
                }
                return "";
            }
        }

        /// <summary>
        /// Under LocalDev the service's base address on this machine, used in place of the hosted
        /// addresses.
        /// </summary>
        public String LocalDevServiceURI { get; set; } = "http://localhost:5000/";

        /// <summary>
        /// Like ServicePrefix but without the hyphen: dev, staging or empty.
        /// </summary>
        [XmlIgnore]
        public String ServiceEaPrefix
        {
            get
            {
                switch (Environment)
                {
                    case ServiceEnvironment.Development: return "dev";
                    case ServiceEnvironment.Staging: return "staging";
                    case ServiceEnvironment.Production: return "";
                }
                return "";
            }
        }

        /// <summary>
        /// XmlSerializer calls this constructor before filling in elements. So User mode and the
        /// DEFAULT language are what a file lacking those elements loads with, and TR.Init treats
        /// DEFAULT as no override.
        /// </summary>
        public Configuration()
        {
            this.Mode = OperationMode.User;
            this.Language = MessageTranslation.LanguageType.DEFAULT;
        }

        public enum WindowMode
        {
            Modal,
            Modeless
        };

        /// <summary>
        /// Getter only, so XmlSerializer neither writes nor reads it, and the value is always
        /// Modeless.
        /// </summary>
        public WindowMode UIWindow { get => WindowMode.Modeless;}

        public MessageTranslation.LanguageType Language { get; set; }

        public string UserEmail { get; set; }
        /// <summary>
        /// XmlSerializer writes byte arrays as base64 text.
        /// </summary>
        public byte[] EncryptedRefreshToken { get; set; }
        public byte[] EncryptedToken { get; set; }

        private static Configuration m_configuration = null;
        /// <summary>
        /// First access loads the file or creates defaults. Later accesses return the same object,
        /// so changes to it reach the file only through Save.
        /// </summary>
        public static Configuration TheConfiguration
        {
            get
            {
                if (m_configuration == null)
                {
                    try
                    {
                        XmlSerializer x = new XmlSerializer(typeof(Configuration));
                        // FileMode.Open throws when the file is missing; the catch below absorbs
                        // that along with format errors.
                        using (FileStream fs = File.Open(FileName, FileMode.Open))
                        {
                            m_configuration = x.Deserialize(fs) as Configuration;
                        }
                    }
                    catch (Exception)
                    {
                        // This happens if the file does not exist
                        // or there are any expection (like wrong format/file in use)
                        // In both cases we are fine with the default settings
                    }

                    // Reached when loading threw or the root was not a Configuration. The defaults
                    // are saved so that a later start finds a file.
                    if (m_configuration == null)
                    {
                        m_configuration = new Configuration();
                        try
                        {
                            Save();
                        }
                        catch (Exception)
                        {
                            // Also fine if we cannot write the data
                        }
                    }
                }

                return m_configuration;
            }
        }

        /// <summary>
        /// Writes only the object already cached by TheConfiguration and does nothing before its
        /// first access. FileMode.Create overwrites the file. Errors such as a missing Data folder
        /// reach the caller here, unlike the call inside TheConfiguration.
        /// </summary>
        public static void Save()
        {
            Configuration c = m_configuration; // Save locally (for thread safety)
            if (c == null)
                return;
            XmlSerializer x = new XmlSerializer(typeof(Configuration));
            using (FileStream fs = File.Open(FileName, FileMode.Create))
            {
                x.Serialize(fs, c);
            }
        }

        public static string FileName
        {
            get
            {
                // Data\EAOConfig.xml under the assembly directory, the one path used for both
                // loading and saving.
                return Path.Combine(DataPath, "EAOConfig.xml");
            }
        }

        private static string m_binPath = null;

        public static String BinPath
        {
            get
            {
                if (m_binPath == null)
                {
                    // Computed once from the executing assembly's location and cached.
                    m_binPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "";
                }
                return m_binPath;
            }
        }

        private static string m_dataPath = null;

        public static String DataPath
        {
            get
            {
                if (m_dataPath == null)
                {
                    // bin directory /Data
                    m_dataPath = Path.Combine(BinPath, "Data");
                }
                return m_dataPath;
            }
        }
    }
}
