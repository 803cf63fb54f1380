// Stand-in of the host (IDE core) type IScriptModule2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A module as scripts see it, second version.</summary>
    public interface IScriptModule2 : IScriptModule
    {
        string qualified_name { get; }
        IScriptModuleAlarmGeneratorData alarm_generator_data { get; }
    }
}
