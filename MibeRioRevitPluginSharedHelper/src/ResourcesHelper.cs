/*
 * Exposes file URIs for image files in the assembly's Resources folder, building each Uri once on
 * first access and reusing it afterwards. Every property resolves against
 * PathHelper.ResourcesPath.
 */
using System;
using System.IO;

namespace MibeRio.Revit.Plugin.Shared.Helper{
    public static class ResourcesHelper{
        private static Uri m_LDBIMICO;

        /// <summary>
        /// The Uri constructor needs an absolute path, so a relative ResourcesPath makes each read
        /// throw UriFormatException, and the field stays null.
        /// </summary>
        public static Uri LDBIMICO => m_LDBIMICO 
            ??= new Uri(Path.Combine(PathHelper.ResourcesPath,"CYVIFEN.ico"));

        private static Uri m_HomeICO;

        public static Uri HomeICO => m_HomeICO
            ??= new Uri(Path.Combine(PathHelper.ResourcesPath,"home.png"));

        private static Uri m_SiteICO;

        public static Uri SiteICO => m_SiteICO
            ??= new Uri(Path.Combine(PathHelper.ResourcesPath,"site.png"));

        private static Uri m_BuildingICO;

        public static Uri BuildingICO => m_BuildingICO
            ??= new Uri(Path.Combine(PathHelper.ResourcesPath,"building.png"));

        private static Uri m_ElevatorICO;

        public static Uri ElevatorICO => m_ElevatorICO
            ??= new Uri(Path.Combine(PathHelper.ResourcesPath,"elevator.png"));

        private static Uri m_Lod100ICO;

        public static Uri Lod100ICO => m_Lod100ICO
            ??= new Uri(Path.Combine(PathHelper.ResourcesPath,"LOD100.png"));

        private static Uri m_Lod200ICO;

        public static Uri Lod200ICO => m_Lod200ICO
            ??= new Uri(Path.Combine(PathHelper.ResourcesPath,"LOD200.png"));

        private static Uri m_Lod300ICO;

        /// <summary>
        /// The Uri is built from the path string alone, so a file missing from Resources goes
        /// unnoticed here.
        /// </summary>
        public static Uri Lod300ICO => m_Lod300ICO
            ??= new Uri(Path.Combine(PathHelper.ResourcesPath,"LOD300.png"));
    }
}
