/*
 * Static translation front end. Init picks the UI language from Revit's language, lets a
 * non-DEFAULT configured language override it, then loads Translation.xml from the data folder.
 * Get and the Format overloads look up the current language's text for an English original through
 * Messages, which adds originals it does not know. SaveDirty writes the file only after such
 * additions. Failures in Load and Save show a message box, except in Automatize mode.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Windows;

namespace MibeRio.LDBIM.Import.Common.XML
{
	public class TR
    {
        /// <summary>
        /// Revit languages other than the five listed fall back to English. The configuration is
        /// read after this mapping, so its language wins unless it is DEFAULT.
        /// </summary>
        static public void Init(Autodesk.Revit.ApplicationServices.LanguageType revitLanguage)
        {
            switch (revitLanguage)
            {
                case Autodesk.Revit.ApplicationServices.LanguageType.English_USA:
                case Autodesk.Revit.ApplicationServices.LanguageType.English_GB:
                    Language = MessageTranslation.LanguageType.EN;
                    break;
                case Autodesk.Revit.ApplicationServices.LanguageType.German:
                    Language = MessageTranslation.LanguageType.GER;
                    break;
                case Autodesk.Revit.ApplicationServices.LanguageType.French:
                    Language = MessageTranslation.LanguageType.FR;
                    break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Brazilian_Portuguese:
                    Language = MessageTranslation.LanguageType.PT;
                    break;
                default:
                    Language = MessageTranslation.LanguageType.EN;
                    break;
            } 

            var c = Configuration.TheConfiguration;
            if (c.Language != MessageTranslation.LanguageType.DEFAULT)
              Language = c.Language;

            Load();
        }



        /// <summary>
        /// Starts empty, so Get works before Load; originals looked up before loading are added to
        /// this empty table.
        /// </summary>
        static Messages m_translations = new Messages();
        /// <summary>
        /// Before Init runs, this holds the enum default, EN.
        /// </summary>
        public static MessageTranslation.LanguageType Language
        {
            get;
            private set;
        }

        public static string Get(string original)
        {
            return m_translations.Get(Language, original);
        }

        /// <summary>
        /// The translated text is used as the format string, so a translation may only use
        /// placeholders within the arguments passed; {1} with a single argument makes String.Format
        /// throw FormatException.
        /// </summary>
        public static string Format(string original, object arg0)
        {
            return String.Format(m_translations.Get(Language, original), arg0);
        }

        public static string Format(string original, object arg0, object arg1)
        {
            return String.Format(m_translations.Get(Language, original), arg0, arg1);
        }

        public static string Format(string original, object arg0, object arg1, object arg2)
        {
            return String.Format(m_translations.Get(Language, original), arg0, arg1, arg2);
        }

        public static string Format(string original, params object[] args)
        {
            return String.Format(m_translations.Get(Language, original), args);
        }



        /// <summary>
        /// On any failure, including a missing file, the previous table stays in use.
        /// </summary>
        public static void Load()
        {
            try
            {
                using (var s = new FileStream(Filename, FileMode.Open, FileAccess.Read ))
                {
                    var se = new XmlSerializer(typeof(Messages));
                    m_translations = se.Deserialize(s) as Messages ?? new Messages();
                }
            }
            catch(Exception e)
            {
                if( Configuration.TheConfiguration.Mode != Configuration.OperationMode.Automatize )
                    MessageBox.Show("Error loading translations: " + e.Message );
                
            }            
        }

        public static void Save()
        {
            try
            {
                using (var s = new FileStream(Filename, FileMode.Create, FileAccess.Write))
                {
                    var se = new XmlSerializer(typeof(Messages));
                    se.Serialize(s, m_translations);
                }
            }
            catch (Exception e)
            {
                if (Configuration.TheConfiguration.Mode != Configuration.OperationMode.Automatize)
                    MessageBox.Show("Error saving translations: " + e.Message);
            }
        }

        /// <summary>
        /// Dirty is cleared even when Save fails, because Save handles its own errors and does not
        /// report them.
        /// </summary>
        public static void SaveDirty()
        {
            if (m_translations.Dirty)
            {
                Save();
                m_translations.Dirty = false;
            }
        }

        static string Filename
        {
            get
            {
                return Path.Combine(Configuration.DataPath, "Translation.xml");
            }
        }

        public static string Placeholder
        {
            get { return " ";  }
        }
    }
}
