// Stand-in of the host (IDE core) type IScriptGateways: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The gateways as scripts see them.</summary>
    public interface IScriptGateways
    {
    }
}
