// Stand-in of the host (IDE core) type IScriptEngine3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>A later generation of the script engine; the parts only ask whether an engine is one.</summary>
    public interface IScriptEngine3 : IScriptEngine2
    {
    }
}
