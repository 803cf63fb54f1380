// Written for this build: part of 100's own code that was not shipped (its string resources; the texts are in Strings.resx).
namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>Names the part's string resources (PELTELOR.ElreVia.BrowserCommands.Strings.resources), read through the engine's resource manager.</summary>
    internal class Strings
    {
    }
}
