// Stand-in of the host (IDE core) type IScriptCommands: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The commands of the command manager as scripts see them ("system.commands").</summary>
    public interface IScriptCommands : IEnumerable<IScriptCommand>
    {
        IScriptCommand this[params string[] tokens] { get; }
        IScriptCommand this[Guid guid] { get; }
    }
}
