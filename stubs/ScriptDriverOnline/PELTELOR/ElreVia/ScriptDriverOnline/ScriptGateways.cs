// Stand-in half of the host's online script driver plug-in (type ScriptGateways): compiled into part 159 beside its
// script object files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    /// <summary>The gateways as scripts see them.</summary>
    internal class ScriptGateways : IScriptGateways
    {
        internal static readonly ScriptGateways INSTANCE = new ScriptGateways();

        private ScriptGateways()
        {
        }
    }
}
