// Stands in for Revit's API (the host program): extensible storage, i.e. schemas with fields, and entities that
// hold field values per element, plain and in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    /// <summary>
    /// This stub offers Public only, unlike Revit's AccessLevel, which also has Vendor and
    /// Application; read and write access and the vendor id are stored by the builder but never
    /// checked.
    /// </summary>
    public enum AccessLevel
    {
        Public = 1,
    }

    internal enum ContainerType
    {
        Simple = 0,
        Array = 1,
        Map = 2,
    }

    public class Field
    {
        internal Field(Schema schema, string name, Type valueType, ContainerType containerType)
        {
            Schema = schema;
            FieldName = name;
            ValueType = valueType;
            ContainerType = containerType;
        }

        internal Schema Schema { get; }
        internal string FieldName { get; }
        internal Type ValueType { get; }
        internal ContainerType ContainerType { get; }
    }

    public class Schema
    {
        static readonly Dictionary<Guid, Schema> s_schemas = new Dictionary<Guid, Schema>();
        readonly List<Field> m_fields = new List<Field>();

        internal Schema(SchemaBuilder builder)
        {
            GUID = builder.Guid;
            SchemaName = builder.Name;
            foreach (var f in builder.Fields) m_fields.Add(new Field(this, f.Name, f.ValueType, f.ContainerType));
        }

        internal Guid GUID { get; }
        internal string SchemaName { get; }

        public static Schema Lookup(Guid guid)
        {
            lock (s_schemas) return s_schemas.TryGetValue(guid, out var s) ? s : null;
        }

        public Field GetField(string fieldName) => m_fields.FirstOrDefault(f => f.FieldName == fieldName);

        // A schema GUID stands for one definition: building it again gives the registered schema back.
        internal static Schema Register(SchemaBuilder builder)
        {
            lock (s_schemas)
            {
                if (s_schemas.TryGetValue(builder.Guid, out var existing))
                {
                    bool same = existing.SchemaName == builder.Name && existing.m_fields.Count == builder.Fields.Count
                        && existing.m_fields.Zip(builder.Fields, (a, b) => a.FieldName == b.Name && a.ValueType == b.ValueType && a.ContainerType == b.ContainerType).All(x => x);
                    if (!same) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A different schema with GUID " + builder.Guid + " exists already.");
                    return existing;
                }
                var schema = new Schema(builder);
                s_schemas[schema.GUID] = schema;
                return schema;
            }
        }
    }

    public class FieldBuilder
    {
        internal FieldBuilder(string name, Type valueType, ContainerType containerType)
        {
            Name = name;
            ValueType = valueType;
            ContainerType = containerType;
        }

        internal string Name { get; }
        internal Type ValueType { get; }
        internal ContainerType ContainerType { get; }
        internal string Documentation { get; private set; } = "";

        public FieldBuilder SetDocumentation(string documentation)
        {
            Documentation = documentation ?? "";
            return this;
        }
    }

    public class SchemaBuilder
    {
        internal readonly List<FieldBuilder> Fields = new List<FieldBuilder>();

        public SchemaBuilder(Guid guid) { Guid = guid; }

        internal Guid Guid { get; }
        internal string Name { get; private set; } = "";
        internal string VendorId { get; private set; } = "";
        internal AccessLevel ReadAccess { get; private set; } = AccessLevel.Public;
        internal AccessLevel WriteAccess { get; private set; } = AccessLevel.Public;

        public SchemaBuilder SetSchemaName(string schemaName) { Name = schemaName; return this; }
        public SchemaBuilder SetVendorId(string vendorId) { VendorId = vendorId; return this; }
        public SchemaBuilder SetReadAccessLevel(AccessLevel readAccessLevel) { ReadAccess = readAccessLevel; return this; }
        public SchemaBuilder SetWriteAccessLevel(AccessLevel writeAccessLevel) { WriteAccess = writeAccessLevel; return this; }

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) => AddField(fieldName, fieldType, ContainerType.Simple);
        public FieldBuilder AddArrayField(string fieldName, Type fieldType) => AddField(fieldName, fieldType, ContainerType.Array);

        /// <summary>
        /// Any field name and any value type is accepted in this stub, whereas Revit throws for a
        /// field name that is not an acceptable identifier and for an unsupported field type.
        /// </summary>
        FieldBuilder AddField(string fieldName, Type fieldType, ContainerType containerType)
        {
            if (Fields.Any(f => f.Name == fieldName)) throw new Autodesk.Revit.Exceptions.ArgumentException("The field " + fieldName + " exists already.");
            var f = new FieldBuilder(fieldName, fieldType, containerType);
            Fields.Add(f);
            return f;
        }

        public Schema Finish()
        {
            if (string.IsNullOrEmpty(Name)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The schema needs a name.");
            return Schema.Register(this);
        }
    }

    public class Entity
    {
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        internal Entity() { }

        public Entity(Schema schema)
        {
            Schema = schema ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(schema));
        }

        internal Entity(Entity other)
        {
            Schema = other.Schema;
            foreach (var kv in other.m_values) m_values[kv.Key] = CopyValue(kv.Value);
        }

        public Schema Schema { get; }

        static object CopyValue(object value) => value is IList<string> list ? new List<string>(list) : value;

        Field Check(Field field)
        {
            if (Schema == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The entity is not valid.");
            if (field == null || field.Schema.GUID != Schema.GUID) throw new Autodesk.Revit.Exceptions.ArgumentException("The field does not belong to the entity's schema.");
            return field;
        }

        public FieldType Get<FieldType>(Field field)
        {
            Check(field);
            if (m_values.TryGetValue(field.FieldName, out var value)) return (FieldType)CopyValue(value);
            if (typeof(FieldType) == typeof(string)) return (FieldType)(object)"";
            if (field.ContainerType == ContainerType.Array && typeof(FieldType).IsAssignableFrom(typeof(List<string>)) && field.ValueType == typeof(string))
                return (FieldType)(object)new List<string>();
            return default(FieldType);
        }

        /// <summary>
        /// The value is stored without checking it against the field's value type, unlike Revit,
        /// which throws when the two do not match.
        /// </summary>
        public void Set<FieldType>(Field field, FieldType value)
        {
            Check(field);
            m_values[field.FieldName] = CopyValue(value);
        }
    }
}
