using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using MibeRio.EaoRevit;
using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MibeRio.EaoRevit.EaoModel;
using MibeRio.LDBIM.Import;
using ExtensibleStorage = MibeRio.EaoRevit.ExtensibleStorage;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.Common.XML;
using MibeRio.Revit.Plugin.UI.Global;
using MibeRio.Revit.Plugin.UI.Helpers;
using MibeRio.Revit.Plugin.UI.ViewModels;
using MibeRio.Revit.Plugin.UI.Views;
using Newtonsoft.Json;

#if REVIT2021
using MibeRio.EAO_LDBIM.Import.Common.Geometry;
using MibeRio.EAO_LDBIM.Import;
#elif REVIT2022
using MibeRio.EAO_LDBIM.Import.Common.Geometry;
using MibeRio.EAO_LDBIM.Import;
#elif REVIT2023
using MibeRio.EAO_LDBIM.Import.Common.Geometry;
using MibeRio.EAO_LDBIM.Import;
#elif REVIT2024
using MibeRio.EAO_LDBIM.Import.Common.Geometry;
using MibeRio.EAO_LDBIM.Import;
#elif REVIT2025
#else
#endif

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    public class VmRevitPluginHome : VmRevitPluginBase, IDisposable
    {
        private readonly Dictionary<UIMask, RevitPluginWindowSize> m_DefaultWindowSizes = new()
        {
            { UIMask.EditSite, new RevitPluginWindowSize(695, 785, double.NaN, double.NaN, 695, 785) },
            { UIMask.EditBuilding, new RevitPluginWindowSize(695, 785, double.NaN, double.NaN, 695, 785) },
            { UIMask.EditEvelator, new RevitPluginWindowSize(940, 785, double.NaN, double.NaN, 940, 785) }
        };

        private readonly EaoRevit.EaoModel.EaoModel m_EaoModel;
        private readonly AsyncContext m_TopAsyncContext;
        private readonly Dictionary<UIMask, RevitPluginWindowSize> m_WindowSizes = new()
        {
            { UIMask.EditSite, new RevitPluginWindowSize(695, 785, double.NaN, double.NaN, 695, 785) },
            { UIMask.EditBuilding, new RevitPluginWindowSize(695, 785, double.NaN, double.NaN, 695, 785) },
            { UIMask.EditEvelator, new RevitPluginWindowSize(940, 785, double.NaN, double.NaN, 940, 785) }
        };
        private bool disposedValue;
        private VmRevitPluginDocument m_ActiveDocument;
        private UIMask m_ActiveMask;
        private Application m_Application;
        private RevitPluginCommandBase? m_CancelCommand;
        private bool m_CanCreateNewElevator;
        private AsyncContext? m_CurrentUpdateContext = null;
        private Dictionary<Guid, VmRevitPluginDocument> m_Documents;
        private bool m_HasMove = false;
        private bool m_HasUpdate = false;
        private RevitPluginCommandBase? m_HomeCommand;
        private VwRevitPluginLoggerWindow? m_Logger;
        private bool m_LoggerAutoClose = false;
        private double m_LoggerPosX = double.NaN;
        private double m_LoggerPosY = double.NaN;
        private WindowState m_LoggerState = WindowState.Normal;
        private int m_LoggerWindowHeight = 450;
        private int m_LoggerWindowWidth = 800;
        private RevitPluginCommandBase? m_NewElevatorCommand;
        private bool m_ProjectCreating = false;
        private bool m_ProjectOpening = false;
        private string m_ProjectPathName = string.Empty;
        private RevitPluginCommandBase? m_ResetWindowPositionCommand;
        private UIApplication m_UIApplication;
        private RevitPluginCommandBase? m_UpdateAllCommand;
        private RevitPluginCommandBase? m_UpdateCommand;
        private VmRevitPluginLogin m_User;
        private VmRevitPluginLog m_VmLog;
        private VwRevitPluginWindow? m_Window = null;

        static VmRevitPluginHome()
        {
            // Get the currently executed assembly.
            Assembly? assembly = Assembly.GetExecutingAssembly();

            // Once you have the Assembly, you need to inspect 
            // the corresponding file version.
            FileVersionInfo _FileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);

            PluginVersion = _FileVersionInfo.FileVersion!;
        }
        public VmRevitPluginHome(VmRevitPluginLog Log, VmRevitPluginLogin User, Application Application, UIApplication UIApplication, EaoModel EaoModel, AsyncContext TopAsyncContext)
            : this()
        {
            ArgumentNullException.ThrowIfNull(User, nameof(User));

            m_Application = Application;
            m_UIApplication = UIApplication;
            m_EaoModel = EaoModel;
            m_TopAsyncContext = TopAsyncContext;

            m_User = User;

            m_VmLog = Log;
            m_VmLog.OnCanceled += VmLog_OnCanceled;

            ActiveMask = UIMask.Home;

            // --- DOCUMENT Changed Events -----------------------
            m_Application.DocumentOpening += Application_DocumentOpening;
            m_Application.DocumentOpened += Application_DocumentOpened;
            m_Application.DocumentCreated += Application_DocumentCreated;
            m_Application.DocumentCreating += Application_DocumentCreating;
            m_Application.DocumentClosing += Application_DocumentClosing;
            // --- ACTIVE VIEW Changed Events --------------------
            m_UIApplication.ViewActivated += UIApplication_ViewActivated;

            m_UIApplication.SelectionChanged += UIApplication_SelectionChanged;

            LoggerLoaded = false;
            Loaded = false;
            m_ProjectOpening = false;
            m_ProjectPathName = string.Empty;
        }

        private void UIApplication_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            var selection = e.GetSelectedElements();

            if (selection.Count == 1)
            {
                ActiveDocument?.FindSelection(selection.First());
            }

            if (selection.Count == 0)
            {
                ActiveDocument?.RemoveSelection();
            }
        }

        public bool LogGotCancled { get; private set; } = false;
        private VmRevitPluginHome()
        {
            m_Documents = [];
            LoggerDefaultHeight = 450;
            LoggerDefaultWidth = 800;
        }

        ~VmRevitPluginHome()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: false);
        }

        public static string CancelText => TR.Get("Cancel");
        public static string CloseText => TR.Get("Close");
        public static string ElevatorGroupsText => TR.Get("Elevator Group");
        public static string EnviromentDevInfoText => TR.Get("Attention you are in the developer environment! All your data won't be stored permanently!");
        public static string EnviromentErrorText => TR.Get("Selected Enviroment and Project Enviorment are different");
        public static string EnviromentStagingInfoText => TR.Get("Attention you are in the staging environment! All your data won't be stored permanently!");
        public static string HomeText => TR.Get("Home");
        public static string LoggerAutoCloseText => TR.Get("Automatically close this dialog on Complete");
        public static string LoggerTitleText => string.Format(TR.Get("MibeRio(R) Elevatorarchitect for Autodesk Revit Update") + " ({0})", PluginVersion);
        public static string NewElevatorGroupText => TR.Get("New Elevator Group");
        public static string NoMoreSpaceText => TR.Get("You have no more storage space available for further elevator projects.");
        public static string NoMoreSpaceTitle => TR.Get("No more storage space");
        public static string PluginVersion { get; }

        public static string ResetWindowPositionText => TR.Get("Reset Window position");
        public static string ResetWindowPositionToolTip => TR.Get("Hold Ctrl to reset to Position 0");
        public static string TitleText => string.Format(TR.Get("MibeRio(R) Elevatorarchitect for Autodesk Revit") + " ({0})", PluginVersion);
        public static string UpdateAllText => TR.Get("Update all");
        public static string UpdateLocationsText => TR.Get("Update All locations in Revit");
        public static string UpdateProgressText => TR.Get("Update Progress");
        public static string UpdateText => TR.Get("Update");
        public static string SaveAndCloseText => TR.Get("Save and close");

        public VmRevitPluginDocument ActiveDocument
        {
            get => m_ActiveDocument;
            set
            {
                m_ActiveDocument = value;
                RaisePropertyChanged("ActiveDocument");
            }
        }

        public UIMask ActiveMask
        {
            get => m_ActiveMask;
            set
            {
                m_ActiveMask = value;
                RaisePropertyChanged("ActiveMask");
                RaisePropertyChanged("MaskHome");
                RaisePropertyChanged("MaskSite");
                RaisePropertyChanged("MaskBuilding");
                RaisePropertyChanged("MaskElevator");

                RaisePropertyChanged("WindowWidth");
                RaisePropertyChanged("WindowHeight");
                RaisePropertyChanged("PosX");
                RaisePropertyChanged("PosY");
                RaisePropertyChanged("WindowMinWidth");
                RaisePropertyChanged("WindowMinHeight");
            }
        }

        public RevitPluginCommandBase CancelCommand
        {
            get
            {
                m_CancelCommand ??= new RevitPluginCommandBase(Cancel);
                return m_CancelCommand;
            }
        }

        public bool CanCreateNewElevator
        {
            get => m_CanCreateNewElevator;
            set
            {
                m_CanCreateNewElevator = value;
                RaisePropertyChanged("CanCreateNewElevator");
            }
        }

        public string ContractID { get; }
        public Dictionary<Guid, VmRevitPluginDocument> Documents
        {
            get => m_Documents;
            set
            {
                m_Documents = value;
                RaisePropertyChanged("Documents");
            }
        }
        public bool HasMove
        {
            get => m_HasMove;
            set
            {
                m_HasMove = value;
                RaisePropertyChanged("HasMove");
            }
        }
        public bool HasUpdate
        {
            get => m_HasUpdate;
            set
            {
                m_HasUpdate = value;
                RaisePropertyChanged("HasUpdate");
            }
        }
        public RevitPluginCommandBase HomeCommand
        {
            get
            {
                m_HomeCommand ??= new RevitPluginCommandBase(Home);
                return m_HomeCommand;
            }
        }
        public bool Loaded { get; private set; }
        public bool LoggerAutoClose
        {
            get => m_LoggerAutoClose;
            set
            {
                m_LoggerAutoClose = value;
                RaisePropertyChanged("LoggerAutoClose");
            }
        }
        public bool LoggerCanCancel => !VmLog.InProcessing;

        public int LoggerDefaultHeight { get; set; }

        public int LoggerDefaultWidth { get; set; }

        public bool LoggerLoaded { get; private set; }
        public double LoggerPosX
        {
            get => m_LoggerPosX;
            set
            {
                m_LoggerPosX = value;
                RaisePropertyChanged("LoggerPosX");
            }
        }
        public double LoggerPosY
        {
            get => m_LoggerPosY;
            set
            {
                m_LoggerPosY = value;
                RaisePropertyChanged("LoggerPosY");
            }
        }

        public WindowState LoggerState
        {
            get => m_LoggerState;
            set
            {
                m_LoggerState = value;
                RaisePropertyChanged("LoggerState");
            }
        }

        public int LoggerWindowHeight
        {
            get => m_LoggerWindowHeight;
            set
            {
                m_LoggerWindowHeight = value;
                RaisePropertyChanged("LoggerWindowHeight");
            }
        }
        public int LoggerWindowWidth
        {
            get => m_LoggerWindowWidth;
            set
            {
                m_LoggerWindowWidth = value;
                RaisePropertyChanged("LoggerWindowWidth");
            }
        }
        public bool MaskBuilding => ActiveMask == UIMask.EditBuilding;
        public bool MaskElevator => ActiveMask == UIMask.EditEvelator;
        public bool MaskHome => ActiveMask == UIMask.Home;
        public bool MaskSite => ActiveMask == UIMask.EditSite;
        public RevitPluginCommandBase NewElevatorCommand
        {
            get
            {
                m_NewElevatorCommand ??= new RevitPluginCommandBase(NewElevator);
                return m_NewElevatorCommand;
            }
        }
        public double PosX
        {
            get
            {
                if (m_WindowSizes.TryGetValue(ActiveMask, out var item))
                {
                    return item.PosX;
                }
                else return 0;
            }
            set
            {
                m_WindowSizes[ActiveMask].PosX = value;
                RaisePropertyChanged("PosX");
            }
        }
        public double PosY
        {
            get
            {
                if (m_WindowSizes.TryGetValue(ActiveMask, out var item))
                {
                    return item.PosY;
                }
                else return 0;
            }
            set
            {
                m_WindowSizes[ActiveMask].PosY = value;
                RaisePropertyChanged("PosY");
            }
        }
        public RevitPluginCommandBase ResetWindowPositionCommand
        {
            get
            {
                m_ResetWindowPositionCommand ??= new RevitPluginCommandBase(ResetWindowPosition);
                return m_ResetWindowPositionCommand;
            }
        }
        public RevitPluginCommandBase UpdateAllCommand
        {
            get
            {
                m_UpdateAllCommand ??= new RevitPluginCommandBase(HandleUpdateAllClick);
                return m_UpdateAllCommand;
            }
        }
        public RevitPluginCommandBase UpdateCommand
        {
            get
            {
                m_UpdateCommand ??= new RevitPluginCommandBase(Update);
                return m_UpdateCommand;
            }
        }
        public VmRevitPluginLogin User
        {
            get => m_User;
            set
            {
                m_User = value;
                RaisePropertyChanged("User");
            }
        }
        public VmRevitPluginLog VmLog
        {
            get => m_VmLog;
            set
            {
                m_VmLog = value;
                RaisePropertyChanged("VmLog");
            }
        }
        public int WindowHeight
        {
            get
            {
                if (m_WindowSizes.TryGetValue(ActiveMask, out var item))
                {
                    return item.Height;
                }
                else return 0;
            }
            set
            {
                m_WindowSizes[ActiveMask].Height = value;
                RaisePropertyChanged("WindowHeight");
            }
        }

        public int WindowMinHeight
        {
            get
            {
                if (m_WindowSizes.TryGetValue(ActiveMask, out var item))
                {
                    return item.MinHeight;
                }
                else return 700;
            }
        }

        public int WindowMinWidth
        {
            get
            {
                if (m_WindowSizes.TryGetValue(ActiveMask, out var item))
                {
                    return item.MinWidht;
                }
                else return 673;
            }
        }

        public int WindowWidth
        {
            get
            {
                if (m_WindowSizes.TryGetValue(ActiveMask, out var item))
                {
                    return item.Width;
                }
                else return 0;
            }
            set
            {
                m_WindowSizes[ActiveMask].Width = value;
                RaisePropertyChanged("WindowWidth");
            }
        }

        private static string CfgFile => Path.Combine(PathHelper.DataPath, "EAOWnd.json");

        private static string CfgLogFile => Path.Combine(PathHelper.DataPath, "EAOLog.json");
        public async Task<bool> CheckCanCreateNewElevator()
        {
            await User.RefreshContracht();

            int max = User.CurrentElevatorCount;
            int current = User.MaxElevatorCount;
            int? created = ActiveDocument?.ElevatorGroups.Count;
            int? counted = ActiveDocument?.ElevatorGroups.Count(eg => !string.IsNullOrWhiteSpace(eg.ElevatorGroupId));
            int? creatable = (current - max) + counted;
            int? remaining = creatable - created;
            bool canCreateNew = (remaining ?? 0) > 0;

            ActiveDocument?.SetMaxElevator(creatable.GetValueOrDefault());
            CanCreateNewElevator = canCreateNew;

            return canCreateNew;
        }

        public void CheckLoggerPosition()
        {
            if (double.IsNaN(LoggerPosX) || double.IsNaN(LoggerPosY))
            {
                CalcPosition(out double posX, out double posY, LoggerWindowWidth, LoggerWindowHeight, false);

                LoggerPosX = posX;
                LoggerPosY = posY;
            }
        }

        public void CheckWindowPosition()
        {
            if (m_WindowSizes != null && m_WindowSizes.TryGetValue(ActiveMask, out var item))
            {
                if (double.IsNaN(item.PosX) || double.IsNaN(item.PosY))
                {
                    CalcPosition(item, false);
                }
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        internal void CloseLogger(bool HadError)
        {
            if (m_Logger != null)
            {
                VmLog.ContextDone();

                if (!LoggerAutoClose || HadError || LogGotCancled)
                {
                    RaisePropertyChanged("LoggerCanCancel");
                    m_Logger.Hide();
                    new WindowInteropHelper(m_Logger).Owner = Autodesk.Windows.ComponentManager.ApplicationWindow;
                    m_Logger.ShowDialog();
                }

                m_Logger.Close();
            }

            m_Logger = null;
        }

        internal async Task HandleBuildingClick(bool edit)
        {
            if (ActiveDocument != null && User.CheckLogin())
            {
                await ActiveDocument.CheckForNewMCS();
                await ActiveDocument.HandleBuildingClick(edit);
            }
        }

        internal async Task HandleElevatorClick(bool edit)
        {
            if (ActiveDocument != null && User.CheckLogin())
            {
                await ActiveDocument.CheckForNewMCS();
                if (await CheckCanCreateNewElevator())
                {
                    await ActiveDocument.HandleElevatorClick(edit);
                }
                else
                {
                    TaskDialog.Show(NoMoreSpaceTitle, NoMoreSpaceText, TaskDialogCommonButtons.Ok);
                }
            }
        }

        internal async Task HandleSiteClick(bool Edit)
        {
            if (ActiveDocument != null && User.CheckLogin())
            {
                await ActiveDocument.CheckForNewMCS();
                await ActiveDocument.HandleSiteClick(Edit);
            }
        }

        internal void HandleUpdateAllClick()
        {
            if (User.CheckLogin())
            {
                ActiveDocument?.HandleUpdateAllClick();
            }
        }
        internal async Task HomeClick()
        {
            if (User.CheckLogin())
            {
                if (!Loaded)
                {
                    await LoadWindowSize();
                    Loaded = true;
                }

                foreach (var doc in Documents.Values.Where(d => !d.Loaded))
                {
                    await doc.LoadEAODataFromRevit();
                }

                if (ActiveDocument != null)
                {
                    await ActiveDocument.CheckForNewMCS();
                }
            }
        }

        internal void LoadLoggerState()
        {
            LoggerLoaded = true;
            try
            {
                if (File.Exists(CfgLogFile))
                {
                    dynamic? cfg = JsonConvert.DeserializeObject(File.ReadAllText(CfgLogFile));
                    if (cfg != null)
                    {
                        LoggerWindowHeight = cfg.LoggerWindowHeight;
                        LoggerWindowWidth = cfg.LoggerWindowWidth;
                        LoggerPosX = cfg.LoggerPosX;
                        LoggerPosY = cfg.LoggerPosY;

                        LoggerAutoClose = cfg.LoggerAutoClose;
                        LoggerState = cfg.LoggerState;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        internal async Task LoadWindowSize()
        {
            try
            {
                if (File.Exists(CfgFile))
                {
                    string file = await File.ReadAllTextAsync(CfgFile);
                    Dictionary<UIMask, RevitPluginWindowSize>? cfg = JsonConvert.DeserializeObject<Dictionary<UIMask, RevitPluginWindowSize>>(file);

                    if (cfg != null)
                    {
                        foreach (var item in cfg.Where(item => m_WindowSizes.ContainsKey(item.Key)))
                        {
                            m_WindowSizes[item.Key].Width = item.Value.Width;
                            m_WindowSizes[item.Key].Height = item.Value.Height;
                            m_WindowSizes[item.Key].PosX = item.Value.PosX;
                            m_WindowSizes[item.Key].PosY = item.Value.PosY;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        internal async Task LodChanged(LODSettings lod)
        {
            await SaveLODToRevit(lod);

            if (User.CheckLogin())
            {
                if (ActiveDocument != null)
                {
                    await ActiveDocument.LodChanged(lod);
                }
            }
        }

        internal async Task SaveLoggerState()
        {
            try
            {
                await File.WriteAllTextAsync(CfgLogFile, JsonConvert.SerializeObject(
                    new
                    {
                        LoggerWindowHeight,
                        LoggerWindowWidth,
                        LoggerPosX,
                        LoggerPosY,
                        LoggerAutoClose,
                        LoggerState
                    }));
            }
            catch (Exception)
            {
            }
        }

        internal async Task SaveWindowSize()
        {
            try
            {
                await File.WriteAllTextAsync(CfgFile, JsonConvert.SerializeObject(m_WindowSizes));
            }
            catch (Exception)
            {
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (m_Application != null)
                {
                    m_Application.DocumentOpening -= Application_DocumentOpening;
                    m_Application.DocumentOpened -= Application_DocumentOpened;
                    m_Application.DocumentCreated -= Application_DocumentCreated;
                    m_Application.DocumentCreating -= Application_DocumentCreating;
                    m_Application.DocumentClosing -= Application_DocumentClosing;
                }

                if (m_UIApplication != null)
                {
                    m_UIApplication.ViewActivated -= UIApplication_ViewActivated;
                    m_UIApplication.SelectionChanged -= UIApplication_SelectionChanged;
                }

                if (disposing)
                {
                    m_Application = null!;
                    m_UIApplication = null!;
                }

                disposedValue = true;
            }
        }

        private void Application_DocumentClosing(object? sender, DocumentClosingEventArgs e)
        {
            if (Documents.TryGetValue(e.Document.CreationGUID, out var doc))
            {
                Task.Run(SaveWindowSize).ConfigureAwait(false);
                Task.Run(doc.UnloadEAODataFromRevit).ConfigureAwait(false);

                if (ActiveDocument?.CreationGUID == doc.CreationGUID)
                {
                    ActiveDocument = null;
                }

                Documents.Remove(doc.CreationGUID);
            }
        }

        private void Application_DocumentCreated(object? sender, DocumentCreatedEventArgs e)
        {
            if (m_ProjectCreating)
            {
                Guid docGUID = e.Document.CreationGUID;
                m_ProjectCreating = false;

                VmRevitPluginDocument doc = new(m_Application, m_UIApplication, m_EaoModel, m_TopAsyncContext, e.Document, this, User);
                doc.OnShowLogger += Doc_OnShowLogger;
                doc.OnCloseLogger += Doc_OnCloseLogger;
                doc.OnNewUpdateContext += Doc_OnNewUpdateContext;
                doc.OnUpdateFinish += Doc_OnUpdateFinish;
                doc.OnUpdateTotalKnown += Doc_OnUpdateTotalKnown;

                doc.Loaded = true;
                Documents.Add(docGUID, doc);

                ActiveDocument = doc;
            }
        }

        private void Application_DocumentCreating(object? sender, DocumentCreatingEventArgs e)
        {
            if (e.DocumentType == DocumentType.Project)
            {
                m_ProjectCreating = true;
            }
        }

        private async void Application_DocumentOpened(object? sender, DocumentOpenedEventArgs e)
        {
            if (m_ProjectOpening && m_ProjectPathName == e.Document?.PathName)
            {
                Guid docGUID = e.Document.CreationGUID;
                m_ProjectOpening = false;

                VmRevitPluginDocument doc = new(m_Application, m_UIApplication, m_EaoModel, m_TopAsyncContext, e.Document!, this, User);
                doc.OnShowLogger += Doc_OnShowLogger;
                doc.OnCloseLogger += Doc_OnCloseLogger;
                doc.OnNewUpdateContext += Doc_OnNewUpdateContext;
                doc.OnUpdateFinish += Doc_OnUpdateFinish;
                doc.OnUpdateTotalKnown += Doc_OnUpdateTotalKnown;

                if (!Documents.TryAdd(docGUID, doc))
                {
                    Documents[docGUID] = doc;
                }

                ActiveDocument = doc;
                RaisePropertyChanged("ActiveDocument");

                if (Global.Global.Instance.IsLogedin && !doc.Loaded)
                {
                    await doc.LoadEAODataFromRevit();
                }
            }
        }

        private void Application_DocumentOpening(object? sender, DocumentOpeningEventArgs e)
        {
            if (e.DocumentType == DocumentType.Project)
            {
                m_ProjectOpening = true;
                m_ProjectPathName = e.PathName;
            }
        }

        private void CalcPosition(out double Ux, out double Uy, int Width, int Height, bool WithShift)
        {
            if (!WithShift)
            {
                Rectangle ed_window = m_UIApplication.MainWindowExtents;

                int x = ed_window.Left + ((ed_window.Right - ed_window.Left) / 2) - (Width / 2);
                int y = ed_window.Top + ((ed_window.Bottom - ed_window.Top) / 2) - (Height / 2);

                m_Window = new VwRevitPluginWindow();
                new WindowInteropHelper(m_Window).Owner = m_UIApplication.MainWindowHandle;
                UIHelper.TransformFromPixels(m_Window, x, y, out Ux, out Uy);

                m_Window = null;
            }
            else
            {
                Ux = 0;
                Uy = 0;
            }
        }

        private void CalcPosition(RevitPluginWindowSize item, bool WithShift)
        {
            CalcPosition(out double posX, out double posY, item.Width, item.Height, WithShift);

            item.PosX = posX;
            item.PosY = posY;

            m_Window = null;
        }

        private void Cancel()
        {
            m_Window?.Close();
        }

        private void Doc_OnCloseLogger(object sender)
        {
            bool HadError = false;

            if (sender is VmRevitPluginElevatorGroup eg)
            {
                HadError = eg.HadErrorOnUpdate;
                eg.HadErrorOnUpdate = false;
            }

            if (sender is VmRevitPluginDocument doc)
            {
                HadError = doc.ElevatorGroups.Any(eg => eg.HadErrorOnUpdate);

                foreach (var item in doc.ElevatorGroups.Where(eg => eg.HadErrorOnUpdate))
                {
                    item.HadErrorOnUpdate = false;
                }
            }

            CloseLogger(HadError);
        }

        private void Doc_OnNewUpdateContext(object sender, AsyncContext context)
        {
            if (sender is VmRevitPluginElevatorGroup)
            {
                VmLog.ProgPercFactor = 1;
                VmLog.ProgOffset = 0;
                VmLog.ProgessValueChanged(0);
            }

            if (sender is VmRevitPluginDocument doc)
            {
                VmLog.ProgPercFactor = doc.ElevatorGroups.Count;
                VmLog.ProgOffset = 0;
                VmLog.ProgessValueChanged(0);
            }

            context.AddLogSubscriber(VmLog.StatusTextChanged);
            context.AddProgressSubscriber(VmLog.ProgessValueChanged);

            if (sender is VmRevitPluginElevatorGroup)
            {
                context.AddDoneSubscriber(VmLog.ContextDone);
            }


            m_CurrentUpdateContext = context;
        }

        private void Doc_OnShowLogger(object sender)
        {
            if (!LoggerLoaded)
            {
                LoadLoggerState();
            }

            if (m_Logger == null)
            {
                VmLog.ClearLoggingCommand.Execute(null);
                VmLog.CanBeCanceled = true;
                VmLog.InProcessing = true;

                m_Logger ??= new VwRevitPluginLoggerWindow()
                {
                    DataContext = this
                };

                WindowInteropHelper w = new(m_Logger)
                {
                    Owner = m_UIApplication.MainWindowHandle
                };

                CheckLoggerPosition();
                LogGotCancled = false;
                m_Logger.Show();
            }

            RaisePropertyChanged("LoggerCanCancel");
        }
        private void Doc_OnUpdateFinish(object sender)
        {
            VmRevitPluginLog logVM = VmLog;
            logVM.ProgOffset++;
        }

        private void Doc_OnUpdateTotalKnown(object sender, int total)
        {
            VmLog.ProgPercFactor = total;
            VmLog.ProgOffset = 0;
        }
        private void Home()
        {
            MailHelper.BrowserOpen(m_EaoModel.Pages.GetUri(IEaoPages.PageType.Dashboard));
        }

        private async void NewElevator()
        {
            await HandleElevatorClick(false);
        }

        private async void ResetWindowPosition()
        {
            bool shift = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);

            foreach (var item in m_WindowSizes)
            {
                item.Value.Width = m_DefaultWindowSizes[item.Key].Width;
                item.Value.Height = m_DefaultWindowSizes[item.Key].Height;

                CalcPosition(item.Value, shift);
            }

            LoggerState = WindowState.Normal;
            LoggerWindowHeight = LoggerDefaultHeight;
            LoggerWindowWidth = LoggerDefaultWidth;
            CalcPosition(out double posX, out double posY, LoggerWindowWidth, LoggerWindowHeight, shift);
            LoggerPosX = posX;
            LoggerPosY = posY;

            await SaveWindowSize();
            await SaveLoggerState();

            RaisePropertyChanged("WindowWidth");
            RaisePropertyChanged("WindowHeight");
            RaisePropertyChanged("PosX");
            RaisePropertyChanged("PosY");
        }

        private async Task<bool> SaveLODToRevit(LODSettings LOD)
        {
            try
            {
                await BimRevitContext.SwitchToAsync();

                return await ExtensibleStorage.SaveInstance2SharedParameter(m_TopAsyncContext, m_UIApplication.ActiveUIDocument.Document, "EAODocumentsSettingsLOD", LOD.ToString());
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void UIApplication_ViewActivated(object? sender, ViewActivatedEventArgs e)
        {
            if (m_UIApplication != null && m_UIApplication.ActiveUIDocument != null && m_UIApplication.ActiveUIDocument.Document != null)
            {
                Document doc = m_UIApplication.ActiveUIDocument.Document;
                if (ActiveDocument is null || doc.CreationGUID is var guid && guid != ActiveDocument?.CreationGUID)
                {
                    if (Documents.TryGetValue(doc.CreationGUID, out var item))
                    {
                        ActiveDocument = item;
                        Global.Global.Instance.SelectedLOD = ActiveDocument.DocumentLOD;
                        ActiveDocument.CheckElevatorCount();
                    }
                }
            }
        }

        private async void Update()
        {
            if (ActiveDocument?.ActiveElevatorGroup != null && MaskElevator && User.CheckLogin())
            {
                m_Window?.Close();
                await ActiveDocument.ActiveElevatorGroup.Update();
            }
        }

        private void VmLog_OnCanceled(object sender, EventArgs e)
        {
            if (m_CurrentUpdateContext != null && m_CurrentUpdateContext.CanCancel)
            {
                LogGotCancled = true;
                m_CurrentUpdateContext.Cancel();
            }

            RaisePropertyChanged("LoggerCanCancel");
        }

        private void Window_Closed(object? sender, EventArgs e)
        {
            m_Window = null;
        }
        internal async Task GotCancled()
        {
            if (ActiveMask == UIMask.EditEvelator)
            {
                ActiveDocument?.ActiveElevatorGroup?.DeleteFromEAO();
            }
        }
    }
}
