/*
 * Code-behind for the login view. A PasswordBox cannot be bound, so the view copies its
 * SecurePassword into VmRevitPluginLogin on every change and hands the PasswordBox itself to the
 * view model when the DataContext is set. Enter in the email box moves focus to the password box,
 * and Enter there runs the login button's command.
 */
using MibeRio.Revit.Plugin.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MibeRio.Revit.Plugin.UI.Views
{
    /// <summary>
    /// VwRevitPluginLogin.xaml 的互動邏輯
    /// </summary>
    public partial class VwRevitPluginLogin : UserControl
    {
        public VwRevitPluginLogin()
        {
            InitializeComponent();
        }

        private void PasswordTextBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The cast assumes any non-null DataContext is a VmRevitPluginLogin.
            if (DataContext is not null)
            {
                ((VmRevitPluginLogin)DataContext).Password = ((PasswordBox)sender).SecurePassword;
            }
        }

        private void EmailTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                PasswordTextBox.Focus();
            }
        }

        private void PasswordTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                BtnLogin.Command.Execute(null);
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is VmRevitPluginLogin x)
            {
                x.m_PasswordBox = PasswordTextBox;
            }
        }
    }
}
