/*
 * Root view model for the plugin. The parameterless constructor creates the EaoModel and
 * AsyncContext and shares them with the login view model. The full constructor then wires the log
 * view model to the context's log, progress and done notifications and builds the home view model
 * on the same shared objects. On first use per machine it writes a marker file and sends an
 * install analytics record. Its Enabled properties combine login state, the active document and
 * elevator-group import state. A logout unloads EAO data from every tracked document.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using MibeRio.EaoRevit;
using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.EaoRevit.Common.ModelInterfaces;
using static MibeRio.EaoRevit.Common.Xml.Configuration;
using MibeRio.EaoRevit.EaoModel;
using MibeRio.LDBIM.Import.Common.Async;
using static MibeRio.LDBIM.Import.Common.XML.Configuration;
using MibeRio.Revit.Plugin.UI.Global;
using MibeRio.Revit.Plugin.UI.Views;
using MivoLia;
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    public class VmRevitPluginMain : VmRevitPluginBase, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// This stays null when only the parameterless constructor runs. AppVersion guards against
        /// that, while AddStatisticsAnalytic is reached only from the full constructor.
        /// </summary>
        private readonly Autodesk.Revit.ApplicationServices.Application m_Application;
        private readonly EaoModel m_EaoModel;
        private readonly AsyncContext m_TopAsyncContext;
        private readonly UIApplication m_UIApplication;
      

        private bool disposedValue;

        #endregion Private Fields

        #region Public Properties

        public string AppVersion
        {
            get
            {
                return m_Application?.VersionBuild ?? string.Empty;
            }
        }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Each construction overwrites two static configuration objects, so the environment and
        /// mode apply to the whole process. The OnLogout subscription is removed again in
        /// Dispose(bool).
        /// </summary>
        public VmRevitPluginMain()
        {
            m_EaoModel = new EaoModel();
            m_TopAsyncContext = new AsyncContext();
            VmLogin = new VmRevitPluginLogin( m_EaoModel, m_TopAsyncContext);
            VmLogin.OnLogout += VmLogin_OnLogout;

            MibeRio.EaoRevit.Common.Xml.Configuration.TheConfiguration.Environment = ServiceEnvironment.Production;
            MibeRio.LDBIM.Import.Common.XML.Configuration.TheConfiguration.Mode = MibeRio.LDBIM.Import.Common.XML.Configuration.OperationMode.WebLive;
        }

        /// <summary>
        /// `: this()` runs first, so the model, context and login view model exist before VmHome
        /// receives them. VmLog subscribes to the context before VmHome is built.
        /// </summary>
        public VmRevitPluginMain(
            Autodesk.Revit.ApplicationServices.Application application,
            UIApplication uiApplication,
            Views.VwRevitPluginMain MainView)
            : this()
        {
            m_Application = application;
            m_UIApplication = uiApplication;
            VmLog = new VmRevitPluginLog(MainView);

            m_TopAsyncContext.AddLogSubscriber(VmLog.StatusTextChanged);
            m_TopAsyncContext.AddProgressSubscriber(VmLog.ProgessValueChanged);
            m_TopAsyncContext.AddDoneSubscriber(VmLog.ContextDone);

            VmHome = new VmRevitPluginHome(VmLog, VmLogin,
                m_Application, m_UIApplication,
                m_EaoModel, m_TopAsyncContext);

            // CheckedFirstLogin is async void and isn't awaited, so the constructor returns while
            // the file write and analytics call are still running.
            CheckedFirstLogin();
        }

        private async Task AddStatisticsAnalytic(string info)
        {
            // Personal fields are sent empty. The machine and user name travel only inside
            // ApplicationInfo1.
            MivoLia.EAElevatorGroupAnalyticsRecord add = new MivoLia.EAElevatorGroupAnalyticsRecord
            {
                CalledByApplication = "Revit",
                SelectedSupplier = string.Empty,
                ApplicationVersion = m_Application.VersionBuild,
                ApplicationInfo1 = info,
                ApplicationInfo2 = $"EAO-R-Plugin: {VmRevitPluginHome.PluginVersion}",
                WL_Title = string.Empty,
                WL_Id = String.Empty,
                ApplicationAnalyticsType = "Revit-PlugIn-Installed",
                Email = string.Empty,
                FirstName = string.Empty,
                LastName = string.Empty,
                Continent = string.Empty,
                Country = string.Empty,
                State = string.Empty,
            };

            await m_EaoModel.Statistics.AddAnalytics(m_TopAsyncContext, add);
        }

        /// <summary>
        /// The presence of this file records that the install has already been reported.
        /// </summary>
        private static string StatisticFile { get => Path.Combine(PathHelper.DataPath, "EAOInstalled.json"); }
        private async void CheckedFirstLogin()
        {
            if (!File.Exists(StatisticFile))
            {
                try
                {
                    WindowsIdentity user = WindowsIdentity.GetCurrent(TokenAccessLevels.Read);
                    String machine = Environment.MachineName;
                    string info = $"{machine}\\{user.Name}";

                    Directory.CreateDirectory(Path.GetDirectoryName(StatisticFile));
                    await File.WriteAllTextAsync(StatisticFile, info);

                    try
                    {
                        await AddStatisticsAnalytic(info);
                    }
                    catch
                    {
                        File.Delete(StatisticFile);
                    }
                }
                catch(Exception)
                {              
                }
            }
        }

        /// <summary>
        /// Dispose(false) still removes the OnLogout handler when VmLogin is still set.
        /// </summary>
        ~VmRevitPluginMain()
        {
            Dispose(false);
        }

        #endregion Public Constructors

        #region Public Properties



        public bool BuildingEnabled
        {
            get
            {
                // The ActiveDocument access is reached only after EnabledBaseUser has confirmed
                // that VmHome and ActiveDocument are non-null.
                return EnabledBaseUser &&
                    VmHome.ActiveDocument != null &&
                    VmHome.ActiveDocument.SiteCreated;
            }
        }

        public bool EnabledBaseUser
        {
            get
            {
                return EnabledBase &&
                    VmLogin.ValidUser;
            }
        }

        public bool HomeEnabled
        {
            get
            {
                return EnabledBase;
            }
        }

        public bool NewElevatorEnabled
        {
            get
            {
                return EnabledBaseUser;
            }
        }

        public bool SiteEnabled
        {
            get
            {
                return EnabledBaseUser;
            }
        }

        public VmRevitPluginHome VmHome { get; set; }
        public VmRevitPluginLog VmLog { get; set; }
        public VmRevitPluginLogin VmLogin { get; set; }
        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// Gives false when any of VmHome, ActiveDocument or VmLogin is missing, or while any
        /// elevator group of the active document is importing.
        /// </summary>
        private bool EnabledBase
        {
            get
            {
                return VmHome != null &&
                    VmHome.ActiveDocument != null &&
                    VmLogin != null &&
                    !VmHome.ActiveDocument.ElevatorGroups
                    .Any(eg => eg.IsImporting);
            }
        }

        #endregion Private Properties

        #region Public Methods

        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを 'Dispose(bool disposing)' メソッドに記述します
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        internal async Task HandleHomeClick()
        {
            // CheckLogin must pass before VmHome's home action runs; otherwise the click does
            // nothing.
            if (VmLogin != null && VmLogin.CheckLogin())
            {
                if (VmHome != null)
                {
                    await VmHome.HomeClick();
                }
            }
        }

        /// <summary>
        /// Only raises change notifications for these two names; it changes no state.
        /// </summary>
        internal void Logout()
        {
            RaisePropertyChanged("InValidUser");
            RaisePropertyChanged("ValidUser");
        }

        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// The handler is removed on both the dispose path and the finalizer path, but VmLogin is
        /// cleared only on the dispose path. disposedValue makes any later call a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (VmLogin != null)
                {
                    VmLogin.OnLogout -= VmLogin_OnLogout;
                }

                if (disposing)
                {
                    VmLogin = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Every entry in VmHome.Documents has its EAO data unloaded, not only the active document.
        /// </summary>
        private void VmLogin_OnLogout(object sender)
        {
            if (VmHome != null)
            {
                foreach (var doc in VmHome.Documents)
                {
                    doc.Value.UnloadEAODataFromRevit();
                }
            }
        }

        #endregion Protected Methods
    }
}
