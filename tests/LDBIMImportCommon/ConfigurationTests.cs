/*
 * Checks that a configuration file holding malformed XML is replaced by defaults that get written
 * back to disk, and that a file written with XmlSerializer is then read back with its values.
 * Reload clears the cached instance so each read goes to the file again. The finally block deletes
 * the file and reloads, so later tests start from defaults.
 */
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using MibeRio.LDBIM.Import.Common.XML;
using Xunit;

namespace MibeRio.Tests.LDBIMImportCommon
{
    public class ConfigurationTests
    {
        // TheConfiguration reads its file once per process; the test clears that cache to read it again.
        static Configuration Reload()
        {
            // The first null is the target, because the field is static; the second null clears
            // the cached instance. If the field is renamed, GetField returns null and this line
            // throws NullReferenceException.
            typeof(Configuration).GetField("m_configuration", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return Configuration.TheConfiguration;
        }

        [Fact]
        public void CorruptFileGivesDefaultsWrittenBackAndASavedFileLoads()
        {
            Directory.CreateDirectory(Configuration.DataPath);
            try
            {
                // This is truncated XML: an open Mode element with no closing tags, so
                // deserialization cannot succeed.
                File.WriteAllText(Configuration.FileName, "<Configuration><Mode>");
                var defaults = Reload();
                Assert.Equal(Configuration.OperationMode.User, defaults.Mode);
                Assert.Equal(Configuration.WindowMode.Modeless, defaults.UIWindow);
                Assert.Equal(MessageTranslation.LanguageType.DEFAULT, defaults.Language);
                Assert.Contains("<Mode>User</Mode>", File.ReadAllText(Configuration.FileName));

                var saved = new Configuration { UIWindow = Configuration.WindowMode.Modal, Language = MessageTranslation.LanguageType.GER };
                using (var stream = File.Create(Configuration.FileName))
                    new XmlSerializer(typeof(Configuration)).Serialize(stream, saved);
                var loaded = Reload();
                Assert.Equal(Configuration.WindowMode.Modal, loaded.UIWindow);
                Assert.Equal(MessageTranslation.LanguageType.GER, loaded.Language);
            }
            finally
            {
                File.Delete(Configuration.FileName);
                Reload();
            }
        }
    }
}
