// Stand-in of the host (IDE core) type IScriptObjectFactory: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>An object factory as scripts see it.</summary>
    public interface IScriptObjectFactory
    {
        Guid guid { get; }
        Guid object_type { get; }
        Guid object_namespace { get; }
        string name { get; }
        string description { get; }
    }
}
