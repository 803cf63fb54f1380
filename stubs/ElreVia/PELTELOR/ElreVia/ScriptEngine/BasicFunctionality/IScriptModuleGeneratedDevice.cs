// Stand-in of the host (IDE core) type IScriptModuleGeneratedDevice: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A device the device generator makes for a module instance.</summary>
    public interface IScriptModuleGeneratedDevice
    {
        string device_id { get; }
        string parent_device_id { get; }
        string wildcard_type { get; }
        string wildcard_description { get; }
        int flexible_wildcard_maximum { get; }
    }
}
