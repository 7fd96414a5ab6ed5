using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
	/// <summary>
	/// A node with a local and a world coordinate system. The world system is derived from the
	/// local one and the parent system.
	/// </summary>
	public class BaseCompNode : BaseNode
	{
		private HideCS m_RootLocal;
		private HideCS m_RootWorld;

		public BaseCompNode() : base()
		{
		}


		[XmlElement("RootLocalSerializer")]
		public HideCS RootLocal
		{
			get
			{
				// Created lazily so serialisation and Transform never see a null system.
				if (m_RootLocal == null)
				{
					m_RootLocal = new HideCS();
				}
				return m_RootLocal;
			}
			set
			{
				m_RootLocal = value;
			}
		}

		[XmlElement("RootWorldSerializer")]
		public HideCS RootWorld
		{
			get
			{
				if (m_RootWorld == null)
				{
					m_RootWorld = new HideCS();
				}
				return m_RootWorld;
			}
			set
			{
				m_RootWorld = value;
			}
		}


		/// <summary>
		/// A null parent leaves RootWorld untouched. The XDIR correction must run before
		/// SetAndTransform so the world system is built from the corrected local vector.
		/// </summary>
		public virtual void Transform(HideCS parentCs)
		{
			if (parentCs == null) return;

			// If XDIR is missing the value is null, and the fallback of 0.0 below is passed on.
			var dzValue = RootLocal?.XDIR?.GetWrongLength();

			// correct vector (DZ0 does not contain a wrongLength)
			RootLocal?.XDIR?.IsZero(dzValue ?? 0.0);

			RootWorld?.SetAndTransform(RootLocal, parentCs);
		}
	}





	/// <summary>
	/// Base class for exchange nodes: an identity Guid, a mode, an active flag and a non-serialised
	/// parent link. Subclasses expose their children through GetLoopObjects.
	/// </summary>
	public class BaseNode : IDisposable
	{
		private Guid? m_ObjectGUID;
		private string m_ObjMode;
		private bool? m_Active;

		public BaseNode()
		{
			m_Active = true;      // Default: True 
			m_ObjMode = "None";   // Default: None
			m_ObjectGUID = Guid.NewGuid();
			Parent = null;
		}

		#region Serializer

		[System.Xml.Serialization.XmlAttribute("objectGUID")]
		public Guid ObjectGUID
		{
			get
			{
				// A null Guid is filled in lazily, so ObjectGUID never returns without a value.
				if (!m_ObjectGUID.HasValue)
				{
					m_ObjectGUID = Guid.NewGuid();
				}
				return m_ObjectGUID.Value;
			}
			set
			{
				m_ObjectGUID = value;
			}
		}


		[XmlAttribute("ObjMode")]
		public string ObjMode
		{
			get
			{
				// A null or whitespace mode reads back as "None", matching the constructor
				// default.
				if (string.IsNullOrWhiteSpace(m_ObjMode))
				{
					m_ObjMode = "None";
				}
				return m_ObjMode;
			}
			set
			{
				m_ObjMode = value;
			}
		}

		[XmlAttribute("Active")]
		public bool Active
		{
			get
			{
				if (!m_Active.HasValue)
				{
					m_Active = true;
				}
				return m_Active.Value;
			}
			set
			{
				m_Active = value;
			}
		}

		#endregion


		#region Properties
		[System.Xml.Serialization.XmlIgnore()]
		public BaseNode Parent { get; set; }

		#endregion


		#region Dispose
		private bool m_DisposedValue; // Zur Erkennung redundanter Aufrufe.
		/// <summary>
		/// Only sets the flag; this class releases no resources here.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!m_DisposedValue)
			{
				m_DisposedValue = true;
			}
		}


		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion


		#region "GetLoopObjects"

		// Return a list with all children or other associated nodes with have to be checked.
		//
		// If any child has children/loopobjects then we review the whole tree.
		// This implementation with GetLoopObjects() is sufficient for recursive tree-objects,
		// because we don't have directed graphs with multiple paths pointing to same node.
		//
		// Note that this implementation may not work for directed graphs with multiple 
		// paths pointing to the same node. But in this case we also have to distinguish 'isolated' 
		// and 'attached' parameters, because otherwise we get problems results if we 
		// have combinations. 
		// Here an example if we have a directed graph with multiple paths:
		// 1. attic-parameter has conditional parameter A 
		// 2. type-parameter also has conditional-parameter A.
		// 3. if attic-parameter becomes larger and a new component is added to the new
		//    region, then the result would depend on the search-order and the result of
		//    the conditional-parameter. Maybe this is the desired behaviour, maybe not.
		//
		internal virtual List<BaseNode> GetLoopObjects()
		{
			var allObjects = new List<BaseNode>();

			return allObjects;
		}


		/// <summary>
		/// Gives this node and its whole subtree new Guids, for example after a clone, so copies do
		/// not collide in FindObjectInAllSubnodes. Any stored reference to an old Guid, such as
		/// EaxCompRef, stops resolving.
		/// </summary>
		public virtual void UpdateElementsGuid()
		{
			UpdateElementGuid();

			var loopObjects = this.GetLoopObjects();

			if (loopObjects == null) return;
			foreach (var item in loopObjects)
			{
				if (item == null) continue;

				item.UpdateElementsGuid();
			}
		}


		protected bool UpdateElementGuid()
		{
			this.ObjectGUID = Guid.NewGuid();

			return true;
		}

		public BaseNode FindObjectInAllSubnodes(Guid searchGuid)
		{
			// Guid.Empty is rejected up front, so an unset reference never matches any node.
			if (searchGuid.Equals(Guid.Empty)) return null;

			return this.FindObjectInAllSubnodesRecursive(searchGuid);
		}

		private BaseNode FindObjectInAllSubnodesRecursive(Guid searchGuid)
		{
			// A depth-first search that returns the first match. Duplicate Guids in the tree hide
			// every match after the first.
			if (this.ObjectGUID.Equals(searchGuid)) return this;

			var loopObjects = this.GetLoopObjects();

			if (loopObjects != null)
			{
				foreach (var item in loopObjects)
				{
					if (item == null) continue;

					var foundObject = item.FindObjectInAllSubnodesRecursive(searchGuid);

					if (foundObject != null) return foundObject;
				}
			}

			return null;
		}

		#endregion
	}



	public class CADInsertedFile : BaseNode
	{
		private bool m_UseSingleFamilyOnly;
		private string m_RevitFamilyID;
		private RevitStructuralType m_StructuralType;
		private List<CADInsertedFileParameter> m_TypeParameters;
		private CADInsertedFileInstances m_Instances;
		private FilesCADDocument m_CopiedCadDocument;

		public CADInsertedFile() : base()
		{
			m_UseSingleFamilyOnly = false;
			// "-1" marks that no Revit family has been linked yet.
			m_RevitFamilyID = "-1";
			m_StructuralType = RevitStructuralType.NonStructural;
		}

		public bool UseSingleFamilyOnly
		{
			get
			{
				return m_UseSingleFamilyOnly;
			}
			set
			{
				m_UseSingleFamilyOnly = value;
			}
		}

		public int IX { get; set; }

		public string RevitFamilyID
		{
			get
			{
				return m_RevitFamilyID;
			}
			set
			{
				m_RevitFamilyID = value;
			}
		}

		public string EaxGeometryKey { get; set; }

		public string CadSyncType { get; set; }

		public RevitStructuralType StructuralType
		{
			get
			{
				return m_StructuralType;
			}
			set
			{
				m_StructuralType = value;
			}
		}

		[XmlArray("TypeParameters")]
		[XmlArrayItem("xtceaEaxCADInsertedFileParameter")]
		public List<CADInsertedFileParameter> TypeParameters
		{
			get
			{
				if (m_TypeParameters == null)
				{
					m_TypeParameters = new List<CADInsertedFileParameter>();
				}
				return m_TypeParameters;
			}
			set
			{
				m_TypeParameters = value;
				// Code that assigns a list gets its back-links set here; the XML serializer fills
				// the list through the getter instead.
				if (m_TypeParameters != null)
				{
					foreach (var param in m_TypeParameters)
					{
						// Only the file back-link is set here; Parent is not set.
						param.pCADInsertedFile = this;
					}
				}
			}
		}

		[XmlElement("Instances")]
		public CADInsertedFileInstances Instances
		{
			get
			{
				// Lazily created with its back-link, so the Instances getter never returns null.
				if (m_Instances == null)
				{
					m_Instances = new CADInsertedFileInstances();
					m_Instances.pCADInsertedFile = this;
				}
				return m_Instances;
			}
			set
			{
				m_Instances = value;
				if (m_Instances != null) m_Instances.pCADInsertedFile = this;
			}
		}

		[XmlElement("CopiedCadDocument")]
		public FilesCADDocument CopiedCadDocument
		{
			get
			{
				if (m_CopiedCadDocument == null)
				{
					m_CopiedCadDocument = new FilesCADDocument();
					m_CopiedCadDocument.pCADInsertedFile = this;
				}
				return m_CopiedCadDocument;
			}
			set
			{
				m_CopiedCadDocument = value;
				if (m_CopiedCadDocument != null) m_CopiedCadDocument.pCADInsertedFile = this;
			}
		}

		[XmlIgnore()]
		public CADInsertedFiles pCADInsertedFiles { get; set; }

		[System.Xml.Serialization.XmlIgnore()]
		public BimInformation pBimInformation
		{
			get
			{
				return pCADInsertedFiles?.pBimInformation;
			}
		}

		[System.Xml.Serialization.XmlIgnore()]
		public string CadFullSrcFilename
		{
			get
			{
				return CopiedCadDocument?.CadFullSrcFilename;
			}
		}

		[System.Xml.Serialization.XmlIgnore()]
		public string CadFullFilename
		{
			get
			{
				return CopiedCadDocument?.CadFullFilename;
			}
		}

		// If set, then import multiple families instances for the insertd file
		//
		[System.Xml.Serialization.XmlIgnore()]
		public bool FamilyClone { get; set; }

		// The family is set during LDBIM-Import and stored here in an anonymous object,
		// This allow for example to instantiate the family multiple times
		//
		[System.Xml.Serialization.XmlIgnore()]
		public object Family { get; set; }

		[XmlIgnore()]
		public string OriginalFileName => CopiedCadDocument?.EmbeddedFileContainer?.FileName;

		[XmlIgnore()]
		public string GeometryHash => CopiedCadDocument?.EmbeddedFileContainer?.GeometryHash;

		// A file is the LDX project's own file when one of its instances is the document instance.
		[XmlIgnore()]
		public bool IsLdxProject => Instances.Items.Exists(instance => instance.IsLdxProject);

		public void ClearParameters()
		{
			this.TypeParameters?.Clear();
		}

		public bool? RemoveParameter(CADInsertedFileParameter child)
		{
			return this.TypeParameters?.Remove(child);
		}

		public CADInsertedFileParameter AddNewParameter()
		{
			var newParameter = new CADInsertedFileParameter();
			newParameter.pCADInsertedFile = this;
			newParameter.Parent = this;

			if (this.TypeParameters != null)
			{
				this.TypeParameters.Add(newParameter);
			}

			return newParameter;
		}

		public CADInsertedFileParameter AddNewCopyParameterFrom(CADInsertedFileParameter sourceCADInsertedFileInstanceParameter)
		{
			if (sourceCADInsertedFileInstanceParameter == null) return null;

			var newParameter = this.FindCADInsertedFileParameterByObjectGUID(sourceCADInsertedFileInstanceParameter.ObjectGUID);

			if (newParameter == null)
			{
				// Not found by Guid, so an XML clone is added. A parameter with the same Guid is
				// reused instead of being duplicated.
				newParameter = HelperXml<CADInsertedFileParameter>.Clone(sourceCADInsertedFileInstanceParameter);

				if (newParameter != null && this.TypeParameters != null)
				{
					this.TypeParameters.Add(newParameter);
				}
			}

			if (newParameter != null)
			{
				// Back-links are set on both paths, because a clone carries no back-links through
				// XML.
				newParameter.pCADInsertedFile = this;
				newParameter.Parent = this;
			}

			return newParameter;
		}

		public void UpdateFromRevitParametersCore(Element revitElement)
		{
			if (revitElement == null) return;

			var existingTypeParameters = this.TypeParameters;

			foreach (Parameter revitParameter in revitElement.Parameters)
			{
				try
				{
					int dummy;

					// Only parameters whose id maps to a BuiltInParameter name are kept. For an id
					// with no enum member, ToString returns digits, TryParse succeeds, and that
					// parameter is skipped. An exception here does not skip the parameter.
					if (!int.TryParse(((BuiltInParameter)revitParameter.Id.Value).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out dummy))
					{
						continue;
					}
				}
				catch (Exception)
				{

				}

				var parameterName = revitParameter.Definition.Name;

				// Names are compared in upper case, so these exclusions ignore case. The lookup
				// below matches names with exact case.
				switch(parameterName.ToUpperInvariant())
				{
					// Skip unwanted parameters					
					//
					case "EDIT THIS FAMILY":
					case "FIND2RFASERVICE":
					case "GEOREGIONCODE":
						break;


					default:
						try
						{
							// try to get rid of accessing elements in exchange
							// object-model from different threads

							CADInsertedFileParameter foundParam = null;

							// A linear search by name that takes the first match; duplicate names
							// only ever update the first entry.
							foreach (var p in existingTypeParameters)
							{
								if (p.ParameterName == revitParameter.Definition.Name)
								{
									foundParam = p;
									break;
								}
							}

							if (foundParam == null)
							{
								// I: create new parameter type
								foundParam = this.AddNewParameter();
								foundParam.ParameterName = revitParameter.Definition.Name;
								// New entries created from the element are marked as type
								// parameters.
								foundParam.ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.TypeParameter;
							}

							// A bit-flag test: the parameter counts as a type parameter whenever
							// the TypeParameter bit is set among other flags.
							var isTypeParameter = (foundParam.ParameterMode & CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.TypeParameter) == CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.TypeParameter;

							foundParam.SetParameterValueFromRevit(revitParameter, isTypeParameter);
						}
						catch (Exception)
						{
						}
						break;
				}
			}
		}

		public CADInsertedFileParameter FindCADInsertedFileParameterByObjectGUID(Guid objectGUID)
		{
			foreach (var typeParameter in this.TypeParameters)
			{
				if (typeParameter.ObjectGUID == objectGUID) return typeParameter;
			}

			return null;
		}

		#region "GetLoopObjects"

		// Return a list with all children or other associated nodes with have to be checked.
		//
		// If any child has children/loopobjects then we review the whole tree.
		// This implementation with GetLoopObjects() is sufficient for recursive tree-objects,
		// because we don't have directed graphs with multiple paths pointing to same node.
		//
		// Note that this implementation may not work for directed graphs with multiple 
		// paths pointing to the same node. But in this case we also have to distinguish 'isolated' 
		// and 'attached' parameters, because otherwise we get problems results if we 
		// have combinations. 
		// Here an example if we have a directed graph with multiple paths:
		// 1. attic-parameter has conditional parameter A 
		// 2. type-parameter also has conditional-parameter A.
		// 3. if attic-parameter becomes larger and a new component is added to the new
		//    region, then the result would depend on the search-order and the result of
		//    the conditional-parameter. Maybe this is the desired behaviour, maybe not.
		//
		internal override List<MibeRio.LDBIM.Import.XML.BaseNode> GetLoopObjects()
		{
			var allObjects = new List<BaseNode>();

			// Instances and CopiedCadDocument are added through their getters, which create them
			// on demand, so the list never holds a null for them.
			allObjects.AddRange(TypeParameters);
			allObjects.Add(Instances);
			allObjects.Add(CopiedCadDocument);

			return allObjects;
		}


		#endregion
	}



	[Serializable]
	[XmlType("xtceaEaxCADInsertedFileInstance")]
	[XmlInclude(typeof(CADInsertedFileInstanceDocument))]
	public class CADInsertedFileInstance : BaseNode
	{
		private string m_RevitFamilyInstanceID;
		private Guid m_eaxCompRef;
		private HideCS m_RootWorld4Revit;
		private List<CADInsertedFileParameter> m_InstanceParameters;
		private BaseCompNode m_eaxCompNode;
		private bool m_eaxCompNodeFound = false;

		public CADInsertedFileInstance() : base()
		{
			// "-1" marks that no Revit family instance has been linked yet.
			m_RevitFamilyInstanceID = "-1";
		}

		[XmlElement(ElementName = "RevitFamilyInstanceID")]
		public string RevitFamilyInstanceID
		{
			get
			{
				return m_RevitFamilyInstanceID;
			}
			set
			{
				m_RevitFamilyInstanceID = value;
			}
		}

		public int IX { get; set; }

		public bool InsertEvenForFullEaxDocument { get; set; }

		public virtual String ReferredRevitBaseLevelId { get; set; }

		public virtual String ReferredRevitTopLevelId { get; set; }

		public virtual double ReferredRevitBaseLevelIdOffset { get; set; }

		public virtual double ReferredRevitTopLevelIdOffset { get; set; }

		public Guid EaxCompRef
		{
			get => m_eaxCompRef;
			set
			{
				m_eaxCompRef = value;
				// Changing the reference clears the cached lookup, so EaxCompNode resolves again
				// on next read.
				this.m_eaxCompNodeFound = false;
			}
		}

		[XmlIgnore()]
		public HideCS RootWorld4Revit
		{
			get
			{
				return m_RootWorld4Revit;
			}
			set
			{
				m_RootWorld4Revit = value;
			}
		}

		[XmlAttribute("type")]
		public virtual string InstanceType { get; set; }

		[XmlIgnore()]
		public CADFileInstanceStates Status { get; set; }

		[XmlArray("InstanceParameters")]
		[XmlArrayItem("xtceaEaxCADInsertedFileParameter")]
		public List<CADInsertedFileParameter> InstanceParameters
		{
			get
			{
				if (m_InstanceParameters == null)
				{
					m_InstanceParameters = new List<CADInsertedFileParameter>();
				}
				return m_InstanceParameters;
			}
			set
			{
				m_InstanceParameters = value;
				if (m_InstanceParameters != null)
				{
					foreach (var param in m_InstanceParameters)
					{
						param.pCADInsertedFileInstance = this;
					}
				}
			}
		}

		[XmlIgnore()]
		public CADInsertedFile pCADInsertedFile { get; set; }

		[XmlIgnore()]
		public CADInsertedFileInstances pCADInsertedFileInstances { get; set; }

		[System.Xml.Serialization.XmlIgnore()]
		public BimInformation pBimInformation
		{
			get
			{
				// The direct file link is preferred; the instances container is used only as a
				// fallback.
				if (this.pCADInsertedFile != null)
					return this.pCADInsertedFile.pBimInformation;
				else if (this.pCADInsertedFileInstances != null)
					return this.pCADInsertedFileInstances.pBimInformation;
				else
					return null;
			}
		}

		[XmlIgnore()]
		public BaseCompNode EaxCompNode
		{
			get
			{
				if (m_eaxCompNodeFound) return m_eaxCompNode;

				// Build search-path
				//
				if (this.pBimInformation?.BaseDocumentsSettings == null) return null;

				var compRef = pBimInformation?.BaseDocumentsSettings?.FindObjectInAllSubnodes(this.EaxCompRef);

				m_eaxCompNode = compRef as BaseCompNode;
				// A failed lookup is cached too: null is remembered until EaxCompRef changes, even
				// if the node is added later.
				m_eaxCompNodeFound = true;

				return m_eaxCompNode;
			}
		}


		[XmlIgnore()]
		public virtual bool IsLdxProject { 
			get {
				bool isLdxProject = false;
				if(InstanceType != null)
                {
					// Compared in lower case against the XML type name, so stored case does not
					// matter.
					isLdxProject = this.InstanceType?.ToLowerInvariant() ==  "xtceaeaxcadinsertedfileinstancedocument";
                }
				return isLdxProject;
			} 
			set { 
				if(value)
                {
					InstanceType = "xtceaEaxCADInsertedFileInstanceDocument";
				}
				else
                {
					// Clearing sets an empty string, not null; the getter treats both as false.
					InstanceType = "";
                }
			} 
		}

		[XmlIgnore()]
		public BimExchangeParameter Parameter { get; set; }

		[XmlIgnore()]
		public string CADInsertedFileID => (pCADInsertedFile ?? pCADInsertedFileInstances?.pCADInsertedFile)?.ObjectGUID.ToString();

		// The files of an LDX project are the inserted files of its BIM information.
		[XmlIgnore()]
		public CADInsertedFiles LdxProjectFiles => pBimInformation?.CADInsertedFiles;

		private PIMObjects m_PIMObjects;

		[XmlIgnore()]
		public PIMObjects PIMObjects => m_PIMObjects ??= new PIMObjects();

		public string GetTreeName()
		{
			string treeName = String.Empty;

			if (EaxCompNode is LDBimComp)
			{
				treeName = ((LDBimComp)EaxCompNode).LDTreeName;
			}

			return treeName;
		}

		public HideCS GetCompRefRootWorldSerializer()
		{
			return this.EaxCompNode?.RootWorld;
		}

		public HideCS GetCompRefLocalSerializer()
		{
			return this.EaxCompNode?.RootLocal;
		}

		public string GetCompRefRootClass()
		{
			var grammalRootLdComp = EaxCompNode as LDBimComp;

			if (grammalRootLdComp != null)
			{
				return grammalRootLdComp.RootClass;
			}
			else
			{
				return null;
			}
		}

		public void ClearParameters()
		{
			this.InstanceParameters?.Clear();
		}

		public bool? RemoveParameter(CADInsertedFileParameter child)
		{
			return this.InstanceParameters?.Remove(child);
		}

		public CADInsertedFileParameter AddNewParameter()
		{
			var newParameter = new CADInsertedFileParameter();
			newParameter.pCADInsertedFileInstance = this;
			newParameter.Parent = this;

			if (this.InstanceParameters != null)
			{
				this.InstanceParameters.Add(newParameter);
			}

			return newParameter;
		}

		public CADInsertedFileParameter AddNewCopyParameterFrom(CADInsertedFileParameter sourceCADInsertedFileInstanceParameter)
		{
			if (sourceCADInsertedFileInstanceParameter == null) return null;

			var newParameter = this.FindCADInsertedFileParameterByObjectGUID(sourceCADInsertedFileInstanceParameter.ObjectGUID);

			if (newParameter == null)
			{
				newParameter = HelperXml<CADInsertedFileParameter>.Clone(sourceCADInsertedFileInstanceParameter);

				if (newParameter != null && this.InstanceParameters != null)
				{
					this.InstanceParameters.Add(newParameter);
				}
			}

			if (newParameter != null)
			{
				newParameter.pCADInsertedFileInstance = this;
				newParameter.Parent = this;
			}

			return newParameter;
		}

		/// <summary>
		///  Set the new reference for the EAX composite components
		///  root for an document reference.
		///  This functions is overriden for an document reference only.
		///  For a gramma-based composite-component reference than
		///  this funciton has no effect.
		/// </summary>
		/// <param name="x0_mm"></param>
		/// <param name="y0_mm"></param>
		/// <param name="z0_mm"></param>
		/// <param name="dz0_mm"></param>
		/// <param name="rotation_rad"> Rotation angle in radians</param>
		public virtual void SetReferredEaxCompRoot(double x0_mm, double y0_mm, double z0_mm, double dz0_mm, double rotation_rad)
		{
			// In the base class this guard applies only when InstanceType names the document type.
			if (!IsLdxProject) return;

			var eaxDocument = pBimInformation?.EaxDocument;
			if (eaxDocument == null) return;

			// Radians are converted to degrees before the sanity check. For example, π/2 becomes
			// 90.
			var rotation_deg = this.pBimInformation.SanityCheckAngle(rotation_rad * 180.0 / Math.PI, true);

			// The tolerance scales with coordinate size and has a floor of 1000 mm. For example,
			// with all values 0 the total is 1000, so relEps is 1e-10 mm.
			var totalSize = Math.Abs(eaxDocument.X0) + Math.Abs(eaxDocument.Y0) + Math.Abs(eaxDocument.Z0) + Math.Abs(eaxDocument.DZ0) +
				Math.Abs(x0_mm) + Math.Abs(y0_mm) + Math.Abs(z0_mm) + Math.Abs(dz0_mm) + 1000.0;

			// Prevent cyclic updates which can happen in rare cases
			// by rounding differences (expressed as a factor for the total size of the coordinates)
			//
			var relEps = totalSize * 1e-13;

			if (Math.Abs(eaxDocument.X0 - x0_mm) < relEps &&
				Math.Abs(eaxDocument.Y0 - y0_mm) < relEps &&
				Math.Abs(eaxDocument.Z0 - z0_mm) < relEps &&
				Math.Abs(eaxDocument.Angle - rotation_deg) < 1e-10 &&
				Math.Abs(eaxDocument.DZ0 - dz0_mm) < relEps)
			{
				// Values ares the same: nothing to do
				//
				return;
			}


			eaxDocument.X0 = x0_mm;
			eaxDocument.Y0 = y0_mm;
			eaxDocument.Z0 = z0_mm;
			eaxDocument.DZ0 = dz0_mm;
			eaxDocument.Angle = rotation_deg;

			// TransformLocation runs only after a real change, which keeps repeated calls from
			// retriggering the update.
			this.pBimInformation.TransformLocation();
		}

		public void UpdateFromRevitParametersCore(FamilyInstance familyInstance)
		{
			// Mirrors the type-parameter import, but new entries here are DefaultParameter and are
			// stored on the instance.
			var existingInstanceParameters = this.InstanceParameters;

			foreach (Parameter revitParameter in familyInstance.Parameters)
			{
				try
				{
					int dummy;

					if (!int.TryParse(((BuiltInParameter)revitParameter.Id.Value).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out dummy))
					{
						continue;
					}
				}
				catch (Exception)
				{

				}

				var parameterName = revitParameter.Definition.Name;

				switch (parameterName.ToUpperInvariant())
				{
					// Skip unwanted parameters					
					//
					case "EDIT THIS FAMILY":
					case "FIND2RFASERVICE":
					case "GEOREGIONCODE":
						break;


					default:
						try
						{
							CADInsertedFileParameter foundParam = null;

							foreach (var p in existingInstanceParameters)
							{
								if (p.ParameterName == revitParameter.Definition.Name)
								{
									foundParam = p;
									break;
								}
							}

							if (foundParam == null)
							{
								// I: create new parameter type
								foundParam = this.AddNewParameter();
								foundParam.ParameterName = revitParameter.Definition.Name;
								foundParam.ParameterMode = CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.DefaultParameter;
							}

							var isTypeParameter = (foundParam.ParameterMode & CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.TypeParameter) == CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.TypeParameter;

							foundParam.SetParameterValueFromRevit(revitParameter, isTypeParameter);
						}
						catch (Exception)
						{
						}
						break;
				}
			}
		}

		public CADInsertedFileParameter FindCADInsertedFileParameterByObjectGUID(Guid objectGUID)
		{
			foreach (var typeParameter in this.InstanceParameters)
			{
				if (typeParameter.ObjectGUID == objectGUID) return typeParameter;
			}

			return null;
		}

		#region "GetLoopObjects"

		// Return a list with all children or other associated nodes with have to be checked.
		//
		// If any child has children/loopobjects then we review the whole tree.
		// This implementation with GetLoopObjects() is sufficient for recursive tree-objects,
		// because we don't have directed graphs with multiple paths pointing to same node.
		//
		// Note that this implementation may not work for directed graphs with multiple 
		// paths pointing to the same node. But in this case we also have to distinguish 'isolated' 
		// and 'attached' parameters, because otherwise we get problems results if we 
		// have combinations. 
		// Here an example if we have a directed graph with multiple paths:
		// 1. attic-parameter has conditional parameter A 
		// 2. type-parameter also has conditional-parameter A.
		// 3. if attic-parameter becomes larger and a new component is added to the new
		//    region, then the result would depend on the search-order and the result of
		//    the conditional-parameter. Maybe this is the desired behaviour, maybe not.
		//
		internal override List<BaseNode> GetLoopObjects()
		{
			var allObjects = new List<BaseNode>();

			// Only instance parameters are children here. The referenced component node is reached
			// by Guid, not as a child.
			allObjects.AddRange(InstanceParameters);

			return allObjects;
		}


		#endregion

		// Get relative (local) XYZ value for the exchange refence point.
		// The units are eao-style: feet (but transformed from millimeter to feet)
		//
		// These values are the local-values REF.X0 etc. (and not the world-values).
		//
		// Note that in Revit a FamilyInstance.SetVariableParameter expects the
		// value for positional/location parameter XYZ values is expressed in units 
		// consistent with the Revit internal unit system, i.e. decimal DecimalFeet.
		//
		public EaoXYZ GetRelativeXYZ()
		{
			// Returns the component's local root R0 converted from millimetres. A missing
			// component node gives the origin.
			var localRootSerializer = this.GetCompRefLocalSerializer();

			if (localRootSerializer != null)
			{
				return new EaoXYZ(MibeRio.LDBIM.Import.Helper.GetLocationFromMillimeter(
									localRootSerializer.R0.X, localRootSerializer.R0.Y, localRootSerializer.R0.Z));
			}

			return new EaoXYZ(MibeRio.LDBIM.Import.Helper.GetLocationFromMillimeter(0.0, 0.0, 0.0));
		}
	}


	[Serializable]
	[XmlType("xtceaEaxCADInsertedFileInstanceDocument")]
	public class CADInsertedFileInstanceDocument : CADInsertedFileInstance
	{
		public CADInsertedFileInstanceDocument() : base()
		{
		}

		[XmlIgnore()]
		public override bool IsLdxProject
		{
			get
			{
				// Always true for this type, whatever InstanceType holds; the setter only changes
				// the stored type string.
				return true;
			}
			set
			{
				if (value)
				{
					InstanceType = "xtceaEaxCADInsertedFileInstanceDocument";
				}
				else
				{
					InstanceType = "";
				}
			}
		}


		/// <summary>
		///  Set the new reference for the EAX composite components
		///  root for an document reference.
		///  This functions is overriden for an document reference only.
		///  For a gramma-based composite-component reference than
		///  this funciton has no effect.
		/// </summary>
		/// <param name="x0_mm"></param>
		/// <param name="y0_mm"></param>
		/// <param name="z0_mm"></param>
		/// <param name="dz0_mm"></param>
		/// <param name="rotation_rad"> Rotation angle in radians</param>
		public override void SetReferredEaxCompRoot(double x0_mm, double y0_mm, double z0_mm, double dz0_mm, double rotation_rad)
		{
			if (!IsLdxProject) return;

			var eaxDocument = pBimInformation?.EaxDocument;
			if (eaxDocument == null) return;

			var rotation_deg = this.pBimInformation.SanityCheckAngle(rotation_rad * 180.0 / Math.PI, true);

			var totalSize = Math.Abs(eaxDocument.X0) + Math.Abs(eaxDocument.Y0) + Math.Abs(eaxDocument.Z0) + Math.Abs(eaxDocument.DZ0) +
				Math.Abs(x0_mm) + Math.Abs(y0_mm) + Math.Abs(z0_mm) + Math.Abs(dz0_mm) + 1000.0;

			// Prevent cyclic updates which can happen in rare cases
			// by rounding differences (expressed as a factor for the total size of the coordinates)
			//
			var relEps = totalSize * 1e-13;

			if (Math.Abs(eaxDocument.X0 - x0_mm) < relEps &&
				Math.Abs(eaxDocument.Y0 - y0_mm) < relEps &&
				Math.Abs(eaxDocument.Z0 - z0_mm) < relEps &&
				Math.Abs(eaxDocument.Angle - rotation_deg) < 1e-10 &&
				Math.Abs(eaxDocument.DZ0 - dz0_mm) < relEps)
			{
				// Values ares the same: nothing to do
				//
				return;
			}

			eaxDocument.X0 = x0_mm;
			eaxDocument.Y0 = y0_mm;
			eaxDocument.Z0 = z0_mm;
			eaxDocument.DZ0 = dz0_mm;
			eaxDocument.Angle = rotation_deg;

			this.pBimInformation.TransformLocation();
		}
	}


}
