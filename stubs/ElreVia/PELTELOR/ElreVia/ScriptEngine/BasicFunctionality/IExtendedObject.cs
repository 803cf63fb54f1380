// Stand-in of the host (IDE core) type IExtendedObject: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A script object together with the extensions script drivers add to it.</summary>
    public interface IExtendedObject<out T>
    {
        T BaseObject { get; }

        /// <summary>The extensions the object extenders gave the object.</summary>
        IEnumerable<object> Extensions { get; }
    }
}
