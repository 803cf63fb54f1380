// Stand-in of the host (IDE core) type ScriptEngines: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>
    /// Members of the script engine and its executors as the parts call them. They are extension
    /// members, since test doubles in the repository implement the interfaces without them. The
    /// stand-in host has no script engine (no IronPython), so no executor can be made.
    /// </summary>
    public static class ScriptEngines
    {
        public static IScriptExecutor4 CreateScriptExecutor(this IScriptEngine engine)
        {
            throw new NotSupportedException("The stand-in host has no script engine to run scripts.");
        }

        /// <summary>Loads the script drivers into the executor's scope.</summary>
        public static void LoadDrivers(this IScriptExecutor4 executor)
        {
            throw new NotSupportedException("The stand-in host has no script engine to run scripts.");
        }

        public static void ExecuteFile(this IScriptExecutor4 executor, string stPath)
        {
            throw new NotSupportedException("The stand-in host has no script engine to run scripts.");
        }
    }
}
