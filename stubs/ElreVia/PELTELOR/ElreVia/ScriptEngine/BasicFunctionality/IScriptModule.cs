// Stand-in of the host (IDE core) type IScriptModule: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A module of the application composer as scripts see it.</summary>
    public interface IScriptModule : IBaseObject<IScriptModule>
    {
        string name { get; }
        IList<IScriptModuleParameter> parameters { get; }
        IList<IScriptModuleIo> ios { get; }
        IList<IScriptModuleSlot> slots { get; }
        IList<IScriptModuleInstRef> inst_refs { get; }
        IList<IScriptModuleVarArray> var_arrays { get; }
        IScriptModuleToplevelInfo toplevel_info { get; }
        IScriptModuleMetaData meta_data { get; }
        IList<IScriptModuleProxy> proxies { get; }
        IScriptModuleIECDecl iec_declaration { get; }
        bool is_param_page_disabled { get; }
        bool is_toplevel_page_disabled { get; }
        IScriptModuleDeviceGeneratorData device_generator_data { get; }
    }
}
