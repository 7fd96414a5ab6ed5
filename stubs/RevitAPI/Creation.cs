// Stands in for Revit's API (the host program): the creation factories of a document and of the application.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public abstract class ItemFactoryBase
    {
        internal ItemFactoryBase(Autodesk.Revit.DB.Document document) { Owner = document; }

        internal Autodesk.Revit.DB.Document Owner { get; }

        // Places an instance of the symbol at the point on the level; the symbol must be active.
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType)
        {
            if (symbol == null || symbol.Document != Owner) throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol does not belong to this document.");
            if (!symbol.IsActive) throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not active.");
            if (level != null && level.Document != Owner) throw new Autodesk.Revit.Exceptions.ArgumentException("The level does not belong to this document.");
            return new FamilyInstance(Owner, symbol, location, level, structuralType);
        }
    }

    public class Document : ItemFactoryBase
    {
        internal Document(Autodesk.Revit.DB.Document document) : base(document) { }
    }

    public class FamilyItemFactory : ItemFactoryBase
    {
        internal FamilyItemFactory(Autodesk.Revit.DB.Document document) : base(document) { }
    }

    public class Application
    {
        internal Application() { }

        public CategorySet NewCategorySet() => new CategorySet();
        public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
    }
}
