/*
 * Repositions families placed by reference relative to the host family instance, and removes
 * families left over from an earlier import. Each Revit change runs in its own transaction, and
 * its failures go to an ErrorSwallower. SetLocationPoint maps each matching entry's stored
 * position through TransformLocation, then turns the referred element about a vertical axis until
 * its rotation matches a target angle. DeletePreviouslyImportedFamiliesAsync works in two passes:
 * it deletes each recorded element it can check out, then deletes each collected family that no
 * remaining instance in the document uses.
 */
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.Common.XML;
using MibeRio.LDBIM.Import.XML;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using MibeRio.LDBIM.Import.Common;

namespace MibeRio.LDBIM.Import
{
    public partial class LDBIMImportSession : OfflineSession
    {
        /// <summary>
        /// Success is set to true after the loops finish. Exceptions thrown inside a transaction
        /// block are rolled back and not rethrown, so they do not change the result.
        /// </summary>
        public async Task<Result> SetLocationPoint(AsyncContext asyncContext, double oldMcsRotationRad)
        {
            var result = new Result(false, false);

            // The host's point and rotation are read once and reused for every entry; the rotation
            // is in radians, as the conversion to degrees below shows.
            var location = Helper.GetPointFromFamily(FamilyInstance);

            foreach (var file in SavedLdBim.Files)
            {
                #region
                // 参照配置されているか
                // 回転も同時に行う

                foreach (var item in SavedLdBim.Familys.Where(x => x.Type == "参照配置"))
                {
                    // Resolves the element that the entry's Id refers to; its Point and Rotation
                    // are changed inside the transaction below.
                    var refxmlcl = Helper.SetReferredEaxCompRoot(RevitDocument, item.Id);

                    var firstPoint = new Autodesk.Revit.DB.XYZ(item.Position.X, item.Position.Y,
                                                                item.Position.Z);

                    // The target point is the host's position with BaseOffset added to Z, after
                    // MMToRevit converts that offset from millimetres.
                    var secondPoint = new Autodesk.Revit.DB.XYZ(location.Point.X, location.Point.Y,
                                                              location.Point.Z + Helper.MMToRevit(SavedLdBim.BaseOffset));

                    // TransformLocation takes the host rotation in degrees, converted from the
                    // radian value.
                    var firstPoint2 = TransformLocation(firstPoint, secondPoint, Helper.RadToDegree(location.Rotation));

                    // The target angle defaults to the host's rotation and is replaced when a
                    // CAD-inserted instance with the same Revit family instance ID yields an X
                    // axis.
                    double oldrot = location.Rotation;
                    // 移動先位置と向き
                    CADInsertedFileInstance cadFileInst = BimInformation.CADInsertedFiles?.Items
                        ?.SelectMany(f => f.Instances?.Items ?? Enumerable.Empty<CADInsertedFileInstance>()).FirstOrDefault(i => i.RevitFamilyInstanceID == item.Id);
                    if (cadFileInst != null)
                    {
                        HideCS t = cadFileInst.GetCompRefRootWorldSerializer();
                        HideVec baseDir = t?.GetXAxis();
                        if (baseDir != null)
                        {
                            // Atan2(Y, X) gives the axis angle in the XY plane in radians; for
                            // example, an axis of (0, 1) gives π/2.
                            oldrot = Math.Atan2(baseDir.Y, baseDir.X);
                        }
                    }

                    // Each entry gets its own swallower, and its collected failures are logged
                    // once the transaction has been disposed.
                    var errorSwallower1 = new ErrorSwallower(asyncContext, FailureMode);

                    using (RevitTransactionWrapper transaction = await BimRevitContext.GetTransactionAsync(
                               asyncContext, RevitDocument, "SetLocationPoint"))
                    {
                        try
                        {
                            await BimRevitContext.SwitchToAsync();

                            // The failure preprocessor has to be attached before Start for it to
                            // apply to this transaction.
                            FailureHandlingOptions options = transaction.GetFailureHandlingOptions();
                            options.SetFailuresPreprocessor(errorSwallower1);
                            transaction.SetFailureHandlingOptions(options);
                            transaction.Start();

                            // The element is moved first, and the rotation axis below passes
                            // through the new point, so the rotation leaves the element's position
                            // unchanged.
                            refxmlcl.Point = firstPoint2;

                            // 回転対応
                            double rot = oldrot - refxmlcl.Rotation;

                            if (rot != 0)
                            {
                                XYZ StartPoint1 = new XYZ(firstPoint2.X, firstPoint2.Y, firstPoint2.Z);
                                // The axis is a vertical segment 1 mm long (1/304.8 of a foot),
                                // which is enough to set the direction for Rotate.
                                XYZ endPoint1 = new XYZ(firstPoint2.X, firstPoint2.Y, firstPoint2.Z + 1.0 / 304.8);
                                Line line = NewLineBound(StartPoint1, endPoint1);

                                refxmlcl.Rotate(line, rot);
                            }
                            transaction.Commit();
                        }
                        catch
                        {
                            // Rolls back only when Start has been reached; an exception thrown
                            // earlier leaves nothing to undo.
                            if (transaction.Status == TransactionStatus.Started)
                                transaction.RollBack();
                        }
                    }

                    errorSwallower1.LogTransactionErrors();
                }
                #endregion
            }
            result.Success = true;
            return result;
        }

