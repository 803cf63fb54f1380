// Stand-in of the host (IDE core) type IScriptModuleAlarmGeneratorData: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>What the alarm generator's declaration of a module makes.</summary>
    public interface IScriptModuleAlarmGeneratorData
    {
        IList<IScriptModuleSetAlarm> set_alarms { get; }
    }
}
