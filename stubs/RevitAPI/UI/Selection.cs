// Stands in for Revit's API (the host program): the user's selection and picks in a document. The stand-in has
// no mouse: a pick takes what the user has selected (its first element), and with nothing selected it is
// cancelled as if the user pressed Escape.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType
    {
        Element = 1,
    }

    public class Selection
    {
        readonly UIDocument m_uiDocument;

        internal Selection(UIDocument uiDocument) { m_uiDocument = uiDocument; }

        Document Document => m_uiDocument.Document;

        List<ElementId> Current
        {
            get
            {
                if (!m_uiDocument.Host.Selections.TryGetValue(Document, out var ids)) return new List<ElementId>();
                ids.RemoveAll(id => Document.GetElement(id) == null);
                return ids;
            }
        }

        public ICollection<ElementId> GetElementIds() => Current.ToList();

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            var ids = elementIds.Where(id => Document.GetElement(id) != null).Distinct().ToList();
            m_uiDocument.Host.Selections[Document] = ids;
            m_uiDocument.Host.SelectionChanged?.Invoke(Document.Application, new SelectionChangedEventArgs(ids));
        }

        Element PickedElement()
        {
            var element = Current.Select(id => Document.GetElement(id)).FirstOrDefault(e => e != null);
            if (element == null) throw new Autodesk.Revit.Exceptions.OperationCanceledException();
            return element;
        }

        public Reference PickObject(ObjectType objectType, string statusPrompt)
        {
            var element = PickedElement();
            return new Reference(element.Id, (element.Location as LocationPoint)?.Point ?? XYZ.Zero);
        }

        public XYZ PickPoint(string statusPrompt)
        {
            var element = PickedElement();
            return (element.Location as LocationPoint)?.Point ?? XYZ.Zero;
        }
    }
}
