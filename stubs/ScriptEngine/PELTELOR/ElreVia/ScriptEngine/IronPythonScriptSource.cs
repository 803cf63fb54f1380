// Stand-in of the host's script engine plug-in (type IronPythonScriptSource): a plain replacement so the parts compile and run; not the real host.
using Microsoft.Scripting.Hosting;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>A Python source compiled by IronPython.</summary>
    public class IronPythonScriptSource : IScriptSource
    {
        internal IronPythonScriptSource(string stName, CompiledCode code)
        {
            Name = stName;
            Code = code;
        }

        public string Name { get; }

        internal CompiledCode Code { get; }
    }
}
