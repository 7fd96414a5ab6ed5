// The start: plays Revit's part with the Revit stand-in (stubs/RevitAPI) and no more. It loads the add-in the way
// Revit reads its manifest, starts it, raises ApplicationInitialized, opens a document (which activates a view),
// then asks each ribbon command whether it is available, runs the available ones and prints what happened.
// The add-in needs WPF from its ribbon images on; where WPF is missing (Linux) the start stops there and says so.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MibeRio.Start
{
    internal static class Program
    {
        [STAThread]
        private static int Main()
        {
            // Revit reads the manifest beside the add-in, loads the assembly and creates the application class.
            string folder = AppContext.BaseDirectory;
            XElement addIn = XDocument.Load(Path.Combine(folder, "MibeRio.Revit.Plugin.addin")).Root.Element("AddIn");
            Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, addIn.Element("Assembly").Value));
            var addin = (IExternalApplication)assembly.CreateInstance(addIn.Element("FullClassName").Value);
            Console.WriteLine("Loaded " + addIn.Element("FullClassName").Value + " (" + addIn.Element("Name").Value + ")");

            var application = new Application();
            var controlled = new UIControlledApplication(application);
            if (!Step("OnStartup", () => addin.OnStartup(controlled).ToString())) return 0;

            if (!Step("ApplicationInitialized", () => { application.RaiseApplicationInitialized(); return "raised"; })) return 0;

            var uiApplication = new UIApplication(application);
            string projectFile = Path.Combine(Path.GetTempPath(), "MibeRioStart.rvt");
            File.WriteAllText(projectFile, "project MibeRioStart" + Environment.NewLine);
            if (!Step("Document opened, view activated", () => uiApplication.OpenAndActivateDocument(projectFile).ActiveView.Name)) return 0;

            // Each ribbon command as Revit runs it (each is its own availability class): asked first, executed when available.
            foreach (Type command in assembly.GetTypes().Where(t => typeof(IExternalCommand).IsAssignableFrom(t)))
            {
                bool ok = Step(command.Name, () =>
                {
                    object instance = Activator.CreateInstance(command);
                    if (!((IExternalCommandAvailability)instance).IsCommandAvailable(uiApplication, new CategorySet())) return "not available";
                    string message = "";
                    Result result = ((IExternalCommand)instance).Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet());
                    return "available, Execute: " + result + (string.IsNullOrEmpty(message) ? "" : " (" + message + ")");
                });
                if (!ok) return 0;
            }

            Step("OnShutdown", () => addin.OnShutdown(controlled).ToString());
            return 0;
        }

        // Runs one of Revit's steps and prints its outcome; a missing WPF assembly ends the start at that step.
        private static bool Step(string name, Func<string> step)
        {
            try
            {
                Console.WriteLine(name + ": " + step());
                return true;
            }
            catch (Exception e) when (MissingWpf(e) is string wpf)
            {
                Console.WriteLine(name + ": stopped here, where the add-in first needs WPF (" + wpf + " could not be loaded). " +
                    "WPF runs only on Windows with the .NET desktop runtime, so on this machine the start ends here.");
                return false;
            }
        }

        private static string MissingWpf(Exception e)
        {
            for (; e != null; e = e.InnerException)
            {
                string text = (e as FileNotFoundException)?.FileName ?? (e is TypeLoadException ? e.Message : null);
                string wpf = new[] { "PresentationCore", "PresentationFramework", "WindowsBase", "System.Xaml" }.FirstOrDefault(n => text?.Contains(n) == true);
                if (wpf != null) return wpf;
            }
            return null;
        }
    }
}
