// Written for this build: part of 001's own code that was not shipped (the providers of the set-alarms of a run).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>Checks and gives the alarms of the module instances below the toplevel instances.</summary>
    public interface ISetAlarmProvider
    {
        bool CheckSetAlarms(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel);

        IEnumerable<ISetAlarm> GetSetAlarms(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel);
    }
}
