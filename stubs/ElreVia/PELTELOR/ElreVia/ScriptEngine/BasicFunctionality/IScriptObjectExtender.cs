// Stand-in of the host (IDE core) type IScriptObjectExtender: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The extensions of a script object (e.g. the device or application side of it).</summary>
    public interface IScriptObjectExtender
    {
        IEnumerable<object> Extensions { get; }
    }
}
