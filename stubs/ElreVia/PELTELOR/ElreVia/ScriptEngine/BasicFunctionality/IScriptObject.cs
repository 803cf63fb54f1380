// Stand-in of the host (IDE core) type IScriptObject: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>An object of the host's script API (a project, an object of a project, ...), wrapped by script drivers.</summary>
    public interface IScriptObject
    {
        /// <summary>The handle of the object's project.</summary>
        int handle { get; }

        Guid guid { get; }

        IScriptObjectExtender Extender { get; }
    }
}
