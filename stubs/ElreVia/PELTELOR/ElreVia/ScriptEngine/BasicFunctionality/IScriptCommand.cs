// Stand-in of the host (IDE core) type IScriptCommand: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A command of the command manager as scripts see it.</summary>
    public interface IScriptCommand
    {
        string name { get; }
        string description { get; }
        string[] tokens { get; }
        Guid guid { get; }
        void execute(params string[] stBatchArguments);
    }
}
