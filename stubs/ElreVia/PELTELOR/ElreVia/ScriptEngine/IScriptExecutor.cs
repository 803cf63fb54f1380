// Stand-in of the host (IDE core) type IScriptExecutor: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Runs scripts; script drivers give it the objects that scripts see by name.</summary>
    public interface IScriptExecutor
    {
        IScriptEngine Engine { get; }

        /// <summary>Makes <paramref name="obj"/> visible to scripts under <paramref name="stName"/>.</summary>
        void ProvideObjectForScript(string stName, object obj);

        /// <summary>Before each script run (also nested ones).</summary>
        event EventHandler<ScriptExecutionEventArgs> Executing;

        /// <summary>After each script run (also nested ones).</summary>
        event EventHandler<ScriptExecutionEventArgs> Executed;
    }
}
