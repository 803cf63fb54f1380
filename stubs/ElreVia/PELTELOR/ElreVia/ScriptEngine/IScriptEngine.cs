// Stand-in of the host (IDE core) type IScriptEngine: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>The script language engine of an executor.</summary>
    public interface IScriptEngine
    {
        /// <summary>The object by which scripts use the .NET type (its values, its constructor).</summary>
        object PrepareType(Type type);
    }
}
