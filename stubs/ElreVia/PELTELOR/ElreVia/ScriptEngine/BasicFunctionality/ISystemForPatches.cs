// Stand-in of the host (IDE core) type ISystemForPatches: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>"system" as the host's patches see it (no member of it is called in this build).</summary>
    public interface ISystemForPatches
    {
    }
}
