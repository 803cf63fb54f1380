// Stand-in of the host (IDE core) type IScriptExecutor4: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>An executor with script messages, tracing and progress.</summary>
    public interface IScriptExecutor4 : IScriptExecutor
    {
        /// <summary>Whether the script program itself is debugged.</summary>
        bool TraceActive { get; set; }

        /// <summary>The category of the messages that scripts write.</summary>
        IMessageCategory ScriptMessageCategory { get; }

        void AddScriptMessage(Severity severity, string stMessage);

        void AddScriptMessage(Severity severity, string stMessage, int nProjectHandle, Guid objectGuid, long lPosition, short sLength);

        /// <summary>The progress of the running operation, or null.</summary>
        IProgressCallback CurrentProgressCallback { get; }

        /// <summary>Whether the script stops on its own when the user aborts the progress.</summary>
        bool AbortAutocheck { get; set; }

        /// <summary>Makes the progress callback of a lengthy operation that a script starts.</summary>
        Func<IProgressCallback> ProgressCallbackFactory { get; set; }

        /// <summary>The factory the executor starts with (the host's progress display).</summary>
        Func<IProgressCallback> DefaultProgressCallbackFactory { get; }
    }
}
