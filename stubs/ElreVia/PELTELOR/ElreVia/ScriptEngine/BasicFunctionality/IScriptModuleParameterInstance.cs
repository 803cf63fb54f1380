// Stand-in of the host (IDE core) type IScriptModuleParameterInstance: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A parameter of a module instance: its value there.</summary>
    public interface IScriptModuleParameterInstance : IScriptModuleParameter
    {
        void set_value(string value);
    }
}
