// Stand-in of the host (IDE core) type IScriptModuleVarArray: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A variable array of a module.</summary>
    public interface IScriptModuleVarArray
    {
        string id { get; }
        string type { get; }
        string var_path { get; }
        string array_size_var_path { get; }
        string instance_name { get; }
        IList<string> pragmas { get; }
    }
}
