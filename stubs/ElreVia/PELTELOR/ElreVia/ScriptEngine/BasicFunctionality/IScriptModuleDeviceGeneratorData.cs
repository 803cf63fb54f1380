// Stand-in of the host (IDE core) type IScriptModuleDeviceGeneratorData: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>What the device generator's declaration of a module makes.</summary>
    public interface IScriptModuleDeviceGeneratorData
    {
        IList<IScriptModuleGeneratedDevice> generated_devices { get; }
        IList<IScriptModuleGeneratedIO> generated_ios { get; }
        IList<IScriptModuleGeneratedInstRef> generated_inst_refs { get; }
        IList<IScriptModuleGeneratedDeviceParameter> generated_device_parameters { get; }
    }
}
