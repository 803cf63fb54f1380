// Stand-in of the host (IDE core) type Strings of the online commands: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineCommands
{
    /// <summary>The texts of the online commands (read through the engine's resource manager, from Strings.resources).</summary>
    internal static class Strings
    {
    }
}
