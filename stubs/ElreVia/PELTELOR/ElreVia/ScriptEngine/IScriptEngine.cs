// Stand-in of the host (IDE core) type IScriptEngine: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>The script language engine of an executor.</summary>
    public interface IScriptEngine
    {
        /// <summary>The object by which scripts use the .NET type (its values, its constructor).</summary>
        object PrepareType(Type type);

        /// <summary>An empty dictionary of the script language.</summary>
        IDictionary<object, object> CreatePythonDictionary();

        /// <summary>A tuple of the script language holding the items.</summary>
        IList<object> CreatePythonTuple(params object[] items);

        /// <summary>A tuple of the script language holding the items of the sequence.</summary>
        IList<object> CreatePythonTuple(IEnumerable<object> items);
    }
}
