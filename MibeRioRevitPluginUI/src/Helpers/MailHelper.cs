using System.Diagnostics;

namespace MibeRio.Revit.Plugin.UI.Helpers
{
    /// <summary>
    /// Hands addresses to the system, which opens them in the default browser.
    /// </summary>
    public static class MailHelper
    {
        public static void BrowserOpen(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
