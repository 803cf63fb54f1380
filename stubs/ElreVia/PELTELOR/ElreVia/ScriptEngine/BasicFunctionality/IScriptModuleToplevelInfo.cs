// Stand-in of the host (IDE core) type IScriptModuleToplevelInfo: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>What makes a module a toplevel module: its home, global variable list and tasks.</summary>
    public interface IScriptModuleToplevelInfo
    {
        string get_home();
        string gvl_name { get; }
        IScriptModuleStdTaskInfo get_standard_task_high();
        IScriptModuleStdTaskInfo get_standard_task_medium();
        IScriptModuleStdTaskInfo get_standard_task_low();
        IList<IScriptModuleCustomTaskInfo> custom_tasks { get; }
        IList<string> pragmas { get; }
    }
}
