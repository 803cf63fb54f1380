// Stand-in of the host (IDE core) type IScriptModuleInstanceObject2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A module instance object as scripts see it, second version.</summary>
    public interface IScriptModuleInstanceObject2 : IScriptModuleInstanceObject
    {
        bool is_submodule { get; }
    }
}
