/*
 * Holds the plugin state for one open Revit document: a site, a building, and a collection of
 * elevator group view models. It also keeps the service environment and LOD, which are stored as
 * shared parameters in the document. LoadEAODataFromRevit rebuilds this state from data saved in
 * the Revit file, and UnloadEAODataFromRevit deletes the groups on the service and clears the
 * state again. User commands create the site and the building on the service when they are needed,
 * before an elevator group is added at a picked point, because a new group requires a building id.
 * UpdateAll downloads group data with at most four downloads running at once and applies each
 * finished download to Revit while the Revit main window is disabled. Child groups report back
 * through events that this class subscribes to when it creates them, and it forwards most of those
 * events to its own listeners.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using MibeRio.EaoRevit;
using static MibeRio.EaoRevit.Common.Xml.Configuration;
using MibeRio.EaoRevit.EaoModel;
using MibeRio.LDBIM.Import;
using ExtensibleStorage = MibeRio.EaoRevit.ExtensibleStorage;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.Revit.Plugin.UI.Global;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using MibeRio.EaoRevit.Common.Xml;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    /// <summary>
    /// Only groups created through CreateElevatorViewModel are wired to this class's handlers, so
    /// every group in ElevatorGroups should come from there.
    /// </summary>
    public class VmRevitPluginDocument : VmRevitPluginBase
    {
        /// <summary>
        /// Upper bound on concurrent LoadLdBimFromEAO tasks in UpdateAll. Once four are pending, no
        /// new download starts until one of them completes.
        /// </summary>
        private const int _MaxElevatorDownloadCount = 4;

        private readonly AsyncContext m_TopAsyncContext;
        private readonly Autodesk.Revit.ApplicationServices.Application m_Application;
        private readonly EaoModel m_EaoModel;
        private readonly VmRevitPluginHome m_ParentHome;
        private readonly Document m_RevitDocument;
        private readonly UIApplication m_UIApplication;
        private VmRevitPluginLogin m_User;
        private VmRevitPluginElevatorGroup m_ActiveElevatorGroup;
        private VmRevitPluginBuilding m_Building;
        private Guid m_CreationGUID;
        private AsyncObservableCollection<VmRevitPluginElevatorGroup> m_ElevatorGroups;
        /// <summary>
        /// Environment read from the document. It carries meaning only while m_EnviromentSpecified
        /// is true; otherwise it holds the Production fallback.
        /// </summary>
        private ServiceEnvironment m_Enviroment;
        private bool m_EnviromentSpecified;
        private bool m_HasMove;
        private bool m_HasUpdate;
        private RevitPluginCommandBase m_NewElevatorCommand;
        private VmRevitPluginSite m_Site;
        private RevitPluginCommandBase m_UpdateAllCommand;
        private RevitPluginCommandBase m_UpdateAllLocationsCommand;
        private RevitPluginCommandBase m_UpdateCommand;
        private RevitPluginCommandBase m_SaveAndCloseCommand;

        /// <summary>
        /// Win32 EnableWindow, used to disable the Revit main window during bulk updates so the
        /// user cannot interact with it. Each caller re-enables the window in a finally block.
        /// </summary>
        [DllImport("user32", EntryPoint = "EnableWindow")]
        private static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        public readonly object _importLock = new object();
        /// <summary>
        /// Only stores the shared services and the document's CreationGUID, then starts with an
        /// empty group collection and Loaded set to false. Site, building and groups arrive later
        /// through LoadEAODataFromRevit.
        /// </summary>
        public VmRevitPluginDocument(Autodesk.Revit.ApplicationServices.Application Application, UIApplication UIApplication, EaoModel EaoModel, AsyncContext TopAsyncContext, Document RevitDocument, VmRevitPluginHome ParentHome, VmRevitPluginLogin User)
        {
            m_ParentHome = ParentHome;
            m_Application = Application;
            m_UIApplication = UIApplication;
            m_EaoModel = EaoModel;
            m_TopAsyncContext = TopAsyncContext;
            m_RevitDocument = RevitDocument;
            m_User = User;

            m_CreationGUID = RevitDocument.CreationGUID;
            ElevatorGroups = new AsyncObservableCollection<VmRevitPluginElevatorGroup>();
            Loaded = false;

            var bimFloors = new BIMFloors { UseBuildingStories = true };
            bimFloors.FillFrom((Autodesk.Revit.DB.Document)m_RevitDocument, null, null);
        }

        public event OnLoggerEventHandler OnCloseLogger;

        public event OnActionEventHandler OnCloseWindow;

        public event VmRevitPluginElevatorGroup.OnNewUpdateContextEventHandler OnNewUpdateContext;

        public event OnActionEventHandler OnRefreshUser;

        public event OnLoggerEventHandler OnShowLogger;

        public event OnUpdateFinishEventHandler OnUpdateFinish;

        public event OnUpdateTotalKnownEventHandler OnUpdateTotalKnown;

        public delegate void OnActionEventHandler(object sender);

        public delegate void OnLoggerEventHandler(object sender);

        public delegate void OnUpdateFinishEventHandler(object sender);

        public delegate void OnUpdateTotalKnownEventHandler(object sender, int total);

        /// <summary>
        /// Localized labels from TR.Get. They are combined in EnviromentDifferenzText.
        /// </summary>
        public static string EnviromentText => TR.Get("Enviroment:");

        public static string ProjectText => TR.Get("Project:");
        public VmRevitPluginElevatorGroup ActiveElevatorGroup { get { return m_ActiveElevatorGroup; } set { m_ActiveElevatorGroup = value; RaisePropertyChanged("ActiveElevatorGroup"); } }

        public VmRevitPluginBuilding Building { get { return m_Building; } set { m_Building = value; RaisePropertyChanged("Building"); } }

        /// <summary>
        /// True only when a building exists, its BuildingId is not blank, and it reports
        /// SuccessFromEAO. For example, a building that has an id but SuccessFromEAO false yields
        /// false.
        /// </summary>
        public bool BuildingCreated => (Building != null && !String.IsNullOrWhiteSpace(Building?.BuildingId)) ? Building.SuccessFromEAO : false;

        /// <summary>
        /// Aggregate over the groups. The getter is true when every group can execute, which
        /// includes an empty collection because All over nothing is true. The setter pushes the
        /// value into each group and then raises one change notification.
        /// </summary>
        public bool CanExecute
        {
            get
            {
                // Check if all ElevatorGroups have CanExecute set to true
                return ElevatorGroups.All(eg => eg.CanExecute);
            }
            set
            {
                // Loop through all ElevatorGroups and set their CanExecute property
                foreach (var elevatorGroup in ElevatorGroups)
                {
                    elevatorGroup.CanExecute = value;
                }

                // Raise the property changed event manually
                RaisePropertyChanged(nameof(CanExecute));
            }
        }

        /// <summary>
        /// True when no group is importing and at least one group has HasChanged. With no groups it
        /// is false, because Any over an empty collection is false.
        /// </summary>
        public bool CanUpdate
        {
            get
            {
                return ElevatorGroups.All(eg => eg.IsImporting == false) && ElevatorGroups.Any(eg => eg.HasChanged == true);
            }
        }

        public string ContractID { get; set; }

        public Guid CreationGUID { get { return m_CreationGUID; } set { m_CreationGUID = value; RaisePropertyChanged("CreationGUID"); } }

        public AsyncObservableCollection<VmRevitPluginElevatorGroup> ElevatorGroups { get { return m_ElevatorGroups; } set { m_ElevatorGroups = value; RaisePropertyChanged("ElevatorGroups"); } }

        /// <summary>
        /// The setter also raises the two derived properties, so any binding that compares the
        /// environments refreshes together with it.
        /// </summary>
        public ServiceEnvironment Enviroment
        {
            get { return m_Enviroment; }
            set
            {
                m_Enviroment = value;
                RaisePropertyChanged("Enviroment");
                RaisePropertyChanged("IsEnviormentDiffrent");
                RaisePropertyChanged("EnviromentDifferenzText");
            }
        }

        /// <summary>
        /// Starts at the global default. It is replaced by the stored value in LoadEAODataFromRevit
        /// or by LodChanged.
        /// </summary>
        public LODSettings DocumentLOD { get; private set; } = Global.Global.DefaultLOD;

        /// <summary>
        /// With untranslated labels this reads, for example, "Project: Staging | Enviroment:
        /// Production": the document value comes first, then the configured one.
        /// </summary>
        public string EnviromentDifferenzText => ProjectText + " " + Enviroment.ToString() + " | " + EnviromentText + " " + TheConfiguration.Environment.ToString();

        public bool EnviromentSpecified
        {
            get { return m_EnviromentSpecified; }
            set
            {
                m_EnviromentSpecified = value;
                RaisePropertyChanged("EnviromentSpecified");
                RaisePropertyChanged("IsEnviormentDiffrent");
                RaisePropertyChanged("EnviromentDifferenzText");
            }
        }

        public bool HasMove { get { return m_HasMove; } set { m_HasMove = value; RaisePropertyChanged("HasMove"); } }

        public bool HasUpdate { get { return m_HasUpdate; } set { m_HasUpdate = value; RaisePropertyChanged("HasUpdate"); RaisePropertyChanged("CanUpdate"); } }

        public bool IsEditMode { get; private set; }

        /// <summary>
        /// Only reports a difference when the document actually stored an environment. The
        /// Production fallback for an unset document never counts as different.
        /// </summary>
        public bool IsEnviormentDiffrent => (Enviroment != TheConfiguration.Environment && EnviromentSpecified);

        public bool IsExecuting
        {
            get; set;
        }

        public bool IsImporting => ElevatorGroups.Any(eg => eg.IsImporting == true);

        public bool Loaded { get; set; }

        /// <summary>
        /// The command objects are created lazily on first access and then reused, so every binding
        /// shares one instance.
        /// </summary>
        public RevitPluginCommandBase NewElevatorCommand
        {
            get
            {
                if (m_NewElevatorCommand == null)
                    m_NewElevatorCommand = new RevitPluginCommandBase(NewElevator);
                return m_NewElevatorCommand;
            }
        }

        public VmRevitPluginSite Site { get { return m_Site; } set { m_Site = value; RaisePropertyChanged("Site"); } }

        /// <summary>
        /// Same rule as BuildingCreated but for the site: it needs a non-blank SiteId and
        /// SuccessFromEAO, and is false when there is no site.
        /// </summary>
        public bool SiteCreated => (Site != null && !String.IsNullOrWhiteSpace(Site?.SiteId)) ? Site?.SuccessFromEAO ?? false : false;

        public RevitPluginCommandBase UpdateAllCommand
        {
            get
            {
                if (m_UpdateAllCommand == null)
                    m_UpdateAllCommand = new RevitPluginCommandBase(HandleUpdateAllClick);
                return m_UpdateAllCommand;
            }
        }

        public RevitPluginCommandBase UpdateAllLocationsCommand
        {
            get
            {
                if (m_UpdateAllLocationsCommand == null)
                    m_UpdateAllLocationsCommand = new RevitPluginCommandBase(UpdateAllLocations);
                return m_UpdateAllLocationsCommand;
            }
        }

        public RevitPluginCommandBase UpdateCommand
        {
            get
            {
                if (m_UpdateCommand == null)
                    m_UpdateCommand = new RevitPluginCommandBase(Update);
                return m_UpdateCommand;
            }
        }

        public RevitPluginCommandBase SaveAndCloseCommand
        {
            get
            {
                if (m_SaveAndCloseCommand == null)
                    m_SaveAndCloseCommand = new RevitPluginCommandBase(SaveAndClose);
                return m_SaveAndCloseCommand;
            }
        }

        /// <summary>
        /// Delegates to the active group only. Nothing happens when no group is active.
        /// </summary>
        private async void SaveAndClose()
        {
            if (ActiveElevatorGroup != null)
            {
                await ActiveElevatorGroup.SaveAndClose();
            }
        }

        /// <summary>
        /// Picks up elevator family instances that are in the document but not yet represented by a
        /// group. It first drops groups whose family element can no longer be looked up. Then, for
        /// each unmatched instance that has saved storage data, it creates a group on the first
        /// floor level and clears that element's "EaxInsertedFiles" entry. Finally it lets the home
        /// view model re-check whether more elevators may be created.
        /// </summary>
        public async Task CheckForNewMCS()
        {
            var eaoFamiliys = m_RevitDocument.GetOnlineElevatorElevatorFamilyInstances();
            CheckElevatorGroupsStillValid();
            foreach (FamilyInstance elev in eaoFamiliys.Where(ef => ElevatorGroups.Any(eg => eg.Family?.UniqueId == ef.UniqueId) == false))
            {
                // The context switch is repeated for every instance before the read, because each
                // previous await may resume elsewhere.
                await BimRevitContext.SwitchToAsync();
                // .Result blocks until the storage read for this element completes. A blank result
                // means the instance carries no plugin data and is skipped.
                string savedString = ExtensibleStorage.ReadFromExtensibleStorageAsync(m_TopAsyncContext, (Autodesk.Revit.DB.Element)elev).Result;

                if (!string.IsNullOrWhiteSpace(savedString))
                {
                    // Requires Building to be non-null with at least one floor level; otherwise
                    // indexing FloorLevels[0] throws.
                    CreateElevatorViewModel(elev, Building.FloorLevels[0]);

                    // Overwrites the "EaxInsertedFiles" entry, stored under the two schema GUIDs
                    // for this element, with an empty string.
                    await ExtensibleStorage.WriteToExtensibleStorageAsync(
                        m_TopAsyncContext,
                        elev,
                        "EaxInsertedFiles",
                        "EaxInsertedFiles",
                        new ExtensibleStorage.StorageGuids
                        {
                            m_v18 = new Guid("{37603F2E-26B5-4768-9FE9-33D29CC7460D}"),
                            m_v20 = new Guid("{09975F1D-98A3-4573-B8F0-B352EFB6051F}")
                        },
                        string.Empty);
                }
            }

            await m_ParentHome.CheckCanCreateNewElevator();
        }

        /// <summary>
        /// Order matters here. The environment and LOD are read first; the site must exist before
        /// the building (CreateBuildingViewModel does nothing without a site), and the building
        /// must exist before groups, since each group uses Building.FloorLevels[0]. Any exception
        /// ends loading silently, and Loaded then stays at its previous value because it is only
        /// set true at the very end.
        /// </summary>
        public async Task LoadEAODataFromRevit()
        {
            try
            {
                await BimRevitContext.SwitchToAsync();
                Enviroment = await LoadEnviromentFromRevit(m_TopAsyncContext);
                DocumentLOD = await LoadLODFromRevit(m_TopAsyncContext);
                // Publishes the document's LOD globally so that other view models use the same
                // level.
                Global.Global.Instance.SelectedLOD = DocumentLOD;

                var site = await VmRevitPluginSite.LoadFromRevit(m_TopAsyncContext, m_RevitDocument);
                CreateSiteViewModel(site);
                RaisePropertyChanged("Site");
                RaisePropertyChanged("SiteCreated");


                var build = await VmRevitPluginBuilding.LoadFromRevit(m_TopAsyncContext, m_RevitDocument);
                CreateBuildingViewModel(build);
                RaisePropertyChanged("Building");

                // The global flag mirrors BuildingCreated at load time. Building_OnSuccess
                // refreshes it later.
                Global.Global.Instance.HasValidBuilding = BuildingCreated;
                RaisePropertyChanged("BuildingCreated");

                var eaoFamiliys = m_RevitDocument.GetOnlineElevatorElevatorFamilyInstances();
                foreach (FamilyInstance elev in eaoFamiliys)
                {
                    await BimRevitContext.SwitchToAsync();
                    string savedString = ExtensibleStorage.ReadFromExtensibleStorageAsync(m_TopAsyncContext, (Autodesk.Revit.DB.Element)elev).Result;

                    if (!string.IsNullOrWhiteSpace(savedString))
                    {
                        // Like CheckForNewMCS, this requires a loaded building with at least one
                        // floor level.
                        CreateElevatorViewModel(elev, Building.FloorLevels[0]);
                    }
                }

                // Runs after all groups are added, so the home's limit check sees the complete
                // count.
                await m_ParentHome.CheckCanCreateNewElevator();
                OnRefreshUser?.Invoke(this);
                Loaded = true;
                RaisePropertyChanged("ElevatorGroups");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Enables at most Count groups, giving groups that already have an ElevatorGroupId
        /// priority over unsaved ones. Example with Count 2 and groups A(id), B(no id), C(id), D(no
        /// id): the first pass enables A and C (n becomes 2), and the second pass disables B and D.
        /// A Count of 0 disables every group.
        /// </summary>
        public void SetMaxElevator(int Count)
        {
            var n = 0;
            for (int i = 0; i < ElevatorGroups.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(ElevatorGroups[i].ElevatorGroupId))
                {
                    ElevatorGroups[i].IsEnabled = (n < Count);
                    n++;
                }
            }
            for (int i = 0; i < ElevatorGroups.Count; i++)
            {
                if (string.IsNullOrWhiteSpace(ElevatorGroups[i].ElevatorGroupId))
                {
                    ElevatorGroups[i].IsEnabled = (n < Count);
                    n++;
                }
            }
        }

        /// <summary>
        /// Groups are deleted on the service first and disposed afterwards. The finally block
        /// clears the lists and marks the document unloaded (so the next Home reads it again) even
        /// when a delete throws, and the exception still propagates.
        /// </summary>
        public async Task UnloadEAODataFromRevit()
        {
            try
            {
                // We need to close all open windows, because it will make troubles 
                // with data unloaded from Revit
                OnCloseWindow?.Invoke(this);

                // Deletes run one after another in list order. The first failure ends the try
                // block before any Dispose call.
                foreach (VmRevitPluginElevatorGroup eg in ElevatorGroups)
                {
                    await eg.DeleteFromEAO();
                }
                // Walks backwards so that RemoveAt does not shift the indices of groups still to
                // be processed.
                for (int i = ElevatorGroups.Count - 1; i >= 0; i--)
                {
                    ElevatorGroups[i].Dispose();
                    ElevatorGroups.RemoveAt(i);
                }
                Building = null;
                Site?.Dispose();
                Site = null;
                Global.Global.Instance.HasValidBuilding = false;
                Loaded = false;
            }
            finally
            {
                ElevatorGroups.Clear();
                Building = null;
                Site = null;
                Loaded = false;
            }
        }

        internal void CheckElevatorCount()
        {
            m_ParentHome.CheckCanCreateNewElevator();
        }

        /// <summary>
        /// Ensures a site view model exists and is created on the service. It then hands the site
        /// id to the building, and pushes a building update only when the building is already
        /// created and globally marked valid, so the service receives the parent site id.
        /// </summary>
        internal async Task CreateSiteInEAO()
        {
            if (Site == null)
            {
                CreateSiteViewModel(null);
            }
            if (string.IsNullOrWhiteSpace(Site?.SiteId))
            {
                // Only a site without an id is created; an existing site id is left untouched.
                await Site.CreateInEAO();
            }
            if (Building != null)
            {
                Building.ParentSiteId = Site.SiteId;
            }
            if (BuildingCreated && Global.Global.Instance.HasValidBuilding && Building != null)
            {
                await Building.UpdateInEAO(false);
            }
        }

        /// <summary>
        /// Called by a group after a service update; only the CanUpdate binding needs refreshing.
        /// </summary>
        internal void ElGrp_AfterEAOUpdate()
        {
            RaisePropertyChanged("CanUpdate");
        }

        /// <summary>
        /// Called when a group is created on the service. The site and building must then exist
        /// there as well, so missing ones are created.
        /// </summary>
        internal async Task ElGrp_OnEAOCreate()
        {
            RaisePropertyChanged("CanUpdate");
            await CheckSiteAndBuildingInEAO();
        }

        /// <summary>
        /// Sets the edit mode, creates the site on the service if it exists only locally, and
        /// creates or updates the building once the site is created. The result comes from the
        /// building's own click handler, or is false when there is no building.
        /// </summary>
        internal async Task<bool> HandleBuildingClick(bool Edit)
        {
            IsEditMode = Edit;
            // Wenn wir bisher noch nicht analysiert haben elösen wir es hier aus.
            if (!SiteCreated && Site != null)
            {
                await CreateSiteInEAO();
            }
            // Nachdem ein Gerüst geklickt wurde muss es angelegt werden wenn es noch nicht exisiert und das Site da ist
            if (SiteCreated)
            {
                await CreateBuilding();
            }
            return Building?.HandleBuildingClick(Edit) ?? false;
        }

        /// <summary>
        /// Does nothing at all, not even a user refresh, when no point is picked. Otherwise it
        /// makes sure the site and then the building exist on the service, updates an existing
        /// building, creates a new group at the point, and lets that group's click handler confirm
        /// it.
        /// </summary>
        internal async Task HandleElevatorClick(bool Edit)
        {
            IsEditMode = Edit;
            XYZ m_TmpPoint = await RevitPickPoint();
            bool success = true;
            bool bldNew = false;
            if (m_TmpPoint != null)
            {
                // Wenn wir bisher noch nicht analysiert haben elösen wir es hier aus.
                // Nachdem ein Gerüst geklickt wurde muss es angelegt werden.
                if (!SiteCreated)
                {
                    if (Site == null || !Site.SuccessFromEAO)
                    {
                        // A site missing or not confirmed by the service goes through the full
                        // site click flow, whose result decides whether to continue.
                        success = await HandleSiteClick(false);
                    }
                    else
                    {
                        await CreateSiteInEAO();
                    }
                }
                if (!BuildingCreated & success)
                {
                    if (Building == null || !Building.SuccessFromEAO)
                    {
                        // bldNew skips the later UpdateInEAO(true), because the building was just
                        // handled by its click flow.
                        success = await HandleBuildingClick(false);
                        bldNew = true;
                    }
                    else
                    {
                        await CreateBuildingInEAO();
                    }
                }
                if (success)
                {
                    if (!bldNew)
                    {
                        await Building.UpdateInEAO(true);
                    }
                    await CreateElevator(m_TmpPoint);
                    // A null active group (no building id) counts as success. Otherwise the
                    // group's own handler decides, and a false result disposes and removes the new
                    // group.
                    var result = ActiveElevatorGroup == null || await ActiveElevatorGroup.HandleElevatorClick();
                    if (!result)
                    {
                        ActiveElevatorGroup.Dispose();
                        ElevatorGroups.Remove(ActiveElevatorGroup);
                        ActiveElevatorGroup = null;
                    }
                }
                OnRefreshUser?.Invoke(this);
            }
            
        }

        /// <summary>
        /// Creates the site on the service first, then returns the site's click result, or false
        /// when no site exists.
        /// </summary>
        internal async Task<bool> HandleSiteClick(bool Edit)
        {
            await CreateSiteInEAO();

            return Site?.HandleSiteClick(Edit) ?? false;
        }

        /// <summary>
        /// IsExecuting ignores further clicks while a run is in progress and is reset in finally
        /// even when UpdateAll throws. UpdateAllLocations shares the flag, so the two bulk commands
        /// exclude each other.
        /// </summary>
        internal async void HandleUpdateAllClick()
        {
            if (this.IsExecuting == false)
            {
                this.IsExecuting = true;
                try
                {
                    await UpdateAll();
                }
                finally
                {
                    this.IsExecuting = false;
                }
            }
        }

        /// <summary>
        /// Stores the new LOD in the document and marks every group as changed. A LOD change
        /// affects how every group is built, so all groups become candidates for the next update.
        /// </summary>
        internal async Task LodChanged(LODSettings lod)
        {
            DocumentLOD = lod;
            var result = await this.SaveLODToRevit(lod);
            // When Document level LOD has been set all existing Elevators may not be built correctly
            foreach (VmRevitPluginElevatorGroup eg in ElevatorGroups)
            {
                eg.HasChanged = true;
            }
        }

        /// <summary>
        /// Shows a prompt, then runs point selection on the Revit context. Cancellation or any
        /// other exception is shown in a dialog and yields null, which HandleElevatorClick treats
        /// as no point picked.
        /// </summary>
        internal async Task<XYZ> RevitPickPoint()
        {
            try
            {
                TaskDialog.Show("Pick Point", "Please pick a point.", TaskDialogCommonButtons.Ok);

                var manager = new SelectionManager(m_UIApplication?.ActiveUIDocument)
                {
                    SelectionType = SelectionType.Point
                };
                await BimRevitContext.SwitchToAsync();
                manager.SelectObjectsCore();
                
                return manager.SelectedPoint;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException exc)
            {
                TaskDialog.Show("Exception Pick Point", exc?.Message);
            }
            catch (Exception exc)
            {
                TaskDialog.Show("Exception Pick Point", exc?.Message);
            }
            return null;
        }

        /// <summary>
        /// Runs after the building succeeded on the service: it refreshes the global flag, persists
        /// the building data into the Revit file, and then notifies the bindings.
        /// </summary>
        private async void Building_OnSuccess(object sender, EAOUIConsolEvent e)
        {
            Global.Global.Instance.HasValidBuilding = BuildingCreated;

            await Building.SaveToRevit();

            RaisePropertyChanged("BuildingCreated");
            RaisePropertyChanged("Building");
            RaisePropertyChanged("BuildingTitle");
            RaisePropertyChanged("BuildingId");

        }
        private void Building_OnUpdate(object sender)
        {
        }

        /// <summary>
        /// Invalid groups are collected first and removed after the loop, because removing from
        /// ElevatorGroups while enumerating it would break the enumeration. Only an exception from
        /// the lookup marks a group, including one raised by a null Family.
        /// </summary>
        private void CheckElevatorGroupsStillValid()
        {
            List<VmRevitPluginElevatorGroup> RemoveNow = new List<VmRevitPluginElevatorGroup>();
            foreach (VmRevitPluginElevatorGroup eg in ElevatorGroups)
            {
                try
                {
                    m_RevitDocument.GetElement(eg.Family.UniqueId);
                }
                catch (Exception)
                {
                    RemoveNow.Add(eg);
                }
            }
            foreach (VmRevitPluginElevatorGroup eg in RemoveNow)
            {
                eg.Dispose();
                ElevatorGroups.Remove(eg);
            }
        }

        /// <summary>
        /// Creates only what is missing: the site when it exists only locally, and the building
        /// only once the site is created and a building view model exists.
        /// </summary>
        private async Task CheckSiteAndBuildingInEAO()
        {
            if (!SiteCreated && Site != null)
            {
                await CreateSiteInEAO();
            }
            if (!BuildingCreated && SiteCreated && Building != null)
            {
                await CreateBuildingInEAO();
            }
        }

        /// <summary>
        /// Creates or updates the building on the service, then sets its UI address according to
        /// whether the creation succeeded.
        /// </summary>
        private async Task CreateBuilding()
        {
            await CreateBuildingInEAO();
            Building.SetEAOUIURI(BuildingCreated);
        }

        /// <summary>
        /// Builds a view model when none exists, then creates the building on the service when it
        /// has no id, or otherwise updates it.
        /// </summary>
        private async Task CreateBuildingInEAO()
        {
            if (Building == null)
            {
                CreateBuildingViewModel(null);
            }
            if (Building != null)
            {
                if (string.IsNullOrWhiteSpace(Building.BuildingId))
                {
                    await Building.CreateInEAO();
                }
                else
                {
                    await Building.UpdateInEAO(false);
                }
            }
            // Every group receives the current building id as its parent, so groups made before
            // the building existed learn it here.
            foreach (VmRevitPluginElevatorGroup eg in ElevatorGroups)
            {
                eg.ParentSiteBuilding = Building.BuildingId;
            }
        }

        /// <summary>
        /// Does nothing without a site, which leaves Building unchanged. A null model yields a new
        /// building; a model yields one filled from stored data.
        /// </summary>
        private void CreateBuildingViewModel(MivoLia.EASiteBuildingModel? model)
        {
            if (Site != null)
            {
                if (model == null)
                {
                    Building = new VmRevitPluginBuilding(Site.SiteId, m_Application, m_UIApplication, m_EaoModel, m_TopAsyncContext, ContractID, m_RevitDocument, m_User);
                }
                else
                {
                    Building = new VmRevitPluginBuilding(Site.SiteId, model, m_Application, m_UIApplication, m_EaoModel, m_TopAsyncContext, ContractID, m_RevitDocument, m_User);
                }

                Building.OnSuccess += Building_OnSuccess;
                Building.OnUpdate += Building_OnUpdate;
            }
        }

        /// <summary>
        /// Requires a point and a building with an id; without a building id the active group is
        /// cleared and nothing is created. The new group is created on the service, receives the
        /// target point, and the environment is saved only if the document has none, then read back
        /// so that Enviroment and EnviromentSpecified match the stored value.
        /// </summary>
        private async Task CreateElevator(XYZ point)
        {
            if (point != null)
            {
                if (Building != null && !String.IsNullOrWhiteSpace(Building?.BuildingId))
                {
                    VmRevitPluginElevatorGroup elGrp = CreateElevatorViewModel(null, Building.FloorLevels[0]);
                    ActiveElevatorGroup = elGrp;
                }
                else
                {
                    ActiveElevatorGroup = null;
                    return;
                }

                // Reached only with the group just created above.
                if (string.IsNullOrWhiteSpace(ActiveElevatorGroup?.ElevatorGroupId))
                {
                    await ActiveElevatorGroup.CreateInEAO();
                }

                ActiveElevatorGroup.TargetPoint = point;
                await SaveEnviromentToRevit(TheConfiguration.Environment);
                Enviroment = await LoadEnviromentFromRevit(m_TopAsyncContext);
            }
        }

        /// <summary>
        /// A null family creates a new group; a family binds the group to an existing instance in
        /// the document. Either way all nine group events are wired before the group is added to
        /// ElevatorGroups.
        /// </summary>
        private VmRevitPluginElevatorGroup CreateElevatorViewModel(FamilyInstance family, BIMFloor Floor)
        {
            VmRevitPluginElevatorGroup ret;
            // Groups made before a building exists get an empty building id. CreateBuildingInEAO
            // later assigns the real id as ParentSiteBuilding.
            string buildingId = Building?.BuildingId ?? string.Empty;
            if (family == null)
            {
                ret = new VmRevitPluginElevatorGroup(buildingId,
                    m_Application, m_UIApplication, m_EaoModel, m_TopAsyncContext,
                    ContractID, Floor, m_RevitDocument, this, m_User);
            }
            else
            {
                ret = new VmRevitPluginElevatorGroup(buildingId,
                    family, m_Application, m_UIApplication, m_EaoModel, m_TopAsyncContext,
                    ContractID, Floor, m_RevitDocument, this, m_User);
            }
            ret.OnUpdate += ElGrp_OnUpdate;
            ret.OnDelete += ElGrp_OnDelete;
            ret.OnBeforeShow += ElGrp_OnBeforeShow;
            ret.OnMove += ElGrp_OnMove;
            ret.OnWantsUpdate += ElGrp_OnWantsUpdate;
            ret.OnShowLogger += ElGrp_OnShowLogger;
            ret.OnCloseLogger += ElGrp_OnCloseLogger;
            ret.OnNewUpdateContext += ElGrp_OnNewUpdateContext;
            ret.OnGotInvalid += ElGrp_OnGotInvalid;
            ElevatorGroups.Add(ret);
            return ret;

        }

        /// <summary>
        /// Mirrors CreateBuildingViewModel for the site, except that it always replaces Site and
        /// subscribes only to OnSuccess.
        /// </summary>
        private void CreateSiteViewModel(MivoLia.EASiteModel model)
        {
            if (model == null)
            {
                Site = new VmRevitPluginSite(m_Application, m_UIApplication, m_EaoModel, m_TopAsyncContext, ContractID, m_RevitDocument, m_User);
            }
            else
            {
                Site = new VmRevitPluginSite(model, m_Application, m_UIApplication, m_EaoModel, m_TopAsyncContext, ContractID, m_RevitDocument, m_User);
            }
            Site.OnSuccess += OnSiteSuccess;
        }

        /// <summary>
        /// Before a group's window is shown, the building is updated on the service and the sender
        /// becomes the active group. Nothing happens when there is no building.
        /// </summary>
        private async void ElGrp_OnBeforeShow(object sender)
        {
            if (Building != null)
            {
                await Building.UpdateInEAO(false);
                if (sender is VmRevitPluginElevatorGroup s)
                {
                    ActiveElevatorGroup = s;
                }
            }
        }

        private void ElGrp_OnCloseLogger(object sender)
        {
            OnCloseLogger?.Invoke(sender);
        }

        /// <summary>
        /// When the last group is deleted, the stored environment is cleared, so the next new
        /// elevator can record the environment that is current at that time.
        /// </summary>
        private async void ElGrp_OnDelete(object sender)
        {
            if (sender is VmRevitPluginElevatorGroup group)
            {
                group.Dispose();
                ElevatorGroups.Remove(group);
                if (ElevatorGroups.Count == 0)
                {
                    await FreeUpEnviromentStatus();
                }

                OnRefreshUser?.Invoke(this);
            }
        }

        /// <summary>
        /// Unlike OnDelete, this removes the group without resetting the environment or refreshing
        /// the user.
        /// </summary>
        private void ElGrp_OnGotInvalid(object sender)
        {
            if (sender is VmRevitPluginElevatorGroup group)
            {
                group.Dispose();
                ElevatorGroups.Remove(group);
            }
        }

        /// <summary>
        /// Recomputed over all groups, so HasMove stays true while any group is still marked as
        /// moved.
        /// </summary>
        private void ElGrp_OnMove(object sender)
        {
            HasMove = ElevatorGroups.Any(eg => eg.HasMoved);
        }

        private void ElGrp_OnNewUpdateContext(object sender, AsyncContext context)
        {
            OnNewUpdateContext?.Invoke(sender, context);
        }

        private void ElGrp_OnShowLogger(object sender)
        {
            OnShowLogger?.Invoke(sender);
        }

        /// <summary>
        /// The event's flag is not used. The value is recomputed over all groups so that one group
        /// clearing its change does not hide another group's change.
        /// </summary>
        private void ElGrp_OnUpdate(object sender, bool HasUpdate)
        {
            this.HasUpdate = ElevatorGroups.Any(eg => eg.HasChanged);
        }

        private void ElGrp_OnWantsUpdate(object sender)
        {
            OnRefreshUser?.Invoke(this);
        }

        /// <summary>
        /// Writes an empty string, which makes SaveEnviromentToRevit store a value again, and
        /// LoadEnviromentFromRevit report unspecified.
        /// </summary>
        private async Task FreeUpEnviromentStatus()
        {
            await ExtensibleStorage.SaveInstance2SharedParameter<string>(m_TopAsyncContext, m_RevitDocument, "EAODocumentsSettingsEnviroment", string.Empty);
            EnviromentSpecified = false;
        }

        /// <summary>
        /// Maps "Development" and "Staging" to their enum values and any other non-blank text to
        /// Production, with EnviromentSpecified set true. A blank value, a missing value or an
        /// exception yields Production with EnviromentSpecified false.
        /// </summary>
        private async Task<ServiceEnvironment> LoadEnviromentFromRevit(AsyncContext TopAsyncContext)
        {
            try
            {
                var ret = await ExtensibleStorage.ReadInstanceFromSharedParameter<string>(TopAsyncContext, m_RevitDocument, "EAODocumentsSettingsEnviroment");
                if ((ret != null) && !String.IsNullOrWhiteSpace(ret))
                {
                    EnviromentSpecified = true;
                    return ret switch
                    {
                        "Development" => ServiceEnvironment.Development,
                        "Staging" => ServiceEnvironment.Staging,
                        _ => ServiceEnvironment.Production,
                    };
                }
                EnviromentSpecified = false;
                return ServiceEnvironment.Production;
            }
            catch (Exception)
            {
                EnviromentSpecified = false;
                return ServiceEnvironment.Production;
            }
        }

        /// <summary>
        /// Maps "LOD100", "LOD200" and "LOD300". A null value, any other text including an empty
        /// string, and any exception all fall back to LOD200.
        /// </summary>
        private async Task<LODSettings> LoadLODFromRevit(AsyncContext TopAsyncContext)
        {
            try
            {
                var ret = await ExtensibleStorage.ReadInstanceFromSharedParameter<string>(TopAsyncContext, m_RevitDocument, "EAODocumentsSettingsLOD");
                if (ret != null)
                {
                    return ret switch
                    {
                        "LOD100" => LODSettings.LOD100,
                        "LOD200" => LODSettings.LOD200,
                        "LOD300" => LODSettings.LOD300,
                        _ => LODSettings.LOD200
                    };
                }
                else
                {
                    return LODSettings.LOD200;
                }
            }
            catch (Exception)
            {
                return LODSettings.LOD200;
            }
        }

        /// <summary>
        /// Command callback for adding an elevator; it runs the click flow without edit mode.
        /// </summary>
        private async void NewElevator()
        {
            await HandleElevatorClick(false);
        }

        /// <summary>
        /// Raising the change notifications after the save means the bindings see the persisted
        /// site data.
        /// </summary>
        private async void OnSiteSuccess(object sender, EAOUIConsolEvent e)
        {
            if (Site != null)
            {
                // Site wurde gerade erzeugt also müssen wir noch die EAO daten in der Revit-Datei ablegen.
                // WICHTIG: dies muss im MainThread sein
                await BimRevitContext.SwitchToAsync();
                await Site.SaveToRevit();

                RaisePropertyChanged("SiteCreated");
                RaisePropertyChanged("Site");
                RaisePropertyChanged("SiteTitle");
                RaisePropertyChanged("SiteId");
            }
        }

        /// <summary>
        /// Writes only when the document holds no environment yet; an existing value is kept and
        /// counts as success, and an exception returns false. Example: with "Staging" stored and
        /// Production configured, the value stays Staging, and the reload in CreateElevator then
        /// makes IsEnviormentDiffrent true.
        /// </summary>
        private async Task<bool> SaveEnviromentToRevit(ServiceEnvironment env)
        {
            try
            {
                var ret = await ExtensibleStorage.ReadInstanceFromSharedParameter<string>(m_TopAsyncContext, m_RevitDocument, "EAODocumentsSettingsEnviroment");
                if (string.IsNullOrWhiteSpace(ret))
                {
                    return await ExtensibleStorage.SaveInstance2SharedParameter<string>(m_TopAsyncContext, m_RevitDocument, "EAODocumentsSettingsEnviroment", env.ToString());
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stores the enum name, for example "LOD300", which LoadLODFromRevit maps back to the same
        /// value. Any exception returns false.
        /// </summary>
        private async Task<bool> SaveLODToRevit(LODSettings LOD)
        {
            try
            {
                return await ExtensibleStorage.SaveInstance2SharedParameter<string>(m_TopAsyncContext, m_RevitDocument, "EAODocumentsSettingsLOD", LOD.ToString());
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Updates only the active group; nothing happens when none is active.
        /// </summary>
        private async void Update()
        {
            if (ActiveElevatorGroup != null)
            {
                await ActiveElevatorGroup.Update();
            }
        }

        /// <summary>
        /// Returns without doing anything while any group is importing. Otherwise it locks the UI,
        /// refreshes groups, site and building, and then downloads group data in a rolling window
        /// of at most four tasks. Each finished download is applied to Revit before the window is
        /// topped up again, and the UI is unlocked in finally.
        /// </summary>
        private async Task UpdateAll()
        {
            if (IsImporting)
            {
                return;
            }
            if (ElevatorGroups != null)
            {
                if (ElevatorGroups.Any(eg => eg.IsImporting))
                {
                    return;
                }
                // The new context is handed to listeners before use, so the logger shows this
                // run's messages.
                AsyncContext updateContext = new AsyncContext(null);
                OnNewUpdateContext?.Invoke(this, updateContext);
                updateContext.TabIndent = 1;
                IntPtr windowHandle = m_UIApplication.MainWindowHandle; // Get window handle
                // The handle is read first, then the code switches to the Revit context before
                // disabling the window.
                await BimRevitContext.SwitchToAsync();
                EnableWindow(windowHandle, false);
                OnShowLogger?.Invoke(this);
                OnCloseWindow?.Invoke(this);
                RaisePropertyChanged("CanUpdate");
                foreach (VmRevitPluginElevatorGroup eg in ElevatorGroups)
                {
                    eg.CanExecute = false;
                }
                updateContext.LogInformation("Starting...");
                try
                {
                    await CheckForNewMCS();
                    await CheckSiteAndBuildingInEAO();
                    if (Building != null)
                    {
                        await Building.UpdateInEAO(false);
                    }

                    // Snapshot of the groups to process, taken after CheckForNewMCS has added any
                    // new ones.
                    List<VmRevitPluginElevatorGroup> toDo = ElevatorGroups.ToList();
                    OnUpdateTotalKnown?.Invoke(this, toDo.Count);
                    List<VmRevitPluginElevatorGroup> inProgress = new List<VmRevitPluginElevatorGroup>();
                    List<Task<Tuple<VmRevitPluginElevatorGroup, Stream>>> tasks = new List<Task<Tuple<VmRevitPluginElevatorGroup, Stream>>>();

                    do
                    {
                        updateContext.ThrowIfCancellationRequested();
                        // Warten auf den ersten Download; verarbeiten
                        if (tasks.Count > 0)
                        {
                            // There are already tasks currently in progress, we check if some of these task have been finish.
                            await Task.WhenAny(tasks); // Warten auf das Ende eines Downloads.
                            updateContext.ThrowIfCancellationRequested();
                            // Es wurde ein Download beendet.
                            Task<Tuple<VmRevitPluginElevatorGroup, Stream>> finish = tasks.First(t => t.IsCompleted == true);
                            // A null stream means that group was not updated. It still counts as
                            // finished, so progress listeners get one OnUpdateFinish per group
                            // either way.
                            if (finish.Result.Item2 != null)
                            {
                                // Update in Revit.
                                await finish.Result.Item1.Update(updateContext, finish.Result.Item2);
                                OnUpdateFinish?.Invoke(this);
                                // The stream is disposed only after the Revit update has used it.
                                await finish.Result.Item2.DisposeAsync();
                            }
                            else
                            {
                                // Update was not done because of any reason, e.g. Revit Element is deleted.
                                OnUpdateFinish?.Invoke(this);
                            }

                            tasks.Remove(finish);
                            toDo.Remove(finish.Result.Item1);
                            inProgress.Remove(finish.Result.Item1);
                            // The waiting message is logged only when no other finished task is
                            // ready to be processed next.
                            if (!tasks.Any(t => t.IsCompleted == true))
                            {
                                if (toDo.Count > 0)
                                {
                                    IEnumerable<string> names = toDo.Select(n => n.ElevatorGroupTitle);
                                    if (names.Any())
                                    {
                                        updateContext.LogInformation(String.Format("Waiting for download of '{0}'", String.Join(", ", names)));
                                    }
                                }
                            }
                        }
                        // In-progress groups are matched by ElevatorGroupId. Two groups sharing an
                        // id, such as two blank ids, count as one, so the second starts only after
                        // the first is removed.
                        List<VmRevitPluginElevatorGroup> open = toDo.Where(e => !inProgress.Any(p => p.ElevatorGroupId == e.ElevatorGroupId)).ToList();
                        foreach (VmRevitPluginElevatorGroup elev in open)
                        {
                            if (tasks.Count >= _MaxElevatorDownloadCount)
                            {
                                break;
                            }
                            // No Task is completed, we have to decide if we should start one more Task to keep 
                            // the maximum of tasks active. - IMPORTANT Thread-Save
                            Task<Tuple<VmRevitPluginElevatorGroup, Stream>> tup = elev.LoadLdBimFromEAO(updateContext);
                            tasks.Add(tup);
                            inProgress.Add(elev);
                            updateContext.ThrowIfCancellationRequested();
                        }
                    } while (toDo.Count > 0);
                }
                catch (System.OperationCanceledException)
                {
                }
                finally
                {
                    foreach (VmRevitPluginElevatorGroup eg in ElevatorGroups)
                    {
                        eg.CanExecute = true;
                    }
                    RaisePropertyChanged("CanUpdate");
                    // All Tasks has been finished, unlock the GUI, for UserInteractions.
                    EnableWindow(windowHandle, true);
                    OnCloseLogger?.Invoke(this);
                }
                // Also logged after a cancelled run, since that case is caught above.
                m_TopAsyncContext.LogInformation("Update all finished.");
            }
        }

        /// <summary>
        /// Same locking pattern as UpdateAll, but groups are processed one after another with no
        /// download window. The IsImporting early return still resets IsExecuting through the outer
        /// finally block.
        /// </summary>
        private async void UpdateAllLocations()
        {
            if (this.IsExecuting == false)
            {
                this.IsExecuting = true;
                try
                {
                    if (IsImporting)
                    {
                        return;
                    }
                    if (ElevatorGroups != null)
                    {
                        await CheckForNewMCS();
                        IntPtr windowHandle = m_UIApplication.MainWindowHandle; // Get window handle
                        try
                        {
                            EnableWindow(windowHandle, false);

                            OnShowLogger?.Invoke(this);
                            OnCloseWindow?.Invoke(this);
                            RaisePropertyChanged("CanUpdate");
                            foreach (VmRevitPluginElevatorGroup eg in ElevatorGroups)
                            {
                                eg.CanExecute = false;
                            }

                            if (Building != null)
                            {
                                await Building.UpdateInEAO(false);
                            }
                            // The context is created after the building update, so only the
                            // per-group location updates are logged into it.
                            AsyncContext updateContext = new AsyncContext(null);
                            OnNewUpdateContext?.Invoke(this, updateContext);
                            updateContext.TabIndent = 1;
                            // Now it starts running.
                            foreach (VmRevitPluginElevatorGroup elev in ElevatorGroups)
                            {
                                await elev.UpdateLDBimLocation(true, updateContext);
                                OnUpdateFinish?.Invoke(this);
                            }
                        }
                        finally
                        {
                            // All Tasks has been finished, unlock the GUI, for UserInteractions.
                            EnableWindow(windowHandle, true);

                            OnCloseLogger?.Invoke(this);
                            foreach (VmRevitPluginElevatorGroup eg in ElevatorGroups)
                            {
                                eg.CanExecute = true;
                            }
                            RaisePropertyChanged("CanUpdate");
                        }
                        m_TopAsyncContext.LogInformation("Update all locations finished.");
                    }
                }
                finally
                {
                    this.IsExecuting = false;
                }
            }
        }


        /// <summary>
        /// Reads the unit used to format lengths in the document. For example, millimeters give
        /// true, and feet and inches give false.
        /// </summary>
        public static bool IsProjectMetric(Autodesk.Revit.DB.Document doc)
        {
            Autodesk.Revit.DB.Units localDocUnits = doc.GetUnits();
            FormatOptions fOps = localDocUnits.GetFormatOptions(SpecTypeId.Length);
            ForgeTypeId unitId = fOps.GetUnitTypeId();
            return IsMetricLengthUnit(unitId);
        }

        /// <summary>
        /// Exactly four units count as metric; any other length unit returns false.
        /// </summary>
        private static bool IsMetricLengthUnit(ForgeTypeId unitId) =>
            unitId == UnitTypeId.Millimeters ||
            unitId == UnitTypeId.Centimeters ||
            unitId == UnitTypeId.Meters ||
            unitId == UnitTypeId.MetersCentimeters;

        /// <summary>
        /// elementId must resolve to an element of this document. Any previous selection is
        /// cleared, then the one group whose saved insert lists a family with that UniqueId is
        /// selected. SingleOrDefault throws if two groups list it.
        /// </summary>
        internal void FindSelection(Autodesk.Revit.DB.ElementId elementId)
        {
            string uid = m_RevitDocument.GetElement(elementId).UniqueId;
            if (!string.IsNullOrWhiteSpace(uid))
            {
                RemoveSelection();
                var eg = ElevatorGroups.SingleOrDefault(eg => eg.SavedLdBimInsert?.Familys.Any(f => f.Id == uid) == true);
                if (eg != null)
                {
                    eg.Selected = true;
                }
            }
        }

        /// <summary>
        /// Clears the Selected flag on every selected group; FindSelection calls this before
        /// marking a new one.
        /// </summary>
        internal void RemoveSelection()
        {
            foreach (var eg in ElevatorGroups.Where(eg => eg.Selected == true))
            {
                eg.Selected = false;
            }
        }
    }
}
