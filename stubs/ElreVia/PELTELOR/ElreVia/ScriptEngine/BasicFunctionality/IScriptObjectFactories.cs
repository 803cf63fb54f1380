// Stand-in of the host (IDE core) type IScriptObjectFactories: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The object factories as scripts see them ("system.factories").</summary>
    public interface IScriptObjectFactories : IEnumerable<IScriptObjectFactory>
    {
        IScriptObjectFactory this[Guid factory_guid] { get; }
        IEnumerable<IScriptObjectFactory> search_factories_for(Guid typeguid);
    }
}
