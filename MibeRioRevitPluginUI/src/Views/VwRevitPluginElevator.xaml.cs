/*
 * Connects an elevator view to its VmRevitPluginElevatorGroup view model. It hands the view model
 * a reference to itself whenever the data context changes, highlights the element in Revit on a
 * left click, and runs the show command on a double click over text or a border.
 */
using System.Windows.Controls;
using System.Windows.Input;
using MibeRio.Revit.Plugin.UI.ViewModels;

namespace MibeRio.Revit.Plugin.UI.Views
{
  public partial class VwRevitPluginElevator : UserControl
  {
    public VwRevitPluginElevator()
    {
      InitializeComponent();
    }


    private void UserControl_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      if (e.OriginalSource is TextBlock || e.OriginalSource is Border)
      {
        if (DataContext is VmRevitPluginElevatorGroup s)
        {
          s.ShowCommand.Execute(this);
        }
      }
    }

    private void UserControl_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
      if (DataContext is VmRevitPluginElevatorGroup s)
      {
        s.View = this;
      }
    }

    private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      if (DataContext is VmRevitPluginElevatorGroup s)
      {
        s.HighlightInRevit(true);
      }
    }
  }
}
