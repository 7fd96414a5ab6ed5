/*
 * Base for view models: RaisePropertyChanged fills in the calling property's name through
 * CallerMemberName and does nothing when no handler is subscribed.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    public class VmRevitPluginBase : INotifyPropertyChanged
    {
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged = null;

        internal static readonly Action EmptyDelegate = delegate { };

        /// <summary>
        /// Static, so one flag is shared by every view model instance.
        /// </summary>
        public static bool EventLocked { get; set; } = false;


    }
}
