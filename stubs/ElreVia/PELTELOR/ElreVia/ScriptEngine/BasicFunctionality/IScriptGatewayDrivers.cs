// Stand-in of the host (IDE core) type IScriptGatewayDrivers: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The gateway drivers as scripts see them.</summary>
    public interface IScriptGatewayDrivers
    {
    }
}
