/*
 * Hosts a CefSharp browser for the site page and keeps it signed in. The login from the global
 * main view model is written into the page through Credentials whenever the address changes, and
 * again after the page reports a logout while the plugin user is still logged in. Console messages
 * that start with a fixed prefix are parsed into events, and every such message is passed on to
 * VmRevitPluginSite.ConsolLogEvent.
 */
using CefSharp;
using MibeRio.EaoRevit.UI.Globals;
using MibeRio.Revit.Plugin.UI.Global;
using MibeRio.Revit.Plugin.UI.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MibeRio.Revit.Plugin.UI.Views
{
    /// <summary>
    /// vwRevitPluginSite.xaml 的互動邏輯
    /// </summary>
    public partial class VwRevitPluginSite : UserControl
    {
        /// <summary>
        /// Created on first use and reused for every later address change.
        /// </summary>
        Credentials m_Credentials;

        public VwRevitPluginSite()
        {
            InitializeComponent();
        }

        private async void Browser_AddressChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            await SetCredentials();
        }

        private async void ChromiumWebBrowser_ConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
            if (e.Message.StartsWith("dpeaorvtevt"))
            {
                // The work runs on the control's dispatcher, so DataContext and Browser are used
                // from the UI thread.
                await Dispatcher.InvokeAsync(new Func<Task>(async () =>
                {
                    var eae = e.Parse();

                    switch (eae.Action)
                    {
                        case EventAction.LoggedOut:
                            var user = (DataContext as VmRevitPluginSite).User;
                            if (user.CheckLogin())
                            {
                                await SetCredentials();
                                // Reloaded only after the credentials have been written back.
                                Browser?.Reload();
                            }
                            break;
                        default:
                            break;
                    }

                    await (DataContext as VmRevitPluginSite).ConsolLogEvent(e);
                }));



            }
        }

        private async Task SetCredentials()
        {
            // Does nothing before login or before the browser exists; any exception from creating
            // or setting the credentials is swallowed, so a failure is silent.
            if (Global.Global.Instance.IsLogedin && Browser != null)
            {
                try
                {
                    if (m_Credentials is null)
                        m_Credentials = new Credentials(Browser);
                    await m_Credentials.Set(Global.Global.Instance.MainVM.VmLogin, LocalStorage.SetMode.LeaveAloneIfNull);
                }
                catch (Exception)
                {
                    // nothing to do
                }
            }
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
        }
    }
}
