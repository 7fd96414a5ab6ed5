/*
 * Records what an import placed in Revit (loaded family files and placed family instances) as a
 * JSON snapshot, and compares an old snapshot with a new one to decide which items to delete,
 * insert or check. Live Revit objects and source nodes are marked JsonIgnore, so a stored snapshot
 * keeps only ids, names, hashes and positions. When an item is unchanged, CalculateActions copies
 * the Revit id from the old entry onto the new one and into its source node, so the existing Revit
 * element is reused.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    public class EaoXYZ
    {
        /// <summary>
        /// NaN marks a coordinate that has not been set; InsertInfo's JsonOptions let NaN be
        /// written and read back.
        /// </summary>
        public EaoXYZ()
        {
            X = double.NaN;
            Y = double.NaN;
            Z = double.NaN;
        }
        public EaoXYZ(XYZ point)
        {
            this.X = point.X;
            this.Y = point.Y;
            this.Z = point.Z;
        }
        public double X { set; get; }
        public double Y { set; get; }
        public double Z { set; get; }

        public static implicit operator XYZ(EaoXYZ source)
            => new XYZ(source.X, source.Y, source.Z);
    }

    public class InsertInfoAction
    {
        /// <summary>
        /// Every bucket starts empty rather than null so callers can add at once; CalculateActions
        /// fills Delete, Insert and Check, while Replace and Reload stay empty there.
        /// </summary>
        public InsertInfoAction()
        {
            Delete = new InsertInfo();
            Insert = new InsertInfo();
            Replace = new InsertInfo();
            Reload = new InsertInfo();
            Check = new InsertInfo();
        }

        public InsertInfo Delete { set; get; }
        public InsertInfo Insert { set; get; }
        public InsertInfo Replace { set; get; }
        public InsertInfo Reload { set; get; }
        public InsertInfo Check { set; get; }

    }

    public class InsertedFamily
    {
        public string Id { set; get; }
        public EaoXYZ Position { set; get; }
        public string GeometryHash { set; get; }
        public string FileName { set; get; }
        [JsonIgnore()]
        public CADInsertedFileInstance Original { set; get; }
        [JsonIgnore()]
        public FamilyInstance Revit { internal set; get; }
        [JsonIgnore()]
        public CADInsertedFile File { internal set; get; }

        /// <summary>
        /// TreeName is the key CalculateActions uses to pair an old and a new family instance.
        /// </summary>
        public string TreeName { set; get; }
        public string Type { set; get; }
    }
    public class InsertedFiles
    {
        public string Id { set; get; }
        public string GeometryHash { set; get; }
        public string FileName { set; get; }
        [JsonIgnore()]
        public CADInsertedFile Original { set; get; }
        [JsonIgnore()]
        public Family Revit { internal set; get; }
    }
    public class InsertInfo
    {

        public InsertInfo()
        {
            Familys = new List<InsertedFamily>();
            Files = new List<InsertedFiles>();
            BaseLevelID = String.Empty;
            BaseOffset = double.NaN;
        }

        public List<InsertedFamily> Familys { set; get; }
        public List<InsertedFiles> Files { set; get; }
        public string BaseLevelID { get; set; }
        public double BaseOffset { get; set; }

        public void Clear()
        {
            Familys.Clear();
            Files.Clear();
        }
        /// <summary>
        /// Named literals are needed because BaseOffset and EaoXYZ coordinates default to NaN,
        /// which System.Text.Json otherwise refuses to write.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        public string ToJSON()
            => JsonSerializer.Serialize<InsertInfo>(this, JsonOptions);

        /// <summary>
        /// Blank input and a JSON null literal both give a fresh, empty InsertInfo instead of null.
        /// </summary>
        public static InsertInfo FromJSon(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return new InsertInfo();

            return JsonSerializer.Deserialize<InsertInfo>(json, JsonOptions) ?? new InsertInfo();
        }

        /// <summary>
        /// Moves the Revit element and id of a matched old entry onto the new one, keeps the new
        /// Original when it has one, and stamps the id into that Original so the source node points
        /// at the existing Revit element.
        /// </summary>
        private static void TransferRevitInfo(InsertedFamily target, InsertedFamily src)
        {
            target.Revit = src.Revit;
            target.Id = src.Id;
            if (target.Original == null)
            {
                target.Original = src.Original;
            }
            if (target.Original != null)
            {
                target.Original.RevitFamilyInstanceID = src.Id;
            }
        }
        private static void TransferRevitInfo(InsertedFiles target, InsertedFiles src)
        {
            target.Revit = src.Revit;
            target.Id = src.Id;
            if (target.Original == null)
            {
                target.Original = src.Original;
            }
            if (target.Original != null)
            {
                target.Original.RevitFamilyID = src.Id;
            }
        }

        /// <summary>
        /// Files are matched by FileName and families by TreeName; SingleOrDefault throws when the
        /// old list holds two entries that fit the same test. Example with old files A(h1), B(h2),
        /// D(h5) and new files A(h1), B(h3), C(h4): A keeps its Revit id, old B goes to Delete and
        /// new B to Insert, C goes to Insert, and D, missing from the new list, goes to Delete.
        /// </summary>
        public static InsertInfoAction CalculateActions(InsertInfo oldInfo, InsertInfo newInfo)
        {
            InsertInfoAction result = new InsertInfoAction();

            foreach (InsertedFiles nFile in newInfo.Files)
            {
                InsertedFiles oFile = null;

                // Same name and hash means the loaded family is unchanged, so it only inherits the
                // Revit id and gets no action.
                oFile = oldInfo.Files.SingleOrDefault(oFile => nFile.FileName == oFile.FileName && nFile.GeometryHash == oFile.GeometryHash);
                if (oFile != null)
                {
                    TransferRevitInfo(nFile, oFile);
                    continue;
                }

                oFile = oldInfo.Files.SingleOrDefault(oFile => nFile.FileName == oFile.FileName && nFile.GeometryHash != oFile.GeometryHash);
                if (oFile != null)
                {
                    result.Delete.Files.Add(oFile);
                    result.Insert.Files.Add(nFile);
                    continue;
                }
                else if (null == oldInfo.Files.Where(oFile => nFile.FileName == oFile.FileName).FirstOrDefault())
                {
                    // nFile is new to be imported and file is not loaded yet
                    result.Insert.Files.Add(nFile);
                    continue;
                }
            }

            // Old files whose name no longer appears are deleted; replaced files were handled
            // above, since their name is still present.
            foreach (var ofile in oldInfo.Files)
            {
                if (null == newInfo.Files.Where(nFile => nFile.FileName == ofile.FileName).FirstOrDefault())
                {
                    result.Delete.Files.Add(ofile);
                }
            }


            foreach (InsertedFamily nFamily in newInfo.Familys)
            {
                InsertedFamily oFamily = null;
                // An unchanged instance inherits its Revit id and is added to Check, whereas
                // unchanged files get no entry.
                oFamily = oldInfo.Familys.SingleOrDefault(oFamily => nFamily.TreeName == oFamily.TreeName && nFamily.FileName == oFamily.FileName && nFamily.GeometryHash == oFamily.GeometryHash);
                if (oFamily != null)
                {
                    TransferRevitInfo(nFamily, oFamily);
                    result.Check.Familys.Add(nFamily);
                    continue;
                }
                // Same TreeName with a different file or hash means the instance changed, so the
                // old one is deleted and the new one inserted.
                oFamily = oldInfo.Familys.SingleOrDefault(oFamily => nFamily.TreeName == oFamily.TreeName && (nFamily.FileName != oFamily.FileName || nFamily.GeometryHash != oFamily.GeometryHash));
                if (oFamily != null)
                {
                    result.Delete.Familys.Add(oFamily);
                    result.Insert.Familys.Add(nFamily);
                    continue;
                }
                else if (null == oldInfo.Familys.Where(oFamily => nFamily.TreeName == oFamily.TreeName).FirstOrDefault())
                {
                    result.Insert.Familys.Add(nFamily);
                    continue;
                }
            }

            foreach (var oFamily in oldInfo.Familys)
            {
                if (null == newInfo.Familys.Where(nFamily => nFamily.TreeName == oFamily.TreeName).FirstOrDefault())
                {
                    result.Delete.Familys.Add(oFamily);
                }
            }

            return result;
        }
    }
}
