// Stand-in of the host (IDE core) type IScriptModuleMetaData: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The description of a module.</summary>
    public interface IScriptModuleMetaData
    {
        string description { get; }
        string category { get; }
        string inst_prefix { get; }
        string default_inst_name { get; }
    }
}
