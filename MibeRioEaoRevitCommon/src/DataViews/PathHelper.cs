/*
 * Resolves the folders the add-in uses: the running assembly's directory and its Data subfolder,
 * each computed once and cached in a static field. It also creates a per-year folder under the
 * user's Documents, looks up a parent directory and creates a folder if it is missing. These
 * helpers report failure through null, empty or false results, or the input unchanged, instead of
 * throwing.
 */
using System;
using System.IO;
using System.Reflection;

namespace MibeRio.EaoRevit.Common.DataViews
{
    public static class PathHelper
    {
        private static string m_binPath = null;

        public static string BinPath
        {
            get
            {
                // Computed on first use and then reused; the ?? turns a null directory name into
                // an empty string.
                if (m_binPath == null)
                {
                    m_binPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty;
                }
                return m_binPath;
            }
        }

        private static string m_DataPath = null;

        public static string DataPath
        {
            get
            {
                if (m_DataPath == null)
                {
                    
                    // Data folder next to the assembly; it is not created here, and
                    // VerifyDirectory can do that.
                    m_DataPath = Path.Combine(BinPath, "Data");
                }
                return m_DataPath;
            }
        }

        /// <summary>
        /// Creates Documents\MibeRio\&lt;current UTC year&gt; when it is missing; returns null if
        /// it cannot be created.
        /// </summary>
        public static string GetUserDocumetsMibeRioDirectory()
        {
            try
            {
                string user = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                // The year comes from UTC time, so near New Year the folder can differ from the
                // local calendar year, and each year gets its own folder.
                string fullName = $"{user}\\MibeRio\\{DateTime.UtcNow.Year}";
                if (Directory.Exists(fullName))
                    return fullName;
                DirectoryInfo info = Directory.CreateDirectory(fullName);
                return info.FullName;
            }catch(Exception)
            {
                return null;
            }
        }

        public static string GetParentPath(string path)
        {
            // Blank input gives an empty string, as does a root such as C:\ that has no parent. A
            // path DirectoryInfo rejects is returned unchanged. For C:\a\b the result is C:\a.
            if (string.IsNullOrWhiteSpace(path)) return string.Empty;
            try
            {
                DirectoryInfo info = new DirectoryInfo(path);
                return info.Parent?.FullName ?? string.Empty;
            }
            catch
            {
                return path;
            }
        }

        public static bool VerifyDirectory(string fullName)
        {
            try
            {
                // Returns true when the folder already exists or exists after CreateDirectory, and
                // false for a null or empty name or any exception, such as missing rights.
                if (fullName == null || fullName == "") return false; //paht is not defined
                if (Directory.Exists(fullName)) return true;
                Directory.CreateDirectory(fullName);
                if (Directory.Exists(fullName)) return true;
                return false;
            }catch (Exception)
            {
                return false;
            }
        }
    }
}
