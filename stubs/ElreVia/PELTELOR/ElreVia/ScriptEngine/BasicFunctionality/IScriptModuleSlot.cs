// Stand-in of the host (IDE core) type IScriptModuleSlot: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A slot of a module.</summary>
    public interface IScriptModuleSlot
    {
        string role { get; }
        string id { get; }
        bool is_submodule_slot { get; }
        bool is_reference_slot { get; }
        bool is_single { get; }
        bool is_multi { get; }
        int max_connections { get; }
        int min_connections { get; }
        string default_inst_name { get; }
        string type { get; }
        string var_path { get; }
        string var_array_size_path { get; }
        string inst_prefix { get; }
        IList<string> pragmas { get; }
    }
}
