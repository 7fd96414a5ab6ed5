/*
 * Carries the settings for one LD-BIM import: the source file, the millimetre origin and rotation,
 * a name prefix, the Revit base level and a project name. Each construction, CopyFrom included,
 * draws a fresh GUID for UniqueId. GetHashCode is overridden to hash the file and placement data,
 * and it leaves UniqueId and ProjectName out.
 */
using MibeRio.LDBIM.Import.Common;
using System;

namespace MibeRio.LDBIM.Import
{
    public record Requirements
    {
        /// <summary>
        /// 一意とするためのGUID
        /// </summary>
        public string UniqueId { get; private set; }

        /// <summary>
        /// LD-BIMファイルのパス（フルパス）
        /// </summary>
        public string LDBIMFileFullName { get; set; }

        /// <summary>
        /// LAPODのX0 (mm)
        /// </summary>
        public double X0_MM { get; set; }

        /// <summary>
        /// LAPODのY0 (mm)
        /// </summary>
        public double Y0_MM { get; set; }

        /// <summary>
        /// LAPODのZ0 (mm)
        /// </summary>
        public double Z0_MM { get; set; }

        /// <summary>
        /// LAPODのdZ0 (mm)
        /// </summary>
        public double DZ0_MM { get; set; }

        /// <summary>
        /// LAPODの回転角(ラジアン)
        /// </summary>
        public double RotationAngle { get; set; }

        /// <summary>
        /// 要素名のプレフィクス<br/>
        /// （未使用）
        /// </summary>
        public string Prefix { get; set; }

        /// <summary>
        /// LD-BIMモデルの基準レベル
        /// </summary>
        public Autodesk.Revit.DB.Level? RevitBaseLevel { get; set; }

        /// <summary>
        /// 出力情報テキストファイルに記載するインポートするプロジェクト名
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// 機器情報をコピー
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Requirements CopyFrom(Requirements source)
        {
            // Goes through the constructor, so the copy gets a new UniqueId rather than the
            // source's, and it holds the same Level reference as the source.
            Requirements requirement = new Requirements(
                source.RevitBaseLevel,
				source.LDBIMFileFullName,
                source.X0_MM, source.Y0_MM, source.Z0_MM, source.DZ0_MM,
                source.RotationAngle, source.Prefix,
                source.ProjectName);
            return requirement;
        }

        public Requirements(Autodesk.Revit.DB.Level baseLevel, string fileFullName, double mmX0, double mmY0, double mmZ0, double mmDZ0, double angle, string prefix, string projectName)
        {
            UniqueId = Guid.NewGuid().ToString();
            RevitBaseLevel = baseLevel;
			LDBIMFileFullName = fileFullName;
            X0_MM = mmX0;
            Y0_MM = mmY0;
            Z0_MM = mmZ0;
            DZ0_MM = mmDZ0;
            RotationAngle = angle;
            Prefix = prefix;
            ProjectName = projectName;
        }

        public override int GetHashCode()
        {
            // Starts from a fixed seed and adds each field's hash; null and empty strings add
            // nothing, so those two cases hash alike.
            int hash = 857;
            if (!string.IsNullOrEmpty(LDBIMFileFullName))
                hash += LDBIMFileFullName.GetHashCode();

            // Because the hashes are summed, the order of the values does not matter: X0 = 100
            // with Y0 = 200 gives the same total as X0 = 200 with Y0 = 100.
            hash += X0_MM.GetHashCode();
            hash += Y0_MM.GetHashCode();
            hash += Z0_MM.GetHashCode();
            hash += DZ0_MM.GetHashCode();
            hash += RotationAngle.GetHashCode();

            if (!string.IsNullOrEmpty(Prefix))
                hash += Prefix.GetHashCode();

            // The level contributes through its UniqueId string, so two Level objects that share a
            // UniqueId add the same amount.
            if (!string.IsNullOrEmpty(RevitBaseLevel?.UniqueId))
                hash += RevitBaseLevel.UniqueId.GetHashCode();

            return hash;
        }
    }
}
