// Stand-in of the host (IDE core) type ICommandManager2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The command manager's second version (its callers here use only what ICommandManager declares).</summary>
    public interface ICommandManager2 : ICommandManager
    {
    }
}
