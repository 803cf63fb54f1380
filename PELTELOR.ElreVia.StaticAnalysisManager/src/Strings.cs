// Written for this build: part of 089's own code that was not shipped (its string resources; the texts are in Strings.resx).
namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    /// <summary>Names the part's string resources (PELTELOR.ElreVia.StaticAnalysisManager.Strings.resources), read through the engine's resource manager.</summary>
    internal class Strings
    {
    }
}
