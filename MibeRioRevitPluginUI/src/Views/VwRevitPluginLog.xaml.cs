/*
 * In the log view, the mouse wheel scrolls the log directly, and the view jumps to the end
 * whenever the content grows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MibeRio.Revit.Plugin.UI.Views;

public partial class VwRevitPluginLog : UserControl
{
  public VwRevitPluginLog()
  {
    InitializeComponent();
  }


  private void LogContentScroll_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
  {
    var scrollViewer = (ScrollViewer)sender;
    // Delta is positive when the wheel rolls forward, so subtracting it moves up. Setting Handled
    // stops parent controls from scrolling as well.
    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
    e.Handled = true;
  }

  private void LogContentScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
  {
    ScrollViewer scrollViewer = sender as ScrollViewer;
    if (e.ExtentHeightChange > 0.0)
    {
      scrollViewer.ScrollToEnd();
    }
  }
}
