/*
 * Syncs one imported CAD file instance with the Revit family instance it is linked to, for a
 * session that must run in the Revit API context. It reads the instance's top and base levels back
 * into the XML record, reapplies them for columns, then moves and rotates the collected root to
 * match the record's stored coordinate system. Once placement is done it hands over to the
 * overload that takes the element, then passes every instance and type parameter to
 * DocumentParameters. Each Revit change runs in its own transaction, and any exception is logged,
 * which makes the call return false.
 */
using System;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using MibeRio.LDBIM.Import.XML;
using MibeRio.LDBIM.Import.Common.Async;

namespace MibeRio.LDBIM.Import
{
    public partial class LDBIMImportSession : OfflineSession
    {
        /*
         * Returns shallow success
         * This method must be run in the Revit API context!
         */
        public async Task<bool> ApplyParametersAsync(AsyncContext asyncContext, XML.CADInsertedFile cadInsertedFile, XML.CADInsertedFileInstance insertedFileInstance, string defaultFamilyTypeName, bool onlyOne)
        {
            try
            {
                // An ID of "-1" or a blank ID means no family instance is linked, so everything is
                // skipped and the method still returns true.
                if ((insertedFileInstance.RevitFamilyInstanceID != "-1") && (!string.IsNullOrWhiteSpace(insertedFileInstance.RevitFamilyInstanceID)))
                {
                    var thisInstance = GetFamilyInstanceElement(insertedFileInstance);

                    if (thisInstance == null)
                    {
                        // The element is gone, so the record is flagged and its ID is reset to
                        // "-1", which makes the check above skip it on later calls.
                        insertedFileInstance.Status |= CADFileInstanceStates.FamilyInstanceNoMoreAvailable;
                        insertedFileInstance.RevitFamilyInstanceID = "-1";
                        return false;
                    }

                    // Parameter and transform work below only runs after the root is collected
                    // here.
                    var collectedRoot = Helper.SetReferredEaxCompRoot(RevitDocument, insertedFileInstance, thisInstance);
                    {
                        // top Level
                        Parameter relevantParameterTop = thisInstance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM); // -1001351

                        if (relevantParameterTop != null)
                        {
                            // The stored level reference is the level element's UniqueId, not its
                            // ElementId. An ID that resolves to no element stores "-1". If the
                            // parameter itself is missing, the field keeps its old value.
                            if (relevantParameterTop.AsElementId() != null)
                            {
                                Element e = RevitDocument.GetElement(relevantParameterTop.AsElementId());
                                if (e != null)
                                {
                                    insertedFileInstance.ReferredRevitTopLevelId = e.UniqueId;
                                }
                                else
                                {
                                    insertedFileInstance.ReferredRevitTopLevelId = "-1";
                                }
                            }
                            else
                            {
                                insertedFileInstance.ReferredRevitTopLevelId = "-1";
                            }
                        }
                    }
                    {
                        // base Level
                        Parameter relevantParameterBase = thisInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM); // -1001350

                        if (relevantParameterBase != null)
                        {
                            if (relevantParameterBase.AsElementId() != null)
                            {
                                Element e = RevitDocument.GetElement(relevantParameterBase.AsElementId());
                                if (e != null)
                                {
                                    insertedFileInstance.ReferredRevitBaseLevelId = e.UniqueId;
                                }
                                else
                                {
                                    insertedFileInstance.ReferredRevitBaseLevelId = "-1";
                                }
                            }
                            else
                            {
                                insertedFileInstance.ReferredRevitBaseLevelId = "-1";
                            }
                        }
                    }

                    // Manage the frankenstein column problems
                    if (cadInsertedFile.StructuralType == XML.RevitStructuralType.Column)
                    {
                        // The level IDs were just read from this instance, so columns get their
                        // own levels written back, together with the offsets stored in the record.
                        // Each set call takes asyncContext, which lets it run its own transaction.
                        if ((insertedFileInstance.ReferredRevitTopLevelId != "-1") && (!string.IsNullOrWhiteSpace(insertedFileInstance.ReferredRevitTopLevelId)))
                        {
                            // top Level
                            TransactionSetBuiltInElementIdParameter(asyncContext, thisInstance, BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, insertedFileInstance.ReferredRevitTopLevelId); // -1001351
                            TransactionSetBuiltInDoubleParameter(asyncContext, thisInstance, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, insertedFileInstance.ReferredRevitTopLevelIdOffset); // -1001358
                        }

                        if ((insertedFileInstance.ReferredRevitBaseLevelId != "-1") && (!string.IsNullOrWhiteSpace(insertedFileInstance.ReferredRevitBaseLevelId)))
                        {
                            // base Level
                            TransactionSetBuiltInElementIdParameter(asyncContext, thisInstance, BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, insertedFileInstance.ReferredRevitBaseLevelId); // -1001350
                            TransactionSetBuiltInDoubleParameter(asyncContext, thisInstance, BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, insertedFileInstance.ReferredRevitBaseLevelIdOffset); // -1001357
                        }
                    }

                    // needsTransform becomes true when the root differs from the stored coordinate
                    // system in X, Y or Z position or in rotation. Each difference is tested with
                    // HideVec.IsZeroStatic.
                    bool needsTransform = false;
                    var originLength = 0.0;
                    var hideCS = insertedFileInstance.GetCompRefRootWorldSerializer();
                    var hideVec = hideCS?.GetXAxis();
                    // The target angle is the direction of the system's X axis in the XY plane, in
                    // radians. For example, an X axis of (0, 1, 0) gives Atan2(1, 0) = π/2.
                    var origin = hideVec != null ? Math.Atan2(hideVec.Y, hideVec.X) : 0.0;
                    // location is non-null whenever hideCS is non-null, so it is safe to use
                    // inside the block below.
                    var location = hideCS != null ? Helper.GetLocationFromMillimeter(hideCS.R0.X, hideCS.R0.Y, hideCS.R0.Z) : null;

                    // With no stored coordinate system or no collected root, nothing is compared
                    // and needsTransform stays false.
                    if (collectedRoot != null && hideCS != null && hideVec != null)
                    {
                        if (!HideVec.IsZeroStatic(collectedRoot.Point.X - location.X))
                            needsTransform = true;

                        if (!HideVec.IsZeroStatic(collectedRoot.Point.Y - location.Y))
                            needsTransform = true;

                        if (!HideVec.IsZeroStatic(collectedRoot.Point.Z - location.Z))
                            needsTransform = true;

                        originLength = collectedRoot.Rotation;

                        if (!HideVec.IsZeroStatic(origin - originLength))
                            needsTransform = true;
                    }

                    if (needsTransform && collectedRoot != null)
                    {
                        // The swallower is set as the failures preprocessor, so Revit failures
                        // raised during the commit are collected for logging rather than stopping
                        // the transaction.
                        ErrorSwallower errorSwallower = new ErrorSwallower(asyncContext, FailureMode);
                        using (RevitTransactionWrapper trans = await BimRevitContext.GetTransactionAsync(asyncContext, RevitDocument, "SetLocationPoint"))
                        {
                            try
                            {
                                // The transaction is started only after switching to the Revit
                                // context.
                                await BimRevitContext.SwitchToAsync();
                                FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                                failOpt.SetFailuresPreprocessor(errorSwallower);
                                trans.SetFailureHandlingOptions(failOpt);
                                trans.Start();
                                // The point is moved first so that the rotation axis built next
                                // passes through the root's new position.
                                collectedRoot.Point = location;
                                XYZ offset = Helper.GetLocationFromMillimeter(hideCS.R0.X, hideCS.R0.Y, hideCS.R0.Z);
                                XYZ point = Helper.GetLocationFromMillimeter(hideCS.R0.X, hideCS.R0.Y, hideCS.R0.Z + 1);
                                // The axis is vertical: both points share R0's X and Y, and the
                                // second point is one unit higher in Z before conversion.
                                Line axis = LDBIMImportSession.NewLineBound(offset, point);
                                var rotation = collectedRoot.Rotation;
                                // This rotates by the difference between the target and current
                                // angles. With a target of π/2 and a current rotation of 0, it
                                // turns π/2 about the axis.
                                collectedRoot.Rotate(axis, origin - rotation);
                                trans.Commit();
                            }
                            catch
                            {
                                // An exception only rolls back a started transaction and is not
                                // rethrown, so the method carries on and can still return true.
                                if (trans.Status == TransactionStatus.Started)
                                    trans.RollBack();
                            }
                        }

                        // The errors are logged after the transaction wrapper has been disposed,
                        // whether the commit succeeded or not.
                        errorSwallower.LogTransactionErrors();
                    }

                    if (thisInstance is FamilyInstance thisFamilyInstance)
                    {
                        // This calls the overload that takes the element as its first argument. It
                        // finishes before the parameter loops below start.
                        await ApplyParametersAsync(asyncContext, thisInstance, cadInsertedFile, insertedFileInstance, defaultFamilyTypeName, onlyOne);

                        ParameterSet ps = thisFamilyInstance.Parameters;
                        // Instance parameters are processed first, then the type's parameters.
                        // Nothing is processed for either set when EaxCompNode is null.
                        foreach (Parameter p in ps)
                        {
                            if (insertedFileInstance.EaxCompNode != null)
                                await DocumentParameters.ProcessRvParameter(asyncContext, p, insertedFileInstance);
                        }
                        ps = thisFamilyInstance.Symbol.Parameters;
                        foreach (Parameter p in ps)
                        {
                            if (insertedFileInstance.EaxCompNode != null)
                                await DocumentParameters.ProcessRvParameter(asyncContext, p, insertedFileInstance);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged with code -1 and the method returns false. A true result
                // only means no exception escaped, not that every step took effect.
                string errorInfo = e.Message;
                asyncContext.LogError(errorInfo, -1);
                return false;
            }

            return true;
        }
    }
}
