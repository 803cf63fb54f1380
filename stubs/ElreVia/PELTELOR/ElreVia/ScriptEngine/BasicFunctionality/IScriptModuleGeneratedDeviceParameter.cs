// Stand-in of the host (IDE core) type IScriptModuleGeneratedDeviceParameter: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A device parameter the device generator connects, adds or sets.</summary>
    public interface IScriptModuleGeneratedDeviceParameter
    {
        string target_id { get; }
        string internal_id { get; }
        string connected_parameter_id { get; }
        string connected_connector_id { get; }
        string connected_element_path { get; }
        string add_parameter_name { get; }
        string add_parameter_type { get; }
        string set_parameter_value { get; }
    }
}
