/*
 * Code-behind for the floor-level view; it only loads its XAML layout.
 */
using System.Windows.Controls;
using System.Windows;

namespace MibeRio.Revit.Plugin.UI.Views
{
  public partial class VwRevitPluginFloorLevel : UserControl
  {
    public VwRevitPluginFloorLevel()
    {
      InitializeComponent();
    }
  }
}
