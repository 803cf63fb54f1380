// Stand-in of the host (IDE core) type IBaseObject: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A script object that the script engine wraps together with the extensions that object extenders add.</summary>
    public interface IBaseObject<T>
    {
        /// <summary>The wrapped object (this object with its extensions) that scripts get.</summary>
        IExtendedObject<T> Extender { get; }
    }
}
