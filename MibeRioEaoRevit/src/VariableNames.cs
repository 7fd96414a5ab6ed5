/*
 * Names the Revit parameter holding each instance's elevator group ID.
 */
namespace MibeRio.EaoRevit
{
    internal class VariableNames
    {
        public const string ElevatorGroupId = "MibeRio_EAO_ElevatorGroupId";
    }
}
