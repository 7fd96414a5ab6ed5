// Stands in for Revit's API (the host program): ribbon panels and buttons, and dockable panes; they keep their
// state in memory. Images and pane contents are WPF types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Autodesk.Revit.UI
{
    public abstract class RibbonItemData
    {
        internal RibbonItemData(string name) { Name = name; }

        internal string Name { get; }
        internal string Text { get; set; }
        public string ToolTip { get; set; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        internal ButtonData(string name, string text) : base(name) { Text = text; }

        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        internal string AssemblyName { get; }
        internal string ClassName { get; }
        public string AvailabilityClassName { get; set; }
    }

    public class ToggleButtonData : PushButtonData
    {
        public ToggleButtonData(string name, string text, string assemblyName, string className) : base(name, text, assemblyName, className) { }
    }

    public class RadioButtonGroupData : RibbonItemData
    {
        public RadioButtonGroupData(string name) : base(name) { }
    }

    public abstract class RibbonItem
    {
        internal RibbonItem(RibbonItemData data)
        {
            Name = data.Name;
            ItemText = data.Text;
            ToolTip = data.ToolTip;
        }

        internal string Name { get; }
        internal string ItemText { get; }
        internal string ToolTip { get; }
        public bool Enabled { get; set; } = true;
    }

    public class RibbonButton : RibbonItem
    {
        internal RibbonButton(ButtonData data) : base(data)
        {
            Image = data.Image;
            LargeImage = data.LargeImage;
        }

        internal ImageSource Image { get; }
        internal ImageSource LargeImage { get; }
    }

    public class PushButton : RibbonButton
    {
        internal PushButton(PushButtonData data) : base(data)
        {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
            AvailabilityClassName = data.AvailabilityClassName;
        }

        internal string AssemblyName { get; }
        internal string ClassName { get; }
        public string AvailabilityClassName { get; set; }
    }

    public class ToggleButton : PushButton
    {
        internal ToggleButton(ToggleButtonData data) : base(data) { }
    }

    public class RadioButtonGroup : RibbonItem
    {
        readonly List<ToggleButton> m_items = new List<ToggleButton>();
        ToggleButton m_current;

        internal RadioButtonGroup(RadioButtonGroupData data) : base(data) { }

        public ToggleButton AddItem(ToggleButtonData buttonData)
        {
            if (m_items.Any(i => i.Name == buttonData.Name)) throw new Autodesk.Revit.Exceptions.ArgumentException("An item named " + buttonData.Name + " exists already.");
            var button = new ToggleButton(buttonData);
            m_items.Add(button);
            if (m_current == null) m_current = button;
            return button;
        }

        public ToggleButton Current
        {
            get => m_current;
            set
            {
                if (value == null || !m_items.Contains(value)) throw new Autodesk.Revit.Exceptions.ArgumentException("The button is not in this group.");
                m_current = value;
            }
        }
    }

    public class RibbonPanel
    {
        readonly List<RibbonItem> m_items = new List<RibbonItem>();

        RibbonPanel(string tabName, string name)
        {
            TabName = tabName;
            Name = name;
        }

        internal static RibbonPanel Create(UIHost host, string tabName, string panelName)
        {
            if (host.RibbonPanels.Any(p => p.TabName == tabName && p.Name == panelName))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A panel named " + panelName + " exists already.");
            var panel = new RibbonPanel(tabName, panelName);
            host.RibbonPanels.Add(panel);
            return panel;
        }

        internal string TabName { get; }
        internal string Name { get; }
        internal int SeparatorCount { get; private set; }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            if (m_items.Any(i => i.Name == itemData.Name)) throw new Autodesk.Revit.Exceptions.ArgumentException("An item named " + itemData.Name + " exists already.");
            RibbonItem item;
            switch (itemData)
            {
                // Only toggle, push and radio-group data are accepted here; anything else reaches
                // the throw, unlike Revit, whose AddItem also takes pulldown, split-button,
                // combo-box and text-box data.
                case ToggleButtonData toggle: item = new ToggleButton(toggle); break;
                case PushButtonData push: item = new PushButton(push); break;
                case RadioButtonGroupData group: item = new RadioButtonGroup(group); break;
                default: throw new Autodesk.Revit.Exceptions.ArgumentException("This kind of item cannot be added to a panel.");
            }
            m_items.Add(item);
            return item;
        }

        /// <summary>
        /// Only counts separators and keeps no position among the items, unlike Revit, which places
        /// a separator after the last item added to the panel.
        /// </summary>
        public void AddSeparator() => SeparatorCount++;
    }

    /// <summary>
    /// Declares only Floating and Tabbed, unlike Revit's DockPosition, which also has Top, Left,
    /// Right and Bottom.
    /// </summary>
    public enum DockPosition
    {
        Floating = 4,
        Tabbed = 5,
    }

    public class DockablePaneId
    {
        public DockablePaneId(Guid value) { Guid = value; }

        internal Guid Guid { get; }
    }

    public static class DockablePanes
    {
        public static class BuiltInDockablePanes
        {
            public static DockablePaneId ProjectBrowser { get; } = new DockablePaneId(new Guid("b1f3a9c2-0d5e-4e4b-9f0b-1c2a3d4e5f60"));
        }
    }

    public class DockablePaneState
    {
        public DockPosition DockPosition { get; set; } = DockPosition.Floating;
        public DockablePaneId TabBehind { get; set; }
    }

    public class DockablePaneProviderData
    {
        public FrameworkElement FrameworkElement { get; set; }
        public DockablePaneState InitialState { get; set; }
        public bool VisibleByDefault { get; set; } = true;
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public class DockablePane
    {
        DockablePane(string title, DockablePaneProviderData data)
        {
            Title = title;
            Data = data;
            IsShown = data.VisibleByDefault;
        }

        // Registering asks the provider for its contents and initial state; one registration per id.
        internal static void Register(UIHost host, DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            if (provider == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(provider));
            if (host.DockablePanes.ContainsKey(id.Guid)) throw new Autodesk.Revit.Exceptions.ArgumentException("A dockable pane with this id is registered already.");
            var data = new DockablePaneProviderData();
            provider.SetupDockablePane(data);
            host.DockablePanes[id.Guid] = new DockablePane(title, data);
        }

        internal static DockablePane Get(UIHost host, DockablePaneId id)
        {
            if (!host.DockablePanes.TryGetValue(id.Guid, out var pane))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("No dockable pane is registered with this id.");
            return pane;
        }

        internal DockablePaneProviderData Data { get; }

        internal string Title { get; }
        internal bool IsShown { get; private set; }
        /// <summary>
        /// Show and Hide only flip IsShown here, unlike Revit, where they open or close the pane's
        /// window.
        /// </summary>
        public void Show() => IsShown = true;
        public void Hide() => IsShown = false;
    }
}
