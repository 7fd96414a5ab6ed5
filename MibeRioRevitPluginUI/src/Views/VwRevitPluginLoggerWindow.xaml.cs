/*
 * Logger window bound to the home view model. The close button works only when the log is not
 * processing. Closing is cancelled while the logger cannot be cancelled, and after the window
 * closes the logger state is saved if cancelling is allowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection.Metadata;
using Microsoft.Win32;
using MibeRio.EaoRevit;
using MibeRio.Revit.Plugin.UI.ViewModels;

namespace MibeRio.Revit.Plugin.UI.Views
{
  public partial class VwRevitPluginLoggerWindow : Window
  {
    public VwRevitPluginLoggerWindow()
    {
      InitializeComponent();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      if (DataContext is VmRevitPluginHome data)
      {
        if (data.VmLog.InProcessing is false)
          Close();
      }
    }

    private async void Window_Closed(object sender, EventArgs e)
    {
      if (DataContext is VmRevitPluginHome vm)
      {
        if (vm.LoggerCanCancel)
        {
          // This handler is async void, so the window is already closed and nothing waits for the
          // save to finish.
          await vm.SaveLoggerState();
        }
      }
    }


    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (DataContext is VmRevitPluginHome vm)
      {
        // Prevent the user from closing the window if the operation is not marked as cancellable
        if (vm.LoggerCanCancel is false)
        {
          e.Cancel = true;
        }
      }
    }
  }
}
