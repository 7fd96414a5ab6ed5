// Stands in for Revit's API (the host program): the user-interface event arguments the add-in handles.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.UI.Events
{
    public class ViewActivatedEventArgs : System.EventArgs
    {
        internal ViewActivatedEventArgs(Document document, View currentActiveView, View previousActiveView)
        {
            Document = document;
            CurrentActiveView = currentActiveView;
            PreviousActiveView = previousActiveView;
        }

        internal Document Document { get; }
        internal View CurrentActiveView { get; }
        internal View PreviousActiveView { get; }
    }

    public class SelectionChangedEventArgs : System.EventArgs
    {
        readonly Document m_document;
        readonly List<ElementId> m_selected;

        internal SelectionChangedEventArgs(Document document, IEnumerable<ElementId> selected)
        {
            m_document = document;
            m_selected = selected.ToList();
        }

        public ISet<ElementId> GetSelectedElements() => new HashSet<ElementId>(m_selected);
    }
}
