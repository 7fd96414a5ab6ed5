/*
 * View model for one EAO site that belongs to a Revit document. It starts either from a site model
 * read from the document or from a blank one, and CreateInEAO creates the user's root folder and
 * then the site when their ids are empty. HandleSiteClick opens a modal browser window at the site
 * page. ConsolLogEvent reacts to a successful site message from that page by reloading the site,
 * closing the window and saving the model back into the document. SuccessFromEAO records whether
 * the site came back from the service. Disposing removes and permanently deletes the site from the
 * service.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MivoLia;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using MibeRio.Revit.Plugin.UI.Global;
using MibeRio.Revit.Plugin.UI.Views;
using MibeRio.EaoRevit;
using MibeRio.EaoRevit.EaoModel;
using MibeRio.LDBIM.Import.Common.Async;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    public class VmRevitPluginSite : VmRevitPluginEAOUIBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// {0} takes the site id, {1} the Revit version text and {2} the plugin version text. The
        /// edit template below has the same text.
        /// </summary>
        internal const string _EAOBaseURLCreate = "revit/site/{0}?AppInfo1={1}&AppInfo2={2}";
        internal const string _EAOBaseURLEdit = "revit/site/{0}?AppInfo1={1}&AppInfo2={2}";

        #endregion Fields

        #region Private Fields

        private readonly Document m_RevitDocument;
        private bool disposedValue;

        #endregion Private Fields

        #region Private Properties

        /// <summary>
        /// LoadSite replaces this whole object with the service's copy, so other objects should not
        /// rely on keeping a reference to the old one.
        /// </summary>
        private MivoLia.EASiteModel m_EASiteModel;
        private VmRevitPluginLogin m_User;
        private VwRevitPluginWindow m_Window;

        #endregion Private Properties

        #region Public Properties

        public VmRevitPluginLogin User
        {
            get { return m_User; }
        }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// A blank site title falls back to the Revit document title, and the model passed in is
        /// treated as coming from the service.
        /// </summary>
        public VmRevitPluginSite(MivoLia.EASiteModel EASiteModel, Autodesk.Revit.ApplicationServices.Application Application, UIApplication UIApplication,
            EaoModel EaoModel, AsyncContext TopAsyncContext, string ContractID, Document RevitDocument, VmRevitPluginLogin User)
            : base(Application, UIApplication, EaoModel, TopAsyncContext, ContractID)
        {
            m_RevitDocument = RevitDocument;
            m_EASiteModel = EASiteModel;
            m_User = User;

            if (string.IsNullOrWhiteSpace(m_EASiteModel.Title))
            {
                m_EASiteModel.Title = m_RevitDocument.Title;
            }
            SuccessFromEAO = true;
        }

        /// <summary>
        /// The chained constructor body runs first, so this false overrides the true it sets. The
        /// blank model also takes the document title.
        /// </summary>
        public VmRevitPluginSite(Autodesk.Revit.ApplicationServices.Application Application, UIApplication UIApplication,
            EaoModel EaoModel, AsyncContext TopAsyncContext, string ContractID, Document RevitDocument, VmRevitPluginLogin User)
            : this(new MivoLia.EASiteModel(), Application, UIApplication, EaoModel, TopAsyncContext, ContractID, RevitDocument, User)
        {
            SuccessFromEAO = false;
        }

        /// <summary>
        /// The finalizer path skips the remote delete, because only disposing == true reaches the
        /// service.
        /// </summary>
        ~VmRevitPluginSite()
        {
            Dispose(false);
        }

        #endregion Public Constructors

        #region Public Properties
        public string ParentFolderId
        {
            get => m_EASiteModel.ParentFolderId;
            set
            {
                m_EASiteModel.ParentFolderId = value;
                RaisePropertyChanged(nameof(ParentFolderId));
                // Changing the folder also raises notifications for SiteId and SiteTitle through
                // RaiseAllPropertyChanged.
                RaiseAllPropertyChanged();
            }
        }

        public string SiteId
        {
            get => m_EASiteModel.SiteId;
            set
            {
                m_EASiteModel.SiteId = value;
                RaisePropertyChanged(nameof(SiteId));
            }
        }

        public string SiteTitle
        {
            get => m_EASiteModel.Title;
            set
            {
                m_EASiteModel.Title = value;
                RaisePropertyChanged(nameof(SiteTitle));
            }
        }

        public bool SuccessFromEAO { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns null when nothing is stored under the key. Otherwise the ids are cleared so that
        /// CreateInEAO creates a new folder and site instead of reusing the stored ones.
        /// </summary>
        public static async Task<EASiteModel> LoadFromRevit(AsyncContext TopAsyncContext, Document Doc)
        {
            EASiteModel ret = await ExtensibleStorage.ReadInstanceFromSharedParameter<EASiteModel>(
                                TopAsyncContext,
                                Doc,
                                "EAODocumentsSettingsSite");
            if (ret != null)
            {
                ret.SiteId = string.Empty;                        //Must be empty to create a new site on open doc.
                ret.ParentFolderId = string.Empty;                //Must be empty to create a new site on open doc.
            }

            return ret;
        }

        /// <summary>
        /// The folder comes first because CreateSite passes ParentFolderId to the service. Each
        /// step runs only while its id is blank, so a model that already has both ids returns true
        /// without any service call. Any failure or exception gives false.
        /// </summary>
        public override async Task<bool> CreateInEAO()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ParentFolderId))
                {
                    if (!await CreateParentFolder())
                    {
                        return false;
                    }
                }

                if (string.IsNullOrWhiteSpace(SiteId))
                {
                    if (!await CreateSite())
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを 'Dispose(bool disposing)' メソッドに記述します
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public override void RaiseAllPropertyChanged()
        {
            RaisePropertyChanged("SiteId");
            RaisePropertyChanged("SiteTitle");
        }

        public override async Task<bool> SaveToRevit()
        {
            try
            {
                try
                { 
                    // The project name is filled from the site title only when it is blank. Any
                    // exception while setting it is ignored, so the shared-parameter save still
                    // runs.
                    if (string.IsNullOrWhiteSpace(m_RevitDocument.ProjectInformation.Name))
                    {
                        m_RevitDocument.ProjectInformation.Name = m_EASiteModel.Title;
                    }
                }
                catch (Exception)
                {
                }
                // Uses the same key as LoadFromRevit, so the saved model is what a later open
                // reads back.
                return await ExtensibleStorage.SaveInstance2SharedParameter<EASiteModel>(
                    m_TopAsyncContext,
                    m_RevitDocument,
                    "EAODocumentsSettingsSite",
                    m_EASiteModel);
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal async Task ConsolLogEvent(CefSharp.ConsoleMessageEventArgs e)
        {
            // Parse throws on a message with fewer than four fields, and that exception isn't
            // caught here.
            Global.EAOUIConsolEvent evt = e.Parse();
            // Only successful Site events are handled; other targets or failed events are ignored.
            // The event's Id isn't read, because LoadSite reloads by the current SiteId.
            if (evt.Target == EventTarget.Site && evt.Success)
            {
                if (m_Window != null)
                {
                    // On a window opened with ShowDialog, setting DialogResult makes
                    // HandleSiteClick's ShowDialog return true.
                    if (m_Window.IsLoaded)
                        m_Window.DialogResult = true;
                }
                SuccessFromEAO = true;
                // The site is reloaded before SaveToRevit, so the document stores the service's
                // version of the model.
                await LoadSite();
                RaiseAllPropertyChanged();

                m_Window?.Close();

                await SaveToRevit();

                RaisePropertyChanged("SiteTitle");
                RaisePropertyChanged("SiteId");
                InvokeSuccess(evt);
            }
        }

        /// <summary>
        /// VmHome is the window's DataContext, and the mask is set before the address so the window
        /// opens in site-editing mode. Setting the owner keeps the dialog over Revit's main window.
        /// A window closed without a result gives null, which GetValueOrDefault turns into false.
        /// </summary>
        internal bool HandleSiteClick(bool Edit)
        {
            m_Window = new Views.VwRevitPluginWindow()
            {
                DataContext = Global.Global.Instance.MainVM.VmHome
            };

            Global.Global.Instance.MainVM.VmHome.ActiveMask = UIMask.EditSite;
            SetEAOUIURI(Edit);
            m_Window.CheckWindowPosition();
            new WindowInteropHelper(m_Window).Owner = m_UIApplication.MainWindowHandle;
            return m_Window.ShowDialog().GetValueOrDefault();
        }

        internal override void SetEAOUIURI(bool Edit)
        {
            // With a blank SiteId nothing is assigned, so any earlier address remains. For
            // example, SiteId "S1" appends "revit/site/S1?AppInfo1=Revit
            // <sub>&AppInfo2=EAO-R-Plugin: <ver>" to the base page URI. Both branches build this
            // same address.
            if (!string.IsNullOrWhiteSpace(SiteId))
            {
                var AppVersion = $"Revit {m_Application.SubVersionNumber}";
                var PluginVersion = $"EAO-R-Plugin: {VmRevitPluginHome.PluginVersion}";
                if (Edit)
                {
                    EAOUIAdress = new Uri(m_EaoModel.Pages.GetUri(EaoRevit.Common.ModelInterfaces.IEaoPages.PageType.Base) +
                        string.Format(_EAOBaseURLEdit, SiteId, AppVersion, PluginVersion));
                }
                else
                {
                    EAOUIAdress = new Uri(m_EaoModel.Pages.GetUri(EaoRevit.Common.ModelInterfaces.IEaoPages.PageType.Base) +
                        string.Format(_EAOBaseURLEdit, SiteId, AppVersion, PluginVersion));
                }
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Because this is async void, Dispose() returns at the first await. The remote calls
        /// finish later, and disposedValue is set only after them. Service errors are swallowed,
        /// and removal always comes before permanent deletion.
        /// </summary>
        protected virtual async void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(SiteId))
                        {
                            await m_EaoModel.Buildings.RemoveSite(m_TopAsyncContext, SiteId);
                            await m_EaoModel.Buildings.PermanentlyDeleteSite(m_TopAsyncContext, SiteId, Global.Global.Instance.GetCurrentContractID());
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                disposedValue = true;
            }
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// ConfigureAwait(false) means the ParentFolderId setter and its notifications may run on a
        /// thread-pool thread. A blank folder id counts as failure.
        /// </summary>
        private async Task<bool> CreateParentFolder()
        {
            ParentFolderId = await m_EaoModel.Credentials.InitialzeUserRevitRootFolder(m_TopAsyncContext)
                .ConfigureAwait(false);
            return !string.IsNullOrWhiteSpace(ParentFolderId);
        }

        /// <summary>
        /// A non-metric project picks the first standard whose title contains "imp"; otherwise it
        /// picks the first standard without it. First throws when no standard matches, and
        /// CreateInEAO turns that into false. A blank title is sent as "&lt;Empty&gt;" and a null
        /// seismic zone as 0.
        /// </summary>
        private async Task<bool> CreateSite()
        {
            bool isImp = !VmRevitPluginDocument.IsProjectMetric(m_RevitDocument);

            var std = await m_EaoModel.Standards.GetAllStandardsAsync(m_TopAsyncContext);
            var prjUnit = string.Empty;
            if (isImp)
                prjUnit = std.First(s => s.Title.ToLower().Contains("imp")).Id;
            else
                prjUnit = std.First(s => !s.Title.ToLower().Contains("imp")).Id;

            SiteId = await m_EaoModel.Buildings.CreateSite(m_TopAsyncContext,
                ParentFolderId,
                string.IsNullOrWhiteSpace(m_EASiteModel.Title) ?
                    "<Empty>" : m_EASiteModel.Title,
                m_EASiteModel.SeismicZone ?? 0,
                m_EASiteModel.GeoRegion,
                isImp,
                prjUnit).ConfigureAwait(false);

            return await LoadSite();
        }

        private async Task<bool> LoadSite()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(SiteId))
                {
                    // When the service returns null, the old model is kept and false is returned.
                    // A blank SiteId or any exception also gives false.
                    var res = await m_EaoModel.Buildings.GetSite(m_TopAsyncContext, SiteId);
                    if (res != null)
                    {
                        m_EASiteModel = res;
                    }

                    return res != null;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion Private Methods
    }
}
