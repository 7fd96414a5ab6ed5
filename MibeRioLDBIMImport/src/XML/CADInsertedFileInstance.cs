/*
 * Models the XML-serialized instances of a CAD inserted file and their parameters, and turns Revit
 * parameter values into stored values that do not depend on Revit units. The instance collection
 * creates new instances or copies existing ones, skips copies whose ObjectGUID is already present,
 * and points each item back to the collection. The parameter class reads a Revit Parameter or
 * FamilyParameter and picks a ParameterType. It stores the value in the text, double, integer or
 * boolean slot, converting lengths to millimetres and other doubles to SI when the spec appears in
 * static maps between SI exponent tuples and ForgeTypeIds. ValueAsString and ValueInRevitUnits
 * read those slots back. The owner pointers are XmlIgnore, so they are not serialized, and
 * GetLoopObjects exposes child nodes to walks over the BaseNode tree.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    /// <summary>
    /// Collection node that holds the instances of one CADInsertedFile; each item is serialized as
    /// a repeated element with the name given on Items.
    /// </summary>
    public class CADInsertedFileInstances : BaseNode
    {
        /// <summary>
        /// Backing list; stays null until Items is first read or assigned.
        /// </summary>
        private List<CADInsertedFileInstance> m_Items;

        public CADInsertedFileInstances() { }


        [XmlElement("xtceaEaxCADInsertedFileInstance")]
        public List<CADInsertedFileInstance> Items
        {
            get
            {
                // Lazy creation means the getter never returns null, so the null checks in the
                // members below always pass, and the XML serializer adds loaded items into this
                // list.
                if (m_Items == null)
                {
                    m_Items = new List<CADInsertedFileInstance>();
                }
                return m_Items;
            }
            set
            {
                // The XML serializer fills the list through the getter, so after loading the back
                // references are set by the relinking walks; here they are set when code assigns a
                // list. pCADInsertedFile is copied from this collection's current value. If it is
                // still null at that moment, every item receives null and must be relinked later.
                m_Items = value;
                // A null or empty list skips the loop; after assigning null, the next get creates
                // a fresh empty list.
                if (m_Items?.Count > 0)
                {
                    foreach (var item in m_Items)
                    {
                        item.pCADInsertedFileInstances = this;

                        item.pCADInsertedFile = pCADInsertedFile;
                    }
                }
            }
        }

        /// <summary>
        /// Owning file; it is not serialized, so it stays null until something links the tree after
        /// loading or creation.
        /// </summary>
        [XmlIgnore] public CADInsertedFile pCADInsertedFile { get; set; }

        /// <summary>
        /// Resolves through the owning file, so it is null until pCADInsertedFile is set.
        /// </summary>
        [XmlIgnore]
        public BimInformation pBimInformation => pCADInsertedFile?.pBimInformation;

        public void Clear()
        {
            Items?.Clear();
        }

        /// <summary>
        /// Returns true when the child was found and removed and false otherwise; because Items is
        /// never null, the result is never null.
        /// </summary>
        public bool? Remove(CADInsertedFileInstance child)
        {
            return Items?.Remove(child);
        }

        /// <summary>
        /// The new instance gets this collection as back reference and Parent, but its
        /// pCADInsertedFile is left unset here.
        /// </summary>
        public CADInsertedFileInstance AddNew()
        {
            CADInsertedFileInstance newInstance = new CADInsertedFileInstance();
            newInstance.pCADInsertedFileInstances = this;
            newInstance.Parent = this;
            if (Items != null)
            {
                Items.Add(newInstance);
            }
            return newInstance;
        }

        /// <summary>
        /// Same wiring as AddNew for the document subtype, which goes into the same list typed as
        /// the base instance.
        /// </summary>
        public CADInsertedFileInstanceDocument AddNewDocumentInstance()
        {
            CADInsertedFileInstanceDocument newInstance = new CADInsertedFileInstanceDocument();
            newInstance.pCADInsertedFileInstances = this;
            newInstance.Parent = this;
            if (Items != null)
            {
                Items.Add(newInstance);
            }
            return newInstance;
        }

        /// <summary>
        /// Returns null for a null source; otherwise returns either the existing item with the same
        /// ObjectGUID or a new clone of the source, and that item is then parented to this
        /// collection.
        /// </summary>
        public CADInsertedFileInstance AddNewCopyFrom(CADInsertedFileInstance sourceCADInsertedFileInstance)
        {
            if (sourceCADInsertedFileInstance == null)
                return null;
            // Copying the same source twice yields the first copy both times, so the list never
            // gains two items with that ObjectGUID through this method.
            CADInsertedFileInstance instance = FindCADInsertedFileInstanceByObjectGUID(sourceCADInsertedFileInstance.ObjectGUID);
            if (instance == null)
            {
                // The clone's XmlIgnore owner pointers are not relied on; the lines below set the
                // collection back reference and Parent again.
                instance = HelperXml<CADInsertedFileInstance>.Clone(sourceCADInsertedFileInstance);
                if (instance != null && Items != null)
                    Items.Add(instance);
            }
            if (instance != null)
            {
                instance.pCADInsertedFileInstances = this;
                instance.Parent = this;
            }
            return instance;
        }

        /// <summary>
        /// Linear scan that returns the first item whose ObjectGUID matches, or null when none
        /// does.
        /// </summary>
        public CADInsertedFileInstance FindCADInsertedFileInstanceByObjectGUID(System.Guid objectGUID)
        {
            foreach (CADInsertedFileInstance cadInsertedFileInstance in Items)
            {
                if (cadInsertedFileInstance.ObjectGUID == objectGUID)
                    return cadInsertedFileInstance;
            }
            return null;
        }

        /// <summary>
        /// Hands the items to tree walks as generic BaseNode children.
        /// </summary>
        internal override List<BaseNode> GetLoopObjects()
        {
            List<BaseNode> loopList = new List<BaseNode>();
            loopList.AddRange(Items);
            return loopList;
        }
    }

    /// <summary>
    /// Holds one named parameter, with its value kept in the slot that ParameterType selects and SI
    /// exponents for unit conversion; the owner is a file, an instance or an inserted object.
    /// </summary>
    [XmlType("xtceaEaxCADInsertedFileParameter")]
    public class CADInsertedFileParameter : BaseNode
    {
        /// <summary>
        /// XmlSerializer writes enum members by name, so renaming a member in these enums changes
        /// the XML, while the explicit numbers matter only in code.
        /// </summary>
        public enum BIMPropertyRevitParameterType
        {
            DoNotExport = 0,
            Text = 1,
            Integer = 2,
            Number = 3,
            Length = 4,
            Area = 5,
            Volume = 6,
            Angle = 7,
            URL = 8,
            YesNo = 10,
            MultilineText = 20,
            Slope = 159,
            Currency = 172,
            MassDensity = 222,
            TimeInterval = 230,
            Speed = 231,
        }

        public enum CADInsertedFileInstanceParameterInterpretation
        {
            URI = 1
        }

        /// <summary>
        /// Flags enum: DefaultParameter is the absence of bits, and TypeParameter and
        /// SharedParameter can be combined, e.g. both set gives 3.
        /// </summary>
        [Flags]
        public enum CADInsertedFileInstanceParameterMode
        {
            DefaultParameter = 0,
            TypeParameter = 1 << 0,
            SharedParameter = 1 << 1,
        }

        /// <summary>
        /// CompareValue orders its arguments by these underlying values, so reordering or
        /// renumbering members changes how mixed-type comparisons are done.
        /// </summary>
        public enum CADInsertedFileInstanceParameterType
        {
            NotDefined = 0,
            Text = 1,
            mmLength = 2,
            GenericDouble = 3,
            YesNo = 4,
            Integer = 5,
            Unknown = 6,
            ElementID = 7,
        }

        public enum CADInsertedFileInstanceParameterUnitType
        {
            Currency = 1,
            Temperature = 2,
            ConvertibleToSI = 3
        }

        public enum SetResult
        {
            Success = 0,
            PermanentFailure = 1,
            TemporaryFailure = 2
        }

        /// <summary>
        /// Written through the ParameterType setter, which replaces ElementID and Unknown with
        /// Text.
        /// </summary>
        private CADInsertedFileParameter.CADInsertedFileInstanceParameterType m_ParameterType;
        /// <summary>
        /// Created lazily by the SIUnitExponents getter, or assigned directly when a Revit double
        /// is read with known exponents.
        /// </summary>
        private SIUnitExponents m_SIUnitExponents;

        public CADInsertedFileParameter() { }


        /// <summary>
        /// Null equals only null, and null hashes to 0, so null keys can be compared; other values
        /// use ForgeTypeId's own == operator and GetHashCode.
        /// </summary>
        public class ForgeTypeIdEqualityComparer : IEqualityComparer<Autodesk.Revit.DB.ForgeTypeId>
        {
            public bool Equals(Autodesk.Revit.DB.ForgeTypeId x, Autodesk.Revit.DB.ForgeTypeId y)
            {
                if (x == null)
                    return y == null;
                if (y == null)
                    return false;
                return x == y;
            }
            public int GetHashCode(Autodesk.Revit.DB.ForgeTypeId obj)
            {
                return obj?.GetHashCode() ?? 0;
            }
        };
        /// <summary>
        /// Runs once before any static member is used; the dictionaries must be created before
        /// FillConversionDictionaries writes into them.
        /// </summary>
        static CADInsertedFileParameter()
        {
            m_SIExponentsToForgeTypeId = new Dictionary<Tuple<int, int, int, int, int, int, int, Tuple<int>>, ForgeTypeId>();
            m_ForgeTypeIdToSIExponents = new Dictionary<ForgeTypeId, Tuple<int, int, int, int, int, int, int, Tuple<int>>>(new ForgeTypeIdEqualityComparer());
            FillConversionDictionaries();

            // Registers these exponent sets with a null ForgeTypeId, so HasParameterType returns
            // false for them and ToRevitUnits leaves such values unconverted; the indexer
            // assignment replaces any earlier forward mapping for the same tuple.
            AddNoConversionRelation(SIUnitExponents.GetRawExponents(0, 0, 1, 1, 0, 0, 0, 0));
            AddNoConversionRelation(SIUnitExponents.GetRawExponents(0, 0, 0, 0, 0, 0, 0, 2));
            AddNoConversionRelation(SIUnitExponents.GetRawExponents(2, 1, -3, -2, 0, 0, 0, 0));
            AddNoConversionRelation(SIUnitExponents.GetRawExponents(2, 1, -4, -2, 0, 0, 0, 0));
            AddNoConversionRelation(SIUnitExponents.GetRawExponents(-2, -1, 3, 2, 0, 0, 0, 0));
            AddNoConversionRelation(SIUnitExponents.GetRawExponents(0, 0, 0, 0, 0, 1, 0, 0));
        }

        /// <summary>
        /// Only one of the three owner pointers is expected to be set; pBimInformation checks them
        /// in the order file, instance, object.
        /// </summary>
        [XmlIgnore]
        public CADInsertedFile pCADInsertedFile { get; set; }

        [XmlIgnore]
        public CADInsertedFileInstance pCADInsertedFileInstance { get; set; }

        [XmlIgnore]
        public CADInsertedObject pCADInsertedObject { get; set; }

        /// <summary>
        /// Returns the first owner's BimInformation found in that order, or null when no owner is
        /// linked.
        /// </summary>
        [XmlIgnore]
        public BimInformation pBimInformation
        {
            get
            {
                if (pCADInsertedFile != null)
                    return pCADInsertedFile.pBimInformation;
                if (pCADInsertedFileInstance != null)
                    return pCADInsertedFileInstance.pBimInformation;
                if (pCADInsertedObject != null)
                    return pCADInsertedObject.pBimInformation;
                return null;
            }
        }

        /// <summary>
        ///     Allgemeine Angabe zur Definition des Parameters
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        ///     Ergänzende textuelle Beschreibung des Parameters
        /// </summary>
        public string ParameterDescription { get; set; }

        /// <summary>
        ///     Name des zugrundeliegenden Standards, welchem die Definition des Parameters entnommen wurde
        /// </summary>
        public string StandardName { get; set; }
        /// <summary>
        /// Set only for shared parameters when read from Revit; for other parameters it keeps
        /// whatever value it already had.
        /// </summary>
        public Guid ParameterGuid { get; set; }

        /// <summary>
        ///     Text as given in the cad file.
        /// </summary>
        public string ParameterValueText { get; set; }

        /// <summary>
        /// Meaningful when ParameterType is YesNo; the Revit readers also mirror it into
        /// ParameterValueInteger in the text-matched cases.
        /// </summary>
        public bool ParameterValueBoolean { get; set; }

        /// <summary>
        ///     Use dimension api to convert from revitUnit to SIUnit if known
        /// </summary>
        public double ParameterValueDouble { get; set; }

        public int ParameterValueInteger { get; set; }

        /// <summary>
        ///     Art des Parameters
        /// </summary>
        public CADInsertedFileInstanceParameterType ParameterType
        {
            get { return m_ParameterType; }
            set
            {
                m_ParameterType = value;
                // the parameter types handled by this class are only those which represent true CAD Types - meaning that 
                // we expect this parameter type as a user input value - anything else for example id or readonly parameter types
                // are not possible as they are set by the elements life time
                if (m_ParameterType == CADInsertedFileInstanceParameterType.ElementID ||
                    m_ParameterType == CADInsertedFileInstanceParameterType.Unknown)
                    m_ParameterType = CADInsertedFileInstanceParameterType.Text;
            }
        }

        /// <summary>
        ///     Parameter mode flags
        /// </summary>
        public CADInsertedFileInstanceParameterMode ParameterMode { get; set; }

        /// <summary>
        /// This value represents a string, or double or boolean, or whatever is applicable.
        /// This value should not be serialized.
        /// </summary>
        [XmlIgnore]
        public string ValueAsString
        {
            get
            {
                // return ParameterValueDouble if the value type is a number type. This will save conversion between double and string
                switch (ParameterType)
                {
                    case CADInsertedFileInstanceParameterType.mmLength:
                    case CADInsertedFileInstanceParameterType.GenericDouble:
                        // The invariant culture makes 1.5 come out as "1.5" on every machine
                        // locale, so the string can be parsed back reliably.
                        return ParameterValueDouble.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    case CADInsertedFileInstanceParameterType.YesNo:
                        // Booleans are rendered as "1" or "0", which TryParseBool accepts on the
                        // way back.
                        return ParameterValueBoolean ? "1" : "0";

                    case CADInsertedFileInstanceParameterType.Integer:
                        return ParameterValueInteger.ToString();

                    case CADInsertedFileInstanceParameterType.Text:
                    case CADInsertedFileInstanceParameterType.Unknown:
                    case CADInsertedFileInstanceParameterType.ElementID:
                    default:
                        return ParameterValueText;
                }
            }
        }

        /// <summary>
        /// This value represents ParameterValueDouble, but in Revit units and is converted using the SIUnitExponents Revit dimension API.
        /// This value should not be serialized because it is only a object which helps for other staging objects.
        /// </summary>
        [XmlIgnore]
        public double? ValueInRevitUnits
        {
            // Returns null for text and YesNo parameters; mmLength goes through Helper.MMToRevit,
            // and the other numeric types go through the SI exponent check in ToRevitUnits.
            get
            {
                switch (ParameterType)
                {
                    case CADInsertedFileInstanceParameterType.mmLength:
                        return Helper.MMToRevit(ParameterValueDouble);

                    case CADInsertedFileInstanceParameterType.GenericDouble:
                        return ToRevitUnits(ParameterValueDouble);

                    case CADInsertedFileInstanceParameterType.Integer:
                        return ToRevitUnits(ParameterValueInteger);

                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Converts only when SIUnitExponents.Meter is non-zero and the exponent tuple maps to a
        /// non-null ForgeTypeId; otherwise it returns ParameterValueDouble as stored.
        /// </summary>
        private double ToRevitUnits(double inSIUnits)
        {
            int meter = SIUnitExponents.Meter;
            // The explicit cast turns the exponent object into the raw tuple key, and Tuple
            // compares by value, so a freshly built tuple finds the registered entry.
            if (meter != 0 && HasParameterType((Tuple<int, int, int, int, int, int, int, Tuple<int>>)SIUnitExponents))
                return Helper.ConvertSIToRevit(inSIUnits, meter);
            else
                return ParameterValueDouble;
        }

        /// <summary>
        ///     SI composite unit exponents.
        /// </summary>
        [XmlElement("SIUnitExponents")]
        public SIUnitExponents SIUnitExponents
        {
            // Reading this property always creates the object and sets its back reference to this
            // parameter, so GetLoopObjects and RevitTypeName never see null.
            get
            {
                if (m_SIUnitExponents == null)
                {
                    m_SIUnitExponents = new SIUnitExponents();
                    m_SIUnitExponents.pCADInsertedFileParameter = this;
                }
                return m_SIUnitExponents;
            }
            set
            {
                m_SIUnitExponents = value;
                if (m_SIUnitExponents != null)
                    m_SIUnitExponents.pCADInsertedFileParameter = this;
            }
        }

        public CADInsertedFileInstanceParameterUnitType? UnitType { get; set; }
        public BIMPropertyRevitParameterType? SharedParameterType { get; set; }

        /// <summary>
        ///     Format information for the parameters value.
        /// </summary>
        public CADInsertedFileInstanceParameterInterpretation? Interpretation { get; set; }

        [XmlIgnore]
        public bool IsTypeParameter
        {
            // Tests and changes only the TypeParameter bit: with mode SharedParameter (2), setting
            // true gives 3, and setting false afterwards gives 2 again.
            get { return (ParameterMode & CADInsertedFileInstanceParameterMode.TypeParameter) == (CADInsertedFileInstanceParameterMode.TypeParameter); }
            set
            {
                if (value)
                    ParameterMode |= CADInsertedFileInstanceParameterMode.TypeParameter;
                else
                    ParameterMode &= ~CADInsertedFileInstanceParameterMode.TypeParameter;
            }
        }

        /// <summary>
        /// Forward map from an exponent tuple to a ForgeTypeId; a null value marks exponents that
        /// are known but must not be converted.
        /// </summary>
        static Dictionary<Tuple<int, int, int, int, int, int, int, Tuple<int>>, Autodesk.Revit.DB.ForgeTypeId> m_SIExponentsToForgeTypeId;
        /// <summary>
        /// Reverse map; it uses the null-aware comparer and receives entries only from
        /// AddConversionRelation.
        /// </summary>
        static Dictionary<Autodesk.Revit.DB.ForgeTypeId, Tuple<int, int, int, int, int, int, int, Tuple<int>>> m_ForgeTypeIdToSIExponents;

        /// <summary>
        /// Registers both directions; indexer assignment means a later call with the same key
        /// replaces the earlier value.
        /// </summary>
        static void AddConversionRelation(Tuple<int, int, int, int, int, int, int, Tuple<int>> exponents, Autodesk.Revit.DB.ForgeTypeId id)
        {
            m_SIExponentsToForgeTypeId[exponents] = id;
            m_ForgeTypeIdToSIExponents[id] = exponents;
        }

        /// <summary>
        /// Writes only the forward map, so TryGetExponents never returns these tuples.
        /// </summary>
        static void AddNoConversionRelation(Tuple<int, int, int, int, int, int, int, Tuple<int>> exponents)
        {
            m_SIExponentsToForgeTypeId[exponents] = null;
        }

        /// <summary>
        /// The id must not be null, since Dictionary rejects null keys even with a custom comparer;
        /// an unmapped spec returns null.
        /// </summary>
        public static Tuple<int, int, int, int, int, int, int, Tuple<int>> TryGetExponents(Autodesk.Revit.DB.ForgeTypeId id)
        {
            Tuple<int, int, int, int, int, int, int, Tuple<int>> ex;
            if (m_ForgeTypeIdToSIExponents.TryGetValue(id, out ex))
                return ex;
            return null;
        }

        /// <summary>
        /// Returns null both for unknown exponents and for those registered as no-conversion, so
        /// callers cannot tell the two apart here.
        /// </summary>
        public static Autodesk.Revit.DB.ForgeTypeId TryGetForgeTypeId(Tuple<int, int, int, int, int, int, int, Tuple<int>> siExponents)
        {
            Autodesk.Revit.DB.ForgeTypeId id;
            if (m_SIExponentsToForgeTypeId.TryGetValue(siExponents, out id))
                return id;
            return null;
        }

        /// <summary>
        /// True only when the exponents are registered with a non-null id, which is the condition
        /// ToRevitUnits needs before converting.
        /// </summary>
        public static bool HasParameterType(Tuple<int, int, int, int, int, int, int, Tuple<int>> siExponents)
        {
            Autodesk.Revit.DB.ForgeTypeId id;
            if (m_SIExponentsToForgeTypeId.TryGetValue(siExponents, out id))
                return id != null;
            return false;
        }

        /// <summary>
        /// If two of these SIUnitExponents tuples were equal, the forward map would keep only the
        /// later id, while the reverse map would keep both ids.
        /// </summary>
        static void FillConversionDictionaries()
        {
            AddConversionRelation(SIUnitExponents.Unitless, Autodesk.Revit.DB.SpecTypeId.Number);
            AddConversionRelation(SIUnitExponents.Angle, Autodesk.Revit.DB.SpecTypeId.Angle);
            AddConversionRelation(SIUnitExponents.LengthMeter, Autodesk.Revit.DB.SpecTypeId.Length);
            AddConversionRelation(SIUnitExponents.AreaMeter, Autodesk.Revit.DB.SpecTypeId.Area);
            AddConversionRelation(SIUnitExponents.VolumeMeter, Autodesk.Revit.DB.SpecTypeId.Volume);
            AddConversionRelation(SIUnitExponents.WeightKg, Autodesk.Revit.DB.SpecTypeId.Mass);
            AddConversionRelation(SIUnitExponents.TimeSecond, Autodesk.Revit.DB.SpecTypeId.Time);
            AddConversionRelation(SIUnitExponents.FrequencyHz, Autodesk.Revit.DB.SpecTypeId.ElectricalFrequency);
            AddConversionRelation(SIUnitExponents.ElectricalPowerWatt, Autodesk.Revit.DB.SpecTypeId.ElectricalPower);
            AddConversionRelation(SIUnitExponents.ElectricalCurrentAmpere, Autodesk.Revit.DB.SpecTypeId.Current);
            AddConversionRelation(SIUnitExponents.ElectricalPotentialVolt, Autodesk.Revit.DB.SpecTypeId.ElectricalPotential);
            AddConversionRelation(SIUnitExponents.ForceNewton, Autodesk.Revit.DB.SpecTypeId.Force);
            AddConversionRelation(SIUnitExponents.ElectricalTemperatureKelvin, Autodesk.Revit.DB.SpecTypeId.ElectricalTemperature);
            AddConversionRelation(SIUnitExponents.ElectricalLuminanceCandela, Autodesk.Revit.DB.SpecTypeId.LuminousIntensity);
            AddConversionRelation(SIUnitExponents.EnergyJoule, Autodesk.Revit.DB.SpecTypeId.Energy);
            AddConversionRelation(SIUnitExponents.HVACPressurePascal, Autodesk.Revit.DB.SpecTypeId.HvacPressure);
            AddConversionRelation(SIUnitExponents.ElectricalResistivityOhmMeter, Autodesk.Revit.DB.SpecTypeId.ElectricalResistivity);
            AddConversionRelation(SIUnitExponents.Speed, Autodesk.Revit.DB.SpecTypeId.Speed);
            AddConversionRelation(SIUnitExponents.MassDensity, Autodesk.Revit.DB.SpecTypeId.MassDensity);
        }

        /// <summary>
        /// Fills type, mode and value from a placed element's parameter, picking the storage slot
        /// from the Revit StorageType and the spec.
        /// </summary>
        public void SetParameterValueFromRevit(Autodesk.Revit.DB.Parameter parameter, bool isTypeParameter)
        {
            IsReadOnlyParameter = parameter.IsReadOnly;
            // Resets the mode first, so flags from an earlier read do not survive.
            ParameterMode = CADInsertedFileInstanceParameterMode.DefaultParameter;
            if (parameter.IsShared)
            {
                ParameterMode = CADInsertedFileInstanceParameterMode.SharedParameter;
                ParameterGuid = parameter.GUID;
            }

            // Must follow the mode assignments above, because assigning ParameterMode would
            // otherwise clear the type bit that this line ORs in.
            IsTypeParameter = isTypeParameter;

            switch (parameter.StorageType)
            {
                case StorageType.ElementId:
                    // The setter stores this as Text, and the referenced element's UniqueId
                    // becomes the text; an id that resolves to no element gives an empty string.
                    ParameterType = CADInsertedFileInstanceParameterType.ElementID;
                    Element refElement = parameter.Element.Document.GetElement(parameter.AsElementId());
                    if (refElement != null)
                        ParameterValueText = refElement.UniqueId;
                    else
                        ParameterValueText = "";
                    break;

                case StorageType.Double:
                    ForgeTypeId dataType = parameter.Definition.GetDataType();
                    double doubleValue = parameter.AsDouble();
                    // Length specs are stored in millimetres through Helper.RevitToMM and bypass
                    // the exponent maps.
                    if (dataType == Autodesk.Revit.DB.SpecTypeId.Length)
                    {
                        ParameterType = CADInsertedFileInstanceParameterType.mmLength;
                        ParameterValueDouble = Helper.RevitToMM(doubleValue);
                    }
                    else
                    {
                        ParameterType = CADInsertedFileInstanceParameterType.GenericDouble;
                        // Other doubles are converted to SI only when their spec is in the reverse
                        // map; otherwise the raw Revit value is kept.
                        Tuple<int, int, int, int, int, int, int, Tuple<int>> exponents = TryGetExponents(dataType);
                        if (exponents != null)
                        {
                            ParameterValueDouble = Helper.ConvertRevitToSI(doubleValue, exponents.Item1);
                            // Writes the field directly, so the property setter's back-reference
                            // assignment does not run for this new exponent object.
                            m_SIUnitExponents = new SIUnitExponents(exponents);
                        }
                        else
                        {
                            // use original value
                            ParameterValueDouble = doubleValue;
                        }
                    }
                    break;

                case StorageType.Integer:
                    // The integer is also mirrored into ParameterValueDouble, so numeric
                    // comparison and ValueInRevitUnits can use the double slot.
                    ParameterValueInteger = parameter.AsInteger();

                    // also set it as a number
                    ParameterValueDouble = ParameterValueInteger;

                    // now try to identify a YesNo value, otherwise it's a pure integer
                    if (parameter.Definition.GetDataType() == Autodesk.Revit.DB.SpecTypeId.Boolean.YesNo)
                    {
                        ParameterType = CADInsertedFileInstanceParameterType.YesNo;
                        // The stored integer decides the value, independent of the display text.
                        string strValue = ParameterValueInteger != 0 ? "1" : "0";

                        switch (strValue)
                        {
                            case "TRUE":
                            case "ON":
                            case "YES":
                            case "1":
                                ParameterValueBoolean = true;
                                break;
                            default:
                                ParameterValueBoolean = false;
                                break;
                        }
                    }
                    else
                        ParameterType = CADInsertedFileInstanceParameterType.Integer;
                    break;

                case StorageType.String:
                    ParameterValueText = parameter.AsString();
                    ParameterType = CADInsertedFileInstanceParameterType.Text;
                    break;

                default:
                    // For other storage types, the display string is matched case-insensitively
                    // against the boolean words; any other text is kept as a text value.
                    switch (parameter.AsValueString().ToUpperInvariant())
                    {
                        case "TRUE":
                        case "ON":
                        case "YES":
                        case "1":
                            ParameterType = CADInsertedFileInstanceParameterType.YesNo;
                            ParameterValueBoolean = true;
                            ParameterValueInteger = 1;
                            break;

                        case "FALSE":
                        case "OFF":
                        case "NO":
                        case "0":
                            ParameterType = CADInsertedFileInstanceParameterType.YesNo;
                            ParameterValueBoolean = false;
                            ParameterValueInteger = 0;
                            break;
                        default:
                            ParameterType = CADInsertedFileInstanceParameterType.Unknown;
                            ParameterValueText = parameter.AsValueString();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Same mapping as the element overload, but the values come from the family manager's
        /// current type through FamilyParameter.
        /// </summary>
        public void SetParameterValueFromRevit(Autodesk.Revit.DB.Element element, Autodesk.Revit.DB.FamilyParameter parameter, Autodesk.Revit.DB.FamilyManager familyMgr, bool isTypeParameter)
        {
            // Returns without changing any field when the parameter is missing or the family has
            // no current type.
            if (parameter == null || familyMgr?.CurrentType == null)
                return;
            // Formula-driven parameters are also marked read-only, since their value follows from
            // the formula.
            IsReadOnlyParameter = parameter.IsReadOnly || parameter.IsDeterminedByFormula;
            ParameterMode = CADInsertedFileInstanceParameterMode.DefaultParameter;
            if (parameter.IsShared)
            {
                ParameterMode = CADInsertedFileInstanceParameterMode.SharedParameter;
                ParameterGuid = parameter.GUID;
            }

            IsTypeParameter = isTypeParameter;

            string strValue;
            switch (parameter.StorageType)
            {
                case StorageType.ElementId:
                    ParameterType = CADInsertedFileInstanceParameterType.ElementID;
                    // A null element or document gives a null reference and thus an empty text
                    // value.
                    Element refElement = element?.Document?.GetElement(familyMgr.CurrentType.AsElementId(parameter));
                    if (refElement != null)
                        ParameterValueText = refElement.UniqueId;
                    else
                        ParameterValueText = "";
                    break;

                case StorageType.Double:
                    ForgeTypeId dataType = parameter.Definition.GetDataType();
                    // A missing value from the current type becomes 0, and so does a missing
                    // integer below.
                    double doubleValue = familyMgr.CurrentType.AsDouble(parameter) ?? default(double);
                    if (dataType == Autodesk.Revit.DB.SpecTypeId.Length)
                    {
                        ParameterType = CADInsertedFileInstanceParameterType.mmLength;
                        ParameterValueDouble = Helper.RevitToMM(doubleValue);
                    }
                    else
                    {
                        ParameterType = CADInsertedFileInstanceParameterType.GenericDouble;
                        Tuple<int, int, int, int, int, int, int, Tuple<int>> exponents = TryGetExponents(dataType);
                        if (exponents != null)
                        {
                            ParameterValueDouble = Helper.ConvertRevitToSI(doubleValue, exponents.Item1);
                            m_SIUnitExponents = new SIUnitExponents(exponents);
                        }
                        else
                        {
                            // use original value
                            ParameterValueDouble = doubleValue;
                        }

                    }
                    break;

                case StorageType.Integer:
                    ParameterValueInteger = familyMgr.CurrentType.AsInteger(parameter) ?? default(int);

                    // also set it as a number
                    ParameterValueDouble = ParameterValueInteger;

                    // now try to identify a YesNo value, otherwise it's a pure integer
                    if (parameter.Definition.GetDataType() == Autodesk.Revit.DB.SpecTypeId.Boolean.YesNo)
                    {
                        ParameterType = CADInsertedFileInstanceParameterType.YesNo;
                        // As in the element variant, the stored integer decides the value.
                        strValue = ParameterValueInteger != 0 ? "1" : "0";

                        switch (strValue)
                        {
                            case "TRUE":
                            case "ON":
                            case "YES":
                            case "1":
                                ParameterValueBoolean = true;
                                break;
                            default:
                                ParameterValueBoolean = false;
                                break;
                        }
                    }
                    else
                        ParameterType = CADInsertedFileInstanceParameterType.Integer;
                    break;

                case StorageType.String:
                    ParameterValueText = familyMgr.CurrentType.AsString(parameter);
                    ParameterType = CADInsertedFileInstanceParameterType.Text;
                    break;

                default:
                    strValue = familyMgr.CurrentType.AsString(parameter);
                    // A null string is kept as a null text value; the Unknown type is stored as
                    // Text by the setter.
                    if (strValue == null)
                    {
                        ParameterType = CADInsertedFileInstanceParameterType.Unknown;
                        ParameterValueText = strValue;
                    }
                    else
                    {
                        switch (strValue.ToUpperInvariant())
                        {
                            case "TRUE":
                            case "ON":
                            case "YES":
                            case "1":
                                ParameterType = CADInsertedFileInstanceParameterType.YesNo;
                                ParameterValueBoolean = true;
                                ParameterValueInteger = 1;
                                break;

                            case "FALSE":
                            case "OFF":
                            case "NO":
                            case "0":
                                ParameterType = CADInsertedFileInstanceParameterType.YesNo;
                                ParameterValueBoolean = false;
                                ParameterValueInteger = 0;
                                break;
                            default:
                                ParameterType = CADInsertedFileInstanceParameterType.Unknown;
                                ParameterValueText = strValue;
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Not serialized and set only by the Revit readers, so it is false on parameters loaded
        /// from XML.
        /// </summary>
        [XmlIgnore]
        public bool IsReadOnlyParameter { get; internal set; }

        [XmlIgnore]
        public string RevitTypeName
        {
            get
            {
                // Empty when the exponents are unknown or registered as no-conversion, e.g. for a
                // no-conversion tuple TryGetForgeTypeId returns null and the result is "".
                Autodesk.Revit.DB.ForgeTypeId typeId = TryGetForgeTypeId((Tuple<int, int, int, int, int, int, int, Tuple<int>>)SIUnitExponents);
                return typeId?.TypeId ?? string.Empty;
            }
        }

        /// <summary>
        /// Returns false with result false for null or blank input; the words TRUE/ON/YES/1 and
        /// FALSE/OFF/NO/0 are matched case-insensitively, e.g. "yes" gives true and true, while "2"
        /// gives false.
        /// </summary>
        public static bool TryParseBool(string stringValue, out bool result)
        {
            result = false;
            if (string.IsNullOrWhiteSpace(stringValue))
                return false;
            switch (stringValue.ToUpperInvariant())
            {
                case "TRUE":
                case "ON":
                case "YES":
                case "1":
                    result = true;
                    return true;

                case "FALSE":
                case "OFF":
                case "NO":
                case "0":
                    result = false;
                    return true;
            }

            // Anything else falls back to bool.TryParse, whose result is also returned.
            return bool.TryParse(stringValue, out result);
        }

        /// <summary>
        /// Compares using a's type only, so the caller decides which parameter's type applies.
        /// </summary>
        static bool CompareValueRaw(CADInsertedFileParameter a, CADInsertedFileParameter b)
        {
            switch (a.ParameterType)
            {
                case CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Integer:
                    return a.ParameterValueInteger == b.ParameterValueInteger;
                case CADInsertedFileParameter.CADInsertedFileInstanceParameterType.YesNo:
                    return a.ParameterValueBoolean == b.ParameterValueBoolean;
                case CADInsertedFileParameter.CADInsertedFileInstanceParameterType.mmLength:
                case CADInsertedFileParameter.CADInsertedFileInstanceParameterType.GenericDouble:
                    // Relative tolerance: for 1000 and 1000.0000001, d = 1e-7 and the allowed
                    // error is about 2e-7, so they are equal; two zeros give 0 <= 0, which is
                    // true.
                    const double relativeError = 1e-10;
                    double d = a.ParameterValueDouble - b.ParameterValueDouble,
                           norm = Math.Abs(a.ParameterValueDouble) + Math.Abs(b.ParameterValueDouble);

                    return Math.Abs(d) <= norm * relativeError;
                default:
                    return a.ParameterValueText == b.ParameterValueText;
            }
        }

        /// <summary>
        /// Compares under the smaller type code so that the result is the same for either argument
        /// order; e.g. Text (1) against GenericDouble (3) compares the text slots either way.
        /// </summary>
        public static bool CompareValue(CADInsertedFileParameter a, CADInsertedFileParameter b)
        {
            if (a.ParameterType > b.ParameterType)
            {
                return CompareValueRaw(b, a);
            }
            else
            {
                return CompareValueRaw(a, b);
            }
        }

        /// <summary>
        /// The only child is the exponent object, which the getter creates when needed, so the walk
        /// always gets a non-null node.
        /// </summary>
        internal override List<BaseNode> GetLoopObjects()
        {
            List<BaseNode> loopList = new List<BaseNode>();
            loopList.Add(SIUnitExponents);
            return loopList;
        }
    }
}
