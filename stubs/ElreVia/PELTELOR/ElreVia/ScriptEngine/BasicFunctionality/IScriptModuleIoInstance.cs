// Stand-in of the host (IDE core) type IScriptModuleIoInstance: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>An I/O of a module instance: its mapping there.</summary>
    public interface IScriptModuleIoInstance : IScriptModuleIo
    {
        void set_void_mapping();
        void set_missing_mapping();
        void set_direct_mapping(IScriptModuleIoInstance other);
        void set_io_channel_mapping(string channel);
        void set_expression_mapping(string expression);
    }
}
