// Stand-in of the host (IDE core) type IScriptModuleSetAlarm: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>An alarm the alarm generator sets for a module instance.</summary>
    public interface IScriptModuleSetAlarm
    {
        string alarm_id { get; }
        string module_call_flags { get; }
        string message { get; }
        string alarm_class { get; }
        string latch_var_1 { get; }
        string latch_var_2 { get; }
        string deactivation { get; }
        string pending_time { get; }
        string higher_prio_alarm_id { get; }
        string expression { get; }
        string comparer { get; }
        string limit_expression_1 { get; }
        string limit_expression_2 { get; }
        bool include_limit_1 { get; }
        bool include_limit_2 { get; }
        bool inside_range { get; }
        double hysteresis { get; }
    }
}
