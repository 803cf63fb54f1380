// Stand-in of the host (IDE core) type IScriptModuleDeclaration: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A module declaration object as scripts see it.</summary>
    public interface IScriptModuleDeclaration : IScriptApplicationComposerObjectMarker
    {
        string decltext { get; set; }
    }
}
