/*
 * Declares an empty model class that has no fields or behavior.
 */
namespace MibeRio.Revit.Plugin.Core.Models
{
    public class RevitEAOPluginModel
    {
    }
}
