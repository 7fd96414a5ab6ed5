/*
 * Drives the login panel of the Revit plugin. It restores saved email, tokens and contract id from
 * a JSON file in the plugin data folder and tries a token-based automatic login, or logs in
 * interactively with the email and a SecureString password. A "DEV:" or "STAGING:" prefix on the
 * email selects the service environment before each login call. After login it fetches the user
 * name and contract, derives LOD download rights from the contract's feature list, and exposes
 * elevator-group usage figures for display. Login and logout raise events, update the global
 * logged-in flag and write the tokens back to the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using Autodesk.Revit.UI;
using MibeRio.EaoRevit.Common;
using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MibeRio.EaoRevit.Common.Xml;
using static MibeRio.EaoRevit.Common.Xml.Configuration;
using MibeRio.EaoRevit.EaoModel;
using MibeRio.Revit.Plugin.UI.Global;
using MibeRio.Revit.Plugin.UI.Helpers;
using MibeRio.Revit.Plugin.UI.Views;
using MivoLia;
using MivoLia.Models;
using Newtonsoft.Json;
using MibeRio.LDBIM.Import;
using MibeRio.LDBIM.Import.Common.Async;


namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    /// <summary>
    /// The bindable state lives in the fields below, and property setters raise change
    /// notifications for the computed properties that depend on them.
    /// </summary>
    public class VmRevitPluginLogin : VmRevitPluginBase
    {
        #region Fields

        /// <summary>
        /// Supplies credentials, page URIs and statistics. It is not null after construction,
        /// because the constructor creates a model when none is passed.
        /// </summary>
        private readonly EaoModel m_EaoModel;
        /// <summary>
        /// True only when this instance created its own AsyncContext, so the finalizer disposes a
        /// context it made and leaves a caller's context to that caller.
        /// </summary>
        private readonly bool m_OwnsAsync;
        private readonly AsyncContext m_TopAsyncContext;
        private EAContractModel m_Contract;
        private string m_ContractId;
        private RevitPluginCommandBase m_ContractSettingsCommand;
        private string m_Email = string.Empty;
        private RevitPluginCommandBase m_ForgotPasswordCommand;
        private bool m_HasLOD100;
        private bool m_HasLOD200;
        private bool m_HasLOD300;
        private bool m_IsDev;
        private bool m_IsStaging;
        private RevitPluginCommandBase m_LoginCommand;
        /// <summary>
        /// Set by Logout and cleared before each login attempt. While it is true, ValidUser reports
        /// false even if the credentials object still says the login is valid.
        /// </summary>
        private bool m_Logout;
        private RevitPluginCommandBase m_LogoutCommand;
        private RevitPluginCommandBase m_ManageSubscriptionCommand;
        private RevitPluginCommandBase m_MySettingsCommand;
        /// <summary>
        /// Holds the typed password. SecureStringToString turns it into a plain string only for the
        /// Login call.
        /// </summary>
        private SecureString m_Password;
        private string m_RefreshToken;
        private RevitPluginCommandBase m_SignUpCommand;
        private RevitPluginCommandBase m_SubscriptionPlansCommand;
        private string m_Token;
        private string m_UserName;
        /// <summary>
        /// Public so the view can hand over its PasswordBox. Login clears it after a successful
        /// login, together with Password.
        /// </summary>
        public PasswordBox m_PasswordBox;
        #endregion

        #region ctors
        /// <summary>
        /// Passing nulls makes the main constructor create its own model and async context.
        /// </summary>
        public VmRevitPluginLogin() : this(null, null) // hvis man bruger designeren, kaldes default constructoren
        {
        }

        //Constructor
        public VmRevitPluginLogin(EaoModel EaoModel, AsyncContext TopAsyncContext)
        {
            // Starts with an empty SecureString, so PasswordEmpty is true and Password?.Length is
            // 0 rather than null before any input.
            Password = new SecureString();

            if (EaoModel == null)
                m_EaoModel = new EaoModel();
            else
                m_EaoModel = EaoModel;

            m_OwnsAsync = TopAsyncContext == null;

            if (TopAsyncContext == null)
                m_TopAsyncContext = new AsyncContext(null);
            else
                m_TopAsyncContext = TopAsyncContext;
        }

        //Destructor
        ~VmRevitPluginLogin()
        {
            // Runs at finalization and disposes only a context that this instance created.
            if (m_OwnsAsync)
                m_TopAsyncContext.Dispose();
        }

        #endregion
        #region events

        public delegate void OnLoginSuccessEventHandler(object sender);

        public delegate void OnLogoutEventHandler(object sender);

        /// <summary>
        /// Raised after tokens, user name and contract id have been fetched and saved, and before
        /// the home view is shown.
        /// </summary>
        public event OnLoginSuccessEventHandler OnLoginSuccess;
        /// <summary>
        /// Raised at the start of Logout, before the service logout call.
        /// </summary>
        public event OnLogoutEventHandler OnLogout;

        #endregion

        #region Properties

        public static string ContractSettingsText => TR.Get("Contract Settings");
        public static string EgMaxHint => TR.Get("Maximum number of Elevator Group has been reached.");
        public static string EgMaxText => TR.Get("Maximum Elevator Group limit reached");
        public static string EmailPlaceholder => TR.Get("name@example.com");
        public static string EmailText => TR.Get("EMAIL ADDRESS");
        public static string EmailValidErrorText => TR.Get("Email adress is Invalid");
        public static string ForgotPasswordText => TR.Get("Forgot your password?");



        public static string HeaderText => TR.Get("LOGIN");
        /// <summary>
        /// Read from the current theme at each access, with no change notification.
        /// </summary>
        public static bool IsDarkmode => UIThemeManager.CurrentTheme == UITheme.Dark;
        public static string LoginText => TR.Get("Login");
        public static string LogoutText => TR.Get("Logout");
        public static string ManageSubscriptionText => TR.Get("Manage Subscription");
        public static string MySettingsText => TR.Get("My Settings");
        public static string NoAccountText => TR.Get("Don't have an Elevatorachitect account yet?");
        public static string PasswordPlaceholder => TR.Get("Password");
        public static string PasswordText => TR.Get("PASSWORD");

        public static string SignupText => TR.Get("Sign up now");
        public static string SubscriptionPlansText => TR.Get("Subscription Plans");

        /// <summary>
        /// True only when the global building state is valid and the contract allows more groups
        /// than are used. For example, max 5 and current 5 gives false, and with no contract both
        /// counts are 0, so it is false.
        /// </summary>
        public  bool CanCreateNewElevator => Global.Global.Instance.HasValidBuilding && MaxElevatorCount > CurrentElevatorCount;

        /// <summary>
        /// Setting the contract notifies every property derived from it (counts, fill level and
        /// colour, usage text, name, full state), so the bound view refreshes in one step.
        /// </summary>
        public EAContractModel Contract
        {
            get => m_Contract;
            set
            {
                m_Contract = value;
                RaisePropertyChanged(nameof(Contract));
                RaisePropertyChanged(nameof(MaxElevatorCount));
                RaisePropertyChanged(nameof(CurrentElevatorCount));
                RaisePropertyChanged(nameof(UsedElevatorGroupTextFormat));
                RaisePropertyChanged(nameof(FillLevel));
                RaisePropertyChanged(nameof(FillLevelColor));
                RaisePropertyChanged(nameof(CanCreateNewElevator));
                RaisePropertyChanged(nameof(ContractName));
                RaisePropertyChanged(nameof(EaoFull));
            }
        }

        public string ContractId
        {
            get => m_ContractId;
            set
            {
                m_ContractId = value;
                RaisePropertyChanged(nameof(ContractId));
            }
        }

        /// <summary>
        /// Empty rather than null when no contract is loaded.
        /// </summary>
        public string ContractName => Contract?.Title ?? string.Empty;

        public RevitPluginCommandBase ContractSettingsCommand
        {
            get
            {
                // Commands are created on first access and cached, so the view keeps binding to
                // the same instance.
                if (m_ContractSettingsCommand == null) m_ContractSettingsCommand = new RevitPluginCommandBase(ContractSettings);
                return m_ContractSettingsCommand;
            }
        }

        
        public int CurrentElevatorCount
        {
            get
            {
                // A missing contract or a missing count yields 0. Fractional values are floored,
                // so 3.7 becomes 3.
                if (Contract != null && Contract.CurrentElevatorCount.HasValue)
                    return (int) Math.Floor(Contract.CurrentElevatorCount.Value);
                return 0;
            }
        }

        /// <summary>
        /// Requires a positive maximum, so a missing or empty contract (0 of 0) is not reported as
        /// full.
        /// </summary>
        public bool EaoFull => CurrentElevatorCount >= MaxElevatorCount && MaxElevatorCount > 0;

        public string Email
        {
            get
            {
                if (m_Email.StartsWith("DEV:", StringComparison.OrdinalIgnoreCase))
                    return m_Email[4..];
                if (m_Email.StartsWith("STAGING:", StringComparison.OrdinalIgnoreCase))
                    return m_Email[8..];
                return m_Email;
            }
        }

        public double FillLevel
        {
            get
            {
                // For example, 3 of 5 gives 0.6. A zero maximum returns 0 instead of dividing by
                // zero, and a current count above the maximum gives a value over 1.
                if (MaxElevatorCount > 0) return (double)CurrentElevatorCount / MaxElevatorCount;
                return 0D;
            }
        }

        public Color FillLevelColor
        {
            get
            {
                // A FillLevel of 0.8 or more is red, 0.6 up to 0.8 is orange and anything lower is
                // green. For example, 3 of 5 (0.6) is orange and 4 of 5 (0.8) is red.
                if (FillLevel >= 0.8D)
                    return Color.FromRgb(255, 0, 0);
                if (FillLevel >= 0.6D)
                    return Color.FromRgb(255, 164, 0);
                return Color.FromRgb(106, 154, 59);
            }
        }

        public RevitPluginCommandBase ForgotPasswordCommand
        {
            get
            {
                if (m_ForgotPasswordCommand == null) m_ForgotPasswordCommand = new RevitPluginCommandBase(ForgotPassword);
                return m_ForgotPasswordCommand;
            }
        }

        /// <summary>
        /// Raw text as typed or loaded, including any DEV: or STAGING: prefix. SaveCredentials
        /// stores this value and CheckEnviorment inspects it, and the setter also notifies Email
        /// because Email derives from it.
        /// </summary>
        public string FullEmail
        {
            get => m_Email;
            set
            {
                m_Email = value;
                RaisePropertyChanged(nameof(FullEmail));
                RaisePropertyChanged(nameof(Email));
            }
        }

        public bool HasEmailError { get; set; }

        public bool HasLOD100
        {
            get => m_HasLOD100;
            set
            {
                m_HasLOD100 = value;
                // Mirrors the flag into the global singleton, so other plugin code can read the
                // LOD rights without this view model. The LOD200 and LOD300 setters do the same.
                Global.Global.Instance.HasLOD100 = value;
                RaisePropertyChanged(nameof(HasLOD100));
            }
        }

        public bool HasLOD200
        {
            get => m_HasLOD200;
            set
            {
                m_HasLOD200 = value;
                Global.Global.Instance.HasLOD200 = value;
                RaisePropertyChanged(nameof(HasLOD200));
            }
        }

        public bool HasLOD300
        {
            get => m_HasLOD300;
            set
            {
                m_HasLOD300 = value;
                Global.Global.Instance.HasLOD300 = value;
                RaisePropertyChanged(nameof(HasLOD300));
            }
        }

        public bool HasPasswordError { get; set; }

        /// <summary>
        /// Exact complement of ValidUser, exposed separately for bindings.
        /// </summary>
        public bool InValidUser => !m_EaoModel.Credentials.LoginIsValid || m_Logout;

        public bool IsDev
        {
            get => m_IsDev;
            set
            {
                m_IsDev = value;
                RaisePropertyChanged(nameof(IsDev));
            }
        }

        public bool IsStaging
        {
            get => m_IsStaging;
            set
            {
                m_IsStaging = value;
                RaisePropertyChanged(nameof(IsStaging));
            }
        }

        public RevitPluginCommandBase LoginCommand
        {
            get
            {
                if (m_LoginCommand == null) m_LoginCommand = new RevitPluginCommandBase(Login);
                return m_LoginCommand;
            }
        }

        public RevitPluginCommandBase LogoutCommand
        {
            get
            {
                if (m_LogoutCommand == null) m_LogoutCommand = new RevitPluginCommandBase(Logout);
                return m_LogoutCommand;
            }
        }

        public RevitPluginCommandBase ManageSubscriptionCommand
        {
            get
            {
                if (m_ManageSubscriptionCommand == null) m_ManageSubscriptionCommand = new RevitPluginCommandBase(ManageSubscription);
                return m_ManageSubscriptionCommand;
            }
        }

        public int MaxElevatorCount
        {
            get
            {
                if (Contract != null && Contract.MaxElevatorCount.HasValue)
                    return (int) Math.Floor(Contract.MaxElevatorCount.Value);
                return 0;
            }
        }

        public RevitPluginCommandBase MySettingsCommand
        {
            get
            {
                if (m_MySettingsCommand == null) m_MySettingsCommand = new RevitPluginCommandBase(MySettings);
                return m_MySettingsCommand;
            }
        }

        public SecureString Password
        {
            get => m_Password;
            set
            {
                m_Password = value;
                RaisePropertyChanged(nameof(Password));
                RaisePropertyChanged(nameof(PasswordEmpty));
            }
        }
        /// <summary>
        /// True only for a non-null empty password. A null Password makes the comparison null == 0,
        /// which is false.
        /// </summary>
        public bool PasswordEmpty => Password?.Length == 0;

        public string RefreshToken
        {
            get => m_RefreshToken;
            set
            {
                m_RefreshToken = value;
                RaisePropertyChanged(nameof(RefreshToken));
            }
        }

        public RevitPluginCommandBase SignUpCommand
        {
            get
            {
                if (m_SignUpCommand == null) m_SignUpCommand = new RevitPluginCommandBase(SignUp);
                return m_SignUpCommand;
            }
        }

        public RevitPluginCommandBase SubscriptionPlansCommand
        {
            get
            {
                if (m_SubscriptionPlansCommand == null) m_SubscriptionPlansCommand = new RevitPluginCommandBase(SubscriptionPlans);
                return m_SubscriptionPlansCommand;
            }
        }

        public string Token
        {
            get => m_Token;
            set
            {
                m_Token = value;
                RaisePropertyChanged(nameof(Token));
            }
        }

        /// <summary>
        /// The format string is translated first; with 2 and 5 the English text is "2 of 5".
        /// </summary>
        public string UsedElevatorGroupTextFormat => string.Format(TR.Get("{0:0} of {1:0}"), CurrentElevatorCount, MaxElevatorCount);

        public string UserName
        {
            get => m_UserName;
            set
            {
                m_UserName = value;
                RaisePropertyChanged(nameof(UserName));
            }
        }

        /// <summary>
        /// True while the credentials object reports a valid login and Logout has not been run
        /// since the last login attempt.
        /// </summary>
        public bool ValidUser => m_EaoModel.Credentials.LoginIsValid && !m_Logout;

        #endregion

        #region private
        /// <summary>
        /// Read by LoadCredentials and overwritten in full by SaveCredentials.
        /// </summary>
        private static string CfgFile => Path.Combine(PathHelper.DataPath, "EAOCredentials.json");

        #endregion

        /// <summary>
        /// Reloads the contract and the LOD flags through GetUserData.
        /// </summary>
        public async Task RefreshContracht()
        {
            await GetUserData();
        }
        /// <summary>
        /// AutoLogin is tried only when saved credentials could be read. A missing or unreadable
        /// file returns false without contacting the service.
        /// </summary>
        public bool CheckLogin()
        {
            if (LoadCredentials())
                return AutoLogin();

            return false;
        }

        internal async Task GetUserData()
        {
            // Does nothing when no user is logged in, so the LOD flags keep their previous values.
            if (ValidUser)
            {
                await RefreshContract();

                // Features is a semicolon-separated list, and each flag needs an exact,
                // case-sensitive entry. For example, "X;ElevatorGroup-3D-Download-LOD200" enables
                // only LOD200, and a null contract clears all three flags.
                var feat = Contract?.Features.Split(';');
                if (feat != null)
                {
                    HasLOD100 = feat.Contains("ElevatorGroup-3D-Download-LOD100");
                    HasLOD200 = feat.Contains("ElevatorGroup-3D-Download-LOD200");
                    HasLOD300 = feat.Contains("ElevatorGroup-3D-Download-LOD300");
                }
                else
                {
                    HasLOD100 = false;
                    HasLOD200 = false;
                    HasLOD300 = false;
                }
            }
        }

        internal async Task RefreshContract()
        {
            // Needs both a valid login and a non-blank contract id. If the fetch throws, the
            // previous Contract stays in place and no notification is raised.
            if (ValidUser && !string.IsNullOrWhiteSpace(ContractId))
            {
                try
                {
                    Contract = await m_EaoModel.Credentials.GetUserContract(m_TopAsyncContext, ContractId);
                }

                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Copies the SecureString to unmanaged memory and builds a managed string from it. The
        /// finally block zeroes and frees the unmanaged copy even if the conversion throws, but the
        /// returned managed string itself is not cleared.
        /// </summary>
        private static string SecureStringToString(SecureString value)
        {
            var valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }

        /// <summary>
        /// Blocks on AutoLoginAsync and returns true at once if the user is already valid. The
        /// finally block publishes the login state to the global flag and to bindings whether the
        /// attempt succeeded or failed.
        /// </summary>
        private bool AutoLogin()
        {
            try
            {
                if (m_EaoModel == null) return false;

                if (ValidUser) return true;

                // Clears a previous local logout so that ValidUser can become true again.
                m_Logout = false;
                AutoLoginAsync().Wait();
            }
            catch (Exception)
            {
                // Falls Autologin nicht möglich ist. Sicherheitshalber noch ausloggen
                BimRevitContext.SwitchToAsync();
                m_EaoModel.Credentials.Logout(m_TopAsyncContext);
            }
            finally
            {
                Global.Global.Instance.IsLogedin = ValidUser;
                RaisePropertyChanged(nameof(ValidUser));
                RaisePropertyChanged(nameof(InValidUser));
            }
            return ValidUser;
        }

        /// <summary>
        /// Logs in with the stored tokens instead of a password. User name and contract id are
        /// fetched from the service only when the credentials lack them, then copied into bindable
        /// properties before the contract data loads.
        /// </summary>
        private async Task AutoLoginAsync()
        {
            // Must run before Login so that the request goes to the environment chosen by the
            // email prefix.
            CheckEnviorment();
            await m_EaoModel.Credentials.Login(m_TopAsyncContext, 
                new User() 
                { 
                    Email = Email, 
                    RefreshToken = RefreshToken, 
                    Token= Token,
                    ContractId=ContractId
                }, true).ConfigureAwait(false);

            if (string.IsNullOrWhiteSpace(m_EaoModel?.Credentials?.Credentials?.Name))
                await m_EaoModel.Credentials.InitialzeUserName(m_TopAsyncContext);

            if (string.IsNullOrWhiteSpace(m_EaoModel?.Credentials?.Credentials?.ContractId))
                await m_EaoModel.Credentials.InitialzeUserContract(m_TopAsyncContext);

            UserName = m_EaoModel?.Credentials?.Credentials?.Name;
            ContractId = m_EaoModel?.Credentials?.Credentials?.ContractId;
            await GetUserData();
        }

        private void CheckEnviorment()
        {
            if (FullEmail.StartsWith("DEV:", StringComparison.OrdinalIgnoreCase))
                TheConfiguration.Environment = ServiceEnvironment.Development;
            else if (m_Email.StartsWith("STAGING:", StringComparison.OrdinalIgnoreCase))
                TheConfiguration.Environment = ServiceEnvironment.Staging;
            else
                TheConfiguration.Environment = ServiceEnvironment.Production;
            IsDev = TheConfiguration.Environment == ServiceEnvironment.Development;
            IsStaging = TheConfiguration.Environment == ServiceEnvironment.Staging;
        }

        private void ContractSettings()
        {
            // The page path is resolved relative to the base URI. A base ending in "/" keeps its
            // full path, while a base without a trailing slash has its last segment replaced.
            var url = m_EaoModel.Pages.GetUri(IEaoPages.PageType.Base);
            var uri = new Uri(new Uri(url), $"settings/contract-settings");
            MailHelper.BrowserOpen(uri.ToString());
        }


        private void ForgotPassword()
        {
            var url = m_EaoModel.Pages.GetForgotPasswordUri();
            MailHelper.BrowserOpen(url);
        }

        /// <summary>
        /// Returns true once the file parses to a non-null object. A missing file or any read or
        /// parse error returns false, and the assignments go through setters, so they raise change
        /// notifications.
        /// </summary>
        private bool LoadCredentials()
        {
            try
            {
                if (File.Exists(CfgFile))
                {
                    dynamic obj = JsonConvert.DeserializeObject(File.ReadAllText(CfgFile));
                    if (obj == null) return false;
                    FullEmail = obj.FullEmail;
                    RefreshToken = obj.RefreshToken;
                    Token = obj.Token;
                    ContractId=obj.ContractId;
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
        /// Blocks on LoginAsync through Result, so a failing service call arrives wrapped in
        /// AggregateException, and an inner ApiException is reported as invalid email or password.
        /// After success it copies tokens, fetches user name and contract id, saves, clears the
        /// password, loads contract data and analytics, raises OnLoginSuccess and then shows the
        /// home view.
        /// </summary>
        private async void Login()
        {
            try
            {
                if (LoginAsync().Result)
                {
                    m_Logout = false;
                    RefreshToken = m_EaoModel?.Credentials?.Credentials?.RefreshToken;
                    Token = m_EaoModel?.Credentials?.Credentials?.Token;
                    await m_EaoModel.Credentials.InitialzeUserName(m_TopAsyncContext);
                    await m_EaoModel.Credentials.InitialzeUserContract(m_TopAsyncContext);
                    UserName = m_EaoModel?.Credentials?.Credentials?.Name;
                    ContractId = m_EaoModel?.Credentials?.Credentials?.ContractId;
                    // Saves before the password is cleared and before contract data loads, so the
                    // file holds the tokens and contract id even if a later step throws.
                    SaveCredentials();

                    // Clears both the SecureString and the view's PasswordBox so the typed
                    // password does not stay in the form.
                    Password?.Clear();
                    m_PasswordBox?.Clear();

                    await GetUserData();
                    await AddStatisticsAnalytic();

                    OnLoginSuccess?.Invoke(this);
                    
                    if(Global.Global.Instance.MainVM != null)
                        await Global.Global.Instance.MainVM.HandleHomeClick();
                }
            }
            catch (AggregateException exc)
            {
                const string title = "Login failed";
                if (exc.InnerException is ApiException)
                    TaskDialog.Show(title, "The password and/or email are invalid!");
            }
            catch (Exception exc)
            {
                const string title = "Login failed";
                if (TheConfiguration.Mode == OperationMode.Debug)
                    TaskDialog.Show(title, exc.Message);
                else
                    TaskDialog.Show(title, TR.Get("An error occurred while logging in"));
            }

            // Runs after success, failure, or a false result for blank input, so the global flag
            // and bindings follow the current ValidUser.
            Global.Global.Instance.IsLogedin = ValidUser;
            RaisePropertyChanged(nameof(ValidUser));
            RaisePropertyChanged(nameof(InValidUser));
        }

        /// <summary>
        /// Returns false without calling the service when the unprefixed email is blank or the
        /// password is empty or null. The environment is selected only when a call is actually
        /// made.
        /// </summary>
        private async Task<bool> LoginAsync()
        {
            if (!string.IsNullOrWhiteSpace(Email) &&
                Password?.Length > 0)
            {
                CheckEnviorment();
                return await m_EaoModel.Credentials.Login(m_TopAsyncContext, Email, SecureStringToString(Password) ?? string.Empty).ConfigureAwait(false);
            }

            return false;
        }

        /// <summary>
        /// Raises OnLogout, ends the service session, then blanks the tokens and user name, resets
        /// to Production and saves. FullEmail and ContractId remain in the saved file.
        /// </summary>
        private async void Logout()
        {
            try
            {
                OnLogout?.Invoke(this);
                await LogoutAsync();
                RefreshToken = string.Empty;
                Token = string.Empty;

                UserName = string.Empty;
                TheConfiguration.Environment = ServiceEnvironment.Production;
                SaveCredentials();
                }
            catch (Exception exc)
            {
                const string title = "Logout failed";

                if (TheConfiguration.Mode == OperationMode.Debug)
                    TaskDialog.Show(title, exc.Message);
                else
                    TaskDialog.Show(title, TR.Get("An error occurred while logging out"));
            }
            // Set even when the logout failed, so ValidUser becomes false locally whatever the
            // service returned.
            m_Logout = true;
            Global.Global.Instance.IsLogedin = ValidUser;
            RaisePropertyChanged(nameof(ValidUser));
            RaisePropertyChanged(nameof(InValidUser));
        }

        private async Task LogoutAsync()
        {
            await m_EaoModel.Credentials.Logout(m_TopAsyncContext).ConfigureAwait(false);
        }

        /// <summary>
        /// Opens the subscription management page, resolved against the base page URI in the same
        /// way as the other settings pages.
        /// </summary>
        private void ManageSubscription()
        {
            var url = m_EaoModel.Pages.GetUri(IEaoPages.PageType.Base);
            var uri = new Uri(new Uri(url), $"settings/manage-subscription");
            MailHelper.BrowserOpen(uri.ToString());
        }

        private void MySettings()
        {
            var url = m_EaoModel.Pages.GetUri(IEaoPages.PageType.Base);
            var uri = new Uri(new Uri(url), $"settings/profile-settings");
            MailHelper.BrowserOpen(uri.ToString());
        }

        /// <summary>
        /// Overwrites the whole file with the four values. FullEmail keeps any environment prefix,
        /// so the next LoadCredentials and CheckEnviorment select the same service.
        /// </summary>
        private void SaveCredentials()
        {
            File.WriteAllText(CfgFile,
                JsonConvert.SerializeObject(new {FullEmail, RefreshToken, Token,ContractId}));
        }


        private void SignUp()
        {
            var url = m_EaoModel.Pages.GetSignUpUri();
            MailHelper.BrowserOpen(url);
        }

        private void SubscriptionPlans()
        {
            var url = m_EaoModel.Pages.GetUri(IEaoPages.PageType.Base);
            var uri = new Uri(new Uri(url), $"settings/subscription-plans");
            MailHelper.BrowserOpen(uri.ToString());
        }

        private async Task AddStatisticsAnalytic()
        {
            var user = WindowsIdentity.GetCurrent(TokenAccessLevels.Read);
            var machine = Environment.MachineName;

            var info = $@"{machine}\{user.Name}";

            var add = new EAElevatorGroupAnalyticsRecord
            {
                CalledByApplication = "Revit",
                SelectedSupplier = string.Empty,
                ApplicationVersion = Global.Global.Instance.MainVM?.AppVersion,
                ApplicationInfo1 = info,
                ApplicationInfo2 = $"EAO-R-Plugin: {VmRevitPluginHome.PluginVersion}",
                WL_Title = string.Empty,
                WL_Id = string.Empty,
                ApplicationAnalyticsType = "Revit-User-Login",
                Email = Email,
                FirstName = string.Empty,
                LastName = UserName,
                Continent = string.Empty,
                Country = string.Empty,
                State = string.Empty
            };

            // Awaited inside Login's try block. If it throws, the login error dialog appears even
            // though the tokens are already saved, and OnLoginSuccess is not raised.
            await m_EaoModel.Statistics.AddAnalytics(m_TopAsyncContext, add);

        }
    }
}
