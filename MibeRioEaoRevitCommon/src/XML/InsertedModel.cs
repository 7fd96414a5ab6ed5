/*
 * Records a model placed in Revit by its Revit id, type and elevator group. Its position in feet,
 * rotation in radians and base floor level start at the origin, zero and null.
 */
using MibeRio.EaoRevit.Common.ModelInterfaces;
using System.Windows;

namespace MibeRio.EaoRevit.Common.XML
{
    public class InsertedModel
    {
        public string RevitId { get; set; }

        public InsertedModelType Type { get; set; }

        public string ElevatorGroupId { get; set; }

        /// <summary>
        /// System.Windows.Point is a struct, so the default is (0, 0).
        /// </summary>
        public Point PositionInFeet { get; set; } = new Point();

        public double RotationInRadians { get; set; } = 0;

        public FloorLevel BaseFloorLevel { get; set; } = null;

        public InsertedModel(string revitId, InsertedModelType type, string elevatorGroupId)
        {
            this.Type = type;
            this.ElevatorGroupId = elevatorGroupId;
            this.RevitId = revitId;
        }
    }
}
