/*
 * Wraps a parameterless action as a WPF command that refuses to start again while an earlier call
 * is still inside Execute; the command parameter is never passed to the action.
 */
using MibeRio.Revit.Plugin.UI.Global;
using System;
using System.Windows.Input;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    public class RevitPluginCommandBase : ICommand
    {
        private readonly Action m_Command;
        private bool m_IsRunning;

        public RevitPluginCommandBase(Action command)
        {
            this.m_Command = command;
            this.m_IsRunning = false;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            if (m_IsRunning) return false;
            if (m_Command == null) return false;
            return true;
        }

        public void Execute(object parameter)
        {
            // Guards re-entry: a second Execute that arrives before the action has returned does
            // nothing.
            if (this.m_IsRunning) return;

            try
            {
                this.m_IsRunning = true;
                m_Command();
            }
            finally
            {
                // Cleared in finally so an exception thrown by the action does not leave the
                // command disabled for good.
                this.m_IsRunning = false;
            }
        }
    }
}
