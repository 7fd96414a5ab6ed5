/*
 * XML model for the translation table. Messages holds a list of Message entries, each keyed by its
 * original English text and carrying one MessageTranslation per language. A lookup falls back to
 * the English entry, and then to the original text, when the translation is missing, empty or
 * still "TRANSLATE_ME". An original not yet in the table is added with that marker for the other
 * languages, and the table is flagged Dirty so that it can be saved.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.Common.XML
{
    [global::System.Serializable()]
    public class MessageTranslation
	{
        public enum LanguageType
        {
            EN,
            GER,
            FR,
            PT,
            /// <summary>
            /// DEFAULT is not a translation language; the configuration uses it to mean that the
            /// Revit language is kept.
            /// </summary>
            DEFAULT = 4,
        }

        [XmlAttribute("Language")]
        public LanguageType Language { get; set; }

        [XmlText]
        public string Translation { get; set; } = "";
    }

    [global::System.Serializable()]
    public class Message
    {
        public Message()
        {
            Translations = new List<MessageTranslation>();
        }

        public Message(string text_EN) : this()
        {
            OriginalText = text_EN;

            Add(MessageTranslation.LanguageType.EN, text_EN);
            Add(MessageTranslation.LanguageType.GER, "TRANSLATE_ME");
            Add(MessageTranslation.LanguageType.FR, "TRANSLATE_ME");
            Add(MessageTranslation.LanguageType.PT, "TRANSLATE_ME");
        }

        /// <summary>
        /// Example: a GER entry of "TRANSLATE_ME" returns the EN entry; if no EN entry exists,
        /// OriginalText is returned. An empty EN entry is returned as is, because ?? replaces only
        /// null.
        /// </summary>
        public string Get(MessageTranslation.LanguageType language)
        {
            var ret = GetExplicit(language);
            if (!string.IsNullOrEmpty(ret) && ret != "TRANSLATE_ME")
                return ret;

            return GetExplicit(MessageTranslation.LanguageType.EN) ?? OriginalText;
        }

        /// <summary>
        /// The first entry for a language wins when there are several.
        /// </summary>
        private string GetExplicit(MessageTranslation.LanguageType language)
        {
            foreach (var m in Translations)
            {
                if (m.Language == language)
                    return m.Translation;
            }
            return null;            
        }

        private void Add(MessageTranslation.LanguageType language, string translation = "TRANSLATE_ME")
        {
            MessageTranslation m = new XML.MessageTranslation();
            m.Language = language;
            m.Translation = translation;
            Translations.Add(m);
        }
        [XmlAttribute("Original")]
        public string OriginalText { get; set; } = "";

        [XmlElement("Translation")]
        public List<MessageTranslation> Translations { get; set; }

    }

    [global::System.Serializable()]
    [XmlRoot("Messages")]
    public class Messages
    {
        /// <summary>
        /// Private, so the XmlSerializer skips it; it is filled from List when a lookup misses.
        /// </summary>
        Dictionary<string, Message> m_cache = new Dictionary<string, Message>();


        public Messages()
        {
            List = new List<Message>();
            Dirty = false;
        }

        /// <summary>
        /// A miss rebuilds the cache from the whole List, so entries added to List after loading
        /// are found. When List holds the same original twice, the later entry wins.
        /// </summary>
        public string Get(MessageTranslation.LanguageType language, string original)
        {
            if (!m_cache.ContainsKey(original))
            {
                foreach (var m in List)
                {
                    m_cache[m.OriginalText] = m;
                }

                if (!m_cache.ContainsKey(original))
                {
                    var m = new Message(original);
                    m_cache[original] = m;
                    List.Add(m);
                    Dirty = true;
                }
            }
            return m_cache[original].Get(language);
        }

        [XmlElement("Message")]
        public List<Message> List
        {
            get;
            set;
        }

        /// <summary>
        /// Not written to the file; it only tells TR.SaveDirty that new originals were added.
        /// </summary>
        [XmlIgnore]
        public bool Dirty
        {
            get;
            set;
        }
    }
}
