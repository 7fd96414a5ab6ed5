// Stands in for Revit's API (the host program): transactions with their status, failure handling options and
// the failure preprocessor called on commit, plain and in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public enum TransactionStatus
    {
        Uninitialized = 0,
        Started = 1,
        RolledBack = 2,
        Committed = 3,
    }

    /// <summary>
    /// Revit's FailureSeverity also has values for errors; this stub has only Warning, so
    /// DeleteWarning below accepts every failure it can post.
    /// </summary>
    public enum FailureSeverity
    {
        Warning = 1,
    }

    public enum FailureProcessingResult
    {
        Continue = 0,
        ProceedWithRollBack = 1,
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public class FailureMessageAccessor
    {
        readonly string m_description;
        readonly FailureSeverity m_severity;

        internal FailureMessageAccessor(string description, FailureSeverity severity)
        {
            m_description = description;
            m_severity = severity;
        }

        public string GetDescriptionText() => m_description;
        public FailureSeverity GetSeverity() => m_severity;
    }

    public class FailuresAccessor
    {
        readonly List<FailureMessageAccessor> m_messages;

        internal FailuresAccessor(List<FailureMessageAccessor> messages) { m_messages = messages; }

        public IList<FailureMessageAccessor> GetFailureMessages() => m_messages.ToList();

        public void DeleteWarning(FailureMessageAccessor failure)
        {
            if (failure.GetSeverity() != FailureSeverity.Warning) throw new Autodesk.Revit.Exceptions.ArgumentException("Only a warning can be deleted.");
            m_messages.Remove(failure);
        }
    }

    public class FailureHandlingOptions
    {
        IFailuresPreprocessor m_preprocessor;

        internal FailureHandlingOptions() { }

        internal FailureHandlingOptions(FailureHandlingOptions other)
        {
            m_preprocessor = other.m_preprocessor;
            ClearAfterRollback = other.ClearAfterRollback;
        }

        internal bool ClearAfterRollback { get; private set; }
        internal IFailuresPreprocessor GetFailuresPreprocessor() => m_preprocessor;

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { m_preprocessor = preprocessor; return this; }
        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback) { ClearAfterRollback = clearAfterRollback; return this; }
    }

    public class Transaction : IDisposable
    {
        string m_name;
        TransactionStatus m_status = TransactionStatus.Uninitialized;
        FailureHandlingOptions m_options = new FailureHandlingOptions();
        internal readonly List<FailureMessageAccessor> m_failures = new List<FailureMessageAccessor>();

        public Transaction(Document document) : this(document, "") { }

        public Transaction(Document document, string name)
        {
            Document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(document));
            m_name = name ?? "";
        }

        internal Document Document { get; }

        public string GetName() => m_name;
        public TransactionStatus GetStatus() => m_status;
        public bool HasEnded() => m_status == TransactionStatus.Committed || m_status == TransactionStatus.RolledBack;

        public FailureHandlingOptions GetFailureHandlingOptions() => new FailureHandlingOptions(m_options);
        public void SetFailureHandlingOptions(FailureHandlingOptions options) => m_options = new FailureHandlingOptions(options);

        public TransactionStatus Start(string name)
        {
            m_name = name;
            return Start();
        }

        public TransactionStatus Start()
        {
            if (m_status != TransactionStatus.Uninitialized) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction " + m_name + " has been started already.");
            if (string.IsNullOrEmpty(m_name)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction needs a name to start.");
            if (!Document.IsValidObject) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document is closed.");
            if (Document.OpenTransaction != null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document has another open transaction: " + Document.OpenTransaction.GetName());
            Document.OpenTransaction = this;
            Document.m_added.Clear();
            Document.Changed = false;
            m_status = TransactionStatus.Started;
            return m_status;
        }

        // Commits: the failure preprocessor sees the failures first and may turn the commit into a rollback.
        // A committed change is reported through DocumentChanged.
        public TransactionStatus Commit()
        {
            if (m_status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction " + m_name + " is not started.");
            FindDuplicateInstances();
            var result = FailureProcessingResult.Continue;
            var preprocessor = m_options.GetFailuresPreprocessor();
            if (preprocessor != null && m_failures.Count > 0) result = preprocessor.PreprocessFailures(new FailuresAccessor(m_failures));
            End(result == FailureProcessingResult.ProceedWithRollBack ? TransactionStatus.RolledBack : TransactionStatus.Committed);
            return m_status;
        }

        public TransactionStatus RollBack()
        {
            if (m_status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction " + m_name + " is not started.");
            End(TransactionStatus.RolledBack);
            return m_status;
        }

        void End(TransactionStatus status)
        {
            m_status = status;
            Document.OpenTransaction = null;
            if (status == TransactionStatus.Committed && Document.Changed)
                Document.Application?.RaiseDocumentChanged(new DocumentChangedEventArgs());
            Document.m_added.Clear();
            Document.Changed = false;
            m_failures.Clear();
        }

        // The host warns when an instance placed in this transaction stands exactly where another instance of the
        // same type stands.
        void FindDuplicateInstances()
        {
            var instances = Document.Elements.OfType<FamilyInstance>().ToList();
            foreach (var added in Document.m_added.OfType<FamilyInstance>())
            {
                var p = ((LocationPoint)added.Location).Point;
                var twin = instances.FirstOrDefault(i => i != added && i.Symbol == added.Symbol && ((LocationPoint)i.Location).Point.Minus(p).GetLength() < 1e-6
                    && Math.Abs(((LocationPoint)i.Location).Rotation - ((LocationPoint)added.Location).Rotation) < 1e-9);
                if (twin != null)
                    m_failures.Add(new FailureMessageAccessor("There are identical instances in the same place.", FailureSeverity.Warning));
            }
        }

        public void Dispose()
        {
            if (m_status == TransactionStatus.Started) RollBack();
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        readonly Document m_document;
        readonly List<Func<Element, bool>> m_filters = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document)
        {
            m_document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(document));
        }

        public FilteredElementCollector OfClass(Type type)
        {
            m_filters.Add(e => type.IsInstanceOfType(e));
            return this;
        }

        /// <summary>
        /// With no filter added, this stub yields every element of the document, whereas Revit
        /// throws an InvalidOperationException when a collector with no filter applied is iterated
        /// or turned into a list.
        /// </summary>
        List<Element> Matches() => m_document.Elements.Where(e => m_filters.All(f => f(e))).ToList();

        public IList<Element> ToElements() => Matches();
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(Matches());

        public IEnumerator<Element> GetEnumerator() => Matches().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FilteredElementIterator : IEnumerator<Element>
    {
        readonly List<Element> m_items;
        int m_index = -1;

        internal FilteredElementIterator(List<Element> items) { m_items = items; }

        public Element Current => m_items[m_index];
        object System.Collections.IEnumerator.Current => Current;
        public bool MoveNext() => ++m_index < m_items.Count;
        public void Reset() => m_index = -1;
        public void Dispose() { }
    }

    public static class WorksharingUtils
    {
        // Without worksharing everything belongs to the current user; with it, what was checked out does.
        public static CheckoutStatus GetCheckoutStatus(Document document, ElementId elementId)
        {
            if (!document.IsWorkshared || document.m_checkedOut.Contains(elementId)) return CheckoutStatus.OwnedByCurrentUser;
            return CheckoutStatus.NotOwned;
        }

        /// <summary>
        /// This stub has no central model: an element missing from the document counts as deleted
        /// in central and any other as current with central, whereas Revit compares the element
        /// with the central model.
        /// </summary>
        public static ModelUpdatesStatus GetModelUpdatesStatus(Document document, ElementId elementId)
        {
            return document.GetElement(elementId) == null ? ModelUpdatesStatus.DeletedInCentral : ModelUpdatesStatus.CurrentWithCentral;
        }

        public static ICollection<ElementId> CheckoutElements(Document document, ICollection<ElementId> elementsToCheckout)
        {
            // Every id naming an element of this document is marked checked out and returned, with
            // no check of ownership by other users or of the central model, both of which Revit
            // applies.
            var ids = elementsToCheckout.Where(id => document.GetElement(id) != null).ToList();
            foreach (var id in ids) document.m_checkedOut.Add(id);
            return ids;
        }
    }
}
