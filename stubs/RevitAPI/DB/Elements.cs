// Stands in for Revit's API (the host program): elements of a document (levels, families, symbols, instances,
// views, project information), each with an id, a unique id and its parameters, plain and in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class Element
    {
        string m_name = "";
        Location m_location;
        internal readonly List<Parameter> m_parameters = new List<Parameter>();
        internal readonly Dictionary<Guid, Entity> m_entities = new Dictionary<Guid, Entity>();

        internal Element(Document document)
        {
            Document = document;
            document?.AddElement(this);
        }

        public Document Document { get; }
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public string UniqueId { get; internal set; } = "";
        public Category Category { get; internal set; }
        public virtual ElementId LevelId { get; internal set; } = ElementId.InvalidElementId;

        /// <summary>
        /// Setters in these stubs only mark the document modified and never check for an open
        /// transaction, while Revit throws when a model is changed outside one.
        /// </summary>
        public virtual string Name
        {
            get => m_name;
            set
            {
                if (string.IsNullOrEmpty(value)) throw new Autodesk.Revit.Exceptions.ArgumentException("The name must not be empty.");
                m_name = value;
                Document?.MarkModified(this);
            }
        }

        internal void SetNameInternal(string name) => m_name = name ?? "";

        public Location Location
        {
            get => m_location;
            internal set { m_location = value; if (value != null) value.Owner = this; }
        }

        public bool IsValidObject => Document != null && Document.IsValidObject && Document.Contains(this);

        public ParameterSet Parameters
        {
            get
            {
                var set = new ParameterSet();
                foreach (var p in m_parameters) set.Insert(p);
                return set;
            }
        }

        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            return m_parameters.FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == parameterId && parameterId != BuiltInParameter.INVALID);
        }

        public Parameter get_Parameter(Guid guid)
        {
            return m_parameters.FirstOrDefault(p => p.IsShared && p.GUID == guid);
        }

        public Parameter get_Parameter(Definition definition)
        {
            if (definition == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(definition));
            if (definition is ExternalDefinition external) return get_Parameter(external.GUID);
            if (definition is InternalDefinition internalDefinition && internalDefinition.BuiltInParameter != BuiltInParameter.INVALID)
                return get_Parameter(internalDefinition.BuiltInParameter);
            return m_parameters.FirstOrDefault(p => ReferenceEquals(p.Definition, definition))
                ?? m_parameters.FirstOrDefault(p => p.Definition.Name == definition.Name && !p.IsShared && !(definition is ExternalDefinition));
        }

        public Parameter LookupParameter(string name)
        {
            return m_parameters.FirstOrDefault(p => p.Definition.Name == name);
        }

        public Entity GetEntity(Schema schema)
        {
            if (schema == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(schema));
            return m_entities.TryGetValue(schema.GUID, out var entity) ? new Entity(entity) : new Entity();
        }

        public void SetEntity(Entity entity)
        {
            if (entity == null || entity.Schema == null) throw new Autodesk.Revit.Exceptions.ArgumentException("The entity is not valid.");
            m_entities[entity.Schema.GUID] = new Entity(entity);
            Document?.MarkModified(this);
        }

        public bool DeleteEntity(Schema schema)
        {
            // A null schema fails here with a NullReferenceException, unlike Revit, which throws
            // an ArgumentNullException for a null argument.
            bool removed = m_entities.Remove(schema.GUID);
            if (removed) Document?.MarkModified(this);
            return removed;
        }

        // Adds a parameter that the host gives this element (built-in, family or shared).
        internal Parameter AddParameter(Definition definition, StorageType storageType, bool isReadOnly = false)
        {
            var existing = get_Parameter(definition);
            if (existing != null) return existing;
            var p = new Parameter(this, definition, storageType, isReadOnly);
            m_parameters.Add(p);
            return p;
        }

        internal Parameter AddBuiltInParameter(BuiltInParameter id, string name, StorageType storageType, bool isReadOnly = false)
        {
            return get_Parameter(id) ?? AddParameter(new InternalDefinition(name, id, storageType), storageType, isReadOnly);
        }

        internal void RemoveParameter(Parameter p) => m_parameters.Remove(p);

        public override string ToString() => GetType().Name + " " + Id;
    }

    public class ElementType : Element
    {
        internal ElementType(Document document) : base(document) { }

        public virtual string FamilyName => "";
    }

    public class Level : Element
    {
        double m_elevation;

        internal Level(Document document) : base(document)
        {
            Category = document?.Settings.Categories.get_Item(BuiltInCategory.OST_Levels);
            AddParameter(new InternalDefinition("Building Story", BuiltInParameter.LEVEL_IS_BUILDING_STORY, SpecTypeId.Boolean.YesNo), StorageType.Integer).Set(1);
        }

        public static Level Create(Document document, double elevation)
        {
            var level = new Level(document) { m_elevation = elevation };
            int n = document.Elements.OfType<Level>().Count();
            level.SetNameInternal("Level " + n);
            return level;
        }

        public double Elevation
        {
            get => m_elevation;
            set { m_elevation = value; Document?.MarkModified(this); }
        }

        /// <summary>
        /// Returns the same value as Elevation in this stub, while in Revit ProjectElevation is
        /// measured from the project origin and can differ from Elevation.
        /// </summary>
        public double ProjectElevation => m_elevation;
    }

    public class Family : Element
    {
        internal Family(Document document) : base(document) { }

        internal FamilyContent Content { get; set; } = new FamilyContent();

        // A family's name is unique in its document (case ignored): taking another family's name throws.
        public override string Name
        {
            get => base.Name;
            set
            {
                if (Document != null && Document.Elements.OfType<Family>().Any(f => f != this && string.Equals(f.Name, value, StringComparison.OrdinalIgnoreCase)))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The name " + value + " is already in use.");
                base.Name = value;
            }
        }

        Category m_familyCategory;

        public Category FamilyCategory
        {
            get => m_familyCategory;
            set { m_familyCategory = value; Document?.MarkModified(this); }
        }

        public FamilyPlacementType FamilyPlacementType { get; internal set; } = FamilyPlacementType.OneLevelBased;

        public ISet<ElementId> GetFamilySymbolIds()
        {
            return new HashSet<ElementId>(Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
        }
    }

    public class FamilySymbol : ElementType
    {
        internal FamilySymbol(Document document, Family family) : base(document)
        {
            Family = family;
            Category = family.FamilyCategory;
        }

        public Family Family { get; }
        public override string FamilyName => Family?.Name ?? "";

        // Renaming a symbol renames that type of its family.
        public override string Name
        {
            get => base.Name;
            set
            {
                var type = Family?.Content.Types.FirstOrDefault(t => t.Name == base.Name);
                base.Name = value;
                if (type != null) type.Name = value;
            }
        }
        public bool IsActive { get; private set; }

        public void Activate()
        {
            IsActive = true;
            Document?.MarkModified(this);
        }
    }

    public class FamilyInstance : Element
    {
        FamilySymbol m_symbol;

        internal FamilyInstance(Document document, FamilySymbol symbol, XYZ location, Level level, StructuralType structuralType) : base(document)
        {
            StructuralType = structuralType;
            Location = new LocationPoint { Point = location };
            var family = symbol.Family;
            if (family.FamilyPlacementType == FamilyPlacementType.TwoLevelsBased)
            {
                AddBuiltInParameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, "Base Level", StorageType.ElementId).Set(level?.Id ?? ElementId.InvalidElementId);
                AddBuiltInParameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, "Top Level", StorageType.ElementId).Set(level?.Id ?? ElementId.InvalidElementId);
                AddBuiltInParameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, "Base Offset", StorageType.Double).Set(location.Z - (level?.Elevation ?? 0));
                AddBuiltInParameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, "Top Offset", StorageType.Double).Set(0.0);
            }
            else
            {
                AddBuiltInParameter(BuiltInParameter.FAMILY_LEVEL_PARAM, "Level", StorageType.ElementId).Set(level?.Id ?? ElementId.InvalidElementId);
                AddBuiltInParameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM, "Elevation from Level", StorageType.Double).Set(location.Z - (level?.Elevation ?? 0));
                AddBuiltInParameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, "Offset from Host", StorageType.Double).Set(location.Z - (level?.Elevation ?? 0));
            }
            Symbol = symbol;
            SetNameInternal(symbol.Name);
            document?.ParameterBindings.ApplyTo(this);
        }

        public FamilySymbol Symbol
        {
            get => m_symbol;
            set
            {
                m_symbol = value;
                Category = value.Family.FamilyCategory;
                value.Family.Content.AddInstanceParameters(this);
                Document?.MarkModified(this);
            }
        }

        public StructuralType StructuralType { get; }

        public override ElementId LevelId
        {
            get
            {
                var p = get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM) ?? get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                return p?.AsElementId() ?? ElementId.InvalidElementId;
            }
        }

        public Transform GetTransform()
        {
            var lp = (LocationPoint)Location;
            return new Transform(lp.Point, lp.Rotation);
        }
    }

    public class View : Element
    {
        internal View(Document document, ViewType viewType, string name) : base(document)
        {
            ViewType = viewType;
            SetNameInternal(name);
        }

        public ViewType ViewType { get; }
        public bool IsTemplate { get; internal set; }
        public SketchPlane SketchPlane { get; set; }
        internal Level GenLevel { get; set; }
    }

    internal class ViewPlan : View
    {
        // A plan is drawn on its level's plane.
        internal ViewPlan(Document document, Level level, string name) : base(document, ViewType.FloorPlan, name)
        {
            GenLevel = level;
            SketchPlane = new SketchPlane(document);
        }
    }

    // An elevation: a view looking at the model from one side.
    public class ViewSection : View
    {
        ViewSection(Document document, string name) : base(document, ViewType.Elevation, name) { }

        public static ViewSection CreateElevation(Document document, string name) => new ViewSection(document, name);
    }

    public class SketchPlane : Element
    {
        internal SketchPlane(Document document) : base(document) { }
    }

    public class ProjectInfo : Element
    {
        string m_buildingName = "";

        internal ProjectInfo(Document document) : base(document)
        {
            SetNameInternal("Project Name");
            Category = document?.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation);
        }

        public string BuildingName
        {
            get => m_buildingName;
            set { m_buildingName = value ?? ""; Document?.MarkModified(this); }
        }
    }

    internal class ImportInstance : Element
    {
        internal ImportInstance(Document document, string path) : base(document)
        {
            SetNameInternal(System.IO.Path.GetFileName(path));
            Location = new LocationPoint { Point = XYZ.Zero };
        }
    }

    /// <summary>
    /// Empty in this stub, unlike Revit's ElementSet, which is a collection with members such as
    /// Insert, Contains and Size.
    /// </summary>
    public class ElementSet
    {
    }

    public class Category
    {
        internal Category(ElementId id, string name, BuiltInCategory builtInCategory)
        {
            Id = id;
            Name = name;
            BuiltInCategory = builtInCategory;
        }

        public ElementId Id { get; }
        public string Name { get; }
        internal BuiltInCategory BuiltInCategory { get; }
    }

    public class Categories
    {
        readonly Dictionary<BuiltInCategory, Category> m_items = new Dictionary<BuiltInCategory, Category>();

        /// <summary>
        /// Only these four categories exist in this stub, so get_Item gives null for any other,
        /// while a Revit document's Categories holds its full set of built-in categories.
        /// </summary>
        internal Categories()
        {
            Add(BuiltInCategory.OST_GenericModel, "Generic Models");
            Add(BuiltInCategory.OST_SpecialityEquipment, "Specialty Equipment");
            Add(BuiltInCategory.OST_ProjectInformation, "Project Information");
            Add(BuiltInCategory.OST_Levels, "Levels");
        }

        void Add(BuiltInCategory bic, string name) => m_items[bic] = new Category(new ElementId(bic), name, bic);

        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Category this[BuiltInCategory categoryId] => get_Item(categoryId);

        public Category get_Item(BuiltInCategory categoryId) => m_items.TryGetValue(categoryId, out var c) ? c : null;
    }

    public class Settings
    {
        internal Settings() { }

        public Categories Categories { get; } = new Categories();
    }
}
