// Stand-in of the host (IDE core) type IScriptDriver: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>A plug-in that adds objects to the scripts of an executor when the executor loads its drivers.</summary>
    public interface IScriptDriver
    {
        void OnDriverLoad(IScriptExecutor executor);
    }
}
