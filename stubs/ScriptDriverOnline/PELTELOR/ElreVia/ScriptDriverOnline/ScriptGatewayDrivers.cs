// Stand-in half of the host's online script driver plug-in (type ScriptGatewayDrivers): compiled into part 159 beside its
// script object files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    /// <summary>The gateway drivers as scripts see them.</summary>
    internal class ScriptGatewayDrivers : IScriptGatewayDrivers
    {
        internal static readonly ScriptGatewayDrivers Instance = new ScriptGatewayDrivers();

        private ScriptGatewayDrivers()
        {
        }
    }
}
