// Stand-in of the host (IDE core) type IScriptApplicationComposerObjectMarker2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The marker of application composer objects, second version.</summary>
    public interface IScriptApplicationComposerObjectMarker2 : IScriptApplicationComposerObjectMarker
    {
    }
}