        public async Task DeletePreviouslyImportedFamiliesAsync(AsyncContext asyncContext)
        {
            await BimRevitContext.SwitchToAsync();

            // A null BimInformation or ID array gives an empty list, and the method then returns
            // before logging anything.
            List<string> uniqueIds = BimInformation?.BIMRevitElementUniqueIDs?.ToList() ?? new List<string>();
            if (uniqueIds.Count <= 0)
                return;

            asyncContext.LogInformation(TR.Get("Deleting previously imported families..."), -1);

            // Keyed by family UniqueId and holding the family's ElementId and name; on duplicates,
            // the first instance seen is kept.
            var families = new Dictionary<string, Tuple<ElementId, string>>();

            foreach (string uniqueId in uniqueIds)
            {
                Element element = RevitDocument?.GetElement(uniqueId);
                // IDs that no longer resolve to an element are skipped.
                if (element == null)
                    continue;

                if (element is FamilyInstance familyInstance)
                {
                    // The family is recorded before its instance is deleted, while the Symbol can
                    // still be read.
                    string familyUniqueId = familyInstance.Symbol.Family.UniqueId;
                    if (!families.ContainsKey(familyUniqueId))
                        families.Add(familyUniqueId, new Tuple<ElementId, string>(familyInstance.Symbol.Family.Id, familyInstance.Symbol.Family.Name));
                }

                // Each element gets its own transaction, so one failure is logged and the loop
                // moves on to the next ID.
                try
                {
                    using (RevitTransactionWrapper transaction = await BimRevitContext.GetTransactionAsync(
                               asyncContext, RevitDocument, "familyDelete"))
                    {
                        try
                        {
                            FailureHandlingOptions options = transaction.GetFailureHandlingOptions();
                            options.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                            transaction.SetFailureHandlingOptions(options);
                            transaction.Start();

                            // The element is deleted only when the check-out succeeds; otherwise
                            // the transaction commits with no change.
                            bool checkedOut = await ExtensibleStorage.CheckOutAsync(asyncContext, transaction, element);
                            if (checkedOut)
                                RevitDocument?.Delete(element.Id);
                        }
                        finally
                        {
                            // The commit runs even when check-out or delete throws; that exception
                            // then reaches the outer catch.
                            transaction.Commit();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    asyncContext.LogCritical(TR.Format("Can not delete FamilyInstance Error: {0}", ex.Message), -1);
                }
            }

            // The recorded IDs are emptied after the pass whether or not every deletion succeeded.
            if (BimInformation != null)
                BimInformation.BIMRevitElementUniqueIDs = new string[0];
            uniqueIds.Clear();

            foreach (KeyValuePair<string, Tuple<ElementId, string>> family in families)
            {
                string familyUniqueId = family.Key;
                // The family may already be gone, for example if it was removed with its
                // instances.
                Element familyElement = RevitDocument?.GetElement(familyUniqueId);
                if (familyElement == null)
                    continue;

                // Scans every FamilyInstance in the document, and a single match is enough to keep
                // the family.
                var collector = new FilteredElementCollector(RevitDocument);
                var instances = collector.OfClass(typeof(FamilyInstance));

                bool inUse = false;
                foreach (FamilyInstance instance in instances.OfType<FamilyInstance>())
                {
                    if (instance.Symbol.Family.UniqueId == familyUniqueId)
                    {
                        inUse = true;
                        break;
                    }
                }

                if (inUse)
                    continue;

                try
                {
                    // Uses the ElementId captured in the first pass; the UniqueId lookup above
                    // only checks that the family still exists.
                    ElementId familyId = family.Value.Item1;
                    using (RevitTransactionWrapper transaction = await BimRevitContext.GetTransactionAsync(
                               asyncContext, RevitDocument, "familyDelete"))
                    {
                        try
                        {
                            FailureHandlingOptions options = transaction.GetFailureHandlingOptions();
                            options.SetFailuresPreprocessor(new ErrorSwallower(asyncContext, FailureMode));
                            transaction.SetFailureHandlingOptions(options);
                            transaction.Start();

                            RevitDocument.Delete(familyId);
                        }
                        finally
                        {
                            transaction.Commit();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Logged and skipped, so the remaining families are still processed.
                    asyncContext.LogCritical(TR.Format("Can not delete Family Error: {0}", ex.Message), -1);
                }
            }
        }
    }
}
