using Autodesk.Revit.DB;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.UI.Selection;
using MibeRio.LDBIM.Import;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MibeRio.EaoRevit
{
    /// <summary>
    /// Reads and writes the elevator group id parameter and finds placed elevator and
    /// coordinate-system instances.
    /// </summary>
    public static class Helper
    {
        //  Attention marker of plugin messages
        public static string ShortPluginName { get { return "EAORevit"; } }

        //  Full name of plugin
        public static string LongPluginName
        {
            get { return LDBIM.Import.Common.XML.TR.Get("MibeRio(R) Elevatorarchitect for Autodesk Revit"); }
        }

        /// <summary>
        /// Selects all direct Revit family instances having an elevator group ID from a selection
        /// </summary>
        /// <param name="selection">Current Revit selection</param>
        /// <param name="document">Document to look for instances in </param>
        /// <returns>List of FamilyInstance-objects that are direct instances of a family instance having an elevator group ID</returns>
        public static List<FamilyInstance> GetSelectedOnlineElevatorFamilyInstances(Selection selection, Document document)
        {
            List<FamilyInstance> result = new List<FamilyInstance>();
            ICollection<ElementId> selectedElementIds = selection.GetElementIds();
            // Selected elements that are not family instances are skipped without notice.
            foreach (ElementId elementId in selectedElementIds)
            {
                Element element = document.GetElement(elementId);
                if (element is FamilyInstance familyInstance)
                {
                    Family family = familyInstance.Symbol.Family;
                    Category category = family.FamilyCategory;
                    FamilyPlacementType fpType = family.FamilyPlacementType;
                    long catId = category.Id.Value;
                    // -2001350 is OST_SpecialityEquipment, -2000151 is OST_GenericModel
                    if ((fpType == FamilyPlacementType.TwoLevelsBased || fpType == FamilyPlacementType.OneLevelBased) && (catId == -2001350 || catId == -2000151))
                    {
                        // A null default makes a missing parameter come back as null, which the
                        // blank check below rejects.
                        string parameterEAO = Helper.LookupElevatorGroupId(familyInstance, null);
                        string ldxNameParameter = familyInstance.LookupMibeRioLDXTypeParameterName("");
                        // An instance qualifies if its LDX type parameter name contains
                        // "ldxproject" in any case and it has a nonblank group id. It also
                        // qualifies if its family name starts with MetricCoordinateSystem in any
                        // case; those families need no group id.
                        if ((!string.IsNullOrWhiteSpace(ldxNameParameter) && ldxNameParameter.ToLowerInvariant().Contains("ldxproject") && !string.IsNullOrWhiteSpace(parameterEAO)) ||
                            familyInstance.Symbol.FamilyName.StartsWith("MetricCoordinateSystem", true, CultureInfo.InvariantCulture))
                        {
                            result.Add(familyInstance);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Collects all Revit family instances of specialty equipment or generic model families
        /// that carry an elevator group ID and an LDX project type parameter, or whose family name
        /// starts with MetricCoordinateSystem.
        /// </summary>
        /// <param name="document">Document to search in</param>
        /// <returns>List of all matching FamilyInstance objects whose family 
        /// has PlacementType.TwoLevelsBased or PlacementType.OneLevelBased.</returns>
        public static List<FamilyInstance> GetOnlineElevatorElevatorFamilyInstances(this Document document)
        {
            ConcurrentBag<FamilyInstance> concurrentSym = new ConcurrentBag<FamilyInstance>();
            FilteredElementCollector collector = new FilteredElementCollector(document);
            // Scans every family instance in the document, so cost grows with model size.
            ICollection<Element> collection = collector.OfClass(typeof(FamilyInstance)).ToElements();
            foreach (var d in collection)
            {
                if (d is FamilyInstance familyInstance)
                {
                    Family family = familyInstance.Symbol.Family;
                    Category category = family.FamilyCategory;
                    FamilyPlacementType fpType = family.FamilyPlacementType;
                    long catId = category.Id.Value;
                    // -2001350 is OST_SpecialityEquipment, -2000151 is OST_GenericModel
                    if ((fpType == FamilyPlacementType.TwoLevelsBased || fpType == FamilyPlacementType.OneLevelBased) && (catId == -2001350 || catId == -2000151))
                    {
                        string parameterValue = Helper.LookupElevatorGroupId(familyInstance, null);
                        string ldxNameParameter = familyInstance.LookupMibeRioLDXTypeParameterName("");
                        if ((!string.IsNullOrWhiteSpace(ldxNameParameter) && ldxNameParameter.ToLowerInvariant().Contains("ldxproject") && !string.IsNullOrWhiteSpace(parameterValue)) ||
                            familyInstance.Symbol.FamilyName.StartsWith("MetricCoordinateSystem", true, CultureInfo.InvariantCulture))
                        {
                            concurrentSym.Add(familyInstance);
                        }
                    }
                }
            }
            // ConcurrentBag does not keep insertion order, so callers must not rely on the order
            // of the result.
            List<FamilyInstance> result = concurrentSym.ToList<FamilyInstance>();
            return result;
        }

        //
        //  MibeRio_EAO_ElevatorGroupId
        //

        /// <summary>
        /// Get Revit family instance parameter value 
        /// </summary>
        /// <param name="familyInstace">Instance whose parameter you want to get</param>
        /// <param name="defaultValue">If parameter is found, return its value converted to string. 
        /// If no value can be obtained, return defaultValue</param>
        /// <returns>Converted parameter value or defaultValue given</returns>
        public static string LookupElevatorGroupId(this FamilyInstance familyInstace, string defaultValue = null)
        {
            // The parameter is the one ModelManager adds to each family before loading it.
            string result = LDBIM.Import.Helper.LookupParameter(
                familyInstace, null, VariableNames.ElevatorGroupId, defaultValue);
            return result;
        }

        /// <summary>
        /// Set family instance parameter value in given family instance
        /// </summary>
        /// <param name="familyInstace">Instance whose parameter value is to be set</param>
        /// <param name="value">New value of the parameter by its name</param>
        /// <returns>true if the set succeeded, false otherwise</returns>
        public static bool SetElevatorGroupId(this FamilyInstance familyInstace, string value)
        {
            // Writes to the document, so it must run inside an open transaction, as
            // SetInsertedModel does.
            bool result = LDBIM.Import.Helper.SetParameterValue(
                familyInstace, null, VariableNames.ElevatorGroupId, value);
            return result;
        }

        /// <summary>
        /// Remove a parameter from family instance or rfa family of the given family instance
        /// created by MibeRio(R) Elevatorarchitect for Autodesk Revit. This function does nothing if the given instance
        /// does not have the given parameter.
        /// </summary>
        /// <param name="document">Document or null</param>
        /// <param name="familyInstace">Family instance</param>
        /// <param name="failureMode">Failure mode</param>
        /// <returns>true for success or false if the parameter is not found at all</returns>
        public static bool RemoveWebServiceURI(
            Document document, FamilyInstance familyInstace, ErrorSwallower.Mode failureMode)
        {
            bool result = LDBIM.Import.Helper.RemoveParameter(
                document, familyInstace, null, VariableNames.ElevatorGroupId, failureMode);
            return result;
        }

        /// <summary>
        /// Turns a level's IFC global id into a Guid so it can be compared with floor ids from the
        /// planning side. A null level gives Guid.Empty. SetInsertedModel rejects that as a base
        /// floor id, so a floor without a Revit level never matches there.
        /// </summary>
        public static Guid GetIfcGuid(this Level level)
        {
            if (level == null)
                return Guid.Empty;

            try
            {
                string guidString = ExporterIFCUtils.CreateAlternateGUID(level);
                return GlobalId.Parse(guidString);
            }
            catch
            {
                return Guid.NewGuid();
            }
        }

    }
}
