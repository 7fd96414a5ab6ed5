/*
 * Wraps Revit UI picking for one UI document. SelectionType decides whether SelectObjectsCore asks
 * the user for an element or a point, and the result is left in SelectedElement or SelectedPoint
 * for the caller to read. Cancelling a pick clears the matching property instead of throwing. It
 * can also prompt for placing a family instance, recording in FamilyInstanceInserted whether that
 * prompt ended without cancellation. The creation factory chosen in the constructors matches the
 * document kind, family or project.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MibeRio.LDBIM.Import.Common.XML;
using System;

namespace MibeRio.LDBIM.Import.Common.Async
{
    public enum SelectionType
    {
        Element,
        Face,
        Edge,
        Point
    }

    /// <summary>
    /// Picks elements and points in the active document.
    /// </summary>
    
    public class SelectionManager
    {
        readonly UIDocument m_document;
        /// <summary>
        /// FamilyCreate for family documents and Create otherwise.
        /// </summary>
        readonly Autodesk.Revit.Creation.ItemFactoryBase m_CreationBase;

        #region Private_Members
        /// <summary>
        /// The global point where the user clicked on the picked element, set together with
        /// SelectedElement.
        /// </summary>
        XYZ m_elemPickedPoint;
        XYZ m_selectedPoint;
        #endregion Private_Members

        #region Properties

        public SelectionType SelectionType { get; set; }
        /// <summary>
        /// The picked element in dynamic model.
        /// </summary>
        public Element SelectedElement { get; set; }

        /// <summary>
        /// The current picked point in dynamic model.
        /// </summary>
        public XYZ SelectedPoint
        {
            get
            {
                return m_selectedPoint;
            }
            set
            {
                m_selectedPoint = value;
                if (SelectedElement != null && m_selectedPoint != null)
                {
                }
            }
        }
        #endregion Properties

        #region Inits

        public SelectionManager(ExternalCommandData commandData)
        {
            UIApplication uiApp = commandData.Application;
            m_document = uiApp.ActiveUIDocument;
            if (m_document.Document.IsFamilyDocument)
            {
                m_CreationBase = m_document.Document.FamilyCreate;
            }
            else {
                m_CreationBase = m_document.Document.Create;
            }
        }
        /// <summary>
        /// A null document is accepted and leaves the creation factory null.
        /// </summary>
        public SelectionManager(UIDocument document)
        {
            m_document = document;
            if (m_document != null)
            {
                if (m_document.Document.IsFamilyDocument)
                {
                    m_CreationBase = m_document.Document.FamilyCreate;
                }
                else {
                    m_CreationBase = m_document.Document.Create;
                }
            }
        }

        #endregion Inits

        public void SelectObjectsCore()
        {
            // Face and Edge start no pick, so the current selection stays as it is.
            switch (SelectionType)
            {
            case SelectionType.Element:
                    PickElementCore();
                    break;
                case SelectionType.Face:
                    break;
                case SelectionType.Edge:
                    break;
                case SelectionType.Point:
                    PickPointCore();
                    break;
            }
        }


        /// <summary>
        /// SelectedElement is set only when the reference carries a valid element id; otherwise the
        /// previous value stays. The prompt text here is not passed through TR.Get, unlike the
        /// point prompt.
        /// </summary>
        internal void PickElementCore()
        {
            try
            {
                Reference reference = m_document.Selection.PickObject(ObjectType.Element, "Please pick an element.");
                if (reference != null && reference.ElementId != ElementId.InvalidElementId)
                {
                    SelectedElement = m_document.Document.GetElement(reference);
                    m_elemPickedPoint = reference.GlobalPoint;
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                SelectedElement = null;
            }
        }

        /// <summary>
        /// Any exception, not only a cancellation, clears SelectedPoint.
        /// </summary>
        internal void PickPointCore()
        {
            try
            {
                XYZ point = m_document.Selection.PickPoint(TR.Get(  "Please pick a point." ));
                SelectedPoint = point;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                SelectedPoint = null;
            }
            catch( Exception )
            {
                SelectedPoint = null;
            }
        }

        public bool FamilyInstanceInserted { get; set; }

        /// <summary>
        /// Only a cancellation is caught; other exceptions propagate and leave
        /// FamilyInstanceInserted unchanged.
        /// </summary>
        public void PromptForFamilyInstancePlacementCore(FamilySymbol familySymbol)
        {
            try
            {
                m_document.PromptForFamilyInstancePlacement(familySymbol);
                FamilyInstanceInserted = true;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                FamilyInstanceInserted = false;
            }
        }   
    }
}
