// Stand-in of the host (IDE core) type IScriptModuleParameter: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A parameter of a module.</summary>
    public interface IScriptModuleParameter
    {
        string name { get; }
        string description { get; }
        string id { get; }
        string type { get; }
        string var_path { get; }
        string get_value();
    }
}
