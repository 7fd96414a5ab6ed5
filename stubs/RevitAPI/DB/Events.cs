// Stands in for Revit's API (the host program): the document and application event arguments the add-in handles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Events
{
    public enum RevitAPIEventStatus
    {
        Cancelled = -1,
        Succeeded = 0,
        Failed = 1,
    }

    public class RevitAPIEventArgs : EventArgs
    {
        public bool Cancellable { get; protected set; }
    }

    public class RevitAPIPreEventArgs : RevitAPIEventArgs
    {
        bool m_cancelled;

        public RevitAPIPreEventArgs() { Cancellable = true; }

        public void Cancel()
        {
            if (!Cancellable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("This event cannot be cancelled.");
            m_cancelled = true;
        }

        public bool IsCancelled() => m_cancelled;
    }

    public class RevitAPIPostEventArgs : RevitAPIEventArgs
    {
        public RevitAPIEventStatus Status { get; protected set; } = RevitAPIEventStatus.Succeeded;
    }

    public class ApplicationInitializedEventArgs : RevitAPIEventArgs
    {
    }

    public class DocumentChangedEventArgs : RevitAPIEventArgs
    {
        readonly Document m_document;
        readonly string m_transactionName;
        readonly ICollection<ElementId> m_added, m_modified, m_deleted;

        internal DocumentChangedEventArgs(Document document, string transactionName, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
        {
            m_document = document;
            m_transactionName = transactionName;
            m_added = added;
            m_modified = modified;
            m_deleted = deleted;
        }

        public Document GetDocument() => m_document;
        public ICollection<ElementId> GetAddedElementIds() => m_added.ToList();
        public ICollection<ElementId> GetModifiedElementIds() => m_modified.ToList();
        public ICollection<ElementId> GetDeletedElementIds() => m_deleted.ToList();
        public ICollection<string> GetTransactionNames() => new List<string> { m_transactionName };
    }

    public class DocumentClosingEventArgs : RevitAPIPreEventArgs
    {
        internal DocumentClosingEventArgs(Document document) { Document = document; }

        public Document Document { get; }
        public int DocumentId => Document.GetHashCode();
    }

    public class DocumentClosedEventArgs : RevitAPIPostEventArgs
    {
        internal DocumentClosedEventArgs(int documentId) { DocumentId = documentId; }

        public int DocumentId { get; }
    }

    public class DocumentOpeningEventArgs : RevitAPIPreEventArgs
    {
        internal DocumentOpeningEventArgs(string pathName, DocumentType documentType) { PathName = pathName; DocumentType = documentType; }

        public string PathName { get; }
        public DocumentType DocumentType { get; }
    }

    public class DocumentOpenedEventArgs : RevitAPIPostEventArgs
    {
        internal DocumentOpenedEventArgs(Document document) { Document = document; }

        public Document Document { get; }
    }

    public class DocumentCreatingEventArgs : RevitAPIPreEventArgs
    {
        internal DocumentCreatingEventArgs(string template, DocumentType documentType) { Template = template; DocumentType = documentType; }

        public string Template { get; }
        public DocumentType DocumentType { get; }
    }

    public class DocumentCreatedEventArgs : RevitAPIPostEventArgs
    {
        internal DocumentCreatedEventArgs(Document document) { Document = document; }

        public Document Document { get; }
    }
}
