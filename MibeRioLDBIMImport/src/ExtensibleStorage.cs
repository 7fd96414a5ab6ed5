/*
 * Keeps strings on Revit elements in extensible storage for two data kinds, BDS and BIM exchange
 * info. Each kind has a fixed schema name, field name and GUID pair. A write stores text of up to
 * MaxStorageStringLength characters as one string under the m_v18 schema, and splits longer text
 * into a string array under m_v20. It then deletes the entity of the other schema, so an element
 * keeps one layout per kind. Reads try the array layout first. The async write runs its own
 * transaction and checks the element out through CheckOutAsync first; the sync overload writes BDS
 * in a plain Transaction with no check-out.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Import
{
    /// <summary>
    /// Stores the import's strings on a Revit element through extensible storage: the base
    /// document settings (BDS), the BIM exchange info and other named fields.
    /// </summary>
    public class ExtensibleStorage
    {
        /// <summary>
        /// Each data kind has two schema GUIDs: m_v18 holds one string field and m_v20 holds a
        /// string array of chunks. A write fills one and deletes the other.
        /// </summary>
        public struct StorageGuids
        {
            /// <summary>
            /// Schemas are found by these GUIDs, so changing one hides any data already stored
            /// under it.
            /// </summary>
            public Guid m_v18;
            public Guid m_v20;
        }

        /// <summary>
        /// Chooses between the single-string field (v18) and the string-array field (v20).
        /// </summary>
        private enum StorageVersion
        {
            v18, v20
        }

        /// <summary>
        /// Longer strings are split into chunks of this size.
        /// </summary>
        private static int MaxStorageStringLength { get => ((1 << 24) - 2); }

        /// <summary>
        /// Names and GUIDs are fixed: a schema built on an earlier write keeps its name and field,
        /// and reads look fields up by this name.
        /// </summary>
        private static string BDSSchemaName => "EaxBaseDocumentsSettings";
        private static string BDSSchemaFieldName => "BDS";
        /// <summary>
        /// Returns a new struct on each access; the values never change.
        /// </summary>
        private static StorageGuids BDSSchemaGuids => new StorageGuids
        {
            m_v18 = new Guid("FDA5965B-5897-4F47-8FDF-FA41BEFBA6C7"),
            m_v20 = new Guid("8B669E28-4069-4F8A-83FF-532A5593E8C6"),
        };

        private static string BimSchemaName => "BimExchangeInfo";
        private static string BimSchemaFieldName => "BimExchangeInfo";
        private static StorageGuids BimSchemaGuids => new StorageGuids
        {
            m_v18 = new Guid("7C49D49E-B602-4CC0-8FB7-935F0B83FDF8"),
            m_v20 = new Guid("333656A0-F955-4BA5-9232-D9651AA2ACDB"),
        };

        /// <summary>
        /// Returns false after rolling back the caller's transaction when the element is owned by
        /// another user, is stale against central, or cannot be checked out. Documents that are
        /// not workshared always pass.
        /// </summary>
        public static async Task<bool> CheckOutAsync(AsyncContext asyncContext, RevitTransactionWrapper activeTransaction, Element revitElement)
        {
            // Switches to BimRevitContext before the worksharing calls below.
            await BimRevitContext.SwitchToAsync();

            Document revitDocument = revitElement.Document;
            // A document that is not workshared skips every check and returns true.
            if (revitDocument.IsWorkshared)
            {
                CheckoutStatus checkoutStatus = WorksharingUtils.GetCheckoutStatus(revitDocument, revitElement.Id);
                if (checkoutStatus == CheckoutStatus.OwnedByOtherUser)
                {
                    TaskDialog.Show(TR.Get("Element is not checked out"),
                        TR.Format("Cannot edit the element ({0}) with Document '{1}' it was checked out by another user.", revitElement.Name, revitDocument.PathName));
                    // The caller's transaction is rolled back here, so callers must have started
                    // it and must not commit it after a false result.
                    activeTransaction.RollBack();
                    return false;
                }

                // A change made or deleted in central that has not been reloaded also blocks the
                // edit.
                ModelUpdatesStatus updatesStatus = WorksharingUtils.GetModelUpdatesStatus(revitDocument, revitElement.Id);
                if (updatesStatus == ModelUpdatesStatus.DeletedInCentral || updatesStatus == ModelUpdatesStatus.UpdatedInCentral)
                {
                    TaskDialog.Show(TR.Get("Element is not up to date"),
                        TR.Format("Cannot edit the element ({0}) with Document '{1}' it is not up to date with central. You must Reload Latest before editing the element.", revitElement.Name, revitDocument.PathName));
                    activeTransaction.RollBack();
                    return false;
                }

                // CheckoutElements returns the ids it did check out; when the element is not among
                // them, the check-out has failed.
                ICollection<ElementId> checkedOut = WorksharingUtils.CheckoutElements(revitDocument, new List<ElementId> { revitElement.Id });
                if (!checkedOut.Contains(revitElement.Id))
                {
                    TaskDialog.Show(TR.Get("Element is not checked out"),
                        TR.Format("Cannot edit the element ({0}) with Document '{1}' it was not checked out successfully and may be checked out by another user.", revitElement.Name, revitDocument.PathName));
                    activeTransaction.RollBack();
                    return false;
                }
            }
            return true;
        }

        public static Task<string> ReadFromExtensibleStorageAsync(AsyncContext asyncContext, Element revitElement)
        {
            // The BDS and BIM wrappers differ only in the schema name, field name and GUIDs they
            // pass.
            return ReadFromExtensibleStorageAsync(asyncContext, revitElement, BDSSchemaFieldName, BDSSchemaGuids);
        }

        public static Task<bool> WriteToExtensibleStorageAsync(AsyncContext asyncContext, Element revitElement, string toSave)
        {
            return WriteToExtensibleStorageAsync(asyncContext, revitElement, BDSSchemaName, BDSSchemaFieldName, BDSSchemaGuids, toSave);
        }

        public static Task<string> ReadBimFromExtensibleStorageAsync(AsyncContext asyncContext, Element revitElement)
        {
            return ReadFromExtensibleStorageAsync(asyncContext, revitElement, BimSchemaFieldName, BimSchemaGuids);
        }

        public static Task<bool> WriteBimToExtensibleStorageAsync(AsyncContext asyncContext, Element revitElement, string toSave)
        {
            return WriteToExtensibleStorageAsync(asyncContext, revitElement, BimSchemaName, BimSchemaFieldName, BimSchemaGuids, toSave);
        }

        /// <summary>
        /// The array layout is tried first, then the single-field layout. Returns null when
        /// nothing is stored or the read fails.
        /// </summary>
        public static async Task<string> ReadFromExtensibleStorageAsync(AsyncContext asyncContext, Element revitElement,
            string schemaFieldName, StorageGuids schemaGuids)
        {
            // No context switch is made here, unlike on the write path; the reads run on whatever
            // context the caller is on.
            await Task.CompletedTask;
            try
            {
                // When the array layout gives null, because of no schema, no entity or blank text,
                // the single-string layout is tried.
                string retrievedData = ReadFromExtensibleStorage(revitElement, schemaFieldName, schemaGuids.m_v20, StorageVersion.v20);
                if (string.IsNullOrEmpty(retrievedData))
                {
                    retrievedData = ReadFromExtensibleStorage(revitElement, schemaFieldName, schemaGuids.m_v18, StorageVersion.v18);
                }
                return retrievedData;
            }
            catch (TaskCanceledException) { throw; }
            catch (Exception ex)
            {
                // Cancellation is rethrown above; any other exception is logged as critical and
                // reads as null.
                asyncContext.LogCritical(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Writes in its own transaction after checking the element out. Every failure returns
        /// false; only cancellation propagates.
        /// </summary>
        public static async Task<bool> WriteToExtensibleStorageAsync(AsyncContext asyncContext, Element revitElement,
            string schemaName, string schemaFieldName, StorageGuids schemaGuids, string toSave)
        {
            try
            {
                Document revitDocument = revitElement.Document;
                // The transaction is taken before the switch to the Revit context below.
                using (RevitTransactionWrapper createSchemaAndStoreData = await BimRevitContext.GetTransactionAsync(asyncContext, revitDocument, "tCreateAndStore"))
                {
                    try
                    {
                        await BimRevitContext.SwitchToAsync();
                        FailureHandlingOptions elemFailOpt = createSchemaAndStoreData.GetFailureHandlingOptions();
                        // ConfirmedOnly leaves error failures to Revit instead of rolling back on
                        // its own; warnings are still swallowed.
                        elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, ErrorSwallower.Mode.ConfirmedOnly));
                        createSchemaAndStoreData.SetFailureHandlingOptions(elemFailOpt);
                        createSchemaAndStoreData.Start();

                        // A refused check-out has already rolled the transaction back.
                        if (!await CheckOutAsync(asyncContext, createSchemaAndStoreData, revitElement))
                            return false;

                        WriteToExtensibleStorage(revitElement, schemaName, schemaFieldName, schemaGuids, toSave);
                        createSchemaAndStoreData.Commit();
                    }
                    catch
                    {
                        // Rolls back only a transaction still started, then rethrows so the outer
                        // catch logs the error and returns false.
                        if (createSchemaAndStoreData.Status == TransactionStatus.Started)
                            createSchemaAndStoreData.RollBack();
                        throw;
                    }
                }
            }
            catch (TaskCanceledException) { throw; }
            catch (Exception exc)
            {
                asyncContext.LogCritical(exc.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the BDS in a transaction of its own, without switching context.
        /// </summary>
        public static bool WriteToExtensibleStorage(Element revitElement, string toSave)
        {
            // No check-out and no context switch are made here, and no failures preprocessor is
            // set. A start that fails, a commit that does not end Committed, or any exception
            // gives false.
            Transaction transaction = new Transaction(revitElement.Document, "tCreateAndStore");
            try
            {
                if (transaction.Start() != TransactionStatus.Started) return false;
                WriteToExtensibleStorage(revitElement, BDSSchemaName, BDSSchemaFieldName, BDSSchemaGuids, toSave);
                return transaction.Commit() == TransactionStatus.Committed;
            }
            catch (Exception)
            {
                if (transaction.GetStatus() == TransactionStatus.Started)
                    transaction.RollBack();
                return false;
            }
        }

        private static void WriteToExtensibleStorage(Element revitElement, string schemaName, string schemaFieldName, StorageGuids schemaGuids, string toSave)
        {
            // Example: 16,777,214 characters, which is (1 << 24) - 2, is stored as one string; one
            // character more is stored as an array of two chunks.
            if (toSave.Length <= MaxStorageStringLength)
            {
                WriteToExtensibleStorage(revitElement, schemaName, schemaFieldName, schemaGuids.m_v18, StorageVersion.v18, toSave);
                // Removes the other layout so a later read cannot return stale text from it. When
                // that schema was never built, the false result is ignored.
                DeleteExtensibleStorage(revitElement, schemaGuids.m_v20);
            }
            else
            {
                WriteToExtensibleStorage(revitElement, schemaName, schemaFieldName, schemaGuids.m_v20, StorageVersion.v20, toSave);
                DeleteExtensibleStorage(revitElement, schemaGuids.m_v18);
            }
        }

        private static bool DeleteExtensibleStorage(Element revitElement, Guid schemaGuid)
        {
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema != null)
                return revitElement.DeleteEntity(schema);
            return false;
        }

        /// <summary>
        /// The schema is looked up, or built on the first write; name, field name and field type
        /// must stay the same for a GUID.
        /// </summary>
        private static void WriteToExtensibleStorage(Element revitElement, string schemaName, string schemaFieldName, Guid schemaGuid, StorageVersion version, string toSave)
        {
            // The schema is built on the first write with a given GUID, with public read and write
            // access.
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema == null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(schemaGuid);
                schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
                schemaBuilder.SetSchemaName(schemaName);
                // v18 builds a single string field, v20 an array of strings under the same field
                // name.
                FieldBuilder fieldBuilder = version == StorageVersion.v18
                    ? schemaBuilder.AddSimpleField(schemaFieldName, typeof(string))
                    : schemaBuilder.AddArrayField(schemaFieldName, typeof(string));
                fieldBuilder.SetDocumentation("A stored Class.");
                schema = schemaBuilder.Finish();
            }
            Entity entity = new Entity(schema);
            Field field = schema.GetField(schemaFieldName);
            if (version == StorageVersion.v18)
            {
                entity.Set<string>(field, toSave);
            }
            else
            {
                IList<string> strings = new List<string>();
                // Example: 20,000,000 characters give chunks of 16,777,214 and 3,222,786. This
                // branch runs only for text longer than one chunk, so the list is never empty.
                for (var i = 0; i < toSave.Length; i += MaxStorageStringLength)
                {
                    strings.Add(toSave.Substring(i, Math.Min(MaxStorageStringLength, toSave.Length - i)));
                }
                entity.Set<IList<string>>(field, strings);
            }
            // SetEntity stores the entity for its schema on the element, replacing any earlier
            // entity of that schema.
            revitElement.SetEntity(entity);
        }

        /// <summary>
        /// Returns null when the schema is unknown, the entity or field is missing, or the stored
        /// text is blank.
        /// </summary>
        private static string ReadFromExtensibleStorage(Element revitElement, string schemaFieldName, Guid schemaGuid, StorageVersion version)
        {
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema == null) return null;

            Entity entity = revitElement.GetEntity(schema);
            // An element with no entity for this schema gives an entity without a Schema, which
            // reads as nothing.
            if (entity?.Schema == null) return null;
            Field field = schema.GetField(schemaFieldName);
            if (field == null) return null;

            string retrievedData;
            if (version == StorageVersion.v18)
            {
                retrievedData = entity.Get<string>(field);
            }
            else
            {
                IList<string> strings = entity.Get<IList<string>>(field);
                if (strings == null) return null;
                // The chunks are joined in order with no separator, which restores the text that
                // was split on write.
                retrievedData = string.Join("", strings);
            }
            // Text that is only whitespace reads as null, so the async read then tries the other
            // layout.
            if (string.IsNullOrWhiteSpace(retrievedData))
                return null;
            return retrievedData;
        }
    }
}
