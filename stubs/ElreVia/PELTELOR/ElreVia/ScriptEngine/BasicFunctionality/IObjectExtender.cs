// Stand-in of the host (IDE core) type IObjectExtender: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A plug-in (found by its type guid) that adds members to script objects of some types: scripts reach the members of its extensions through the wrapped object.</summary>
    public interface IObjectExtender
    {
        /// <summary>The base object types it extends.</summary>
        IEnumerable<Type> ExtendableTypes { get; }

        IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>;
    }
}
