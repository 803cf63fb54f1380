// Stand-in of the host (IDE core) type PLCShellServiceHandler: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Threading;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Sends shell commands to the controller and hands back its reply. The stand-in host has no
    /// controller, so no reply ever arrives: a command begun here does not complete.
    /// </summary>
    public class PLCShellServiceHandler
    {
        public IAsyncResult BeginExecuteShellCommand(AsyncCallback callback, object state, string stCommand)
        {
            return new ShellCommandResult(state);
        }

        /// <summary>Waits for the controller's reply to the command and returns it (null when none came).</summary>
        public string EndExecuteShellCommand(IAsyncResult asyncResult)
        {
            asyncResult.AsyncWaitHandle.WaitOne();
            return ((ShellCommandResult)asyncResult).Reply;
        }

        class ShellCommandResult : IAsyncResult
        {
            readonly ManualResetEvent _replied = new ManualResetEvent(false);

            public ShellCommandResult(object state)
            {
                AsyncState = state;
            }

            public string Reply { get; private set; }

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
