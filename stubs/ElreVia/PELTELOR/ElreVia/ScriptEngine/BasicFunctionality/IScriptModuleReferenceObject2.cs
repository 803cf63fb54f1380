// Stand-in of the host (IDE core) type IScriptModuleReferenceObject2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A module reference object as scripts see it, second version.</summary>
    public interface IScriptModuleReferenceObject2 : IScriptModuleReferenceObject
    {
        string target_path { get; }
    }
}
