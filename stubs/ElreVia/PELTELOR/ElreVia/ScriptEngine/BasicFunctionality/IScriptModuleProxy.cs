// Stand-in of the host (IDE core) type IScriptModuleProxy: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A proxy of a module.</summary>
    public interface IScriptModuleProxy
    {
        string id { get; }
        IScriptModuleIECDecl iec_declaration { get; }
    }
}
