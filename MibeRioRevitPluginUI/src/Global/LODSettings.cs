/*
 * Three LOD settings with explicit values 0 through 2.
 */
namespace MibeRio.Revit.Plugin.UI.Global
{
    public enum LODSettings
    {
        LOD100 = 0,
        LOD200 = 1,
        LOD300 = 2
    }
}
