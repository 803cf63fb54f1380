// Stand-in of the host (IDE core) type IScriptEngine5: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>
    /// The script engine as part 237 (the engine's own assembly) uses it: it makes executors. The engine class
    /// itself is not in the repository and the stand-in host has none, so no instance of it is registered.
    /// </summary>
    public interface IScriptEngine5 : IScriptEngine4
    {
        ExecutorFlags DefaultExecutorFlags { get; }

        IScriptExecutor4 CreateScriptExecutor(ExecutorFlags flags, IDictionary<string, object> overrides);
    }
}
