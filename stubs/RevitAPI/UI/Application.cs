// Stands in for Revit's API (the host program): the user-interface side of the application (UI application,
// UI documents, external commands and applications, external events, task dialogs), plain and in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Revit's Result also has a Cancelled value; this stub has only these two.
    /// </summary>
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }

        public UIApplication Application { get; }
    }

    // What the host's user interface holds per application: panes, ribbon panels, selection and view events.
    internal class UIHost
    {
        internal readonly Dictionary<Guid, DockablePane> DockablePanes = new Dictionary<Guid, DockablePane>();
        internal readonly List<RibbonPanel> RibbonPanels = new List<RibbonPanel>();
        internal readonly Dictionary<Document, List<ElementId>> Selections = new Dictionary<Document, List<ElementId>>();
        internal readonly Dictionary<Document, List<ElementId>> Shown = new Dictionary<Document, List<ElementId>>();
        internal EventHandler<ViewActivatedEventArgs> ViewActivated;
        internal EventHandler<SelectionChangedEventArgs> SelectionChanged;
        internal Rectangle MainWindowExtents = new Rectangle(0, 0, 1280, 800);
    }

    public class UIApplication : IDisposable
    {
        internal static UIApplication Current { get; private set; }

        public UIApplication(Autodesk.Revit.ApplicationServices.Application application)
        {
            Application = application ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(application));
            Current = this;
        }

        internal Autodesk.Revit.ApplicationServices.Application Application { get; }
        internal UIHost Host => Application.UiHost;

        public UIDocument ActiveUIDocument
        {
            get
            {
                var document = Application.ActiveDocument;
                return document == null ? null : new UIDocument(document);
            }
        }

        // The stand-in host has no window of its own.
        public IntPtr MainWindowHandle => IntPtr.Zero;
        public Rectangle MainWindowExtents => Host.MainWindowExtents;

        public event EventHandler<ViewActivatedEventArgs> ViewActivated { add => Host.ViewActivated += value; remove => Host.ViewActivated -= value; }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged { add => Host.SelectionChanged += value; remove => Host.SelectionChanged -= value; }

        public UIDocument OpenAndActivateDocument(string fileName)
        {
            var open = Application.Documents.FirstOrDefault(d => string.Equals(d.PathName, System.IO.Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase));
            var active = Application.ActiveDocument;
            var document = open ?? Application.OpenDocumentFile(fileName);
            var uiDocument = new UIDocument(document);
            if (!document.IsFamilyDocument && active != document)
            {
                Application.ActiveDocument = document;
                Host.ViewActivated?.Invoke(this, new ViewActivatedEventArgs());
            }
            return uiDocument;
        }

        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider) => DockablePane.Register(Host, id, title, provider);

        public DockablePane GetDockablePane(DockablePaneId id) => DockablePane.Get(Host, id);

        public void Dispose() { }
    }

    public class UIControlledApplication
    {
        // The host creates it when it starts an add-in.
        public UIControlledApplication(Autodesk.Revit.ApplicationServices.Application application)
        {
            ControlledApplication = new ControlledApplication(application);
        }

        public ControlledApplication ControlledApplication { get; }
        internal UIHost Host => ControlledApplication.Application.UiHost;

        public event EventHandler<ViewActivatedEventArgs> ViewActivated { add => Host.ViewActivated += value; remove => Host.ViewActivated -= value; }

        public RibbonPanel CreateRibbonPanel(string panelName) => RibbonPanel.Create(Host, "", panelName);

        public DockablePane GetDockablePane(DockablePaneId id) => DockablePane.Get(Host, id);
    }

    public class UIDocument : IDisposable
    {
        public UIDocument(Document document)
        {
            Document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(document));
        }

        public Document Document { get; }
        internal UIHost Host => Document.Application.UiHost;
        public Autodesk.Revit.UI.Selection.Selection Selection => new Autodesk.Revit.UI.Selection.Selection(this);
        public bool IsValidObject => Document.IsValidObject;

        public View ActiveView
        {
            get => Document.ActiveView;
            set
            {
                if (value == null || value.Document != Document) throw new Autodesk.Revit.Exceptions.ArgumentException("The view does not belong to this document.");
                var previous = Document.ActiveView;
                Document.ActiveView = value;
                if (previous != value) Host.ViewActivated?.Invoke(Document.Application, new ViewActivatedEventArgs());
            }
        }

        public void RefreshActiveView() => Document.Regenerate();

        public void Dispose() { }

        // Brings the elements into view; the stand-in remembers what it was asked to show.
        public void ShowElements(Element element)
        {
            if (Document.GetElement(element.Id) != element) throw new Autodesk.Revit.Exceptions.ArgumentException("The element to show is not in the document.");
            Host.Shown[Document] = new List<ElementId> { element.Id };
        }

        // Places an instance where the user points (see Selection.PickPoint); cancelling throws.
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            // This stub places exactly one instance per call, whereas Revit lets the user place
            // several before cancelling ends the prompt.
            var point = Selection.PickPoint("Place " + familySymbol.Name);
            if (!familySymbol.IsActive) familySymbol.Activate();
            var level = (Document.ActiveView as ViewPlan)?.GenLevel;
            new FamilyInstance(Document, familySymbol, point, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
        }
    }

    public enum ExternalEventRequest
    {
        Accepted = 0,
        Pending = 1,
        Denied = 2,
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    // Raising calls the handler at once with the host's UI application (denied while there is none); the host
    // runs one handler at a time, and a raise from inside the running handler runs it again right after.
    public class ExternalEvent
    {
        static readonly object s_hostLock = new object();
        readonly IExternalEventHandler m_handler;
        bool m_running;
        bool m_raisedAgain;

        ExternalEvent(IExternalEventHandler handler) { m_handler = handler; }

        public static ExternalEvent Create(IExternalEventHandler handler)
        {
            if (handler == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(handler));
            return new ExternalEvent(handler);
        }

        public ExternalEventRequest Raise()
        {
            if (UIApplication.Current == null) return ExternalEventRequest.Denied;
            lock (s_hostLock)
            {
                if (m_running)
                {
                    m_raisedAgain = true;
                    return ExternalEventRequest.Pending;
                }
                m_running = true;
                try
                {
                    // Revit queues a raised event and calls Execute later, when it is idle; this
                    // stub runs the handler inside Raise, so its effects are already in place when
                    // Raise returns.
                    do
                    {
                        m_raisedAgain = false;
                        m_handler.Execute(UIApplication.Current);
                    }
                    while (m_raisedAgain);
                }
                finally
                {
                    m_running = false;
                }
            }
            return ExternalEventRequest.Accepted;
        }
    }

    [Flags]
    public enum TaskDialogCommonButtons
    {
        Ok = 1,
    }

    public enum TaskDialogResult
    {
        Close = 0,
        Ok = 1,
    }

    // The stand-in has no user: a dialog is written to the trace and answered with its Ok button when it has
    // one, else closed.
    public static class TaskDialog
    {
        public static TaskDialogResult Show(string title, string mainInstruction) => Show(title, mainInstruction, 0);

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons)
        {
            System.Diagnostics.Trace.WriteLine(title + ": " + mainInstruction);
            return buttons.HasFlag(TaskDialogCommonButtons.Ok) ? TaskDialogResult.Ok : TaskDialogResult.Close;
        }
    }

    public enum UITheme
    {
        Light = 0,
        Dark = 1,
    }

    public static class UIThemeManager
    {
        public static UITheme CurrentTheme { get; set; } = UITheme.Light;
    }
}
