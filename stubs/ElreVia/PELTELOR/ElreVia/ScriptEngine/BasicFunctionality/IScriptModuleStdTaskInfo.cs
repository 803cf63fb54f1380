// Stand-in of the host (IDE core) type IScriptModuleStdTaskInfo: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A standard task of a toplevel module.</summary>
    public interface IScriptModuleStdTaskInfo
    {
        string name { get; }
        string description { get; }
        bool is_update_ios { get; }
        bool is_create_if_missing { get; }
        bool is_readonly { get; }
    }
}
