// Stands in for Revit's API (the host program): the user-interface event arguments the add-in handles.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events
{
    public class ViewActivatedEventArgs : System.EventArgs
    {
        internal ViewActivatedEventArgs() { }
    }

    public class SelectionChangedEventArgs : System.EventArgs
    {
        readonly List<ElementId> m_selected;

        internal SelectionChangedEventArgs(IEnumerable<ElementId> selected) { m_selected = selected.ToList(); }

        public ISet<ElementId> GetSelectedElements() => new HashSet<ElementId>(m_selected);
    }
}
