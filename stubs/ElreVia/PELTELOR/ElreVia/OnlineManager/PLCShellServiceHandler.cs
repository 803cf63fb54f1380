// Stand-in of the host (IDE core) type PLCShellServiceHandler: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Threading;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Sends shell commands to the controller and hands back its reply. The stand-in host has no
    /// controller, so no reply ever arrives: a command begun here does not complete until it is
    /// cancelled.
    /// </summary>
    public class PLCShellServiceHandler : PELTELOR.ElreVia.Core.Online.IPLCShellServiceHandler
    {
        public IAsyncResult BeginExecuteShellCommand(AsyncCallback callback, object state, string stCommand)
        {
            return new ShellCommandResult(state);
        }

        /// <summary>Waits for the controller's reply to the command and returns it (null when none came); throws what the command ended with.</summary>
        public string EndExecuteShellCommand(IAsyncResult asyncResult)
        {
            asyncResult.AsyncWaitHandle.WaitOne();
            var result = (ShellCommandResult)asyncResult;
            if (result.Exception != null)
                throw result.Exception;
            return result.Reply;
        }

        /// <summary>Stops waiting for the reply: the command ends without one.</summary>
        public void CancelCommand(IAsyncResult asyncResult)
        {
            var result = (ShellCommandResult)asyncResult;
            if (!result.IsCompleted)
            {
                result.Exception = new OperationCanceledException("The shell command was cancelled.");
                result.Complete();
            }
        }

        class ShellCommandResult : IAsyncResult
        {
            readonly ManualResetEvent _replied = new ManualResetEvent(false);

            public ShellCommandResult(object state)
            {
                AsyncState = state;
            }

            public string Reply { get; private set; }

            /// <summary>What the command ended with instead of a reply (null: none).</summary>
            public Exception Exception { get; set; }

            /// <summary>Ends the command (with what it holds so far).</summary>
            public void Complete()
            {
                _replied.Set();
            }

            public object AsyncState { get; }

            public WaitHandle AsyncWaitHandle
            {
                get { return _replied; }
            }

            public bool CompletedSynchronously
            {
                get { return false; }
            }

            public bool IsCompleted
            {
                get { return _replied.WaitOne(0); }
            }
        }
    }
}
