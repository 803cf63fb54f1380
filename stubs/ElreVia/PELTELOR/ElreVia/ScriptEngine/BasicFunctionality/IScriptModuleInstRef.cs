// Stand-in of the host (IDE core) type IScriptModuleInstRef: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>An instance reference of a module.</summary>
    public interface IScriptModuleInstRef
    {
        string description { get; }
        string id { get; }
        bool is_single { get; }
        bool is_multi { get; }
        int max_connections { get; }
        int min_connections { get; }
        string type { get; }
        bool is_interface_type { get; }
        string var_path { get; }
        string array_size_var_path { get; }
        IList<string> get_connected_instances();
    }
}
