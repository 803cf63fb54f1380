// Stand-in of the host (IDE core) type IScriptModuleIECDecl: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The IEC declaration (function block, interface, ...) of a module or proxy.</summary>
    public interface IScriptModuleIECDecl
    {
        string name { get; }
        bool is_fb { get; }
        bool is_interface { get; }
        bool is_struct { get; }
        bool is_method { get; }
        bool is_union { get; }
        bool is_other { get; }
    }
}
