// Stand-in of the host (IDE core) type IScriptModuleReferenceObject: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A module reference object as scripts see it (in a slot, a reference to an instance elsewhere).</summary>
    public interface IScriptModuleReferenceObject : IScriptApplicationComposerObjectMarker
    {
        IExtendedObject<IScriptObject> target { get; }
    }
}
