/*
 * Manages one building record. It picks a default title from the Revit project information or the
 * document title, reads Revit levels into FloorLevels, and creates or updates the building through
 * m_EaoModel.Buildings. After each create or update, LoadBuilding fetches the record again by
 * BuildingId and replaces m_EASiteBuildingModel, so every model-backed property then reads the
 * fetched instance. HandleBuildingClick opens a modal window on a web page. When that page reports
 * a successful building event, ConsolLogEvent closes the window, reloads the record and stores it
 * in the Revit document under the same key that LoadFromRevit reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using CefSharp;

using MibeRio.EaoRevit;
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MibeRio.EaoRevit.EaoModel;
using MibeRio.LDBIM.Import;
using ExtensibleStorage = MibeRio.EaoRevit.ExtensibleStorage;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.Revit.Plugin.UI.Global;
using MibeRio.Revit.Plugin.UI.Views;

using MivoLia;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    /// <summary>
    /// Most public properties read and write m_EASiteBuildingModel directly, so replacing that
    /// instance changes every value they return.
    /// </summary>
    public class VmRevitPluginBuilding : VmRevitPluginEAOUIBase
    {
        public delegate void OnUpdateEventHandler(object sender);
        /// <summary>
        /// Raised only by UpdateInEAO, and not when it is called with CreateingElevator set.
        /// </summary>
        public event OnUpdateEventHandler? OnUpdate;

        /// <summary>
        /// Placeholders are filled as {0} building id, {1} Revit version text and {2} plugin
        /// version text. The result is appended to the start page URI.
        /// </summary>
        private const string _EAOBaseURLCreate = "revit/building/{0}?AppInfo1={1}&AppInfo2={2}";
        private const string _EAOBaseURLEdit = "revit/building/{0}?AppInfo1={1}&AppInfo2={2}";

        private readonly BIMFloors m_BIMFloors;
        private readonly FloorObserver m_FloorObserver;
        private readonly Document m_RevitDocument;

        /// <summary>
        /// the model of the ui
        /// </summary>
        private EASiteBuildingModel m_EASiteBuildingModel;

        /// <summary>
        /// Replaced on each LoadFloorsFromDocument call with the floors that BIMFloors returns.
        /// </summary>
        private List<BIMFloor> m_FloorLevels;

        private bool m_SuccessFromEAO;
        private VmRevitPluginLogin m_User;
        /// <summary>
        /// Set by HandleBuildingClick; it stays null until the first click, and ConsolLogEvent
        /// checks for that.
        /// </summary>
        private VwRevitPluginWindow? m_Window;

        public VmRevitPluginBuilding(string ParentSiteID, EASiteBuildingModel Model,
            Autodesk.Revit.ApplicationServices.Application Application, UIApplication UIApplication,
            EaoModel EaoModel, AsyncContext TopAsyncContext, string ContractID, Document RevitDocument, VmRevitPluginLogin User)
            : base(Application, UIApplication, EaoModel, TopAsyncContext, ContractID)
        {
            // The parent site id is written into the supplied model before it is kept, which
            // overrides any value the model already held.
            Model.ParentSiteId = ParentSiteID;
            m_EASiteBuildingModel = Model;
            m_RevitDocument = RevitDocument;
            SuccessFromEAO = true;
            m_User = User;

            // Title fallback order: an existing model title, then the Revit building name, then
            // the document title.
            if (string.IsNullOrWhiteSpace(m_EASiteBuildingModel.Title))
            {
                m_EASiteBuildingModel.Title = RevitDocument.ProjectInformation.BuildingName;

                if (string.IsNullOrWhiteSpace(m_EASiteBuildingModel.Title))
                {
                    m_EASiteBuildingModel.Title = m_RevitDocument.Title;
                }
            }

            // The floor helpers must exist before LoadFloorsFromDocument runs, because that method
            // uses both of them.
            m_FloorLevels = new List<BIMFloor>();
            m_BIMFloors = new BIMFloors { UseBuildingStories = true };
            m_FloorObserver = new FloorObserver(m_RevitDocument);
            LoadFloorsFromDocument();
        }

        public VmRevitPluginBuilding(string ParentSiteID, Autodesk.Revit.ApplicationServices.Application Application,
            UIApplication UIApplication, EaoModel EaoModel, AsyncContext TopAsyncContext,
            string ContractID, Document RevitDocument, VmRevitPluginLogin User)
            : this(ParentSiteID, new EASiteBuildingModel(), Application, UIApplication, EaoModel, TopAsyncContext,
                  ContractID, RevitDocument, User)
        {
            // Runs after the chained constructor has set the flag to true, so a new, empty model
            // always ends up false.
            SuccessFromEAO = false;
        }

        public string BuildingId
        {
            get
            {
                return m_EASiteBuildingModel.SiteBuildingId;
            }
            set
            {
                m_EASiteBuildingModel.SiteBuildingId = value;
                RaisePropertyChanged(nameof(BuildingId));
            }
        }

        public string BuildingTitle
        {
            get
            {
                return m_EASiteBuildingModel.Title;
            }
            set
            {
                m_EASiteBuildingModel.Title = value;
                RaisePropertyChanged(nameof(BuildingTitle));
            }
        }

        public double? BuildingType
        {
            get
            {
                return m_EASiteBuildingModel.BuildingType;
            }
            set
            {
                m_EASiteBuildingModel.BuildingType = value;
                RaisePropertyChanged(nameof(BuildingType));
            }
        }

        public List<BIMFloor> FloorLevels
        {
            get
            {
                return m_FloorLevels;
            }
            set
            {
                m_FloorLevels = value;
                RaisePropertyChanged(nameof(FloorLevels));
            }
        }

        public string ParentSiteId
        {
            get
            {
                return m_EASiteBuildingModel.ParentSiteId;
            }
            // The other model-backed properties are notified too, so bindings read all of them
            // again.
            set
            {
                m_EASiteBuildingModel.ParentSiteId = value;
                RaisePropertyChanged(nameof(ParentSiteId));
                RaisePropertyChanged(nameof(BuildingId));
                RaisePropertyChanged(nameof(BuildingTitle));
                RaisePropertyChanged(nameof(BuildingType));
            }
        }

        public bool SuccessFromEAO
        {
            get
            {
                return m_SuccessFromEAO;
            }
            set
            {
                m_SuccessFromEAO = value;
                RaisePropertyChanged(nameof(SuccessFromEAO));
            }
        }
        public VmRevitPluginLogin User { get => m_User;}

        /// <summary>
        /// Reads the model stored under a fixed key. The building and site ids are cleared, so a
        /// loaded model is not tied to any building until one is created. The result is null when
        /// nothing is read.
        /// </summary>
        public static async Task<EASiteBuildingModel> LoadFromRevit(AsyncContext TopAsyncContext, Document Doc)
        {
            const string _GUID = "EAODocumentsSettingsBuilding";

            var ret = await ExtensibleStorage.ReadInstanceFromSharedParameter<EASiteBuildingModel>(TopAsyncContext, Doc, _GUID);

            if (ret != null)
            {
                ret.SiteBuildingId = string.Empty;
                ret.ParentSiteId = string.Empty;
            }

            return ret;
        }

        public override async Task<bool> CreateInEAO()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(BuildingId))
                {
                    // This mapping is lazy. GetFloorLevel runs for each floor only when
                    // CreateBuilding enumerates the sequence.
                    var floors = FloorLevels.Select(MapBIM2Floor => MapBIM2Floor.RevitLevel.GetFloorLevel());

                    // A null BuildingType is sent as 2. The last argument is true when the project
                    // is not metric. Assigning BuildingId raises its change notification.
                    BuildingId = await m_EaoModel.Buildings.CreateBuilding(m_TopAsyncContext, ParentSiteId, BuildingTitle, floors, BuildingType ?? 2, !VmRevitPluginDocument.IsProjectMetric(m_RevitDocument));

                    // The result depends on fetching the new building again, not only on creating
                    // it.
                    return await LoadBuilding();
                }

                // A model that already has an id is never created again; use UpdateInEAO instead.
                return false;
            }
            catch (Exception)
            {
                // Any failure while creating or reloading is reported as false, not thrown.
                return false;
            }
        }

        public bool LoadFloorsFromDocument()
        {
            try
            {
                // Rebuilds the floor list from the document's levels, using building stories.
                m_BIMFloors.FillFrom(m_RevitDocument, null, null);
                FloorLevels = m_BIMFloors.GetFloors();
                m_FloorObserver.GetFloorLevels();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override void RaiseAllPropertyChanged()
        {
            RaisePropertyChanged(nameof(BuildingTitle));
            RaisePropertyChanged(nameof(BuildingType));
            RaisePropertyChanged(nameof(BuildingId));
        }

        public override async Task<bool> SaveToRevit()
        {
            const string _GUID = "EAODocumentsSettingsBuilding";
            try
            {
                // update title of revit file
                try
                {
                    // Writes the title only when the Revit building name is empty, so an existing
                    // name is never overwritten. Errors are ignored so the storage save still
                    // runs.
                    if (string.IsNullOrWhiteSpace(m_RevitDocument.ProjectInformation.BuildingName))
                    {
                        m_RevitDocument.ProjectInformation.BuildingName = m_EASiteBuildingModel.Title;
                    }
                }
                catch (Exception)
                {
                }

                // Uses the same key as LoadFromRevit, so the stored model can be read back.
                return await ExtensibleStorage.SaveInstance2SharedParameter(m_TopAsyncContext, m_RevitDocument, _GUID, m_EASiteBuildingModel);
            }
            catch (Exception)
            {
                return false;
            }
        }
        internal async Task ConsolLogEvent(ConsoleMessageEventArgs e)
        {
            EAOUIConsolEvent evt = e.Parse();

            // Events for other targets, and failed events, are ignored.
            if (evt.Target == EventTarget.Building && evt.Success)
            {
                // In WPF, DialogResult can be set only on a window that is loaded and shown as a
                // dialog. Setting it closes the dialog and makes ShowDialog in HandleBuildingClick
                // return true.
                if (m_Window != null && m_Window.IsLoaded)
                {
                    m_Window.DialogResult = true;
                }

                SuccessFromEAO = true;
                // The reload comes before SaveToRevit, so Revit stores the record just fetched by
                // id rather than the local model.
                await LoadBuilding();
                Global.Global.Instance.HasValidBuilding = true;
                m_Window?.Close();
                await SaveToRevit();

                RaisePropertyChanged(nameof(BuildingTitle));
                RaisePropertyChanged(nameof(BuildingId));
                InvokeSuccess(evt);
            }
        }

        internal bool HandleBuildingClick(bool Edit)
        {
            // A new window is created on each click and bound to the home view model, not to this
            // instance.
            m_Window = new VwRevitPluginWindow()
            {
                DataContext = Global.Global.Instance.MainVM.VmHome
            };

            Global.Global.Instance.MainVM.VmHome.ActiveMask = UIMask.EditBuilding;

            // This must happen before the window is shown. When BuildingId is empty the address
            // stays as it was.
            SetEAOUIURI(Edit);

            if (m_Window.IsVisible == false)
            {
                m_Window.CheckWindowPosition();
                // Making Revit's main window the owner keeps the modal dialog on top of Revit.
                new System.Windows.Interop.WindowInteropHelper(m_Window)
                {
                    Owner = m_UIApplication.MainWindowHandle
                };

                var ret = m_Window.ShowDialog();

                // A null dialog result counts as not successful.
                return ret.HasValue ? ret.Value : false;
            }

            return false;
        }

        internal override void SetEAOUIURI(bool Edit)
        {
            if (string.IsNullOrWhiteSpace(BuildingId) == false)
            {
                // For example, a sub version number of "2024.2" gives "Revit 2024.2".
                var app = string.Format("Revit {0}", m_Application.SubVersionNumber);
                var eao = "EAO-R-Plugin: " + VmRevitPluginHome.PluginVersion;
                if (Edit)
                {
                    EAOUIAdress = new(m_EaoModel.Pages.GetUri(IEaoPages.PageType.Start) + string.Format(_EAOBaseURLEdit, BuildingId, app, eao));
                }
                else
                {
                    EAOUIAdress = new(m_EaoModel.Pages.GetUri(IEaoPages.PageType.Start) + string.Format(_EAOBaseURLEdit, BuildingId, app, eao));
                }
            }
        }

        /// <summary>
        /// Update the building settings in the EEO. The Revit floors will be used as floors.
        /// </summary>
        /// <returns>true if successfull otherwise false</returns>
        internal async Task<bool> UpdateInEAO(bool CreateingElevator = false)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(BuildingId) == false)
                {
                    // Floors are read again from the document first, so level changes made in
                    // Revit since the last read are sent. The return value of this call is not
                    // checked.
                    LoadFloorsFromDocument();
                    var floors = FloorLevels.Select(MapBIM2Floor => MapBIM2Floor.RevitLevel.GetFloorLevel());

                    // aktualisiere das Gebäude
                    await m_EaoModel.Buildings.ChangeBuilding(m_TopAsyncContext, BuildingId, BuildingTitle, floors, BuildingType ?? 2, !VmRevitPluginDocument.IsProjectMetric(m_RevitDocument));

                    // aktualisiere das Gebäude
                    await m_EaoModel.Buildings.CalculateChangesSiteBuilding(m_TopAsyncContext, BuildingId);

                    // Listeners are not notified while an elevator is being created.
                    if (CreateingElevator == false)
                    {
                        OnUpdate?.Invoke(this);
                    }

                    // lade aus der EAO in das Revit Document zurück die Änderungen
                    return await LoadBuilding();
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// load building data from the EAO based on the BuildingId
        /// </summary>
        /// <returns>true if successfull otherwise false</returns>
        private async Task<bool> LoadBuilding()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(BuildingId) == false)
                {
                    var result = await m_EaoModel.Buildings.GetBuilding(m_TopAsyncContext, BuildingId);

                    if (result != null)
                    {
                        // The whole model is replaced, so ParentSiteId and the other values now
                        // come from the response. A null response leaves the old model in place.
                        m_EASiteBuildingModel = result;
                    }

                    return result != null;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
