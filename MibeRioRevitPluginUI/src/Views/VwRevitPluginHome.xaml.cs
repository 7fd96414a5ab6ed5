/*
 * Code-behind for the home view that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace MibeRio.Revit.Plugin.UI.Views
{
  public partial class VwRevitPluginHome : UserControl
  {
    public VwRevitPluginHome()
    {
     
      InitializeComponent();
    }
  }

}
