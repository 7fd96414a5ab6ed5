/*
 * Writes the signed-in user's email, tokens, contract id and dark-mode flag into the embedded
 * browser's local storage, so the hosted page sees the same session. All writes go through one
 * LocalStorage wrapper bound to a single ChromiumWebBrowser. The writes start together and finish
 * as one task.
 */
using System.Threading.Tasks;
using CefSharp.Wpf;
using MibeRio.Revit.Plugin.UI.Global;
using MibeRio.Revit.Plugin.UI.ViewModels;

namespace MibeRio.EaoRevit.UI.Globals
{
    class Credentials 
    {
        private readonly LocalStorage _localStorage;

        const string ContractKey = "DPEAO_CONTRACTID";
        const string DarkMode = "DPEAO_DARKMODE";

        const string EmailKey = "DPEAO_EMAIL";

        const string RefreshTokenKey = "DPEAO_REFRESHTOKEN";
        const string TokenKey = "DPEAO_TOKEN";

        public Credentials(ChromiumWebBrowser browser)
        {
            _localStorage = new LocalStorage(browser);
        }

        /// <summary>
        /// With a null user and LeaveAloneIfNull, nothing is written. Any other mode puts a
        /// default-constructed login in its place, and that object's values are written under every
        /// key.
        /// </summary>
        public Task Set(VmRevitPluginLogin user, LocalStorage.SetMode setMode = LocalStorage.SetMode.LeaveAloneIfNull)
        {
            if (user is null)
            {
                if (setMode == LocalStorage.SetMode.LeaveAloneIfNull)
                    return Task.CompletedTask;

                user = new VmRevitPluginLogin();
            }

            var login = _localStorage.SetLocalStorageVariable(EmailKey, user.Email, setMode);
            var refresh = _localStorage.SetLocalStorageVariable(RefreshTokenKey, user.RefreshToken, setMode);
            var idToken = _localStorage.SetLocalStorageVariable(TokenKey, user.Token, setMode);
            var contract = _localStorage.SetLocalStorageVariable(ContractKey, user.ContractId, setMode);
            // Dark mode comes from a static flag rather than the user object, and it is stored as
            // the text true or false.
            var darkMode = _localStorage.SetLocalStorageVariable(DarkMode, VmRevitPluginLogin.IsDarkmode ? "true" : "false", setMode);

            return Task.WhenAll(login, refresh ,idToken, contract, darkMode);
        }
    }
}
