// Stand-in of the host (IDE core) type IScriptModuleCustomTaskInfo: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A custom task of a toplevel module.</summary>
    public interface IScriptModuleCustomTaskInfo
    {
        string method_name { get; }
        int priority { get; }
        int interval { get; }
        bool is_shared { get; }
        bool is_update_ios { get; }
    }
}
