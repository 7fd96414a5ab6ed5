/*
 * Revit dockable page that builds its VmRevitPluginMain from the Revit application objects,
 * exposes it as DataContext and as the global MainVM, and starts the login check once the page has
 * loaded.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.EaoRevit;
using MibeRio.Revit.Plugin.UI.Global;
using MibeRio.Revit.Plugin.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MibeRio.Revit.Plugin.UI.Views
{
    /// <summary>
    /// vwRevitPluginMain.xaml 的互動邏輯
    /// </summary>
    public partial class VwRevitPluginMain : Page, IDockablePaneProvider
    {
        public VwRevitPluginMain(Autodesk.Revit.ApplicationServices.Application application, UIApplication uiApplication)
        {
            // The view model exists and is published before InitializeComponent, so XAML bindings
            // created there resolve against it immediately.
            var vm = new VmRevitPluginMain(application, uiApplication, this);
            this.DataContext = vm;
            Global.Global.Instance.MainVM = vm;
            this.InitializeComponent();
        }

        public void SetupDockablePane(DockablePaneProviderData data)
        {
            data.FrameworkElement = this;
            // The pane opens as a tab behind the Project Browser and stays hidden until it is
            // shown.
            data.InitialState = new DockablePaneState();
            data.InitialState.DockPosition = Autodesk.Revit.UI.DockPosition.Tabbed;
            data.InitialState.TabBehind = DockablePanes.BuiltInDockablePanes.ProjectBrowser;
            data.VisibleByDefault = false;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The sender of Loaded is the page; its view model is the DataContext.
            if (DataContext is VmRevitPluginMain vm)
            {
                // Skipped when the main view model has no login view model.
                if (vm.VmLogin is not null)
                {
                    vm.VmLogin.CheckLogin();
                }
            }
        }
    }
}
