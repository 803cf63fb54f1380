// Stand-in of the host (IDE core) type IScriptModuleIo: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>An I/O of a module.</summary>
    public interface IScriptModuleIo
    {
        string name { get; }
        string description { get; }
        string id { get; }
        bool is_output { get; }
        bool is_input { get; }
        string type { get; }
        string var_path { get; }
        string get_display_mapping();
    }
}
