/*
 * Holds one placement: millimetre origin values X0, Y0, Z0 and DZ0, a rotation angle and an
 * optional Revit base level, all of which stay settable after construction.
 */
using MibeRio.LDBIM.Import.Common;

namespace MibeRio.LDBIM.Import
{
    public record RequirementLocation
    {
        public double X0_MM { get; set; }
        public double Y0_MM { get; set; }
        public double Z0_MM { get; set; }
        public double DZ0_MM { get; set; }
        public double RotationAngle { get; set; }
        public Autodesk.Revit.DB.Level? RevitBaseLevel { get; set; }

        /// <summary>
        /// Takes a non-null level, though the property also accepts null when it is set later.
        /// </summary>
        public RequirementLocation(Autodesk.Revit.DB.Level baseLevel, double mmX0, double mmY0, double mmZ0, double mmDZ0, double angle)
        {
            RevitBaseLevel = baseLevel;
            X0_MM = mmX0;
            Y0_MM = mmY0;
            Z0_MM = mmZ0;
            DZ0_MM = mmDZ0;
            RotationAngle = angle;
        }
    }
}
