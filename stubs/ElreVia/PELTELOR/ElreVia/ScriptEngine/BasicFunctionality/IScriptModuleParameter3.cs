// Stand-in of the host (IDE core) type IScriptModuleParameter3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A parameter of a module, third version: its range and group.</summary>
    public interface IScriptModuleParameter3 : IScriptModuleParameter
    {
        string minimum { get; }
        string maximum { get; }
        string group_id { get; }
        string group_name { get; }
    }
}
