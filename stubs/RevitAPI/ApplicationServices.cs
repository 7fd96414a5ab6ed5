// Stands in for Revit's API (the host program): the application, which creates and opens documents, holds the
// shared-parameter file setting and raises the document events; plain and in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType
    {
        English_USA = 0,
        German = 1,
        French = 3,
        Brazilian_Portuguese = 14,
        English_GB = 15,
    }

    public enum UnitSystem
    {
        Imperial = 0,
        Metric = 1,
    }

    public class Application
    {
        readonly List<Document> m_documents = new List<Document>();
        readonly Dictionary<string, SavedFamily> m_saved = new Dictionary<string, SavedFamily>(StringComparer.OrdinalIgnoreCase);
        int m_familyCount;

        // The host creates one application for its session.
        public Application()
        {
            Create = new Autodesk.Revit.Creation.Application();
        }

        public string VersionNumber => "2025";
        public string SubVersionNumber => "2025.0";
        public string VersionBuild => "25.0.2.419";
        public string SharedParametersFilename { get; set; } = "";
        public Autodesk.Revit.Creation.Application Create { get; }
        public bool IsValidObject => true;
        internal IList<Document> Documents => m_documents.ToList();

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;
        public event EventHandler<DocumentOpeningEventArgs> DocumentOpening;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentCreatingEventArgs> DocumentCreating;
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated;
        internal event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized;

        internal Document ActiveDocument { get; set; }
        internal readonly Autodesk.Revit.UI.UIHost UiHost = new Autodesk.Revit.UI.UIHost();

        // The host raises it once it has started and loaded its add-ins.
        public void RaiseApplicationInitialized() => ApplicationInitialized?.Invoke(this, new ApplicationInitializedEventArgs());

        // Reads the shared-parameter file named by SharedParametersFilename; null when none is set or it does not exist.
        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename)) return null;
            return DefinitionFile.Read(SharedParametersFilename);
        }

        public Document NewProjectDocument(UnitSystem unitSystem)
        {
            DocumentCreating?.Invoke(this, new DocumentCreatingEventArgs(DocumentType.Project));
            var document = new Document(this, false, "Project" + (m_documents.Count(d => !d.IsFamilyDocument) + 1), "", unitSystem);
            DocumentCreated?.Invoke(this, new DocumentCreatedEventArgs(document));
            return document;
        }

        public Document NewFamilyDocument(string templateFileName)
        {
            if (!File.Exists(templateFileName)) throw new Autodesk.Revit.Exceptions.FileNotFoundException("The family template " + templateFileName + " does not exist.");
            DocumentCreating?.Invoke(this, new DocumentCreatingEventArgs(DocumentType.Family));
            var document = new Document(this, true, "Family" + (++m_familyCount), "");
            document.FamilyManager.NewType(document.Title);
            DocumentCreated?.Invoke(this, new DocumentCreatedEventArgs(document));
            return document;
        }

        // Opens a file: a family saved in this session comes back with its parameters and types; any other
        // family file opens as a family named after the file with one type; other files open as projects.
        public Document OpenDocumentFile(string fileName)
        {
            if (!File.Exists(fileName)) throw new Autodesk.Revit.Exceptions.FileNotFoundException("The file " + fileName + " does not exist.");
            bool isFamily = string.Equals(Path.GetExtension(fileName), ".rfa", StringComparison.OrdinalIgnoreCase);
            DocumentOpening?.Invoke(this, new DocumentOpeningEventArgs(Path.GetFullPath(fileName), isFamily ? DocumentType.Family : DocumentType.Project));
            string title = Path.GetFileNameWithoutExtension(fileName);
            var document = new Document(this, isFamily, title, Path.GetFullPath(fileName));
            if (isFamily) ReadFamilyFile(fileName).OpenIn(document);
            document.IsModified = false;
            DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(document));
            return document;
        }

        internal void AddDocument(Document document)
        {
            m_documents.Add(document);
            if (!document.IsFamilyDocument) ActiveDocument = document;
        }

        internal void RemoveDocument(Document document)
        {
            m_documents.Remove(document);
            if (ActiveDocument == document)
            {
                // The last project still open comes to the front, and its view is activated.
                ActiveDocument = m_documents.LastOrDefault(d => !d.IsFamilyDocument);
                if (ActiveDocument != null) UiHost.ViewActivated?.Invoke(this, new Autodesk.Revit.UI.Events.ViewActivatedEventArgs());
            }
            DocumentClosed?.Invoke(this, new DocumentClosedEventArgs());
        }

        internal void RaiseDocumentChanged(DocumentChangedEventArgs args) => DocumentChanged?.Invoke(this, args);
        internal void RaiseDocumentClosing(Document document, DocumentClosingEventArgs args) => DocumentClosing?.Invoke(this, args);

        internal void RememberSaved(string pathName, SavedFamily family) => m_saved[pathName] = family;

        // A family file saved in this session gives back what it held; any other is a family named after the file, with one type.
        internal SavedFamily ReadFamilyFile(string fileName)
        {
            string full = Path.GetFullPath(fileName);
            return m_saved.TryGetValue(full, out var d) && File.Exists(full) ? d : SavedFamily.NamedAfter(Path.GetFileNameWithoutExtension(fileName));
        }
    }

    // The application as an add-in sees it while starting: the same events as the application.
    public class ControlledApplication
    {
        internal ControlledApplication(Application application) { Application = application; }

        internal Application Application { get; }

        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized { add => Application.ApplicationInitialized += value; remove => Application.ApplicationInitialized -= value; }
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed { add => Application.DocumentClosed += value; remove => Application.DocumentClosed -= value; }
    }
}
