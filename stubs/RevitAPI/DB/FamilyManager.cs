// Stands in for Revit's API (the host program): a family document's parameters and types, and what a family
// carries into a project when it is loaded (its parameters and types), plain and in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FamilyParameter
    {
        internal FamilyParameter(Definition definition, bool isInstance, ElementId id)
        {
            Definition = definition;
            IsInstance = isInstance;
            Id = id;
        }

        public Definition Definition { get; }
        internal ElementId Id { get; }
        internal bool IsInstance { get; }
        /// <summary>
        /// Both are fixed false in this stub; in Revit they depend on the parameter, and
        /// IsDeterminedByFormula is true once a formula drives its value.
        /// </summary>
        public bool IsReadOnly => false;
        public bool IsDeterminedByFormula => false;
        public bool IsShared => Definition is ExternalDefinition;
        public StorageType StorageType => SpecTypeId.StorageTypeOf(Definition.GetDataType());
        internal string Description { get; set; } = "";

        public Guid GUID
        {
            get
            {
                if (Definition is ExternalDefinition e) return e.GUID;
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The family parameter is not a shared parameter.");
            }
        }
    }

    public class FamilyType
    {
        internal readonly Dictionary<FamilyParameter, object> m_values = new Dictionary<FamilyParameter, object>();

        internal FamilyType(string name) { Name = name; }

        public string Name { get; internal set; }

        public string AsString(FamilyParameter familyParameter) => m_values.TryGetValue(familyParameter, out var v) ? v as string : null;
        public int? AsInteger(FamilyParameter familyParameter) => m_values.TryGetValue(familyParameter, out var v) && v is int i ? i : (int?)null;
        public double? AsDouble(FamilyParameter familyParameter) => m_values.TryGetValue(familyParameter, out var v) && v is double d ? d : (double?)null;
        public ElementId AsElementId(FamilyParameter familyParameter) => m_values.TryGetValue(familyParameter, out var v) ? v as ElementId : null;

        /// <summary>
        /// Numbers are written in UnitFormat's fixed units in this stub, whereas Revit formats them
        /// with the document's units.
        /// </summary>
        public string AsValueString(FamilyParameter familyParameter)
        {
            if (!m_values.TryGetValue(familyParameter, out var v) || v == null) return null;
            var spec = familyParameter.Definition.GetDataType();
            if (v is double d) return UnitFormat.Format(spec, d);
            if (v is int i) return UnitFormat.Format(spec, i);
            return v.ToString();
        }
    }

    public class FamilyTypeSet : IEnumerable<FamilyType>
    {
        readonly List<FamilyType> m_items;

        internal FamilyTypeSet(IEnumerable<FamilyType> items) { m_items = items.ToList(); }

        public int Size => m_items.Count;
        public IEnumerator<FamilyType> GetEnumerator() => m_items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Nothing here needs an open transaction, whereas Revit throws when a family document is
    /// modified outside one.
    /// </summary>
    public class FamilyManager
    {
        readonly Document m_document;
        internal readonly List<FamilyParameter> m_parameters = new List<FamilyParameter>();
        internal readonly List<FamilyType> m_types = new List<FamilyType>();

        internal FamilyManager(Document document) { m_document = document; }

        internal Document Document => m_document;

        public FamilyTypeSet Types => new FamilyTypeSet(m_types);
        public FamilyType CurrentType { get; set; }

        public FamilyParameter get_Parameter(string name) => m_parameters.FirstOrDefault(p => p.Definition.Name == name);
        public FamilyParameter get_Parameter(Guid guid) => m_parameters.FirstOrDefault(p => p.IsShared && p.GUID == guid);

        public FamilyParameter get_Parameter(Definition definition)
        {
            if (definition is ExternalDefinition e) return get_Parameter(e.GUID);
            return m_parameters.FirstOrDefault(p => ReferenceEquals(p.Definition, definition)) ?? get_Parameter(definition.Name);
        }

        public FamilyParameter AddParameter(string parameterName, ForgeTypeId groupTypeId, ForgeTypeId specTypeId, bool isInstance)
        {
            if (get_Parameter(parameterName) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("A parameter named " + parameterName + " exists already.");
            return Add(new InternalDefinition(parameterName, specTypeId, groupTypeId), isInstance);
        }

        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, ForgeTypeId groupTypeId, bool isInstance)
        {
            if (get_Parameter(familyDefinition.GUID) != null || get_Parameter(familyDefinition.Name) != null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("A parameter named " + familyDefinition.Name + " exists already.");
            familyDefinition.GroupTypeId = groupTypeId;
            return Add(familyDefinition, isInstance);
        }

        internal FamilyParameter Add(Definition definition, bool isInstance)
        {
            var p = new FamilyParameter(definition, isInstance, m_document.GetParameterElementId(definition));
            m_parameters.Add(p);
            m_document.MarkModified(m_document.OwnerFamily);
            return p;
        }

        public void RemoveParameter(FamilyParameter familyParameter)
        {
            if (!m_parameters.Remove(familyParameter)) throw new Autodesk.Revit.Exceptions.ArgumentException("The parameter does not belong to this family.");
            foreach (var t in m_types) t.m_values.Remove(familyParameter);
        }

        public FamilyType NewType(string typeName)
        {
            if (m_types.Any(t => t.Name == typeName)) throw new Autodesk.Revit.Exceptions.ArgumentException("A type named " + typeName + " exists already.");
            var type = new FamilyType(typeName);
            if (CurrentType != null)
                foreach (var kv in CurrentType.m_values) type.m_values[kv.Key] = kv.Value;
            m_types.Add(type);
            CurrentType = type;
            return type;
        }

        public void RenameCurrentType(string typeName)
        {
            if (m_types.Any(t => t.Name == typeName && t != CurrentType)) throw new Autodesk.Revit.Exceptions.ArgumentException("A type named " + typeName + " exists already.");
            Current().Name = typeName;
        }

        FamilyType Current()
        {
            if (CurrentType == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The family has no current type.");
            return CurrentType;
        }

        void SetValue(FamilyParameter familyParameter, StorageType storageType, object value)
        {
            if (familyParameter.StorageType != storageType)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The value does not match the storage type of " + familyParameter.Definition.Name + ".");
            Current().m_values[familyParameter] = value;
        }

        public void Set(FamilyParameter familyParameter, double value) => SetValue(familyParameter, StorageType.Double, value);
        public void Set(FamilyParameter familyParameter, int value)
        {
            if (familyParameter.StorageType == StorageType.Double) Set(familyParameter, (double)value);
            else SetValue(familyParameter, StorageType.Integer, value);
        }
        public void Set(FamilyParameter familyParameter, string value) => SetValue(familyParameter, StorageType.String, value);

        public void SetValueString(FamilyParameter familyParameter, string value)
        {
            if (!UnitFormat.TryParse(familyParameter.Definition.GetDataType(), familyParameter.StorageType, value, out var parsed))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The text " + value + " is no value of " + familyParameter.Definition.Name + ".");
            SetValue(familyParameter, familyParameter.StorageType, parsed);
        }

        public void SetDescription(FamilyParameter familyParameter, string description) => familyParameter.Description = description ?? "";
    }

    // What a family holds: its parameters and its types with their values, copied between family and project.
    internal class FamilyContent
    {
        internal readonly List<FamilyParameter> Parameters = new List<FamilyParameter>();
        internal readonly List<FamilyType> Types = new List<FamilyType>();

        internal static FamilyContent CopyOf(FamilyManager manager) => Copy(manager.m_parameters, manager.m_types, null);

        internal FamilyContent Copy() => Copy(Parameters, Types, null);

        internal void CopyTo(FamilyManager manager)
        {
            var copy = Copy(Parameters, Types, manager);
            manager.m_parameters.AddRange(copy.Parameters);
            manager.m_types.AddRange(copy.Types);
            manager.CurrentType = manager.m_types.FirstOrDefault();
        }

        static FamilyContent Copy(List<FamilyParameter> parameters, List<FamilyType> types, FamilyManager target)
        {
            var content = new FamilyContent();
            var map = new Dictionary<FamilyParameter, FamilyParameter>();
            foreach (var p in parameters)
            {
                var c = new FamilyParameter(p.Definition, p.IsInstance, target?.Document.GetParameterElementId(p.Definition) ?? p.Id) { Description = p.Description };
                map[p] = c;
                content.Parameters.Add(c);
            }
            foreach (var t in types)
            {
                var c = new FamilyType(t.Name);
                foreach (var kv in t.m_values) if (map.TryGetValue(kv.Key, out var p)) c.m_values[p] = kv.Value;
                content.Types.Add(c);
            }
            return content;
        }

        // An instance carries the family's instance parameters, valued as in its symbol's type.
        internal void AddInstanceParameters(FamilyInstance instance)
        {
            var type = Types.FirstOrDefault(t => t.Name == instance.Symbol?.Name);
            foreach (var fp in Parameters.Where(p => p.IsInstance))
            {
                bool isNew = instance.get_Parameter(fp.Definition) == null;
                var p = instance.AddParameter(fp.Definition, fp.StorageType);
                if (isNew && type != null && type.m_values.TryGetValue(fp, out var v)) p.SetInternal(v);
            }
        }

        internal void ApplyType(FamilySymbol symbol, FamilyType type, bool overwriteValues)
        {
            foreach (var fp in Parameters.Where(p => !p.IsInstance))
            {
                bool isNew = symbol.get_Parameter(fp.Definition) == null;
                var p = symbol.AddParameter(fp.Definition, fp.StorageType);
                if ((isNew || overwriteValues) && type.m_values.TryGetValue(fp, out var v)) p.SetInternal(v);
            }
        }
    }
}
