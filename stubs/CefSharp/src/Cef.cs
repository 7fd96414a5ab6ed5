// Stands in for the embedded browser (CefSharp): start-up and shutdown of the browser engine, kept in memory.
namespace CefSharp
{
    /// <summary>Engine start-up and shutdown; the stand-in only remembers its state and settings.</summary>
    public static class Cef
    {
        public static bool? IsInitialized { get; private set; }

        internal static CefSettings Settings { get; private set; }

        public static bool Initialize(CefSettings settings)
        {
            if (IsInitialized == true) return false;
            Settings = settings;
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            if (IsInitialized == true) IsInitialized = false;
        }
    }

    /// <summary>Settings given to Cef.Initialize.</summary>
    public class CefSettings
    {
        public LogSeverity LogSeverity { get; set; } = LogSeverity.Default;
        public string LocalesDirPath { get; set; } = string.Empty;
        public string ResourcesDirPath { get; set; } = string.Empty;
        public string LogFile { get; set; } = string.Empty;
        public string BrowserSubprocessPath { get; set; } = string.Empty;
        public string RootCachePath { get; set; } = string.Empty;
    }

    /// <summary>Process-wide settings read before start-up.</summary>
    public static class CefSharpSettings
    {
        public static bool ShutdownOnExit { get; set; } = true;
    }

    public enum LogSeverity
    {
        Default,
        Error
    }
}
