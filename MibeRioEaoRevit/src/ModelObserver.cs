/*
 * Caches the family instances that carry an elevator group ID as InsertedRevitModel entries keyed
 * by element ID string and reports changes to their position or rotation. GetInsertedModels builds
 * the cache lazily by scanning all family instances; Rescan drops it so the next call rebuilds,
 * and RemoveRevitId drops one entry. GetChangedInsertedModels refreshes every cached entry from
 * its instance and returns the full set when anything changed, otherwise null.
 */
using Autodesk.Revit.DB;
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MibeRio.EaoRevit.Common.XML;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RevitFloor = Autodesk.Revit.DB.Level;

namespace MibeRio.EaoRevit
{
    internal class ModelObserver
    {
        /// <summary>
        /// Keeps the FamilyInstance it was built from so later refreshes read the location directly
        /// from it.
        /// </summary>
        public class InsertedRevitModel : InsertedModel
        {
            private readonly FamilyInstance _instance;
            public FamilyInstance Instance { get => _instance; }

            public InsertedRevitModel(InsertedModelType type, string elevatorGroupId, FamilyInstance instance) :
                base(instance.UniqueId, type, elevatorGroupId)
            {
                _instance = instance;
            }
        }

        private readonly Document _document;
        /// <summary>
        /// Null means not yet scanned or invalidated by Rescan.
        /// </summary>
        private Dictionary<string, InsertedRevitModel> _insertedModels = null;

        public ModelObserver(Document document)
        {
            _document = document;
        }

        public IEnumerable<InsertedRevitModel> GetInsertedModels()
        {
            if (_insertedModels == null)
            {
                _insertedModels = new Dictionary<string, InsertedRevitModel>();
                FilteredElementCollector collector = new FilteredElementCollector(_document).OfClass(typeof(FamilyInstance));
                foreach (FamilyInstance instance in collector.OfType<FamilyInstance>())
                {
                    OnNewFamilyInstance(instance);
                }
            }
            return _insertedModels.Values;
        }

        public IEnumerable<InsertedModel> GetChangedInsertedModels()
        {
            // Without a cache there is no baseline, so the whole freshly scanned list is returned
            // as changed.
            if (_insertedModels == null) return GetInsertedModels();
            bool changed = false;
            bool fail = false;
            foreach (KeyValuePair<string, InsertedRevitModel> kvp in _insertedModels)
            {
                InsertedRevitModel modelInfo = kvp.Value;
                try
                {
                    // The non-short-circuit |= keeps updating every entry after the first change
                    // is found.
                    changed |= UpdateModelToInstance(modelInfo);
                }
                catch
                {
                    // Any exception while reading an instance stops the loop, drops the cache and
                    // reports a change, so the caller gets a freshly scanned list.
                    fail = true;
                    break;
                }
            }
            if (fail)
            {
                changed = true;
                Rescan();
            }
            // Null tells RevitDocumentModel that no event needs raising.
            return changed ? GetInsertedModels() : null;
        }

        private void OnNewFamilyInstance(FamilyInstance instance)
        {
            // The cache check means instances are only collected while the cache is being built.
            if (instance == null || _insertedModels == null)
                return;
            string parameter = instance.LookupElevatorGroupId();
            if (!string.IsNullOrEmpty(parameter))
            {
                InsertedRevitModel info = new InsertedRevitModel(InsertedModelType.NewSymbol, parameter, instance);
                // This sets RevitId to the element ID string before the insert, so that string is
                // the dictionary key.
                UpdateModelToInstance(instance, info);
                _insertedModels[info.RevitId] = info;
            }
        }

        private static bool UpdateModelToInstance(InsertedRevitModel model) =>
            UpdateModelToInstance(model.Instance, model);

        /// <summary>
        /// Compares and copies element ID, XY position and rotation with exact equality, so any
        /// numeric difference counts as a change; the location's Z is ignored, and instances
        /// without a LocationPoint only have their ID compared.
        /// </summary>
        private static bool UpdateModelToInstance(FamilyInstance instance, InsertedModel model)
        {
            bool changed = false;
            string id = instance.Id.ToString();
            if (model.RevitId != id)
            {
                model.RevitId = id;
                changed = true;
            }
            if (instance.Location is LocationPoint l)
            {
                System.Windows.Point pos = new System.Windows.Point(l.Point.X, l.Point.Y);
                if (pos != model.PositionInFeet)
                {
                    model.PositionInFeet = pos;
                    changed = true;
                }
                if (model.RotationInRadians != l.Rotation)
                {
                    model.RotationInRadians = l.Rotation;
                    changed = true;
                }
            }

            return changed;
        }

        internal void Rescan()
        {
            _insertedModels = null;
        }

        internal void RemoveRevitId(string id)
        {
            _insertedModels?.Remove(id);
        }
    }
}
