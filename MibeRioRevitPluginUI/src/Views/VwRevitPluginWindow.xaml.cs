/*
 * Window hosting the Site, Building and Elevator views, each with its own browser, that applies
 * window-level input to whichever are visible: focus on activation, Ctrl+wheel zoom and Ctrl+0
 * reset. It makes itself topmost after losing activation, and on close has VmRevitPluginHome save
 * the window size and then recheck whether a new elevator can be created.
 */
using CefSharp;
using MibeRio.Revit.Plugin.UI.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MibeRio.Revit.Plugin.UI.Views
{
    /// <summary>
    /// VwRevitPluginWindow.xaml 的互動邏輯
    /// </summary>
    public partial class VwRevitPluginWindow : Window
    {
        public VwRevitPluginWindow()
        {
            this.InitializeComponent();
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            var window = (Window)sender;
            // After deactivation the window is made topmost, so it stays above other windows while
            // one of them has focus.
            window.Topmost = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is only valid on a window opened with ShowDialog, whose caller
            // then receives false.
            this.DialogResult = false;
            this.Close();
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Each visible view takes focus in turn, so when several are visible the last one
            // checked keeps it, e.g. Elevator over Site.
            if (Site.Visibility == Visibility.Visible)
            {
                Site.Browser.Focus();
            }
            if (Building.Visibility == Visibility.Visible)
            {
                Building.Browser.Focus();
            }
            if (Elevator.Visibility == Visibility.Visible)
            {
                Elevator.Browser.Focus();
            }
        }

        /// <summary>
        /// Runs after the window has closed; SaveWindowSize completes before
        /// CheckCanCreateNewElevator starts.
        /// </summary>
        private async void Window_Closed(object sender, EventArgs e)
        {
            var vm = DataContext as VmRevitPluginHome;
            if (vm != null)
            {
                await vm.SaveWindowSize();
                await vm.CheckCanCreateNewElevator();
            }
        }

        public void CheckWindowPosition()
        {
            // Delegates only when the DataContext is a VmRevitPluginHome.
            if (DataContext is not null and VmRevitPluginHome vm)
            {
                vm.CheckWindowPosition();
            }
        }

        private void Window_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                // Handling the preview event keeps the wheel from reaching the controls below as
                // an ordinary scroll.
                e.Handled = true;

                if (Site.Visibility == Visibility.Visible)
                {
                    // Only the sign of Delta counts: each event moves a visible browser by its own
                    // ZoomLevelIncrement, e.g. from 0 to 0.5 with an increment of 0.5, and a zero
                    // Delta changes nothing.
                    if (e.Delta > 0)
                    {
                        Site.Browser.ZoomLevel += Site.Browser.ZoomLevelIncrement;
                    }
                    else if (e.Delta < 0)
                    {
                        Site.Browser.ZoomLevel -= Site.Browser.ZoomLevelIncrement;
                    }
                }

                if (Building.Visibility == Visibility.Visible)
                {
                    if (e.Delta > 0)
                    {
                        Building.Browser.ZoomLevel += Building.Browser.ZoomLevelIncrement;
                    }
                    else if (e.Delta < 0)
                    {
                        Building.Browser.ZoomLevel -= Building.Browser.ZoomLevelIncrement;
                    }
                }

                if (Elevator.Visibility == Visibility.Visible)
                {
                    if (e.Delta > 0)
                    {
                        Elevator.Browser.ZoomLevel += Elevator.Browser.ZoomLevelIncrement;
                    }
                    else if (e.Delta < 0)
                    {
                        Elevator.Browser.ZoomLevel -= Elevator.Browser.ZoomLevelIncrement;
                    }
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                // Accepts both the top-row and keypad 0 and ignores auto-repeat, so holding the
                // keys resets only once.
                if ((e.Key == Key.NumPad0 || e.Key == Key.D0) && e.IsDown && !e.IsRepeat)
                {
                    e.Handled = true;

                    if (Site.Visibility == Visibility.Visible)
                    {
                        // Zoom level 0 is the browser's default size.
                        Site.Browser.ZoomLevel = 0;
                    }

                    if (Building.Visibility == Visibility.Visible)
                    {
                        Building.Browser.ZoomLevel = 0;
                    }

                    if (Elevator.Visibility == Visibility.Visible)
                    {
                        Elevator.Browser.ZoomLevel = 0;
                    }
                }
            }
        }
    }
}
