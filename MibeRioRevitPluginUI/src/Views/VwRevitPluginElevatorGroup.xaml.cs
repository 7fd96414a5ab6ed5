/*
 * Hosts an embedded Chromium page for an elevator group and keeps the page's local-storage login
 * in step with the plugin's global login. Console messages with a fixed prefix are handled as page
 * events on the UI thread. They are forwarded to the VmRevitPluginElevatorGroup view model.
 */
using System.Windows.Controls;

using System.Windows;
using MibeRio.EaoRevit.UI.Globals;
using System;
using System.Threading.Tasks;

using CefSharp;
using CefSharp.Wpf;
using MibeRio.EaoRevit;
using MibeRio.Revit.Plugin.UI.Global;
using MibeRio.Revit.Plugin.UI.ViewModels;

namespace MibeRio.Revit.Plugin.UI.Views
{
  public partial class VwRevitPluginElevatorGroup : UserControl
  {
    private Credentials m_Credentials;

    public VwRevitPluginElevatorGroup()
    {
      InitializeComponent();
    }

    private async void ChromiumWebBrowser_ConsoleMessage(object sender, CefSharp.ConsoleMessageEventArgs e)
    {
      if (e.Message.StartsWith("dpeaorvtevt"))
      {
        await Dispatcher.InvokeAsync(async () =>
        {
          if (e.Parse().Action == EventAction.LoggedOut)
          {
            // If the page reports a logout while the view model's user still passes CheckLogin,
            // credentials are rewritten and the page reloads.
            if (((VmRevitPluginElevatorGroup)DataContext).User.CheckLogin())
            {
              await SetCredentials();
              Browser?.Reload();
            }
          }

          // Forwarding is skipped when no view model is attached. The call is not awaited, so the
          // handler does not wait for it to finish.
          if (DataContext != null)
          {
            ((VmRevitPluginElevatorGroup)DataContext).ConsolLogEvent(e);
          }
        });
      }
    }

    /// <summary>
    /// Runs only when the plugin is logged in and the browser exists. A single Credentials object
    /// is created on first use and then reused, and any exception is ignored.
    /// </summary>
    private async Task SetCredentials()
    {
      if (Global.Global.Instance.IsLogedin)
      {
        if (Browser is not null)
        {
          try
          {
            m_Credentials ??= new Credentials(Browser);
            await m_Credentials.Set(Global.Global.Instance.MainVM.VmLogin, LocalStorage.SetMode.LeaveAloneIfNull);
          }
          catch (Exception)
          {
          }
        }
      }
    }

    private void UserControl_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
    {
    }

    private async void Browser_AddressChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      await SetCredentials();
    }
  }
}
