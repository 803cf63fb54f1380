// Stand-in of the host (IDE core) type IPLCShellServiceHandler: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Sends a text command to the controller's PLC shell and hands back its reply.</summary>
    public interface IPLCShellServiceHandler
    {
        IAsyncResult BeginExecuteShellCommand(AsyncCallback callback, object state, string stCommand);

        /// <summary>Waits for the reply of the command and returns it; throws what the command failed with.</summary>
        string EndExecuteShellCommand(IAsyncResult asyncResult);

        /// <summary>Gives up waiting for the command's reply.</summary>
        void CancelCommand(IAsyncResult asyncResult);
    }
}
