/*
 * Holds user settings (operation mode, window mode and language) as an XML-serialized singleton.
 * On first access, TheConfiguration reads LDBIMImportConfig.xml from a Data folder beside the
 * executing assembly. If that fails or yields nothing, it uses defaults and tries to write them
 * out, so the file exists next time. Every file error is swallowed. Paths are computed once and
 * cached in static fields.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

namespace MibeRio.LDBIM.Import.Common.XML
{
    [global::System.Serializable()]
    [XmlRoot("Configuration")]
	public class Configuration
	{
        static Configuration m_configuration;
        static string m_BinPath = null;
        static string m_DataPath = null;

        
   
        public enum OperationMode
        {
            User = 0,
            Developer = 1,
            Automatize = 2,
            Debug = 3,
            RTU = 4,
            Localman = 5,
            ExtendedErrorLog = 6,
            WebLive = 7
        }

        public enum WindowMode
        {
            Modal = 0,
            Modeless = 1
        }

        /// <summary>
        /// DEFAULT language means no override: TR.Init then keeps the language mapped from Revit.
        /// </summary>
        public Configuration()
        {
            Mode = OperationMode.User;
            Language = MessageTranslation.LanguageType.DEFAULT;
            UIWindow = WindowMode.Modeless;
        }

        public OperationMode Mode { get; set; }
        public WindowMode UIWindow { get; set; }
        public MessageTranslation.LanguageType Language { get; set; }

        /// <summary>
        /// Built once and then cached, so edits made to the file after the first access are not
        /// seen.
        /// </summary>
        public static Configuration TheConfiguration
        {
            get
            {
                if (m_configuration == null)
                {
                    
                    try
                    {
                        var s = new XmlSerializer(typeof(Configuration));
                        using (var stream = File.Open(FileName, FileMode.Open))
                        {
                            m_configuration = s.Deserialize(stream) as Configuration;
                        }
                    }
                    catch
                    {
                    }

                    if (m_configuration == null)
                    {
                        m_configuration = new Configuration();
                        try
                        {
                            var s = new XmlSerializer(typeof(Configuration));
                            // FileMode.Create overwrites whatever is there, so a file holding
                            // malformed XML is replaced with the defaults.
                            using (var stream = File.Open(FileName, FileMode.Create))
                            {
                                s.Serialize(stream, m_configuration);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                return m_configuration;
            }
        }

        public static string FileName
        {
            get
            {
                return Path.Combine(DataPath, "LDBIMImportConfig.xml");
            }
        }

      
        public static string BinPath
        {
            get
            {
                if (m_BinPath == null)
                {
                    // The directory of the executing assembly, or an empty string when it has
                    // none.
                    m_BinPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "";   
                }
                return m_BinPath;
            }
        }

        public static string DataPath
        {
            get
            {
                if (m_DataPath == null)
                {
                    m_DataPath = Path.Combine(BinPath, "Data");
                }
                return m_DataPath;
            }
        }

	}
}
