/*
 * Resolves folders beside the executing assembly's file and caches each path on first read;
 * DataPath and ResourcesPath both extend BinPath.
 */
using System.IO;
using System.Reflection;

namespace MibeRio.Revit.Plugin.Shared.Helper{
    public static class PathHelper{
        private static string m_binPath;

        /// <summary>
        /// A null directory caches an empty string, which makes DataPath the relative path "Data".
        /// </summary>
        public static string BinPath => 
        m_binPath ??= Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty;

        private static string m_DataPath;

        public static string DataPath => 
        m_DataPath ??= Path.Combine(BinPath,"Data");

        private static string m_ResourcesPath;

        public static string ResourcesPath => 
        m_ResourcesPath ??= Path.Combine(BinPath,"Resources");
    }
}
