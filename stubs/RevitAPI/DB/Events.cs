// Stands in for Revit's API (the host program): the document and application event arguments the add-in handles.
using System;

namespace Autodesk.Revit.DB.Events
{
    public class ApplicationInitializedEventArgs : EventArgs
    {
        internal ApplicationInitializedEventArgs() { }
    }

    /// <summary>
    /// In this stub the change arguments carry nothing, unlike Revit's, which report the document
    /// and the added, modified and deleted element ids.
    /// </summary>
    public class DocumentChangedEventArgs : EventArgs
    {
        internal DocumentChangedEventArgs() { }
    }

    public class DocumentClosingEventArgs : EventArgs
    {
        internal DocumentClosingEventArgs(Document document) { Document = document; }

        public Document Document { get; }
    }

    public class DocumentClosedEventArgs : EventArgs
    {
        internal DocumentClosedEventArgs() { }
    }

    public class DocumentOpeningEventArgs : EventArgs
    {
        internal DocumentOpeningEventArgs(string pathName, DocumentType documentType) { PathName = pathName; DocumentType = documentType; }

        public string PathName { get; }
        public DocumentType DocumentType { get; }
    }

    public class DocumentOpenedEventArgs : EventArgs
    {
        internal DocumentOpenedEventArgs(Document document) { Document = document; }

        public Document Document { get; }
    }

    public class DocumentCreatingEventArgs : EventArgs
    {
        internal DocumentCreatingEventArgs(DocumentType documentType) { DocumentType = documentType; }

        public DocumentType DocumentType { get; }
    }

    public class DocumentCreatedEventArgs : EventArgs
    {
        internal DocumentCreatedEventArgs(Document document) { Document = document; }

        public Document Document { get; }
    }
}
