/*
 * Revit entry point that builds the plugin's ribbon panel at startup and wires up the dockable
 * main pane. OnStartup installs an assembly resolver, creates push buttons and a radio group of
 * LOD toggles whose handles are stored on Global, starts the idle dispatcher and subscribes to
 * application events. Once Revit is initialized the pane is registered under a fixed GUID, which
 * the first view activation hides and the Home command later shows. OnShutdown detaches the
 * resolver and the document-closed handler.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using MibeRio.LDBIM.Import;
using MibeRio.Revit.Plugin.CMD;
using MibeRio.Revit.Plugin.Shared.Helper;
using MibeRio.Revit.Plugin.UI.Global;
using MibeRio.Revit.Plugin.UI.Views;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace MibeRio.Revit.Plugin
{
    public class RevitPluginApplication : IExternalApplication
    {
        private const int PaneDockPosition = 59423;

        /// <summary>
        /// Kept from OnStartup so HideDockablePanel can look up the pane and unsubscribe itself
        /// later.
        /// </summary>
        private UIControlledApplication m_Application;
        public Result OnShutdown(UIControlledApplication application)
        {
            // Unhooks the resolver and the document-closed handler so neither runs plugin code
            // after shutdown.
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            application.ControlledApplication.DocumentClosed -= ControlledApplication_DocumentClosed;
            ExitCefSharp();
            return Result.Succeeded;
        }
        public Result OnStartup(UIControlledApplication application)
        {
            //Register assembly resolve handler
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            //Save UIControlledAppliaction
            m_Application = application;

            //Create ribbon panel
            RibbonPanel pnlDpEaoRevit;
            try
            {
                // If the panel cannot be created, startup returns Failed before any button or
                // event is wired.
                pnlDpEaoRevit = application.CreateRibbonPanel("MibeRio(R) Elevatorarchitect for Autodesk Revit");
            }
            catch (Exception)
            {
                return Result.Failed;
            }

            //Create commands and Add to tab
            try
            {
                // The Home button is stored on Global; the other push buttons are not kept.
                Global.Instance.TBtnHome = pnlDpEaoRevit.AddRibbonPushButton<RevitPluginCmd>("cmdDpEaoRevit", "Home", "", ResourcesHelper.HomeICO);
                pnlDpEaoRevit.AddSeparator();
                pnlDpEaoRevit.AddRibbonPushButton<RevitPluginNewElevatorCmd>("cmdDpEaoRevitElevator", "New Elevator", "", ResourcesHelper.ElevatorICO);
                pnlDpEaoRevit.AddRibbonPushButton<RevitPluginSiteCmd>("cmdDpEaoRevitSite", "Site", "", ResourcesHelper.SiteICO);
                pnlDpEaoRevit.AddRibbonPushButton<RevitPluginBuildingCmd>("cmdDpEaoRevitBuilding", "Building", "", ResourcesHelper.BuildingICO);

                // Toggle data is built first and only becomes a control when added to the radio
                // group below.
                var lod100ToggleButtonData = RevitHelper.GetToggleButton<RevitPluginLOD100Cmd>("cmdDpEaoRevitLOD100", "LOD 100", "", new BitmapImage(ResourcesHelper.Lod100ICO));
                var lod200ToggleButtonData = RevitHelper.GetToggleButton<RevitPluginLOD200Cmd>("cmdDpEaoRevitLOD200", "LOD 200", "", new BitmapImage(ResourcesHelper.Lod200ICO));
                var lod300ToggleButtonData = RevitHelper.GetToggleButton<RevitPluginLOD300Cmd>("cmdDpEaoRevitLOD300", "LOD 300", "", new BitmapImage(ResourcesHelper.Lod300ICO));

                pnlDpEaoRevit.AddSeparator();

                RadioButtonGroupData radioButtonGroupData = new RadioButtonGroupData("cmdDpEaoRevitLODGroup");
                // If AddItem returns no group, the three toggles are never created and their
                // Global fields are not assigned here.
                Global.Instance.LODRadioButtonGroup = pnlDpEaoRevit.AddItem(radioButtonGroupData) as RadioButtonGroup;
                if (Global.Instance.LODRadioButtonGroup != null)
                {
                    Global.Instance.TBtnLOD100 = Global.Instance.LODRadioButtonGroup.AddItem(lod100ToggleButtonData);
                    Global.Instance.TBtnLOD200 = Global.Instance.LODRadioButtonGroup.AddItem(lod200ToggleButtonData);
                    Global.Instance.TBtnLOD300 = Global.Instance.LODRadioButtonGroup.AddItem(lod300ToggleButtonData);

                    // All three start disabled, with LOD 200 preselected as the group's current
                    // item.
                    Global.Instance.TBtnLOD100.Enabled = false;
                    Global.Instance.TBtnLOD200.Enabled = false;
                    Global.Instance.TBtnLOD300.Enabled = false;

                    Global.Instance.LODRadioButtonGroup.Current = Global.Instance.TBtnLOD200;
                }

                //https://knowledge.autodesk.com/support/revit/learn-explore/caas/CloudHelp/cloudhelp/2022/ENU/Revit-API/Revit-API-Developers-Guide/Revit-Access-External-Applications/Revit-Access-External-Applications-Access-Revit-from-another-thread/Revit-Access-External-Applications-Access-Revit-from-another-thread-Idling-and-threading.html
                //aynchronous invocation of the Revit API
                RevitContextIdleDispatcher.Init();

                InitCefSharp();
            }
            catch (Exception ex)
            {
                return Result.Failed;
            }

            // Pane registration waits for ApplicationInitialized, whose sender is the Application
            // needed to build a UIApplication; the idle dispatcher initialized above must exist by
            // then.
            m_Application.ControlledApplication.ApplicationInitialized += ControlledApplication_ApplicationInitialized;
            // Flushes the network cache whenever a document is closed.
            m_Application.ControlledApplication.DocumentClosed += ControlledApplication_DocumentClosed;
            // HideDockablePanel unsubscribes itself after its first run, so this hides the pane
            // only on the first view activation.
            m_Application.ViewActivated += HideDockablePanel;

            return Result.Succeeded;
        }

        private static void ControlledApplication_ApplicationInitialized(object sender, ApplicationInitializedEventArgs e)
        {
            Autodesk.Revit.ApplicationServices.Application application = (Autodesk.Revit.ApplicationServices.Application)sender;
            RegisterDockablePane(application);
        }

        /// <summary>
        /// Any exception from the cleanup is caught here so closing a document is not interrupted
        /// by it.
        /// </summary>
        private static void ControlledApplication_DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            //Flush network cache on close document
            try
            {
                TaskSerializer.Cleanup();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The single empty entry means only the plugin's own folder is probed by the resolver.
        /// </summary>
        private static string[] GetAssemblySearchSubdirectories()
        {
            //For Create LDBIM to Revit Elevator, LDBIM Studio is not set any subdirectories for search assembly
            return new string[] { "" };
        }

        /// <summary>
        /// Builds the main WPF view and registers it as a dockable pane; failures are shown in a
        /// TaskDialog and return Failed.
        /// </summary>
        private static Result RegisterDockablePane(Autodesk.Revit.ApplicationServices.Application application)
        {
            try
            {
                if (application == null)
                    return Result.Failed;
                UIApplication UIapplication = new UIApplication(application);

                var testinvoking = RevitContextIdleDispatcher.TheDispatcher;

                // The idle dispatcher is hooked to this UIApplication before the view that
                // receives it is constructed.
                testinvoking.RegisterIdleEvent(UIapplication);

                VwRevitPluginMain _control = new VwRevitPluginMain(application, UIapplication);
                DockablePaneProviderData _data = new DockablePaneProviderData();
                _data.FrameworkElement = _control;
                _data.InitialState = new Autodesk.Revit.UI.DockablePaneState();
                // The pane starts docked at this position, tabbed behind the Project Browser, and
                // hidden until the Home command shows it.
                _data.InitialState.DockPosition = (Autodesk.Revit.UI.DockPosition)PaneDockPosition;
                _data.InitialState.TabBehind = Autodesk.Revit.UI.DockablePanes.BuiltInDockablePanes.ProjectBrowser;

                _data.VisibleByDefault = false;
                // This GUID must match the one in HideDockablePanel and
                // RevitPluginCmd.ShowDockableWindow, or those lookups will target a different
                // pane.
                DockablePaneId dpid = new DockablePaneId(new Guid("{E793DD6E-851F-4C40-BD0D-89927B3CC6AB}"));

                Assembly assembly = Assembly.GetExecutingAssembly();
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assembly.Location);
                string version = fvi.FileVersion;
                UIapplication.RegisterDockablePane(dpid, $"MibeRio(R) Elevatorarchitect for Autodesk Revit ({version})", _control);   //_control is your WPF interface
            }
            catch (Exception ee)
            {
                TaskDialog.Show("Error Message", ee.Message);
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Resolves assemblies the runtime cannot find: first by reusing an already loaded assembly
        /// with the same simple name, whatever its version, then by loading Name.dll from the
        /// plugin's folder; returning null lets the original load fail.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (string.IsNullOrEmpty(args.Name)) return null;

            // Keeps only the simple name, the text before the first comma of the requested display
            // name.
            string Name = args.Name.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0];
            
            // Previous loaded assembies search

            foreach (var LoadAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var LoadName = LoadAssembly.GetName();

                // Compares simple names only, so a loaded assembly of any version satisfies the
                // request.
                if (LoadName.FullName.Substring(0, LoadName.FullName.IndexOf(',')) == Name)
                {
                    return LoadAssembly;
                }
            }

            // Search dll in sub-directories

            try
            {
                string assmDllName;
                string strPath;
                foreach (string subdir in GetAssemblySearchSubdirectories())
                {
                    // The probe root is the folder containing this plugin's assembly, with a
                    // trailing backslash.
                    strPath = Directory.GetParent(GetType().Assembly.Location ?? string.Empty)?.FullName + "\\";

                    // With the empty subdirectory this yields <plugin folder>\Name.dll.
                    assmDllName = Path.Combine(strPath, subdir, Name + ".dll");

                    if (File.Exists(assmDllName))
                    {
                        Assembly assm = Assembly.LoadFrom(assmDllName);
                        return assm;
                    }
                }

            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Hides the main pane when the first view is activated, then detaches itself in finally so
        /// it runs only once even if the lookup or Hide throws.
        /// </summary>
        private void HideDockablePanel(object sender, ViewActivatedEventArgs e)
        {
            DockablePaneId dpid = new DockablePaneId(new Guid("{E793DD6E-851F-4C40-BD0D-89927B3CC6AB}"));
            try
            {
                if (m_Application != null)
                {
                    DockablePane pane = m_Application.GetDockablePane(dpid);
                    pane.Hide();
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                m_Application.ViewActivated -= HideDockablePanel;
            }
        }

        private static void InitCefSharp() { }

        private static void ExitCefSharp() { }

    }
}
