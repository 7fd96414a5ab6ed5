/*
 * Stores translatable UI texts for XML. Each Message keeps its original text and a list of
 * per-language translations. Messages indexes them by original text, appends entries for texts it
 * has not seen and sets Dirty to show the list changed. A lookup falls back to English, then to
 * the original text, when a translation is missing, empty or still the TRANSLATE_ME placeholder.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using static MibeRio.EaoRevit.Common.Xml.MessageTranslation;

namespace MibeRio.EaoRevit.Common.Xml
{
    [Serializable]
    public class Message
    {
        [XmlAttribute("Original")]
        public string OriginalText { get; set; } = "";

        public Message()
        {
            this.Translations = new List<MessageTranslation>();
        }

        /// <summary>
        /// Creates an English entry with the text itself and TRANSLATE_ME entries for German,
        /// French and Portuguese, ready to be filled in within the file.
        /// </summary>
        public Message(string text_EN) : this()
        {
            this.OriginalText = text_EN;
            this.Add(LanguageType.EN, text_EN);
            this.Add(LanguageType.GER, "TRANSLATE_ME");
            this.Add(LanguageType.FR, "TRANSLATE_ME");
            this.Add(LanguageType.PT, "TRANSLATE_ME");
        }

        public string Get(MessageTranslation.LanguageType language)
        {
            string trans = this.GetExplicit(language);
            // Empty and placeholder translations fall back to English, which is returned even if
            // empty; OriginalText is used only when no English entry exists. DEFAULT matches no
            // entry the constructor creates, so it reads the English text.
            if (!String.IsNullOrEmpty(trans) && trans != "TRANSLATE_ME")
                return trans;
            else
                return this.GetExplicit(LanguageType.EN) ?? this.OriginalText;
        }

        private string GetExplicit(MessageTranslation.LanguageType language)
        {
            // If the list holds the same language twice, the first entry wins.
            foreach (MessageTranslation trans in this.Translations)
            {
                if (trans.Language == language)
                    return trans.Translation;
            }
            return null;
        }

        private void Add(LanguageType language, string translation = "TRANSLATE_ME")
        {
            MessageTranslation trans = new MessageTranslation();
            trans.Language = language;
            trans.Translation = translation;
            this.Translations.Add(trans);
        }

        [XmlElement("Translation")]
        public List<MessageTranslation> Translations { get; set; }
    }

    [Serializable]
    [XmlRoot("Messages")]
    public class Messages
    {
        Dictionary<string, Message> m_cache = new Dictionary<string, Message>();

        public Messages()
        {
            this.List = new List<Message>();
            this.Dirty = false;
        }

        public string Get(MessageTranslation.LanguageType language, string original)
        {
            // A miss rebuilds the cache from List, because the deserializer fills List after
            // construction and the cache is not serialized. For duplicate original texts, the last
            // one in List wins. A null original throws from the dictionary.
            if (!m_cache.ContainsKey(original))
            {
                foreach (Message msg in this.List)
                {
                    m_cache[msg.OriginalText] = msg;
                }
                if (!m_cache.ContainsKey(original))
                {
                    // An unknown text is added with placeholders and Dirty is set so the caller
                    // can write the list back; the English text is then returned.
                    Message msg = new Message(original);
                    m_cache[original] = msg;
                    this.List.Add(msg);
                    this.Dirty = true;
                }
            }
            return m_cache[original].Get(language);
        }

        [XmlElement("Message")]
        public List<Message> List { get; set; }

        /// <summary>
        /// Not written to XML, so a freshly loaded list starts clean.
        /// </summary>
        [XmlIgnore]
        public bool Dirty { get; set; }
    }

    [Serializable]
    public class MessageTranslation
    {
        public enum LanguageType { EN, GER, FR, PT, DEFAULT };

        /// <summary>
        /// Language is written as an attribute and the translation as the element's text.
        /// </summary>
        [XmlAttribute("Language")]
        public LanguageType Language { get; set; }

        [XmlText]
        public string Translation { get; set; } = "";
    }
}
