/*
 * Code-behind for a user view that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace MibeRio.Revit.Plugin.UI.Views
{
  public partial class VwEaoRevitUser : UserControl
  {
    public VwEaoRevitUser()
    {

      InitializeComponent();
    }
  }

}
