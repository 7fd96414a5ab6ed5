// Stands in for Revit's API (the host program): parameters, definitions, data types and bindings, plain and in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ForgeTypeId
    {
        public ForgeTypeId() { TypeId = ""; }
        internal ForgeTypeId(string typeId) { TypeId = typeId ?? ""; }

        public string TypeId { get; }
        internal bool Empty() => TypeId.Length == 0;

        public override bool Equals(object obj) => obj is ForgeTypeId other && other.TypeId == TypeId;
        public override int GetHashCode() => TypeId.GetHashCode();
        public override string ToString() => TypeId;
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals((object)b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public static class SpecTypeId
    {
        static ForgeTypeId Spec(string name) => new ForgeTypeId("autodesk.spec.aec:" + name + "-2.0.0");

        public static ForgeTypeId Length => Spec("length");
        public static ForgeTypeId Number => Spec("number");
        public static ForgeTypeId Currency => Spec("currency");
        public static ForgeTypeId Area => Spec("area");
        public static ForgeTypeId Volume => Spec("volume");
        public static ForgeTypeId Angle => Spec("angle");
        public static ForgeTypeId Slope => Spec("slope");
        public static ForgeTypeId MassDensity => Spec("massDensity");
        public static ForgeTypeId Time => Spec("time");
        public static ForgeTypeId Speed => Spec("speed");
        public static ForgeTypeId Mass => Spec("mass");
        public static ForgeTypeId ElectricalFrequency => Spec("electrical:frequency");
        public static ForgeTypeId ElectricalPower => Spec("electrical:power");
        public static ForgeTypeId Current => Spec("electrical:current");
        public static ForgeTypeId ElectricalPotential => Spec("electrical:potential");
        public static ForgeTypeId Force => Spec("structural:force");
        public static ForgeTypeId ElectricalTemperature => Spec("electrical:temperature");
        public static ForgeTypeId LuminousIntensity => Spec("electrical:luminousIntensity");
        public static ForgeTypeId Energy => Spec("energy");
        public static ForgeTypeId HvacPressure => Spec("hvac:pressure");
        public static ForgeTypeId ElectricalResistivity => Spec("electrical:resistivity");

        public static class String
        {
            public static ForgeTypeId Text => new ForgeTypeId("autodesk.spec:spec.string-2.0.0");
            public static ForgeTypeId Url => new ForgeTypeId("autodesk.spec.string:url-2.0.0");
            public static ForgeTypeId MultilineText => new ForgeTypeId("autodesk.spec.string:multilineText-2.0.0");
        }

        public static class Int
        {
            public static ForgeTypeId Integer => new ForgeTypeId("autodesk.spec:spec.int64-2.0.0");
        }

        public static class Boolean
        {
            public static ForgeTypeId YesNo => new ForgeTypeId("autodesk.spec:spec.bool-1.0.0");
        }

        internal static StorageType StorageTypeOf(ForgeTypeId spec)
        {
            if (spec == null || spec.Empty()) return StorageType.None;
            if (spec == String.Text || spec == String.Url || spec == String.MultilineText) return StorageType.String;
            if (spec == Int.Integer || spec == Boolean.YesNo) return StorageType.Integer;
            return StorageType.Double;
        }
    }

    public static class GroupTypeId
    {
        public static ForgeTypeId Text => new ForgeTypeId("autodesk.parameter.group:text-1.0.0");
        public static ForgeTypeId Geometry => new ForgeTypeId("autodesk.parameter.group:geometry-1.0.0");
    }

    public abstract class Definition
    {
        internal Definition(string name, ForgeTypeId dataType, ForgeTypeId groupTypeId)
        {
            Name = name;
            DataType = dataType ?? new ForgeTypeId();
            GroupTypeId = groupTypeId ?? new ForgeTypeId();
        }

        public string Name { get; internal set; }
        internal ForgeTypeId DataType { get; }
        internal ForgeTypeId GroupTypeId { get; set; }

        public ForgeTypeId GetDataType() => DataType;
        public ForgeTypeId GetGroupTypeId() => GroupTypeId;
    }

    public class InternalDefinition : Definition
    {
        /// <summary>
        /// Every double built-in parameter gets the length spec in this stub, whereas in Revit each
        /// built-in parameter has its own data type, such as area or angle.
        /// </summary>
        internal InternalDefinition(string name, BuiltInParameter builtInParameter, StorageType storageType)
            : base(name, storageType == StorageType.Double ? SpecTypeId.Length : storageType == StorageType.String ? SpecTypeId.String.Text
                : storageType == StorageType.Integer ? SpecTypeId.Int.Integer : new ForgeTypeId(), new ForgeTypeId())
        {
            BuiltInParameter = builtInParameter;
        }

        internal InternalDefinition(string name, ForgeTypeId dataType, ForgeTypeId groupTypeId)
            : base(name, dataType, groupTypeId)
        {
            BuiltInParameter = BuiltInParameter.INVALID;
        }

        internal InternalDefinition(string name, BuiltInParameter builtInParameter, ForgeTypeId dataType)
            : base(name, dataType, new ForgeTypeId())
        {
            BuiltInParameter = builtInParameter;
        }

        public BuiltInParameter BuiltInParameter { get; }
    }

    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(ExternalDefinitionCreationOptions options)
            : base(options.Name, options.Type, new ForgeTypeId())
        {
            GUID = options.GUID == Guid.Empty ? Guid.NewGuid() : options.GUID;
            Visible = options.Visible;
            Description = options.Description ?? "";
        }

        public Guid GUID { get; }
        internal bool Visible { get; }
        internal string Description { get; }
    }

    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ForgeTypeId dataType)
        {
            Name = name;
            Type = dataType;
        }

        internal string Name { get; }
        internal ForgeTypeId Type { get; }
        public Guid GUID { get; set; }
        public bool Visible { get; set; } = true;
        public string Description { get; set; } = "";
    }

    public class Parameter
    {
        object m_value;

        internal Parameter(Element element, Definition definition, StorageType storageType, bool isReadOnly)
        {
            Element = element;
            Definition = definition;
            StorageType = storageType;
            IsReadOnly = isReadOnly;
            m_value = storageType == StorageType.ElementId ? (object)ElementId.InvalidElementId : null;
        }

        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly { get; }
        public bool IsShared => Definition is ExternalDefinition;

        public Guid GUID
        {
            get
            {
                if (Definition is ExternalDefinition e) return e.GUID;
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is not a shared parameter.");
            }
        }

        public ElementId Id
        {
            get
            {
                if (Definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID) return new ElementId(d.BuiltInParameter);
                return Element?.Document?.GetParameterElementId(Definition) ?? ElementId.InvalidElementId;
            }
        }

        public double AsDouble() => m_value is double d ? d : m_value is int i ? i : 0.0;
        public int AsInteger() => m_value is int i ? i : 0;
        public string AsString() => StorageType == StorageType.String ? m_value as string : null;
        public ElementId AsElementId() => m_value as ElementId ?? ElementId.InvalidElementId;

        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    return m_value == null ? null : UnitFormat.Format(Definition.GetDataType(), AsDouble());
                case StorageType.Integer:
                    return m_value == null ? null : UnitFormat.Format(Definition.GetDataType(), AsInteger());
                case StorageType.ElementId:
                    var e = Element?.Document?.GetElement(AsElementId());
                    return e?.Name ?? "";
                case StorageType.String:
                    return AsString();
            }
            return null;
        }

        public bool Set(double value) => StorageType == StorageType.Double && Assign(value);
        public bool Set(int value) => (StorageType == StorageType.Integer || StorageType == StorageType.Double) && Assign(StorageType == StorageType.Double ? (object)(double)value : value);
        public bool Set(string value) => StorageType == StorageType.String && Assign(value);
        public bool Set(ElementId value) => StorageType == StorageType.ElementId && Assign(value ?? ElementId.InvalidElementId);

        public bool SetValueString(string valueString) => UnitFormat.TryParse(Definition.GetDataType(), StorageType, valueString, out var value) && Assign(value);

        /// <summary>
        /// No transaction is needed to set a value here, whereas Revit throws when a document is
        /// modified outside one.
        /// </summary>
        bool Assign(object value)
        {
            if (IsReadOnly) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is read-only.");
            m_value = value;
            Element?.Document?.MarkModified(Element);
            return true;
        }

        // The host writes read-only values (and values copied from a family) through here.
        internal void SetInternal(object value) => m_value = value;
    }

    // Value strings as the stand-in shows them: lengths in millimetres, angles in degrees, yes/no values as Yes or No,
    // other numbers plain.
    internal static class UnitFormat
    {
        /// <summary>
        /// Revit formats and parses values with the document's units and their format options; this
        /// stub always uses millimetres and degrees, so a length of 1 foot reads 304.8 whatever the
        /// document's units.
        /// </summary>
        internal const double FeetToMillimetres = 304.8;

        internal static string Format(ForgeTypeId spec, double value)
        {
            if (spec == SpecTypeId.Length) return Math.Round(value * FeetToMillimetres, 2).ToString("0.##", CultureInfo.InvariantCulture);
            if (spec == SpecTypeId.Angle) return Math.Round(value * 180.0 / Math.PI, 2).ToString("0.##", CultureInfo.InvariantCulture) + "°";
            return Math.Round(value, 6).ToString("0.######", CultureInfo.InvariantCulture);
        }

        internal static string Format(ForgeTypeId spec, int value)
            => spec == SpecTypeId.Boolean.YesNo ? (value != 0 ? "Yes" : "No") : value.ToString(CultureInfo.InvariantCulture);

        // Reads a value string as a value of the storage type: a double or an int; false when it is none.
        internal static bool TryParse(ForgeTypeId spec, StorageType storageType, string text, out object value)
        {
            value = null;
            if (storageType == StorageType.Double && TryParse(spec, text, out double d)) value = d;
            else if (storageType == StorageType.Integer && spec == SpecTypeId.Boolean.YesNo && (text == "Yes" || text == "No")) value = text == "Yes" ? 1 : 0;
            else if (storageType == StorageType.Integer && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) value = i;
            return value != null;
        }

        /// <summary>
        /// Only a trailing degree sign and " mm" are stripped here, so "2 m" fails to parse,
        /// whereas Revit reads the text with the document's units and accepts unit symbols.
        /// </summary>
        internal static bool TryParse(ForgeTypeId spec, string text, out double value)
        {
            text = (text ?? "").Trim().TrimEnd('°').Replace(" mm", "").Trim();
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return false;
            if (spec == SpecTypeId.Length) value /= FeetToMillimetres;
            else if (spec == SpecTypeId.Angle) value = value * Math.PI / 180.0;
            return true;
        }
    }

    public class ParameterSet : IEnumerable<Parameter>
    {
        readonly List<Parameter> m_items = new List<Parameter>();

        internal ParameterSet() { }

        internal void Insert(Parameter item) => m_items.Add(item);
        public IEnumerator<Parameter> GetEnumerator() => m_items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CategorySet
    {
        readonly List<Category> m_items = new List<Category>();

        public CategorySet() { }

        public bool Insert(Category item) { if (item == null || Contains(item)) return false; m_items.Add(item); return true; }
        internal bool Contains(Category item) => item != null && m_items.Any(c => c.Id == item.Id);
    }

    public abstract class Binding
    {
    }

    public class InstanceBinding : Binding
    {
        internal InstanceBinding(CategorySet categorySet) { Categories = categorySet ?? new CategorySet(); }

        internal CategorySet Categories { get; }
    }

    // Parameter bindings of a document: a bound definition becomes a parameter of every element in its categories.
    public class BindingMap
    {
        readonly Document m_document;
        readonly List<KeyValuePair<Definition, InstanceBinding>> m_items = new List<KeyValuePair<Definition, InstanceBinding>>();

        internal BindingMap(Document document) { m_document = document; }

        int IndexOf(Definition key) => m_items.FindIndex(kv => Same(kv.Key, key));

        static bool Same(Definition a, Definition b)
        {
            if (a is ExternalDefinition ea && b is ExternalDefinition eb) return ea.GUID == eb.GUID;
            return ReferenceEquals(a, b) || (!(a is ExternalDefinition) && !(b is ExternalDefinition) && a.Name == b.Name);
        }

        internal bool Contains(Definition key) => IndexOf(key) >= 0;

        /// <summary>
        /// Only an InstanceBinding is accepted in this stub, whereas Revit's BindingMap also takes
        /// a TypeBinding for parameters bound to element types.
        /// </summary>
        public bool Insert(Definition key, Binding item)
        {
            if (key == null || !(item is InstanceBinding binding)) throw new Autodesk.Revit.Exceptions.ArgumentException("A definition and an instance binding are required.");
            if (Contains(key)) return false;
            m_items.Add(new KeyValuePair<Definition, InstanceBinding>(key, binding));
            foreach (var e in m_document.Elements.ToList()) Apply(e, key, binding);
            return true;
        }

        public bool Remove(Definition key)
        {
            int i = IndexOf(key);
            if (i < 0) return false;
            m_items.RemoveAt(i);
            foreach (var e in m_document.Elements.ToList())
            {
                var p = e.get_Parameter(key);
                if (p != null) e.RemoveParameter(p);
            }
            return true;
        }

        // Gives a new element the parameters bound to its category.
        internal void ApplyTo(Element element)
        {
            foreach (var kv in m_items) Apply(element, kv.Key, kv.Value);
        }

        static void Apply(Element element, Definition key, InstanceBinding binding)
        {
            if (element.Category == null || !binding.Categories.Contains(element.Category) || element is ElementType) return;
            element.AddParameter(key, SpecTypeId.StorageTypeOf(key.GetDataType()));
        }
    }
}
