/*
 * Keeps process-wide ribbon state and routes ribbon clicks through one lazily created singleton.
 * The LOD availability flags are pushed to their toggle buttons, and the selected LOD is pushed to
 * the radio group. Click handlers forward to MainVM and its VmHome, which must be assigned before
 * a click can do anything. Most handlers share the m_Executing flag, so a click made while another
 * is running is ignored instead of queued.
 */
using Autodesk.Revit.UI;
using MibeRio.Revit.Plugin.UI.ViewModels;
using System;
using System.Threading.Tasks;

namespace MibeRio.Revit.Plugin.UI.Global
{
    public class Global
    {
        /// <summary>
        /// This is the constructor's starting level. LODLevel also returns 200 whenever the
        /// requested level isn't available.
        /// </summary>
        public const LODSettings DefaultLOD = LODSettings.LOD200;

        #region Private Constructors

        /// <summary>
        /// Instance is the only caller. The constructor runs SelectedLOD's setter before
        /// LODRadioButtonGroup exists, so no ribbon button is touched yet.
        /// </summary>
        private Global()
        {
            m_Executing = false;
            SelectedLOD = DefaultLOD;
            IsLogedin = false;
            HasValidBuilding = false;
        }

        #endregion Private Constructors

        #region Private Fields

        private static Global instance;
        /// <summary>
        /// This busy flag is shared by BuildingClick, HomeClickAsync, the three LOD clicks and
        /// SiteClick. While any one of them is awaiting, the others return at once.
        /// </summary>
        private bool m_Executing;

        #endregion Private Fields

        #region Private Properties

        private bool m_HasLOD100;
        private bool m_HasLOD200;
        private bool m_HasLOD300;
        private LODSettings m_SelectedLOD;

        #endregion Private Properties

        #region Public Properties

