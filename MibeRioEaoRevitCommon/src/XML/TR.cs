/*
 * Provides static translation lookup for UI texts. Init picks the language, letting a configured
 * language other than DEFAULT override the argument, then loads Translation.xml from the
 * configuration's Data folder. Get returns the text for that language and formats any arguments
 * into it. Texts missing from the file are added on first use, and SaveDirty writes the file back
 * only after such additions.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows;

namespace MibeRio.EaoRevit.Common.Xml
{
    public class TR
    {
        public static void Init(MessageTranslation.LanguageType language)
        {
            TR.Language = language;
            // Reading TheConfiguration here may create or write the configuration file on first
            // use.
            MessageTranslation.LanguageType? rightLanguageType = Xml.Configuration.TheConfiguration.Language;
            if (rightLanguageType != MessageTranslation.LanguageType.DEFAULT)
                TR.Language = rightLanguageType.Value;
            Load();
        }

        /// <summary>
        /// Until Init runs, this is EN, the enum's first value.
        /// </summary>
        public static MessageTranslation.LanguageType Language { get; private set; }

        /// <summary>
        /// Starts empty so Get works before Load; such lookups return the original text and mark
        /// the set dirty.
        /// </summary>
        private static Messages m_translations = new Messages();

        public static string Get(string original)
        {
            return m_translations.Get(Language, original);
        }


        /// <summary>
        /// The translated text is a composite format string in which {0} is replaced by arg0. A
        /// literal brace in a text must be doubled, or String.Format throws.
        /// </summary>
        public static string Get(string original, object arg0)
        {
            return String.Format(m_translations.Get(Language, original), arg0);
        }


        public static string Get(string original, object arg0, object arg1)
        {
            return String.Format(m_translations.Get(Language, original), arg0, arg1);
        }


        public static string Get(string original, object arg0, object arg1, object arg2)
        {
            return String.Format(m_translations.Get(Language, original), arg0, arg1, arg2);
        }

        public static string Get(string original, params Object[] args)
        {
            return String.Format(m_translations.Get(Language, original), args);
        }


        public static void Load()
        {
            try
            {
                using (var fs = new FileStream(Filename, FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer x = new XmlSerializer(typeof(Messages));
                    // Replacing the set drops the old cache and Dirty flag; a null result is
                    // replaced by an empty set.
                    m_translations = x.Deserialize(fs) as Messages;
                    if (m_translations == null)
                        m_translations = new Messages();
                }
            }
            catch (Exception ex)
            {
                // A missing or unreadable file shows a message box and keeps the previous set, so
                // Get still works.
                MessageBox.Show("Error loading translations: " + ex.Message);
            }
        }

        public static void Save()
        {
            try
            {
                // FileMode.Create overwrites the whole file with the current set, including texts
                // added since loading.
                using (var fs = new FileStream(Filename, FileMode.Create, FileAccess.Write))
                {
                    XmlSerializer x = new XmlSerializer(typeof(Messages));
                    x.Serialize(fs, m_translations);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error saving translations: " + ex.Message);
            }
        }

        public static void SaveDirty()
        {
            if (m_translations.Dirty)
            {
                Save();
                // Dirty is cleared after Save returns, also when Save caught an error and showed
                // it. The write is then tried again only after another new text sets Dirty.
                m_translations.Dirty = false;
            }
        }

        private static string Filename
        {
            get
            {
                // Stored beside EAOConfig.xml in the Data folder under the assembly directory.
                return Path.Combine(Xml.Configuration.DataPath, "Translation.xml");
            }
        }

        public static string Placeholder
        {
            get { return " "; }
        }
    }
}
