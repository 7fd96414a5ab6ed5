/*
 * Availability checks shared by the ribbon commands: a base test that an active UI document with a
 * document exists, and a stricter test for inserting a coordinate system; the class itself also
 * serves as an availability class needing only the base test.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;

namespace MibeRio.Revit.Plugin
{
    public class RevitPluginAvaiability : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return BaseIsCommandAvailable(applicationData, selectedCategories);
        }

        public static bool BaseIsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Any exception while reading the active document counts as unavailable.
            try
            {
                if (applicationData == null)
                    return false;

                UIDocument uidoc = applicationData.ActiveUIDocument;

                if (uidoc == null)
                    return false;

                Document document = uidoc.Document;

                if (document == null)
                    return false;

                return true;
            }
            catch (Exception ex)
            { }

            return false;
        }

        public static bool CanInsertCoordinateSystem(UIApplication applicationData)
        {
            if (applicationData == null)
                return false;

            UIDocument uidoc = applicationData.ActiveUIDocument;

            if (uidoc == null)
                return false;

            Document document = uidoc.Document;

            if (document == null)
                return false;

            Autodesk.Revit.DB.View View = uidoc.ActiveView;

            // The active view must have a sketch plane and must not be an elevation view: a floor
            // plan with a sketch plane passes, an elevation never does.
            if (View == null || View.SketchPlane == null || View.ViewType == ViewType.Elevation)
                return false;

            return true;
        }


    }
}
