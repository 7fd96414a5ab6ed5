/*
 * Writes imported CAD-file parameter values onto Revit elements, family documents and single Revit
 * parameters. Every write runs inside a Revit transaction whose failures go to an ErrorSwallower
 * built from the failure mode given to the constructor. The single-parameter setters check the
 * spec type, the read-only state and the current value before opening a transaction, and they
 * report NoChange, SuccessfulSet or ValueNotSet. The two Apply…Async entry points first drop
 * requests whose value already matches. They then try all remaining changes in one optimistic
 * transaction and, if that is rejected, sort the changes by how the sign of their numeric value
 * changes and retry the groups, splitting rejected groups until single changes are left. Permanent
 * failures are moved out of the change lists into a shared list and reported at the end, while
 * temporary failures reject the whole transaction so that its group can be retried.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using MibeRio.LDBIM.Import.Common;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.Common.XML;
using MibeRio.LDBIM.Import.XML;
using System.Globalization;

namespace MibeRio.LDBIM.Import
{
    /// <summary>
    /// Holds the document and failure mode used by the instance methods when they open
    /// transactions; the static helpers get everything they need through their arguments and cannot
    /// read this state.
    /// </summary>
    public class DocumentParameters
    {
        /// <summary>
        /// Passed to every ErrorSwallower that this class installs as a transaction's failures
        /// preprocessor.
        /// </summary>
        private readonly ErrorSwallower.Mode m_FailureMode;
        /// <summary>
        /// Document that the single-parameter setters open their transactions on, and that the
        /// family save paths search through ProjectInformation for project parameters; the Apply
        /// paths open their transactions on element.Document or on the family document instead.
        /// </summary>
        private readonly Document m_RevitDocument;
        public DocumentParameters(Document document, ErrorSwallower.Mode failureMode)
        {
            m_RevitDocument = document;
            m_FailureMode = failureMode;
        }
        private ErrorSwallower.Mode FailureMode => m_FailureMode;
        private Document RevitDocument => m_RevitDocument;
        /// <summary>
        /// Each method here returns exactly one of these values. NoChange is 0, so compare it by
        /// equality rather than testing it as a bit.
        /// </summary>
        [Flags]
        public enum RevitSetOperationResult
        {
            NoChange = 0,
            SuccessfulSet = 1,
            ValueNotSet = 2
        }
        /// <summary>
        /// Expects a value in millimetres and writes it to a Length or Number parameter. It returns
        /// NoChange when the stored double already matches, ValueNotSet when the type is rejected,
        /// the parameter is read-only or the transaction does not commit, and SuccessfulSet
        /// otherwise.
        /// </summary>
        public async Task<RevitSetOperationResult> TransactionSetLengthParameter(AsyncContext asyncContext, Parameter revitTargetParameter, double theNewMmValue)
        {
            // Any other spec type, for example text or area, is refused before a transaction is
            // opened.
            if ((revitTargetParameter.Definition.GetDataType() != SpecTypeId.Length) && (revitTargetParameter.Definition.GetDataType() != SpecTypeId.Number)) return RevitSetOperationResult.ValueNotSet;
            if (revitTargetParameter.IsReadOnly) return RevitSetOperationResult.ValueNotSet;
            // Converts millimetres to feet, the internal unit of Revit lengths: 304.8 / 25.4 / 12
            // = 1.0, and 1000 mm gives about 3.2808.
            var theNewRevitLengthValue = theNewMmValue / 25.4 / 12;
            // Number parameters have no unit, so the raw value overrides the conversion: 1000 is
            // written as 1000, not as 3.2808.
            if (revitTargetParameter.Definition.GetDataType() == SpecTypeId.Number) theNewRevitLengthValue = theNewMmValue;
            // The current value is compared only for double storage. HideVec.IsZeroStatic judges
            // the difference, and a match returns NoChange with no transaction opened.
            if ((revitTargetParameter.StorageType == StorageType.Double) && HideVec.IsZeroStatic(revitTargetParameter.AsDouble() - theNewRevitLengthValue)) return RevitSetOperationResult.NoChange;

            // BimRevitContext supplies the transaction asynchronously and names it after this
            // method; the using block disposes of it on every path, including the early return
            // below.
            using (var parameterTransaction = await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument, $"{nameof(TransactionSetLengthParameter)}"))
            {
                try
                {
                    // The failure handling options are installed after Start and before Set, so
                    // failures raised by the write and by Commit reach the ErrorSwallower.
                    parameterTransaction.Start();

                    FailureHandlingOptions failOpt = parameterTransaction.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                    parameterTransaction.SetFailureHandlingOptions(failOpt);

                    revitTargetParameter.Set(theNewRevitLengthValue);
                    parameterTransaction.Commit();
                }
                catch
                {
                    // Only a transaction that is still Started is rolled back. The exception is
                    // then dropped, and the Status check below turns it into ValueNotSet.
                    if (parameterTransaction.Status == TransactionStatus.Started) parameterTransaction.RollBack();
                    // Ignore
                }
                // Any final status other than Committed, whether rolled back or left uncommitted
                // after an exception, reports ValueNotSet to the caller.
                if (parameterTransaction.Status != TransactionStatus.Committed) return RevitSetOperationResult.ValueNotSet;
            }
            return RevitSetOperationResult.SuccessfulSet;
        }
        /// <summary>
        /// Writes a value that is already in Revit units, with no spec-type check and no unit
        /// conversion, so the caller must convert first.
        /// </summary>
        public async Task<RevitSetOperationResult> TransactionSetDoubleParameter(AsyncContext asyncContext, Parameter revitTargetParameter, double theNewDoubleValue)
        {
            if (revitTargetParameter.IsReadOnly) return RevitSetOperationResult.ValueNotSet;
            var theNewRevitDoubleValue = theNewDoubleValue;
            // For double storage the stored value and the new one are compared through
            // HideVec.IsZeroStatic on their difference.
            if ((revitTargetParameter.StorageType == StorageType.Double) && HideVec.IsZeroStatic(revitTargetParameter.AsDouble() - theNewRevitDoubleValue)) return RevitSetOperationResult.NoChange;
            // For integer storage the int is widened to double before the subtraction, so a stored
            // 3 and a new 3.0 give a difference of 0 and NoChange.
            if ((revitTargetParameter.StorageType == StorageType.Integer) && HideVec.IsZeroStatic(revitTargetParameter.AsInteger() - theNewRevitDoubleValue)) return RevitSetOperationResult.NoChange;

            using (var parameterTransaction = await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument, $"{nameof(TransactionSetDoubleParameter)}"))
            {
                try
                {
                    parameterTransaction.Start();

                    FailureHandlingOptions failOpt = parameterTransaction.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                    parameterTransaction.SetFailureHandlingOptions(failOpt);

                    // The double overload of Set is used even when the parameter stores integers,
                    // and the transaction status below decides the result.
                    revitTargetParameter.Set(theNewRevitDoubleValue);
                    parameterTransaction.Commit();
                }
                catch
                {
                    if (parameterTransaction.Status == TransactionStatus.Started) parameterTransaction.RollBack();
                    // Ignore
                }
                if (parameterTransaction.Status != TransactionStatus.Committed) return RevitSetOperationResult.ValueNotSet;
            }
            return RevitSetOperationResult.SuccessfulSet;
        }
        /// <summary>
        /// Writes a string to a Text parameter only; any other spec type gets ValueNotSet without a
        /// transaction.
        /// </summary>
        public async Task<RevitSetOperationResult> TransactionSetTextParameter(AsyncContext asyncContext, Parameter revitTargetParameter, string theNewStringValue)
        {
            if (revitTargetParameter.Definition.GetDataType() != SpecTypeId.String.Text) return RevitSetOperationResult.ValueNotSet;
            if (revitTargetParameter.IsReadOnly) return RevitSetOperationResult.ValueNotSet;
            var theNewRevitStringValue = theNewStringValue;
            // C# string == is an ordinal, case-sensitive comparison, so "abc" and "ABC" count as a
            // change, while a null stored value and a null new value count as equal and return
            // NoChange.
            if ((revitTargetParameter.StorageType == StorageType.String) && (revitTargetParameter.AsString() == theNewRevitStringValue)) return RevitSetOperationResult.NoChange;

            using (var parameterTransaction = await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument, $"{nameof(TransactionSetTextParameter)}"))
            {
                try
                {
                    parameterTransaction.Start();
                    FailureHandlingOptions failOpt = parameterTransaction.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                    parameterTransaction.SetFailureHandlingOptions(failOpt);

                    // From here the method uses the same start, preprocessor, commit and rollback
                    // pattern as the other setters.
                    revitTargetParameter.Set(theNewRevitStringValue);

                    parameterTransaction.Commit();
                }
                catch
                {
                    if (parameterTransaction.Status == TransactionStatus.Started) parameterTransaction.RollBack();
                    // Ignore
                }
                if (parameterTransaction.Status != TransactionStatus.Committed) return RevitSetOperationResult.ValueNotSet;
            }
            return RevitSetOperationResult.SuccessfulSet;
        }
        /// <summary>
        /// Writes an int to a parameter whose spec type is Integer; all other spec types return
        /// ValueNotSet.
        /// </summary>
        public async Task<RevitSetOperationResult> TransactionSetIntParameter(AsyncContext asyncContext, Parameter revitTargetParameter, int theNewIntValue)
        {
            if (revitTargetParameter.Definition.GetDataType() != SpecTypeId.Int.Integer) return RevitSetOperationResult.ValueNotSet;
            if (revitTargetParameter.IsReadOnly) return RevitSetOperationResult.ValueNotSet;
            var theNewRevitIntValue = theNewIntValue;
            // The int difference is passed to IsZeroStatic, so a stored 5 and a new 5 give 0 and
            // NoChange with no transaction opened.
            if (HideVec.IsZeroStatic(revitTargetParameter.AsInteger() - theNewRevitIntValue)) return RevitSetOperationResult.NoChange;

            using (var parameterTransaction = await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument, $"{nameof(TransactionSetIntParameter)}"))
            {
                try
                {
                    parameterTransaction.Start();

                    FailureHandlingOptions failOpt = parameterTransaction.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                    parameterTransaction.SetFailureHandlingOptions(failOpt);

                    revitTargetParameter.Set(theNewRevitIntValue);
                    parameterTransaction.Commit();
                }
                catch
                {
                    if (parameterTransaction.Status == TransactionStatus.Started) parameterTransaction.RollBack();
                    // Ignore
                }
                if (parameterTransaction.Status != TransactionStatus.Committed) return RevitSetOperationResult.ValueNotSet;
            }
            return RevitSetOperationResult.SuccessfulSet;
        }
        /// <summary>
        /// The caller supplies the Yes/No value as an int, 1 for yes and 0 for no, as
        /// ProcessRvParameter does through Convert.ToInt32.
        /// </summary>
        public async Task<RevitSetOperationResult> TransactionSetYesNoParameter(AsyncContext asyncContext, Parameter revitTargetParameter, int theNewYesNoValue)
        {
            if (revitTargetParameter.Definition.GetDataType() != SpecTypeId.Boolean.YesNo) return RevitSetOperationResult.ValueNotSet;
            if (revitTargetParameter.IsReadOnly) return RevitSetOperationResult.ValueNotSet;
            var theNewRevitYesNoValue = theNewYesNoValue;
            // An exact int comparison: stored 1 against new 1 returns NoChange, and stored 0
            // against new 1 goes on to the transaction.
            if (revitTargetParameter.AsInteger() == theNewRevitYesNoValue) return RevitSetOperationResult.NoChange;

            using (var parameterTransaction = await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument, $"{nameof(TransactionSetYesNoParameter)}"))
            {
                try
                {
                    parameterTransaction.Start();

                    FailureHandlingOptions failOpt = parameterTransaction.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                    parameterTransaction.SetFailureHandlingOptions(failOpt);

                    revitTargetParameter.Set(theNewRevitYesNoValue);
                    parameterTransaction.Commit();
                }
                catch
                {
                    if (parameterTransaction.Status == TransactionStatus.Started) parameterTransaction.RollBack();
                    // Ignore
                }
                if (parameterTransaction.Status != TransactionStatus.Committed) return RevitSetOperationResult.ValueNotSet;
            }
            return RevitSetOperationResult.SuccessfulSet;
        }
        /// <summary>
        /// Finds the first CAD instance parameter whose name equals the Revit parameter's
        /// definition name, records whether that parameter is shared, writes the value with the
        /// setter that fits the types, and stops. The setters' results are not used.
        /// </summary>
        public async Task ProcessRvParameter(AsyncContext asyncContext, Autodesk.Revit.DB.Parameter rvPara, CADInsertedFileInstance managedCADFileInstance)
        {
            // Moves execution onto the Revit context before any Revit API object is touched.
            await BimRevitContext.SwitchToAsync();

            foreach (var instanceParameter in managedCADFileInstance.InstanceParameters)
            {
                // Empty names are skipped. A null name becomes the empty string and can match only
                // a definition whose name is empty.
                if (instanceParameter.ParameterName == string.Empty) continue;
                var compareString = instanceParameter.ParameterName ?? string.Empty;
                if (compareString != rvPara.Definition.Name) continue;
                if (rvPara.IsShared)
                {
                    // Writes the shared state back onto the CAD parameter object itself: the
                    // SharedParameter flag is ORed into its mode and the Revit GUID is copied, so
                    // later lookups by GUID can find this parameter.
                    instanceParameter.ParameterMode |= CADInsertedFileParameter.CADInsertedFileInstanceParameterMode.SharedParameter;
                    instanceParameter.ParameterGuid = rvPara.GUID;
                }

                // The boolean is converted to 1 or 0 only when both the CAD parameter and the
                // Revit parameter are Yes/No.
                if ((instanceParameter.ParameterType == CADInsertedFileParameter.CADInsertedFileInstanceParameterType.YesNo) && (rvPara.Definition.GetDataType() == SpecTypeId.Boolean.YesNo))
                {
                    var yesNoValue = Convert.ToInt32(instanceParameter.ParameterValueBoolean);
                    await TransactionSetYesNoParameter(asyncContext, rvPara, yesNoValue);
                }
                else
                {
                    // A Text target always receives the string form, whatever type the CAD
                    // parameter has.
                    if (rvPara.Definition.GetDataType() == SpecTypeId.String.Text)
                    {
                        var theText = instanceParameter.ValueAsString;
                        await TransactionSetTextParameter(asyncContext, rvPara, theText);
                    }
                    else
                    if (instanceParameter.ValueInRevitUnits is double doubleValueInRevitUnits)
                    {
                        // When ValueInRevitUnits does not hold a double, the text setter is called
                        // instead; for a non-text target its spec check makes that call a
                        // ValueNotSet with no transaction.
                        await TransactionSetDoubleParameter(asyncContext, rvPara, doubleValueInRevitUnits);
                    }
                    else await TransactionSetTextParameter(asyncContext, rvPara, instanceParameter.ValueAsString);
                }
                // Stops at the first name match, so later entries with the same name are never
                // written.
                break;
            }
        }
        /// <summary>
        /// Writes one change to a resolved parameter inside a transaction that the caller has
        /// already opened, and maps the outcome to a SetResult. A read-only parameter that already
        /// shows the wanted value is a Success, and one that differs is a PermanentFailure. A
        /// missing string value or a failed write is a PermanentFailure, any exception is a
        /// TemporaryFailure, and a null parameter is a Success.
        /// </summary>
        internal static CADInsertedFileParameter.SetResult SaveProperty(AsyncContext asyncContext, Element element, ParameterSetterShared.ChangeRequest property, Parameter parameter)
        {
            try
            {
                if (parameter != null && parameter.IsReadOnly)
                {
                    // A read-only parameter is judged through AsValueString, the formatted value
                    // with units, which must equal ValueAsString exactly, or the request is a
                    // permanent failure.
                    if (parameter.AsValueString() == property.ValueAsString) return CADInsertedFileParameter.SetResult.Success;
                    return CADInsertedFileParameter.SetResult.PermanentFailure;
                }
                if (parameter != null)
                {
                    string? propVal = property.ValueAsString;
                    // Every storage branch below falls back on the string value, so a request
                    // without one is refused at once as a permanent failure.
                    if (propVal == null) return CADInsertedFileParameter.SetResult.PermanentFailure;
                    bool valueWasSet = false;

                    switch (parameter.StorageType)
                    {
                        case StorageType.ElementId:
                            // An ElementId target first treats the text as a unique id and looks
                            // it up with GetElement. If no element is found, the text is parsed as
                            // a numeric id, so "12345" becomes ElementId 12345.
                            Element theElementToSet = element.Document.GetElement(propVal);
                            if (theElementToSet != null)
                            {
                                valueWasSet = parameter.Set(theElementToSet.Id);
                            }
                            else
                            {
                                // NumberStyles.Any with the invariant culture also accepts signs,
                                // surrounding white space and thousands separators, so "1,234"
                                // parses as 1234.
                                if (long.TryParse(propVal, NumberStyles.Any, CultureInfo.InvariantCulture, out long theNewValueAsLong))
                                {
                                    valueWasSet = parameter.Set(new ElementId(theNewValueAsLong));
                                }
                                else
                                {
                                    // Text that is neither a unique id nor a number clears the
                                    // reference, and the result of Set still decides success.
                                    valueWasSet = parameter.Set(ElementId.InvalidElementId);
                                }
                            }
                            break;
                        case StorageType.Double:
                            // The typed double in Revit units is tried first. If it is absent, or
                            // Set returns false, SetValueString parses the text using the
                            // document's units.
                            if (property.ValueInRevitUnits is double theValueInRevitUnits) valueWasSet = parameter.Set(theValueInRevitUnits);

                            // fallback to value as string
                            if (!valueWasSet) valueWasSet = parameter.SetValueString(propVal);
                            break;
                        case StorageType.Integer:
                            int theNewValueAsInt;
                            try
                            {
                                // Integer storage that is Yes/No takes the boolean as 1 or 0, and
                                // any other integer parameter takes ParameterValueInteger. An
                                // exception from these getters is a permanent failure, not a
                                // temporary one.
                                if (parameter.Definition.GetDataType() == SpecTypeId.Boolean.YesNo)
                                    theNewValueAsInt = property.ParameterValueBoolean ? 1 : 0;
                                else
                                    theNewValueAsInt = property.ParameterValueInteger;
                            }
                            catch
                            {
                                return CADInsertedFileParameter.SetResult.PermanentFailure;
                            }

                            // A typed set that returns false falls back to parsing the text, in
                            // the same way as the double branch.
                            valueWasSet = parameter.Set(theNewValueAsInt);
                            // fallback to value as string
                            if (!valueWasSet) valueWasSet = parameter.SetValueString(propVal);
                            break;
                        case StorageType.String:
                            // String storage takes the text directly and falls back to
                            // SetValueString when Set returns false.
                            valueWasSet = parameter.Set(propVal);
                            // fallback to value as string
                            if (!valueWasSet) valueWasSet = parameter.SetValueString(propVal);
                            break;
                        default:
                            // Storage types without a branch of their own, such as None, still get
                            // both set attempts, and the warning below is logged whether or not
                            // they worked.
                            valueWasSet = parameter.Set(propVal);
                            // fallback to value as string
                            if (!valueWasSet) valueWasSet = parameter.SetValueString(propVal);

                            asyncContext.LogWarning(TR.Format("Parameter type '{0}' not supported", parameter.StorageType), -1);
                            break;
                    }
                    // Only a write that reported success counts; a false result from both attempts
                    // is a permanent failure.
                    if (valueWasSet) return CADInsertedFileParameter.SetResult.Success;
                    return CADInsertedFileParameter.SetResult.PermanentFailure;
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and reported as a TemporaryFailure, which makes the
                // calling transaction reject its whole group so that it is retried in smaller
                // groups.
                asyncContext.LogCritical("SaveProperty " + ex.Message, -1);
                return CADInsertedFileParameter.SetResult.TemporaryFailure;
            }
            finally
            {
            }
            // Reached only when the parameter is null, so a parameter that cannot be found counts
            // as a Success and is neither retried nor reported.
            return CADInsertedFileParameter.SetResult.Success;
        }
        /// <summary>
        /// Writes the value into the FamilyManager's current type, choosing the overload from the
        /// family parameter's data type. It returns true unless a Set call throws; any exception is
        /// logged and returns false.
        /// </summary>
        internal static bool SetParameterValue(AsyncContext asyncContext, FamilyManager familyMgr, FamilyParameter familyParameter, ParameterSetterShared.ChangeRequest property, bool showExtendedLog)
        {
            try
            {
                ForgeTypeId theDataType = familyParameter.Definition.GetDataType();
                if (theDataType == SpecTypeId.String.Text)
                {
                    // A missing text value is written as an empty string, so the parameter is
                    // cleared rather than skipped.
                    if (property.ParameterValueText != null) familyMgr.Set(familyParameter, property.ParameterValueText);
                    else familyMgr.Set(familyParameter, "");
                }
                else if (theDataType == SpecTypeId.Int.Integer)
                {
                    familyMgr.Set(familyParameter, property.ParameterValueInteger);
                }
                else if ((theDataType == SpecTypeId.Number) || (theDataType == SpecTypeId.Currency))
                {
                    // Number and Currency parameters take the int overload when the request's own
                    // type is Integer, and the double otherwise.
                    if (property.ParameterType == SpecTypeId.Int.Integer)
                        familyMgr.Set(familyParameter, property.ParameterValueInteger);
                    else
                        familyMgr.Set(familyParameter, property.ParameterValueDouble);
                }
                else if (theDataType == SpecTypeId.Boolean.YesNo)
                {
                    // Yes/No family parameters are stored as 1 or 0.
                    int theValue = property.ParameterValueBoolean ? 1 : 0;
                    familyMgr.Set(familyParameter, theValue);
                }
                else if (theDataType == SpecTypeId.String.Url)
                {
                    // URL parameters take the text value directly, with no empty-string
                    // substitute.
                    familyMgr.Set(familyParameter, property.ParameterValueText);
                }
                else
                {
                    // Every other spec type, for example Length, takes the double already in Revit
                    // units when there is one; otherwise SetValueString parses ValueAsString using
                    // the family document's units.
                    if(property.ValueInRevitUnits is double doubleValueInRevitUnits)
                    {
                        familyMgr.Set(familyParameter, doubleValueInRevitUnits);
                    }
                    else
                    {
                        familyMgr.SetValueString(familyParameter, property.ValueAsString);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The caller treats false as a failure for this type; when several types are set,
                // one success is enough.
                asyncContext.LogCritical("SavePropertyToFamily " + ex.Message, -1);
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Applies CAD parameters to a family document. It filters out unchanged values, tries all
        /// changes in one optimistic transaction, and falls back to grouped retries when that is
        /// rejected. It returns true only when no change is left failed.
        /// </summary>
        public async Task<bool> ApplyToFamilyAsync(AsyncContext asyncContext, Document editFamilyDocument, Element element, List<CADInsertedFileParameter>? instanceParameters, string defaultFamilyTypeName)
        {
            Boolean error = false;
            await BimRevitContext.SwitchToAsync();
            // A null list means there is nothing to apply, and that counts as success.
            if (instanceParameters == null) return !error;

            List<ParameterSetterShared.ChangeRequest> changes;
            bool showExtendedLog = false;
            List<ParameterSetterShared.ChangeRequest> permanentFailures = new List<ParameterSetterShared.ChangeRequest>();

            // Requests that are read-only, or whose current family value already equals the new
            // one, are dropped here, so the count below covers only real changes.
            changes = FilterChanges(asyncContext, editFamilyDocument, element, instanceParameters);
            // The optimistic pass runs only with more than one change. With exactly one,
            // ClassifyChanges forms a single group and splits it, and with none the retry loop
            // never runs and the method returns true.
            if (changes.Count > 1)
            {
                var optimisticChangeResult = await ApplyToFamilyInTransactionAsync(asyncContext, editFamilyDocument, element, changes, permanentFailures, showExtendedLog, defaultFamilyTypeName);
                // Permanent failures found during the optimistic pass have been removed from
                // changes and are reported here. The call returns false when any exist.
                if (optimisticChangeResult == ParameterSetterShared.ChangeResult.Accepted)
                {
                    //Our optimistic approach succeeded
                    ParameterSetterShared.ReportSetFailuresAsync(asyncContext, permanentFailures, showExtendedLog);

                    // Success means the batch was accepted and no request failed permanently;
                    // permanent failures are reported but still make the result false.
                    return permanentFailures.Count == 0;
                }
            }

            // Classification works on the changes left after the optimistic pass, which has
            // already removed its permanent failures from this list.
            List<ParameterSetterShared.ChangeGroup> pendingChanges = ClassifyChanges(asyncContext, editFamilyDocument, element, changes);
            // Holds single-change groups that were rejected. They are kept out of the next round
            // and put back only after some other group has been accepted, because that accepted
            // change may be what they depended on.
            List<ParameterSetterShared.ChangeGroup> rejectedChangesButSkipNextTime = new List<ParameterSetterShared.ChangeGroup>();
            // Each round applies every pending group in its own transaction and collects what must
            // be tried again.
            while (pendingChanges.Count > 0)
            {
                List<ParameterSetterShared.ChangeGroup> rejectedChanges = new List<ParameterSetterShared.ChangeGroup>();
                foreach (ParameterSetterShared.ChangeGroup individualChanges in pendingChanges)
                {
                    // The retry passes run with extended logging turned off.
                    ParameterSetterShared.ChangeResult individualResult = await ApplyToFamilyInTransactionAsync(asyncContext, editFamilyDocument, element, individualChanges.Changes, permanentFailures, false, defaultFamilyTypeName);
                    switch (individualResult)
                    {
                        case ParameterSetterShared.ChangeResult.Accepted:
                            // An accepted group releases the parked single changes back into this
                            // round's retry list.
                            rejectedChanges.AddRange(rejectedChangesButSkipNextTime);
                            rejectedChangesButSkipNextTime.Clear();
                            break;
                        case ParameterSetterShared.ChangeResult.Rejected:
                            // A rejected group of one cannot be split further, so it is parked; a
                            // larger group is split and its parts are retried in the next round.
                            if (individualChanges.Count == 1)
                            {
                                rejectedChangesButSkipNextTime.Add(individualChanges);
                            }
                            else
                            {
                                rejectedChanges.AddRange(ParameterSetterShared.Split(individualChanges));
                            }
                            break;
                        // Result values other than Accepted and Rejected leave the group out of
                        // any retry.
                        default:
                            break;
                    }
                }
                // The loop goes on while anything was queued for retry. It ends in a round where
                // no group was rejected, or where every rejected group was a single parked change
                // and none was accepted after it.
                if (rejectedChanges.Count > 0)
                {
                    pendingChanges = rejectedChanges;
                }
                else
                {
                    // Parked changes or permanent failures make the call fail. The permanent
                    // failures are added as one AlmostCertainlyFail group so that everything is
                    // reported in one call.
                    if ((rejectedChanges.Count + rejectedChangesButSkipNextTime.Count > 0) || permanentFailures.Count > 0)
                    {
                        error = true;
                        rejectedChangesButSkipNextTime.Add(new ParameterSetterShared.ChangeGroup(ParameterSetterShared.ChangeSuccessOutlook.AlmostCertainlyFail, permanentFailures));
                        ParameterSetterShared.ReportSetFailuresAsync(asyncContext, rejectedChangesButSkipNextTime, showExtendedLog);
                    }
                    return !error;
                }
            }
            // Reached when classification produced no groups, for example when the filter left no
            // changes.
            return !error;
        }
        /// <summary>
        /// Applies CAD parameters to a placed element in its own document, using the same filter,
        /// optimistic pass and grouped retry loop as ApplyToFamilyAsync.
        /// </summary>
        public async Task<bool> ApplyToFamilyInstanceAsync(AsyncContext asyncContext, Element element, List<CADInsertedFileParameter>? instanceParameter)
        {
            Boolean error = false;
            await BimRevitContext.SwitchToAsync();
            if (instanceParameter == null) return !error;

            List<ParameterSetterShared.ChangeRequest> changes;
            // Extended logging follows the configured operation mode and, unlike the family path,
            // stays on for the retry passes as well.
            bool showExtendedLog = Configuration.OperationMode.ExtendedErrorLog == Configuration.TheConfiguration.Mode;
            List<ParameterSetterShared.ChangeRequest> permanentFailures = new List<ParameterSetterShared.ChangeRequest>();

            // Requests for read-only parameters, and for parameters whose current value already
            // equals the new one, are dropped before anything is written.
            changes = FilterChanges(asyncContext, element, instanceParameter);
            if (changes.Count > 1)
            {
                // Permanent failures are moved from changes into permanentFailures during this
                // call, so the classification below sees only the remainder.
                var optimisticChangeResult = await ApplyToFamilyInstanceInTransactionAsync(asyncContext, element, changes, permanentFailures, showExtendedLog);
                if (optimisticChangeResult == ParameterSetterShared.ChangeResult.Accepted)
                {
                    //Our optimistic approach succeeded
                    ParameterSetterShared.ReportSetFailuresAsync(asyncContext, permanentFailures, showExtendedLog);
                    return permanentFailures.Count == 0;
                }
            }

            // Splits the remaining changes into groups by predicted success, and splits a lone
            // group further, before the retry loop starts.
            List<ParameterSetterShared.ChangeGroup> pendingChanges = ClassifyChanges(asyncContext, element, changes);
            List<ParameterSetterShared.ChangeGroup> rejectedChangesButSkipNextTime = new List<ParameterSetterShared.ChangeGroup>();
            while (pendingChanges.Count > 0)
            {
                List<ParameterSetterShared.ChangeGroup> rejectedChanges = new List<ParameterSetterShared.ChangeGroup>();
                foreach (ParameterSetterShared.ChangeGroup individualChanges in pendingChanges)
                {
                    ParameterSetterShared.ChangeResult individualResult = await ApplyToFamilyInstanceInTransactionAsync(asyncContext, element, individualChanges.Changes, permanentFailures, showExtendedLog);
                    switch (individualResult)
                    {
                        case ParameterSetterShared.ChangeResult.Accepted:
                            // An acceptance puts the parked single changes back into the next
                            // round, because the accepted change may have removed what blocked
                            // them.
                            rejectedChanges.AddRange(rejectedChangesButSkipNextTime);
                            rejectedChangesButSkipNextTime.Clear();
                            break;
                        case ParameterSetterShared.ChangeResult.Rejected:
                            // Groups of one are parked and larger rejected groups are split, as in
                            // the family path.
                            if (individualChanges.Count == 1)
                            {
                                rejectedChangesButSkipNextTime.Add(individualChanges);
                            }
                            else
                            {
                                rejectedChanges.AddRange(ParameterSetterShared.Split(individualChanges));
                            }
                            break;
                        default:
                            break;
                    }
                }
                if (rejectedChanges.Count > 0)
                {
                    pendingChanges = rejectedChanges;
                }
                else
                {
                    // Any change that is still parked, or any permanent failure, turns the result
                    // into false and is reported together in one call.
                    if ((rejectedChanges.Count + rejectedChangesButSkipNextTime.Count > 0) || permanentFailures.Count > 0)
                    {
                        error = true;
                        rejectedChangesButSkipNextTime.Add(new ParameterSetterShared.ChangeGroup(ParameterSetterShared.ChangeSuccessOutlook.AlmostCertainlyFail, permanentFailures));
                        ParameterSetterShared.ReportSetFailuresAsync(asyncContext, rejectedChangesButSkipNextTime, showExtendedLog);
                    }
                    return !error;
                }
            }
            return !error;
        }
        /// <summary>
        /// Finds a shared parameter on the element whose GUID equals the request's GUID. It returns
        /// null when the GUID is empty, when the element is null, or when nothing matches.
        /// </summary>
        internal static Parameter? GetParameter(Element element, ParameterSetterShared.ChangeRequest property)
        {
            try
            {
                var theNewPropertyGuid = property?.ParameterGuid;
                Guid theDefaultPropertyGuid = Guid.Empty;
                // The comparison is on Guid?, so a null request yields null, which differs from
                // Guid.Empty; the loop then runs but no parameter can match.
                if (((theNewPropertyGuid != theDefaultPropertyGuid) && (element != null)))
                {
                    foreach (Autodesk.Revit.DB.Parameter param in element.Parameters)
                    {
                        // Non-shared parameters are rejected by IsShared before their GUID is
                        // read.
                        if ((param.IsShared && (param.GUID == property?.ParameterGuid)) || ((param.IsShared) && (param.GUID.Equals(property?.ParameterGuid))))
                        {
                            return param;
                        }
                    }
                }
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Looks up a parameter on the document's ProjectInformation, first by GUID when one is
        /// set, then by name with LookupParameter, and last by scanning every parameter. It returns
        /// null when the document, its ProjectInformation or the request is null.
        /// </summary>
        internal static Parameter? GetProjectParameter(Document? revitDocument, ParameterSetterShared.ChangeRequest property)
        {
            try
            {
                if (revitDocument?.ProjectInformation == null || property == null)
                {
                    return null;
                }

                Parameter? projectParameter = null;

                if(property.ParameterGuid != Guid.Empty)
                {
                    projectParameter = revitDocument.ProjectInformation.get_Parameter(property.ParameterGuid);
                }

                // Versuche, den Parameter über den Namen zu finden
                if (projectParameter == null)
                {
                    // LookupParameter returns one parameter for the name, and a null result leads
                    // to the full scan below.
                    projectParameter = revitDocument.ProjectInformation.LookupParameter(property.ParameterName);

                    // Wenn der Name-Lookup nicht erfolgreich war
                    if (projectParameter == null)
                    {
                        // Durchsuche alle Parameter als letzte Möglichkeit
                        foreach (Parameter param in revitDocument.ProjectInformation.Parameters)
                        {
                            // The scan keeps the first parameter that matches either by definition
                            // name or by a non-empty shared GUID.
                            if (param.Definition.Name == property.ParameterName)
                            {
                                projectParameter = param;
                                break;
                            }
                            else if (param.IsShared && param.GUID == property.ParameterGuid && property.ParameterGuid != Guid.Empty)
                            {
                                projectParameter = param;
                                break;
                            }
                        }
                    }
                }
                return projectParameter;
            }
            finally
            {

            }
        }
        /// <summary>
        /// Reads the current value of a family parameter into a new CADInsertedFileParameter so it
        /// can be compared with the incoming value. It returns null when there is no family
        /// manager, when no parameter is found, or when an exception occurs, which is logged.
        /// </summary>
        private static CADInsertedFileParameter? GetFamilyParameter(AsyncContext asyncContext, Document? editFamilyDocument, Element element, ParameterSetterShared.ChangeRequest property)
        {
            FamilyParameter? familyParameter = null;
            CADInsertedFileParameter? nxcsspara = null;

            try
            {
                FamilyManager? familyMgr = editFamilyDocument?.FamilyManager;
                if (familyMgr == null) return null;

                // The GUID lookup comes first, and the name lookup runs only when that finds
                // nothing and the name is not blank.
                if (property.ParameterGuid != Guid.Empty)
                {
                    familyParameter = familyMgr.get_Parameter(property.ParameterGuid);
                }
                if ((familyParameter == null) && (!string.IsNullOrWhiteSpace(property.ParameterName)))
                {
                    familyParameter = familyMgr.get_Parameter(property.ParameterName);
                }

                if (familyParameter != null)
                {
                    nxcsspara = new CADInsertedFileParameter();
                    nxcsspara.ParameterName = property.ParameterName;
                    nxcsspara.ParameterGuid = property.ParameterGuid;
                    // The value is read through the family manager together with the element, and
                    // the request's IsTypeParameter flag decides how it is read.
                    nxcsspara.SetParameterValueFromRevit(element, familyParameter, familyMgr, property.IsTypeParameter);
                }
            }
            catch (Exception ex)
            {
                asyncContext.LogCritical("ParameterFromFamily " + ex.Message, -1);
                return null;
            }
            return nxcsspara;
        }
        /// <summary>
        /// Reads an element parameter's current value into a new CADInsertedFileParameter,
        /// resolving it in this order: the IFC built-in parameter, the name, then a non-empty GUID.
        /// Any exception is logged and yields null.
        /// </summary>
        private static CADInsertedFileParameter? GetFamilyInstanceParameter(AsyncContext asyncContext, Element element, ParameterSetterShared.ChangeRequest property)
        {
            Parameter? parameter = null;
            CADInsertedFileParameter? nxcsspara = null;
            try
            {
                parameter = ParameterSetterShared.GetRevitIFCBuiltInParameter(element, property);
                if (parameter == null)
                {
                    // A null element leaves the parameter null and moves on to the next lookup
                    // instead of throwing.
                    parameter = element?.LookupParameter(property.ParameterName);
                }
                if ((parameter == null)&&(property.ParameterGuid != Guid.Empty))
                {
                    parameter = element?.get_Parameter(property.ParameterGuid);
                }
                if (parameter != null)
                {
                    nxcsspara = new CADInsertedFileParameter();
                    nxcsspara.ParameterName = property.ParameterName;
                    nxcsspara.ParameterGuid = property.ParameterGuid;
                    nxcsspara.SetParameterValueFromRevit(parameter, property.IsTypeParameter);
                }
            }
            catch (Exception ex)
            {
                asyncContext.LogCritical("ParameterFroFamilyInstance " + ex.Message, -1);
                return null;
            }
            return nxcsspara;
        }
        /// <summary>
        /// Builds the list of requests that still need writing to the family. Parameters that do
        /// not exist yet are kept so the save path can create them, read-only parameters on either
        /// side are dropped, and equal values are dropped. An exception is logged and drops only
        /// that one request.
        /// </summary>
        private static List<ParameterSetterShared.ChangeRequest> FilterChanges(AsyncContext asyncContextForLogging, Document? editFamilyDocument, Element element, List<CADInsertedFileParameter> changes)
        {
            List<ParameterSetterShared.ChangeRequest> toDo = new List<ParameterSetterShared.ChangeRequest>();
            foreach (CADInsertedFileParameter property in changes)
            {
                try
                {
                    CADInsertedFileParameter xcsspara;
                    xcsspara = GetFamilyParameter(asyncContextForLogging, editFamilyDocument, element, new ParameterSetterShared.ChangeRequest(property));
                    if (xcsspara == null)
                    {
                        // A request for a missing parameter is built without a current value,
                        // because there is nothing to compare against.
                        toDo.Add(new ParameterSetterShared.ChangeRequest(property));
                        continue;
                    }
                    if (xcsspara.IsReadOnlyParameter || property.IsReadOnlyParameter) continue;
                    // CompareValue decides equality between the incoming value and the value read
                    // from the family, and equal values need no write.
                    if (CADInsertedFileParameter.CompareValue(property, xcsspara)) continue;
                    // Copies the family parameter's type-or-instance kind onto the caller's CAD
                    // parameter object, so the request made next carries the kind that really
                    // exists in the family.
                    property.IsTypeParameter = xcsspara.IsTypeParameter;
                    toDo.Add(new ParameterSetterShared.ChangeRequest(property, xcsspara));
                }
                catch (Exception ex)
                {
                    asyncContextForLogging.LogCritical(ex.Message, -1);
                }
            }
            return toDo;
        }
        /// <summary>
        /// Does the same filtering against the parameters of a placed element.
        /// </summary>
        private static List<ParameterSetterShared.ChangeRequest> FilterChanges(AsyncContext asyncContextForLogging, Element element, List<CADInsertedFileParameter> changes)
        {
            List<ParameterSetterShared.ChangeRequest> toDo = new List<ParameterSetterShared.ChangeRequest>();
            foreach (CADInsertedFileParameter property in changes)
            {
                try
                {
                    CADInsertedFileParameter parameter;
                    parameter = GetFamilyInstanceParameter(asyncContextForLogging, element, new ParameterSetterShared.ChangeRequest(property));
                    if (parameter == null)
                    {
                        toDo.Add(new ParameterSetterShared.ChangeRequest(property));
                        continue;
                    }
                    // Read-only on either side drops the request, in the same way as the family
                    // variant.
                    if (parameter.IsReadOnlyParameter || property.IsReadOnlyParameter) continue;
                    if (CADInsertedFileParameter.CompareValue(property, parameter)) continue;
                    // The caller's CAD parameter takes on the element parameter's type-or-instance
                    // kind before the request is built.
                    property.IsTypeParameter = parameter.IsTypeParameter;
                    toDo.Add(new ParameterSetterShared.ChangeRequest(property, parameter));
                }
                catch (Exception ex)
                {
                    asyncContextForLogging.LogCritical(ex.Message, -1);
                }
            }
            return toDo;
        }
        /// <summary>
        /// Predicts how likely each family change is to succeed. Missing parameters and non-numeric
        /// types go into LikelyToSucceed. A numeric value whose current value is zero or has the
        /// same sign goes into PossiblyOk, a nonzero value set to zero into ProbablyFail, and a
        /// sign flip into AlmostCertainlyFail. Empty groups are left out, and the rest keep that
        /// order.
        /// </summary>
        private static List<ParameterSetterShared.ChangeGroup> ClassifyChanges(AsyncContext asyncContext, Document? editFamilyDocument, Element element, List<ParameterSetterShared.ChangeRequest> changes)
        {
            List<ParameterSetterShared.ChangeRequest> newChanges = new List<ParameterSetterShared.ChangeRequest>();
            List<ParameterSetterShared.ChangeRequest> sameSignChanges = new List<ParameterSetterShared.ChangeRequest>();
            List<ParameterSetterShared.ChangeRequest> zeroChanges = new List<ParameterSetterShared.ChangeRequest>();
            List<ParameterSetterShared.ChangeRequest> differentSignChanges = new List<ParameterSetterShared.ChangeRequest>();
            foreach (ParameterSetterShared.ChangeRequest change in changes)
            {
                try
                {
                    CADInsertedFileParameter? parameter = GetFamilyParameter(asyncContext, editFamilyDocument, element, change);
                    if (parameter == null)
                    {
                        newChanges.Add(change);
                    }
                    else
                    {
                        if ((parameter.ParameterType == CADInsertedFileParameter.CADInsertedFileInstanceParameterType.GenericDouble) || (parameter.ParameterType == CADInsertedFileParameter.CADInsertedFileInstanceParameterType.mmLength))
                        {
                            // The sign test uses the product: current 5.0 to new 3.0 gives 15, so
                            // PossiblyOk, and current 0.0 to new -2.0 is also PossiblyOk because
                            // the current value is zero. Current 5.0 to new 0.0 gives 0, so
                            // ProbablyFail, and current 5.0 to new -3.0 gives -15, so
                            // AlmostCertainlyFail.
                            if ((parameter.ParameterValueDouble == 0.0) || (((parameter.ParameterValueDouble * change.ParameterValueDouble) > 0.0)))
                            {
                                sameSignChanges.Add(change);
                            }
                            else
                            {
                                if (change.ParameterValueDouble == 0.0)
                                {
                                    zeroChanges.Add(change);
                                }
                                else
                                {
                                    differentSignChanges.Add(change);
                                }
                            }
                        }
                        else
                        {
                            if (parameter.ParameterType == CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Integer)
                            {
                                // Integer parameters follow the same rule: current 4 to new 7 is
                                // PossiblyOk, 4 to 0 is ProbablyFail, and 4 to -1 is
                                // AlmostCertainlyFail.
                                if ((parameter.ParameterValueInteger == 0) || (((parameter.ParameterValueInteger * change.ParameterValueInteger) > 0)))
                                {
                                    sameSignChanges.Add(change);
                                }
                                else
                                {
                                    if (change.ParameterValueInteger == 0)
                                    {
                                        zeroChanges.Add(change);
                                    }
                                    else
                                    {
                                        differentSignChanges.Add(change);
                                    }
                                }
                            }
                            else
                            {
                                // Types that are neither double, mm-length nor integer, such as
                                // text or Yes/No, have no sign to compare and count as likely to
                                // succeed.
                                newChanges.Add(change);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A change that throws here is logged and left out of every group, so the
                    // retry loop never attempts it.
                    asyncContext?.LogCritical("ClassifyChanges " + ex.Message, -1);
                }
            }
            List<ParameterSetterShared.ChangeGroup> classifiedChanges = new List<ParameterSetterShared.ChangeGroup>();
            if (newChanges.Count > 0) classifiedChanges.Add(new ParameterSetterShared.ChangeGroup(ParameterSetterShared.ChangeSuccessOutlook.LikelyToSucceed, newChanges));
            if (sameSignChanges.Count > 0) classifiedChanges.Add(new ParameterSetterShared.ChangeGroup(ParameterSetterShared.ChangeSuccessOutlook.PossiblyOk, sameSignChanges));
            if (zeroChanges.Count > 0) classifiedChanges.Add(new ParameterSetterShared.ChangeGroup(ParameterSetterShared.ChangeSuccessOutlook.ProbablyFail, zeroChanges));
            if (differentSignChanges.Count > 0) classifiedChanges.Add(new ParameterSetterShared.ChangeGroup(ParameterSetterShared.ChangeSuccessOutlook.AlmostCertainlyFail, differentSignChanges));
            // A single non-empty group holds every remaining change, the same set the optimistic
            // pass ran as a whole, so it is split before the retries start.
            if (classifiedChanges.Count == 1)
            {
                return ParameterSetterShared.Split(classifiedChanges[0]);
            }
            else return classifiedChanges;
        }
        /// <summary>
        /// Applies the same classification and ordering to the current values of a placed element's
        /// parameters.
        /// </summary>
        private static List<ParameterSetterShared.ChangeGroup> ClassifyChanges(AsyncContext asyncContext, Element element, List<ParameterSetterShared.ChangeRequest> changes)
        {
            List<ParameterSetterShared.ChangeRequest> newChanges = new List<ParameterSetterShared.ChangeRequest>();
            List<ParameterSetterShared.ChangeRequest> sameSignChanges = new List<ParameterSetterShared.ChangeRequest>();
            List<ParameterSetterShared.ChangeRequest> zeroChanges = new List<ParameterSetterShared.ChangeRequest>();
            List<ParameterSetterShared.ChangeRequest> differentSignChanges = new List<ParameterSetterShared.ChangeRequest>();
            foreach (ParameterSetterShared.ChangeRequest change in changes)
            {
                try
                {
                    // The current value is resolved through the IFC, name and GUID lookup, and a
                    // parameter that cannot be found counts as a new change.
                    CADInsertedFileParameter? parameter = GetFamilyInstanceParameter(asyncContext, element, change);
                    if (parameter == null)
                    {
                        newChanges.Add(change);
                    }
                    else
                    {
                        if ((parameter.ParameterType == CADInsertedFileParameter.CADInsertedFileInstanceParameterType.GenericDouble) || (parameter.ParameterType == CADInsertedFileParameter.CADInsertedFileInstanceParameterType.mmLength))
                        {
                            if ((parameter.ParameterValueDouble == 0.0) || (((parameter.ParameterValueDouble * change.ParameterValueDouble) > 0.0)))
                            {
                                sameSignChanges.Add(change);
                            }
                            else
                            {
                                if (change.ParameterValueDouble == 0.0)
                                {
                                    zeroChanges.Add(change);
                                }
                                else
                                {
                                    differentSignChanges.Add(change);
                                }
                            }
                        }
                        else
                        {
                            if (parameter.ParameterType == CADInsertedFileParameter.CADInsertedFileInstanceParameterType.Integer)
                            {
                                if ((parameter.ParameterValueInteger == 0) || (((parameter.ParameterValueInteger * change.ParameterValueInteger) > 0)))
                                {
                                    sameSignChanges.Add(change);
                                }
                                else
                                {
                                    if (change.ParameterValueInteger == 0)
                                    {
                                        zeroChanges.Add(change);
                                    }
                                    else
                                    {
                                        differentSignChanges.Add(change);
                                    }
                                }
                            }
                            else
                            {
                                newChanges.Add(change);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    asyncContext?.LogCritical("ClassifyChanges " + ex.Message, -1);
                }
            }
            List<ParameterSetterShared.ChangeGroup> classifiedChanges = new List<ParameterSetterShared.ChangeGroup>();
            if (newChanges.Count > 0) classifiedChanges.Add(new ParameterSetterShared.ChangeGroup(ParameterSetterShared.ChangeSuccessOutlook.LikelyToSucceed, newChanges));
            if (sameSignChanges.Count > 0) classifiedChanges.Add(new ParameterSetterShared.ChangeGroup(ParameterSetterShared.ChangeSuccessOutlook.PossiblyOk, sameSignChanges));
            if (zeroChanges.Count > 0) classifiedChanges.Add(new ParameterSetterShared.ChangeGroup(ParameterSetterShared.ChangeSuccessOutlook.ProbablyFail, zeroChanges));
            if (differentSignChanges.Count > 0) classifiedChanges.Add(new ParameterSetterShared.ChangeGroup(ParameterSetterShared.ChangeSuccessOutlook.AlmostCertainlyFail, differentSignChanges));
            // As in the family variant, a lone group is split so that the first retry round does
            // not repeat the whole set.
            if (classifiedChanges.Count == 1)
            {
                return ParameterSetterShared.Split(classifiedChanges[0]);
            }
            else return classifiedChanges;
        }
        /// <summary>
        /// Writes one change to an element inside an open transaction. It resolves the target in
        /// this order: the IFC built-in setter, the parameter name, the shared GUID, then the
        /// element's copy of a matching project parameter. An exception is logged as a
        /// TemporaryFailure.
        /// </summary>
        private CADInsertedFileParameter.SetResult SavePropertyToFamilyInstance(AsyncContext asyncContext, Element element, ParameterSetterShared.ChangeRequest property)
        {
            try
            {
                // A request handled by the IFC built-in setter counts as done, and no other lookup
                // runs.
                if (ParameterSetterShared.SetRevitIFCBuiltInParameter(element, property)) return CADInsertedFileParameter.SetResult.Success;
                Parameter? parameter = element.LookupParameter(property.ParameterName);
                Parameter? projectParameter = null;
                if (parameter == null)
                {
                    parameter = GetParameter(element, property);
                    if (parameter == null)
                    {
                        // The project parameter is searched in this class's RevitDocument, and its
                        // definition is then used to get that parameter from the element.
                        projectParameter = GetProjectParameter(RevitDocument, property);
                        if(projectParameter != null)
                        {
                            parameter = element.get_Parameter(projectParameter.Definition);
                        }
                    }
                }
                // A target that cannot be found counts as a Success, so it is neither retried nor
                // reported.
                if (parameter == null)
                    return CADInsertedFileParameter.SetResult.Success;
                return SaveProperty(asyncContext, element, property, parameter);
            }
            catch (Exception ex)
            {
                asyncContext.LogCritical("SavePropertyToFamilyInstance " + ex.Message, -1);
                return CADInsertedFileParameter.SetResult.TemporaryFailure;
            }
        }
        /// <summary>
        /// Writes one change into a family document through its FamilyManager, creating the family
        /// parameter if it is missing and setting it on the current type or on all types. Without a
        /// family manager it falls back to the element's own parameters through SaveProperty.
        /// </summary>
        private CADInsertedFileParameter.SetResult SavePropertyToFamily(AsyncContext asyncContext, Document? editFamilyDocument, Element element, ParameterSetterShared.ChangeRequest property, string defaultFamilyTypeName, bool showExtendedLog)
        {
            try
            {
                // Catch problems with parameter LDX_TYP
                if (property.ParameterName.ToUpperInvariant() == Helper.MibeRioLDXTypeParameterName.ToUpperInvariant()) return CADInsertedFileParameter.SetResult.Success;


                FamilyParameter? familyParameter = null;
                FamilyParameter? familyParameterToRename = null;
                Parameter? parameter = null;
                Parameter? projectParameter = null;

                // A change handled by the IFC built-in setter needs no family parameter.
                if (ParameterSetterShared.SetRevitIFCBuiltInParameter(element, property)) return CADInsertedFileParameter.SetResult.Success;

                FamilyManager? familyMgr = editFamilyDocument?.FamilyManager;
                // Element parameters are searched, by name and then by shared GUID, only when
                // there is no family manager.
                if (familyMgr == null)
                {
                    parameter = element.LookupParameter(property.ParameterName);
                    if (parameter == null)
                    {
                        parameter = GetParameter(element, property);
                    }
                }

                if (parameter == null)
                {
                    // Without a family manager and without an element parameter there is nowhere
                    // to write, which is a permanent failure.
                    if (familyMgr == null) return CADInsertedFileParameter.SetResult.PermanentFailure;

                    // Family lookup order: GUID, then the non-blank name, then the definition of a
                    // matching project parameter.
                    string theParameterName = property.ParameterName;
                    if (property.ParameterGuid != Guid.Empty)
                    {
                        familyParameter = familyMgr.get_Parameter(property.ParameterGuid);
                    }
                    if ((familyParameter == null) && (!string.IsNullOrWhiteSpace(theParameterName)))
                    {
                        familyParameter = familyMgr.get_Parameter(theParameterName);
                    }

                    if (familyParameter == null)
                    {
                        projectParameter = GetProjectParameter(RevitDocument, property);
                        if (projectParameter != null)
                        {
                            familyParameter = familyMgr.get_Parameter(projectParameter.Definition);
                        }
                    }

                    if (familyParameter != null)
                    {
                        familyParameterToRename = familyParameter;
                    }
                }

                if (parameter == null)
                {
                    if (familyParameter == null)
                    {
                        try
                        {
                            // A project parameter found earlier supplies the name, group and data
                            // type for the new family parameter. Otherwise the request's name and
                            // type are used, with Text spec going to the Text group, Length to the
                            // Geometry group and everything else to a default ForgeTypeId. The new
                            // parameter is an instance parameter unless the request is a type
                            // parameter.
                            if (projectParameter != null)
                            {
                                // Projektparameternutzen bei Verwendung von Shared Parameters
                                var def = projectParameter.Definition;
                                familyParameter = familyMgr.AddParameter(def.Name, def.GetGroupTypeId(), def.GetDataType(), !property.IsTypeParameter);
                            }
                            else
                            {
                                // Fallback zu bestehendem Code
                                ForgeTypeId groupToAddNewParametersTo = new ForgeTypeId();
                                if (property.ParameterType == SpecTypeId.String.Text)
                                    groupToAddNewParametersTo = GroupTypeId.Text;
                                else if (property.ParameterType == SpecTypeId.Length)
                                    groupToAddNewParametersTo = GroupTypeId.Geometry;
                                familyParameter = familyMgr.AddParameter(property.ParameterName, groupToAddNewParametersTo, property.ParameterType, !property.IsTypeParameter);
                            }
                        }
                        finally
                        {
                        }
                    }
                    // New 'SafeToAdd' check for 'IsReadOnly' to avoid Revit crash.
                    if (familyParameter.IsReadOnly || familyParameter.IsDeterminedByFormula)
                    {
                        // Read-only and formula-driven family parameters are never written and
                        // count as permanent failures.
                        return CADInsertedFileParameter.SetResult.PermanentFailure;
                    }
                    // Only a definition that is not an InternalDefinition, or whose
                    // BuiltInParameter casts to -1, gets the request name set as its description.
                    var theG = familyParameter.Definition as InternalDefinition;
                    if ((theG == null) || ((int)theG.BuiltInParameter == -1)) familyMgr.SetDescription(familyParameter, property.ParameterName);

                    bool worked;
                    // With a current type the value is set once. Without one, an empty family
                    // first gets a new type with the default name, while a family with types gets
                    // the value in each type in turn.
                    if (familyMgr.CurrentType != null)
                    {
                        worked = SetParameterValue(asyncContext, familyMgr, familyParameter, property, showExtendedLog);
                    }
                    else
                    {
                        if (familyMgr.Types.Size == 0)
                        {
                            familyMgr.NewType(defaultFamilyTypeName);
                            worked = SetParameterValue(asyncContext, familyMgr, familyParameter, property, showExtendedLog);
                        }
                        else
                        {
                            bool atTipsOneSettingWorked = false;
                            // One working type is enough: with three types where one Set fails and
                            // two succeed, worked ends up true.
                            foreach (FamilyType familyType in familyMgr.Types)
                            {
                                // After this loop the current type is the last one visited, and
                                // that is the type the rename below applies to.
                                familyMgr.CurrentType = familyType;
                                if (SetParameterValue(asyncContext, familyMgr, familyParameter, property, showExtendedLog)) atTipsOneSettingWorked = true;
                            }
                            worked = atTipsOneSettingWorked;
                        }
                        // The current type is renamed to the default name only when the names
                        // differ, and a failed rename is logged as an error without changing the
                        // result.
                        if (familyMgr.CurrentType.Name != defaultFamilyTypeName)
                        {
                            try
                            {
                                familyMgr.RenameCurrentType(defaultFamilyTypeName);
                            }
                            catch (Exception ex)
                            {
                                asyncContext.LogError(ex.Message, -1);
                            }
                        }
                    }
                    if (worked) return CADInsertedFileParameter.SetResult.Success;
                    return CADInsertedFileParameter.SetResult.PermanentFailure;
                }
                else
                {
                    // An element parameter found through the fallback lookup is written by
                    // SaveProperty in the element's own document.
                    return SaveProperty(asyncContext, element, property, parameter);
                }
            }
            catch (Exception ex)
            {
                asyncContext.LogCritical("Set family Parameter: " + ex.Message, -1);
                // One particular HResult is treated as a permanent failure, and every other
                // exception is temporary, so its change is retried in a smaller group.
                switch (ex.HResult)
                {
                    case -2146233088:
                        return CADInsertedFileParameter.SetResult.PermanentFailure;
                    default:
                        break;
                }

                return CADInsertedFileParameter.SetResult.TemporaryFailure;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Applies a list of changes to an element in one transaction on element.Document.
        /// Permanent failures are collected and moved out of changes, and a temporary failure or an
        /// exception stops the loop and returns Rejected.
        /// </summary>
        private async Task<ParameterSetterShared.ChangeResult> ApplyToFamilyInstanceInTransactionAsync(AsyncContext asyncContext, Element element, List<ParameterSetterShared.ChangeRequest>? changes, List<ParameterSetterShared.ChangeRequest> permanentFailures, bool showExtendedLog)
        {
            await BimRevitContext.SwitchToAsync();
            List<ParameterSetterShared.ChangeRequest> newPermanentFailures = new List<ParameterSetterShared.ChangeRequest>();
            ParameterSetterShared.ChangeResult ret = ParameterSetterShared.ChangeResult.Accepted;
            // No changes or no element means there is nothing to do, which counts as Accepted
            // without a transaction.
            if ((changes == null) || (changes.Count == 0) || (element == null)) return ParameterSetterShared.ChangeResult.Accepted;

            try
            {
                using (var parameterTransaction = await BimRevitContext.GetTransactionAsync(asyncContext, element.Document, "FamilyInstanceParameterTransaction"))
                {
                    try
                    {
                        parameterTransaction.Start();
                        // A fresh ErrorSwallower is installed for the transaction before any
                        // change is written.
                        FailureHandlingOptions failOpt = parameterTransaction.GetFailureHandlingOptions();
                        failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                        parameterTransaction.SetFailureHandlingOptions(failOpt);

                        foreach (ParameterSetterShared.ChangeRequest requestedChange in changes)
                        {
                            try
                            {
                                CADInsertedFileParameter.SetResult result = SavePropertyToFamilyInstance(asyncContext, element, requestedChange);
                                switch (result)
                                {
                                    case CADInsertedFileParameter.SetResult.Success:
                                        break;
                                    case CADInsertedFileParameter.SetResult.TemporaryFailure:
                                        // The early return still runs both finally blocks, so
                                        // Commit is called and the permanent failures collected so
                                        // far are moved out.
                                        return ParameterSetterShared.ChangeResult.Rejected;
                                    case CADInsertedFileParameter.SetResult.PermanentFailure:
                                        // A permanent failure does not stop the loop, and the rest
                                        // of the changes are still attempted in this transaction.
                                        newPermanentFailures.Add(requestedChange);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch
                            {
                                return ParameterSetterShared.ChangeResult.Rejected;
                            }
                        }
                    }
                    finally
                    {
                        // Commit runs on every exit from the inner block, including the early
                        // returns.
                        parameterTransaction.Commit();
                    }
                }
            }
            catch (RevitTransactionWrapper.TransactionException)
            {
                // Only the wrapper's TransactionException is turned into Rejected, and any other
                // exception goes to the caller after the finally block below.
                ret = ParameterSetterShared.ChangeResult.Rejected;
            }
            finally
            {
                // Moves each permanent failure into the caller's shared list and removes it from
                // changes, which is the group's own list, so no later retry attempts it.
                foreach (ParameterSetterShared.ChangeRequest failure in newPermanentFailures)
                {
                    permanentFailures.Add(failure);
                    changes.Remove(failure);
                }
            }
            return ret;
        }

        /// <summary>
        /// Applies a list of changes to a family document in one transaction, with the same
        /// handling of results as the element variant, and returns Accepted for no changes or no
        /// family document.
        /// </summary>
        private async Task<ParameterSetterShared.ChangeResult> ApplyToFamilyInTransactionAsync(AsyncContext asyncContext, Document? editFamilyDocument, Element element, List<ParameterSetterShared.ChangeRequest>? changes, List<ParameterSetterShared.ChangeRequest> permanentFailures, bool showExtendedLog, string defaultFamilyTypeName)
        {
            await BimRevitContext.SwitchToAsync();
            List<ParameterSetterShared.ChangeRequest> newPermanentFailures = new List<ParameterSetterShared.ChangeRequest>();
            ParameterSetterShared.ChangeResult ret = ParameterSetterShared.ChangeResult.Accepted;
            if ((changes == null) || (changes.Count == 0) || (editFamilyDocument == null)) return ParameterSetterShared.ChangeResult.Accepted;

            try
            {

                // When the element is not the owner family of the family document, a second
                // transaction is also opened on element.Document, so writes that fall back to the
                // element's parameters have a transaction there.
                bool startTwoTransactions = editFamilyDocument.OwnerFamily.Id != element.Id;
                using (var parameterTransaction = await BimRevitContext.GetTransactionAsync(asyncContext, editFamilyDocument, $"familyParameterTransaction"))
                {
                    try
                    {
                        parameterTransaction.Start();
                        FailureHandlingOptions failOpt = parameterTransaction.GetFailureHandlingOptions();
                        failOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                        parameterTransaction.SetFailureHandlingOptions(failOpt);

                        if (startTwoTransactions)
                        {
                            // The element transaction is nested inside the family transaction and
                            // gets its own ErrorSwallower.
                            using (var elementParameterTransaction = await BimRevitContext.GetTransactionAsync(asyncContext, element.Document, $"elementParameterTransaction"))
                            {
                                try
                                {
                                    elementParameterTransaction.Start();

                                    FailureHandlingOptions elemFailOpt = elementParameterTransaction.GetFailureHandlingOptions();
                                    elemFailOpt.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                                    elementParameterTransaction.SetFailureHandlingOptions(elemFailOpt);

                                    foreach (ParameterSetterShared.ChangeRequest requestedChange in changes)
                                    {
                                        try
                                        {
                                            // Each change is saved to the family, and the result
                                            // is sorted exactly as in the branch without a second
                                            // transaction.
                                            CADInsertedFileParameter.SetResult result = SavePropertyToFamily(asyncContext, editFamilyDocument, element, requestedChange, defaultFamilyTypeName, showExtendedLog);
                                            switch (result)
                                            {
                                                case CADInsertedFileParameter.SetResult.Success:
                                                    break;
                                                case CADInsertedFileParameter.SetResult.TemporaryFailure:
                                                    return ParameterSetterShared.ChangeResult.Rejected;
                                                case CADInsertedFileParameter.SetResult.PermanentFailure:
                                                    newPermanentFailures.Add(requestedChange);
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                        catch
                                        {
                                            return ParameterSetterShared.ChangeResult.Rejected;
                                        }
                                    }
                                }
                                finally
                                {
                                    // The inner transaction commits in its finally, before the
                                    // outer family transaction commits.
                                    elementParameterTransaction.Commit();
                                }
                            }
                        }
                        else
                        {
                            // When the element is the owner family itself, all changes run under
                            // the family transaction alone.
                            foreach (ParameterSetterShared.ChangeRequest requestedChange in changes)
                            {
                                try
                                {
                                    CADInsertedFileParameter.SetResult result = SavePropertyToFamily(asyncContext, editFamilyDocument, element, requestedChange, defaultFamilyTypeName, showExtendedLog);
                                    switch (result)
                                    {
                                        case CADInsertedFileParameter.SetResult.Success:
                                            break;
                                        case CADInsertedFileParameter.SetResult.TemporaryFailure:
                                            return ParameterSetterShared.ChangeResult.Rejected;
                                        case CADInsertedFileParameter.SetResult.PermanentFailure:
                                            newPermanentFailures.Add(requestedChange);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                catch
                                {
                                    return ParameterSetterShared.ChangeResult.Rejected;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The family transaction commits on every exit from the inner block,
                        // including early returns.
                        parameterTransaction.Commit();
                    }
                }
            }
            catch (RevitTransactionWrapper.TransactionException)
            {
                // A TransactionException from either transaction makes the whole batch Rejected,
                // so the caller retries it in smaller groups.
                ret = ParameterSetterShared.ChangeResult.Rejected;
            }
            finally
            {
                // Permanent failures leave changes in every case, Accepted or Rejected, so split
                // groups built from this list never contain them.
                foreach (ParameterSetterShared.ChangeRequest failure in newPermanentFailures)
                {
                    permanentFailures.Add(failure);
                    changes.Remove(failure);
                }
            }
            return ret;
        }
    }
}
