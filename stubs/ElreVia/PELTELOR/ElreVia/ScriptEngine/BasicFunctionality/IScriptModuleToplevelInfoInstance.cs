// Stand-in of the host (IDE core) type IScriptModuleToplevelInfoInstance: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The toplevel information of a toplevel module instance (its home and tasks can be set).</summary>
    public interface IScriptModuleToplevelInfoInstance : IScriptModuleToplevelInfo
    {
        void set_home(string stHome);
        void set_standard_task_high(string stTaskName);
        void set_standard_task_medium(string stTaskName);
        void set_standard_task_low(string stTaskName);
    }
}
