/*
 * Writes a list of imported parameter values onto a Revit element, either through a family-editing
 * document or directly on a family instance, and reports the values that could not be set. Each
 * public Apply method keeps only the requests whose value differs from the stored one and tries
 * them all in one transaction. If that transaction is rejected, it sorts them into ChangeGroups by
 * likely outcome and retries with ever smaller groups made by Split. Inside a transaction each
 * request goes to a Save method, which tries fixed IFC built-in parameters and then element,
 * family, project-information and shared-parameter-file lookups, creating definitions, bindings or
 * family parameters where needed. An instance holds the cached shared-parameter file, the failure
 * mode given to every ErrorSwallower, and the Error flag that the Apply methods reset and set.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.IFC;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.Common.XML;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;

namespace MibeRio.LDBIM.Import {
	/// <summary>
	/// One instance is tied to the project document given at construction. RevitDocument serves
	/// project-information lookups and shared-parameter bindings, while the element and the family
	/// document are passed per call.
	/// </summary>
	class ParameterSetterShared {
		/// <summary>
		/// Passed unchanged to each ErrorSwallower installed as a failures preprocessor on the
		/// transactions opened here.
		/// </summary>
		private readonly ErrorSwallower.Mode m_FailureMode;
		/// <summary>
		/// Cache filled by GetSharedParamsFile; once a file has opened, later calls return it
		/// without reopening.
		/// </summary>
		private DefinitionFile m_SharedParametersFile;
		public ParameterSetterShared(Document document, ErrorSwallower.Mode failureMode) {
			RevitDocument = document;
			m_FailureMode = failureMode;
		}

		private ErrorSwallower.Mode FailureMode {
			get { return m_FailureMode; }
		}

		public Document RevitDocument { get; }
		
		/// <summary>
		/// Null when the class was built without a document, which makes both shared-parameter
		/// lookups return null at once.
		/// </summary>
		private Autodesk.Revit.ApplicationServices.Application RevitApplication {
			get { return RevitDocument?.Application; }
		}
		/// <summary>
		/// Reset to false at the start of every Apply call. Set to true only when some request
		/// ended as a permanent failure or was still rejected after being split down to a single
		/// request.
		/// </summary>
		public bool Error { get; set; }

		#region Get CADInsertedFileParameter

		/// <summary>
		/// Reads the current value of the requested parameter for comparison. The Project
		/// Information parameter found by GetSharedProjectParameter acts as a template: its GUID,
		/// name and definition are used to find the matching family parameter for type parameters,
		/// or the element parameter for instance parameters. When the family side has no match, the
		/// Project Information value itself is returned. When no template exists the result is
		/// null, which FilterChanges and ClassifyChanges treat as "no known old value".
		/// </summary>
		private XML.CADInsertedFileParameter Get(AsyncContext asyncContext, Document editFamilyDocument,
			Element element, ChangeRequest property) {
			XML.CADInsertedFileParameter parameter = null;
			// Passing false means a definition missing from the shared-parameters file is not
			// created; an existing definition is still bound to Project Information by
			// GetSharedProjectParameter.
			Parameter sp = GetSharedProjectParameter(asyncContext, property, false);
			if (sp == null)
				return null;
			if (property.IsTypeParameter) {
				parameter = GeParameterFromFamily(asyncContext, editFamilyDocument, element, sp, property.IsTypeParameter);
			}
			else {
				parameter = GeParameterFroFamilyInstance(asyncContext, element, sp, property.IsTypeParameter);
			}
			// Fallback: report the value that Project Information holds under the requested name.
			if (parameter == null) {
				parameter = new XML.CADInsertedFileParameter();
				parameter.ParameterName = property.ParameterName;
				parameter.SetParameterValueFromRevit(sp, property.IsTypeParameter);
			}
			return parameter;
		}

		/// <summary>
		/// Same as the family overload, but the value is always read from the element whether or
		/// not the request is a type parameter; IsTypeParameter is only forwarded to
		/// SetParameterValueFromRevit.
		/// </summary>
		private XML.CADInsertedFileParameter Get(AsyncContext asyncContext, Element element, ChangeRequest property) {
			Parameter sp = GetSharedProjectParameter(asyncContext, property, false);
			XML.CADInsertedFileParameter parameter = null;
			if (sp == null)
				return null;
			parameter = GeParameterFroFamilyInstance(asyncContext, element, sp, property.IsTypeParameter);
			if (parameter == null) {
				parameter = new XML.CADInsertedFileParameter();
				parameter.ParameterName = property.ParameterName;
				parameter.SetParameterValueFromRevit(sp, property.IsTypeParameter);
			}
			return parameter;
		}

		/// <summary>
		/// Looks up the family parameter in the family manager by GUID first (when the shared
		/// parameter has one), then by a non-blank name, then by definition, and wraps the first
		/// hit together with its value for element. Returns null when the edit document is null,
		/// has no family manager or has no match. It also returns null when any lookup throws,
		/// after logging the exception message as critical.
		/// </summary>
		private static XML.CADInsertedFileParameter GeParameterFromFamily(AsyncContext asyncContext, 
			Document editFamilyDocument, Element element, Parameter sharedParameter, bool isTypeParameter) {
			FamilyParameter f = null;
			XML.CADInsertedFileParameter parameter = null;
			try {
				FamilyManager fm = editFamilyDocument?.FamilyManager;
				if (fm == null)
					return null;
				String name = sharedParameter.Definition.Name;
				if (sharedParameter.GUID != Guid.Empty) {
					f = fm.get_Parameter(sharedParameter.GUID);
				}
				if (f == null && !string.IsNullOrWhiteSpace(name)) {
					f = fm.get_Parameter(name);
				}
				if (f == null) {
					f = fm.get_Parameter(sharedParameter.Definition);
				}
				if (f != null) {
					parameter = new XML.CADInsertedFileParameter();
					parameter.ParameterName = sharedParameter.Definition.Name;
					parameter.SetParameterValueFromRevit(element, f, fm, isTypeParameter);
				}
			}
			catch (Exception ex) {
				asyncContext.LogCritical(ex.Message);
				return null;
			}
			return parameter;
		}

		/// <summary>
		/// Unlike the family lookup, the element is searched by name first, then by GUID, then by
		/// definition. A null element gives null without throwing; any exception is logged and also
		/// yields null.
		/// </summary>
		private static XML.CADInsertedFileParameter GeParameterFroFamilyInstance(AsyncContext asyncContext, 
			Element element, Parameter sharedParameter, bool isTypeParameter) {
			Parameter parameter = null;
			XML.CADInsertedFileParameter returnValue = null;
			try {
				parameter = element?.LookupParameter(sharedParameter.Definition.Name);
				if (parameter == null) {
					if (sharedParameter.GUID != Guid.Empty) {
						parameter = element?.get_Parameter(sharedParameter.GUID);
					}
					if (parameter == null) {
						parameter = element?.get_Parameter(sharedParameter.Definition);
					}
				}
				if (parameter != null) {
					returnValue = new XML.CADInsertedFileParameter();
					returnValue.ParameterName = sharedParameter.Definition.Name;
					returnValue.SetParameterValueFromRevit(parameter, isTypeParameter);
				}
			}
			catch (Exception ex) {
				asyncContext.LogCritical(ex.Message);
				return null;
			}
			return returnValue;
		}

		#endregion

		#region Apply new CADInsertedFileParameter

		/// <summary>
		/// Sets the given values through editFamilyDocument for element. A null list returns with
		/// Error false. The all-in-one transaction is tried first only when there are at least two
		/// changes. With zero changes ClassifyChanges returns no groups and the method ends without
		/// error; with one change, that single group is applied by the retry loop.
		/// </summary>
		public async Task ApplyAsyncToFamily(AsyncContext asyncContext, Document editFamilyDocument, 
			Element element, List<XML.CADInsertedFileParameter> instanceParameters, string defaultFamilyTypeName) {
			Error = false;
			if (instanceParameters == null)
				return;
			// Resumes on the BimRevitContext before FilterChanges, because reading old values can
			// start a transaction through GetSharedProjectParameter.
			await BimRevitContext.SwitchToAsync();
			List<ChangeRequest> changes = FilterChanges(asyncContext, editFamilyDocument, element, instanceParameters);
			List<ChangeRequest> permanentFailures = new List<ChangeRequest>();
			// Local-manager mode turns on both critical logging of exceptions during saves and the
			// message box in ReportSetFailuresAsync.
			bool extendedLog = Configuration.OperationMode.Localman == Configuration.TheConfiguration.Mode;
			if (changes.Count > 1) {
				// Optimistically, assume we can change everything at once
				ChangeResult optimisticResult =
					await ApplyToFamilyInTransactionAsync(asyncContext, editFamilyDocument, element,
					                                      changes, permanentFailures,
					                                      extendedLog, defaultFamilyTypeName);
				// On success, permanent failures were already removed from the change list and are
				// reported; Error is set when any exist.
				if (optimisticResult == ChangeResult.Accepted) {
					// ReportSetFailuresAsync returns at once for an empty list, so nothing is
					// logged when every change was set.
					Error = permanentFailures.Count > 0;
					ReportSetFailuresAsync(asyncContext, permanentFailures, extendedLog);
					return;
				}
			}
			// If the optimistic approach failed, go the long route
			// Problem is, even if readonly and unset (such as "Stone") was excluded, Revit sometimes fails
			// to apply a series of changes.
			List<ChangeGroup> pendingChanges = ClassifyChanges(asyncContext, editFamilyDocument, element, changes);
			List<ChangeGroup> rejectedChangesButSkipNextTime = new List<ChangeGroup>();
			// Each round applies every pending group in its own transaction. A rejected group with
			// several requests is split and queued for the next round, and a rejected single
			// request is set aside. Rounds continue while anything was queued, so a failing group
			// keeps shrinking until its requests are tried one by one.
			while (pendingChanges.Count > 0) {
				List<ChangeGroup> rejectedChanges = new List<ChangeGroup>();
				foreach (ChangeGroup individualChanges in pendingChanges) {
					ChangeResult individualResult = await ApplyToFamilyInTransactionAsync(asyncContext,
					                                                                      editFamilyDocument, element,
					                                                                      individualChanges.Changes,
					                                                                      permanentFailures,
					                                                                      extendedLog, defaultFamilyTypeName);
					switch (individualResult) {
						case ChangeResult.Accepted:
							// A success may unblock requests that failed before, so every
							// set-aside single request is queued for the next round. Example: with
							// pending {A},{B}, A is rejected and set aside, then B is accepted, so
							// A is retried next round. Had A come after B, A would stay set aside
							// and end up reported.
							rejectedChanges.AddRange(rejectedChangesButSkipNextTime);
							rejectedChangesButSkipNextTime.Clear();
							break;
						case ChangeResult.Rejected:
							// A rejected single request can only be retried unchanged, so it waits
							// for a later success in the same round before being queued again.
							if (individualChanges.Count == 1) {
								// We've split the Changes so often that each group only contains a single change request
								// Let's keep that one aside until next time
								rejectedChangesButSkipNextTime.Add(individualChanges);
							}
							else {
								// We still have more than a single request in there, so split in two and retry later.
								rejectedChanges.AddRange(Split(individualChanges));
							}
							break;
					}
				}

				// The loop ends in the first round that queues nothing; any requests still set
				// aside at that point are reported as failures.
				if (rejectedChanges.Count > 0) {
					pendingChanges = rejectedChanges;
				}
				else {
					if (rejectedChanges.Count + rejectedChangesButSkipNextTime.Count > 0 || permanentFailures.Count > 0) {
						Error = true;
						// Permanent failures are appended as one more group, so that a single
						// report lists them alongside the set-aside requests. An empty permanent
						// list adds no lines to the report.
						rejectedChangesButSkipNextTime.Add(new ChangeGroup(ChangeSuccessOutlook.AlmostCertainlyFail,
						                                                   permanentFailures));
						ReportSetFailuresAsync(asyncContext, rejectedChangesButSkipNextTime, extendedLog);
					}

					// Nothing more was rejected. We're done here.
					return;
				}
			}
		}

		/// <summary>
		/// Instance-side counterpart of ApplyAsyncToFamily, with the same optimistic attempt,
		/// classification and retry rounds. Every transaction runs on element.Document, and
		/// requests flagged as type parameters are skipped inside
		/// ApplyToFamilyInstanceInTransactionAsync without being counted as failures.
		/// </summary>
		public async Task ApplyAsyncToFamilyInstance(AsyncContext asyncContext, Element element,
			List<XML.CADInsertedFileParameter> instanceParameter) {
			Error = false;
			if (instanceParameter == null)
				return;
			await BimRevitContext.SwitchToAsync();
			// Old values are read from the element itself; requests equal to them, or read-only on
			// either side, are dropped here.
			List<ChangeRequest> changes = FilterChanges(asyncContext, element, instanceParameter);
			List<ChangeRequest> permanentFailures = new List<ChangeRequest>();
			bool extendedLog = Configuration.OperationMode.Localman == Configuration.TheConfiguration.Mode;
			if (changes.Count > 1) {
				// Optimistically, assume we can change everything at once
				ChangeResult optimisticResult = await ApplyToFamilyInstanceInTransactionAsync(asyncContext, element, changes, permanentFailures,
																					 extendedLog);
				// On success, permanent failures were already removed from the change list and are
				// reported; Error is set when any exist.
				if (optimisticResult == ChangeResult.Accepted) {
					Error = permanentFailures.Count > 0;
					ReportSetFailuresAsync(asyncContext, permanentFailures, extendedLog);
					return;
				}
			}
			// If the optimistic approach failed, go the long route
			// Problem is, even if readonly and unset (such as "Stone") was excluded, Revit sometimes fails
			// to apply a series of changes.
			List<ChangeGroup> pendingChanges = ClassifyChanges(asyncContext, element, changes);
			List<ChangeGroup> rejectedChangesButSkipNextTime = new List<ChangeGroup>();
			while (pendingChanges.Count > 0) {
				List<ChangeGroup> rejectedChanges = new List<ChangeGroup>();
				foreach (ChangeGroup individualChanges in pendingChanges) {
					ChangeResult individualResult = await ApplyToFamilyInstanceInTransactionAsync(asyncContext, element,
																								individualChanges.Changes,
																								permanentFailures, extendedLog);
					switch (individualResult) {
						case ChangeResult.Accepted:
							rejectedChanges.AddRange(rejectedChangesButSkipNextTime);
							rejectedChangesButSkipNextTime.Clear();
							break;
						case ChangeResult.Rejected:
							if (individualChanges.Count == 1) {
								// We've split the Changes so often that each group only contains a single change request
								// Let's keep that one aside until next time
								rejectedChangesButSkipNextTime.Add(individualChanges);
							}
							else {
								// We still have more than a single request in there, so split in two and retry later.
								rejectedChanges.AddRange(Split(individualChanges));
							}
							break;
					}
				}

				if (rejectedChanges.Count > 0) {
					pendingChanges = rejectedChanges;
				}
				else {
					if (rejectedChanges.Count + rejectedChangesButSkipNextTime.Count > 0 || permanentFailures.Count > 0) {
						Error = true;
						rejectedChangesButSkipNextTime.Add(new ChangeGroup(ChangeSuccessOutlook.AlmostCertainlyFail,
						                                                   permanentFailures));
						ReportSetFailuresAsync(asyncContext, rejectedChangesButSkipNextTime, extendedLog);
					}

					// Nothing more was rejected. We're done here.
					return;
				}
			}
		}

		#endregion

		#region Save single CADInsertedFileParameter ( Element )

		/// <summary>
		/// Writes one request while the family document is being edited. IFC built-in parameters on
		/// the element are tried first. Without a family manager, the element's own parameter is
		/// set via DocumentParameters.SaveProperty; otherwise a family parameter is found or added
		/// and its value is set. Returns PermanentFailure when no target exists, or when the
		/// parameter is read-only, formula-driven or refuses the value. Returns TemporaryFailure on
		/// any exception, which makes the caller reject the whole group.
		/// </summary>
		private XML.CADInsertedFileParameter.SetResult SavePropertyToFamily(AsyncContext asyncContext, Document editFamilyDocument, Element element,
			ChangeRequest property, string defaultFamilyTypeName, bool showExtendedLog) {
			try {
				FamilyParameter familyParameter = null;
				FamilyParameter newFamilyParameter = null;
				ExternalDefinition ifcMustTryDefinition = null;
				Parameter projectParameter = null;
				Parameter documentParameter = null;
				// A request whose GUID matches one of the fixed IFC built-in parameters, and whose
				// value the element accepts, is finished here and skips every other lookup.
				bool ok = SetRevitIFCBuiltInParameter(element, property);
				if (ok)
					return XML.CADInsertedFileParameter.SetResult.Success;
				FamilyManager familyManager = editFamilyDocument?.FamilyManager;
				// A null edit document, or one without a family manager, routes the request to the
				// element itself, found by name or through DocumentParameters.GetParameter.
				if (familyManager == null) {
					documentParameter = element.LookupParameter(property.ParameterName);
					if (documentParameter == null) {
						documentParameter = DocumentParameters.GetParameter(element, property);
					}
				}
				if (documentParameter == null) {
					// Reaching this point with no family manager means the element had no matching
					// parameter either, so the request is reported as permanent.
					if (familyManager == null)
						return XML.CADInsertedFileParameter.SetResult.PermanentFailure;
					String name = property.ParameterName;
					// Family parameter lookup order: the request GUID, then the request name, then
					// the definition of a matching project parameter, then the shared-parameter
					// file definition, which GetSharedProjectParameterExternalDefinition may
					// create and bind.
					if (property.ParameterGuid != Guid.Empty) {
						familyParameter = familyManager.get_Parameter(property.ParameterGuid);
					}
					if (familyParameter == null && !string.IsNullOrWhiteSpace(name)) {
						familyParameter = familyManager.get_Parameter(name);
					}
					if (familyParameter == null) {
						projectParameter = DocumentParameters.GetProjectParameter(RevitDocument, property);
						if (projectParameter != null) {
							familyParameter = familyManager.get_Parameter(projectParameter.Definition);
						}
						if (familyParameter == null) {
							ifcMustTryDefinition = GetSharedProjectParameterExternalDefinition(asyncContext, property);
							if (ifcMustTryDefinition != null) {
								familyParameter = familyManager.get_Parameter(ifcMustTryDefinition);
							}
						}
					}
					if (familyParameter != null) {
						newFamilyParameter = familyParameter;
					}
				}
				// When familyManager is non-null, documentParameter is always null, so the family
				// path below runs; the final SaveProperty call is reached only on the element
				// route.
				if (documentParameter == null) {
					if (newFamilyParameter == null) {
						if (ifcMustTryDefinition != null) {
							ForgeTypeId parameterGroup = ifcMustTryDefinition.GetGroupTypeId();
							// A definition with no group is placed under the Text group. The last
							// AddParameter argument is isInstance, hence the negation of
							// IsTypeParameter.
							if (parameterGroup == null) {
								parameterGroup = GroupTypeId.Text;
							}
							newFamilyParameter = familyManager.AddParameter(ifcMustTryDefinition, parameterGroup,
							                                                !property.IsTypeParameter);
						}
						else if (projectParameter != null) newFamilyParameter = familyManager.AddParameter(
							projectParameter.Definition.Name, projectParameter.Definition.GetGroupTypeId(),
							projectParameter.Definition.GetDataType(),
							!property.IsTypeParameter);
						else {
							// Guess as best as possible:
							ForgeTypeId group = new ForgeTypeId();
							// With neither a shared nor a project definition to copy, the group is
							// guessed from the spec: Text for text, Geometry for length, and an
							// empty ForgeTypeId otherwise.
							if (property.ParameterType == SpecTypeId.String.Text)
								group = GroupTypeId.Text;
							else if (property.ParameterType == SpecTypeId.Length)
								group = GroupTypeId.Geometry;
							newFamilyParameter = familyManager.AddParameter(property.ParameterName, group,
							                                                property.ParameterType, !property.IsTypeParameter);
						}
					}
					// Checked after lookup or creation, so a parameter that Revit marks read-only
					// or formula-driven is a permanent failure rather than a retry candidate.
					if (newFamilyParameter.IsReadOnly || newFamilyParameter.IsDeterminedByFormula)
						return XML.CADInsertedFileParameter.SetResult.PermanentFailure;
					var internalDefinition = newFamilyParameter.Definition as InternalDefinition;
					// Built-in parameters keep their own description; only other parameters get
					// the request's description.
					if (internalDefinition == null || internalDefinition.BuiltInParameter == BuiltInParameter.INVALID)
						familyManager.SetDescription(newFamilyParameter, property.ParameterDescription);
					// With a current type, the value goes to that type only. Without one, a family
					// with no types first gets a type named defaultFamilyTypeName. A family with
					// types gets the value on each type in turn; it succeeds when at least one
					// type accepts it, and the last iterated type is left current.
					if (familyManager.CurrentType != null) {
						ok = DocumentParameters.SetParameterValue(asyncContext, familyManager, newFamilyParameter, property, showExtendedLog);
					}
					else {
						if (familyManager.Types.Size == 0) {
							familyManager.NewType(defaultFamilyTypeName);
							ok = DocumentParameters.SetParameterValue(asyncContext, familyManager, newFamilyParameter, property, showExtendedLog);
						}
						else {
							bool anyOk = false;
							foreach (FamilyType t in familyManager.Types) {
								familyManager.CurrentType = t;
								if (DocumentParameters.SetParameterValue(asyncContext, familyManager, newFamilyParameter, property, showExtendedLog))
									anyOk = true;
							}
							ok = anyOk;
						}
						// In the no-current-type branch only, the then-current type is renamed to
						// defaultFamilyTypeName. A failing rename is logged as an error and does
						// not change the result.
						if (familyManager.CurrentType.Name != defaultFamilyTypeName) {
							try {
								familyManager.RenameCurrentType(defaultFamilyTypeName);
							}
							catch (Exception ex) {
								asyncContext.LogError(ex.Message);
							}
						}
					}
					if (ok)
						return XML.CADInsertedFileParameter.SetResult.Success;
					return XML.CADInsertedFileParameter.SetResult.PermanentFailure;
				}
				return DocumentParameters.SaveProperty(asyncContext, element, property, documentParameter);
			}
			catch (Exception ex) {
				// Any exception becomes TemporaryFailure, so the transaction method rejects the
				// whole group and the retry loop splits it. The message is logged only with
				// extended logging.
				if (showExtendedLog)
					asyncContext.LogCritical(ex.Message);
				return XML.CADInsertedFileParameter.SetResult.TemporaryFailure;
			}
		}

		/// <summary>
		/// Writes one request onto a family instance. After the IFC built-in check, the parameter
		/// is looked up on the element by name and via DocumentParameters.GetParameter. Failing
		/// that, a Project Information parameter (found by GUID, name or a scan) supplies the
		/// definition used to read the element's parameter. As a last resort a definition from the
		/// shared-parameter file is used, which may be created and bound. Exceptions are logged and
		/// turned into TemporaryFailure.
		/// </summary>
		private XML.CADInsertedFileParameter.SetResult 
			SavePropertyToFamilyInstance(AsyncContext asyncContext, Element element, ChangeRequest property) {
			try {
				bool ok = SetRevitIFCBuiltInParameter(element, property);
				if (ok)
					return XML.CADInsertedFileParameter.SetResult.Success;
				ExternalDefinition isMustTryDefinition = null;
				Parameter projectParameter= null;
				Parameter parameter = element?.LookupParameter(property.ParameterName);
				if (parameter == null) {
					parameter = DocumentParameters.GetParameter(element, property);
					if (parameter == null) {
						if (property.ParameterGuid != Guid.Empty) {
							// Project Information is searched only to borrow a Definition; the
							// value is always written to the element.
							projectParameter = RevitDocument?.ProjectInformation?.get_Parameter(property.ParameterGuid);
						}
						if (projectParameter == null) {
							projectParameter = RevitDocument?.ProjectInformation?.LookupParameter(property.ParameterName);
							// The scan picks up parameters that LookupParameter missed, matching
							// either an exact name or, for shared parameters, a non-empty GUID
							// equal to the request's.
							if (projectParameter == null && RevitDocument?.ProjectInformation?.Parameters != null) {
								foreach (Parameter p in RevitDocument.ProjectInformation.Parameters) {
									if (p.Definition.Name == property.ParameterName) {
										projectParameter = p;
										break;
									}
									if (p.IsShared && p.GUID == property.ParameterGuid && property.ParameterGuid != Guid.Empty) {
										projectParameter = p;
										break;
									}
								}
							}
						}
						if (projectParameter != null) {
							parameter = element?.get_Parameter(projectParameter.Definition);
						}
						else {
							isMustTryDefinition = GetSharedProjectParameterExternalDefinition(asyncContext, property);
							if (isMustTryDefinition != null) {
								parameter = element?.get_Parameter(isMustTryDefinition);
							}
						}
					}
				}
				// The parameter may still be null here; DocumentParameters.SaveProperty decides
				// the result in that case.
				return DocumentParameters.SaveProperty(asyncContext, element, property, parameter);
			}
			catch (Exception ex) {
				asyncContext.LogCritical(ex.Message);
				return XML.CADInsertedFileParameter.SetResult.TemporaryFailure;
			}
		}

		#endregion

		#region Shared Parameters

		/// <summary>
		/// Returns the Project Information parameter for the request, searching by non-empty GUID,
		/// then by name, then by scanning for an exact name or shared GUID. If none exists, the
		/// definition is taken from the shared-parameters file; it is created there, in a group
		/// named after StandardName, only when createParameter is true. The definition is then
		/// bound to the Project Information category in its own transaction and the parameter
		/// fetched. Returns null for a family document, when the file or definition is missing, and
		/// on any exception.
		/// </summary>
		private Parameter GetSharedProjectParameter(AsyncContext asyncContext, ChangeRequest property, bool createParameter) {
			if (RevitApplication == null)
				return null;

			if (RevitDocument == null || RevitDocument.IsFamilyDocument) {
				return null;
			}
			Parameter projectInfoSharedParameter = null;
			if (property.ParameterGuid != Guid.Empty) {
				 projectInfoSharedParameter = RevitDocument.ProjectInformation?.get_Parameter(property.ParameterGuid);
			}
			if (projectInfoSharedParameter != null)
				return projectInfoSharedParameter;
			projectInfoSharedParameter = RevitDocument.ProjectInformation?.LookupParameter(property.ParameterName);
			if (projectInfoSharedParameter != null)
				return projectInfoSharedParameter;
			// The first parameter that passes either test is returned, so iteration order decides
			// between a name match and a GUID match.
			foreach (Parameter p in RevitDocument.ProjectInformation.Parameters) {
				if (p.Definition.Name == property.ParameterName)
					return p;
				if (p.IsShared && p.GUID == property.ParameterGuid && property.ParameterGuid != Guid.Empty)
					return p;
			}

			try {
				DefinitionFile dfile = GetSharedParamsFile(asyncContext, RevitApplication);
				if (dfile == null) {
					return null;
				}
				Definition sharedParameterDefinition = null;
				// The file is searched by GUID before name, so a definition whose name differs
				// from the request can be returned; that case is only logged as a warning.
				sharedParameterDefinition = GetSharedParamsDefinition(dfile, property.ParameterGuid, property.ParameterName);
				if (sharedParameterDefinition == null) {
					if (!createParameter)
						return null;
					DefinitionGroup dfgroup = GetOrCreateSharedParamsGroup(dfile, property.StandardName);
					if (dfgroup == null) {
						return null;
					}
					sharedParameterDefinition = GetOrCreateSharedParamsDefinition(dfgroup, property, true);
				}
				else {
					// The comparison ignores case, so "Width" and "width" give no warning.
					if (property.ParameterName.ToLowerInvariant() != sharedParameterDefinition.Name.ToLowerInvariant()) {
						asyncContext.LogWarning(TR.Format(
							"Shared Parameter Name '{0}' is not equal search Shared Parameter Name '{1}'",
							sharedParameterDefinition.Name, property.ParameterName));
					}
				}
				if (sharedParameterDefinition == null) {
					return null;
				}
				try {
					// The binding change gets its own transaction on the project document.
					// Failures are cleared after rollback and passed to an ErrorSwallower built
					// from FailureMode.
					Transaction trans = new Transaction(RevitDocument);
					FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
					if (failOpt != null) {
						failOpt.SetClearAfterRollback(true);
						failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
						trans.SetFailureHandlingOptions(failOpt);
					}
					try {
						// The binding is inserted only if the transaction actually started;
						// otherwise nothing is bound and the lookup below may return null.
						if (trans.Start("GARDARA_AddSharedParameter") == TransactionStatus.Started) {
							CategorySet categorySet1 = RevitApplication.Create.NewCategorySet();
							categorySet1.Insert(
								RevitDocument.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation));
							InstanceBinding instanceBinding1 =
								RevitApplication.Create.NewInstanceBinding(categorySet1);
							RevitDocument.ParameterBindings.Insert(sharedParameterDefinition, instanceBinding1);
							trans.Commit();
						}
					}
					catch (Exception exception) {
						// The inner catch rolls back and rethrows, so the outer catch logs the
						// message again and returns null.
						asyncContext.LogCritical(exception.Message);
						trans.RollBack();
						throw;
					}
				}
				catch (Exception exception) {
					asyncContext.LogCritical(exception.Message);
					return null;
				}

				// Reads the parameter through the definition that was just bound.
				return RevitDocument.ProjectInformation.get_Parameter(sharedParameterDefinition);
			}
			catch (Exception ex) {
				asyncContext.LogCritical(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Finds or creates the shared-parameter file definition for the request and binds it as an
		/// instance parameter of the Project Information category. It is returned as an
		/// ExternalDefinition for use in family or element lookups. Unlike
		/// GetSharedProjectParameter, a missing definition is always created, and the binding is
		/// inserted without opening a transaction of its own. Both callers reach it from inside the
		/// ApplyTo…InTransactionAsync methods. Returns null for a family document, when no file,
		/// group or definition is available, and on any exception.
		/// </summary>
		private ExternalDefinition GetSharedProjectParameterExternalDefinition(AsyncContext asyncContext, 
				ChangeRequest property) {
			if (RevitApplication == null)
				return null;

			if (RevitDocument == null || RevitDocument.IsFamilyDocument) {
				return null;
			}

			try {
				DefinitionFile dFile = GetSharedParamsFile(asyncContext, RevitApplication);
				if (dFile == null) {
					return null;
				}
				ExternalDefinition externalDefinition = null;
				Definition sharedParameterDefinition = null;
				sharedParameterDefinition = GetSharedParamsDefinition(dFile, property.ParameterGuid, property.ParameterName);
				if (sharedParameterDefinition == null) {
					DefinitionGroup dfGroup = GetOrCreateSharedParamsGroup(dFile, property.StandardName);
					if (dfGroup == null) {
						return null;
					}
					sharedParameterDefinition = GetOrCreateSharedParamsDefinition(dfGroup, property, true);
				}
				else {
					if (property.ParameterName.ToLowerInvariant() != sharedParameterDefinition.Name.ToLowerInvariant()) {
						asyncContext.LogWarning(TR.Format(
							"Shared Parameter Name '{0}' is not equal search Shared Parameter Name '{1}'",
							sharedParameterDefinition.Name, property.ParameterName));
					}
				}
				if (sharedParameterDefinition == null) {
					return null;
				}
				// Always true here, since family documents returned early above.
				if (!RevitDocument.IsFamilyDocument) {
					try {
						CategorySet categorySet1 = RevitApplication.Create.NewCategorySet();
						categorySet1.Insert(RevitDocument.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation));
						InstanceBinding instanceBinding1 = RevitApplication.Create.NewInstanceBinding(categorySet1);
						RevitDocument.ParameterBindings.Insert(sharedParameterDefinition, instanceBinding1);
					}
					catch (Exception ex) {
						asyncContext.LogCritical(ex.Message);
						return null;
					}
				}
				// The cast gives null for a definition of any other kind, which callers treat as
				// not found.
				externalDefinition = sharedParameterDefinition as ExternalDefinition;

				return externalDefinition;
			}
			catch (Exception ex) {
				asyncContext.LogCritical(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns the application's shared-parameters file, caching it in m_SharedParametersFile.
		/// When the application has no file name, or the named file is missing, a fixed file name
		/// in a directory supplied by Helper is used instead. That file is created empty if absent
		/// and set as the application-wide shared-parameters file name, not a per-document one.
		/// Returns null when the name cannot be read or the file cannot be opened.
		/// </summary>
		private DefinitionFile GetSharedParamsFile(AsyncContext asyncContext, Autodesk.Revit.ApplicationServices.Application app) {
			string sFile;
			try {
				// The name is read before the cache check, so a failure reading it returns null
				// even when a file is already cached.
				sFile = app.SharedParametersFilename;
			}
			catch {
				return null;
			}
			if (m_SharedParametersFile != null)
				return m_SharedParametersFile;
			if (string.IsNullOrWhiteSpace(sFile) || !File.Exists(sFile)) {
				string dir = Helper.GetUserDocumetsMibeRioDirectory();
				try {
					if (!string.IsNullOrWhiteSpace(dir) || Directory.Exists(dir)) {
						sFile = Path.Combine(dir, "MibeRio_SharedParameters.txt");
						if (!File.Exists(sFile)) {
							using(FileStream fs = File.Create(sFile)) {
								fs.Close();
							}
						}
					}
				}
				catch(Exception ex) {
					asyncContext.LogCritical(ex.Message);
				}
				// The application setting is overwritten whenever the original name was blank or
				// missing, even if creating the file failed; the open below then decides the
				// result.
				app.SharedParametersFilename = sFile;
			}
			try {
				// A failed open leaves the cache null, so the next call tries again.
				m_SharedParametersFile = app.OpenSharedParameterFile();
			}
			catch {
				m_SharedParametersFile = null;
			}

			return m_SharedParametersFile;
		}

		/// <summary>
		/// Finds a group by name or creates it. A blank name or a failing create gives null, which
		/// makes both callers return null instead of creating a definition.
		/// </summary>
		private static DefinitionGroup GetOrCreateSharedParamsGroup(DefinitionFile sharedParametersFile, string groupName) {
			if (string.IsNullOrWhiteSpace(groupName))
				return null;
			DefinitionGroup defGroup = sharedParametersFile.Groups.get_Item(groupName);
			if (defGroup == null) {
				try {
					defGroup = sharedParametersFile.Groups.Create(groupName);
				}
				catch (Exception) {
					defGroup = null;
				}
			}
			return defGroup;
		}

		/// <summary>
		/// Returns the definition with the request's name in this group, or creates one with the
		/// request's type, description, visibility and, when non-empty, its GUID. An existing
		/// definition with that name is returned as is, whatever its type or GUID. A failing create
		/// gives null.
		/// </summary>
		private static Definition GetOrCreateSharedParamsDefinition(DefinitionGroup defGroup, ChangeRequest property, bool visible) {
			string name = property.ParameterName;
			ForgeTypeId dataType = property.ParameterType;
			// Integer requests are stored with the Number spec in the file.
			if (dataType == SpecTypeId.Int.Integer) {
				dataType = SpecTypeId.Number;
			}
			String description = property.ParameterDescription;
			Definition definition = defGroup.Definitions.get_Item(name);
			if (definition == null) {
				try {
					var er = new ExternalDefinitionCreationOptions(name, dataType);
					er.Visible = visible;
					er.Description = description;
					if (property.ParameterGuid != Guid.Empty) {
						er.GUID = property.ParameterGuid;
					}
					definition = defGroup.Definitions.Create(er);
				}
				catch (Exception) {
					definition = null;
				}
			}

			return definition;
		}

		/// <summary>
		/// Searches every group of the file, first for an ExternalDefinition with the given
		/// non-empty GUID, then for one with exactly the given name (case-sensitive). The first
		/// match in group and definition order is returned. Null when both searches fail, or when
		/// the GUID is empty and the name is blank.
		/// </summary>
		private static Definition GetSharedParamsDefinition(DefinitionFile sharedParametersFile, Guid guid, String name) {
			if (guid != Guid.Empty) {
				foreach (DefinitionGroup group in sharedParametersFile.Groups) {
					foreach (Definition d in group.Definitions) {
						if (!(d is ExternalDefinition definition))
							continue;
						if (definition.GUID == guid) {
							return d;
						}
					}
				}
			}
			if (!String.IsNullOrWhiteSpace(name)) {
				foreach (DefinitionGroup dg in sharedParametersFile.Groups) {
					foreach (Definition d in dg.Definitions) {
						if (!(d is ExternalDefinition definition))
							continue;
						if (definition.Name == name) {
							return d;
						}
					}
				}
			}
			return null;
		}

		#endregion

		#region Transaction

		/// <summary>
		/// Applies a batch of requests in one transaction on the family document. When the element
		/// is not the family being edited, a second transaction on element.Document is nested
		/// inside it. A TemporaryFailure or any exception stops the batch with Rejected.
		/// PermanentFailure requests are collected and, in the outer finally, moved from changes to
		/// permanentFailures on every path, so later retries do not attempt them again. A null or
		/// empty batch, or a null edit document, returns Accepted without opening a transaction.
		/// </summary>
		private async Task<ChangeResult> ApplyToFamilyInTransactionAsync(AsyncContext asyncContext, Document editFamilyDocument, 
			Element element, 
			List<ChangeRequest> changes, List<ChangeRequest> permanentFailures, 
			bool showExtendedLog, string defaultFamilyTypeName) {
			await BimRevitContext.SwitchToAsync();
		    List<ChangeRequest> newPermanentFailures= new List<ChangeRequest>();
			var ret = ChangeResult.Accepted;
			bool shouldStartTransaction = changes != null && changes.Count > 0 && editFamilyDocument != null;
			if (!shouldStartTransaction)
				return ChangeResult.Accepted;
			try {
				// Writes such as SetRevitIFCBuiltInParameter go to element, which lives in
				// element.Document rather than in the family being edited, so that document needs
				// its own transaction.
				bool startTwoTransactions = editFamilyDocument.OwnerFamily.Id != element.Id;
				using (RevitTransactionWrapper trans = await BimRevitContext.GetTransactionAsync(asyncContext, editFamilyDocument, "familyParameterTransaction")) {
					try {
						trans.Start();
						// The preprocessor is installed after Start, on both transactions, with
						// the same FailureMode.
						FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
						failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
						trans.SetFailureHandlingOptions(failOpt);
						if (startTwoTransactions) {
							using (RevitTransactionWrapper trans2 = await BimRevitContext.GetTransactionAsync(asyncContext, element.Document,
								"elementParameterTransaction")) {
								try {
									trans2.Start();
									FailureHandlingOptions failOpt2 = trans2.GetFailureHandlingOptions();
									failOpt2.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
									trans2.SetFailureHandlingOptions(failOpt2);
									foreach (ChangeRequest requestedChange in changes) {
										try {
											XML.CADInsertedFileParameter.SetResult result = SavePropertyToFamily(asyncContext, editFamilyDocument,
																						element,
																						requestedChange, defaultFamilyTypeName,
																						showExtendedLog);
											// Success continues with the next request,
											// TemporaryFailure rejects the batch at once, and
											// PermanentFailure is recorded while the batch goes
											// on.
											switch (result) {
												case XML.CADInsertedFileParameter.SetResult.Success:
													break;
												case XML.CADInsertedFileParameter.SetResult.TemporaryFailure:
													// Likely overcrowded list means that an explicitly unset value was disturbed
													return ChangeResult.Rejected;
												case XML.CADInsertedFileParameter.SetResult.PermanentFailure:
													// Likely readonly (such as "Stone")
													newPermanentFailures.Add(requestedChange);
													break;
												default:
													break;
											}
										}
										catch  {
											return ChangeResult.Rejected;
										}
									}
									
								}
								catch  {
									return ChangeResult.Rejected;
								}
								finally {
									// Commit runs in finally, on the accepted and the rejected
									// path alike.
									trans2.Commit();
								}
							}
						} else {
							foreach (ChangeRequest requestedChange in changes) {
								try {
									XML.CADInsertedFileParameter.SetResult result = SavePropertyToFamily(asyncContext, editFamilyDocument,
																						element,
																						requestedChange, defaultFamilyTypeName,
																						showExtendedLog);
									switch (result) {
										case XML.CADInsertedFileParameter.SetResult.Success:
											break;
										case XML.CADInsertedFileParameter.SetResult.TemporaryFailure:
											// Likely overcrowded list means that an explicitly unset value was disturbed
											return ChangeResult.Rejected;
										case XML.CADInsertedFileParameter.SetResult.PermanentFailure:
											// Likely readonly (such as "Stone")
											newPermanentFailures.Add(requestedChange);
											break;
										default:
											break;
									}
								}
								catch  {
									return ChangeResult.Rejected;
								}
							}
						}
					}
					catch  {
						return ChangeResult.Rejected;
					}
					finally {
						trans.Commit();
					}
				}
			}
			catch (RevitTransactionWrapper.TransactionException) {
				// Reached for a TransactionException raised outside the inner catch blocks, such
				// as while obtaining the family transaction or during its commit.
				ret = ChangeResult.Rejected;
			}
			finally {
				// Runs even after an early return, so permanent failures found before a rejection
				// are still recorded and removed from the caller's list, including the list held
				// inside a ChangeGroup.
				foreach (ChangeRequest failure in newPermanentFailures) {
					permanentFailures.Add(failure);
					changes.Remove(failure);
				}
			}
			return ret;
		}

		/// <summary>
		/// Element-only version that uses one transaction on element.Document. Type-parameter
		/// requests are skipped, and the result and failure bookkeeping follow the family version.
		/// </summary>
		private async Task<ChangeResult> ApplyToFamilyInstanceInTransactionAsync(AsyncContext asyncContext, Element element, 
					List<ChangeRequest> changes, List<ChangeRequest> permanentFailures, bool showExtendedLog) {
			await BimRevitContext.SwitchToAsync();
			List<ChangeRequest> newPermanentFailures= new List<ChangeRequest>();
			var ret = ChangeResult.Accepted;
			bool shouldStartTransaction = changes != null && changes.Count > 0 && element != null;
			if (!shouldStartTransaction)
				return ChangeResult.Accepted;
			try {
				using (RevitTransactionWrapper trans2 = await BimRevitContext.GetTransactionAsync(asyncContext, element.Document,
					"elementParameterTransaction")) {
					try {
						trans2.Start();
						FailureHandlingOptions failOpt2 = trans2.GetFailureHandlingOptions();
						failOpt2.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
						trans2.SetFailureHandlingOptions(failOpt2);
						foreach (ChangeRequest requestedChange in changes) {
							try {
								// Type-parameter requests are skipped here without being recorded
								// as failures.
								if (requestedChange.IsTypeParameter) {
									continue;
								}
								XML.CADInsertedFileParameter.SetResult result =
									SavePropertyToFamilyInstance(asyncContext, element, requestedChange);
								switch (result) {
									case XML.CADInsertedFileParameter.SetResult.Success:
										break;
									case XML.CADInsertedFileParameter.SetResult.TemporaryFailure:
										// Likely overcrowded list means that an explicitly unset value was disturbed
										return ChangeResult.Rejected;
									case XML.CADInsertedFileParameter.SetResult.PermanentFailure:
										// Likely readonly (such as "Stone")
										newPermanentFailures.Add(requestedChange);
										break;
									default:
										break;
								}
							}
							catch {
								return ChangeResult.Rejected;
							}
						}

					}
					catch {
						return ChangeResult.Rejected;
					}
					finally {
						trans2.Commit();
					}
				}
			}
			catch (RevitTransactionWrapper.TransactionException) {
				ret = ChangeResult.Rejected;
			}
			finally {
				foreach (ChangeRequest failure in newPermanentFailures) {
					permanentFailures.Add(failure);
					changes.Remove(failure);
				}
			}
			return ret;
		}

		#endregion

		#region Change Requests
		/// <summary>
		/// Gets ChangeRequests corresponding to the given CADInsertedFileParameter array,
		/// ignoring any Changes with no actual modifications
		/// </summary>
		/// <param name="asyncContextForLogging"></param>
		/// <param name="editFamilyDocument"></param>
		/// <param name="element"></param>
		/// <param name="instanceParameters"></param>
		/// <returns></returns>
		private List<ChangeRequest> FilterChanges(AsyncContext asyncContextForLogging, Document editFamilyDocument,
			Element element, List<XML.CADInsertedFileParameter> instanceParameters) {
			// An exception while building the list is logged and ends the loop; requests collected
			// up to that point are still returned.
			var ret = new List<ChangeRequest>();
			try {
				foreach (XML.CADInsertedFileParameter cadInsertedFileParameter in instanceParameters) {
					// Temporary request with no old value, used only to look up the current value.
					ChangeRequest cr = new ChangeRequest(cadInsertedFileParameter, null);
					XML.CADInsertedFileParameter old = Get(asyncContextForLogging, editFamilyDocument, element, cr);
					// Without a readable old value the request is kept without comparison, and its
					// report shows an empty old value.
					if (old == null) {
						ret.Add(new ChangeRequest(cadInsertedFileParameter, null));
					}
					else {
						// A read-only flag on either side drops the request instead of attempting
						// a write.
						if (old.IsReadOnlyParameter || cadInsertedFileParameter.IsReadOnlyParameter) {
							continue;
						}
						// Values equal per CompareValue need no write.
						if (XML.CADInsertedFileParameter.CompareValue(cadInsertedFileParameter, old)) {
							continue;
						}
						ret.Add(new ChangeRequest(cadInsertedFileParameter, old));
					}

				}
			}
			catch (Exception ex) {
				asyncContextForLogging.LogCritical(ex.Message);
			}
			return ret;
		}

		/// <summary>
		/// Gets ChangeRequests corresponding to the given CADInsertedFileParameter array,
		/// ignoring any Changes with no actual modifications
		/// </summary>
		/// <param name="asyncContextForLogging"></param>
		/// <param name="element"></param>
		/// <param name="instanceParameters"></param>
		/// <returns></returns>
		private List<ChangeRequest> FilterChanges(AsyncContext asyncContextForLogging,
			Element element, List<XML.CADInsertedFileParameter> instanceParameters) {
			// Same filtering as the family overload, with old values read from the element alone.
			var ret = new List<ChangeRequest>();
			try {
				foreach (XML.CADInsertedFileParameter cadInsertedFileParameter in instanceParameters) {
					ChangeRequest cr = new ChangeRequest(cadInsertedFileParameter, null);
					XML.CADInsertedFileParameter old = Get(asyncContextForLogging, element, cr);
					if (old == null) {
						ret.Add(new ChangeRequest(cadInsertedFileParameter, null));
					}
					else {
						if (old.IsReadOnlyParameter || cadInsertedFileParameter.IsReadOnlyParameter) {
							continue;
						}
						if (XML.CADInsertedFileParameter.CompareValue(cadInsertedFileParameter, old)) {
							continue;
						}
						ret.Add(new ChangeRequest(cadInsertedFileParameter, old));
					}

				}
			}
			catch (Exception ex) {
				asyncContextForLogging.LogCritical(ex.Message);
			}
			return ret;
		}


		/// <summary>
		/// Groups the Change Requests approximately by likelyhood to succeed.
		/// </summary>
		/// <param name="asyncContext"></param>
		/// <param name="editFamilyDocument"></param>
		/// <param name="element"></param>
		/// <param name="changes"></param>
		/// <returns></returns>
		private List<ChangeGroup> ClassifyChanges(AsyncContext asyncContext, Document editFamilyDocument, Element element, List<ChangeRequest> changes) {
			// Sorts each request into four lists by comparing the stored value with the new one.
			// The non-empty lists become groups in the order LikelyToSucceed, PossiblyOk,
			// ProbablyFail, AlmostCertainlyFail, and the retry loop applies them in that order.
			var forcedChanges = new List<ChangeRequest>();
			var possiblyOk = new List<ChangeRequest>();
			var probablyFail = new List<ChangeRequest>();
			var gegenTheory = new List<ChangeRequest>();
			foreach (ChangeRequest changeRequest in changes) {
			    try { 
				    XML.CADInsertedFileParameter old = Get(asyncContext, editFamilyDocument, element, changeRequest);
				    // Requests without a readable old value, and those that are neither double nor
				    // integer, go to the forced list. For doubles: a non-zero old value whose
				    // product with the new value is zero or negative means a change to zero
				    // (ProbablyFail) or a sign flip (AlmostCertainlyFail); anything else is
				    // PossiblyOk. Examples: 5 to 0 is ProbablyFail, 5 to -3 is
				    // AlmostCertainlyFail, and 5 to 7 or 0 to -3 is PossiblyOk.
				    if (old == null) {
					    forcedChanges.Add(changeRequest);
				    }
				    else if (old.ParameterType == XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.GenericDouble ||
				             old.ParameterType == XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.mmLength) {
					    // Numeric change
					    if (old.ParameterValueDouble != 0 && old.ParameterValueDouble * changeRequest.ParameterValueDouble <= 0) {
						    // int to 0 and double to 0
						    if (changeRequest.ParameterValueDouble == 0)
							    probablyFail.Add(changeRequest);
						    else
							    gegenTheory.Add(changeRequest);
					    }
					    else {
						    possiblyOk.Add(changeRequest);
					    }
				    }
				    else if (old.ParameterType == XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Integer) {
					    // Same rule for integers: 4 to 0 is ProbablyFail, 4 to -2 is
					    // AlmostCertainlyFail, and 4 to 9 or 0 to 9 is PossiblyOk.
					    if (old.ParameterValueInteger != 0
					        && !(old.ParameterValueInteger * changeRequest.ParameterValueInteger > 0)) {
						    // int to 0 and double to 0
						    if (changeRequest.ParameterValueInteger == 0)
							    probablyFail.Add(changeRequest);
						    else
							    gegenTheory.Add(changeRequest);
					    }
					    else {
						    possiblyOk.Add(changeRequest);
					    }
				    }
				    else {
					    // Couldn't determine data type / no numeric change. Finer granularity doesn't help:
					    forcedChanges.Add(changeRequest);
				    }
			    }
			    catch (Exception ex) {
			        // A request whose classification throws is logged and placed in no group, so
			        // the retry rounds never apply it.
			        asyncContext?.LogCritical(ex.Message);
				}
			}

			var ret = new List<ChangeGroup>();
			if (forcedChanges.Count > 0)
				ret.Add(new ChangeGroup(ChangeSuccessOutlook.LikelyToSucceed, forcedChanges));
			if (possiblyOk.Count > 0)
				ret.Add(new ChangeGroup(ChangeSuccessOutlook.PossiblyOk, possiblyOk));
			if (probablyFail.Count > 0)
				ret.Add(new ChangeGroup(ChangeSuccessOutlook.ProbablyFail, probablyFail));
			if (gegenTheory.Count > 0)
				ret.Add(new ChangeGroup(ChangeSuccessOutlook.AlmostCertainlyFail, gegenTheory));
			// With only one non-empty category there is nothing to separate by outlook, so that
			// group is split by size instead; Split leaves a one-request group whole.
			if (ret.Count == 1) {
				// We're here because something kind of failed. Split even if forced changes is all we could divide.
				return Split(ret[0]);
			}
			return ret;
		}

		/// <summary>
		/// Groups the Change Requests approximately by likelyhood to succeed.
		/// </summary>
		/// <param name="asyncContext"></param>
		/// <param name="element"></param>
		/// <param name="changes"></param>
		/// <returns></returns>
		private List<ChangeGroup> ClassifyChanges(AsyncContext asyncContext, Element element, List<ChangeRequest> changes) {
			// Same classification as the family overload, with old values read from the element
			// alone.
			var forcedChanges = new List<ChangeRequest>();
			var possiblyOk = new List<ChangeRequest>();
			var probablyFail = new List<ChangeRequest>();
			var gegenTheory = new List<ChangeRequest>();
			foreach (ChangeRequest changeRequest in changes) {
			    try { 
				    XML.CADInsertedFileParameter old = Get(asyncContext, element, changeRequest);
				    if (old == null) {
					    forcedChanges.Add(changeRequest);
				    }
				    else if (old.ParameterType == XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.GenericDouble ||
				             old.ParameterType == XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.mmLength) {
					    // Numeric change
					    if (old.ParameterValueDouble != 0 && old.ParameterValueDouble * changeRequest.ParameterValueDouble <= 0) {
						    // int to 0 and double to 0
						    if (changeRequest.ParameterValueDouble == 0)
							    probablyFail.Add(changeRequest);
						    else
							    gegenTheory.Add(changeRequest);
					    }
					    else {
						    possiblyOk.Add(changeRequest);
					    }
				    }
				    else if (old.ParameterType == XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Integer) {
					    if (old.ParameterValueInteger != 0
					        && !(old.ParameterValueInteger * changeRequest.ParameterValueInteger > 0)) {
						    // int to 0 and double to 0
						    if (changeRequest.ParameterValueInteger == 0)
							    probablyFail.Add(changeRequest);
						    else
							    gegenTheory.Add(changeRequest);
					    }
					    else {
						    possiblyOk.Add(changeRequest);
					    }
				    }
				    else {
					    // Couldn't determine data type / no numeric change. Finer granularity doesn't help:
					    forcedChanges.Add(changeRequest);
				    }
			    }
			    catch (Exception ex) {
			        asyncContext?.LogCritical(ex.Message);
				}
			}

			var ret = new List<ChangeGroup>();
			if (forcedChanges.Count > 0)
				ret.Add(new ChangeGroup(ChangeSuccessOutlook.LikelyToSucceed, forcedChanges));
			if (possiblyOk.Count > 0)
				ret.Add(new ChangeGroup(ChangeSuccessOutlook.PossiblyOk, possiblyOk));
			if (probablyFail.Count > 0)
				ret.Add(new ChangeGroup(ChangeSuccessOutlook.ProbablyFail, probablyFail));
			if (gegenTheory.Count > 0)
				ret.Add(new ChangeGroup(ChangeSuccessOutlook.AlmostCertainlyFail, gegenTheory));
			if (ret.Count == 1) {
				// We're here because something kind of failed. Split even if forced changes is all we could divide.
				return Split(ret[0]);
			}
			return ret;
		}
		#endregion

		#region Split Changes

		/// <summary>
		/// Splits the group into smaller groups of equal size, the number of groups depending on its outlook
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		internal static List<ChangeGroup> Split(ChangeGroup group) {
			// A single request cannot be split further and is returned as the only group; an empty
			// group yields an empty list below.
			if (group.Count == 1) {
				var solo = new List<ChangeGroup>();
				solo.Add(group);
				return solo;
			}

			// A larger step cuts a group into more, smaller pieces at once. AlmostCertainlyFail
			// and any unlisted outlook use a step so large that groups of up to 65534 requests are
			// cut into single requests.
			int divisionsPerStep = 1;
			switch (group.Outlook) {
				case ChangeSuccessOutlook.LikelyToSucceed:
					divisionsPerStep = 3;
					break;
				case ChangeSuccessOutlook.ProbablyFail:
					divisionsPerStep = 5;
					break;
				case ChangeSuccessOutlook.PossiblyOk:
					divisionsPerStep = 3;
					break;
				case ChangeSuccessOutlook.AlmostCertainlyFail:
				default:
					divisionsPerStep = 32767;
					break;
			}

			// Chunk size grows by the step while step × 2 × size is still below the count. With
			// step 3, 10 requests give size 3 (6 < 10, then 18 ≥ 10), so chunks of 3, 3, 3 and 1,
			// while 5 requests give size 1. With step 5, 10 requests give size 1 and 11 give size
			// 5 (chunks 5, 5, 1).
			int divideQuotientBy = 1;
			// This is FLAWED. If the failures are not *equally* distributed over all 4 quadrants,
			// the problematic group will timeout the tries way before this operation is through.
			while (divideQuotientBy*divisionsPerStep*2 < group.Changes.Count)
				divideQuotientBy *= divisionsPerStep;

			// Chunks keep the input order and the group's outlook; only the last chunk can be
			// shorter.
			var ret = new List<ChangeGroup>();
			var thisOne = new ChangeGroup(group.Outlook, new List<ChangeRequest>());
			foreach (var change in group.Changes) {
				thisOne.Changes.Add(change);
				if (thisOne.Changes.Count < divideQuotientBy)
					continue;
				ret.Add(thisOne);
				thisOne = new ChangeGroup(group.Outlook, new List<ChangeRequest>());
			}

			// Leftover requests form the final, shorter chunk; for an empty input nothing is
			// added.
			if (thisOne.Changes.Count > 0) {
				ret.Add(thisOne);
			}

			return ret;
		}

		#endregion

		#region Handling Failures

		/// <summary>
		/// Builds one text under a translated title, listing every request of every group as
		/// "StandardName.ParameterName old -&gt; new", without the prefix when StandardName is
		/// blank, and always logs it as an error. A message box is shown in addition only when
		/// messageBox is true and the configuration is in local-manager mode. Empty groups add no
		/// lines.
		/// </summary>
		internal static void ReportSetFailuresAsync(AsyncContext asyncContext,
			List<ChangeGroup> rejectedChangesButSkipNextTime, bool messageBox) {
			string title = TR.Get("Parameter set errors");
			StringBuilder sb = new StringBuilder();
			sb.Append(title+":\n");
			foreach (ChangeGroup changeGroup in rejectedChangesButSkipNextTime) {
				foreach (ChangeRequest cr in changeGroup.Changes) {
					// Example: StandardName "Pset", name "Width", old 100 and new 120 give
					// "Pset.Width 100 -> 120"; with no old parameter, the old value is empty.
					if (String.IsNullOrWhiteSpace(cr.StandardName))
						sb.Append($"{cr.ParameterName} {cr.OldValueToReport} -> {cr.ValueToReport}\n");
					else
						sb.Append($"{cr.StandardName}.{cr.ParameterName} {cr.OldValueToReport} -> {cr.ValueToReport}\n");
				}
			}

			string msg = sb.ToString();
			asyncContext.LogError(msg);
			if (!messageBox)
				return;
			if (Configuration.TheConfiguration.Mode == Configuration.OperationMode.Localman)
				TaskDialog.Show(title, msg);
		}

		/// <summary>
		/// Wraps a flat list of requests in one group; a null or empty list returns at once, so
		/// nothing is logged.
		/// </summary>
		internal static void ReportSetFailuresAsync(AsyncContext asyncContext,
			List<ChangeRequest> rejectedChanges, bool messageBox) {
			if (rejectedChanges == null || rejectedChanges.Count == 0)
				return;
			List<ChangeGroup> rejectedChangesButSkipNextTime = new List<ChangeGroup>();
			rejectedChangesButSkipNextTime.Add(new ChangeGroup(ChangeSuccessOutlook.AlmostCertainlyFail,
			                                                   rejectedChanges));
			ReportSetFailuresAsync(asyncContext, rejectedChangesButSkipNextTime, messageBox);
		}

		#endregion

		/// <summary>
		/// Writes the request's string value to the matching IFC built-in parameter of the element,
		/// trying Set with the string first and SetValueString as a fallback. Returns false when
		/// the GUID matches none of the fixed built-ins or both writes are refused, so callers
		/// continue with the normal lookups.
		/// </summary>
		internal static bool SetRevitIFCBuiltInParameter(Element element, ChangeRequest property) {
			bool	ok = false;

			Parameter builtInParameter = GetRevitIFCBuiltInParameter(element, property);
			if (builtInParameter != null) {
				// For mmLength requests, ValueAsString already holds the length converted by
				// Helper.MMToRevit.
				ok = builtInParameter.Set(property.ValueAsString);
				if (!ok)
					ok = builtInParameter.SetValueString(property.ValueAsString);
			}

			return ok;
		}

		/// <summary>
		/// Raw BuiltInParameter values, read only through GetRevitIFCBuiltInParameter.
		/// </summary>
		private const BuiltInParameter IfcExportElementAs = (BuiltInParameter)(-1019014);
		private const BuiltInParameter IfcPredefinedType = (BuiltInParameter)(-1019015);
		private const BuiltInParameter IfcExportUserDefinedType = (BuiltInParameter)(-1019016);
		private const BuiltInParameter IfcExportUserDefinedTypeOverride = (BuiltInParameter)(-1019017);
		private const BuiltInParameter IfcExportAs = (BuiltInParameter)(-1019000);

		/// <summary>
		/// Maps the request's GUID, in lowercase text form, to one of five fixed built-in
		/// parameters and reads that parameter from the element. Any other GUID, including an empty
		/// one, gives null; a null element throws only when the GUID matches.
		/// </summary>
		internal static Parameter GetRevitIFCBuiltInParameter(Element element, ChangeRequest property) {
			Parameter builtInParameter = null;
			switch (property.ParameterGuid.ToString().ToLowerInvariant()) {
				case "2b9a360c-2813-46f7-a3da-49344674b388":
					builtInParameter = element.get_Parameter(IfcExportElementAs);
					break;
				case "acd499fc-f3da-4ae8-9fde-f952be1062f7":
					builtInParameter = element.get_Parameter(IfcPredefinedType);
					break;
				case "f5214e55-dcb1-4003-87af-e56d9fafbcde":
					builtInParameter = element.get_Parameter(IfcExportUserDefinedType);
					break;
				case "b952ddfd-2ebf-4ad0-a9eb-6497beeef713":
					builtInParameter = element.get_Parameter(IfcExportUserDefinedTypeOverride);
					break;
				case "c0cf649c-7781-47fc-a2e1-80471c897df3":
					builtInParameter = element.get_Parameter(IfcExportAs);
					break;
			}
			return builtInParameter;
		}

		/// <summary>
		/// Ordered from most to least likely to succeed; ClassifyChanges builds groups in this
		/// order and Split chooses its step from it.
		/// </summary>
		internal enum ChangeSuccessOutlook {
			LikelyToSucceed, PossiblyOk, ProbablyFail, AlmostCertainlyFail
		}

		/// <summary>
		/// A struct, so copies share the same Changes list, and removals made by the transaction
		/// methods are seen through every copy. Count throws for a default value whose list is
		/// null.
		/// </summary>
		internal struct ChangeGroup {
			public ChangeSuccessOutlook Outlook { get; set; }
			public List<ChangeRequest> Changes { get; set; }
			public int Count {
				get {
					return Changes.Count;
				}
			}

			public ChangeGroup(ChangeSuccessOutlook outlook, List<ChangeRequest> changes) {
				Outlook = outlook;
				Changes = changes;
			}
		}

		internal enum ChangeResult {
			Accepted, Rejected
		}

		/// <summary>
		/// Pairs an incoming value with the value read before the change (null when none was
		/// found). Exposes both in Revit terms: write strings, report strings, target spec and type
		/// flag.
		/// </summary>
		internal class ChangeRequest {

			#region Constructors
			public ChangeRequest(XML.CADInsertedFileParameter parameter) : this(parameter, null) {
			}

			public ChangeRequest(XML.CADInsertedFileParameter parameter, XML.CADInsertedFileParameter oldParameter) {
				m_Parameter = parameter;
				m_OldParameter = oldParameter;
			}
			#endregion
			private readonly XML.CADInsertedFileParameter m_Parameter;
			private readonly XML.CADInsertedFileParameter m_OldParameter;

			#region Properties

			public string ParameterName { get { return m_Parameter.ParameterName; } }

			public Guid ParameterGuid {
				get { return m_Parameter.ParameterGuid; }
			}

			public string ParameterValueText { get { return m_Parameter.ParameterValueText; } }

			public bool ParameterValueBoolean { get { return m_Parameter.ParameterValueBoolean; } }

			/// <summary>
			/// An integer parameter reports its integer as a double, so numeric comparisons work
			/// for both kinds.
			/// </summary>
			public double ParameterValueDouble {
				get {
					if (m_Parameter.ParameterType ==
					    XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Integer)
						return Convert.ToDouble(m_Parameter.ParameterValueInteger);
					else
						return m_Parameter.ParameterValueDouble;
				}
			}

			public int ParameterValueInteger { get { return m_Parameter.ParameterValueInteger; } }

			public string ParameterDescription { get { return m_Parameter.ParameterDescription; } }

			public string StandardName { get { return m_Parameter.StandardName; } }

			public double? ValueInRevitUnits { get { return m_Parameter.ValueInRevitUnits; } }

			/// <summary>
			/// String passed to Parameter.Set and SetValueString. Doubles use the invariant
			/// culture, so 2.5 becomes "2.5" under any system locale. Lengths are first converted
			/// with Helper.MMToRevit, YesNo becomes "1" or "0", and other types pass their text
			/// through.
			/// </summary>
			public string ValueAsString {
				get {
					switch (m_Parameter.ParameterType) {
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Text:
							return ParameterValueText;
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.mmLength:
							return Helper.MMToRevit(ParameterValueDouble).ToString(CultureInfo.InvariantCulture);
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.GenericDouble:
							return ParameterValueDouble.ToString(CultureInfo.InvariantCulture);
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.YesNo:
							return ParameterValueBoolean ? "1" : "0";
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Integer:
							return ParameterValueInteger.ToString();
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown:
							return ParameterValueText;
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.ElementID:
							return ParameterValueText;
						default:
							return ParameterValueText;
					}
				}
			}

			/// <summary>
			/// Unlike ValueAsString, lengths are reported as the imported value, without
			/// conversion.
			/// </summary>
			public string ValueToReport {
				get {
					switch (m_Parameter.ParameterType) {
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.mmLength:
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.GenericDouble:
							return ParameterValueDouble.ToString(CultureInfo.InvariantCulture);
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.YesNo:
							return ParameterValueBoolean ? "1" : "0";
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Integer:
							return ParameterValueInteger.ToString();
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Text:
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown:
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.ElementID:
							return ParameterValueText;
						default:
							return ParameterValueText;
					}
				}
			}

			/// <summary>
			/// Empty string when no old value was found; otherwise formatted by the old parameter's
			/// own type, using the same rules as ValueToReport.
			/// </summary>
			public string OldValueToReport {
				get {
					if (m_OldParameter == null)
						return "";
					switch (m_OldParameter.ParameterType) {
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.mmLength:
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.GenericDouble:
							return m_OldParameter.ParameterValueDouble.ToString(CultureInfo.InvariantCulture);
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.YesNo:
							return m_OldParameter.ParameterValueBoolean ? "1" : "0";
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Integer:
							return m_OldParameter.ParameterValueInteger.ToString();
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Text:
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown:
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.ElementID:
						default:
							return m_OldParameter.ParameterValueText;
					}
				}
			}

			/// <summary>
			/// True when the TypeParameter bit is set in the mode flags, whatever other bits are
			/// set.
			/// </summary>
			public bool IsTypeParameter {
				get {
					return (m_Parameter.ParameterMode & XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.TypeParameter) ==
					       XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.TypeParameter;
				}
			}

			/// <summary>
			/// DoNotExport and any unlisted value map to null, which makes ParameterType fall
			/// through to its unit and parameter-type checks.
			/// </summary>
			private static ForgeTypeId FromBIMPropertyRevitParameterType(XML.CADInsertedFileParameter.BIMPropertyRevitParameterType input) {
				switch (input) {
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.DoNotExport:
						return null;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.Text:
						return SpecTypeId.String.Text;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.Integer:
						return SpecTypeId.Int.Integer;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.Number:
						return SpecTypeId.Number;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.Length:
						return SpecTypeId.Length;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.Area:
						return SpecTypeId.Area;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.Volume:
						return SpecTypeId.Volume;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.Angle:
						return SpecTypeId.Angle;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.URL:
						return SpecTypeId.String.Url;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.YesNo:
						return SpecTypeId.Boolean.YesNo;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.MultilineText:
						return SpecTypeId.String.MultilineText;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.Slope:
						return SpecTypeId.Slope;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.Currency:
						return SpecTypeId.Currency;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.MassDensity:
						return SpecTypeId.MassDensity;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.TimeInterval:
						return SpecTypeId.Time;
					case XML.CADInsertedFileParameter.BIMPropertyRevitParameterType.Speed:
						return SpecTypeId.Speed;
					default:
						return null;
				}
			}

			/// <summary>
			/// Spec used when a definition or family parameter has to be created. The
			/// shared-parameter type wins when the SharedParameter flag is set and the type maps to
			/// a spec; next comes a Currency unit type; then the parameter type decides. There,
			/// Text with URI interpretation becomes Url, and GenericDouble and Integer may be
			/// refined from SI unit exponents. Unknown, ElementID and unlisted types give an empty
			/// ForgeTypeId.
			/// </summary>
			public ForgeTypeId ParameterType {
				get {
					if ((m_Parameter.ParameterMode &
					     XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.SharedParameter) ==
					    XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.SharedParameter) {
						if (m_Parameter.SharedParameterType != null) {
							var shared = m_Parameter.SharedParameterType;
							var t = FromBIMPropertyRevitParameterType(shared.Value);
							// A shared type of Number on an integer-typed value is narrowed to the
							// Integer spec.
							if (t!= null) {
								// "Number" may be horrible to use.
								if (t == SpecTypeId.Number
								    && m_Parameter.ParameterType ==
								    XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Integer) {
									t = SpecTypeId.Int.Integer;
								}

								return t;
							}
						}
					}
					// Currency is the only unit type recognised here; every other unit type falls
					// through to the parameter type.
					if (m_Parameter.UnitType != null) {
						switch (m_Parameter.UnitType) {
							case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterUnitType.Currency:
								return SpecTypeId.Currency;
							default:
								break;
						}
					}
					switch (m_Parameter.ParameterType) {
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Text:
							if (m_Parameter.Interpretation != null) {
								switch (m_Parameter.Interpretation) {
									case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterInterpretation.URI:
										return SpecTypeId.String.Url;
									default:
										return SpecTypeId.String.Text;
								}
							}
							else
								return SpecTypeId.String.Text;
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.mmLength:
							return SpecTypeId.Length;
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.GenericDouble:
							return GetRevitParameterType(SpecTypeId.Number);
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.YesNo:
							return SpecTypeId.Boolean.YesNo;
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Integer:
							return GetRevitParameterType(SpecTypeId.Int.Integer);
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Unknown:
							return new ForgeTypeId();
						case XML.CADInsertedFileParameter.CADInsertedFileInstanceParameterType.ElementID:
							return new ForgeTypeId();
						default:
							return new ForgeTypeId();
					}
				}
			}

			/// <summary>
			/// Returns the spec that XML.CADInsertedFileParameter.TryGetForgeTypeId derives from
			/// the parameter's SI unit exponents. Falls back to defaultParameterType when there are
			/// no exponents or no spec is found.
			/// </summary>
			public ForgeTypeId GetRevitParameterType(ForgeTypeId defaultParameterType) {
				ForgeTypeId ret = defaultParameterType;
				var siUnitExponents = m_Parameter.SIUnitExponents;
				if (siUnitExponents == null)
					return ret;
				return XML.CADInsertedFileParameter.TryGetForgeTypeId(siUnitExponents) ?? defaultParameterType;
			}

			#endregion
		}
	}
}
