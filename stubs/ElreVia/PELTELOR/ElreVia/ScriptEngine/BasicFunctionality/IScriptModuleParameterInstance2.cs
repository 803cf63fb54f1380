// Stand-in of the host (IDE core) type IScriptModuleParameterInstance2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A parameter of a module instance, second version.</summary>
    public interface IScriptModuleParameterInstance2 : IScriptModuleParameterInstance
    {
        string get_initial_value();
    }
}
