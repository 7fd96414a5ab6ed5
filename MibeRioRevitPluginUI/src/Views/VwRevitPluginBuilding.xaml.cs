/*
 * Hosts an embedded Chromium page for a building and keeps the page's local-storage login in step
 * with the plugin's global login. Console messages with a fixed prefix are treated as events from
 * the page. They are handled on the UI thread and passed to the VmRevitPluginBuilding view model.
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
  public partial class VwRevitPluginBuilding : UserControl
  {
    private Credentials m_Credentials;

    public VwRevitPluginBuilding()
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
            // When the page reports a logout and the view model's user passes CheckLogin,
            // credentials are rewritten and the page reloads so it picks them up.
            if (((VmRevitPluginBuilding)DataContext).User.CheckLogin())
            {
              await SetCredentials();
              Browser?.Reload();
            }
          }

          await ((VmRevitPluginBuilding)DataContext).ConsolLogEvent(e);
        });
      }
    }

    /// <summary>
    /// Runs only when the plugin is logged in and the browser exists. One Credentials object is
    /// created lazily and reused, and any exception from the write is ignored.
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

    /// <summary>
    /// Each address change rewrites the credentials, so a newly loaded page finds them in local
    /// storage.
    /// </summary>
    private async void Browser_AddressChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      await SetCredentials();
    }
  }
}
