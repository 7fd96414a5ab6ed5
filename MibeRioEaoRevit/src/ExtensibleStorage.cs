/*
 * Stores serialized text on Revit elements and on the project, and reads it back.
 * Extensible-storage writes open a transaction and, in workshared documents, check the element out
 * through CheckOutAsync. They then store the text as one string field, or above
 * MaxStorageStringLength characters as an array of chunks under a second schema GUID, and remove
 * the entity under the other GUID. Reads try the array schema first, then the single-string one.
 * The shared-parameter route XML-serializes an object to Base64 and spreads it over numbered
 * hidden text parameters on Project Information. It reads them back until one is empty or missing.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.EaoRevit.Common.Xml;
using MibeRio.LDBIM.Import;
using MibeRio.LDBIM.Import.Common.Async;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit
{
    public class ExtensibleStorage
    {

        /// <summary>
        /// Pairs the schema GUID used for single-string storage (m_v18) with the one used for
        /// chunked string-array storage (m_v20); each data kind in this class has its own pair.
        /// </summary>
        public struct StorageGuids
        {
            public Guid m_v18;
            public Guid m_v20;
        }

        private enum StorageVersion
        {
            v18, v20
        }


        /// <summary>
        /// Largest text stored in one string: (1 &lt;&lt; 24) - 2 = 16,777,214 characters; it is
        /// both the threshold for switching to array storage and the chunk size of that array.
        /// </summary>
        private static int MaxStorageStringLength { get => ((1 << 24) - 2); }


        /// <summary>
        /// Returns true at once for non-workshared documents. Otherwise it refuses the edit when
        /// another user owns the element, or when central has a newer or deleted copy, and then
        /// tries an explicit checkout. On each refusal it shows a dialog, rolls back the caller's
        /// transaction and returns false, so the caller must not commit afterwards.
        /// </summary>
        public static async Task<bool> CheckOutAsync(AsyncContext asyncContext, RevitTransactionWrapper activeTransaction, Element revitElement)
        {
			await BimRevitContext.SwitchToAsync();

			Document revitDocument = revitElement.Document;
			if (revitDocument.IsWorkshared)
            {
                CheckoutStatus checkoutStatus = WorksharingUtils.GetCheckoutStatus(revitDocument, revitElement.Id);
                if (checkoutStatus == CheckoutStatus.OwnedByOtherUser)
                {
                    string title = TR.Get("Element is not checked out");
                    string errorMessage = TR.Get("Cannot edit the {0} element - ({1}) with Document '{2}' it was checked out by another user.", revitElement.Category.Name, revitElement.Name, revitDocument.PathName);
                    TaskDialog.Show(title, errorMessage);
                    activeTransaction.RollBack();
                    return false;
                }

                // Checked before checking out, because checking out an element that is stale
                // against central would still leave the local copy outdated.
                ModelUpdatesStatus updatesStatus = WorksharingUtils.GetModelUpdatesStatus(revitDocument, revitElement.Id);
                if (updatesStatus == ModelUpdatesStatus.DeletedInCentral || updatesStatus == ModelUpdatesStatus.UpdatedInCentral)
                {
                    string title = TR.Get("Element is not up to date");
                    string errorMessage = TR.Get("Cannot edit the {0} element - ({1}) with Document '{2}' it is not up to date with central. You must Reload Latest before editing the element.", revitElement.Category.Name, revitElement.Name, revitDocument.PathName);
                    TaskDialog.Show(title, errorMessage);
                    activeTransaction.RollBack();
                    return false;
                }

                var elementsToCheckOut = new List<ElementId>();
                elementsToCheckOut.Add(revitElement.Id);
                // CheckoutElements returns the ids actually checked out, so an absent id means the
                // checkout did not take effect.
                var checkoutElements = WorksharingUtils.CheckoutElements(revitDocument, elementsToCheckOut);

                bool checkedOutSuccessfully = checkoutElements.Contains(revitElement.Id);
                if (!checkedOutSuccessfully)
                {
                    string title = TR.Get("Element is not checked out");
                    string errorMessage = TR.Get("Cannot edit the {0} element - ({1}) with Document '{2}' it was not checked out successfully and may be checked out by another user.", revitElement.Category.Name, revitElement.Name, revitDocument.PathName);
                    TaskDialog.Show(title, errorMessage);
                    activeTransaction.RollBack();
                    return false;
                }
            }
            return true;
        }




        /// <summary>
        /// Writes under the default element-data schema name, field name and GUID pair.
        /// </summary>
        public static Task<bool> WriteToExtensibleStorageAsync(AsyncContext asyncContext, Element revitElement, string toSave)
        {
            asyncContext.LogInformation(TR.Get("Writing elevator data into Project..."));

            return WriteToExtensibleStorageAsync(asyncContext, revitElement, 
                DefaultSchemaName,
                DefaultSchemaFieldName,
                SchemaGuids,
                toSave);
        }



        /// <summary>
        /// Returns false when the checkout is refused or any non-cancellation exception occurs;
        /// cancellation is rethrown to the caller.
        /// </summary>
        public static async Task<bool> WriteToExtensibleStorageAsync(AsyncContext asyncContext, Element revitElement,  
            string schemaName, string schemaFieldName, StorageGuids schemaGuids, string toSave)
        {
            try
            {
                Document revitDocument = revitElement.Document;
                using (RevitTransactionWrapper createSchemaAndStoreData = await BimRevitContext.GetTransactionAsync(asyncContext, revitDocument, "tCreateAndStore"))
                {
                        await BimRevitContext.SwitchToAsync();
                        // The failures preprocessor is attached to the transaction before Start so
                        // that it handles failures raised while this transaction is open.
                        FailureHandlingOptions elemFailOpt = createSchemaAndStoreData.GetFailureHandlingOptions();
						elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, ErrorSwallower.Mode.ConfirmedOnly));
						createSchemaAndStoreData.SetFailureHandlingOptions(elemFailOpt);
						createSchemaAndStoreData.Start();

						// If the checkout fails, CheckOutAsync has already rolled back. Without the
						// Commit below, as on a failed write, the wrapper's Dispose rolls back.
						if (!await CheckOutAsync(asyncContext, createSchemaAndStoreData, revitElement)) 
							return false;

						// Example: a 10,000,000-character string fits, so it goes to the
						// single-string schema; a 20,000,000-character string takes the array
						// branch.
						if (toSave.Length <= MaxStorageStringLength)
						{
							WriteToExtensibleStorage(revitElement, schemaName, schemaFieldName, schemaGuids.m_v18, StorageVersion.v18, toSave);
							// Removing the entity under the other GUID matters because reads try
							// the array GUID first; a leftover array entity from an earlier large
							// save would otherwise shadow this newer single-string value.
							DeleteExtensibleStorage(revitElement, schemaGuids.m_v20);
						}
						else
						{
							WriteToExtensibleStorage(revitElement, schemaName, schemaFieldName, schemaGuids.m_v20, StorageVersion.v20, toSave);
							DeleteExtensibleStorage(revitElement, schemaGuids.m_v18);
						}
						createSchemaAndStoreData.Commit();
				}
            }
			catch (TaskCanceledException) { throw; }
			catch (Exception exc)
			{
				TaskDialog.Show(TR.Get("Element is not checked out"), exc.Message);
				return false;
			}
			return true;
        }


        /// <summary>
        /// Returns false when no schema with this GUID is loaded in the session, which also means
        /// no entity to delete; otherwise it returns Element.DeleteEntity's result.
        /// </summary>
        private static bool DeleteExtensibleStorage(Element revitElement, Guid schemaGuid)
        {
			Schema ogSchema = Schema.Lookup(schemaGuid);

			if (ogSchema != null)
				return revitElement.DeleteEntity(ogSchema);
			else
				return false;
        }

        /// <summary>
        /// Builds the schema from the GUID, name and version, sets an entity with the text on the
        /// element, and replaces any earlier entity of that schema. The GUID decides which version
        /// is read back, so a GUID must always be paired with the same version.
        /// </summary>
        private static void WriteToExtensibleStorage (Element revitElement, string schemaName, string schemaFieldName, Guid schemaGuid, StorageVersion version, string toSave)
        {
			SchemaBuilder schemaBuilder = new SchemaBuilder(schemaGuid);

			schemaBuilder.SetReadAccessLevel(AccessLevel.Public); // this can only be Public
			schemaBuilder.SetWriteAccessLevel(AccessLevel.Public); // this can only be Public
			string vendorID = "DPXT";
			schemaBuilder.SetVendorId(vendorID);
			schemaBuilder.SetSchemaName(schemaName);
			FieldBuilder fieldBuilder;
			// The field kind must match the Entity.Set call below: a plain string for v18, an
			// IList<string> for v20.
			switch (version)
			{
				case StorageVersion.v18:
					fieldBuilder = schemaBuilder.AddSimpleField(schemaFieldName, typeof(string));
					break;
				case StorageVersion.v20:
					fieldBuilder = schemaBuilder.AddArrayField(schemaFieldName, typeof(string));
					break;
				default:
					throw new InvalidOperationException(TR.Get("Unhandled storage version"));
			}
			fieldBuilder.SetDocumentation("A stored Class.");
			Schema schema = schemaBuilder.Finish();
			Entity entity = new Entity(schema);
			Field field = schema.GetField(schemaFieldName);
			switch (version)
			{
				case StorageVersion.v18:
					entity.Set<string>(field, toSave);
					break;
				case StorageVersion.v20:
					IList<string> strings = new List<string>();
					// Cuts the text into MaxStorageStringLength pieces. For 40,000,000 characters:
					// 16,777,214, 16,777,214 and 6,445,572. The read side joins them back with no
					// separator.
					for (var i = 0; i < toSave.Length; i += MaxStorageStringLength)
					{
						var length = Math.Min(MaxStorageStringLength, toSave.Length - i);
						string sub = toSave.Substring(i, length);
						strings.Add(sub);
					}

					entity.Set<IList<string>>(field, strings);
					break;
				default:
					throw new InvalidOperationException(TR.Get("Unhandled storage version"));
			}
			revitElement.SetEntity(entity);
		}

        /// <summary>
        /// Returns null when the schema is not loaded, the element has no entity for it, the field
        /// is missing, or the stored text is empty or whitespace; the caller relies on that null to
        /// fall back to the other version.
        /// </summary>
        private static string ReadFromExtensibleStorage(Element revitElement, string schemaFieldName, Guid schemaGuid, StorageVersion version)
		{
			Schema ogSchema = Schema.Lookup(schemaGuid);

			if (ogSchema == null) return null;

			Entity entity = revitElement.GetEntity(ogSchema);
			if (entity == null) return null;

			string retrievedData = "";
			// An element without data returns an entity with no schema rather than null, so this
			// check is what detects absence.
			if (entity.Schema == null) return null;
			Field field = ogSchema.GetField(schemaFieldName);
			if (field == null)
				return null;

			switch (version)
			{
				case StorageVersion.v18:
					retrievedData = entity.Get<string>(field);
					break;
				case StorageVersion.v20:
					var strings = entity.Get<IList<string>>(field);
					if (strings == null) return null;
					retrievedData = string.Join("", strings);
					break;
				default:
					throw new InvalidOperationException(TR.Get("Unhandled storage version"));
			}
			if (string.IsNullOrWhiteSpace(retrievedData))
				return null;

			return retrievedData;
		}

        /// <summary>
        /// Runs synchronously on the calling thread; any non-cancellation exception is logged as
        /// critical and gives null.
        /// </summary>
        public static async Task<string> ReadFromExtensibleStorageAsync(
            AsyncContext asyncContext, Element revitElement, 
            string schemaFieldName, StorageGuids schemaGuids)
        {
			await Task.CompletedTask;

			try
            {
                string retrievedData = "";
                // The array schema is read first; the writer deletes the other version's entity,
                // so at most one of the two should hold data.
                retrievedData = ReadFromExtensibleStorage(revitElement, schemaFieldName, schemaGuids.m_v20, StorageVersion.v20);

                if (string.IsNullOrEmpty(retrievedData))
                {
                    retrievedData = ReadFromExtensibleStorage(revitElement, schemaFieldName, schemaGuids.m_v18, StorageVersion.v18);
                }

                return retrievedData;
            }
			catch (TaskCanceledException) { throw; }
			catch (Exception ex)
            {
                asyncContext.LogCritical(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads with the default field name and GUID pair, matching the default write overload.
        /// </summary>
        public static Task<string> ReadFromExtensibleStorageAsync(AsyncContext asyncContext, Element revitElement)
        {
            return  ReadFromExtensibleStorageAsync(asyncContext, revitElement, DefaultSchemaFieldName, SchemaGuids);            
        }




        public static string DefaultSchemaName
        {
            get { return "EAORElevatorGroupModel"; }
        }
        public static string DefaultSchemaFieldName
        {
            get { return "OneElevatorGroup"; }
        }

        /// <summary>
        /// Returns a new copy on each access. These GUIDs identify data already stored in projects,
        /// so changing them makes earlier data unreadable through these methods.
        /// </summary>
        private static StorageGuids SchemaGuids
        {
            get 
            {
                return new StorageGuids()
                {
                    m_v18 = new Guid("E1491F3A-D28E-488A-94D4-7D1245BE9F02"),
                    m_v20 = new Guid("38F90040-C99C-4CC3-93F1-3952D400F831"),
                };
            }
        }



        /// <summary>
        /// Same write path as the default overload, but under the EAOR schema name, field and
        /// GUIDs. The data therefore lives in separate entities from the default kind on the same
        /// element.
        /// </summary>
        public static Task<bool> WriteElevatorToExtensibleStorageAsync(AsyncContext asyncContext, Element revitElement, string toSave)
        {
            asyncContext.LogInformation(TR.Get("Writing elevator data into Project..."));

            return WriteToExtensibleStorageAsync(asyncContext, revitElement, 
                EAORDefaultSchemaName,
                EAORDefaultSchemaFieldName,
                EAORSchemaGuids,
                toSave);
        }
        public static Task<string> ReadElevatorFromExtensibleStorageAsync(AsyncContext asyncContext, Element revitElement)
        {
            return  ReadFromExtensibleStorageAsync(asyncContext, revitElement, EAORDefaultSchemaFieldName, EAORSchemaGuids);            
        }



        public static string EAORDefaultSchemaName
        {
            get { return "MibeRioEAOForRevit"; }
        }
        public static string EAORDefaultSchemaFieldName
        {
            get {return "EAOR"; }
        }

        /// <summary>
        /// GUID pair for the EAOR schema; kept distinct from SchemaGuids so the two kinds of data
        /// never overwrite each other.
        /// </summary>
        private static StorageGuids EAORSchemaGuids
        {
            get
            {
                return new StorageGuids()
                {
                    m_v18 = new Guid("3B73B07A-E502-476E-9F58-18835117020C"),
                    m_v20 = new Guid("CF9B01B6-CBBC-4538-8661-6310A8CE4D82"),
                };
            }
        }


        private const string SHARED_PARAMETERS_FILENAME = "EAOSharedParameters.txt";
        private const string SHARED_PARAMETERS_EAOPROJECTGROUP = "EAOProjectSharedParameters";
        /// <summary>
        /// Cached once opened and reused for every later call in the process; a failed open leaves
        /// it null so the next call tries again.
        /// </summary>
        private static DefinitionFile m_SharedParametersFile;

        public static string EAOSharedParameterFullFilename
        {
            get
            {
				string eaoShareParameterFilename = Path.Combine(PathHelper.DataPath, SHARED_PARAMETERS_FILENAME);
                return eaoShareParameterFilename;
			}
        }


        /// <summary>
        /// Opens a transaction even to read, because GetSharedProjectParameter runs inside it.
        /// Returns null for an empty name, for no stored data, or when any step throws; in that
        /// case the transaction is rolled back and the text stays null.
        /// </summary>
        public static async Task<TserializeClass> ReadInstanceFromSharedParameter<TserializeClass>(
            AsyncContext asyncContext, Document revitDocument, string sharedParameterName) where TserializeClass : class
        {
			if (string.IsNullOrEmpty(sharedParameterName)) return null;

			using (RevitTransactionWrapper readSchemaAndStoreData = await BimRevitContext.GetTransactionAsync(asyncContext, revitDocument, "ReadInstanceFromSharedParameter"))
			{
            string base64String = null;
            try
            {
					await BimRevitContext.SwitchToAsync();
					FailureHandlingOptions elemFailOpt = readSchemaAndStoreData.GetFailureHandlingOptions();
					elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, ErrorSwallower.Mode.ConfirmedOnly));
					readSchemaAndStoreData.SetFailureHandlingOptions(elemFailOpt);
                    readSchemaAndStoreData.Start();

                    List<string> base64Strings = new List<string>();
                    int index = 0;
                    string thisParameter = null;
                    Parameter sharedParameter;
                    // Collects name, name_1, name_2 and so on, and stops after the first missing
                    // parameter or empty value. The trailing empty parameter written by
                    // SaveInstance2SharedParameter is where a normal read ends.
                    do
                    {
                    string individualParameterName = GetSharedParameterName(sharedParameterName, index);
                        sharedParameter = GetSharedProjectParameter(asyncContext, revitDocument, individualParameterName, createParameter: false);
						if (sharedParameter != null)
						{
							thisParameter = sharedParameter.AsString();
							base64Strings.Add(thisParameter);
						}
						else
						{
							thisParameter = null;
						}
						index += 1;
					} while (sharedParameter != null && !string.IsNullOrEmpty(thisParameter));
					// Joining with no separator restores the string the save split; the empty
					// terminator adds nothing.
					base64String = string.Concat(base64Strings);
                readSchemaAndStoreData.Commit();
            }
            catch
            {
                readSchemaAndStoreData.RollBack();
            }

				if (string.IsNullOrEmpty(base64String))
				{
					return null;
				}
				return ReadInstanceFromBase64String<TserializeClass>(base64String);
			}
		}

	    /// <summary>
	    /// Index 0 keeps the bare name; later parts get a suffix, e.g. "Data", "Data_1", "Data_2".
	    /// </summary>
	    private static string GetSharedParameterName(string sharedParameterName, int index)
	    {
			if (index == 0) return sharedParameterName;
			return sharedParameterName + "_" + index;
	    }


		/// <summary>
		/// Finds the named parameter on Project Information, first through LookupParameter and then
		/// by scanning every parameter's definition name. Only when createParameter is true and
		/// nothing is found, it creates a hidden text definition in the shared parameter file and
		/// binds it to Project Information. Returns null for family documents, on any failure, and
		/// whenever lookup fails without createParameter.
		/// </summary>
		private static Parameter GetSharedProjectParameter(AsyncContext asyncContext, Document revitDocument, string sharedParameterName, bool createParameter)
        {
			Application app = revitDocument?.Application;
			if (app == null) return null;

            if (revitDocument.IsFamilyDocument)
            {
                return null;
            }

            Parameter param = revitDocument.ProjectInformation.LookupParameter(sharedParameterName);
			if (param != null) return param;

			// we search on our own since parameters from binding (e.g. deleted ones) not always show up in LookupParameters()
			// https://help.autodesk.com/view/RVT/2020/ENU/?guid=Revit_API_Revit_API_Developers_Guide_Revit_Geometry_Revit_Elements_Family_and_Type_Parameters_sys_data_and_user_2016632901_220410
	        foreach(Parameter checkParam in revitDocument.ProjectInformation.Parameters)
	        {
		        if (checkParam.Definition.Name == sharedParameterName) return checkParam;
	        }


			try
            {
	            // Binding changes the document, so this branch needs the caller's transaction to
	            // be started; both callers start one first.
	            if (createParameter)
	            {
					DefinitionFile sharedParametersFile = GetSharedParamsFile(asyncContext, app, EAOSharedParameterFullFilename);
	                if (sharedParametersFile == null)
	                {
						return null;
					}
                   
	                DefinitionGroup dg = null;
	                try
	                {
						// The group is reused if present in the shared parameter file, otherwise
						// created there; a failure at either step gives null.
						dg = sharedParametersFile.Groups[SHARED_PARAMETERS_EAOPROJECTGROUP];
						if (dg == null)
						{
							dg = sharedParametersFile.Groups.Create(SHARED_PARAMETERS_EAOPROJECTGROUP);
						}
                    }
                    catch
                    {
						return null;
					}

                    Definition projectParameter = dg.Definitions[sharedParameterName];
	                if (projectParameter == null)
	                {

                        try
                        {
							// Text parameter with Visible off, so it does not show to users in the
							// Project Information properties.
							ExternalDefinitionCreationOptions edco = new ExternalDefinitionCreationOptions(sharedParameterName, SpecTypeId.String.Text);
							edco.Visible = false;
							projectParameter = dg.Definitions.Create(edco);
						}
	                    catch (Exception)
	                    {
							return null;
						}
						
                    }
                    try
                    {
						// An instance binding to the Project Information category places the
						// parameter on the single project information element.
						CategorySet categories = app.Create.NewCategorySet();
						categories.Insert(revitDocument.Settings.Categories[BuiltInCategory.OST_ProjectInformation]);
						InstanceBinding binding = app.Create.NewInstanceBinding(categories);
						revitDocument.ParameterBindings.Insert(projectParameter, binding);
                    }
					catch (Exception)
					{
						return null;
					}
					// Fetched through the definition just bound instead of by name.
					return revitDocument.ProjectInformation.get_Parameter(projectParameter);
                }
            }
            catch (Exception) { }
            return null;
        }


        /// <summary>
        /// Returns the cached definition file once opened. Otherwise, if the application has no
        /// shared parameter file set or it no longer exists, it points the application at the given
        /// path, creating an empty file there when needed, and opens it.
        /// </summary>
        private static DefinitionFile GetSharedParamsFile(AsyncContext asyncContext, Application app, string newSharedDefintionFilename)
        {
	        string sharedParamsFilePath;
	        try
	        {
		        // Read before the cache check, so a failure reading the setting returns null even
		        // when a file is cached.
		        sharedParamsFilePath = app.SharedParametersFilename;
			}
			catch
			{
				return null;
			}

	        if (m_SharedParametersFile != null) return m_SharedParametersFile;

            if (string.IsNullOrWhiteSpace(sharedParamsFilePath) || !File.Exists(sharedParamsFilePath)) // you must set a file name before first use
            {
                string shareFilePath = Path.GetDirectoryName(newSharedDefintionFilename);
                try 
	            {
                    if (!string.IsNullOrWhiteSpace(shareFilePath) || Directory.Exists(shareFilePath))
                    {
						sharedParamsFilePath = newSharedDefintionFilename;
						if (!File.Exists(newSharedDefintionFilename))
						{
							FileStream f = File.Create(sharedParamsFilePath);
							f.Close();
						}
					}
	            }
	            catch (Exception ex) {
		            asyncContext.LogCritical(ex.Message);
	            }
                // Changes the application-wide shared parameter file setting, not just this
                // document's.
                app.SharedParametersFilename = sharedParamsFilePath;

            }
                        
            try
            {
				// Opening failures are swallowed and leave the cache null, giving null to the
				// caller.
				m_SharedParametersFile = app.OpenSharedParameterFile();
            }
            catch 
            {
				m_SharedParametersFile = null;
            }
            return m_SharedParametersFile;
        }
        /// <summary>
        /// Reverses SaveInstanceToBase64String. Invalid Base64 throws from
        /// Convert.FromBase64String, which runs before this try; only XML deserialization failures
        /// return null.
        /// </summary>
        public static TserializeClass ReadInstanceFromBase64String<TserializeClass>(string base64String) where TserializeClass:class
        {
			TserializeClass dpMess = null;

			// Convert the base64 string back to an encoded byte array
			byte[] messInEncodedBytes = Convert.FromBase64String(base64String);
	        var mem = new MemoryStream(messInEncodedBytes);
            try
			{
				dpMess = HelperXml<TserializeClass>.Read(mem);
			}
			catch
			{
				return null;
			}
			return dpMess;

		}

        /// <summary>
        /// Returns false for an empty name, a missing Project Information element, a parameter that
        /// cannot be found or created, a Set that reports failure, or any exception. In each case
        /// the whole transaction is rolled back, so partially written parts are not kept.
        /// </summary>
        public static async Task<bool> SaveInstance2SharedParameter<TserializeClass>(
            AsyncContext asyncContext, Document revitDocument, string sharedParameterName, 
            TserializeClass classInstance) where TserializeClass : class
        {
			if (string.IsNullOrEmpty(sharedParameterName)) return false;

	        // A null instance is stored as an empty string, which a later read turns into null.
	        string base64String = classInstance == null ?  string.Empty: SaveInstanceToBase64String(classInstance);

			List<string> strings = new List<string>();
			// Splits the Base64 text into 8 * (1 << 20) = 8,388,608-character parts, enough for
			// 6,291,456 serialized bytes each. For 10,000,000 characters the parts are 8,388,608
			// and 1,611,392. Because of <=, empty text or an exact multiple also yields one empty
			// part.
			for (int maxLength = 8 * (1 << 20), i = 0; i <= base64String.Length; i += maxLength)
			{
				int length = base64String.Length - i;
				if (length > maxLength) length = maxLength;
				string sub = base64String.Substring(i, length);
				strings.Add(sub);
			}
			strings.Add(string.Empty); // this is to clear out the other parameters once the real ones are saved
			string[] base64Strings = strings.ToArray();

	        var projectInformation = revitDocument.ProjectInformation;
	        // Checked before opening the transaction, so nothing is started for a family document.
	        if (projectInformation == null)
	        {
		        return false;
	        }

			using (RevitTransactionWrapper saveTransaction = await BimRevitContext.GetTransactionAsync(asyncContext, revitDocument, "SaveInstance2SharedParameter"))
			{
            try
            {
					await BimRevitContext.SwitchToAsync();
					FailureHandlingOptions elemFailOpt = saveTransaction.GetFailureHandlingOptions();
					elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, ErrorSwallower.Mode.ConfirmedOnly));
					saveTransaction.SetFailureHandlingOptions(elemFailOpt);
                    saveTransaction.Start();
	                int index;
					// Creates parameters as needed, including one for the empty terminator, so a
					// later read always finds where the data ends.
					for (index = 0; index < base64Strings.Length; index++)
	                {
			            string individualParameterName = GetSharedParameterName(sharedParameterName, index);
				        Parameter parameter = GetSharedProjectParameter(asyncContext, revitDocument, individualParameterName, true);
				        if (parameter == null)
				        {
					        saveTransaction.RollBack();
							return false;
				        }

				        bool ret = parameter.Set(base64Strings[index]);
				        // Any exception here is caught below, which rolls back and returns false.
				        if (!ret) throw new InvalidOperationException();
			        }

			        // Blanks any higher-numbered parameters left from an earlier, longer save,
			        // until the first one that does not exist; none are created here.
			        while (true)
	                {
			            string individualParameterName = GetSharedParameterName(sharedParameterName, index);
				        Parameter parameter = GetSharedProjectParameter(asyncContext, revitDocument, individualParameterName, createParameter: false);
				        if (parameter == null)
				        {
					        break;
				        }
				        parameter.Set(string.Empty);
				        index++;
			        }

					saveTransaction.Commit();
            }
            catch
            {
                saveTransaction.RollBack();
                return false;
            }
	}
	        return true;
        }

        /// <summary>
        /// XML-serializes the instance into memory and Base64-encodes the bytes, which grows the
        /// size by 4/3 and leaves only characters a text parameter can hold.
        /// </summary>
        public static string SaveInstanceToBase64String<TserializeClass>(TserializeClass classInstance) where TserializeClass : class
        {

			using (var messStreamBytes = new MemoryStream())
			{
				HelperXml<TserializeClass>.Write(classInstance, messStreamBytes);
				// Convert byte[] to Base64 String, so that it can be stored in the schema, so that we are save for really big messages
				string base64String = Convert.ToBase64String(messStreamBytes.ToArray());
				return base64String;
			}
			
		}
    }
}
