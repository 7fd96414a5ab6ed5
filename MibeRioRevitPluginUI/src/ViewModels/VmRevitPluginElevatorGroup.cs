/*
 * Keeps one elevator group in step between a Revit family instance and its record on the EAO
 * service, and backs the panel that shows it. One constructor starts from an instance already in
 * the model and reads its settings JSON, original element ID and saved insert from extensible
 * storage. The other starts a new group that exists only as a TargetPoint until CreateMCSInRevit
 * places a coordinate-system family. An update creates the group in EAO if it has no ID, downloads
 * an LDBIM stream, and hands it to ImportLdBimToRevit, which replaces the geometry through an
 * LDBIMImportSession and writes the settings JSON back. Position setters drive MoveAsync, the
 * m_LockClose counter keeps operations from overlapping, and data from the web UI waits in the Tmp
 * models until SaveTmpElevator commits it.
 */
using Autodesk.Revit.DB;
using System;
using System.IO;
using System.Windows.Interop;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using MibeRio.LDBIM.Import;
using System.Windows;
using MibeRio.LDBIM.Import.Common.Async;
using CefSharp;
using System.Threading.Tasks;
using static MibeRio.EaoRevit.ExtensibleStorage;
using MibeRio.LDBIM.Import.XML;
using MivoLia;
using MibeRio.EaoRevit.Common.Xml;
using MibeRio.EaoRevit.EaoModel;
using MibeRio.Revit.Plugin.UI.Global;
using System.Linq;
using Requirements = MibeRio.LDBIM.Import.Requirements;
using JsonHelper = MivoLia.JsonHelper;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using MibeRio.Revit.Plugin.UI.Views;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Diagnostics;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    /// <summary>
    /// Disposing with disposing=true deletes the group from EAO, both soft and permanent, when it
    /// has an ID, so Dispose is only for groups that are being removed.
    /// </summary>
    public class VmRevitPluginElevatorGroup : VmRevitPluginEAOUIBase, IDisposable
    {
        // Link to EAO
        internal const string _EAOBaseCreateURL = "revit/createelevator/{0}?AppInfo1={1}&AppInfo2={2}";
        /// <summary>
        /// Both templates are appended to the EAO home page URI. {0} is the group ID here, or the
        /// parent building for the create template above, and {1} and {2} receive the Revit and
        /// plugin version strings.
        /// </summary>
        internal const string _EAOBaseURL = "revit/elevator/{0}?AppInfo1={1}&AppInfo2={2}";

        /// <summary>
        /// Parent document view model: it owns the shared IsExecuting and IsImporting flags that
        /// every command checks, and it receives the create and after-update callbacks.
        /// </summary>
        internal VmRevitPluginDocument ParentDocVm;
        internal VwRevitPluginElevator View;

        /// <summary>
        /// Key under which the family instance's own UniqueId is stored, so LoadFromFamily can tell
        /// whether the stored data belongs to this instance.
        /// </summary>
        private const string IDName = "OriginalID";
        private readonly Document m_RevitDocument;
        private bool disposedValue;
        private BIMFloor m_BaseFloor;
        private bool m_CanExecute;
        private RevitPluginCommandBase m_DeleteCommand;
        private double m_DZ_MM;
        private EAElevatorGroupInfoModel m_EAElevatorGroupInfoModel;
        private EAElevatorGroupModel m_EAElevatorGroupModel;
        private FamilyInstance m_Family;
        private bool m_HasChanged;
        private bool m_HasMoved;
        private bool m_IsEnabled;
        private bool m_IsExpanded;
        private bool m_IsImporting;
        private bool m_IsValid;
        private RevitPluginCommandBase m_PickCommand;
        private string m_Prefix;
        private double m_RotationAngle;
        private RevitPluginCommandBase m_ShowCommand;
        private bool m_ShowPosition;
        /// <summary>
        /// Insertion point for a group with no family yet; whichever of Update, Show or
        /// SaveAndClose places the family clears it back to null.
        /// </summary>
        private XYZ m_TargetPoint;
        private RevitPluginCommandBase m_UpdateCommand;
        private RevitPluginCommandBase m_UpdateLDBimLocationCommand;
        private bool m_IsUpdatingLocation;
        private bool m_LocationUpdateFailed;
        private VmRevitPluginLogin m_User;
        /// <summary>
        /// Last dialog opened by HandleElevatorClick or Show; Update and SaveAndClose close it with
        /// DialogResult true when it is still active and loaded.
        /// </summary>
        private VwRevitPluginWindow m_Window;
        private double m_X_MM;
        private double m_Y_MM;
        private double m_Z_MM;

        /// <summary>
        /// Win32 EnableWindow, used to block input to the Revit main window during an update or
        /// relocation and to unblock it again in a finally block.
        /// </summary>
        [DllImport("user32", EntryPoint = "EnableWindow")]
        private static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        /// <summary>
        /// Constructor for an instance already in the model: the group is taken as confirmed by EAO
        /// and valid, and its position and settings come from the family.
        /// </summary>
        public VmRevitPluginElevatorGroup(string ParentSiteBuilding, FamilyInstance Family, Autodesk.Revit.ApplicationServices.Application Application, UIApplication UIApplication, EaoModel EaoModel, AsyncContext TopAsyncContext, string ContractID, BIMFloor Base, Document RevitDocument, VmRevitPluginDocument ParentDoc, VmRevitPluginLogin User) : base(Application, UIApplication, EaoModel, TopAsyncContext, ContractID)
        {
            IsExpanded = false;
            m_Family = Family;
            m_BaseFloor = Base;
            m_RevitDocument = RevitDocument;
            m_User = User;
            m_EAElevatorGroupModel = new EAElevatorGroupModel();
            // Blocks until the family data is read, so the title, prefix and settings are in place
            // before the flags below are set.
            LoadFromFamily().Wait();
            this.ParentSiteBuilding = ParentSiteBuilding;
            // LoadedFromRevit=true makes CreateInEAO take its create branch when the group still
            // has no ID.
            LoadedFromRevit = true;
            CanExecute = true;
            IsValid = true;
            HasMoved = false;
            ShowPosition = false;
            ParentDocVm = ParentDoc;
            IsEnabled = true;
            SuccessFromEAO = true;
        }

        /// <summary>
        /// Constructor for a group that is not yet placed: no family, no EAO ID, IsValid false and
        /// SuccessFromEAO false until the web UI reports a result through ConsolLogEvent.
        /// </summary>
        public VmRevitPluginElevatorGroup(string ParentSiteBuilding, Autodesk.Revit.ApplicationServices.Application Application, UIApplication UIApplication, EaoModel EaoModel, AsyncContext TopAsyncContext, string ContractID, BIMFloor Base, Document RevitDocument, VmRevitPluginDocument ParentDoc, VmRevitPluginLogin User) : base(Application, UIApplication, EaoModel, TopAsyncContext, ContractID)
        {
            IsExpanded = false;
            m_EAElevatorGroupModel = new EAElevatorGroupModel();
            m_BaseFloor = Base;
            m_RevitDocument = RevitDocument;
            m_User = User;
            // This runs the title setter while the info model is still null, so ChangeElevatorName
            // does nothing and SaveToRevitOffline ends in its catch and returns false.
            ElevatorGroupTitle = "My Elevator";
            this.ParentSiteBuilding = ParentSiteBuilding;
            LoadedFromRevit = false;
            CanExecute = true;
            // A new group counts as invalid, which blocks Update until ConsolLogEvent or
            // LoadElevator sets IsValid.
            IsValid = false;
            ParentDocVm = ParentDoc;
            IsEnabled = true;
            SuccessFromEAO = false;
        }

        /// <summary>
        /// The finalizer passes false, so it only sets the disposed flag and never calls EAO.
        /// </summary>
        ~VmRevitPluginElevatorGroup()
        {
            Dispose(false);
        }

        public event OnBeforeShowEventHandler OnBeforeShow;

        public event OnCheckElevatorEventHandler OnCheckElevator;

        public event OnLoggerEventHandler OnCloseLogger;

        public event OnDeleteEventHandler OnDelete;

        public event OnGotInvalidHandler OnGotInvalid;

        public event OnMoveEventHandler OnMove;

        /// <summary>
        /// Raised whenever a new AsyncContext is created for logging, in Update() and in MoveAsync
        /// when no context was passed, so listeners can attach a log view to it.
        /// </summary>
        public event OnNewUpdateContextEventHandler OnNewUpdateContext;

        public event OnLoggerEventHandler OnShowLogger;

        public event OnUpdateEventHandler OnUpdate;

        /// <summary>
        /// Raised after LoadElevator or LoadElevatorTmp has fetched fresh models from EAO.
        /// </summary>
        public event OnWantsUpdateEventHandler OnWantsUpdate;

        public delegate void OnBeforeShowEventHandler(object sender);

        public delegate void OnCheckElevatorEventHandler(object sender);

        public delegate void OnDeleteEventHandler(object sender);

        public delegate void OnGotInvalidHandler(object sender);

        public delegate void OnLoggerEventHandler(object sender);

        public delegate void OnMoveEventHandler(object sender);

        public delegate void OnNewUpdateContextEventHandler(object sender, AsyncContext context);

        public delegate void OnUpdateEventHandler(object sender, bool HasUpdate);

        public delegate void OnWantsUpdateEventHandler(object sender);

        /// <summary>
        /// The static label properties return translated UI strings from TR.Get on every read, so
        /// bindings show the current language.
        /// </summary>
        public static string AngleText
        {
            get => TR.Get("Angle:");
        }

        public static string ConfigureText
        {
            get => TR.Get("Configure");
        }

        public static string DeleteText
        {
            get => TR.Get("Delete from Project");
        }

        public static string ElevatorGroupTitleText
        {
            get => TR.Get("Name");
        }

        public static string LocationInBuildingText
        {
            get => TR.Get("Location in Building");
        }

        public static string PickPointText
        {
            get => TR.Get("Pick Point");
        }

        public static string PrefixText
        {
            get => TR.Get("Family Prefix (Optional)");
        }

        public static string RebuildText
        {
            get => TR.Get("Update");
        }

        public static string StorageLimitText
        {
            get => TR.Get("(Limit reached)");
        }

        public static string UpdateInRevitText
        {
            get => TR.Get("Update location in Revit");
        }

        public static string X_LabelText
        {
            get => TR.Get("X:");
        }

        public static string Y_LabelText
        {
            get => TR.Get("Y:");
        }

        public BIMFloor BaseFloor
        {
            get => m_BaseFloor;

            set
            {
                m_BaseFloor = value;
                RaisePropertyChanged("BaseFloor");
            }
        }

        public bool CanExecute
        {
            get => m_CanExecute;

            set
            {
                m_CanExecute = value;
                RaisePropertyChanged("CanExecute");
            }
        }

        /// <summary>
        /// The command properties create their RevitPluginCommandBase on first read and return that
        /// same instance afterwards.
        /// </summary>
        public RevitPluginCommandBase DeleteCommand
        {
            get
            {
                if (m_DeleteCommand == null)
                    m_DeleteCommand = new RevitPluginCommandBase(Delete);

                return m_DeleteCommand;
            }
        }

        public double DZ_MM
        {
            get => m_DZ_MM;

            set
            {
                m_DZ_MM = value;
                RaisePropertyChanged("DZ_MM");
            }
        }

        /// <summary>
        /// Stored on the group model, so replacing m_EAElevatorGroupModel through LoadElevator or
        /// SaveTmpElevator also replaces the ID; the setter still raises the change event when the
        /// model is null.
        /// </summary>
        public string ElevatorGroupId
        {
            get => m_EAElevatorGroupModel?.ElevatorGroupId;

            set
            {
                if (m_EAElevatorGroupModel != null)
                {
                    m_EAElevatorGroupModel.ElevatorGroupId = value;
                }

                RaisePropertyChanged("ElevatorGroupId");
            }
        }

        /// <summary>
        /// Setting the title writes it into the group model, then starts the EAO rename and the
        /// offline save.
        /// </summary>
        public string ElevatorGroupTitle
        {
            get => m_EAElevatorGroupModel?.Title;

            set
            {
                if (m_EAElevatorGroupModel != null)
                {
                    m_EAElevatorGroupModel.Title = value;
                }

                RaisePropertyChanged("ElevatorGroupTitle");
                // ChangeElevatorName and SaveToRevitOffline are started without being awaited, so
                // the setter returns before either finishes, and their failures are not seen here.
                ChangeElevatorName();
                SaveToRevitOffline();
            }
        }

        public FamilyInstance Family
        {
            get
            {
                return m_Family;
            }
        }

        /// <summary>
        /// Set by the import and relocate paths on failure; HandleUpdateLDBimLocation and both
        /// Update overloads reset it before they start, and callers read it afterwards because
        /// those paths swallow their exceptions.
        /// </summary>
        public bool HadErrorOnUpdate
        {
            get; set;
        }

        public bool IsUpdatingLocation
        {
            get => m_IsUpdatingLocation;
            set { m_IsUpdatingLocation = value; RaisePropertyChanged("IsUpdatingLocation"); }
        }

        public bool LocationUpdateFailed
        {
            get => m_LocationUpdateFailed;
            set { m_LocationUpdateFailed = value; RaisePropertyChanged("LocationUpdateFailed"); }
        }


        /// <summary>
        /// Every write raises OnUpdate with the new value, even when the value has not changed; a
        /// successful import sets it to false.
        /// </summary>
        public bool HasChanged
        {
            get => m_HasChanged;

            set
            {
                m_HasChanged = value;
                OnUpdate?.Invoke(this, value);
                RaisePropertyChanged("HasChanged");
            }
        }

        public bool HasError
        {
            get
            {
                return !IsValid;
            }
        }

        /// <summary>
        /// True after the coordinate-system family has moved without the imported LDBIM being
        /// relocated; a successful relocation in MoveAsync sets it back to false, and every write
        /// raises OnMove.
        /// </summary>
        public bool HasMoved
        {
            get => m_HasMoved;

            set
            {
                m_HasMoved = value;
                RaisePropertyChanged("HasMoved");
                OnMove?.Invoke(this);
            }
        }

        public bool IsDisabled
        {
            get => !IsEnabled;
        }

        public bool IsEnabled
        {
            get => m_IsEnabled;

            set
            {
                m_IsEnabled = value;
                RaisePropertyChanged("IsEnabled");
                RaisePropertyChanged("IsDisabled");
            }
        }

        public bool IsExpanded
        {
            get => m_IsExpanded;

            set
            {
                m_IsExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public bool IsImporting
        {
            get => m_IsImporting;

            set
            {
                m_IsImporting = value;
                RaisePropertyChanged("IsImporting");
            }
        }

        /// <summary>
        /// The LDBIM insert recorded on the family: read from storage in LoadFromFamily and
        /// replaced after each successful ReplaceLDBIM.
        /// </summary>
        public InsertInfo SavedLdBimInsert { get; private set; }

        public bool IsValid
        {
            get => m_IsValid;

            set
            {
                m_IsValid = value;
                RaisePropertyChanged("IsValid");
                RaisePropertyChanged("HasError");
            }
        }

        /// <summary>
        /// Chooses the branch in CreateInEAO: when true the group is created through the API,
        /// otherwise only the web UI address is set so the user creates it there.
        /// </summary>
        public bool LoadedFromRevit
        {
            get; set;
        }

        /// <summary>
        /// Reference counter rather than a flag: true adds one and false takes one away, and the
        /// lock holds while the count is above zero. Example: true, true, false leaves a count of
        /// 1, so LockClose still reads true. Every true must be matched by exactly one false, which
        /// the finally blocks below do.
        /// </summary>
        public bool LockClose
        {
            get => m_LockClose > 0;

            set
            {
                if (value)
                {
                    m_LockClose++;
                }
                else
                {
                    m_LockClose--;
                }

                RaisePropertyChanged("LockClose");
            }
        }

        public string ParentSiteBuilding
        {
            get => m_EAElevatorGroupModel.ParentSiteBuilding;

            set
            {
                m_EAElevatorGroupModel.ParentSiteBuilding = value;
                RaisePropertyChanged("ParentSiteBuilding");
            }
        }

        public RevitPluginCommandBase PickCommand
        {
            get
            {
                if (m_PickCommand == null)
                    m_PickCommand = new RevitPluginCommandBase(Pick);

                return m_PickCommand;
            }
        }

        public string Prefix
        {
            get => m_Prefix;

            set
            {
                m_Prefix = value;
                RaisePropertyChanged("Prefix");
            }
        }

        /// <summary>
        /// X_MM, Y_MM and RotationAngle start a move whenever they change outside a lock. Code that
        /// writes them while holding the lock, such as MoveAsync and Pick, does not start a second
        /// move.
        /// </summary>
        public double RotationAngle
        {
            get => m_RotationAngle;

            set
            {
                m_RotationAngle = value;
                RaisePropertyChanged("RotationAngle");
                if (!LockClose)
                {
                    PlacementChanged();
                }
            }
        }

        public RevitPluginCommandBase ShowCommand
        {
            get
            {
                if (m_ShowCommand == null)
                    m_ShowCommand = new RevitPluginCommandBase(HandleShow);

                return m_ShowCommand;
            }
        }

        public bool ShowPosition
        {
            get => m_ShowPosition;

            set
            {
                m_ShowPosition = value;
                RaisePropertyChanged("ShowPosition");
            }
        }

        /// <summary>
        /// True once EAO has confirmed the group, either by loading from Revit or by a success
        /// event from the web UI. ChangeElevatorName and SaveAndClose require it, and Dispose
        /// clears it.
        /// </summary>
        public bool SuccessFromEAO
        {
            get; private set;
        }

        public XYZ TargetPoint
        {
            get => m_TargetPoint;

            set
            {
                m_TargetPoint = value;
                RaisePropertyChanged("TargetPoint");
            }
        }

        public RevitPluginCommandBase UpdateCommand
        {
            get
            {
                if (m_UpdateCommand == null)
                    m_UpdateCommand = new RevitPluginCommandBase(UpdateHandle);

                return m_UpdateCommand;
            }
        }

        public RevitPluginCommandBase UpdateLDBimLocationCommand
        {
            get
            {
                if (m_UpdateLDBimLocationCommand == null)
                    m_UpdateLDBimLocationCommand = new RevitPluginCommandBase(HandleUpdateLDBimLocation);

                return m_UpdateLDBimLocationCommand;
            }
        }

        public VmRevitPluginLogin User
        {
            get
            {
                return m_User;
            }
        }

        /// <summary>
        /// Writing this outside a lock moves the family; during Update() the move is skipped
        /// because MoveAsync returns at once while IsImporting is true.
        /// </summary>
        public double X_MM
        {
            get => m_X_MM;

            set
            {
                m_X_MM = value;
                RaisePropertyChanged("X_MM");
                if (!LockClose)
                {
                    PlacementChanged();
                }
            }
        }

        public double Y_MM
        {
            get => m_Y_MM;

            set
            {
                m_Y_MM = value;
                RaisePropertyChanged("Y_MM");
                if (!LockClose)
                {
                    PlacementChanged();
                }
            }
        }

        /// <summary>
        /// Unlike X and Y, a change to Z does not start a move; MoveAsync takes the height from the
        /// floor elevation.
        /// </summary>
        public double Z_MM
        {
            get => m_Z_MM;

            set
            {
                m_Z_MM = value;
                RaisePropertyChanged("Z_MM");
            }
        }

        /// <summary>
        /// Schema GUIDs for the OriginalID storage entry, passed to both the read and the write of
        /// that entry; a new StorageGuids is built on each read.
        /// </summary>
        private static StorageGuids IDGuids
        {
            get
            {
                return new StorageGuids()
                {
                    m_v18 = new Guid("69ABC725-33A2-4977-99BE-57CEE25AE3E6"),
                    m_v20 = new Guid("ED3144B1-6C2A-449A-A5AA-64F728C6B083")
                };
            }
        }

        /// <summary>
        /// Backing count for LockClose; it starts at zero, so a new group is unlocked.
        /// </summary>
        int m_LockClose = 0;

        private bool m_Selected = false;

        public bool Selected
        {
            get => m_Selected;

            set
            {
                m_Selected = value;
                RaisePropertyChanged("Selected");
            }
        }

        /// <summary>
        /// Copies the rest of a stream into a byte array in chunks of up to 16 KiB. Example: for a
        /// 40000-byte stream whose reads fill the buffer, the loop reads 16384, 16384 and 7232
        /// bytes, then stops when Read returns 0.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }

                return ms.ToArray();
            }
        }

        /// <summary>
        /// The parameterless override logs to the top-level context.
        /// </summary>
        public override Task<bool> CreateInEAO()
        {
            return CreateInEAO(m_TopAsyncContext);
        }

        /// <summary>
        /// Returns true when it created the group, attempted to create it, or only set the web
        /// address. It returns false when a Revit-loaded group already has an ID or when an
        /// exception escapes. Any failure to create shows up through IsValid, not through the
        /// return value.
        /// </summary>
        public async Task<bool> CreateInEAO(AsyncContext context)
        {
            try
            {
                // Notifies the parent document before any EAO call, as every create and download
                // path here does.
                await ParentDocVm.ElGrp_OnEAOCreate();
                if (LoadedFromRevit)
                {
                    if (string.IsNullOrWhiteSpace(m_EAElevatorGroupModel?.ElevatorGroupId))
                    {
                        context.LogInformation($"Create '{ElevatorGroupTitle}' in EAO");

                        EAElevatorGroupSettings setting = null;
                        // The info model keeps the settings as a JSON string, while the create
                        // model takes a typed settings object; blank settings are sent as null.
                        if (!string.IsNullOrWhiteSpace(m_EAElevatorGroupInfoModel?.Settings))
                        {
                            setting = JsonHelper.DeserializeFromString<EAElevatorGroupSettings>(m_EAElevatorGroupInfoModel?.Settings);
                        }

                        EAElevatorGroupCreateModel model = new EAElevatorGroupCreateModel()
                        {
                            Alpha = m_EAElevatorGroupInfoModel?.Alpha,
                            ParentSiteBuilding = ParentSiteBuilding,
                            SeparatorBeamDX = m_EAElevatorGroupInfoModel?.SeparatorBeamDX,
                            SeparatorBeamDZ = m_EAElevatorGroupInfoModel?.SeparatorBeamDZ,
                            Settings = setting,
                            StandardUsed = m_EAElevatorGroupInfoModel?.StandardUsed,
                            SupplierId = m_EAElevatorGroupInfoModel?.SupplierId,
                            Title = m_EAElevatorGroupModel?.Title,
                            X0 = m_EAElevatorGroupInfoModel?.X0,
                            Y0 = m_EAElevatorGroupInfoModel?.Y0,
                            Requirements = m_EAElevatorGroupInfoModel?.Requirements,
                        };

                        try
                        {
                            // A successful create also logs analytics of type
                            // ElevatorGroup_Rebuilded.
                            ElevatorGroupId = await m_EaoModel.Elevators.CreateElevatorGroup(context, model);
                            await LogAnalytic(context, ApplicationAnalyticsType.ElevatorGroup_Rebuilded);
                        }
                        catch (MivoLia.Models.ApiException<string> ex)
                        {
                            // This API exception carries a string result, which is used as the
                            // group ID once its quotes are removed.
                            ElevatorGroupId = ex.Result.Replace("\"", string.Empty);
                        }
                        catch (MivoLia.Models.ApiException ex)
                        {
                            // Quotes are removed before matching. Example: a response of
                            // {"message":"Object could not be created"} becomes {message:Object
                            // could not be created}, which contains the phrase and marks the group
                            // invalid. Any other response text is taken as the new ID.
                            string parse = ex.Response.Replace("\"", string.Empty);
                            if (parse.Contains("message:Object could not be created", StringComparison.CurrentCultureIgnoreCase))
                            {
                                IsValid = false;
                                context.LogError(TR.Get("Error creating elevator group"));
                            }
                            else
                            {
                                ElevatorGroupId = parse;
                            }
                        }
                        catch (Exception)
                        {
                            IsValid = false;
                            context.LogError(TR.Get("Error creating elevator group"));
                        }

                        // Runs after every create attempt, whether it succeeded or failed, so the
                        // parent can update its elevator count.
                        ParentDocVm.CheckElevatorCount();
                        return true;
                    }

                    return false;
                }

                // A group that is not from Revit is created in the web UI. If an ID already exists
                // the edit page is shown, otherwise the create page is shown.
                SetEAOUIURI(!string.IsNullOrWhiteSpace(ElevatorGroupId));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Pushes the stored info to EAO when an ID exists, otherwise falls back to CreateInEAO; it
        /// returns false on any exception.
        /// </summary>
        public async Task<bool> UpdateInEAO(AsyncContext context)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(m_EAElevatorGroupModel?.ElevatorGroupId))
                {
                    context.LogInformation($"Create '{ElevatorGroupTitle}' in EAO");

                    EAElevatorGroupSettings setting = null;
                    if (!string.IsNullOrWhiteSpace(m_EAElevatorGroupInfoModel?.Settings))
                    {
                        setting = JsonHelper.DeserializeFromString<EAElevatorGroupSettings>(m_EAElevatorGroupInfoModel?.Settings);
                    }

                    EAElevatorGroupChangeModel model = new EAElevatorGroupChangeModel()
                    {
                        ElevatorGroupId = ElevatorGroupId,
                        StandardUsedId = m_EAElevatorGroupInfoModel?.StandardUsed,
                        Alpha = m_EAElevatorGroupInfoModel?.Alpha,
                        SeparatorBeamDX = m_EAElevatorGroupInfoModel?.SeparatorBeamDX,
                        SeparatorBeamDZ = m_EAElevatorGroupInfoModel?.SeparatorBeamDZ,
                        Settings = setting,
                        Title = m_EAElevatorGroupModel?.Title,
                        X0 = m_EAElevatorGroupInfoModel?.X0,
                        Y0 = m_EAElevatorGroupInfoModel?.Y0,
                    };

                    await m_EaoModel.Elevators.ChangeElevatorGroup(context, model);
                    // The supplier is sent in a separate call after the group change; a null info
                    // model here throws and the method returns false.
                    await m_EaoModel.Elevators.ChangeSupplier(context, ElevatorGroupId, m_EAElevatorGroupInfoModel.SupplierId);
                    return true;
                }

                // With no ID this is the same as CreateInEAO, including its early false for a
                // Revit-loaded group that already has an ID.
                bool ret = await CreateInEAO(context);
                return ret;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Places the coordinate-system family at the given point on the given level and records
        /// the family's own UniqueId as its original ID.
        /// </summary>
        public async Task CreateMCSInRevit(XYZ Point, Level BaseLevel)
        {
            // The rounded millimetre values go into the backing fields so no move is started.
            // Example: 2500.00000000000045 rounds to 2500 at ten decimals.
            m_X_MM = Math.Round(Helper.RevitToMM(Point.X), 10);
            m_Y_MM = Math.Round(Helper.RevitToMM(Point.Y), 10);
            m_Z_MM = Math.Round(Helper.RevitToMM(Point.Z), 10);

            // The requirements take the unrounded coordinates; the group title fills both the name
            // and the last argument.
            Requirements req = new Requirements(
                    BaseLevel,
                    ElevatorGroupTitle,
                    Helper.RevitToMM(Point.X),
                    Helper.RevitToMM(Point.Y),
                    Helper.RevitToMM(Point.Z),
                    50,
                    Point.AngleTo(Point),
                    Prefix,
                    ElevatorGroupTitle);

            await BimRevitContext.SwitchToAsync();

            using (LDBIMImportSession session = new LDBIMImportSession(m_RevitDocument, req))
            {
                await session.FinishInitAsync(m_TopAsyncContext);
                await session.AddMetricCoordinateSystemFamilyAsync(m_TopAsyncContext);
                m_Family = session.FamilyInstance;
                // Storing the UniqueId under OriginalID lets LoadFromFamily later see whether the
                // stored data still belongs to this instance.
                _ = await WriteToExtensibleStorageAsync(m_TopAsyncContext, m_Family, IDName, IDName, IDGuids, m_Family.UniqueId);

                // Abandon, Dispose and WaitDisposeAsync end the session here, in the same order
                // the other session users follow.
                session.Abandon();
                session.Dispose();
                await session.WaitDisposeAsync();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Sends one analytics record to EAO and swallows any exception, so a failed analytics call
        /// never stops the caller.
        /// </summary>
        public async Task LogAnalytic(AsyncContext context, ApplicationAnalyticsType analyticsType, LODSettings? lod = null)
        {
            try
            {
                EAElevatorGroupAnalytics add = new EAElevatorGroupAnalytics();
                add.ApplicationVersion = m_Application.VersionBuild;
                add.ApplicationInfo1 = $"Revit {m_Application.SubVersionNumber}";
                add.ApplicationInfo2 = "EAO-R-Plugin: " + VmRevitPluginHome.PluginVersion;
                add.CalledByApplication = "Revit";
                add.ElevatorGroupId = ElevatorGroupId;
                add.SelectedSupplier = string.Empty;
                add.WL_Id = string.Empty;
                add.WL_Title = string.Empty;

                switch (analyticsType)
                {
                    case ApplicationAnalyticsType.ElevatorGroup_Created:
                        add.ApplicationAnalyticsType = "ElevatorGroup-Created";
                        break;

                    case ApplicationAnalyticsType.ElevatorGroup_Rebuilded:
                        add.ApplicationAnalyticsType = "ElevatorGroup-Rebuilded";
                        break;

                    case ApplicationAnalyticsType.ElevatorGroup_Revit_Added:
                        add.ApplicationAnalyticsType = "ElevatorGroup-Revit-Added";
                        break;

                    case ApplicationAnalyticsType.ElevatorGroup_Revit_Updated:
                        add.ApplicationAnalyticsType = "ElevatorGroup-Revit-Updated";
                        break;

                    // A download record replaces the application info with "LDBIM" and the chosen
                    // LOD; with no LOD, ApplicationInfo2 becomes null.
                    case ApplicationAnalyticsType.ElevatorGroup_Download_By_Revit:
                        add.ApplicationAnalyticsType = "ElevatorGroup-Download-By-Revit";
                        add.ApplicationInfo1 = "LDBIM";
                        add.ApplicationInfo2 = lod?.ToString();
                        break;

                    case ApplicationAnalyticsType.Revit_PlugIn_Installed:
                        add.ApplicationAnalyticsType = "Revit-PlugIn-Installed";
                        break;

                    default:
                        add.ApplicationAnalyticsType = "ElevatorGroup-Revit-None";
                        break;
                }

                // Enum values not listed above are sent as ElevatorGroup-Revit-None.
                await m_EaoModel.Elevators.AddAnalytics(context, add);
            }
            catch (Exception)
            {
            }
        }

        public override void RaiseAllPropertyChanged()
        {
            RaisePropertyChanged("ElevatorGroupId");
            RaisePropertyChanged("ElevatorGroupTitle");
            RaisePropertyChanged("X_MM");
            RaisePropertyChanged("Y_MM");
            RaisePropertyChanged("RotationAngle");
        }

        /// <summary>
        /// Commits pending web-UI data, clears EnabledBySystem on every duty filter, and writes the
        /// info model as JSON into the family's storage. It returns false when the write fails or
        /// anything throws, for example when the info model is still null.
        /// </summary>
        public override async Task<bool> SaveToRevit()
        {
            try
            {
                // Committing first means the JSON written below includes changes loaded into the
                // Tmp models.
                SaveTmpElevator();

                // Every filter is stored with EnabledBySystem false, so the saved JSON never
                // records the system-enabled state.
                foreach (MivoLia.Requirements item in m_EAElevatorGroupInfoModel.Requirements)
                {
                    foreach (MivoLia.DutyFilterBase filter in item)
                    {
                        filter.EnabledBySystem = false;
                    }
                }

                string toSave = m_EAElevatorGroupInfoModel.ToJson();
                // ShowElevator creates the group in EAO if it has no ID and sets the edit address;
                // it runs again after a successful write.
                await ShowElevator();
                if (await WriteToExtensibleStorageAsync(m_TopAsyncContext, m_Family, toSave))
                {
                    await ShowElevator();
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same write as SaveToRevit but without committing the Tmp models and without any EAO
        /// call, so it works without the service.
        /// </summary>
        public async Task<bool> SaveToRevitOffline()
        {
            try
            {
                foreach (MivoLia.Requirements item in m_EAElevatorGroupInfoModel.Requirements)
                {
                    foreach (MivoLia.DutyFilterBase filter in item)
                    {
                        filter.EnabledBySystem = false;
                    }
                }

                string toSave = m_EAElevatorGroupInfoModel.ToJson();
                if (await WriteToExtensibleStorageAsync(m_TopAsyncContext, m_Family, toSave))
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the new title to EAO only for a confirmed group with an ID, then copies the title
        /// into the info model and saves it to Revit.
        /// </summary>
        internal async Task ChangeElevatorName()
        {
            // With any of these missing, the EAO call is skipped, but the local copy and save
            // below can still run.
            if (m_EAElevatorGroupInfoModel != null && m_EAElevatorGroupModel != null && !string.IsNullOrWhiteSpace(ElevatorGroupId) && SuccessFromEAO)
            {
                EAElevatorGroupChangeModel change = new EAElevatorGroupChangeModel()
                {
                    Alpha = m_EAElevatorGroupInfoModel.Alpha,
                    ElevatorGroupId = m_EAElevatorGroupModel.ElevatorGroupId,
                    SeparatorBeamDX = m_EAElevatorGroupInfoModel.SeparatorBeamDX,
                    SeparatorBeamDZ = m_EAElevatorGroupInfoModel.SeparatorBeamDZ,
                    StandardUsedId = m_EAElevatorGroupInfoModel.StandardUsed,
                    Title = m_EAElevatorGroupModel.Title,
                    X0 = m_EAElevatorGroupInfoModel.X0,
                    Y0 = m_EAElevatorGroupInfoModel.Y0,
                };

                await m_EaoModel.Elevators.ChangeElevatorGroup(m_TopAsyncContext, change);
            }

            // Keeping the info model's title in step matters because LoadFromFamily takes the
            // title from the saved info JSON.
            if (m_EAElevatorGroupModel != null && m_EAElevatorGroupInfoModel != null)
            {
                m_EAElevatorGroupInfoModel.Title = m_EAElevatorGroupModel.Title;
                await SaveToRevit();
            }
        }

        /// <summary>
        /// Reloads both models from EAO and returns IsValid, which is true when the group model
        /// reports no error flags.
        /// </summary>
        internal async Task<bool> CheckElevator()
        {
            await LoadElevator();
            return IsValid;
        }

        /// <summary>
        /// Handles a browser console message from the web UI. Only successful events for the
        /// Elevator target are acted on, and their data is loaded into the Tmp models, not the live
        /// ones.
        /// </summary>
        internal async Task ConsolLogEvent(ConsoleMessageEventArgs e)
        {
            EAOUIConsolEvent evt = e.Parse();
            if (evt.Target == EventTarget.Elevator)
            {
                if (evt.Success)
                {
                    ElevatorGroupId = evt.Id;
                    SuccessFromEAO = true;
                    await LoadElevatorTmp();

                    RaisePropertyChanged("ElevatorGroupId");
                    RaisePropertyChanged("ElevatorGroupTitle");
                    IsValid = true;
                    HasChanged = true;
                    // After a create event the address switches to the edit page for the new ID.
                    if (evt.Action == EventAction.Create)
                    {
                        SetEAOUIURI(true);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the web UI dialog owned by the Revit main window and returns its result; a closed
        /// dialog with no result counts as false.
        /// </summary>
        internal async Task<bool> HandleElevatorClick()
        {
            m_Window = new VwRevitPluginWindow
            {
                DataContext = Global.Global.Instance.MainVM.VmHome
            };

            // Setting the owner keeps the dialog above Revit and modal to it.
            new WindowInteropHelper(m_Window).Owner = m_UIApplication.MainWindowHandle;

            Global.Global.Instance.MainVM.VmHome.ActiveMask = UIMask.EditEvelator;

            SetEAOUIURI();

            m_Window.CheckWindowPosition();

            // ShowDialog blocks until the dialog closes, including when Update or SaveAndClose
            // sets DialogResult.
            bool ret = m_Window.ShowDialog().GetValueOrDefault();
            return ret;
        }

        /// <summary>
        /// Command handler for relocating the imported LDBIM in silent mode. The parent's
        /// IsExecuting flag stops other commands from starting until it finishes.
        /// </summary>
        internal async void HandleUpdateLDBimLocation()
        {
            if (!ParentDocVm.IsExecuting && (m_User.CheckLogin()))
            {
                ParentDocVm.IsExecuting = true;
                IsUpdatingLocation = true;
                LocationUpdateFailed = false;

                HadErrorOnUpdate = false;
                try
                {

                    // wait until no other operation holds the lock
                    while (LockClose)
                        await Task.Delay(10);

                    // change location in Revit
                    await UpdateLDBimLocation(AlreadyLocked: false, UpdateContext: null, true);


                    // react to result
                    if (HadErrorOnUpdate)
                    {
                        LocationUpdateFailed = true;
                        // The failure flag is shown for three seconds, then cleared on the UI
                        // synchronization context so the binding update happens on the UI thread.
                        Task.Delay(3000).ContinueWith(_ => LocationUpdateFailed = false, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                }
                finally
                {
                    IsUpdatingLocation = false;
                    ParentDocVm.IsExecuting = false;
                }
            }
        }

        /// <summary>
        /// Net effect on the lock is zero on both paths. Example: highlight goes 1 then 0;
        /// unhighlight goes 1, 0 for UnSelect, 1, then 0 in the finally.
        /// </summary>
        internal async Task HighlightInRevit(bool highlight = true)
        {
            try
            {
                // Holds the lock during selection. UnSelect checks !LockClose, so the lock is
                // released around that call.
                LockClose = true;
                if (highlight)
                {
                    ParentDocVm?.RemoveSelection();
                    await Select();
                    Selected = true;
                }
                else
                {
                    LockClose = false;
                    try
                    {
                        await UnSelect();
                    }
                    finally
                    {
                        LockClose = true;
                    }
                    Selected = false;
                }
            }
            finally
            {
                // Balances the first LockClose=true.
                LockClose = false;
            }
        }

        /// <summary>
        /// Downloads the LDBIM for this group, creating the group first if it has no ID, and
        /// returns the stream with this view model. The stream is null after cancellation or an
        /// error, and an error sets HadErrorOnUpdate, which is not reset here. Update(AsyncContext,
        /// Stream) is the matching consumer.
        /// </summary>
        internal async Task<Tuple<VmRevitPluginElevatorGroup, Stream>> LoadLdBimFromEAO(AsyncContext UpdateContext)
        {
            await BimRevitContext.SwitchToAsync();

            Stream ldbim = null;
            OnCheckElevator?.Invoke(this);
            string _classFilter = string.Empty;

            try
            {
                await ParentDocVm.ElGrp_OnEAOCreate();

                // Create or download existing
                if (string.IsNullOrWhiteSpace(ElevatorGroupId))
                {
                    // The create result is not checked; if creation failed the ID stays blank and
                    // the export call below fails into the catch blocks.
                    await CreateInEAO(UpdateContext);
                }

                UpdateContext.LogInformation($"Download Elevator '{ElevatorGroupTitle}'");
                ldbim = await m_EaoModel.Exports.ExportLdbim(UpdateContext, ElevatorGroupId, Global.Global.LODLevel, _classFilter, Global.Global.RevitVersion);

                // log analytics
                await LogAnalytic(UpdateContext, ApplicationAnalyticsType.ElevatorGroup_Download_By_Revit, Global.Global.Instance.SelectedLOD);

                UpdateContext.LogInformation($"Download complete '{ElevatorGroupTitle}");
            }
            catch (OperationCanceledException)
            {
                UpdateContext.LogDone();
            }
            catch (MivoLia.Models.ApiException ex)
            {
                // The error text is taken from the message property of a JSON response. Example:
                // {"message":"Not found"} logs "Not found", while a response with no such
                // property, or one that is not JSON, is logged as it is.
                string msg = string.Empty;
                try
                {
                    // get message
                    dynamic data = JsonConvert.DeserializeObject(ex.Response);
                    msg = data?.message;

                }
                catch (Exception)
                {
                    msg = string.Empty;
                }
                // if no message, use default
                if (string.IsNullOrWhiteSpace(msg))
                {
                    msg = ex.Response;
                }
                UpdateContext.LogError($"'{ElevatorGroupTitle}': {msg}");

                // fail remains on
                HadErrorOnUpdate = true;
            }
            catch (Exception)
            {
                // fail remains on
                HadErrorOnUpdate = true;
            }

            // The caller gets this instance back with the stream so that results from several
            // groups can be matched to their owners.
            return new Tuple<VmRevitPluginElevatorGroup, Stream>(this, ldbim);
        }

        /// <summary>
        /// Reads the family's current position into the backing fields, so no move is started, and
        /// marks the group as moved.
        /// </summary>
        internal void Moved()
        {
            LoadPositionFromFamily();
            HasMoved = true;
        }

        /// <summary>
        /// Asks the user for a point in the active view. On cancel or any error it shows the
        /// message and returns null, which Pick ignores.
        /// </summary>
        internal async Task<XYZ> RevitPickPoint()
        {
            try
            {
                await BimRevitContext.SwitchToAsync();
                TaskDialog.Show("Pick Point", "Please pick a point.", TaskDialogCommonButtons.Ok);
                // The selection manager is set to point mode, and SelectObjectsCore waits for the
                // user's pick.
                var manager = new SelectionManager(m_UIApplication.ActiveUIDocument)
                {
                    SelectionType = SelectionType.Point
                };

                manager.SelectObjectsCore();

                return manager.SelectedPoint;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException exc)
            {
                TaskDialog.Show("Exception Pick Point", exc.Message);
            }
            catch (Exception exc)
            {
                TaskDialog.Show("Exception Pick Point", exc.Message);
            }

            return null;
        }

        /// <summary>
        /// Sets the url of the web interface
        /// </summary>
        internal override void SetEAOUIURI(bool Edit)
        {

            // Version strings passed as AppInfo1 and AppInfo2 in both addresses.
            string adsk = $"Revit {m_Application.SubVersionNumber}";
            string eao = "EAO-R-Plugin: " + VmRevitPluginHome.PluginVersion;
            // Link to EAO    
            if (!string.IsNullOrWhiteSpace(ElevatorGroupId) && Edit)
            {
                if (Edit)
                {
                    // Edit with an ID gives the edit page. Example: ID G1 gives home URI +
                    // "revit/elevator/G1?AppInfo1=Revit …&AppInfo2=EAO-R-Plugin: …".
                    EAOUIAdress = new Uri(m_EaoModel.Pages.GetUri(MibeRio.EaoRevit.Common.ModelInterfaces.IEaoPages.PageType.Home) + string.Format(_EAOBaseURL, ElevatorGroupId, adsk, eao));
                }
            }
            else
            {
                // Only a non-edit request reaches the create page, and only with a parent
                // building; an edit request without an ID leaves the address unchanged.
                if (!string.IsNullOrWhiteSpace(ParentSiteBuilding) && !Edit)
                {
                    EAOUIAdress = new Uri(m_EaoModel.Pages.GetUri(MibeRio.EaoRevit.Common.ModelInterfaces.IEaoPages.PageType.Home) + string.Format(_EAOBaseCreateURL, ParentSiteBuilding, adsk, eao));
                }
            }
        }

        /// <summary>
        /// Makes sure the group exists in EAO, then points the web UI at its edit page; if creation
        /// left no ID, the address stays unchanged.
        /// </summary>
        internal async Task ShowElevator()
        {
            // Create the elevator
            if (string.IsNullOrWhiteSpace(ElevatorGroupId))
            {
                await CreateInEAO();
            }

            if (!string.IsNullOrWhiteSpace(ElevatorGroupId))
            {
                string adsk = $"Revit {m_Application.SubVersionNumber}";
                string eao = "EAO-R-Plugin: " + VmRevitPluginHome.PluginVersion;
                EAOUIAdress = new Uri(m_EaoModel.Pages.GetUri(MibeRio.EaoRevit.Common.ModelInterfaces.IEaoPages.PageType.Home) + string.Format(_EAOBaseURL, ElevatorGroupId, adsk, eao));
            }
        }

        /// <summary>
        /// Imports an LDBIM stream that was downloaded earlier, from LoadLdBimFromEAO. Unlike
        /// Update(), it does not disable the Revit window or manage the logger.
        /// </summary>
        internal async Task Update(AsyncContext UpdateContext, Stream LdBim)
        {
            // Skips the update when any import is running, the lock is held, the group is invalid
            // or disabled, or its element can no longer be read.
            if (IsImporting || ParentDocVm.IsImporting || LockClose || !IsValid || !IsEnabled || !CheckElevatorGroupsStillValid())
            {
                return;
            }

            // handle calls
            IsImporting = true;
            // An open dialog is closed as accepted so it does not stay over Revit during the
            // import.
            if (m_Window != null && m_Window.IsActive && m_Window.IsLoaded)
            {
                m_Window.DialogResult = true;
            }

            try
            {
                await BimRevitContext.SwitchToAsync();
                OnCheckElevator?.Invoke(this);
                await LogAnalytic(UpdateContext, ApplicationAnalyticsType.ElevatorGroup_Revit_Updated);
                UpdateContext.LogInformation($"Importing '{ElevatorGroupTitle}'");

                // crete mcs, in case we are not inserted
                if (Family == null && TargetPoint != null && BaseFloor != null)
                {
                    // A group not yet placed gets its coordinate-system family first, because the
                    // import binds to m_Family.
                    await CreateMCSInRevit(TargetPoint, BaseFloor.RevitLevel);

                    // reset this
                    TargetPoint = null;
                }

                try
                {
                    HadErrorOnUpdate = false;
                    // Taken only after the placement step, so both that step and the lock run
                    // under IsImporting; the finally releases it.
                    LockClose = true;

                    await ParentDocVm.ElGrp_OnEAOCreate();

                    // Create or download existing
                    if (string.IsNullOrWhiteSpace(ElevatorGroupId))
                    {
                        await CreateInEAO(UpdateContext);
                    }

                    // False means the stream was null; the method returns early, and HasChanged
                    // stays true so the group is still marked for update.
                    bool flowControl = await ImportLdBimToRevit(UpdateContext, LdBim);
                    if (!flowControl) return;

                    // if all is done, mark as not changed
                    HasChanged = false;
                    UpdateContext.LogInformation("Update finished.");
                }
                catch (OperationCanceledException)
                {
                    UpdateContext.LogDone();
                }
                catch (Exception)
                {
                    HadErrorOnUpdate = true;
                }
                finally
                {
                    LockClose = false;
                    // Runs on success, failure and early return alike, so the parent always hears
                    // that the EAO update has ended.
                    ParentDocVm.ElGrp_AfterEAOUpdate();
                }
            }
            finally
            {
                IsImporting = false;
            }
        }

        /// <summary>
        /// Executed by the home view model when the user presses the Update all button
        /// </summary>
        internal async Task Update()
        {
            // Same guards as the stream overload; this overload downloads the LDBIM itself.
            if (IsImporting || ParentDocVm.IsImporting || LockClose || !IsValid || !IsEnabled || !CheckElevatorGroupsStillValid())
            {
                return;
            }

            // handle calls
            IsImporting = true;
            if (m_Window != null && m_Window.IsActive && m_Window.IsLoaded)
            {
                m_Window.DialogResult = true;
            }

            // disable window
            IntPtr windowHandle = m_UIApplication.MainWindowHandle;

            // Each run logs to its own context; subscribers get it before any entry is written,
            // and TabIndent 1 indents its lines.
            AsyncContext updateContext = new AsyncContext();
            OnNewUpdateContext?.Invoke(this, updateContext);
            updateContext.TabIndent = 1;

            // Makes the revit window disabled while updating
            await BimRevitContext.SwitchToAsync();

            // Revit input stays blocked until the outer finally enables it again, whatever the
            // outcome.
            _ = EnableWindow(windowHandle, false);
            OnShowLogger?.Invoke(this);

            // log start of the operation
            updateContext.LogInformation("Starting...");

            try
            {
                OnCheckElevator?.Invoke(this);
                // Pending web-UI data is committed before placement and import so the requirements
                // used below are current.
                SaveTmpElevator();

                // crete mcs, in case we are not inserted, before creating the mcs in Eao
                if (Family == null && TargetPoint != null && BaseFloor != null)
                {
                    await CreateMCSInRevit(TargetPoint, BaseFloor.RevitLevel);

                    // update location on the plugin
                    X_MM = Helper.RevitToMM(TargetPoint.X);
                    // These writes happen while IsImporting is true, so the move they would start
                    // returns at once; they only update the shown coordinates.
                    Y_MM = Helper.RevitToMM(TargetPoint.Y);

                    await LogAnalytic(updateContext, ApplicationAnalyticsType.ElevatorGroup_Revit_Added);

                    // reset this
                    TargetPoint = null;
                }
                string _classFilter = string.Empty;
                try
                {
                    HadErrorOnUpdate = false;
                    LockClose = true;
                    updateContext.LogInformation($"Importing '{ElevatorGroupTitle}'");

                    await ParentDocVm.ElGrp_OnEAOCreate();

                    // Create or download existing
                    if (string.IsNullOrWhiteSpace(ElevatorGroupId))
                    {
                        await CreateInEAO(updateContext);
                    }

                    updateContext.LogInformation("Create and download Elevator");

                    // The download stream is disposed when the using block ends, after the import
                    // has finished with it.
                    using (Stream ldbim = await m_EaoModel.Exports.ExportLdbim(updateContext, ElevatorGroupId, Global.Global.LODLevel, _classFilter, Global.Global.RevitVersion))
                    {
                        await LogAnalytic(updateContext, ApplicationAnalyticsType.ElevatorGroup_Download_By_Revit, Global.Global.Instance.SelectedLOD);
                        bool flowControl = await ImportLdBimToRevit(updateContext, ldbim);
                        if (!flowControl) return;
                    }

                    // if all is done, mark as not changed
                    HasChanged = false;
                    updateContext.LogInformation("Update finished.");
                }
                catch (MivoLia.Models.ApiException ex)
                {
                    string msg = string.Empty;
                    try
                    {
                        // get message
                        dynamic data = JsonConvert.DeserializeObject(ex.Response);
                        msg = data?.message;
                    }
                    catch (Exception)
                    {
                        msg = string.Empty;
                    }
                    // if no message, use default
                    if (string.IsNullOrWhiteSpace(msg))
                    {
                        msg = ex.Response;
                    }
                    updateContext.LogError($"'{ElevatorGroupTitle}': {msg}");
                    // Setting the step to Steps moves the progress to its last step before the log
                    // is closed on an API error.
                    updateContext.SetStep(updateContext.Steps);
                    updateContext.LogDone();

                    // fail remains on
                    HadErrorOnUpdate = true;
                }
                catch (OperationCanceledException)
                {
                    updateContext.LogDone();
                }
                catch (Exception ex)
                {
                    updateContext.LogError(string.Concat(ex.Message));

                    // fail remains on
                    HadErrorOnUpdate = true;
                }
                finally
                {
                    LockClose = false;
                    ParentDocVm.ElGrp_AfterEAOUpdate();
                }
            }
            finally
            {
                // enable revit window
                _ = EnableWindow(windowHandle, true);
                OnCloseLogger?.Invoke(this);
                IsImporting = false;
            }
        }

        /// <summary>
        /// Relocates the imported LDBIM to the family's current placement. AlreadyLocked=true
        /// leaves window enabling and the logger to the caller.
        /// </summary>
        internal async Task UpdateLDBimLocation(bool AlreadyLocked, AsyncContext UpdateContext, bool silent = false)
        {
            await MoveAsync(true, false, AlreadyLocked, UpdateContext, silent);
        }

        /// <summary>
        /// async void: Dispose() returns at the first await, so the EAO deletes finish later, and
        /// their failures are swallowed.
        /// </summary>
        protected virtual async void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    try
                    {
                        SuccessFromEAO = false;
                        // A soft delete followed by a permanent delete for the current contract,
                        // the same pair DeleteFromEAO uses.
                        if (!string.IsNullOrWhiteSpace(ElevatorGroupId))
                        {
                            await m_EaoModel.Elevators.DeleteElevatorGroup(m_TopAsyncContext, ElevatorGroupId);
                            await m_EaoModel.Elevators.PermanentlyDeleteElevatorGroup(m_TopAsyncContext, ElevatorGroupId, Global.Global.Instance.GetCurrentContractID());
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Returns false and raises OnGotInvalid when reading the family's element from the
        /// document throws; with no family the group still counts as valid.
        /// </summary>
        private bool CheckElevatorGroupsStillValid()
        {
            // Check if the document is still available (or was force closed)
            try
            {
                if (Family != null)
                {
                    // The lookup is only for its side effect: an exception here shows that the
                    // document can no longer be used.
                    Element family = m_RevitDocument.GetElement(Family.UniqueId);
                }
            }
            catch (Exception)
            {
                // Alert that the element is lost!
                OnGotInvalid?.Invoke(this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Command handler; runs only when no other command holds the parent's IsExecuting flag and
        /// the user is logged in.
        /// </summary>
        private async void Delete()
        {
            if (!ParentDocVm.IsExecuting && (m_User.CheckLogin()))
            {
                ParentDocVm.IsExecuting = true;
                try
                {
                    await DeleteAsync();
                }
                finally
                {
                    ParentDocVm.IsExecuting = false;
                }
            }
        }

        /// <summary>
        /// Removes the imported document and its instances from Revit; it does not delete the group
        /// in EAO.
        /// </summary>
        private async Task DeleteAsync()
        {
            if (!IsImporting && !ParentDocVm.IsImporting && !LockClose && IsEnabled && CheckElevatorGroupsStillValid())
            {
                try
                {
                    LockClose = true;

                    OnCheckElevator?.Invoke(this);
                    try
                    {
                        await BimRevitContext.SwitchToAsync();

                        // This session is built from the family instance alone, unlike
                        // CreateMCSInRevit, which passes the document and requirements.
                        using (LDBIMImportSession session = new LDBIMImportSession(m_Family))
                        {
                            await session.FinishInitAsync(m_TopAsyncContext);

                            // PerformMethod
                            await session.DeleteEaxDocumentAndInstancesFromRevit(m_TopAsyncContext);

                            // Finish
                            session.Abandon();
                            session.Dispose();
                            await session.WaitDisposeAsync();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // OnDelete is raised even when the Revit deletion threw, so the parent
                        // removes this group either way.
                        OnDelete?.Invoke(this);
                    }
                }
                finally
                {
                    LockClose = false;
                }
            }
        }

        /// <summary>
        /// Command handler for opening the web UI; it holds the parent's IsExecuting flag until
        /// Show completes.
        /// </summary>
        private async void HandleShow()
        {
            if (!ParentDocVm.IsExecuting && (m_User.CheckLogin()))
            {
                ParentDocVm.IsExecuting = true;
                try
                {
                    await Show();
                }
                finally
                {
                    ParentDocVm.IsExecuting = false;
                }
            }
        }

        /// <summary>
        /// Replaces the family's LDBIM content with the given stream, stores the names as family
        /// parameters, and saves the storage data. It returns false only for a null stream. It
        /// returns true once the session finishes, even when the import itself threw inside the
        /// inner try.
        /// </summary>
        private async Task<bool> ImportLdBimToRevit(AsyncContext UpdateContext, Stream ldbim)
        {
            bool ret = false;
            if (ldbim != null)
            {
                // get the coordinate location
                LocationPoint lp = Helper.GetPointFromFamily(m_Family);
                // Checked after reading the location and before any Revit work starts.
                UpdateContext.ThrowIfCancellationRequested();
                Stopwatch timeMeasure = new Stopwatch();
                timeMeasure.Start();

                await BimRevitContext.SwitchToAsync();
                // Not in a using block: the finally below ends the session explicitly, whether the
                // import succeeds or is cancelled.
                LDBIMImportSession session = new LDBIMImportSession(m_Family);
                try
                {
                    await session.FinishInitAsync(UpdateContext);

                    // Convert to a LdBim Requirements, for the session to import it as an IfcProduct
                    // reference at the same floor level
                    MivoLia.FloorLevelsDutyFilter fl = m_EAElevatorGroupInfoModel.Requirements[0].Single(r => r is MivoLia.FloorLevelsDutyFilter) as MivoLia.FloorLevelsDutyFilter;
                    // Single throws when the first requirement set has no FloorLevelsDutyFilter,
                    // or more than one; such an exception skips the import and leaves through the
                    // outer finally.
                    if (fl != null)
                    {
                        // Depend on fl != null
                        BIMFloor floor = session.BIMFloors.GetFloors().Single(f => f.RevitLevel.GetFloorLevel().Id == fl.BottomFloorLevelId);
                        // The helper's metre value is scaled by 1000 to give millimetres, so 3.048
                        // becomes 3048. The height comes from the matched floor's elevation, not
                        // from the family point.
                        Requirements req = new Requirements(
                                floor.RevitLevel,
                                string.Empty,
                                Helper.ConvertFeetsToM(lp.Point.X) * 1000,
                                Helper.ConvertFeetsToM(lp.Point.Y) * 1000,
                                floor.Elevation,
                                50,
                                Helper.RadToDegree(lp.Rotation),
                                Prefix,
                                ElevatorGroupTitle);

                        // The whole download is read into memory because ReplaceLDBIM takes bytes,
                        // not a stream.
                        byte[] bytes = ReadFully(ldbim);

                        // In the local development environment a copy of the download is written
                        // to the temp folder, and its path is put on the clipboard; any error
                        // there is ignored.
                        if (Configuration.TheConfiguration.Environment == Configuration.ServiceEnvironment.LocalDev)
                        {

                            try
                            {
                                string newPath = System.IO.Path.GetTempPath() + Path.GetRandomFileName() + ".ldbim";
                                Clipboard.SetText(newPath);
                                using (FileStream stream = new FileStream(newPath, FileMode.Create, FileAccess.Write))
                                {
                                    await stream.WriteAsync(bytes);
                                    await stream.DisposeAsync();
                                }
                            }
                            catch (Exception)
                            {
                                // Do nothing
                            }
                        }


                        // now transform, to bind it to the family instance
                        try
                        {
                            // After the replace, three text instance parameters are prepared: the
                            // group title, the active site title, and the active building title;
                            // the site and building values are null when no active document
                            // exists.
                            await session.ReplaceLDBIM(UpdateContext, req, bytes, string.Empty);
                            var extraParams = new List<CADInsertedFileParameter>();
                            CADInsertedFileParameter param = new CADInsertedFileParameter()
                            {
                                ParameterType = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Text,
                                ParameterName = "MibeRio.IfcProjectName",
                                ParameterValueText = ElevatorGroupTitle,
                                IsTypeParameter = false,
                                ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter,
                            };
                            extraParams.Add(param);

                            param = new CADInsertedFileParameter()
                            {
                                ParameterType = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Text,
                                ParameterName = "MibeRio.IfcSiteName",
                                ParameterValueText = Global.Global.Instance?.MainVM?.VmHome?.ActiveDocument?.Site?.SiteTitle,
                                IsTypeParameter = false,
                                ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter,
                            };
                            extraParams.Add(param);

                            param = new CADInsertedFileParameter()
                            {
                                ParameterType = CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Text,
                                ParameterName = "MibeRio.IfcBuildingName",
                                ParameterValueText = Global.Global.Instance?.MainVM?.VmHome?.ActiveDocument?.Building?.BuildingTitle,
                                IsTypeParameter = false,
                                ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter,
                            };
                            extraParams.Add(param);

                            // Opens the family for editing so that the title, site and building names
                            // can be written as instance parameters on the imported family, then loads
                            // it back with overwrite and closes it without saving.
                            Document doc = m_RevitDocument.EditFamily(session.FamilyInstance.Symbol.Family);
                            _ = await session.DocumentParameters.ApplyToFamilyAsync(m_TopAsyncContext, doc, session.FamilyInstance, extraParams, session.FamilyInstance.Symbol.Name);
                            doc.LoadFamily(m_RevitDocument, new FamilyLoadOptions { Overwrite = true });
                            doc.Close(false);

                            // Reached only when the replace and parameter steps succeeded, so a
                            // failed import keeps the previous insert record.
                            SavedLdBimInsert = session.SavedLdBim;
                        }
                        finally
                        {
                            // Update family
                            m_Family = session.FamilyInstance;
                            // Runs in the finally so that, even after a failed replace, the view
                            // model follows the session's current instance and that instance
                            // carries its own UniqueId as OriginalID.
                            _ = await WriteToExtensibleStorageAsync(m_TopAsyncContext, m_Family, IDName, IDName, IDGuids, m_Family.UniqueId);

                            // Cleanup is done before the BIM information is saved to the family,
                            // and SaveToRevit then writes the settings JSON.
                            session.BimInformation.BaseDocumentsSettings.RevitCleanUp();

                            _ = await session.BimInformation.SaveToAsync(UpdateContext, Family);
                            _ = await SaveToRevit();

                            // Cleanup
                            await ldbim.DisposeAsync();
                        }
                    }
                }
                finally
                {
                    // Finish (whether we were cancelled or not, we need to alert revit  to end the declarations).
                    session.Abandon();
                    session.Dispose();
                    await session.WaitDisposeAsync();
                }

                timeMeasure.Stop();

                // The elapsed time of the import is logged only in the local development
                // environment.
                if (Configuration.TheConfiguration.Environment == Configuration.ServiceEnvironment.LocalDev)
                {
                    UpdateContext.LogInformation(timeMeasure.Elapsed.ToString());
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Replaces each live model only when EAO returns one, sets IsValid from the group's error
        /// flags, and returns true only when both models came back.
        /// </summary>
        private async Task<bool> LoadElevator()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(ElevatorGroupId))
                {
                    EAElevatorGroupInfoModel retInfoModel = await m_EaoModel.Elevators.GetElevatorGroupInformation(m_TopAsyncContext, ElevatorGroupId);
                    if (retInfoModel != null)
                    {
                        m_EAElevatorGroupInfoModel = retInfoModel;
                    }

                    EAElevatorGroupModel retModel = await m_EaoModel.Elevators.GetElevatorGroup(m_TopAsyncContext, ElevatorGroupId);
                    if (retModel != null)
                    {
                        m_EAElevatorGroupModel = retModel;
                    }

                    // A blank HasErrorsFlags means valid; any text marks the group invalid.
                    IsValid = string.IsNullOrWhiteSpace(m_EAElevatorGroupModel?.HasErrorsFlags);

                    OnWantsUpdate?.Invoke(this);

                    RaiseAllPropertyChanged();

                    return (retInfoModel != null) && (retModel != null);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same fetch as LoadElevator, but the results go into the Tmp models, so the live models
        /// stay unchanged until SaveTmpElevator.
        /// </summary>
        private async Task<bool> LoadElevatorTmp()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(ElevatorGroupId))
                {
                    EAElevatorGroupInfoModel retInfoModel = await m_EaoModel.Elevators.GetElevatorGroupInformation(m_TopAsyncContext, ElevatorGroupId);
                    if (retInfoModel != null)
                    {
                        m_EAElevatorGroupInfoModelTmp = retInfoModel;
                    }

                    EAElevatorGroupModel retModel = await m_EaoModel.Elevators.GetElevatorGroup(m_TopAsyncContext, ElevatorGroupId);
                    if (retModel != null)
                    {
                        m_EAElevatorGroupModelTmp = retModel;
                    }

                    IsValid = string.IsNullOrWhiteSpace(m_EAElevatorGroupModel?.HasErrorsFlags);

                    OnWantsUpdate?.Invoke(this);

                    RaiseAllPropertyChanged();

                    return (retInfoModel != null) && (retModel != null);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Holds data received from the web UI until a save or update commits it.
        /// </summary>
        private EAElevatorGroupInfoModel m_EAElevatorGroupInfoModelTmp;

        private EAElevatorGroupModel m_EAElevatorGroupModelTmp;

        /// <summary>
        /// Drops both pending models; SaveTmpElevator calls this after committing.
        /// </summary>
        private void ClearTmpElevator()
        {
            m_EAElevatorGroupInfoModelTmp = null;
            m_EAElevatorGroupModelTmp = null;
        }

        /// <summary>
        /// Moves each pending model that is set into the live field, then clears both. A null Tmp
        /// model leaves the live one unchanged.
        /// </summary>
        private void SaveTmpElevator()
        {
            if(m_EAElevatorGroupInfoModelTmp != null)
            {
                m_EAElevatorGroupInfoModel = m_EAElevatorGroupInfoModelTmp;
            }
            if (m_EAElevatorGroupModelTmp != null)
            {
                m_EAElevatorGroupModel = m_EAElevatorGroupModelTmp;
                RaisePropertyChanged("ElevatorGroupTitle");
            }
            ClearTmpElevator();
        }

        /// <summary>
        /// Fills the view model from the family: its position, the saved settings JSON, the BIM
        /// information, the original ID and the saved insert.
        /// </summary>
        private async Task LoadFromFamily()
        {
            await BimRevitContext.SwitchToAsync();

            // Load from family
            LoadPositionFromFamily();

            // Load from ES
            string savedString = await ReadFromExtensibleStorageAsync(m_TopAsyncContext, m_Family);
            // The family prefix comes from the stored BIM information.
            BimInformation bimInfo = await BimInformation.ReadBDSFromAsync(m_TopAsyncContext, m_Family);
            string originalID = await ReadFromExtensibleStorageAsync(m_TopAsyncContext, m_Family, IDName, IDGuids);
            InsertInfo savedInsert = await LDBIMImportSession.ReadSavedLdBim(m_TopAsyncContext, m_Family);

            Prefix = bimInfo.FamilyPrefix;

            // Load MCS
            if (!string.IsNullOrWhiteSpace(savedString))
            {
                // Set title from saved param
                m_EAElevatorGroupInfoModel = JsonHelper.DeserializeFromString<EAElevatorGroupInfoModel>(savedString);
                // The title shown comes from the saved info JSON, which is why ChangeElevatorName
                // keeps that title in step.
                m_EAElevatorGroupModel.Title = m_EAElevatorGroupInfoModel.Title;
                SavedLdBimInsert = savedInsert;
                IsValid = true;
            }

            // A stored original ID that names a different element means the data on this instance
            // was not written for it, so the BIM information is rebuilt for this instance; a
            // missing ID leaves it unchanged.
            if (!string.IsNullOrWhiteSpace(originalID) && originalID != m_Family.UniqueId)
            {
                await ResetBimInfo();
            }

            RaiseAllPropertyChanged();
        }

        /// <summary>
        /// Writes the backing fields directly, so reading the position never starts a move.
        /// </summary>
        private void LoadPositionFromFamily()
        {
            LocationPoint pt = Helper.GetPointFromFamily(m_Family);

            // Rounding values, to keep them tidy e.g 111.20000000000029 => 111.2
            m_X_MM = Math.Round(Helper.RevitToMM(pt.Point.X), 10);
            m_Y_MM = Math.Round(Helper.RevitToMM(pt.Point.Y), 10);
            m_Z_MM = Math.Round(Helper.RevitToMM(pt.Point.Z), 10);
            m_RotationAngle = Math.Round(Helper.RadToDegree(pt.Rotation), 10);
        }

        /// <summary>
        /// With UpdateLDBim it relocates the imported LDBIM to the family's placement; otherwise it
        /// moves the coordinate-system family to X_MM, Y_MM and RotationAngle. Every caller shown
        /// passes PickPoint=false. Any exception ends in the empty catch below, so failures show
        /// only through HadErrorOnUpdate and the log.
        /// </summary>
        private async Task MoveAsync(bool UpdateLDBim, bool PickPoint, bool AlreadyLocked, AsyncContext UpdateContext, bool silent = false)
        {
            // Returns at once while anything is importing, the lock is held, or the group is
            // disabled or lost; this is what stops setter-driven moves during updates.
            if (!IsImporting && !ParentDocVm.IsImporting && !LockClose && IsEnabled && CheckElevatorGroupsStillValid())
            {
                try
                {
                    try
                    {
                        OnCheckElevator?.Invoke(this);
                        // Locking before the coordinate writes below keeps those setters from
                        // starting another move.
                        LockClose = true;

                        // Get values directly from family, when reading the LdBim file (to account for rounding error, or user errors modifying the file externally)
                        if (UpdateLDBim)
                        {
                            LocationPoint pt = Helper.GetPointFromFamily(m_Family);
                            X_MM = Math.Round(Helper.RevitToMM(pt.Point.X), 10);
                            Y_MM = Math.Round(Helper.RevitToMM(pt.Point.Y), 10);
                            RotationAngle = Math.Round(Helper.RadToDegree(pt.Rotation), 10);
                        }

                        // Without a caller context a new one is created and announced through
                        // OnNewUpdateContext.
                        if (UpdateContext == null)
                        {
                            UpdateContext = new AsyncContext();
                            OnNewUpdateContext?.Invoke(this, UpdateContext);
                        }

                        await BimRevitContext.SwitchToAsync();

                        using (LDBIMImportSession session = new LDBIMImportSession(m_Family))
                        {
                            await session.FinishInitAsync(UpdateContext);

                            // Single throws unless the first requirement set has exactly one
                            // floor-level filter, and the floor match below throws unless exactly
                            // one floor has the bottom level ID; either throw ends in the
                            // swallowing catch.
                            MivoLia.FloorLevelsDutyFilter fl = m_EAElevatorGroupInfoModel.Requirements[0].Single(r => r is MivoLia.FloorLevelsDutyFilter) as MivoLia.FloorLevelsDutyFilter;
                            if (fl != null)
                            {
                                // Depend on fl != null
                                BIMFloor floor = session.BIMFloors.GetFloors().Single(f => f.RevitLevel.GetFloorLevel().Id == fl.BottomFloorLevelId);
                                // The height comes from the floor elevation, so Z_MM plays no part
                                // in a move.
                                RequirementLocation req = new RequirementLocation(floor.RevitLevel, X_MM, Y_MM, floor.Elevation, 50, RotationAngle);
                                if (UpdateLDBim && !PickPoint)
                                {
                                    // Makes the revit window disabled while updating
                                    IntPtr windowHandle = m_UIApplication.MainWindowHandle;
                                    try
                                    {
                                        // With AlreadyLocked the caller already manages the window
                                        // and logger, so both are left alone here.
                                        if (!AlreadyLocked)
                                        {
                                            _ = EnableWindow(windowHandle, false);
                                            if (!silent) OnShowLogger?.Invoke(this);
                                        }

                                        // A successful relocation clears HasMoved.
                                        await session.HandleRelocateLDBIMImports(UpdateContext, req);
                                        HasMoved = false;
                                    }
                                    catch (Exception ex)
                                    {
                                        // In silent mode the logger is opened only now, so the
                                        // user sees it only when an error occurs.
                                        HadErrorOnUpdate = true;

                                        if (silent) OnShowLogger?.Invoke(this);
                                        UpdateContext.LogError(ex.Message);
                                        throw;
                                    }
                                    finally
                                    {
                                        // The logger closes when it was opened for this run:
                                        // always when not silent, and in silent mode only after an
                                        // error.
                                        if (!AlreadyLocked)
                                        {
                                            _ = EnableWindow(windowHandle, true);
                                            if (!silent || HadErrorOnUpdate) OnCloseLogger?.Invoke(this);
                                        }
                                    }
                                    UpdateContext.LogInformation("Update location in Revit finished");
                                }
                                else
                                {
                                    // Update family placement
                                    await session.UpdateCoordinateSystem(UpdateContext, req);
                                    // The family moved but the imported LDBIM did not; HasMoved
                                    // stays true until a relocation clears it.
                                    HasMoved = true;
                                }
                            }

                            // Finish
                            session.Abandon();
                            session.Dispose();
                            await session.WaitDisposeAsync();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    LockClose = false;
                }
            }
        }

        /// <summary>
        /// Command handler for picking a location: the coordinates are written under the lock so no
        /// move starts per axis, then a single move runs after the lock is released.
        /// </summary>
        private async void Pick()
        {
            if (!ParentDocVm.IsExecuting && (m_User.CheckLogin()))
            {
                ParentDocVm.IsExecuting = true;
                try
                {
                    if (!IsImporting && !ParentDocVm.IsImporting && !LockClose && IsEnabled && CheckElevatorGroupsStillValid())
                    {
                        try
                        {
                            LockClose = true;
                            OnCheckElevator?.Invoke(this);

                            // Measure
                            XYZ pt = await RevitPickPoint();

                            // A cancelled or failed pick returns null and keeps the old
                            // coordinates; the move below still runs with them.
                            if (pt != null)
                            {
                                X_MM = Helper.RevitToMM(pt.X);
                                Y_MM = Helper.RevitToMM(pt.Y);
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            LockClose = false;
                        }

                        // Runs outside the lock, because MoveAsync returns at once while LockClose
                        // is held.
                        await PlacementChangedAsync();
                    }
                }
                finally
                {
                    ParentDocVm.IsExecuting = false;
                }
            }
        }


        /// <summary>
        /// async void wrapper so the property setters can start a move without awaiting it.
        /// </summary>
        private async void PlacementChanged()
        {
            await PlacementChangedAsync();
        }

        /// <summary>
        /// Moves the coordinate-system family to the current values without relocating the imported
        /// LDBIM.
        /// </summary>
        private async Task PlacementChangedAsync()
        {
            await MoveAsync(false, false, false, null);
        }

        /// <summary>
        /// Creates fresh BIM information for this instance, records the instance in it, and saves
        /// it to the family.
        /// </summary>
        private async Task ResetBimInfo()
        {
            using (LDBIMImportSession session = new LDBIMImportSession(m_Family))
            {
                await session.FinishInitAsync(m_TopAsyncContext);
                _ = await session.CreateBimInformation(m_TopAsyncContext);
                session.BimInformation.SaveFamilyInstanceToBDS(m_Family);
                await session.BimInformation.SaveToAsync(m_TopAsyncContext, m_Family);
                session.Abandon();
                session.Dispose();
                await session.WaitDisposeAsync();
            }
        }

        /// <summary>
        /// Highlights the group's imported elements; unlike UnSelect it does not check LockClose,
        /// so HighlightInRevit can call it while holding the lock.
        /// </summary>
        private async Task Select()
        {
            if (!IsImporting && !ParentDocVm.IsImporting && IsEnabled && CheckElevatorGroupsStillValid())
            {
                try
                {
                    await BimRevitContext.SwitchToAsync();

                    using (LDBIMImportSession session = new LDBIMImportSession(m_Family))
                    {
                        await session.FinishInitAsync(m_TopAsyncContext);

                        await session.HighlightOnScreen(m_TopAsyncContext);

                        session.Abandon();
                        session.Dispose();
                        await session.WaitDisposeAsync();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Syncs the group to EAO, then opens the web UI dialog when the group is valid. A rejected
        /// dialog deletes the group from EAO, and an accepted one places the family if it is
        /// missing.
        /// </summary>
        private async Task Show()
        {
            if (!IsImporting && !ParentDocVm.IsImporting && !LockClose && IsEnabled && CheckElevatorGroupsStillValid())
            {
                OnBeforeShow?.Invoke(this);
                OnCheckElevator?.Invoke(this);
                // The result is ignored; a failure leaves IsValid as it was, and that decides
                // whether the dialog opens.
                await UpdateInEAO(m_TopAsyncContext);

                await ShowElevator();

                if (IsValid)
                {
                    m_Window = new VwRevitPluginWindow
                    {
                        DataContext = Global.Global.Instance.MainVM.VmHome
                    };

                    new WindowInteropHelper(m_Window).Owner = m_UIApplication.MainWindowHandle;

                    Global.Global.Instance.MainVM.VmHome.ActiveMask = UIMask.EditEvelator;
                    m_Window.CheckWindowPosition();

                    // ShowDialog blocks; Update and SaveAndClose can end it by setting
                    // DialogResult true.
                    bool ret = m_Window.ShowDialog().GetValueOrDefault();
                    if (!ret)
                    {
                        // Closing without accepting deletes the group in EAO and clears its ID.
                        await DeleteFromEAO();
                    }
                    else if (IsValid && !IsImporting)
                    {
                        // crete mcs, in case we are not inserted
                        if (TargetPoint != null && Family == null)
                        {
                            // Runs only when the dialog was accepted, the group is still valid and
                            // no import has started in the meantime.
                            await CreateMCSInRevit(TargetPoint, BaseFloor.RevitLevel);
                            // reset this
                            TargetPoint = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the highlight; it requires the lock to be free, which HighlightInRevit arranges
        /// by releasing it around this call.
        /// </summary>
        private async Task UnSelect()
        {
            if (!IsImporting && !ParentDocVm.IsImporting && !LockClose && IsEnabled && CheckElevatorGroupsStillValid())
            {
                try
                {
                    await BimRevitContext.SwitchToAsync();

                    using (LDBIMImportSession session = new LDBIMImportSession(m_Family))
                    {
                        await session.FinishInitAsync(m_TopAsyncContext);

                        await session.RemoveHighlightOnScreen(m_TopAsyncContext);

                        session.Abandon();
                        session.Dispose();
                        await session.WaitDisposeAsync();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Command handler for the Update button; it holds the parent's IsExecuting flag for the
        /// whole update.
        /// </summary>
        private async void UpdateHandle()
        {
            if (!ParentDocVm.IsExecuting && (m_User.CheckLogin()))
            {
                ParentDocVm.IsExecuting = true;
                try
                {
                    // Listeners hear OnBeforeShow before the update starts, as with Show.
                    OnBeforeShow?.Invoke(this);
                    await Update();
                }
                finally
                {
                    ParentDocVm.IsExecuting = false;
                }
            }
        }
        /// <summary>
        /// Accepts the open dialog, then commits and saves only a group that is valid, not
        /// importing and confirmed by EAO.
        /// </summary>
        internal async Task SaveAndClose()
        {
            if (m_Window != null && m_Window.IsActive && m_Window.IsLoaded)
            {
                m_Window.DialogResult = true;
            }
            if (IsValid && !IsImporting && SuccessFromEAO)
            {
                // Committing first makes sure the title and settings saved below include the
                // web-UI changes.
                SaveTmpElevator();
                // crete mcs, in case we are not inserted
                if (TargetPoint != null && Family == null)
                {
                    await CreateMCSInRevit(TargetPoint, BaseFloor.RevitLevel);
                    await LogAnalytic(m_TopAsyncContext, ApplicationAnalyticsType.ElevatorGroup_Revit_Added);
                    // reset this
                    TargetPoint = null;
                }
                // SaveToRevit also makes sure the group exists in EAO and sets the edit address.
                await SaveToRevit();
            }
        }

        /// <summary>
        /// Deletes the group in EAO, soft then permanent for the current contract, and forgets its
        /// ID; with no ID it does nothing.
        /// </summary>
        internal async Task DeleteFromEAO()
        {
            if (!string.IsNullOrWhiteSpace(ElevatorGroupId))
            {
                await m_EaoModel.Elevators.DeleteElevatorGroup(m_TopAsyncContext, ElevatorGroupId);
                await m_EaoModel.Elevators.PermanentlyDeleteElevatorGroup(m_TopAsyncContext, ElevatorGroupId, Global.Global.Instance.GetCurrentContractID());
                ElevatorGroupId = string.Empty;
                // LoadedFromRevit=true makes the next CreateInEAO create a new group through the
                // API instead of only showing the create page.
                LoadedFromRevit = true;
            }
        }
    }
}
