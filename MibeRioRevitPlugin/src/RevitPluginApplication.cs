/*
 * Starts and stops the plugin inside Revit. At startup it hooks an assembly resolver, builds the
 * ribbon panel (Home, New Elevator, Site, Building and an LOD radio group), initialises the idle
 * dispatcher and the embedded Chromium browser, and subscribes to application events. Once Revit
 * finishes initialising, it registers the hidden dockable pane that hosts the main view. The Home
 * command shows this pane through the same GUID. Shutdown removes the resolver and the
 * document-closed handler, then shuts Chromium down and deletes its temporary cache folder. The
 * RevitPluginAvaiability class provides the shared document and view checks that the commands'
 * availability methods build on.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using CefSharp;
using CefSharp.Wpf;

using MibeRio.LDBIM.Import;
using MibeRio.Revit.Plugin.CMD;
using MibeRio.Revit.Plugin.Shared.Helper;
using MibeRio.Revit.Plugin.UI.Global;
using MibeRio.Revit.Plugin.UI.Views;

namespace MibeRio.Revit.Plugin
{
    public class RevitPluginApplication : IExternalApplication
    {
        /// <summary>
        /// Set to true so that the first InitCefSharp call appends the native runtime folder to
        /// PATH. It is cleared afterwards so the folder is not appended again.
        /// </summary>
        private bool m_modifyPath = true;

        /// <summary>
        /// Becomes true only after this instance has called Cef.Initialize. ExitCefSharp uses it so
        /// it only shuts down a browser runtime it started.
        /// </summary>
        private bool m_shutdownCefSharp = false;

        /// <summary>
        /// Kept from OnStartup so that HideDockablePanel can look up and hide the pane later.
        /// </summary>
        UIControlledApplication m_Application;
        /// <summary>
        /// Random temporary cache folder passed to Chromium. It is set only when this instance
        /// initialises Cef.
        /// </summary>
        private string RootChache;

        public Result OnShutdown(UIControlledApplication application)
        {
            // Unhooks everything added at startup.
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            application.ControlledApplication.DocumentClosed -= ControlledApplication_DocumentClosed;
            ExitCefSharp();
            return Result.Succeeded;
        }

        /// <summary>
        /// Order matters here. The resolver is hooked first so that later code can load its
        /// dependencies, the ribbon must exist before the dispatcher and Cef are set up, and events
        /// are subscribed only if all of that succeeded.
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            // for DockablePane close when activate other view
            m_Application = application;

            // エラーを抑制しつつタブを取得
            RibbonPanel RibbonPanel;
            try
            {
                // Creating a panel throws if one with the same name already exists, for example
                // when the plugin loads twice. Startup then fails.
                RibbonPanel = application.CreateRibbonPanel(@"MibeRio(R) Elevatorarchitect for Autodesk Revit");
            }
            catch (Exception)
            {
                return Result.Failed;
            }
            try
            {
                #region Создание кнопок на ленте
                // Home (независимая кнопка)

                Global.Instance.TBtnHome = RevitHelper.AddRibbonPushButton<RevitPluginCmd>(RibbonPanel, "cmdDpEaoRevit", "Home", "", ResourcesHelper.HomeICO);
                RibbonPanel.AddSeparator();
                // The New Elevator, Site and Building buttons are not stored, because Revit
                // re-evaluates them through their availability classes.
                RevitHelper.AddRibbonPushButton<RevitPluginNewElevatorCmd>(RibbonPanel, "cmdDpEaoRevitElevator", "New Elevator", "", ResourcesHelper.ElevatorICO);
                RevitHelper.AddRibbonPushButton<RevitPluginSiteCmd>(RibbonPanel, "cmdDpEaoRevitSite", "Site", "", ResourcesHelper.SiteICO);
                RevitHelper.AddRibbonPushButton<RevitPluginBuildingCmd>(RibbonPanel, "cmdDpEaoRevitBuilding", "Building", "", ResourcesHelper.BuildingICO);

                // These toggles become members of the radio group below, so at most one LOD level
                // appears selected at a time.
                ToggleButtonData btnLOD100 = RevitHelper.GetToggleButton<RevitPluginLOD100Cmd>("cmdDpEaoRevitLOD100", "LOD 100", "", new BitmapImage(ResourcesHelper.Lod100ICO));
                ToggleButtonData btnLOD200 = RevitHelper.GetToggleButton<RevitPluginLOD200Cmd>("cmdDpEaoRevitLOD200", "LOD 200", "", new BitmapImage(ResourcesHelper.Lod200ICO));
                ToggleButtonData btnLOD300 = RevitHelper.GetToggleButton<RevitPluginLOD300Cmd>("cmdDpEaoRevitLOD300", "LOD 300", "", new BitmapImage(ResourcesHelper.Lod300ICO));

                RibbonPanel.AddSeparator();

                RadioButtonGroupData rbGroup = new RadioButtonGroupData("cmdDpEaoRevitLODGroup");

                // The group and its members are stored on Global, which lets other code switch the
                // current LOD or enable the buttons later.
                Global.Instance.LODRadioButtonGroup = RibbonPanel.AddItem(rbGroup) as RadioButtonGroup;
                if (Global.Instance.LODRadioButtonGroup != null)
                {
                    Global.Instance.TBtnLOD100 = Global.Instance.LODRadioButtonGroup.AddItem(btnLOD100);
                    Global.Instance.TBtnLOD200 = Global.Instance.LODRadioButtonGroup.AddItem(btnLOD200);
                    Global.Instance.TBtnLOD300 = Global.Instance.LODRadioButtonGroup.AddItem(btnLOD300);

                    // All three LOD toggles start disabled.
                    Global.Instance.TBtnLOD100.Enabled = false;
                    Global.Instance.TBtnLOD200.Enabled = false;
                    Global.Instance.TBtnLOD300.Enabled = false;

                    // LOD 200 is the initial selection of the group.
                    Global.Instance.LODRadioButtonGroup.Current = Global.Instance.TBtnLOD200;
                }
                #endregion

                // Dispatcher setup comes before Cef and before the pane registration, which
                // attaches it to Revit's idle event in RegisterDockablePane.
                RevitContextIdleDispatcher.Init();

                InitCefSharp();
            }
            catch (Exception ex)
            {
                // Any failure while building buttons or starting Cef aborts startup before any
                // Revit event is hooked.
                return Result.Failed;
            }

            // The pane is registered only after Revit has finished initialising, because the
            // handler needs the Application passed as the sender.
            application.ControlledApplication.ApplicationInitialized += ControlledApplication_ApplicationInitialized;

            // Frees the task serializers of closed documents.
            application.ControlledApplication.DocumentClosed += ControlledApplication_DocumentClosed;

            // for DockablePane close when activate other view
            application.ViewActivated += HideDockablePanel;

            return Result.Succeeded;
        }

        /// <summary>
        /// The sender of ApplicationInitialized is Revit's Application, which is cast and passed on
        /// to register the pane.
        /// </summary>
        private static void ControlledApplication_ApplicationInitialized(object sender, ApplicationInitializedEventArgs e)
        {
            Application application = (Application)sender;
            RegisterDockablePane(application);
        }

        private static void ControlledApplication_DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            try
            {
                // Exceptions are swallowed so that closing a document never shows an error from
                // this cleanup.
                TaskSerializer.Cleanup();
            }
            catch (Exception ex)
            {
                // ignored.
            }
        }

        /// <summary>
        /// Subfolders of the plugin folder that are searched for managed DLLs. The empty entry
        /// means the plugin folder itself.
        /// </summary>
        private static string[] GetAssemblySearchSubdirectories()
        {
            return new string[] { "", @"runtimes\win-x64\lib\netcoreapp3.1" };
        }

        /// <summary>
        /// Native runtime subfolders that InitCefSharp appends to PATH.
        /// </summary>
        private static string[] GetExecutableSearchSubdirectories()
        {
            return new string[] { @"runtimes\win-x64\native" };
        }

        /// <summary>
        /// Builds the main view page and registers it as a tabbed pane behind the Project Browser
        /// that is hidden until the Home command shows it. Errors are shown in a dialog and return
        /// Failed.
        /// </summary>
        private static Result RegisterDockablePane(Application application)
        {
            try
            {
                if (application == null) return Result.Failed;

                UIApplication ui_app = new UIApplication(application);

                // The dispatcher needs a UIApplication to subscribe to Revit's idle event, so that
                // work can later run in Revit's API context.
                RevitContextIdleDispatcher.TheDispatcher.RegisterIdleEvent(ui_app);

                VwRevitPluginMain page = new VwRevitPluginMain(application, ui_app);

                DockablePaneProviderData mydata = new DockablePaneProviderData();
                mydata.FrameworkElement = page as System.Windows.FrameworkElement;
                mydata.InitialState = new DockablePaneState();
                mydata.InitialState.DockPosition = DockPosition.Tabbed;
                mydata.InitialState.TabBehind = DockablePanes.BuiltInDockablePanes.ProjectBrowser;
                mydata.VisibleByDefault = false;

                // This GUID must be identical in HideDockablePanel and in
                // RevitPluginCmd.ShowDockableWindow, or those lookups will not find this pane.
                DockablePaneId dpid = new DockablePaneId(new Guid("{E793DD6E-851F-4C40-BD0D-89927B3CC6AB}"));

                var assembly = Assembly.GetExecutingAssembly();
                var info = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
                var fileVersion = info.FileVersion;

                ui_app.RegisterDockablePane(dpid, $"MibeRio(R) Elevatorarchitect for Autodesk Revit ({fileVersion})", (IDockablePaneProvider)page);
            }
            catch (Exception e)
            {
                TaskDialog.Show("Error Message", e.Message);
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Resolves assemblies the runtime could not find. It returns an already-loaded assembly
        /// with the same simple name, or else loads the DLL from the plugin folder or its
        /// netcoreapp3.1 runtime subfolder. It returns null when neither succeeds, so normal
        /// resolution failure follows.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (string.IsNullOrEmpty(args.Name)) return null;

            string DestinationPath;
            string assemblyShortName = args.Name.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0];

            // Если сборка уже загружена  вернуть её
            foreach (var loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyName loadedName = loadedAssembly.GetName();
                // The comparison uses only the simple name, so a loaded assembly of any version
                // satisfies the request.
                if (loadedName.FullName.Substring(0, loadedName.FullName.IndexOf(',')) == assemblyShortName)
                {
                    return loadedAssembly;
                }
            }

            // Если сборка не загружена, то часть библиотек для LDBIM грузятся не сразу при запуске плагина, а в момент, когда они нужны
            try
            {
                // Subfolders are tried in order, and the first existing DLL wins.
                foreach (var subdir in GetAssemblySearchSubdirectories())
                {
                    string parentDir = Directory.GetParent(GetType().Assembly.Location ?? string.Empty)?.FullName + @"\";

                    DestinationPath = Path.Combine(parentDir, subdir, assemblyShortName + ".dll");
                    if (File.Exists(DestinationPath))
                    {
                        // The file is loaded directly from its path. Any error in this search is
                        // ignored and results in null.
                        Assembly assembly = Assembly.LoadFrom(DestinationPath);
                        return assembly;
                    }
                }
            }
            catch (Exception ex)
            {
                // ignored
            }

            return null;
        }

        /// <summary>
        /// Runs on the first view activation after startup. It hides the plugin pane, then
        /// unsubscribes itself in finally, so later view switches leave the pane alone.
        /// </summary>
        private void HideDockablePanel(object sender, ViewActivatedEventArgs e)
        {
            DockablePaneId dpId = new DockablePaneId(new Guid("{E793DD6E-851F-4C40-BD0D-89927B3CC6AB}"));
            try
            {
                if (m_Application != null)
                {
                    DockablePane dp = m_Application.GetDockablePane(dpId);

                    dp.Hide();
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Removing the handler in finally ensures it is removed even when the lookup or
                // Hide throws.
                m_Application.ViewActivated -= HideDockablePanel;
            }
        }

        // CefSharp must of the methods that interact with CefSharp are implemented as separate functions.
        // This is to enable JIT (Just In Time) and prevents a FileNotFoundException if CefSharp fail to configure the environment.
        // JIT ensures that these methods will only executed once configuration of CefSharp assemblies have been completed.
        // CefSharp - https://github.com/cefsharp/CefSharp/blob/2e0ce68723f8fe220a2ac709b89eb2b44f0e91f0/CefSharp.Net5CoreExample/Program.cs#L20
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExitCefSharp()
        {
            // If Cef was never initialised by this instance, shutdown does nothing.
            if (m_shutdownCefSharp)
            {
                Cef.Shutdown();

                try
                {
                    // The cache folder is deleted recursively after Cef.Shutdown, so Chromium no
                    // longer holds its files. Deletion errors are ignored.
                    Directory.Delete(RootChache, true);
                }
                catch (Exception ex)
                {
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitCefSharp()
        {
            // PATH is changed only for this process. Each native subfolder is appended at the end,
            // so folders already on PATH take precedence.
            if (m_modifyPath)
            {
                foreach (var subdir in GetExecutableSearchSubdirectories())
                {
                    string parentDir = Directory.GetParent(GetType().Assembly.Location ?? string.Empty)?.FullName + @"\";

                    var path = Path.Combine(parentDir, subdir);
                    var newPath = Environment.GetEnvironmentVariable("PATH") + ";" + path;
                    Environment.SetEnvironmentVariable("PATH", newPath);
                }

                m_modifyPath = false;
            }

            // Cef.IsInitialized is a nullable bool, so null and false both mean Chromium has not
            // started yet.
            if (Cef.IsInitialized == null || Cef.IsInitialized == false)
            {
                var parentDir = Helper.BinPath;
                var path = Path.Combine(parentDir, @"runtimes\win-x64\native");

                // Automatic shutdown on process exit is turned off, because ExitCefSharp shuts Cef
                // down from OnShutdown instead.
                CefSharpSettings.ShutdownOnExit = false;

                CefSettings settings = new CefSettings();
                settings.LogSeverity = LogSeverity.Error;
                settings.LocalesDirPath = Path.Combine(path, "locales");
                settings.ResourcesDirPath = parentDir; // 最初に遷移する html のある場所を追加する
                settings.LogFile = Path.Combine(Helper.DataPath, "CefSharpLog.txt");
                settings.BrowserSubprocessPath = Path.Combine(path, "CefSharp.BrowserSubprocess.exe");

                // ローカル上でCookieなどを保持するために必要(RequestContext作成時にも指定すればなくても良い。)
                RootChache = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                // GetRandomFileName gives each Revit session its own cache folder under the temp
                // directory, which ExitCefSharp deletes later.
                settings.RootCachePath = RootChache;

                Cef.Initialize(settings);
                // Set only after Initialize returns without throwing, so a failed start is not
                // later shut down.
                m_shutdownCefSharp = true;
            }
        }
    }

    /// <summary>
    /// Availability class for buttons that only need an open project. Its static helpers are reused
    /// by every command's IsCommandAvailable.
    /// </summary>
    public class RevitPluginAvaiability : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return BaseIsCommandAvailable(applicationData, selectedCategories);
        }

        /// <summary>
        /// Returns true only when there is an active UI document whose Document is not null. Any
        /// exception is treated as unavailable.
        /// </summary>
        public static bool BaseIsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            try
            {
                if (applicationData == null) return false;

                UIDocument doc = applicationData.ActiveUIDocument;

                if (doc == null) return false;

                Document document = doc.Document;

                if (document == null) return false;

                return true;
            }
            catch (Exception ex)
            {
                // do nothing
            }

            return false;
        }

        /// <summary>
        /// Adds view checks to the document checks. The active view must exist, must have a sketch
        /// plane and must not be an elevation, so a view with no sketch plane disables the button.
        /// </summary>
        public static bool CanInsertCoordinateSystem(UIApplication applicationData)
        {
            if (applicationData == null) return false;

            UIDocument doc = applicationData.ActiveUIDocument;
            if (doc == null) return false;

            Document document = doc.Document;
            if (document == null) return false;

            View view = doc.ActiveView;
            if (view is null || view.SketchPlane is null || view.ViewType == ViewType.Elevation) return false;

            return true;
        }
    }
}