        /// <summary>
        /// Every read takes the lock, so two threads racing on the first access still create only
        /// one instance.
        /// </summary>
        public static Global Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                        instance = new Global();
                    return instance;
                }
            }
        }
        /// <summary>
        /// Falls back to 200 when the chosen level isn't available. For example, SelectedLOD LOD300
        /// with HasLOD300 false gives 200. LOD200 gives 200 even when HasLOD200 is false.
        /// </summary>
        public static int LODLevel
        {
            get
            {
                switch (Global.Instance.SelectedLOD)
                {
                    case LODSettings.LOD100:
                        return Global.Instance.HasLOD100 ? 100 : 200;
                    case LODSettings.LOD200:
                        return 200;
                    case LODSettings.LOD300:
                        return Global.Instance.HasLOD300 ? 300 : 200;
                    default:
                        return 200;
                }
            }
        }
        public static int RevitVersion { get => 2025; }
        /// <summary>
        /// Setting this before TBtnLOD100 is assigned stores only the flag and leaves the button's
        /// Enabled state untouched. The two LOD setters that follow behave the same way.
        /// </summary>
        public bool HasLOD100
        {
            get { return m_HasLOD100; }
            set
            {
                m_HasLOD100 = value;
                if (TBtnLOD100 != null)
                {
                    TBtnLOD100.Enabled = value;
                }
            }
        }

        public bool HasLOD200
        {
            get { return m_HasLOD200; }
            set
            {
                m_HasLOD200 = value;
                if (TBtnLOD200 != null)
                {
                    TBtnLOD200.Enabled = value;
                }
            }
        }

        public bool HasLOD300
        {
            get { return m_HasLOD300; }
            set
            {
                m_HasLOD300 = value;
                if (TBtnLOD300 != null)
                {
                    TBtnLOD300.Enabled = value;
                }
            }
        }

        public bool HasValidBuilding { get; set; }

        public bool IsLogedin { get; set; }

        public RadioButtonGroup LODRadioButtonGroup { get; set; }

        public VmRevitPluginMain MainVM { get; set; }

        /// <summary>
        /// The field is always stored. The radio group moves only when the group is assigned and
        /// the chosen level is available, so otherwise the ribbon keeps showing the previous
        /// button.
        /// </summary>
        public LODSettings SelectedLOD
        {
            get { return m_SelectedLOD; }
            set
            {
                m_SelectedLOD = value;
                if (LODRadioButtonGroup != null)
                {
                    switch (m_SelectedLOD)
                    {
                        case LODSettings.LOD100:
                            if (HasLOD100)
                            {
                                LODRadioButtonGroup.Current = TBtnLOD100;
                            }
                            break;

                        case LODSettings.LOD200:
                            if (HasLOD200)
                            {
                                LODRadioButtonGroup.Current = TBtnLOD200;
                            }
                            break;

                        case LODSettings.LOD300:
                            if (HasLOD300)
                            {
                                LODRadioButtonGroup.Current = TBtnLOD300;
                            }
                            break;
                    }
                }
            }
        }

        public ToggleButton TBtnLOD100 { get; set; }

        public ToggleButton TBtnLOD200 { get; set; }

        public ToggleButton TBtnLOD300 { get; set; }

        public PushButton TBtnHome { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// m_Executing blocks a second click while one is running. A skipped click returns before
        /// the try, so the finally block resets the flag only for the call that set it.
        /// </summary>
        public async Task BuildingClick()
        {
            if (m_Executing) return;
            try
            {
                if (!m_Executing)
                {
                    m_Executing = true;
                    // When MainVM or VmHome is missing, the click still sets the flag and clears
                    // it again but does nothing else.
                    if (MainVM != null && MainVM.VmHome != null)
                    {
                        await MainVM.VmHome.HandleBuildingClick(true);
                    }
                }
            }
            finally
            {
                m_Executing = false;
            }
        }
        
        public bool CheckEnviroment()
        {
            // With no active document this returns true. It returns false only when the active
            // document reports a different environment.
            if (MainVM!=null && MainVM.VmHome != null && MainVM.VmHome.ActiveDocument != null)
            {
                return !MainVM.VmHome.ActiveDocument.IsEnviormentDiffrent;
            }
            return true;
        }

        public bool CheckImporting()
        {
            if (MainVM!=null && MainVM.VmHome != null && MainVM.VmHome.ActiveDocument != null)
            {         
                // With no MainVM, VmHome or active document, this reports that nothing is
                // importing.
                return MainVM.VmHome.ActiveDocument.IsImporting;               
            }
            return false;
        }

        public bool CheckLoad()
        {
            if (MainVM!=null && MainVM.VmHome != null && MainVM.VmHome.ActiveDocument != null)
            {
                return MainVM.VmHome.ActiveDocument.Loaded;
            }
            return false;
        }

        public bool CheckSite()
        {
            // Both conditions are needed: the site object must exist and must have come back
            // successfully from the service.
            if (MainVM!=null && MainVM.VmHome != null && MainVM.VmHome.ActiveDocument != null)
            {
                return MainVM.VmHome.ActiveDocument.Site != null &&
                    MainVM.VmHome.ActiveDocument.Site.SuccessFromEAO;
            }
            return false;
        }

        /// <summary>
        /// This handler doesn't check or set m_Executing, so it can run while another click is in
        /// progress.
        /// </summary>
        public async Task ElevatorClick()
        {
            if (MainVM != null && MainVM.VmHome != null)
            {
                await MainVM.VmHome.HandleElevatorClick(true);
            }
        }

        /// <summary>
        /// As async void it can't be awaited, and an exception from HomeClickAsync surfaces on the
        /// synchronization context instead of reaching the caller.
        /// </summary>
        public async void HomeClick()
        {
            await HomeClickAsync();
        }

        public async Task HomeClickAsync()
        {
            if (m_Executing) return;
            try
            {
                if (!m_Executing)
                {
                    m_Executing = true;
                    if (MainVM != null)
                    {
                        await MainVM.HandleHomeClick();
                    }
                }
            }
            finally
            {
                m_Executing = false;
            }
        }

        /// <summary>
        /// The LOD clicks differ only in the level they pass to SetLOD. A click made while
        /// m_Executing is set is ignored.
        /// </summary>
        public async Task LOD100Click()
        {
            if (m_Executing) return;
            try
            {
                if (!m_Executing)
                {
                    m_Executing = true;
                    await SetLOD(LODSettings.LOD100);
                }
            }
            finally
            {
                m_Executing = false;
            }
        }

        public async Task LOD200Click()
        {
            if (m_Executing) return;
            try
            {
                if (!m_Executing)
                {
                    m_Executing = true;
                    await SetLOD(LODSettings.LOD200);
                }
            }
            finally
            {
                m_Executing = false;
            }
        }

        public async Task LOD300Click()
        {
            if (m_Executing) return;
            try
            {
                if (!m_Executing)
                {
                    m_Executing = true;
                    await SetLOD(LODSettings.LOD300);
                }
            }
            finally
            {
                m_Executing = false;
            }
        }

        public async Task<bool> SiteClick()
        {
            // A skipped click still reports true, as does every completed path. Only an exception
            // thrown through the await keeps it from returning true.
            if (m_Executing) return true;
            try
            {
                if (!m_Executing)
                {
                    m_Executing = true;
                    if (MainVM != null && MainVM.VmHome != null)
                    {
                        await MainVM.VmHome.HandleSiteClick(true);
                    }
                }
            }
            finally
            {
                m_Executing = false;
            }
            return true;
        }

        #endregion Public Methods

        #region Internal Methods

        internal string GetCurrentContractID()
        {
            // A null at any link of the chain gives an empty string.
            if (MainVM != null && 
                MainVM.VmHome != null && 
                MainVM.VmHome.User != null && 
                MainVM.VmHome.User.ContractId != null)
            {
                return MainVM.VmHome.User.ContractId;
            }
            return string.Empty;
        }

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// SelectedLOD is assigned first, so the ribbon selection changes before VmHome reacts.
        /// Without MainVM or VmHome, only the ribbon state changes.
        /// </summary>
        private async Task SetLOD(LODSettings Lod)
        {
            SelectedLOD = Lod;
            if (MainVM != null && MainVM.VmHome != null)
            {
                await MainVM.VmHome.LodChanged(Lod);
            }
        }

        #endregion Private Methods

        /// <summary>
        /// Static so that every Instance read locks the same object.
        /// </summary>
        private static readonly object padlock = new object();
        
    }
}
