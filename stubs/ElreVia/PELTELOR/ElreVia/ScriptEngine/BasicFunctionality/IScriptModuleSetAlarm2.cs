// Stand-in of the host (IDE core) type IScriptModuleSetAlarm2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>An alarm of the alarm generator, second version: all latch variables.</summary>
    public interface IScriptModuleSetAlarm2 : IScriptModuleSetAlarm
    {
        IDictionary<int, string> latch_vars { get; }
    }
}
