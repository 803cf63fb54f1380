// Stand-in of the host (IDE core) type IScriptSource: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>A compiled script source, run by <see cref="IScriptExecutor2.Execute"/>.</summary>
    public interface IScriptSource
    {
        string Name { get; }
    }
}
