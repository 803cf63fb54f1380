using System;
using System.Collections.Concurrent;
using System.Windows.Threading;

namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// The one context of the script jobs, shared by the broker consumer, the XML-RPC server and
    /// the automation proxy that scripts call.
    /// </summary>
    internal sealed class ScriptExecuteContext : IExecuteContext
    {
        public static readonly ScriptExecuteContext Instance = new ScriptExecuteContext();

        private readonly ConcurrentDictionary<Guid, IScriptCommand> _commands = new ConcurrentDictionary<Guid, IScriptCommand>();

        private ScriptExecuteContext()
        {
        }

        /// <summary>The dispatcher of the user interface thread, set when the broker stub starts.</summary>
        public Dispatcher UIDispachter { get; set; }

        public void AddCommand(IScriptCommand cmd)
        {
            if (!_commands.TryAdd(cmd.Id, cmd))
            {
                throw new ArgumentException(string.Format("A script job with id {0} is running already.", cmd.Id), "cmd");
            }
        }

        public bool TryRemoveCommand(Guid id, out IScriptCommand cmd)
        {
            return _commands.TryRemove(id, out cmd);
        }
    }
}
